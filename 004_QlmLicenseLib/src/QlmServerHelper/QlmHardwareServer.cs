using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Security.Cryptography;
using QlmLicenseLib;
using Microsoft.EntityFrameworkCore;
using QlmServerUtils;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Http.Extensions;

namespace QlmServerHelper
{
    public class QlmHardwareServer
    {
        /// <summary>
        /// Returns the specific Server Name of the License Server
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string GetLicenseServerName(HttpContext context)
        {
            string Name = string.Empty;

            //Check to see if this is running on Azure
            string azureSiteName = GetAzureAppServiceName(context);
            if (string.IsNullOrEmpty(azureSiteName))
            {
                Name = System.Environment.MachineName;
            }
            else
            {
                Name = azureSiteName;
            }

            return Name;
        }
        /// <summary>
        /// Returns True if running in Azure
        /// </summary>
        /// <returns></returns>
        public static bool IsRunningOnAzure(HttpContext context)
        {
            if (context != null)
            {
                HttpRequest request = context.Request;
                if (request != null)
                {
                    try
                    {
                        string absoluteUri = UriHelper.GetEncodedUrl(request);

                        // This is a substring test on the full URL, so a path or query containing
                        // "azurewebsites.net" also counts as Azure.
                        if (absoluteUri != null && absoluteUri.ToLower().Contains("azurewebsites.net"))
                        {
                            return true;
                        }
                    }
                    catch { }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the Name of the Azure Service.
        /// </summary>
        /// <returns></returns>
        public static string GetAzureAppServiceName(HttpContext context)
        {
            if (context != null)
            {
                HttpRequest request = context.Request;
                if (request != null)
                {
                    string absoluteUri = UriHelper.GetEncodedUrl(request);

                    //Return the site name if running as an Azure service
                    if (absoluteUri != null && absoluteUri.ToLower().Contains("azurewebsites.net"))
                    {
                        return absoluteUri.ToLower();
                    }
                }
            }
            return string.Empty;
        }
    }
}
