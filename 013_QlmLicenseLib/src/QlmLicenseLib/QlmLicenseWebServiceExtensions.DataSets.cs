using System;
using System.Data;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Web service method to upload E-Commerce provider settings XML to the server.
        /// Use this method when your QLM Admin SQL database is hosted on a system inaccessible from local networks.
        /// Otherwise directly update your database. It is recommended to make updates directly to the QLM database for superior performance.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to work off, containing proper DatabaseSettings.</param>
        /// <param name="webServiceUrl">Web service URL. Should end in /QlmService.asmx</param>
        /// <param name="eProvidersXml">E-Commerce provider settings XML.</param>
        /// <returns>Response string from server.</returns>
        public static string UploadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eProvidersXml)
        {
            // The XML is sent as a single named argument with no local validation. Any error shows
            // up only in the returned server string.
            return WebServiceInvoker.DownloadFileAsString(instance, webServiceUrl, "UploadECommerceProviders",
                ("eProvidersXml", eProvidersXml)
            );
        }

        /// <summary>
        /// Web service method to retrieve a dataset from licensing conditions
        /// </summary>
        /// <param name="instance">The QlmLicense instance to work off, containing proper DatabaseSettings.</param>
        /// <param name="webServiceUrl">Web service URL. Should end in /QlmService.asmx</param>
        /// <param name="eFeatures">Feature names with mathematical operators separated by commas, such as "feature1 > 5, feature2 > 0" </param>
        /// <param name="licenseInfoXml">License payload containing proper authenticated LicenseInfo node.</param>
        /// <param name="featureOperator">Should be "or" or "and"</param>
        /// <param name="dataSet">Returned dataset extracted from the server response.</param>
        /// <returns>Response string from server.</returns>
        public static string GetDataSetFromFeatures(this QlmLicense instance, string webServiceUrl,
        string eFeatures, string licenseInfoXml, string featureOperator, ref string dataSet)
        {
            // The three arguments are passed to the server by name. The order of the tuples here
            // carries no meaning of its own.
            string result = WebServiceInvoker.DownloadFileAsString(instance, webServiceUrl, "GetDataSetFromFeatures",
                ("eFeatures", eFeatures),
                ("licenseInfoXml", licenseInfoXml),
                ("featureOperator", featureOperator)
            );
            // The raw response is passed in and also handed back by ref. The dataset is pulled out
            // of it, and result may be replaced, so callers get the converted response, not
            // necessarily the raw text.
            HolderNode397.ConvertXmlToDataStore(result, ref dataSet, ref result);

            return result;
        }

        /// <summary>
        /// Web service method to retrieve the contents from a fully qualified QLM table
        /// </summary>
        /// <param name="instance">The QlmLicense instance to work off, containing proper DatabaseSettings.</param>
        /// <param name="webServiceUrl">Web service URL. Should end in /QlmService.asmx</param>
        /// <param name="eTable">Table name, such as QLicenseSettings2.dbo.RegCodes</param>
        /// <param name="filter">WHERE style statement for the database table</param>
        /// <param name="dataSet">Returned dataset extracted from the server response.</param>
        /// <returns>Response string from server.</returns>
        public static string GetDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            string result = WebServiceInvoker.DownloadFileAsString(instance, webServiceUrl, "GetDataSet",
                ("eTable", eTable),
                ("filter", filter)
            );
            // The same conversion is used as in GetDataSetFromFeatures. dataSet and result can
            // both change here.
            HolderNode397.ConvertXmlToDataStore(result, ref dataSet, ref result);

            return result;
        }

        /// <summary>
        /// Web service method to retrieve the contents from a fully qualified QLM table
        /// </summary>
        /// <param name="instance">The QlmLicense instance to work off, containing proper DatabaseSettings.</param>
        /// <param name="webServiceUrl">Web service URL. Should end in /QlmService.asmx</param>
        /// <param name="eTable">Table name, such as QLicenseSettings2.dbo.RegCodes</param>
        /// <param name="filter">WHERE style statement for the database table</param>
        /// <param name="maxRecords">Maximum number of records, using -1 for unlimited</param>
        /// <param name="dataSet">Returned dataset extracted from the server response.</param>
        /// <returns>Response string from server.</returns>
        public static string GetDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, ref string dataSet)
        {
            string result = WebServiceInvoker.DownloadFileAsString(instance, webServiceUrl, "GetDataSetEx",
                ("eTable", eTable),
                ("filter", filter),
                ("maxRecords", maxRecords)
            );
            // maxRecords is sent as given, with -1 meaning unlimited according to the parameter
            // docs. The reply is then converted in the same way as the other dataset calls.
            HolderNode397.ConvertXmlToDataStore(result, ref dataSet, ref result);

            return result;
        }

        /// <summary>
        /// Web service method to retrieve the contents from a fully qualified QLM table
        /// </summary>
        /// <param name="instance">The QlmLicense instance to work off, containing proper DatabaseSettings.</param>
        /// <param name="webServiceUrl">Web service URL. Should end in /QlmService.asmx</param>
        /// <param name="eTable">Table name, such as QLicenseSettings2.dbo.RegCodes</param>
        /// <param name="filter">WHERE style statement for the database table</param>
        /// <param name="maxRecords">Maximum number of records, using -1 for unlimited</param>
        /// <param name="distinctFieldValue">Only return the records where the value in this field name is distinct, i.e. value is not already in dataset. Using empty string will return all records.</param>
        /// <param name="uniqueIDField">For the fields specified in distinctFieldValue, the field that uniquely identifies a row, such as ID</param>
        /// <param name="dataSet">Returned dataset extracted from the server response.</param>
        /// <returns>Response string from server.</returns>
        public static string GetDataSetEx2(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords,
        string distinctFieldValue, string uniqueIDField, ref string dataSet)
        {
            string result = WebServiceInvoker.DownloadFileAsString(instance, webServiceUrl, "GetDataSetEx2",
                ("eTable", eTable),
                ("filter", filter),
                ("maxRecords", maxRecords),
                ("distinctFieldValue", distinctFieldValue),
                ("uniqueIDField", uniqueIDField)
            );
            // distinctFieldValue and uniqueIDField are forwarded without any client-side check.
            // Distinct filtering happens on the server before this conversion.
            HolderNode397.ConvertXmlToDataStore(result, ref dataSet, ref result);

            return result;
        }

        /// <summary>
        /// Web service method to retrieve the contents from a fully qualified QLM table, to save packet size.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to work off, containing proper DatabaseSettings.</param>
        /// <param name="webServiceUrl">Web service URL. Should end in /QlmService.asmx</param>
        /// <param name="eTable">Table name, such as QLicenseSettings2.dbo.RegCodes</param>
        /// <param name="filter">WHERE style statement for the database table</param>
        /// <param name="dataSet">Returned dataset upon success. Left unchanged upon failure.</param>
        /// <returns>Response string from server.</returns>
        public static string GetCompressedDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            // This stays null unless TryDecode fills it. The null check on the next step guards
            // against decompressing nothing.
            byte[] decodedData = null;
            string result = WebServiceInvoker.DownloadFileAsString(instance, webServiceUrl, "GetCompressedDataSet",
                ("eTable", eTable),
                ("filter", filter)
            );
            // The dataset is replaced only when decoding succeeds and yields data. Otherwise the
            // caller's dataSet is left as it was, which matches the documented "unchanged upon
            // failure". "ERROR:" is passed as the marker that TryDecode checks against the server
            // reply.
            if (CompressedDataSetReader.TryDecode(result, "ERROR:", ref decodedData, ref result) && decodedData != null)
                dataSet = Base64Encoder.DecompressString(decodedData);

            return result;
        }

        /// <summary>
        /// Web service method to retrieve the contents from a fully qualified QLM table, to save packet size.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to work off, containing proper DatabaseSettings.</param>
        /// <param name="webServiceUrl">Web service URL. Should end in /QlmService.asmx</param>
        /// <param name="eTable">Table name, such as QLicenseSettings2.dbo.RegCodes</param>
        /// <param name="filter">WHERE style statement for the database table</param>
        /// <param name="maxRecords">Maximum number of records, using -1 for unlimited</param>
        /// <param name="compressedDataSet">Returned compressed dataset extracted from the server response.</param>
        /// <returns>Response string from server.</returns>
        public static string GetCompressedDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords,
        out byte[] compressedDataSet)
        {
            // An out parameter must be assigned before the method returns, so it starts as null.
            // It stays null unless ExtractCompressedDataSet fills it from the response.
            compressedDataSet = null;

            string result = WebServiceInvoker.DownloadFileAsString(instance, webServiceUrl, "GetCompressedDataSetEx",
                ("eTable", eTable),
                ("filter", filter),
                ("maxRecords", maxRecords)
            );
            // The extractor may also rewrite result through its ref argument, so the string
            // returned to the caller can differ from the raw server reply.
            DataSetCompressor.ExtractCompressedDataSet(result, ref compressedDataSet, ref result);

            return result;
        }

        /// <summary>
        /// Web service method to retrieve the contents from a fully qualified QLM table. The returned
        /// result is a byte array compressed GZIP.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to work off, containing proper DatabaseSettings.</param>
        /// <param name="webServiceUrl">Web service URL. Should end in /QlmService.asmx</param>
        /// <param name="eTable">Table name, such as QLicenseSettings2.dbo.RegCodes</param>
        /// <param name="filter">WHERE style statement for the database table</param>
        /// <param name="maxRecords">Maximum number of records, using -1 for unlimited</param>
        /// <param name="compressedDataSet">Returned compressed dataset extracted from the server response.</param>
        /// <returns>Response string from server.</returns>
        public static string GetTableDataForBackup(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[] compressedDataSet)
        {
            // As in GetCompressedDataSetEx, the out array starts as null and is set only when the
            // backup response can be extracted.
            compressedDataSet = null;

            string result = WebServiceInvoker.DownloadFileAsString(instance, webServiceUrl, "GetTableDataForBackup",
                ("eTable", eTable),
                ("filter", filter),
                ("maxRecords", maxRecords)
            );
            DataSetCompressor.ExtractCompressedDataSet(result, ref compressedDataSet, ref result);

            return result;
        }

        /// <summary>
        /// Web service method to retrieve contents of QLM_Activations from a provided activation key
        /// </summary>
        /// <param name="instance">The QlmLicense instance to work off, containing proper DatabaseSettings.</param>
        /// <param name="webServiceUrl">Web service URL. Should end in /QlmService.asmx</param>
        /// <param name="eActivationKey">Activation key from QLM database</param>
        /// <param name="dataSet">Returned dataset extracted from the server response.</param>
        /// <returns>Response string from server.</returns>
        public static string GetActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string result = WebServiceInvoker.DownloadFileAsString(instance, webServiceUrl, "GetActivationLog",
                ("eActivationKey", eActivationKey)
            );
            // The activation log reply goes through the same XML-to-dataset conversion, so dataSet
            // and result may both be updated.
            HolderNode397.ConvertXmlToDataStore(result, ref dataSet, ref result);

            return result;
        }

        /// <summary>
        /// Web service method to retrieve contents of activated systems from a provided activation key, including LLKActivationAttempts if applicable 
        /// </summary>
        /// <param name="instance">The QlmLicense instance to work off, containing proper DatabaseSettings.</param>
        /// <param name="webServiceUrl">Web service URL. Should end in /QlmService.asmx</param>
        /// <param name="eActivationKey">Activation key from QLM database</param>
        /// <param name="dataSet">Returned dataset extracted from the server response.</param>
        /// <returns>Response string from server.</returns>
        public static string GetActivatedSystems(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string result = WebServiceInvoker.DownloadFileAsString(instance, webServiceUrl, "GetActivatedSystems",
                ("eActivationKey", eActivationKey)
            );
            // The activated-systems reply is converted the same way as the activation log.
            HolderNode397.ConvertXmlToDataStore(result, ref dataSet, ref result);

            return result;
        }

        /// <summary>
        /// Web service method to retrieves the Server QLM database version and the LicenseManagementSettings ProductLastUpdate and AffiliatesLastUpdate (when content was last downloaded)
        /// </summary>
        /// <param name="instance">The QlmLicense instance to work off, containing proper DatabaseSettings.</param>
        /// <param name="webServiceUrl">Web service URL. Should end in /QlmService.asmx</param>
        /// <returns>Response string from server.</returns>
        public static string GetServerInfo(this QlmLicense instance, string webServiceUrl)
        {
            // This returns the raw server text. Use ParseGetServerInfoResponse to read its fields.
            return WebServiceInvoker.DownloadFileAsString(instance, webServiceUrl, "GetServerInfo");
        }

        /// <summary>
        /// Method to parse response from the GetServerInfo web service method
        /// </summary>
        /// <param name="response">Response string from GetServerInfo</param>
        /// <param name="qlmVersion">On return, the database version for the QLM server</param>
        /// <param name="productVersion">On return, the latest product version specified in settings</param>
        /// <param name="productLastUpdate">On return, the date time for the product last update</param>
        /// <param name="affiliatesLastUpdate">On return, the date time for the affiliates early access last update</param>
        /// <param name="result">On return, the LLKActivationAttemptID, such as if result = -122 for activation attempt ID</param>
        /// <returns>True if successful parse, false otherwise.</returns>
        public static bool ParseGetServerInfoResponse(string response, out string qlmVersion, 
            out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string result)
        {
            qlmVersion = productVersion = result = string.Empty;
            // Both dates start as the current local time, so a caller reading them after a failed
            // parse sees "now" rather than a default or minimum date.
            productLastUpdate = affiliatesLastUpdate = DateTime.Now;

            // The return value reflects only this parse of the database version and the two dates.
            // The ProductVersion and Result lookups below never change it, so a response can
            // return false yet still fill productVersion or result.
            bool parsed = ServerInfoParser.ParseVersionAndDates(response, ref qlmVersion, ref productLastUpdate, ref affiliatesLastUpdate);

            // The response is parsed a second time here, on its own, to read the two fields that
            // ServerInfoParser does not fill. If this parse yields null, productVersion and result
            // keep their empty-string defaults.
            XElement xmlResults = XmlParser.SafeParseXml(response);
            if (xmlResults != null)
            {
                // The lookup goes by the path GetServerInfoResponse then ProductVersion. A missing
                // node leaves productVersion empty instead of failing the whole parse.
                XElement prodVer = XmlElementFinder.FindElement(xmlResults, new string[] { "GetServerInfoResponse", "ProductVersion" });
                if (prodVer != null)
                    productVersion = ElementValueReader.GetValue(prodVer);

                // Result is read the same way, by the path GetServerInfoResponse then Result. It
                // comes back as raw text, so a value such as "-122" is not converted to a number
                // here.
                XElement resu = XmlElementFinder.FindElement(xmlResults, new string[] { "GetServerInfoResponse", "Result" });
                if (resu != null)
                    result = ElementValueReader.GetValue(resu);
            }

            // Callers should check this flag before trusting the version and dates, since those
            // fall back to empty and "now" on failure.
            return parsed;
        }

        /// <summary>
        /// Get server info with extended variables.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to work off, containing proper DatabaseSettings.</param>
        /// <param name="webServiceUrl">Web service URL. Should end in /QlmService.asmx</param>
        /// <param name="dbVersion">Outputs QLM database version on server</param>
        /// <param name="productVersion">Outputs Product version in settings on server</param>
        /// <param name="dateLastProductUpdate">Outputs last time content was updated</param>
        /// <param name="dateLastAffiliatesUpdate">Output last time affiliate content (early access) was updated</param>
        /// <returns>Response string from server.</returns>
        public static string GetServerInfoEx(this QlmLicense instance, string webServiceUrl,
            ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate)
        {
            // The values are first written to locals, so a failed extraction never changes the
            // caller's ref arguments.
            string v1 = null, v2 = null;
            DateTime v3 = default(DateTime), v4 = default(DateTime);

            // This calls the same server method as GetServerInfo. The Ex variant differs only in
            // extracting the values for the caller.
            string r = WebServiceInvoker.DownloadFileAsString(instance, webServiceUrl, "GetServerInfo");

            bool b = ServerInfoExtractor.ExtractServerInfo(r,
                ref v1, ref v2,
                ref v3, ref v4);

            // The ref arguments are updated only when extraction succeeds, and then all four are
            // set together. On failure they keep whatever the caller passed in, and the raw
            // response is still returned.
            if (b)
            {
                dbVersion = v1;
                productVersion = v2;
                dateLastProductUpdate = v3;
                dateLastAffiliatesUpdate = v4;
            }

            return r;
        }
    }
}
