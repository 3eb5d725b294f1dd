/*
 * Extension methods on QlmLicense that each call one named web service operation through
 * WebServiceInvoker and return the response string. Each call passes the instance, the service
 * URL, the operation name and its arguments as name/value tuples. The two download methods then
 * pass that response to a reader, which extracts one named value into the caller's ref argument.
 * Because the response is also passed by ref, the returned string is whatever the reader leaves in
 * it. A private helper turns an XML element into an ILicenseInfo.
 */
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Builds a LicenseInfo from the Error, Warning and Info child elements of the given
        /// element; a property whose child element is absent keeps its default value.
        /// </summary>
        private static ILicenseInfo ParseLicenseInfo(XElement element)
        {
            // A null element yields null rather than an empty LicenseInfo, so callers must check
            // the result before use.
            if (element != null)
            {
                var result = new LicenseInfo();

                // Element returns only the first child with the given name, so a second Error
                // child is never read.
                var eElement = element.Element("Error");
                if (eElement != null)
                    result.Error = eElement.Value;

                var wElement = element.Element("Warning");
                if (wElement != null)
                    result.Warning = wElement.Value;

                var iElement = element.Element("Info");
                if (iElement != null)
                    result.Info = iElement.Value;

                var eeElement = element.Element("Error");
                if (eeElement != null)
                    result.Error = eeElement.Value;

                return result;
            }

            return null;
        }

        public static string UploadEmailTemplates(this QlmLicense instance, string webServiceUrl,
            string eVersion, byte[] emailTemplates)
        {
            // Sends the template bytes as a single argument; the return value is the raw service
            // response, not a parsed status.
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "UploadEmailTemplates",
                ("eVersion", eVersion), ("emailTemplates", emailTemplates));
        }

        public static string DownloadEmailTemplates(this QlmLicense instance, string webServiceUrl,
            string eVersion, ref byte[] emailTemplates)
        {
            // This response string is the source that the reader below extracts the template data
            // from.
            var response = WebServiceInvoker.Invoke(instance, webServiceUrl, "DownloadEmailTemplates",
                ("eVersion", eVersion));

            // Both emailTemplates and response are passed by ref, so the caller's array and this
            // method's return value both reflect what the reader writes.
            CompressedDataSetReader.ReadValue(response, "emailTemplates",
                ref emailTemplates, ref response);

            // Returns the response as the reader left it, which may differ from the string the
            // service sent.
            return response;
        }

        public static string DownloadEmailTemplatesNames(this QlmLicense instance, string webServiceUrl,
            string eVersion, ref string emailTemplatesNames)
        {
            var response = WebServiceInvoker.Invoke(instance, webServiceUrl, "DownloadEmailTemplatesNames",
                ("eVersion", eVersion));

            // Follows the same pattern as the template download, but PropertyReader fills a string
            // rather than a byte array.
            PropertyReader.ReadValue(response, "emailTemplatesNames",
                ref emailTemplatesNames, ref response);

            return response;
        }

        public static string SendMail(this QlmLicense instance, string webServiceUrl,
            string eEmail, string emailTemplateName, string activationKey)
        {
            // Sends the recipient, the template name and the activation key in that order.
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "SendMail",
                ("eEmail", eEmail), ("emailTemplateName", emailTemplateName),
                ("activationKey", activationKey));
        }

        public static string MobileAppResetSessions(this QlmLicense instance,
            string webServiceUrl, string eUserName)
        {
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "MobileAppResetSessions",
                ("eUserName", eUserName));
        }

        public static string UpgradeDatabaseEx(this QlmLicense instance,
            string webServiceUrl, string qlmVersion, int repairOptions)
        {
            // repairOptions is forwarded as an int with no range check here, so any value reaches
            // the service.
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "UpgradeDatabaseEx",
                ("qlmVersion", qlmVersion), ("repairOptions", repairOptions));
        }

        public static string DeleteActivationAttempts(this QlmLicense instance,
            string webServiceUrl, string eFilter)
        {
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "DeleteActivationAttempts",
                ("eFilter", eFilter));
        }

        public static string DeleteActivationAttempt(this QlmLicense instance,
            string webServiceUrl, string eID)
        {
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "DeleteActivationAttempt",
                ("eID", eID));
        }

        public static string DeleteEvents(this QlmLicense instance,
            string webServiceUrl, string eFilter)
        {
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "DeleteEvents",
                ("eFilter", eFilter));
        }

        public static string DeleteAuditTrail(this QlmLicense instance,
            string webServiceUrl, string eFilter)
        {
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "DeleteAuditTrail",
                ("eFilter", eFilter));
        }

        public static string LogToAuditTrail(this QlmLicense instance,
            string webServiceUrl, string eEventCategory, string eventDescription, string eventOwner, int eventID)
        {
            // Writes one audit entry; all four values are forwarded unchanged, with eventID as the
            // only integer.
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "LogToAuditTrail",
                ("eEventCategory", eEventCategory), ("eventDescription", eventDescription),
                ("eventOwner", eventOwner), ("eventID", eventID));
        }

        public static string ValidateDbConnection(this QlmLicense instance,
            string webServiceUrl)
        {
            // Sends no arguments beyond the instance and URL, so the result depends only on the
            // server side.
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "ValidateDbConnection");
        }

        public static string ValidateProductsXml(this QlmLicense instance,
            string webServiceUrl)
        {
            // Like ValidateDbConnection, this call takes no operation arguments.
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "ValidateProductsXml");
        }

    }
}
