using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Extension methods to wrap QLM License Server web service calls.
    /// </summary>
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Uploads eCommerce providers. The eProvidersXml should be formed as follows:
        ///   \<Providers\>\<NRegional\>\<FPortalId\>PORTAL_ID\</FPortalId\>\<FReleaseId\>RELEASE_ID\</FReleaseId\>\<FKeygenId\>KEYGEN_ID\</FKeygenId\>\<FDeliveryId\>DELIVERY_ID\</FDeliveryId\>\<FActivationId\>ACTIVATION_ID\</FActivationId\>\<FDownloadId\>DOWNLOAD_ID\</FDownloadId\>\<FFileId\>FILE_ID\</FFileId\>\<FASPId\>ASP_ID\</FASPId\>\<FAffiliateServerId\>AFFILIATE_SERVER_ID\</FAffiliateServerId\>\<FServerId\>QlmLicenseServer\</FServerId\>\<FRegionalId\>REGIONAL_ID\</FRegionalId\>\</NRegional\>\<NDefault\>\<FPortalId\>PORTAL_ID\</FPortalId\>\<FAffiliateServerId\>AFFILIATE_SERVER_ID\</FAffiliateServerId\>\</NDefault\>\</Providers\>
        /// </summary>
        public static string UploadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eProvidersXml)
        {
            string response = "";

            var parameters = new[]
            {
                ("Providers", (object)eProvidersXml)
            };
            // The raw service response is returned unchanged, with no parsing of status or result.
            response = instance.InvokeBasicWebService(webServiceUrl, "UploadECommerceProviders", parameters);

            return response;
        }




        /// <summary>
        /// GetDataSetFromFeatures compiles a dataset based on a filter for the principal entities related to features
        /// Input: pass in an XML string inside eFeatures with the information for the fields Name, Version, Edition, CustomerId where Name is the feature name
        /// Input (optional): pass information in the XML string in eLicenseInfo using LicenseKey and KeyId field.
        /// KeyOperator is the operator with which multiple keys are concatenated in the filter expression.
        ///
        /// Eg. of eFeatures:
        ///    \<Features\>\<FNAME\>SampleProduct\</FNAME\>\<FVERSION\>1.0\</FVERSION\>\<FEDITION\>Full\</FEDITION\>\<FSEGMENT\>Default\</FSEGMENT\>\<FCUSTOMERID\>11111\</FCUSTOMERID\>\</Features\>
        ///
        /// Eg. of eLicenseInfo:
        ///    \<Info\>\<FLICENSEKEY\>xxxxxx\</FLICENSEKEY\>\<FKEYID\>ABCD\</FKEYID\>\</Info\>
        /// </summary>
        public static string GetDataSetFromFeatures(this QlmLicense instance, string webServiceUrl, string eFeatures, string licenseInfoXml, string featureOperator, ref string dataSet)
        {
            string response = "";

            var parameters = new[] {
                    ("Features", (object)eFeatures),
                    ("LicenseInfo", (object)licenseInfoXml),
                    ("KeyOperator", (object)featureOperator)
                };
            response = instance.InvokeBasicWebService(webServiceUrl, "GetDataSetFromFeatures", parameters);

            // The parser fills dataSet from the result group and is also handed response by ref,
            // so the string returned to the caller is whatever the parser leaves in response, not
            // necessarily the raw service reply.
            DataSetCleaner.ParseTagSoapResultGroup(response, ref dataSet, ref response);

            return response;
        }


        /// <summary>
        /// GetDataSet generic method that provides access to entities in a License Server database without the
        /// need to write special wrapper functions.
        ///
        /// Returns: dataset in form of XML string
        /// </summary>
        public static string GetDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            string response = "";

            var parameters = new[] {
                ("ETable", (object)eTable),
                ("Filter", (object)filter)
            };
            response = instance.InvokeBasicWebService(webServiceUrl, "GetDataSet", parameters);

            DataSetCleaner.ParseTagSoapResultGroup(response, ref dataSet, ref response);

            return response;
        }

        /// <summary>
        /// GetDataSetEx generic method that provides access to entities in a License Server database without the
        /// need to write special wrapper functions. MaxRecords parameter determines the maximum number of records to be returned.
        ///
        /// Returns: dataset in form of XML string
        /// </summary>
        public static string GetDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, ref string dataSet)
        {
            string response = "";

            var parameters = new[] {
                ("ETable", (object)eTable),
                ("Filter", (object)filter),
                ("MaxRecords", (object)maxRecords)
            };
            response = instance.InvokeBasicWebService(webServiceUrl, "GetDataSetEx", parameters);

            DataSetCleaner.ParseTagSoapResultGroup(response, ref dataSet, ref response);

            return response;
        }

        /// <summary>
        /// GetDataSetEx2 generic method that provides access to entities in a License Server database without the
        /// need to write special wrapper functions. MaxRecords parameter determines the maximum number of records to be returned.
        /// DistinctFieldValue specifies a field used to add a distinct condition.
        /// UniqueIDField can be used to specify an ID field to be used as unique ID for entity rows.
        ///
        /// Returns: dataset in form of XML string
        /// </summary>
        public static string GetDataSetEx2(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet)
        {
            string response = "";

            var parameters = new[] {
                ("ETable", (object)eTable),
                ("Filter", (object)filter),
                ("MaxRecords", (object)maxRecords),
                ("DistinctFieldValue", (object)distinctFieldValue),
                ("UniqueIDField", (object)uniqueIDField)
            };
            response = instance.InvokeBasicWebService(webServiceUrl, "GetDataSetEx2", parameters);

            DataSetCleaner.ParseTagSoapResultGroup(response, ref dataSet, ref response);

            return response;
        }

        /// <summary>
        /// GetCompressedDataSet generic method that provides access to entities in a License Server database without the
        /// need to write special wrapper functions. The compressed result is decompressed into dataSet.
        ///
        /// Returns: the web service response
        /// </summary>
        public static string GetCompressedDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            byte[]? compressedDataSet = null;

            var httpContent = new[] {
                ("ETable", (object)eTable),
                ("Filter", (object)filter)
            };
            var response = instance.InvokeBasicWebService(webServiceUrl, "GetCompressedDataSet", httpContent);

            // dataSet is written only when the result tag parses and yields bytes, so on any
            // failure the caller's dataSet keeps whatever value it held before the call.
            if (ByteResultParser.ParseTagSoapResult(response, "ResultTag", ref compressedDataSet, ref response) && compressedDataSet != null)
            {
                // Decompression happens here on the client, unlike GetCompressedDataSetEx, which
                // hands the raw bytes back for the caller to decompress.
                dataSet = Base64Encoder.ZlibDecompress(compressedDataSet);
            }

            return response;
        }

        /// <summary>
        /// GetCompressedDataSetEx generic method that provides access to entities in a License Server database without the
        /// need to write special wrapper functions. MaxRecords parameter determines the maximum number of records to be returned.
        /// This variation returns data as a byte array and requires manual decompression
        ///
        /// Returns: dataset in form of byte array
        /// </summary>
        public static string GetCompressedDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[]? compressedDataSet)
        {
            // The out parameter must be assigned before any path returns; it stays null if the
            // parser finds no compressed result.
            compressedDataSet = null;

            var parameters = new[] {
                ("ETable", (object)eTable),
                ("Filter", (object)filter),
                ("MaxRecords", (object)maxRecords)
            };
            var response = instance.InvokeBasicWebService(webServiceUrl, "GetCompressedDataSetEx", parameters);

            // As with the dataset helpers, the parser may rewrite response, and that rewritten
            // value is what is returned.
            CompressedResultParser.ParseTagSoapResult(response, ref compressedDataSet, ref response);

            return response;
        }



        /// <summary>
        /// GetTableDataForBackup generic method that provides access to entities in a License Server database without the
        /// need to write special wrapper functions. MaxRecords parameter determines the maximum number of records to be returned.
        /// This variation returns data as a byte array and requires manual decompression
        /// This method intentionally does not return the WebServiceStatus portion of the response.
        ///
        /// Returns: dataset in form of byte array and an empty string.
        /// </summary>
        public static string GetTableDataForBackup(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[]? compressedDataSet)
        {
            // Assigned up front for the same reason as in GetCompressedDataSetEx: it stays null
            // when no compressed result is found.
            compressedDataSet = null;

            var parameters = new[] {
                ("ETable", (object)eTable),
                ("Filter", (object)filter),
                ("MaxRecords", (object)maxRecords)
            };
            // This calls the same server operation as GetCompressedDataSetEx with the same
            // parameters; only the handling of the return value differs.
            var response = instance.InvokeBasicWebService(webServiceUrl, "GetCompressedDataSetEx", parameters);

            // response is passed so the parser can populate compressedDataSet, but its updated
            // value is deliberately discarded below.
            CompressedResultParser.ParseTagSoapResult(response, ref compressedDataSet, ref response);

            // do not return WebServiceStatus
            return "";
        }

        /// <summary>
        /// GetActivationLog
        /// Returns the activation log as a dataset.
        ///
        /// Return: dataset in form of XML string
        /// </summary>
        public static string GetActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string response = "";
            var parameters = new[] {
                ("ActivationKey", (object)eActivationKey)
            };
            response = instance.InvokeBasicWebService(webServiceUrl, "GetActivationLog", parameters);

            DataSetCleaner.ParseTagSoapResultGroup(response, ref dataSet, ref response);

            return response;
        }

        /// <summary>
        /// GetActivatedSystems
        /// Returns a dataset describing the systems that the activation key has been activated against.
        ///
        /// Return: dataset in form of XML string
        /// </summary>
        public static string GetActivatedSystems(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string response = "";
            var parameters = new[] {
                ("ActivationKey", (object)eActivationKey)
            };
            response = instance.InvokeBasicWebService(webServiceUrl, "GetActivatedSystems", parameters);

            DataSetCleaner.ParseTagSoapResultGroup(response, ref dataSet, ref response);

            return response;
        }


        /// <summary>
        /// Retrieves the server information provided by the License Server web service
        /// </summary>
        public static string GetServerInfo(this QlmLicense instance, string webServiceUrl)
        {
            // The operation takes no parameters, so an empty parameter array is sent rather than
            // null.
            string response = instance.InvokeBasicWebService(webServiceUrl, "GetServerInfo", Array.Empty<(string, object)>());

            return response;
        }

        /// <summary>
        /// Parses the result of GetServerInfo web service method.
        /// </summary>
        public static bool ParseGetServerInfoResponse(string response, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string result)
        {
            var output = false;

            // Every out parameter gets a default before any parsing so the method can return false
            // without leaving outputs unassigned.
            qlmVersion = string.Empty;
            // DateTime.MinValue marks a date that was not found in the response.
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;

            productVersion = string.Empty;
            result = string.Empty;

            // The version and both dates come from this parser; the element lookups below only
            // fill the remaining string outputs.
            output = ServerInfoParser.ParseVersionAndDates(response, ref qlmVersion, ref productLastUpdate, ref affiliatesLastUpdate);

            // A null node means the response held no parseable XML result, in which case
            // productVersion and result stay empty.
            var xmlNode = XmlElementParser.ParseXmlResult(response);

            var hasNode = xmlNode != null;

            if (hasNode)
            {
                // Element paths are resolved from the parsed result node downward, so the first
                // segment must match the ServerInfo element name exactly.
                var dt1 = ElementPathFinder.FindElement(xmlNode!, new string[] { "ServerInfo", "ProductVersion" });

                if (dt1 != null)
                    productVersion = ElementTextReader.ReadText(dt1);

                var dt2 = ElementPathFinder.FindElement(xmlNode!, new string[] { "ServerInfo", "DateLastAffiliatesUpdate" });

                if (dt2 != null)
                    result = ElementTextReader.ReadText(dt2);
            }

            return output;
        }



        /// <summary>
        /// Retrieves the server information provided by the License Server web service
        /// </summary>
        public static string GetServerInfoEx(this QlmLicense instance, string webServiceUrl, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate)
        {
            // These locals let a failed parse avoid overwriting the caller's ref arguments with
            // partial results.
            string parsedDbVersion = default!;
            string parsedProductVersion = default!;
            DateTime parsedProductUpdate = default;
            DateTime parsedAffiliatesUpdate = default;

            // This is the same server operation as GetServerInfo; the Ex variant differs only by
            // parsing the reply on the client.
            var response = instance.InvokeBasicWebService(webServiceUrl, "GetServerInfo", Array.Empty<(string, object)>());

            // The caller's ref values are replaced only when parsing succeeds as a whole; on
            // failure they keep their incoming values, so callers can preset fallbacks.
            if (ServerInfoResponseParser.TryParse(response, ref parsedDbVersion, ref parsedProductVersion, ref parsedProductUpdate, ref parsedAffiliatesUpdate))
            {
                dbVersion = parsedDbVersion;
                productVersion = parsedProductVersion;
                dateLastProductUpdate = parsedProductUpdate;
                dateLastAffiliatesUpdate = parsedAffiliatesUpdate;
            }

            return response;
        }

    }
}
