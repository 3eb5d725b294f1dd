#nullable disable
using System;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    /// <summary>
    /// Contains extension methods that interact with QlmLicenseServer's web service.
    /// </summary>
    public static partial class QlmLicenseWebServiceExtensions
    {
        #region QlmLicense web service methods

        /// <summary>
        /// Uploads the active e-commerce providers on the system.
        /// </summary>
        /// <param name="webServiceUrl">The QLicense web service url to use.</param>
        /// <param name="eProvidersXml">The output of the QLicenseCaller.EProvidersXML method.</param>
        /// <returns>A string containing a response from the web service call</returns>
        public static string UploadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eProvidersXml)
        {
            string response;

            // The parameter name must match the one the web method expects, because the values are
            // bound by name.
            response = instance.CallWebService(webServiceUrl, "UploadECommerceProviders",
                new (string Name, object Value) [] { ("eProvidersXml", eProvidersXml) });

            return response;
        }

        /// <summary>
        /// Gets a dataset from a set of active features on the system.
        /// </summary>
        /// <param name="webServiceUrl">The QLicense web service url to use.</param>
        /// <param name="eFeatures">A comma delimited list of features as recorded in the QlmLicense server.</param>
        /// <param name="licenseInfoXml">This should contain the XML content from the LicenseProductActivationDetails table record for the current installed product.</param>
        /// <param name="featureOperator">One of either "OR" or "AND".</param>
        /// <param name="dataSet">The xml output of a dataset including the installed activated systems that include one of the feature specifed.</param>
        /// <returns>A status string containing a response from the web service call</returns>
        public static string GetDataSetFromFeatures(this QlmLicense instance, string webServiceUrl, string eFeatures, string licenseInfoXml, string featureOperator, ref string dataSet)
        {
            string response;

            response = instance.CallWebService(webServiceUrl, "GetDataSetFromFeatures",
                new (string Name, object Value) [] {
                    ("eFeatures", eFeatures),
                    ("licenseInfoXml", licenseInfoXml),
                    ("featureOperator", featureOperator)
                });

            // The raw reply is split into the dataset XML and a status string, and response is
            // overwritten with that status, so the caller never receives the raw reply.
            DataSetDecoder.DecodeDataSetResponse(response, out dataSet, out response);

            return response;
        }

        /// <summary>
        /// Gets a filtered output dataset from a license database table. If calling the QLicenseServerWebService
        /// this method will use the QLRView table (server database view). If calling the QKeyManUtilWebService,
        /// this method will use the LicenseOrganization database server.
        /// </summary>
        /// <param name="webServiceUrl">The QLicense web service url to use.</param>
        /// <param name="eTable">The web service will only accept values for this parameter equal to one of either 
        /// "QLRView" or "LicenseOrganization".</param>
        /// <param name="filter">A SQL filter string to use for filtering table records. For example: 
        /// "<em>TransactionXid = '#8DAD4B3307F38450682E08D2105F3252'</em>".</param>
        /// <param name="dataSet">The xml output of a dataset containing the filtered records.</param>
        /// <returns>A status string containing a response from the web service call</returns>
        public static string GetDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            string response;

            response = instance.CallWebService(webServiceUrl, "GetDataSet",
                new (string Name, object Value) [] {
                    ("eTable", eTable),
                    ("filter", filter)
            });

            // Same split as the other dataset calls: dataSet is always overwritten, and the
            // returned string is the decoded status rather than the raw reply.
            DataSetDecoder.DecodeDataSetResponse(response, out dataSet, out response);

            return response;
        }

        /// <summary>
        /// Gets a filtered output dataset from a license database table up to a specified number of records. 
        /// If calling the QLicenseServerWebService this method will use the QLRView table (server database view). 
        /// If calling the QKeyManUtilWebService, this method will use the LicenseOrganization database server.
        /// </summary>
        /// <param name="webServiceUrl">The QLicense web service url to use.</param>
        /// <param name="eTable">The web service will only accept values for this parameter equal to one of either 
        /// "QLRView" or "LicenseOrganization".</param>
        /// <param name="filter">A SQL filter string to use for filtering table records. For example: 
        /// "<em>TransactionXid = '#8DAD4B3307F38450682E08D2105F3252'</em>".</param>
        /// <param name="maxRecords">An integer representing the maximum number of records to includes in the
        /// output dataset. This value must be 1 or greater.</param>
        /// <param name="dataSet">The xml output of a dataset containing the filtered records.</param>
        /// <returns>A status string containing a response from the web service call</returns>
        public static string GetDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter,
            int maxRecords, ref string dataSet)
        {
            string response;

            // maxRecords is sent as an int without any check here, so keeping it at 1 or more is
            // up to the caller.
            response = instance.CallWebService(webServiceUrl, "GetDataSetEx",
                new (string Name, object Value) [] {
                    ("eTable", eTable),
                    ("filter", filter),
                    ("maxRecords", maxRecords)
                }
            );

            // dataSet is always overwritten, and the returned string is the decoded status rather
            // than the raw reply.
            DataSetDecoder.DecodeDataSetResponse(response, out dataSet, out response);

            return response;
        }

        /// <summary>
        /// Gets a filtered output dataset from a license database table up to a specified number of records. 
        /// If calling the QLicenseServerWebService this method will use the QLRView table (server database view). 
        /// If calling the QKeyManUtilWebService, this method will use the LicenseOrganization database server.
        /// </summary>
        /// <param name="webServiceUrl">The QLicense web service url to use.</param>
        /// <param name="eTable">The web service will only accept values for this parameter equal to one of either 
        /// "QLRView" or "LicenseOrganization".</param>
        /// <param name="filter">A SQL filter string to use for filtering table records. For example: 
        /// "<em>TransactionXid = '#8DAD4B3307F38450682E08D2105F3252'</em>".</param>
        /// <param name="maxRecords">An integer representing the maximum number of records to includes in the
        /// output dataset. This value must be 1 or greater.</param>
        /// <param name="distinctFieldValue">A field name to use for filtering that imposes a unique filter on the
        /// named field in the data set returned. This parameter may be empty.</param>
        /// <param name="uniqueIDField">The name of the field in the QLRView table to use to control uniqueness. If 
        /// the distinctFieldValue is non-empty and this parameter is empty, the function will ignore 
        /// the distinctFieldValue parameter value.</param>
        /// <param name="dataSet">The xml output of a dataset containing the filtered records.</param>
        /// <returns>A status string containing a response from the web service call</returns>
        public static string GetDataSetEx2(this QlmLicense instance, string webServiceUrl, string eTable, string filter,
            int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet)
        {
            string response;

            // distinctFieldValue and uniqueIDField are sent exactly as given, and the service
            // decides whether to ignore an empty value.
            response = instance.CallWebService(webServiceUrl, "GetDataSetEx2",
                new (string Name, object Value) [] {
                    ("eTable", eTable),
                    ("filter", filter),
                    ("maxRecords", maxRecords),
                    ("distinctFieldValue", distinctFieldValue),
                    ("uniqueIDField", uniqueIDField)
                }
            );

            // dataSet is always overwritten, and the returned string is the decoded status rather
            // than the raw reply.
            DataSetDecoder.DecodeDataSetResponse(response, out dataSet, out response);

            return response;
        }

        /// <summary>
        /// Gets a filtered output compressed dataset from a license database table. If calling the QLicenseServerWebService
        /// this method will use the QLRView table (server database view). If calling the QKeyManUtilWebService,
        /// this method will use the LicenseOrganization database server.
        /// </summary>
        /// <param name="webServiceUrl">The QLicense web service url to use.</param>
        /// <param name="eTable">The web service will only accept values for this parameter equal to one of either 
        /// "QLRView" or "LicenseOrganization".</param>
        /// <param name="filter">A SQL filter string to use for filtering table records. For example: 
        /// "<em>TransactionXid = '#8DAD4B3307F38450682E08D2105F3252'</em>".</param>
        /// <param name="dataSet">The xml output of a dataset containing the filtered records.</param>
        /// <returns>A status string containing a response from the web service call</returns>
        public static string GetCompressedDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            byte[] compressedDataSet;

            string localResponse = instance.CallWebService(webServiceUrl, "GetCompressedDataSet",
                new (string Name, object Value) [] {
                    ("eTable", eTable),
                    ("filter", filter)
                });

            // The decoded dataSet is assigned only when parsing succeeds and a non-null byte array
            // comes back, so on failure the caller's ref value stays as it was on entry.
            if (CompressedDataSetDecoder.ParseBinaryResponse(localResponse, "compressedDataSet", out compressedDataSet, out localResponse) &&
                compressedDataSet != null)
            {
                dataSet = ByteArrayDecoder.DecodeToString(compressedDataSet);
            }

            // This returns the status text from the parser, not the raw service reply, whether or
            // not the dataset was decoded.
            return localResponse;
        }

        /// <summary>
        /// Gets a filtered output compressed dataset from a license database table up to a specified number of records. 
        /// If calling the QLicenseServerWebService this method will use the QLRView table (server database view). 
        /// If calling the QKeyManUtilWebService, this method will use the LicenseOrganization database server.
        /// </summary>
        /// <param name="webServiceUrl">The QLicense web service url to use.</param>
        /// <param name="eTable">The web service will only accept values for this parameter equal to one of either 
        /// "QLRView" or "LicenseOrganization".</param>
        /// <param name="filter">A SQL filter string to use for filtering table records. For example: 
        /// "<em>TransactionXid = '#8DAD4B3307F38450682E08D2105F3252'</em>".</param>
        /// <param name="maxRecords">An integer representing the maximum number of records to includes in the
        /// output dataset. This value must be 1 or greater.</param>
        /// <param name="compressedDataSet">The binary output of a compressed dataset containing the filtered records.</param>
        /// <returns>A status string containing a response from the web service call</returns>
        public static string GetCompressedDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter,
            int maxRecords, out byte[] compressedDataSet)
        {
            string localResponse = instance.CallWebService(webServiceUrl, "GetCompressedDataSetEx",
                new (string Name, object Value) [] {
                    ("eTable", eTable),
                    ("filter", filter),
                    ("maxRecords", maxRecords)
                }
            );

            // Unlike GetCompressedDataSet, the bytes are handed back still compressed, and the
            // caller does the decoding.
            CompressedDataSetReader.ReadCompressedDataSetResponse(localResponse, out compressedDataSet, out localResponse);

            return localResponse;
        }

        /// <summary>
        /// Gets a filtered output compressed dataset from a license database table up to a specified number of records. 
        /// If calling the QLicenseServerWebService this method will use the QLRView table (server database view). 
        /// If calling the QKeyManUtilWebService, this method will use the LicenseOrganization database server.
        /// </summary>
        /// <param name="webServiceUrl">The QLicense web service url to use.</param>
        /// <param name="eTable">The web service will only accept values for this parameter equal to one of either 
        /// "QLRView" or "LicenseOrganization".</param>
        /// <param name="filter">A SQL filter string to use for filtering table records. For example: 
        /// "<em>TransactionXid = '#8DAD4B3307F38450682E08D2105F3252'</em>".</param>
        /// <param name="maxRecords">An integer representing the maximum number of records to includes in the
        /// output dataset. This value must be 1 or greater.</param>
        /// <param name="compressedDataSet">The binary output of a compressed dataset containing the filtered records.</param>
        /// <returns>A status string containing a response from the web service call</returns>
        public static string GetTableDataForBackup(this QlmLicense instance, string webServiceUrl, string eTable, string filter,
            int maxRecords, out byte[] compressedDataSet)
        {
            string localResponse = instance.CallWebService(webServiceUrl, "GetTableDataForBackup",
                new (string Name, object Value) [] {
                    ("eTable", eTable),
                    ("filter", filter),
                    ("maxRecords", maxRecords)
                }
            );

            // The backup data is returned as compressed bytes, read the same way as in
            // GetCompressedDataSetEx.
            CompressedDataSetReader.ReadCompressedDataSetResponse(localResponse, out compressedDataSet, out localResponse);

            return localResponse;
        }

        /// <summary>
        /// Gets the activation log for a specified activation key from a registration server's database.
        /// If calling the QLicenseServerWebService this method will use the LicenseOrganization database table. 
        /// If calling the QKeyManUtilWebService, this method will use the LicenseActivationLog database table.
        /// </summary>
        /// <param name="webServiceUrl">The QLicense web service url to use.</param>
        /// <param name="eActivationKey">A plain text activation key (not the activation key in hexadecimal format).</param>
        /// <param name="dataSet">The output of the dataset with the content of the activation log.</param>
        /// <returns>A status string containing a response from the web service call</returns>
        public static string GetActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string localResponse;

            localResponse = instance.CallWebService(webServiceUrl, "GetActivationLog",
                new (string Name, object Value) [] { ("eActivationKey", eActivationKey) });

            // dataSet is always replaced and localResponse becomes the decoded status, as with the
            // other dataset calls.
            DataSetDecoder.DecodeDataSetResponse(localResponse, out dataSet, out localResponse);

            return localResponse;
        }

        /// <summary>
        /// Gets the activated systems for a specified activation key from the registration server's database.
        /// If calling the QLicenseServerWebService this method will use the LicenseActivation database table. 
        /// If calling the QKeyManUtilWebService, this method will use the LicenseActivatedSystems database table.
        /// </summary>
        /// <param name="webServiceUrl">The QLicense web service url to use.</param>
        /// <param name="eActivationKey">A plain text activation key (not the activation key in hexadecimal format).</param>
        /// <param name="dataSet">The output of the dataset with the content of the activated systems.</param>
        /// <returns>A status string containing a response from the web service call</returns>
        public static string GetActivatedSystems(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string localResponse;

            localResponse = instance.CallWebService(webServiceUrl, "GetActivatedSystems",
                new (string Name, object Value) [] { ("eActivationKey", eActivationKey) });

            // dataSet is always replaced and localResponse becomes the decoded status, as with the
            // other dataset calls.
            DataSetDecoder.DecodeDataSetResponse(localResponse, out dataSet, out localResponse);

            return localResponse;
        }

        /// <summary>
        /// Gets the server version and some related information on a license server.
        /// </summary>
        /// <param name="webServiceUrl">The QLicense web service url to use.</param>
        /// <returns>A status string containing a response from the web service call</returns>
        public static string GetServerInfo(this QlmLicense instance, string webServiceUrl)
        {
            // This returns the raw reply without decoding it; pass it to
            // ParseGetServerInfoResponse to pull out the fields.
            return instance.CallWebService(webServiceUrl, "GetServerInfo");
        }

        /// <summary>
        /// This method parses the content of a response from GetServerInfo method.
        /// </summary>
        /// <param name="response">This string should contain valid output of the GetServerInfo method.</param>
        /// <param name="qlmVersion">The full version (as a string) of this server.</param>
        /// <param name="productVersion">The version of the product if any.</param>
        /// <param name="productLastUpdate">The last date and time of an update that modified product version information on the server.</param>
        /// <param name="affiliatesLastUpdate">The last date and time of an update that modified the affiliates version information on the server.</param>
        /// <param name="result">Any result or error message is contained in this variable. Normally this will be an empty string.</param>
        /// <returns>A boolean value indicating whether any errors occurred while trying to parse the input parameter.</returns>
        public static bool ParseGetServerInfoResponse(string response, out string qlmVersion, out string productVersion,
            out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string result)
        {
            bool success;
            XElement xmlDocument;
            bool elementNotNull;
            XElement localElement;
            bool hasLocalElement;

            // Both strings start out empty so the out parameters are always set, even when the XML
            // cannot be parsed or an element is missing.
            productVersion = String.Empty;
            result = String.Empty;

            // The version and dates come from a separate parser, and its result alone decides the
            // return value, so a reply without a product version or result element can still count
            // as a success.
            success = ServerInfoParser.ParseServerInfo(response, out qlmVersion, out productLastUpdate, out affiliatesLastUpdate);

            // The reply is parsed a second time here to read the optional elements; if it is not
            // valid XML, productVersion and result stay empty.
            xmlDocument = XmlDocumentParser.ParseElement(response);
            elementNotNull = xmlDocument != null;

            if (elementNotNull)
            {
                // Either element name is accepted, so both naming schemes of the reply can be
                // read.
                localElement = ElementFinder.SelectSingleElement(xmlDocument, new[] { "QlmProductVersion", "LicenseProductVersion" });
                hasLocalElement = localElement != null;

                if (hasLocalElement)
                {
                    productVersion = ElementTextReader.GetElementValue(localElement);
                }

                // The result text is read from either the QlmResult or the Result element; when
                // neither is present, result stays empty.
                localElement = ElementFinder.SelectSingleElement(xmlDocument, new[] { "QlmResult", "Result" });
                hasLocalElement = localElement != null;

                if (hasLocalElement)
                {
                    result = ElementTextReader.GetElementValue(localElement);
                }
            }

            return success;
        }

        #endregion QlmLicense web service methods
    }
}
