/*
 * Holds an email string and a key string in private fields, exposed through plain public get/set
 * properties, with no validation or transformation.
 */
using Azure.Core.Serialization;
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Data.ResponseModel;
using DevExtreme.AspNet.Mvc;
using DevExtreme.AspNet.Mvc.Json;
using GridMvcCore.Formatting;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using System.ComponentModel.DataAnnotations;
using System.Data.OleDb;
using System.Linq.Dynamic.Core;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text.Json.Serialization;


namespace PelreBex
{
    public class GmailCredentials
    {

        /// <summary>
        /// Both fields stay null until their setters run, so readers must handle a missing value.
        /// </summary>
        string clientEmail;
        string privateKey;

        /// <summary>
        /// The snake_case property names let a serializer that matches names exactly fill them from
        /// keys called client_email and private_key.
        /// </summary>
        public string client_email { get { return clientEmail; } set { clientEmail = value; } }
        public string private_key { get { return privateKey; } set { privateKey = value; } }

    }
}
