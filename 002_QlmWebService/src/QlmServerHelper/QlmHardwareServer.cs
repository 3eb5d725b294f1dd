/*
 * Names the server that handles a request: when the request URL contains "azurewebsites.net", the
 * name is that full lowercased encoded URL; otherwise it is the machine name. Both checks read the
 * request's encoded URL and compare it in lower case, so the host match does not depend on letter
 * case.
 */
using System;
using Microsoft.AspNetCore.Http.Extensions;
namespace QlmServerHelper {
    public class QlmHardwareServer
    {
        public static string GetLicenseServerName(Microsoft.AspNetCore.Http.HttpContext context)
        {
            string rc = string.Empty;

            // GetAzureAppServiceName returns "" off Azure or with no request, which selects the
            // machine name below.
            string azureAppServiceName = GetAzureAppServiceName(context);
            if (string.IsNullOrEmpty(azureAppServiceName))
            {
                rc = System.Environment.MachineName;
            }
            else
            {
                rc = azureAppServiceName;
            }

            return rc;
        }

        public static bool IsRunningOnAzure(Microsoft.AspNetCore.Http.HttpContext context)
        {
            if (context is not null)
            {
                var request = context.Request;
                if (request is not null)
                {
                    try
                    {
                        // Any exception while building the URL is swallowed and the method reports
                        // false.
                        if (request.GetEncodedUrl().ToLower().Contains("azurewebsites.net"))
                        {
                            return true;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return false;
        }

        public static string GetAzureAppServiceName(Microsoft.AspNetCore.Http.HttpContext context)
        {
            if (context is not null)
            {
                var request = context.Request;
                if (request is not null)
                {
                    string url = request.GetEncodedUrl();
                    if (url.ToLower().Contains("azurewebsites.net"))
                    {
                        // The whole URL, with path and query, is returned rather than only the
                        // host, so two requests to one service can give different names.
                        return url.ToLower();
                    }
                }
            }

            return String.Empty;
        }
    }
}
