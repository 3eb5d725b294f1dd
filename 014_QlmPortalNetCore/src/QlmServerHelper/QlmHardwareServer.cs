/*
 * Identifies the host serving a request. When the encoded request URL contains azurewebsites.net,
 * ignoring case, that URL is used; otherwise the machine name is.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;

namespace QlmServerHelper
{
    public class QlmHardwareServer
    {
        /// <summary>
        /// Returns the Azure App Service URL when running there, otherwise the machine name.
        /// </summary>
        public static string GetLicenseServerName(HttpContext context)
        {
            var serverName = string.Empty;
            // The Azure name is the whole lowercased request URL, including path and query, not
            // just the host name.
            var azureName = GetAzureAppServiceName(context);
            if (string.IsNullOrEmpty(azureName))
                serverName = Environment.MachineName;
            else
                serverName = azureName;

            return serverName;
        }

        public static bool IsRunningOnAzure(HttpContext? context)
        {
            if (context is not null)
            {
                var request = context.Request;
                if (request is not null)
                {
                    // Unlike GetAzureAppServiceName, this method catches errors raised while
                    // reading the URL and reports them as false.
                    try
                    {
                        var url = request.GetEncodedUrl() ?? "";
                        if (url.ToLower().Contains("azurewebsites.net"))
                            return true;
                    }
                    catch
                    {
                    }
                }
            }

            return false;
        }

        public static string GetAzureAppServiceName(HttpContext? context)
        {
            if (context is not null)
            {
                var request = context.Request;
                if (request is not null)
                {
                    // There is no try block here, so an exception from GetEncodedUrl reaches the
                    // caller, and through it GetLicenseServerName.
                    var url = request.GetEncodedUrl() ?? "";
                    if (url.ToLower().Contains("azurewebsites.net"))
                        return url.ToLower();
                }
            }

            return string.Empty;
        }
    }
}
