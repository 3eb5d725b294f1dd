/*
 * Wraps named operations of a license web service: each method turns its arguments into an array
 * of name/value pairs and sends it, with the QlmLicense instance and service URL, through
 * WebServiceCaller.GetRequest. Most methods return the service's response string unchanged. A few
 * also post-process it: the activation-log and product-properties calls fill a caller-supplied ref
 * data-set string, and the two version queries hand the response to VersionInfoParser to fill ref
 * version, download and notes strings. ParseGetLatestVersionResponse reads similar fields from an
 * XML string with no network call, and no method keeps state between calls.
 */
using System;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Queries the activation log with a filter and decodes a data set from the reply. Because
        /// response is passed by ref to DecodeDataSet, the string returned may be what the decoder
        /// left there rather than the raw service reply.
        /// </summary>
        public static string GetUserDataFromActivationLog(this QlmLicense instance, 
            string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = null;
            response = WebServiceCaller.GetRequest(instance, webServiceUrl, "GetUserDataFromActivationLog",
                new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>("filter", eFilter) });
            DataSetDecoder.DecodeDataSet(response, ref dataSet, ref response);
            return response;
        }

        public static string GetProductProperties(this QlmLicense instance, 
            string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            bool result;
            string response = null;
            string tempDataSet = null;
            // The operation name and parameter name are fetched from ResourceStringLookup by
            // number rather than written inline as in the other methods, so changing them means
            // changing the lookup entries.
            response = WebServiceCaller.GetRequest(instance, webServiceUrl, ResourceStringLookup.GetString(59294),
                new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(
                ResourceStringLookup.GetString(59301), eActivationKey) });
            // The extracted value goes into a temporary first, so the caller's dataSet is replaced
            // only when ExtractProperty reports success and otherwise keeps the value it had on
            // entry.
            result = PropertyExtractor.ExtractProperty(response, ResourceStringLookup.GetString(59276),
                ref tempDataSet, ref response);
            if (result) { dataSet = tempDataSet; }
            return response;
        }

        /// <summary>
        /// Sends the product-properties string as given. Nothing is validated or encoded here, and
        /// the raw service reply is the only result.
        /// </summary>
        public static string SetProductProperties(this QlmLicense instance, 
            string webServiceUrl, string eActivationKey, string productProperties)
        {
            string response = null;
            response = WebServiceCaller.GetRequest(instance, webServiceUrl,
                "SetProductProperties", new System.ValueTuple<string, object>[] {
                new System.ValueTuple<string, object>("activationKey", eActivationKey),
                new System.ValueTuple<string, object>("productProperties", productProperties) });
            return response;
        }

        /// <summary>
        /// Same single-filter request shape as the activation-log query, but the reply is returned
        /// as is with no decoding.
        /// </summary>
        public static string UpgradeProductProperties(this QlmLicense instance, 
            string webServiceUrl, string eFilter)
        {
            string response = null;
            response = WebServiceCaller.GetRequest(instance, webServiceUrl, "UpgradeProductProperties",
                new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>("filter", eFilter) });
            return response;
        }

        /// <summary>
        /// Asks for the newest version after the given major/minor pair, e.g. productID 5, major 2,
        /// minor 1. The return value is the raw response, captured before parsing.
        /// </summary>
        public static string GetLatestVersion(this QlmLicense instance, 
            string webServiceUrl, int productID, int majorVersion, int minorVersion,
                ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            string resultText = null;
            string response = null;
            string result = null;
            response = WebServiceCaller.GetRequest(instance, webServiceUrl, "GetLatestVersion",
                new System.ValueTuple<string, object>[] {
                new System.ValueTuple<string, object>("productID", productID),
                new System.ValueTuple<string, object>("majorVersion", majorVersion),
                new System.ValueTuple<string, object>("minorVersion", minorVersion) });
            result = response;
            // ParseVersionInfo may overwrite the three ref outputs. Its result-text output lands
            // in a local that is then discarded, so callers see only the raw response and the
            // three filled fields.
            VersionInfoParser.ParseVersionInfo(response, ref latestVersion, ref downloadUrl, ref notes,
                ref resultText);
            return result;
        }

        /// <summary>
        /// Like GetLatestVersion, but also sends the activation key and computer key, so the
        /// service can judge which version this particular license may use.
        /// </summary>
        public static string GetLatestEligibleVersion(this QlmLicense instance, 
            string webServiceUrl, string activationKey, string computerKey,
            int productID, int majorVersion, int minorVersion,
                ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            string resultText = null;
            string response = null;
            string result = null;
            response = WebServiceCaller.GetRequest(instance, webServiceUrl, "GetLatestEligibleVersion",
                new System.ValueTuple<string, object>[] {
                new System.ValueTuple<string, object>("activationKey", activationKey),
                new System.ValueTuple<string, object>("computerKey", computerKey),
                new System.ValueTuple<string, object>("productID", productID),
                new System.ValueTuple<string, object>("majorVersion", majorVersion),
                new System.ValueTuple<string, object>("minorVersion", minorVersion) });
            result = response;
            VersionInfoParser.ParseVersionInfo(response, ref latestVersion, ref downloadUrl, ref notes,
                ref resultText);
            return result;
        }

        /// <summary>
        /// Static helper rather than an extension method. It extracts version fields from an XML
        /// response string that is already in hand.
        /// </summary>
        public static bool ParseGetLatestVersionResponse(string response,
            out string latestVersion, out string downloadUrl, out string notes, out string result)
        {
            // Every out parameter is set to empty before any parsing, so callers get defined
            // values even when the method returns false.
            latestVersion = string.Empty; downloadUrl = string.Empty; notes = string.Empty;
            result = string.Empty;
            var element1 = XmlDocumentParser.ParseXml(response);
            // False is returned only when ParseXml yields null. Any later element that is not
            // found just leaves its field empty.
            if (element1 == null) { return false; }
            // Each lookup hands ElementFinder a pair of names, and only a non-null match is read.
            // For example, XML that holds only the version element gives latestVersion set,
            // downloadUrl, notes and result empty, and a return of true.
            var element = ElementFinder.FindChildElement(element1, new string[] { "LatestVersion", "SignedChecksum" });
            if (!(element == null)) { latestVersion = ElementTextReader.InnerText(element); }
            var fold = ElementFinder.FindChildElement(element1, new string[] { "DownloadUrl/Folder", "RelativePath" });
            if (!(fold == null)) { downloadUrl = ElementTextReader.InnerText(fold); }
            var fold0 = ElementFinder.FindChildElement(element1, new string[] { "Notes/Text", "Comments" });
            if (!(fold0 == null)) { notes = ElementTextReader.InnerText(fold0); }
            var fold1 = ElementFinder.FindChildElement(element1, new string[] { "ResultText", "SignedResultText" });
            if (!(fold1 == null)) { result = ElementTextReader.InnerText(fold1); }
            return true;
        }

        /// <summary>
        /// The bool is boxed into the parameter array, so how it is written into the request is
        /// left to WebServiceCaller.
        /// </summary>
        public static string SubscribeToMailList(this QlmLicense instance, string webServiceUrl,
            string eCustomerEmail, bool includeInMailList)
        {
            string response = null;
            response = WebServiceCaller.GetRequest(instance, webServiceUrl, "SubscribeToMailList",
                new System.ValueTuple<string, object>[] {
                new System.ValueTuple<string, object>("customerEmail", eCustomerEmail),
                new System.ValueTuple<string, object>("includeInMailList", includeInMailList) });
            return response;
        }

        /// <summary>
        /// The DateTime travels as an object, so its text form and time zone handling are up to
        /// WebServiceCaller. The name implies the caller should pass a UTC value.
        /// </summary>
        public static string UploadAffiliates(this QlmLicense instance, string webServiceUrl,
            string eAffiliatesXml, DateTime updatedUtcDate)
        {
            string response = null;
            response = WebServiceCaller.GetRequest(instance, webServiceUrl, "UploadAffiliates",
                new System.ValueTuple<string, object>[] {
                new System.ValueTuple<string, object>("affiliatesXml", eAffiliatesXml),
                new System.ValueTuple<string, object>("updatedUtcDate", updatedUtcDate) });
            return response;
        }

        /// <summary>
        /// Uploads a computer-properties XML string unchanged and returns the service reply.
        /// </summary>
        public static string UploadComputerProperties(this QlmLicense instance, 
            string webServiceUrl, string ePropertiesXml)
        {
            string response = null;
            response = WebServiceCaller.GetRequest(instance, webServiceUrl, "UploadComputerProperties",
                new System.ValueTuple<string, object>[] {
                new System.ValueTuple<string, object>("propertiesXml", ePropertiesXml) });
            return response;
        }

        /// <summary>
        /// Same shape as UploadAffiliates: an XML payload plus a timestamp that is passed through
        /// as an object.
        /// </summary>
        public static string UploadOrganizations(this QlmLicense instance,
            string webServiceUrl, string eOrganizationsXml, DateTime updatedUtcDate)
        {
            string response = null;
            response = WebServiceCaller.GetRequest(instance, webServiceUrl, "UploadOrganizations",
                new System.ValueTuple<string, object>[] {
                new System.ValueTuple<string, object>("organizationsXml", eOrganizationsXml),
                new System.ValueTuple<string, object>("updatedUtcDate", updatedUtcDate) });
            return response;
        }

        /// <summary>
        /// Sends the user-accounts XML as given, with no local checks on its content.
        /// </summary>
        public static string UploadUserAccounts(this QlmLicense instance,
            string webServiceUrl, string eUserAccountsXml)
        {
            string response = null;
            response = WebServiceCaller.GetRequest(instance, webServiceUrl, "UploadUserAccounts",
                new System.ValueTuple<string, object>[] {
                new System.ValueTuple<string, object>("userAccountsXml", eUserAccountsXml) });
            return response;
        }

        /// <summary>
        /// Sends only the account identifier, so whether the unlock worked can be read only from
        /// the returned response string.
        /// </summary>
        public static string UnlockUserAccount(this QlmLicense instance,
            string webServiceUrl, string userAccount)
        {
            string response = null;
            response = WebServiceCaller.GetRequest(instance, webServiceUrl, "UnlockUserAccount",
                new System.ValueTuple<string, object>[] {
                new System.ValueTuple<string, object>("userAccount", userAccount) });
            return response;
        }
    }
}
