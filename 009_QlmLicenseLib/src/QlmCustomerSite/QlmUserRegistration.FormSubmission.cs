/*
 * Fills the registration's customer details from an incoming web request and downloads text from a
 * URL. ProcessRegistration first resets customerInfo, then takes one of two paths. If
 * Use3PartyFields is set, a settings value picks a JSON or a post loader. Otherwise each standard
 * "is_" field is read by name and copied into a property. FetchContent reads the whole response at
 * a URL into a string and gives an empty string on any error. Both methods log their errors and
 * return normally instead of throwing.
 */
using System;
using System.IO;
using System.Net;

using Microsoft.AspNetCore.Http;

namespace QlmCustomerSite
{
    public partial class QlmUserRegistration
    {
        /// <summary>
        /// process customer web form submission
        /// </summary>
        /// <param name="a">request environment</param>
        private void ProcessRegistration(HttpRequest a)
        {
            // A new customerInfo is created on every call before any branch runs, so earlier
            // customer info is replaced even if reading the request fails later.
            customerInfo = new QlmLicenseLib.QlmCustomerInfo();
            try
            {
                if (Use3PartyFields)
                {
                    QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), (int)CustomerSiteEvents.CST_REGISTRATION, QlmServerUtils.QlmApp.EventType.Information, "Register", QlmCustomerSiteApp.CallingUser(GetHttpContext()), "Using 3rd party registration fields.");
                    // ToLower makes the check case-insensitive, so "JSON" or "Json" select
                    // LoadContactFromRequest; any other value, including an empty one, goes to
                    // LoadContactFromPost.
                    if (QlmWebService.Properties.Settings.Default.thirdPartyPayloadType.ToLower() == "json")
                    {
                        LoadContactFromRequest(a);
                    }
                    else
                    {
                        LoadContactFromPost(a);
                    }
                }
                else
                {
                    #region process standard registration fields
                    QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), (int)CustomerSiteEvents.CST_REGISTRATION_DETAIL, QlmServerUtils.QlmApp.EventType.Verbose, "Register", QlmCustomerSiteApp.CallingUser(GetHttpContext()), "Not using 3rd party registration fields.");

                    // One variable is reused for every field in turn.
                    string s;

                    // Each field is assigned only when its value is non-empty, so a missing or
                    // blank field leaves the property as it was. For example, a request carrying
                    // only is_email sets Email and nothing else.
                    s = QlmCustomerSiteApp.QueryString(a, "is_fullname");
                    if (!string.IsNullOrEmpty(s))
                    {
                        FullName = s;
                    }
                    
                    s = QlmCustomerSiteApp.QueryString(a, "is_email");
                    if (!string.IsNullOrEmpty(s))
                    {
                        Email = s;
                    }

                    s = QlmCustomerSiteApp.QueryString(a, "is_company");
                    if (!string.IsNullOrEmpty(s))
                    {
                        Company = s;
                    }

                    s = QlmCustomerSiteApp.QueryString(a, "is_phone");
                    if (!string.IsNullOrEmpty(s))
                    {
                        Phone = s;
                    }

                    s = QlmCustomerSiteApp.QueryString(a, "is_country");
                    if (!string.IsNullOrEmpty(s))
                    {
                        Country = s;
                    }

                    s = QlmCustomerSiteApp.QueryString(a, "is_address1");
                    if (!string.IsNullOrEmpty(s))
                    {
                        Address1 = s;
                    }

                    s = QlmCustomerSiteApp.QueryString(a, "is_address2");
                    if (!string.IsNullOrEmpty(s))
                    {
                        Address2 = s;
                    }

                    s = QlmCustomerSiteApp.QueryString(a, "is_city");
                    if (!string.IsNullOrEmpty(s))
                    {
                        City = s;
                    }

                    s = QlmCustomerSiteApp.QueryString(a, "is_state");
                    if (!string.IsNullOrEmpty(s))
                    {
                        State = s;
                    }

                    s = QlmCustomerSiteApp.QueryString(a, "is_zip");
                    if (!string.IsNullOrEmpty(s))
                    {
                        Zip = s;
                    }

                    #endregion process standard registration fields
                }
            }
            catch (Exception ex)
            {
                // An exception from either branch is logged with its message and swallowed, so the
                // caller sees no failure, and any fields set before the throw stay set.
                QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), (int)CustomerSiteEvents.CST_REGISTRATION_DETAIL_ERROR, QlmServerUtils.QlmApp.EventType.Error, "QlmRegistration", QlmCustomerSiteApp.CallingUser(GetHttpContext()), ex.Message);
            }
        }

        #region disposable email 
        /// <summary>
        /// Opens the URL with WebClient and reads the full response as text, returning it, or an
        /// empty string if anything throws.
        /// </summary>
        private string FetchContent(string url)
        {
            try
            {
                // The stacked using blocks dispose the reader, the stream and the client in
                // reverse order, even when the read returns early or throws.
                using (WebClient client = new WebClient())
                // make the request
                using (Stream stream = client.OpenRead(url))
                using (StreamReader sr = new StreamReader(stream))
                {
                    // read all txt and return
                    return sr.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), (int)CustomerSiteEvents.CST_REGISTRATION_INVOKE_DISPOSABLE_EMAIL_ERROR
                    , QlmServerUtils.QlmApp.EventType.Error, "InvokeDisposableEmailService", QlmCustomerSiteApp.CallingUser(GetHttpContext()), ex.Message);
            }
            // Reached only after an exception has been logged. An empty result here can't be told
            // apart from a response whose body is empty.
            return string.Empty;
        }
        #endregion disposable email 
    }
}
