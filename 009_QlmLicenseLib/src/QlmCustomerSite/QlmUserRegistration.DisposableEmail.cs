/*
 * Asks an external email-checking service whether an address is disposable, choosing the service
 * by matching substrings of a configured URL. The URL and API key are read from "customerSite"
 * server properties, and the URL falls back to the compiled default setting. Each branch builds a
 * request in that service's format, logs the raw response and reads it as dynamic JSON. An
 * unmatched URL, an empty response or any exception leaves the result false, so the address is
 * allowed through.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Net;
using QlmServerUtils;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System.Net.Http;

namespace QlmCustomerSite
{
    public partial class QlmUserRegistration
    {
        /// <summary>
        /// Helper method to check if email is disposable/temporary
        /// </summary>
        /// <param name="email">Email address to check</param>
        /// <returns>True if email is disposable</returns>
        private bool IsDisposableEmail(string email)
        {
            // Stays false unless a branch decides otherwise, so every path that reaches the final
            // return without a verdict accepts the address.
            bool bRetVal = false;
            // Declared outside the try block so the catch block can log the URL that was being
            // requested when the failure happened.
            String strURL = string.Empty;
            
            // Get configuration properties
            string disposableEmailDetectorUrl = QlmCustomerSiteApp.GetServerProperty("customerSite", "disposableEmailDetectorUrl", 
                QlmWebService.Properties.Settings.Default.disposableEmailDetectorUrl);
            // Defaults to an empty key; the first branch sends no key at all.
            string apikey = QlmCustomerSiteApp.GetServerProperty("customerSite", "disposableEmailDetectorApiKey", string.Empty);
            
            QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 460, QlmApp.EventType.Information, "IsDisposableEmail", string.Empty,
                "Checking if email address: " + email + " is disposable or deliverable. disposableEmailDetectorUrl: " + disposableEmailDetectorUrl);

            // With no URL configured, no service is contacted and the method returns false.
            if (!string.IsNullOrEmpty(disposableEmailDetectorUrl))
            {
                try
                {
                    // Hosts are matched case-insensitively by substring, in this order, so the
                    // first branch whose text appears in the URL wins.
                    if (disposableEmailDetectorUrl.ToLower().Contains("disposable.debounce.io"))
                    {
                        strURL = string.Format("{0}/?email={1}", disposableEmailDetectorUrl, Uri.EscapeDataString(email ?? string.Empty));
                        String strResult = FetchContent(strURL);
                        QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 470, QlmApp.EventType.Information, "IsDisposableEmail", string.Empty,
                            "Response from " + disposableEmailDetectorUrl + ": $" + strResult);

                        if (!string.IsNullOrEmpty(strResult))
                        {
                            dynamic response = Newtonsoft.Json.JsonConvert.DeserializeObject(strResult);
                            // The JSON "disposable" field is converted to bool at runtime; if it
                            // is missing or not a boolean, the binder throws and the catch block
                            // leaves the result false.
                            bRetVal = response.disposable;
                            return bRetVal;
                        }
                    }
                    else if (disposableEmailDetectorUrl.ToLower().Contains("verifymail.io"))
                    {
                        // The escaped email goes in the URL path and the key in the query string.
                        strURL = string.Format("{0}/{1}?key={2}", disposableEmailDetectorUrl, Uri.EscapeDataString(email ?? string.Empty), apikey);
                        String strResult = FetchContent(strURL);
                        QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 471, QlmApp.EventType.Information, "IsDisposableEmail", string.Empty,
                            "Response from " + disposableEmailDetectorUrl + ": $" + strResult);

                        if (!string.IsNullOrEmpty(strResult))
                        {
                            dynamic response = Newtonsoft.Json.JsonConvert.DeserializeObject(strResult);
                            bRetVal = response.disposable;
                            return bRetVal;
                        }
                    }
                    else if (disposableEmailDetectorUrl.ToLower().Contains("api.clearbounce.net"))
                    {
                        // This service takes the email in a POSTed JSON body, so the configured
                        // URL is used unchanged.
                        strURL = disposableEmailDetectorUrl;
                        var requestData = JsonConvert.SerializeObject(new { email = email });
                        
                        using (var webClient = new System.Net.WebClient())
                        {
                            // The JSON content type lets the service parse the body, and the key
                            // travels in a header rather than in the URL.
                            webClient.Headers[System.Net.HttpRequestHeader.ContentType] = "application/json";
                            webClient.Headers["X-API-Key"] = apikey;
                            
                            // A non-success HTTP status makes this call throw, which lands in the
                            // catch block.
                            String strResult = webClient.UploadString(strURL, "POST", requestData);
                            QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 472, QlmApp.EventType.Information, "IsDisposableEmail", string.Empty,
                                "Response from " + disposableEmailDetectorUrl + ": $" + strResult);

                            if (!string.IsNullOrEmpty(strResult))
                            {
                                bool isDisposable = false;
                                // Both flags keep these defaults when success is not true or data
                                // or checks is absent, which gives a false result.
                                bool isDeliverable = true; // Assume deliverable unless the service says otherwise

                                dynamic response = Newtonsoft.Json.JsonConvert.DeserializeObject(strResult);

                                if (response != null && response.success == true && response.data != null && response.data.checks != null)
                                {
                                    isDeliverable = (bool)response.data.isDeliverable;

                                    if (response != null && response.success == true && response.data != null && response.data.checks != null)
                                    {
                                        isDisposable = (bool)response.data.checks.isDisposable;
                                    }
                                }

                                // Email is disposable if API says it's disposable OR if it's not deliverable
                                bRetVal = isDisposable || !isDeliverable;
                                return bRetVal;
                            }
                        }
                    }
                    else if (disposableEmailDetectorUrl.ToLower().Contains("api.zerobounce.net"))
                    {
                        // Both the key and the escaped email are sent as query parameters.
                        strURL = string.Format("{0}?api_key={1}&email={2}", disposableEmailDetectorUrl, apikey, Uri.EscapeDataString(email ?? string.Empty));
                        String strResult = FetchContent(strURL);
                        QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 473, QlmApp.EventType.Information, "IsDisposableEmail", string.Empty,
                            "Response from " + disposableEmailDetectorUrl + ": $" + strResult);

                        if (!string.IsNullOrEmpty(strResult))
                        {
                            dynamic response = Newtonsoft.Json.JsonConvert.DeserializeObject(strResult);
                            // Any status other than "catch-all", "valid" or "unknown" is treated as disposable
                            if (response.status != "catch-all" && response.status != "valid" && response.status != "unknown")
                            {
                                bRetVal = true;
                                return bRetVal;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The key is masked before logging. The masking is skipped for an empty key,
                    // because replacing an empty string throws.
                    string loggedUrl = string.IsNullOrEmpty(apikey) ? strURL : strURL.Replace(apikey, "********");
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 220, QlmApp.EventType.Error, "IsDisposableEmail", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
                        String.Format("Error detecting disposable email. URL: {0}, Error: {1}", loggedUrl, ex.Message));
                }
            }

            // Reached after an exception, an unmatched URL, an empty response, or an accepted
            // status from the last branch.
            return bRetVal;
        }
    }
}
