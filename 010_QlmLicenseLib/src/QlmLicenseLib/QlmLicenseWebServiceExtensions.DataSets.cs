/*
 * Client-side wrappers call the license web service and unpack its replies. Each wrapper passes
 * the QlmLicense instance, the service URL, a resource-looked-up string and an array of (string,
 * object) pairs to LicenseWebServiceCaller.ExecDataResponseMethodIX. It then either returns the
 * reply unchanged or hands it to a parser that fills a ref or out payload and may replace the
 * string that is returned. The static Parse... methods take a reply string separately and decode
 * it with XmlResponseParser. They find elements with XmlElementFinder by a sequence of names and
 * convert the text with typed parsers, falling back to defaults when pieces are missing. No state
 * is shared between calls, so each method can be called on its own in any order.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        #region IQlmProductInfo

        /// <summary>
        /// Turns a product-info reply into a QlmProductInfo. It returns null when the reply is
        /// empty, cannot be decoded as XML, lacks the outer element, or any helper throws. Missing
        /// fields do not fail the parse: the integer fields fall back to 0, the text fields to an
        /// empty string, and the date is written only when it is present and parses.
        /// </summary>
        public static IQlmProductInfo ParseGetProductInfoResponse(string response)
        {
            // Checked before the try block so an empty reply returns null without any XML work.
            if (StringEmptyChecker.WebServiceResponseIsNullOrEmpty(response)) return null;

            // The bare catch below swallows every exception and falls through to return null. A
            // throw from any helper or setter therefore yields null instead of a partly filled
            // object.
            try
            {
                // A null here means the text could not be turned into an element, which is treated
                // the same as an empty reply.
                XElement elem0 = XmlResponseParser.TryDecodeAsXmlElement(response);
                if (elem0 == null)
                {
                    return null;
                }

                // Finds the element holding the product fields by following three names from the
                // root. Every lookup after this searches beneath elem1, not from the root, so
                // field elements elsewhere in the reply are not picked up.
                XElement elem1 = XmlElementFinder.FindElementRecursive(elem0, new string[] { StringResources.GetString(136476), StringResources.GetString(136459), StringResources.GetString(136480) });
                if (elem1 == null)
                {
                    return null;
                }

                // The object is created only after both lookups succeed, so the early null returns
                // never build an instance.
                QlmProductInfo productInfo = ProductInfoFactory2.Create();

                // Each field below repeats one pattern: look up the element under elem1, read its
                // text or use null when it is absent, then convert or default before calling the
                // setter.
                XElement e = XmlElementFinder.FindElementRecursive(elem1, new string[] { StringResources.GetString(136213), StringResources.GetString(136207) });

                string s;
                int n;

                s = e == null ? null : XmlElementValueReader.GetElementValue(e);
                // When the element is missing, s is null, TryDecodeAsInt32 reports failure and the
                // ternary stores 0. Only a successful parse stores n.
                ProductIntFieldSetter.Set(productInfo, IntParser.TryDecodeAsInt32(s, out n) ? n : 0);

                e = XmlElementFinder.FindElementRecursive(elem1, new string[] { StringResources.GetString(136249), StringResources.GetString(136245) });

                s = e == null ? null : XmlElementValueReader.GetElementValue(e);
                // Null becomes an empty string, so the name setter never receives null even when
                // the element is absent.
                if (s == null) s = string.Empty;
                ProductNameSetter.Set(productInfo, s);

                e = XmlElementFinder.FindElementRecursive(elem1, new string[] { StringResources.GetString(136225), StringResources.GetString(134492) });

                s = e == null ? null : XmlElementValueReader.GetElementValue(e);
                // Same 0 fallback as the first integer field: an absent or unparseable value
                // stores 0 rather than failing the parse.
                ProductIdSetter.Set(productInfo, IntParser.TryDecodeAsInt32(s, out n) ? n : 0);

                e = XmlElementFinder.FindElementRecursive(elem1, new string[] { StringResources.GetString(134518), StringResources.GetString(134499) });

                s = e == null ? null : XmlElementValueReader.GetElementValue(e);
                // A missing count element also stores 0, so a zero here cannot be told apart from
                // a missing value.
                ProductLicenseCountSetter.Set(productInfo, IntParser.TryDecodeAsInt32(s, out n) ? n : 0);

                e = XmlElementFinder.FindElementRecursive(elem1, new string[] { StringResources.GetString(134416), StringResources.GetString(134409) });

                s = e == null ? null : XmlElementValueReader.GetElementValue(e);
                if (s == null) s = string.Empty;
                // Empty-string fallback as for the name.
                ProductDescriptionSetter.Set(productInfo, s);

                e = XmlElementFinder.FindElementRecursive(elem1, new string[] { StringResources.GetString(134402), StringResources.GetString(134448) });

                s = e == null ? null : XmlElementValueReader.GetElementValue(e);
                if (s == null) s = string.Empty;
                // Same empty-string fallback.
                ProductUrlSetter.Set(productInfo, s);

                e = XmlElementFinder.FindElementRecursive(elem1, new string[] { StringResources.GetString(134446), StringResources.GetString(134367) });

                s = e == null ? null : XmlElementValueReader.GetElementValue(e);
                if (s == null) s = string.Empty;
                // Same empty-string fallback.
                ProductCodeSetter.Set(productInfo, s);

                e = XmlElementFinder.FindElementRecursive(elem1, new string[] { StringResources.GetString(134336), StringResources.GetString(134387) });

                s = e == null ? null : XmlElementValueReader.GetElementValue(e);
                if (s == null) s = string.Empty;
                // Same empty-string fallback.
                ProductNotesSetter.Set(productInfo, s);

                e = XmlElementFinder.FindElementRecursive(elem1, new string[] { StringResources.GetString(134374), StringResources.GetString(134290) });

                s = e == null ? null : XmlElementValueReader.GetElementValue(e);
                if (s == null) s = string.Empty;
                // Same empty-string fallback; this is the last text field before the date.
                ProductFileSetter.Set(productInfo, s);

                // The date gets no default. If the element is missing or its text does not parse,
                // the date keeps whatever ProductInfoFactory2.Create left in the object.
                XElement elem2 = XmlElementFinder.FindElementRecursive(elem1, new string[] { StringResources.GetString(134286), StringResources.GetString(134330) });
                if (elem2 != null)
                {
                    // Reads the text through ElementTextReader, not the XmlElementValueReader used
                    // for the other fields, and writes the setter only on a successful parse.
                    if (DateTimeParser.TryDecodeAsDateTime(ElementTextReader.GetElementValue(elem2), out DateTime timeLastUpdated))
                    {
                        ProductDateSetter.Set(productInfo, timeLastUpdated);
                    }
                }

                // Reached only when no helper threw; every field has been set or deliberately left
                // at its factory value.
                return productInfo;
            }
            catch
            {
            }

            // Reached only through the catch block.
            return null;
        }

        #endregion

        #region Server info

        /// <summary>
        /// Sends the request data, then hands the reply to DataSetResponseParser together with
        /// dataSet and response by reference. The string returned is whatever response holds after
        /// that call, which may differ from the raw reply. A dataSet value passed in stays unless
        /// the parser assigns it.
        /// </summary>
        public static string DownloadUserAccounts(this QlmLicense instance, string webServiceUrl, string eRequestData, ref string dataSet)
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(134702),
                new (string, object)[] { (StringResources.GetString(133611), eRequestData) }
                );

            // response is passed both by value, as the text to parse, and by reference, as a
            // target. The parser can therefore replace the string this method returns.
            DataSetResponseParser.ParseAsProtocolResponseResultIX(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Gets the vendor ID of the specified user.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the QLM Web Service.</param>
        /// <param name="user">The user.</param>
        public static string GetVendorID(this QlmLicense instance, string webServiceUrl, string user)
        {
            // The reply is returned unparsed; ParseGetVendorIDResponse accepts a reply string and
            // pulls the vendor ID out of it.
            return LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(133528),
                new (string, object)[] { (StringResources.GetString(133504), user) }
                );
        }

        /// <summary>
        /// Delegates to ResultResponseParser with a resource-looked-up key and returns its bool
        /// unchanged. Both out values come from that parser, which must assign them on every path
        /// because they are out parameters.
        /// </summary>
        public static bool ParseGetVendorIDResponse(string response, out string vendorID, out string result)
        {
            return ResultResponseParser.ParseAsProtocolResponseResultIX(
                response, StringResources.GetString(133561),
            out vendorID, out result
            );
        }

        /// <summary>
        /// Gets the Activation Key from Order.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the QLM Web Service.</param>
        /// <param name="eOrder">The encrypted Order.</param>
        public static string GetActivationKeyFromOrder(this QlmLicense instance, string webServiceUrl, string eOrder)
        {
            // Single-parameter wrapper: the encrypted order is sent and the reply is returned
            // without parsing.
            return LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(133545),
                new (string, object)[] { (StringResources.GetString(133459), eOrder) }
                );
        }

        /// <summary>
        /// Same shape as ParseGetVendorIDResponse, differing only in the key string handed to
        /// ResultResponseParser.
        /// </summary>
        public static bool ParseGetActivationKeyResponse(string response, out string activationKey, out string result)
        {
            return ResultResponseParser.ParseAsProtocolResponseResultIX(
                response, StringResources.GetString(133488),
            out activationKey, out result
            );
        }

        /// <summary>
        /// Gets the Activation Key associated with the specified user data.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the QLM Web Service.</param>
        /// <param name="eUserData">The encrypted user data.</param>
        public static string GetActivationKeyFromUserData(this QlmLicense instance, string webServiceUrl, string eUserData)
        {
            // Sends the encrypted user data and returns the reply unparsed.
            return LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(133205),
                new (string, object)[] { (StringResources.GetString(133161), eUserData) }
                );
        }

        /// <summary>
        /// Same single-parameter wrapper with its own method and parameter strings; the reply is
        /// returned unparsed.
        /// </summary>
        public static string GetActivationKeyFromLegacyKey(this QlmLicense instance, string webServiceUrl, string eLegacyKey)
        {
            return LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(133155),
                new (string, object)[] { (StringResources.GetString(134081), eLegacyKey) }
                );
        }

        /// <summary>
        /// Returns the raw reply as a string, not a bool, so callers interpret the text themselves.
        /// </summary>
        public static string UsesAdminEncryption(this QlmLicense instance, string webServiceUrl, string eMethodName)
        {
            return LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(134140),
                new (string, object)[] { (StringResources.GetString(134112), eMethodName) }
                );
        }

        /// <summary>
        /// Same request-then-split shape as DownloadUserAccounts, but the split is done by
        /// ResultSplitter instead of DataSetResponseParser.
        /// </summary>
        public static string DownloadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eRequest, ref string dataSet)
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(134044),
                new (string, object)[] { (StringResources.GetString(134023), eRequest) }
                );

            // The returned string is response as left by ResultSplitter, which may differ from the
            // raw reply.
            ResultSplitter.ParseAsProtocolResponseResultIX(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Sends the providers XML and returns the reply unchanged.
        /// </summary>
        public static string UploadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eProvidersXml)
        {
            return LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(134064),
                new (string, object)[] { (StringResources.GetString(133977), eProvidersXml) }
                );
        }

        /// <summary>
        /// Sends three values in the order listed. featureOperator and licenseInfoXml pass through
        /// as given, with no check here.
        /// </summary>
        public static string GetDataSetFromFeatures(this QlmLicense instance, string webServiceUrl, string eFeatures, string licenseInfoXml, string featureOperator, ref string dataSet)
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(133975),
                new (string, object)[]
                {
                    (StringResources.GetString(134014), eFeatures),
                    (StringResources.GetString(133992), licenseInfoXml),
                    (StringResources.GetString(133991), featureOperator)
                });

            // dataSet is ref, so a value the caller passed in survives unless ResultSplitter
            // assigns it.
            ResultSplitter.ParseAsProtocolResponseResultIX(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Gets a specified server table.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the QLM Web Service.</param>
        /// <param name="eTable">The reguested table.</param>
        /// <param name="filter">The filter to be applied.</param>
        /// <param name="dataSet">The requested table in XML format or an error code.</param>
        public static string GetDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            // The filter is sent exactly as given, so null or an empty string reaches the service
            // unchanged.
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(133911),
                new (string, object)[]
                {
                    (StringResources.GetString(133890), eTable),
                    (StringResources.GetString(133945), filter)
                });

            // After this call, dataSet and the returned string are whatever ResultSplitter left in
            // them. A value the caller preset in dataSet is kept if the splitter does not assign
            // it.
            ResultSplitter.ParseAsProtocolResponseResultIX(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// The same as GetDataSet but only MaxRecords records are returned.
        /// </summary>
        public static string GetDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, ref string dataSet)
        {
            // maxRecords travels boxed in the object slot of its tuple. No range check is made
            // here, so 0 or a negative number reaches the service as is.
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(133936),
                new (string, object)[]
                {
                    (StringResources.GetString(133933), eTable),
                    (StringResources.GetString(133924), filter),
                    (StringResources.GetString(133851), maxRecords)
                });

            ResultSplitter.ParseAsProtocolResponseResultIX(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// The same as GetDataSet but only MaxRecords records are returned with a distinct value for uniqueIDField.
        /// </summary>
        public static string GetDataSetEx2(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet)
        {
            // Five parameters are sent. distinctFieldValue and uniqueIDField are forwarded
            // unchecked alongside the table, filter and record limit.
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(133846),
                new (string, object)[]
                {
                    (StringResources.GetString(133828), eTable),
                    (StringResources.GetString(133883), filter),
                    (StringResources.GetString(133874), maxRecords),
                    (StringResources.GetString(133869), distinctFieldValue),
                    (StringResources.GetString(133776), uniqueIDField)
                });
            // Same ref contract as GetDataSet: dataSet and response may be replaced by
            // ResultSplitter.
            ResultSplitter.ParseAsProtocolResponseResultIX(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Gets a specified server table.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the QLM Web Service.</param>
        /// <param name="eTable">The reguested table.</param>
        /// <param name="filter">The filter to be applied.</param>
        /// <param name="dataSet">The requested table.</param>
        public static string GetCompressedDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            // Same request shape as GetDataSet under a different method string, but the payload is
            // handled as bytes below.
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(133774),
                new (string, object)[]
                {
                    (StringResources.GetString(133811), eTable),
                    (StringResources.GetString(133802), filter)
                });

            // The out response overwrites the raw reply whatever the bool result, so the returned
            // string is the parser's output. dataSet changes only when parsing succeeds.
            if (CompressedDataSetRequester.ParseAsProtocolResponseResultIX(response, StringResources.GetString(133793), out byte[] compressedDataSet, out response))
            {
                // A successful parse can still yield null bytes; in that case dataSet keeps the
                // caller's value.
                if (compressedDataSet != null)
                {
                    // The bytes are Base64-encoded so they fit the string dataSet parameter; a
                    // caller must reverse the Base64 step to get the bytes back.
                    dataSet = Base64Encoder.Encode(compressedDataSet);
                }
            }

            return response;
        }

        /// <summary>
        /// Unlike GetCompressedDataSet, returns the raw bytes through an out parameter without
        /// Base64 encoding, and adds a record limit.
        /// </summary>
        public static string GetCompressedDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[] compressedDataSet)
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(133715),
                new (string, object)[]
                {
                    (StringResources.GetString(133754), eTable),
                    (StringResources.GetString(133745), filter),
                    (StringResources.GetString(133736), maxRecords)
                });

            // Both out arguments are assigned by the extractor, so compressedDataSet and the
            // returned string come from it, not from the raw reply.
            CompressedDataSetExtractor.ParseAsProtocolResponseResultIX(response, out compressedDataSet, out response);

            return response;
        }

        /// <summary>
        /// Same request shape and extraction as GetCompressedDataSetEx, with its own method and
        /// parameter strings.
        /// </summary>
        public static string GetTableDataForBackup(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[] compressedDataSet)
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(133731),
                new (string, object)[]
                {
                    (StringResources.GetString(133641), eTable),
                    (StringResources.GetString(133632), filter),
                    (StringResources.GetString(133639), maxRecords)
                });

            // As in GetCompressedDataSetEx, both outputs are overwritten by the extractor.
            CompressedDataSetExtractor.ParseAsProtocolResponseResultIX(response, out compressedDataSet, out response);

            return response;
        }

        /// <summary>
        /// Sends one activation key and splits the reply into dataSet and a returned string through
        /// ResultSplitter.
        /// </summary>
        public static string GetActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(133682),
                new (string, object)[] { (StringResources.GetString(133667), eActivationKey) }
                );

            ResultSplitter.ParseAsProtocolResponseResultIX(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Same shape as GetActivationLog under a different method string.
        /// </summary>
        public static string GetActivatedSystems(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(132562),
                new (string, object)[] { (StringResources.GetString(132550), eActivationKey) }
                );

            ResultSplitter.ParseAsProtocolResponseResultIX(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Gets information about the license server.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the QLM Web Service.</param>
        public static string GetServerInfo(this QlmLicense instance, string webServiceUrl)
        {
            // Sends an empty parameter array rather than null, and returns the raw reply for
            // ParseGetServerInfoResponse to read.
            return LicenseWebServiceCaller.ExecDataResponseMethodIX(instance, webServiceUrl, StringResources.GetString(132597), Array.Empty<(string, object)>());
        }

        /// <summary>
        /// Extracts values from the XML response returned by the server.
        /// </summary>
        /// <param name="response">XML data with server information.</param>
        public static bool ParseGetServerInfoResponse(string response, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string result)
        {
            bool retVal;

            // Defaults so these two outputs are empty strings when the XML cannot be decoded or
            // the elements are absent.
            productVersion = string.Empty;
            result = string.Empty;

            // The return value comes only from ServerInfoParser. The second pass below fills
            // productVersion and result but never changes retVal, so true can come back with both
            // strings still empty.
            retVal = ServerInfoParser.Parse(response, out qlmVersion, out productLastUpdate, out affiliatesLastUpdate);

            // The reply is decoded a second time here, apart from ServerInfoParser. If decoding
            // gives null, the two strings keep their empty defaults.
            XElement requestResult = XmlResponseParser.TryDecodeAsXmlElement(response);
            if (requestResult != null)
            {
                XElement versionElement = XmlElementFinder.FindElementRecursive(
                    requestResult, new string[] { StringResources.GetString(132579), StringResources.GetString(132498) }
                    );
                if (versionElement != null)
                {
                    // productVersion is overwritten only when its element is found; otherwise the
                    // empty default stays.
                    productVersion = ElementTextReader.GetElementValue(versionElement);
                }

                XElement resultCodeElement = XmlElementFinder.FindElementRecursive(
                    requestResult, new string[] { StringResources.GetString(132481), StringResources.GetString(132536) }
                    );
                if (resultCodeElement != null)
                {
                    // Same rule for the result code: it is set only when its element exists.
                    result = ElementTextReader.GetElementValue(resultCodeElement);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets information about the license server and extracts values from the XML response returned by the server.
        /// </summary>
        public static string GetServerInfoEx(this QlmLicense instance, string webServiceUrl, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate)
        {
            // Same empty-parameter call shape as GetServerInfo, under its own method string.
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(instance, webServiceUrl, StringResources.GetString(132543), Array.Empty<(string, object)>());

            // All four ref values are replaced together and only when decoding succeeds. On
            // failure the caller's values stay as passed in, so callers can preset defaults before
            // the call.
            if (ServerInfoExParser.TryDecodeAsQlmDetails(
                response, out string strDbVersion, out string strProductVersion, out DateTime dtDateLastProductUpdate, out DateTime dtDateLastAffiliatesUpdate
                ))
            {
                dbVersion = strDbVersion;
                productVersion = strProductVersion;
                dateLastProductUpdate = dtDateLastProductUpdate;
                dateLastAffiliatesUpdate = dtDateLastAffiliatesUpdate;
            }

            // The raw reply is returned whether or not decoding worked.
            return response;
        }

        /// <summary>
        /// Each ref parameter is overwritten only when its element is found, and for the dates only
        /// when the text parses; otherwise it keeps the caller's value. For example, a reply with a
        /// database version but no portal key updates dbVersion and leaves portalLicenseKey as
        /// passed.
        /// </summary>
        public static string GetServerInfoEx2(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion)
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(instance, webServiceUrl, StringResources.GetString(132527),
                new (string, object)[] { (StringResources.GetString(132432), eClientLicenseKey) }
                );

            // Null when the reply is not XML; then no ref value changes and only the raw reply
            // comes back.
            XElement requestResult = XmlResponseParser.TryDecodeAsXmlElement(response);
            if (requestResult != null)
            {
                // dbVersion
                XElement dbVersionElement = XmlElementFinder.FindElementRecursive(
                    requestResult, new string[] { StringResources.GetString(132418), StringResources.GetString(132355) }
                    );
                if (dbVersionElement != null)
                {
                    dbVersion = ElementTextReader.GetElementValue(dbVersionElement);
                }

                // productVersion
                XElement versionElement = XmlElementFinder.FindElementRecursive(
                    requestResult, new string[] { StringResources.GetString(132390), StringResources.GetString(132309) }
                    );
                if (versionElement != null)
                {
                    productVersion = ElementTextReader.GetElementValue(versionElement);
                }

                // dateLastProductUpdate
                XElement elem2 = XmlElementFinder.FindElementRecursive(
                    requestResult, new string[] { StringResources.GetString(132292), StringResources.GetString(132330) }
                    );
                if (elem2 != null)
                {
                    // A date that fails to parse leaves dateLastProductUpdate untouched rather
                    // than writing a default.
                    if (DateTimeParser.TryDecodeAsDateTime(ElementTextReader.GetElementValue(elem2), out DateTime timeLastUpdated))
                    {
                        dateLastProductUpdate = timeLastUpdated;
                    }
                }

                // dateLastAffiliatesUpdate
                XElement elem3 = XmlElementFinder.FindElementRecursive(
                    requestResult, new string[] { StringResources.GetString(132240), StringResources.GetString(132179) }
                    );
                if (elem3 != null)
                {
                    // Same rule for the affiliates date: it is written only on a successful parse.
                    if (DateTimeParser.TryDecodeAsDateTime(ElementTextReader.GetElementValue(elem3), out DateTime timeLastUpdated))
                    {
                        dateLastAffiliatesUpdate = timeLastUpdated;
                    }
                }

                // The three lookups below read one key or version string each, under the same
                // found-only rule.
                XElement elemLicenseKey = XmlElementFinder.FindElementRecursive(
                    requestResult, new string[] { StringResources.GetString(132980), StringResources.GetString(132965) }
                    );
                if (elemLicenseKey != null)
                {
                    serverLicenseKey = ElementTextReader.GetElementValue(elemLicenseKey);
                }

                XElement elemPortalLicenseKey = XmlElementFinder.FindElementRecursive(
                    requestResult, new string[] { StringResources.GetString(132886), StringResources.GetString(132871) }
                    );
                if (elemPortalLicenseKey != null)
                {
                    portalLicenseKey = ElementTextReader.GetElementValue(elemPortalLicenseKey);
                }

                XElement elemWebServiceVersion = XmlElementFinder.FindElementRecursive(
                    requestResult, new string[] { StringResources.GetString(132904), StringResources.GetString(132826) }
                    );
                if (elemWebServiceVersion != null)
                {
                    webServiceVersion = ElementTextReader.GetElementValue(elemWebServiceVersion);
                }
            }

            // The unparsed reply is returned even when every ref was updated from it.
            return response;
        }

        /// <summary>
        /// Writes the unparsed reply into serverInfoXml; nothing is extracted here, and the
        /// caller's value is replaced by whatever the call returns.
        /// </summary>
        public static void GetServerInfoEx5(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string serverInfoXml)
        {
            serverInfoXml = LicenseWebServiceCaller.ExecDataResponseMethodIX(instance, webServiceUrl, StringResources.GetString(132752),
                new (string, object)[] { (StringResources.GetString(132798), eClientLicenseKey) }
                );
        }

        /// <summary>
        /// The compressed bytes go out as the object value of their tuple, and the reply is
        /// returned unchanged.
        /// </summary>
        public static string UpdateDataSet(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet)
        {
            return LicenseWebServiceCaller.ExecDataResponseMethodIX(instance, webServiceUrl, StringResources.GetString(132682),
                new (string, object)[]
                {
                    (StringResources.GetString(132728), eTable),
                    (StringResources.GetString(132717), compressedDataSet)
                });
        }

        /// <summary>
        /// Same as UpdateDataSet plus the append flag, sent as a boxed bool.
        /// </summary>
        public static string UpdateDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet, bool append)
        {
            return LicenseWebServiceCaller.ExecDataResponseMethodIX(instance, webServiceUrl, StringResources.GetString(132621),
                new (string, object)[]
                {
                    (StringResources.GetString(132669), eTable),
                    (StringResources.GetString(132660), compressedDataSet),
                    (StringResources.GetString(132646), append)
                });
        }

        /// <summary>
        /// Table and filter go out, and the reply is split into dataSet and a returned string by
        /// ResultSplitter.
        /// </summary>
        public static string GetCustomerEmails(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(131549),
                new (string, object)[]
                {
                    (StringResources.GetString(131520), eTable),
                    (StringResources.GetString(131527), filter)
                });

            ResultSplitter.ParseAsProtocolResponseResultIX(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Sends a field name, an operator and a value as three separate parameters, none checked
        /// here. The reply is split like the other data set calls.
        /// </summary>
        public static string GetCustomersInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(131582),
                new (string, object)[]
                {
                    (StringResources.GetString(131567), eFieldName),
                    (StringResources.GetString(131482), fieldOperator),
                    (StringResources.GetString(131464), fieldValue)
                });

            ResultSplitter.ParseAsProtocolResponseResultIX(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Same parameters and splitting as GetCustomersInfo, under its own method string.
        /// </summary>
        public static string GetCustomerInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(131459),
                new (string, object)[]
                {
                    (StringResources.GetString(131507), eFieldName),
                    (StringResources.GetString(131502), fieldOperator),
                    (StringResources.GetString(131420), fieldValue)
                });

            ResultSplitter.ParseAsProtocolResponseResultIX(response, ref dataSet, ref response);
            return response;
        }

        public static string GetOrderStatus(this QlmLicense instance, string webServiceUrl, string eActivationKey, out string orderStatus)
        {
            // Set to an empty string before the call, which meets the out requirement; nothing
            // below assigns it from the reply.
            orderStatus = string.Empty;

            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
            instance, webServiceUrl, StringResources.GetString(131415),
                new (string, object)[] { (StringResources.GetString(131398), eActivationKey) }
                );

            return response;
        }

        /// <summary>
        /// The filter goes out as given, and dataSet plus the returned string come from
        /// ResultSplitter.
        /// </summary>
        public static string GetOrder(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(131445),
                new (string, object)[] { (StringResources.GetString(131438), eFilter) }
                );

            ResultSplitter.ParseAsProtocolResponseResultIX(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Same one-filter shape as GetOrder, with its own method string.
        /// </summary>
        public static string GetUserData(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(131430),
                new (string, object)[] { (StringResources.GetString(131346), eFilter) }
                );

            ResultSplitter.ParseAsProtocolResponseResultIX(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Sends the key and the user data; the reply is returned unparsed.
        /// </summary>
        public static string SetUserData(this QlmLicense instance, string webServiceUrl, string eActivationKey, string userData)
        {
            return LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(131338),
                new (string, object)[]
                {
                    (StringResources.GetString(131334), eActivationKey),
                    (StringResources.GetString(131381), userData)
                });
        }

        /// <summary>
        /// Adds a computer ID between the key and the user data; the reply is returned unparsed.
        /// </summary>
        public static string SetUserDataInActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string userData)
        {
            return LicenseWebServiceCaller.ExecDataResponseMethodIX(instance, webServiceUrl, StringResources.GetString(131374),
                new (string, object)[]
                {
                    (StringResources.GetString(131273), eActivationKey),
                    (StringResources.GetString(131320), computerID),
                    (StringResources.GetString(131315), userData)
                });
        }

        /// <summary>
        /// Same one-filter, split-reply shape as GetUserData.
        /// </summary>
        public static string GetUserDataFromActivationLog(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(131308),
                new (string, object)[] { (StringResources.GetString(131209), eFilter) }
                );

            ResultSplitter.ParseAsProtocolResponseResultIX(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Gets product properties.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the QLM Web Service.</param>
        /// <param name="eActivationKey">The encrypted Activation Key.</param>
        /// <param name="dataSet">The product properties.</param>
        public static string GetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            // The reply is parsed below with ResultResponseParser rather than ResultSplitter.
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(131201),
                new (string, object)[] { (StringResources.GetString(131254), eActivationKey) }
                );

            // dataSet is assigned only when the parser returns true. The out response replaces the
            // raw reply either way, so the returned string is always the parser's output.
            if (ResultResponseParser.ParseAsProtocolResponseResultIX(response, StringResources.GetString(131237), out string result, out response))
            {
                dataSet = result;
            }

            return response;
        }

        /// <summary>
        /// Sets additional product properties.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the QLM Web Service.</param>
        /// <param name="eActivationKey">The encrypted Activation Key.</param>
        /// <param name="productProperties">The additional product properties.</param>
        public static string SetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, string productProperties)
        {
            // Sends the key and the properties text; the reply is returned unparsed.
            return LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(131159),
                new (string, object)[]
                {
                    (StringResources.GetString(131196), eActivationKey),
                    (StringResources.GetString(131179), productProperties)
                });
        }

        /// <summary>
        /// One encrypted filter goes out and the reply comes back unparsed.
        /// </summary>
        public static string UpgradeProductProperties(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return LicenseWebServiceCaller.ExecDataResponseMethodIX(instance, webServiceUrl, StringResources.GetString(131101),
                new (string, object)[] { (StringResources.GetString(131078), eFilter) }
                );
        }

        #endregion

        #region Check for latest version

        /// <summary>
        /// Sends the product ID and the major and minor version numbers, then fills the three ref
        /// strings from the reply.
        /// </summary>
        public static string GetLatestVersion(this QlmLicense instance, string webServiceUrl, int productID, int majorVersion, int minorVersion,
        ref string latestVersion, ref string downloadUrl, ref string notes
        )
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(131134),
                new (string, object)[]
                {
                    (StringResources.GetString(131119), productID),
                    (StringResources.GetString(132057), majorVersion),
                    (StringResources.GetString(132054), minorVersion)
                });

            // Receives the parser's fourth output, which this method discards.
            string unused;

            // The ref parameters are passed as out arguments, so the parser must assign them. The
            // caller's earlier values are overwritten whether or not the reply held version data.
            LatestVersionParser.ParseAsProtocolResponseLatestVersion(response, out latestVersion, out downloadUrl, out notes, out unused);

            return response;
        }

        /// <summary>
        /// Adds the activation and computer keys ahead of the product and version numbers; parsing
        /// matches GetLatestVersion.
        /// </summary>
        public static string GetLatestEligibleVersion(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion,
        ref string latestVersion, ref string downloadUrl, ref string notes
        )
        {
            string response = LicenseWebServiceCaller.ExecDataResponseMethodIX(
                instance, webServiceUrl, StringResources.GetString(132035),
                new (string, object)[]
                {
                    (StringResources.GetString(132076), activationKey),
                    (StringResources.GetString(131994), computerKey),
                    (StringResources.GetString(131990), productID),
                    (StringResources.GetString(131968), majorVersion),
                    (StringResources.GetString(132029), minorVersion)
                });

            string unused;

            // As in GetLatestVersion, all three ref strings are overwritten through out, and the
            // fourth output is dropped.
            LatestVersionParser.ParseAsProtocolResponseLatestVersion(response, out latestVersion, out downloadUrl, out notes, out unused);

            return response;
        }

        #endregion
    }
}
