/*
 * Extension methods on QlmLicense that each send one call to a licensing web service through
 * WebServiceCaller.InvokeWebMethod, passing the service URL, a web method name and named arguments
 * as (name, value) tuples, and returning the string the caller produces. Most methods return that
 * string unchanged. The two download methods then hand the response to a helper that fills a ref
 * output and may rewrite the response, and they return the rewritten text. A private helper builds
 * an ILicenseInfo from an XML element. No state is kept between calls, so the methods can be
 * called in any order.
 */
using StandardLicensingServiceReference;
using System;
using System.ServiceModel;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    #region QlmLicenseWebServiceExtensions

public static class QlmLicenseWebServiceExtensions
    {
        #region GetDashboardInfoEx2

        /// <summary>
        /// Sends the four arguments under fixed names in this order; the int counts are boxed into
        /// the object slot of each tuple, so type conversion is left to WebServiceCaller.
        /// </summary>
        public static string GetDashboardInfoEx2(this QlmLicense instance, string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
        {
            string functionReturnValue = WebServiceCaller.InvokeWebMethod(instance, webServiceUrl, "GetDashboardInfo", new ValueTuple<string, object>("recentOrders", recentOrders), new ValueTuple<string, object>("upcomingRenewals", upcomingRenewals), new ValueTuple<string, object>("filter", filter), new ValueTuple<string, object>("affiliateID", affiliateID));
            return functionReturnValue;
        }

        /// <summary>
        /// Returns null only when moduleKeysNode is null; otherwise it always returns a LicenseInfo
        /// from LicenseInfoFactory.Create, even when none of the four child elements is present.
        /// Each lookup accepts either of two element names, and a missing element simply skips its
        /// write, so the object keeps whatever the factory set for that part.
        /// </summary>
        private static ILicenseInfo ParseLicenseInfo(XElement moduleKeysNode)
        {
            ILicenseInfo moduleKeys = null;

            if (moduleKeysNode != null)
            {
                XElement serverModulesNode;
                XElement workstationModulesNode;
                XElement serverEditionsNode;

                LicenseInfo licenseInfo = LicenseInfoFactory.Create();
                // The element's text, not the element itself, is passed on, so any nested markup
                // is read only as ElementTextReader exposes it.
                serverModulesNode = ElementFinder.FindFirst(moduleKeysNode, new string[] { "Modules", "Mods" });
                if (serverModulesNode != null)
                {
                    Holder571.Assign(licenseInfo, ElementTextReader.GetValue(serverModulesNode));
                }
                // serverModulesNode is reused here; the result of the earlier lookup is no longer
                // needed once its value has been written.
                serverModulesNode = ElementFinder.FindFirst(moduleKeysNode, new string[] { "ServerCertifications", "ServerCerts" });
                if (serverModulesNode != null)
                {
                    FieldWriterTwo.Write(licenseInfo, ElementTextReader.GetValue(serverModulesNode));
                }
                workstationModulesNode = ElementFinder.FindFirst(moduleKeysNode, new string[] { "WorkstationCertifications", "WorkstationCerts" });
                if (workstationModulesNode != null)
                {
                    FieldWriterThree.Write(licenseInfo, ElementTextReader.GetValue(workstationModulesNode));
                }
                serverEditionsNode = ElementFinder.FindFirst(moduleKeysNode, new string[] { "ServerEditions", "WorkstationEditions" });
                if (serverEditionsNode != null)
                {
                    FieldWriterFour.Write(licenseInfo, ElementTextReader.GetValue(serverEditionsNode));
                }
                moduleKeys = licenseInfo;
            }

            return moduleKeys;
        }

        #endregion

        #region email Templates

        /// <summary>
        /// The template bytes travel as a plain object argument, so how they are encoded for the
        /// request is decided inside WebServiceCaller.
        /// </summary>
        public static string UploadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, byte[] emailTemplates)
        {
            string functionReturnValue = WebServiceCaller.InvokeWebMethod(instance, webServiceUrl, "UploadEmailTemplates", new ValueTuple<string, object>("eVersion", eVersion), new ValueTuple<string, object>("emailTemplates", emailTemplates));
            return functionReturnValue;
        }

        /// <summary>
        /// The caller supplies emailTemplates by ref; it is overwritten only through
        /// CompressedDataSetDecoder. The return value is the response text after decoding, which
        /// may differ from the raw service reply.
        /// </summary>
        public static string DownloadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, ref byte[] emailTemplates)
        {
            string soapEnvelope = null;
            string result = null;
            soapEnvelope = WebServiceCaller.InvokeWebMethod(instance, webServiceUrl, "DownloadEmailTemplates", new ValueTuple<string, object>("eVersion", eVersion));
            // soapEnvelope is both the input and a ref output. The decoder reads the
            // "emailTemplates" value from the response and may replace the envelope, so this step
            // must follow the web call and come before the envelope is returned.
            CompressedDataSetDecoder.DecodeBytes(soapEnvelope, "emailTemplates", ref emailTemplates, ref soapEnvelope);
            result = soapEnvelope;
            return result;
        }

        /// <summary>
        /// Same pattern as DownloadEmailTemplates, but the extracted value is a string instead of
        /// decoded bytes.
        /// </summary>
        public static string DownloadEmailTemplatesNames(this QlmLicense instance, string webServiceUrl, string eVersion, ref string emailTemplatesNames)
        {
            string soapEnvelope = null;
            string result = null;
            soapEnvelope = WebServiceCaller.InvokeWebMethod(instance, webServiceUrl, "DownloadEmailTemplatesNames", new ValueTuple<string, object>("eVersion", eVersion));
            // PropertyExtractor pulls the "emailTemplatesNames" value out of the response into the
            // ref parameter and may rewrite soapEnvelope, which is what the method returns.
            PropertyExtractor.ExtractString(soapEnvelope, "emailTemplatesNames", ref emailTemplatesNames, ref soapEnvelope);
            result = soapEnvelope;
            return result;
        }

        /// <summary>
        /// Three string arguments are forwarded under their parameter names; the result is the
        /// service's reply as returned by InvokeWebMethod.
        /// </summary>
        public static string SendMail(this QlmLicense instance, string webServiceUrl, string eEmail, string emailTemplateName, string activationKey)
        {
            string functionReturnValue = WebServiceCaller.InvokeWebMethod(instance, webServiceUrl, "SendMail", new ValueTuple<string, object>("eEmail", eEmail), new ValueTuple<string, object>("emailTemplateName", emailTemplateName), new ValueTuple<string, object>("activationKey", activationKey));
            return functionReturnValue;
        }

        #endregion

        #region qa additions

        public static string MobileAppResetSessions(this QlmLicense instance, string webServiceUrl, string eUserName)
        {
            string functionReturnValue = WebServiceCaller.InvokeWebMethod(instance, webServiceUrl, "", new ValueTuple<string, object>("eUserName", eUserName));
            return functionReturnValue;
        }

        /// <summary>
        /// repairOptions is sent as a boxed int, next to the version string.
        /// </summary>
        public static string UpgradeDatabaseEx(this QlmLicense instance, string webServiceUrl, string qlmVersion, int repairOptions)
        {
            string functionReturnValue = WebServiceCaller.InvokeWebMethod(instance, webServiceUrl, "UpgradeDatabaseEx", new ValueTuple<string, object>("qlmVersion", qlmVersion), new ValueTuple<string, object>("repairOptions", repairOptions));
            return functionReturnValue;
        }

        /// <summary>
        /// Takes a filter string and sends it as "eFilter"; DeleteActivationAttempt below instead
        /// sends a single identifier as "eID".
        /// </summary>
        public static string DeleteActivationAttempts(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            string functionReturnValue = WebServiceCaller.InvokeWebMethod(instance, webServiceUrl, "DeleteActivationAttempts", new ValueTuple<string, object>("eFilter", eFilter));
            return functionReturnValue;
        }

        public static string DeleteActivationAttempt(this QlmLicense instance, string webServiceUrl, string eID)
        {
            string functionReturnValue = WebServiceCaller.InvokeWebMethod(instance, webServiceUrl, "DeleteActivationAttempt", new ValueTuple<string, object>("eID", eID));
            return functionReturnValue;
        }

        public static string DeleteEvents(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            string functionReturnValue = WebServiceCaller.InvokeWebMethod(instance, webServiceUrl, "DeleteEvents", new ValueTuple<string, object>("eFilter", eFilter));
            return functionReturnValue;
        }

        public static string DeleteAuditTrail(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            string functionReturnValue = WebServiceCaller.InvokeWebMethod(instance, webServiceUrl, "DeleteAuditTrail", new ValueTuple<string, object>("eFilter", eFilter));
            return functionReturnValue;
        }

        /// <summary>
        /// Sends the category, description, owner and numeric event ID as four named arguments;
        /// eventID is the only non-string value.
        /// </summary>
        public static string LogToAuditTrail(this QlmLicense instance, string webServiceUrl, string eEventCategory, string eventDescription, string eventOwner, int eventID)
        {
            string functionReturnValue = WebServiceCaller.InvokeWebMethod(instance, webServiceUrl, "LogToAuditTrail", new ValueTuple<string, object>("eEventCategory", eEventCategory), new ValueTuple<string, object>("eventDescription", eventDescription), new ValueTuple<string, object>("eventOwner", eventOwner), new ValueTuple<string, object>("eventID", eventID));
            return functionReturnValue;
        }

        /// <summary>
        /// Only the method name is sent, with no named arguments besides the instance and URL that
        /// every call uses.
        /// </summary>
        public static string ValidateDbConnection(this QlmLicense instance, string webServiceUrl)
        {
            string functionReturnValue = WebServiceCaller.InvokeWebMethod(instance, webServiceUrl, "ValidateDbConnection");
            return functionReturnValue;
        }

        #endregion
    }

    #endregion
}
