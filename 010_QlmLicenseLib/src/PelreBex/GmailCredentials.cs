/*
 * Holds an email identifier and a private key as two plain, settable string properties, with no
 * logic or validation of its own.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Security.AccessControl;
using System.Web;
using Google.Apis.Drive.v3.Data;
using Message = Google.Apis.Gmail.v1.Data.Message;
using assembly = Google.Apis.Gmail.v1.Data.MessagePartHeader;
using Google.Apis.Upload;
using assembly2 = Google.Apis.Drive.v3.Data.ContentRestriction;
using HtmlAgilityPack;
using MailKit;
using File = Google.Apis.Drive.v3.Data.File;

namespace PelreBex
{
    /// <summary>
    /// Both properties stay null until assigned, because the class declares no constructor or
    /// default values.
    /// </summary>
    public class GmailCredentials
    {
        public string client_email { get; set; }
        public string private_key { get; set; }
    }
}
