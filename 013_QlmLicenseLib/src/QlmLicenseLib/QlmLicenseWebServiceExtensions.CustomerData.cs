/*
 * Extension methods on QlmLicense, each of which sends one named operation and a fixed list of
 * named parameters through WebServiceInvoker.QlmAspService. The result comes back to the caller as
 * a string, either as the return value or through a ref parameter. GetServerInfoEx2 also parses
 * the reply and copies each field it finds into a matching ref parameter, leaving the others as
 * they were. The methods that take a ref dataSet pass the reply to
 * HolderNode397.FirstDatasetFromCompressedJsonResponse, which receives both dataSet and the reply
 * by ref before the reply is returned.
 */
using System;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// GetServerInfoEx2 method
        /// </summary>
        public static string GetServerInfoEx2(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string dbVersion,
            ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate,
            ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion)
        {
            // Call the GetServerInfoEx2 method.
            string jsonResponse = WebServiceInvoker.QlmAspService(instance, webServiceUrl, "GetServerInfoEx2",
                new (string, object)[] { ("eClientLicenseKey", eClientLicenseKey) });

            // Parse the response into an XML element and extract some fields
            XElement? root = XmlParser.Parse(jsonResponse);
            // A null parse result skips every extraction, so all ref parameters keep the values
            // the caller passed in, while the raw response is still returned.
            bool done = root != null;
            if (done)
            {
                // database version
                XElement? xe = XmlElementFinder.FindDescendantByTagNames(root, new string[] { BM.serverinfo.dbversion, BM.dbversion });
                // Each lookup gives the finder two candidate tag names, one from BM.serverinfo and
                // one directly from BM; when no element is found, that ref parameter is left as it
                // was.
                if (xe != null)
                    dbVersion = ElementValueReader.GetString(xe);

                // product version
                xe = XmlElementFinder.FindDescendantByTagNames(root, new string[] { BM.serverinfo.productversion, BM.productversion });
                if (xe != null)
                    productVersion = ElementValueReader.GetString(xe);

                // last product update
                DateTime productUpdateValue = default;
                xe = XmlElementFinder.FindDescendantByTagNames(root, new string[] { BM.serverinfo.lastProductUpdate, BM.lastProductUpdate });
                // The date is parsed into a local first and copied to the ref parameter only when
                // TryParse returns true, so an empty or malformed value leaves
                // dateLastProductUpdate unchanged instead of resetting it to default(DateTime).
                if ((xe != null) && (DateParser2.TryParse(ElementValueReader.GetString(xe), ref productUpdateValue)))
                    dateLastProductUpdate = productUpdateValue;

                // last affiliates update
                DateTime affiliatesUpdateValue = default;
                xe = XmlElementFinder.FindDescendantByTagNames(root, new string[] { BM.serverinfo.lastAffiliatesUpdate, BM.lastAffiliatesUpdate });
                // Same guarded pattern as the product update date: a failed parse leaves
                // dateLastAffiliatesUpdate as the caller supplied it.
                if ((xe != null) && (DateParser2.TryParse(ElementValueReader.GetString(xe), ref affiliatesUpdateValue)))
                    dateLastAffiliatesUpdate = affiliatesUpdateValue;

                // server license key 
                xe = XmlElementFinder.FindDescendantByTagNames(root, new string[] { BM.serverinfo.serverLicenseKey, BM.serverLicenseKey });
                if (xe != null)
                    serverLicenseKey = ElementValueReader.GetString(xe);

                // portal license key 
                xe = XmlElementFinder.FindDescendantByTagNames(root, new string[] { BM.serverinfo.clientPortalLicenseKey, BM.clientPortalLicenseKey });
                if (xe != null)
                    portalLicenseKey = ElementValueReader.GetString(xe);

                // web service version
                xe = XmlElementFinder.FindDescendantByTagNames(root, new string[] { BM.responseToJSON.webServiceVersion, BM.webServiceVersion });
                if (xe != null)
                    webServiceVersion = ElementValueReader.GetString(xe);
            }

            // The unparsed response is returned whether or not parsing succeeded, so callers can
            // still inspect it.
            return jsonResponse;
        }

        /// <summary>
        /// Returns nothing; the raw reply is assigned to serverInfoXml with no parsing, so the
        /// caller's previous value is always overwritten.
        /// </summary>
        public static void GetServerInfoEx5(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string serverInfoXml)
        {
            // Call the GetServerInfoEx5 method and get the response
            serverInfoXml = WebServiceInvoker.QlmAspService(instance, webServiceUrl, "GetServerInfoEx5",
                new (string, object)[] { ("eClientLicenseKey", eClientLicenseKey) });
        }

        /// <summary>
        /// The table name and compressedDataSet are passed through unchanged; no compression or
        /// validation of the bytes happens in this method.
        /// </summary>
        public static string UpdateDataSet(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet)
        {
            // Call the UpdateDataSet method and get the response
            string jsonResponse = WebServiceInvoker.QlmAspService(instance, webServiceUrl, "UpdateDataSet",
                new (string, object)[] { ("Eble", eTable), ("eCompressedDataSet", compressedDataSet) });

            return jsonResponse;
        }

        /// <summary>
        /// Same parameters as UpdateDataSet plus the eAppend flag, sent to the UpdateDataSetEx
        /// operation, with the reply returned as is.
        /// </summary>
        public static string UpdateDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet, bool append)
        {
            string jsonResponse = WebServiceInvoker.QlmAspService(instance, webServiceUrl, "UpdateDataSetEx"
                 , new (string, object)[] { ("Eble", eTable), ("eCompressedDataSet", compressedDataSet), ("eAppend", append) });
            return jsonResponse;
        }

        public static string GetCustomerEmails(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            string ds;

            // Call the GetCustomerEmails method and get the response
            string jsonResponse = WebServiceInvoker.QlmAspService(instance, webServiceUrl, "GetCustomerEmails",
                new (string, object)[] { ("eBle", eTable), ("eFilter", filter) });

            // Both dataSet and jsonResponse go to the helper by ref, so either may be replaced;
            // the string returned below is whatever the helper leaves in jsonResponse, not
            // necessarily the raw server reply.
            HolderNode397.FirstDatasetFromCompressedJsonResponse(jsonResponse, ref dataSet, ref jsonResponse);

            ds = jsonResponse;
            return ds;
        }

        /// <summary>
        /// The condition is sent as three separate parameters (field name, operator and value)
        /// rather than as one filter string as in GetOrder.
        /// </summary>
        public static string GetCustomersInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
        {
            string ds;

            // Call the GetCustomersInfo method and get the response
            string jsonResponse = WebServiceInvoker.QlmAspService(instance, webServiceUrl, "GetCustomersInfo",
                new (string, object)[] { ("eFieldName", eFieldName), ("eFieldOperator", fieldOperator), ("eFieldValue", fieldValue) });
            HolderNode397.FirstDatasetFromCompressedJsonResponse(jsonResponse, ref dataSet, ref jsonResponse);

            ds = jsonResponse;
            return ds;
        }

        /// <summary>
        /// Sends the same three parameters as GetCustomersInfo to the GetCustomerInfo operation,
        /// and the reply goes through the same helper.
        /// </summary>
        public static string GetCustomerInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
        {
            string ds;

            // Call the GetCustomerInfo method and get the response
            string jsonResponse = WebServiceInvoker.QlmAspService(instance, webServiceUrl, "GetCustomerInfo",
                new (string, object)[] { ("eFieldName", eFieldName), ("eFieldOperator", fieldOperator), ("eFieldValue", fieldValue) });
            HolderNode397.FirstDatasetFromCompressedJsonResponse(jsonResponse, ref dataSet, ref jsonResponse);

            ds = jsonResponse;
            return ds;
        }

        public static string GetOrderStatus(this QlmLicense instance, string webServiceUrl, string eActivationKey, out string orderStatus)
        {
            string ds;

            // Call the GetOrderStatus method and get the response
            string jsonResponse = WebServiceInvoker.QlmAspService(instance, webServiceUrl, "GetOrderStatus",
                new (string, object)[] { ("eActivationKey", eActivationKey) });
            // The out parameter is assigned an empty string here regardless of the reply, and the
            // reply itself is returned unchanged.
            orderStatus = string.Empty;

            ds = jsonResponse;
            return ds;
        }

        /// <summary>
        /// Takes a single eFilter string, and dataSet and the return value are produced by the same
        /// helper as the customer queries.
        /// </summary>
        public static string GetOrder(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string ds;

            // Call the GetOrder method and get the response
            string jsonResponse = WebServiceInvoker.QlmAspService(instance, webServiceUrl, "GetOrder",
                new (string, object)[] { ("eFilter", eFilter) });
            HolderNode397.FirstDatasetFromCompressedJsonResponse(jsonResponse, ref dataSet, ref jsonResponse);

            ds = jsonResponse;
            return ds;
        }

        public static string GetUserData(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string jsonResponse = WebServiceInvoker.QlmAspService(instance, webServiceUrl, "GetUserData",
                new (string, object)[] { ("eFilter", eFilter) });
            // As in the other dataset readers, the returned string is the response after the
            // helper has had the chance to replace it.
            HolderNode397.FirstDatasetFromCompressedJsonResponse(jsonResponse, ref dataSet, ref jsonResponse);
            return jsonResponse;
        }

        /// <summary>
        /// Sends userData with the activation key and returns the raw reply with no further
        /// processing.
        /// </summary>
        public static string SetUserData(this QlmLicense instance, string webServiceUrl, string eActivationKey, string userData)
        {
            // Call the SetUserData method and get the response
            string jsonResponse = WebServiceInvoker.QlmAspService(instance, webServiceUrl, "SetUserData",
                new (string, object)[] { ("eActivationKey", eActivationKey), ("eUserData", userData) });
            return jsonResponse;
        }

        /// <summary>
        /// Adds eComputerID to the parameters used by SetUserData and sends them to the
        /// SetUserDataInActivationLog operation, returning the reply as is.
        /// </summary>
        public static string SetUserDataInActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string userData)
        {
            string jsonResponse = WebServiceInvoker.QlmAspService(instance, webServiceUrl, "SetUserDataInActivationLog",
                new (string, object)[] { ("eActivationKey", eActivationKey), ("eComputerID", computerID), ("eUserData", userData) });
            return jsonResponse;
        }

        public static string GetUserDataFromActivationLog(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            // Call the GetUserDataFromActivationLog method and get the response
            string jsonResponse = WebServiceInvoker.QlmAspService(instance, webServiceUrl, "GetUserDataFromActivationLog",
                new (string, object)[] { ("eFilter", eFilter) });
            // Like GetUserData, dataSet and the returned string both come from the helper's by-ref
            // handling of the reply.
            HolderNode397.FirstDatasetFromCompressedJsonResponse(jsonResponse, ref dataSet, ref jsonResponse);
            return jsonResponse;
        }
    }
}
