using System;
using System.Collections.Specialized;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    /// <summary>
    /// Each method forwards its arguments as named parameters to InvokeWebService and returns the
    /// server's reply text. Values come back to the caller only through ref arguments, and those
    /// are assigned only when the reply parses.
    /// </summary>
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Archives the selected licenses.
        /// </summary>
        /// <param name="from">archive licenses where FirstActivationDate &gt;= from</param>
        /// <param name="to">archive licenses where FirstActivationDate &lt;= to</param>
        /// <param name="simulate">When true, the server is asked for a dry run.</param>
        public static string ArchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate)
        {
            // The server reads the parameter names exactly as written, so renaming a string key
            // breaks that argument. The from and to bounds are both inclusive on
            // FirstActivationDate.
            return instance.InvokeWebService(webServiceUrl, "ArchiveLicenses",
                ("EActivationKeys", eActivationKeys), ("Revoked", revoked), ("ExpiredTrials", expiredTrials), ("ExpiredDays", expiredDays),
                ("From", from), ("To", to), ("Simulate", simulate));
        }

        /// <summary>
        /// UnarchiveLicenses - Unarchives licenses that were archived on this license server.
        /// </summary>
        public static string UnarchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys)
        {
            return instance.InvokeWebService(webServiceUrl, "UnarchiveLicenses",
                ("EActivationKeys", eActivationKeys));
        }

        /// <summary>
        /// Gets a list of generic email providers (e.g., "Gmail, Yahoo").
        /// </summary>
        public static string GetGenericEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] genericEmailProviders)
        {
            string responseText = instance.InvokeWebService(webServiceUrl, "GetGenericEmailProviders");

            StringCollection emailProviders = null;
            // ReadList may replace responseText, so the method returns the text as ReadList left
            // it rather than the raw reply.
            if (ListReader.ReadList(responseText, "EmailProvider", ref emailProviders, ref responseText))
            {
                // The caller's array is replaced only when ReadList succeeds. On failure the ref
                // argument keeps its previous contents, so callers should check the returned text
                // and not rely on the array alone.
                genericEmailProviders = new string[emailProviders.Count];
                emailProviders.CopyTo(genericEmailProviders, 0);
            }
            return responseText;
        }

        /// <summary>
        /// Gets the banned email providers (e.g., "Mailinator, 10MinuteMail, Guerillmail").
        /// </summary>
        public static string GetBannedEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] bannedEmailProviders)
        {
            string responseText = instance.InvokeWebService(webServiceUrl, "GetBannedEmailProviders");

            StringCollection emailProviders = null;
            if (ListReader.ReadList(responseText, "EmailProvider", ref emailProviders, ref responseText))
            {
                bannedEmailProviders = new string[emailProviders.Count];
                emailProviders.CopyTo(bannedEmailProviders, 0);
            }
            return responseText;
        }

        /// <summary>
        /// Gets the number of orders not distributed to licenses, using a filter.
        /// </summary>
        public static string GetNonInstalledOrdersCountEx(this QlmLicense instance, string webServiceUrl, string eFilter, ref int nonInstalledOrdersCount)
        {
            string responseText = instance.InvokeWebService(webServiceUrl, "GetNonInstalledOrdersCountEx",
                ("EFilter", eFilter));

            // A null result means the reply could not be turned into a data element. In that case
            // the count is left untouched and the raw text is still returned for the caller to
            // inspect.
            XElement xData = XmlResponseParser.ParseResponse(responseText);
            if (xData != null)
            {
                XElement xCount = xData.GetQlmElement("Count", "data");
                // Requires both a Count element and an integer value. A missing element or text
                // like "12a" leaves the ref argument with whatever value the caller passed in.
                bool success = xCount != null && int.TryParse(xCount.GetValue(), out int _nonInstalledOrdersCount);
                if (success)
                {
                    nonInstalledOrdersCount = _nonInstalledOrdersCount;
                }
            }

            return responseText;
        }

        /// <summary>
        /// Gets the number of orders not distributed to licenses of the given license model within a date range.
        /// </summary>
        public static string GetNonInstalledOrdersCount(this QlmLicense instance, string webServiceUrl, int licenseModel, DateTime minDate, DateTime maxDate,
            ref int nonInstalledOrdersCount)
        {
            // The keys "minDate" and "maxDate" are camel-cased, unlike the other keys in this
            // class. They must stay spelled exactly as the server expects.
            string responseText = instance.InvokeWebService(webServiceUrl, "GetNonInstalledOrdersCount",
                ("LicenseModel", licenseModel), ("minDate", minDate), ("maxDate", maxDate));

            XElement xData = XmlResponseParser.ParseResponse(responseText);
            if (xData != null)
            {
                // The element name here is lowercase "count", while the filtered variant looks up
                // "Count". Keep each one matching the reply of its own server method.
                XElement xCount = xData.GetQlmElement("count", "data");
                bool success = xCount != null && int.TryParse(xCount.GetValue(), out int _nonInstalledOrdersCount);
                if (success)
                {
                    nonInstalledOrdersCount = _nonInstalledOrdersCount;
                }
            }

            return responseText;
        }

        /// <summary>
        /// Checks out the license of the given activation key and computer for offline usage until the given expiry date.
        /// </summary>
        /// <param name="offlineExpiryDate">
        /// The license expiry date the user gets for offline usage (UTC Time)
        /// </param>
        public static string CheckOutForOfflineUsage(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, DateTime offlineExpiryDate)
        {
            // The expiry date is passed in UTC as the parameter comment states. Converting it to
            // local time first would shift the offline period by the UTC offset.
            return instance.InvokeWebService(webServiceUrl, "CheckOutForOfflineUsage",
                ("EActivationKey", eActivationKey), ("ComputerID", computerID), ("OfflineExpiryDate", offlineExpiryDate));
        }

        /// <summary>
        /// Processes a login request and establishes a login session.
        /// </summary>
        public static string LogIn(this QlmLicense instance, string webServiceUrl, string userName, string ePassword)
        {
            return instance.InvokeWebService(webServiceUrl, "LogIn",
                ("UserName", userName), ("EPassword", ePassword));
        }

        /// <summary>
        /// Login - Processes a login request from a device and returns the session token of the established session.
        /// </summary>
        public static string MobileAppLogin(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, bool forceLogin, ref string sessionToken)
        {
            string responseText = instance.InvokeWebService(webServiceUrl, "MobileAppLogin",
                ("UserName", userName), ("EPassword", ePassword), ("DeviceId", deviceId), ("DeviceName", deviceName), ("ForceLogin", forceLogin));

            XElement xData = XmlResponseParser.ParseResponse(responseText);
            if (xData != null)
            {
                // The token is looked up under several spellings. Removing any one of them may
                // leave sessionToken unchanged for replies that use that name.
                XElement xSessionToken = xData.GetQlmElement(
                    "SessionToken", "sessiontoken", "sessionToken",
                    "getsessiontokenresult"
                );
                // If no token is found, sessionToken keeps the value the caller passed in. This
                // means a stale token can survive a failed login.
                if (xSessionToken != null)
                    sessionToken = xSessionToken.GetValue();
            }

            return responseText;
        }

        /// <summary>
        /// VerifySessionEx - Verifies the current login session of a device and returns its session token.
        /// </summary>
        public static string MobileAppVerifySessionEx(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, ref string sessionToken)
        {
            string responseText = instance.InvokeWebService(webServiceUrl, "MobileAppVerifySessionEx",
                ("UserName", userName), ("EPassword", ePassword), ("DeviceId", deviceId), ("DeviceName", deviceName));

            XElement xResult = XmlResponseParser.ParseResponse(responseText);
            if (xResult != null)
            {
                // This uses the same set of token names as MobileAppLogin. The two lists should
                // stay in step, so that both methods read the token from the same reply shapes.
                XElement xSessionToken = xResult.GetQlmElement(
                    "SessionToken", "sessiontoken", "sessionToken",
                    "getsessiontokenresult"
                );
                if (xSessionToken != null)
                    sessionToken = xSessionToken.GetValue();
            }

            return responseText;
        }

        /// <summary>
        /// LogOut - Terminates a login session.
        /// </summary>
        public static string MobileAppLogout(this QlmLicense instance, string webServiceUrl, string eUserName, string deviceId, string sessionToken)
        {
            // Logout sends the user name as EUserName, whereas the login calls send it as
            // UserName. The key must match what this server method reads.
            return instance.InvokeWebService(webServiceUrl, "MobileAppLogout",
                ("EUserName", eUserName), ("DeviceId", deviceId), ("SessionToken", sessionToken));
        }
    }
}
