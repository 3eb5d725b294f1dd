/*
 * Adds operations to the license class that download or upload products, affiliates, user groups,
 * computer properties and license files through a remote license web service. Most public methods
 * run LicenseRequestGuard.Check and ServiceUrlValidator.Validate first and then encrypt a request
 * payload with the EncryptionKeyProvider key and encryptionEncoding. The call goes to a direct
 * HTTP endpoint when SoapVersionCheck allows it, otherwise to a SOAP client when FallbackModeCheck
 * allows it. A WebException becomes a formatted response string instead of propagating. Returned
 * data arrives encrypted and is decrypted into the caller's dataSet; bool results come from
 * ResponseParser.
 */
using System;
using System.Reflection;
using System.Text;

namespace QlmLicenseLib
{
        public partial class QlmLicense : System.IDisposable, IQlmLicense
        {
                /// <summary>
                /// Asks the server whether the named operation is enabled. The operation name
                /// itself is the encrypted request payload, and the boolean comes from
                /// ResponseParser reading the server's reply, so a failed call still returns
                /// whatever the parser makes of the formatted error text.
                /// </summary>
                public bool IsOperationEnabled(string webServiceUrl, string operation)
                {
                        // Filled in by ResponseParser but never returned to the caller; only the
                        // boolean result leaves this method.
                        string errorMessage = "";
                        // Stays empty if neither the HTTP path nor the SOAP fallback is enabled
                        // for this URL, and that empty string is what gets parsed.
                        string response = string.Empty;

                        // The guard and URL validation sit outside the try block, so any exception
                        // they raise reaches the caller instead of being converted into a response
                        // string.
                        LicenseRequestGuard.Check(this);

                        ServiceUrlValidator.Validate(this, webServiceUrl);

                        try
                        {
                                // The key comes from the same provider used later to decrypt
                                // replies, so request encryption and response decryption stay
                                // paired on one key and encoding.
                                string requestData = RequestEncryptor.PrepareWebRequest(wsUtils, operation, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                                // Direct HTTP is tried first; the SOAP client below is built only
                                // when that check fails and the fallback check passes.
                                if (SoapVersionCheck.IsWebServiceUrlEnabledAsHTTP(this, webServiceUrl))
                                        response = OperationEnabledCall.Invoke(this, EndpointResolver.GetPreferredProtocol(this, webServiceUrl), requestData);
                                else if (FallbackModeCheck.IsServiceEnabled(this, webServiceUrl))
                                {
                                        QlmLicenseLib.QlmAspService.QlmService webService = ServiceClientFactory.GetQlmServiceInstance(this, webServiceUrl, ProxyConfigReader.GetSettings(this), enableSoapExtension);

                                        // The URL is replaced with the address the SOAP client
                                        // actually uses, so an error message built in the catch
                                        // block names that endpoint rather than the one the caller
                                        // passed.
                                        webServiceUrl = ServiceUrlResolver.GetCurrentServiceInfo(webService);

                                        response = OperationEnabledServiceCall.Invoke(webService, requestData);
                                }
                        }
                        catch (System.Net.WebException webEx)
                        {
                                // Only WebException is caught here; other exception types from the
                                // service call propagate to the caller.
                                response = WebExceptionHandler.GetFormattedTranslatedSoapExceptionResponse(this, ErrorContextProvider.GetCurrentMethod(), webEx, webServiceUrl);
                        }

                        ILicenseInfo lInfo = LicenseInfoFactory.GetLicenseInfo();

                        return ResponseParser.GetResponseInfo(this, response, ref lInfo, ref errorMessage);
                }

                /// <summary>
                /// Fetches the product list. serverDate and the encrypted product data are filled
                /// through ref arguments by the call, and the data is then decrypted into dataSet;
                /// response carries the server's reply or a formatted network error.
                /// </summary>
                public void DownloadProducts(string webServiceUrl, ref DateTime serverDate, ref string dataSet, out string response)
                {
                        response = string.Empty;

                        LicenseRequestGuard.Check(this);

                        ServiceUrlValidator.Validate(this, webServiceUrl);

                        string dataToDecrypt = string.Empty;

                        // Reset before the call so that a failed or skipped request leaves the
                        // caller with DateTime.MinValue, not a stale date from an earlier call.
                        serverDate = DateTime.MinValue;

                        try
                        {
                                // The request payload is a fixed string taken from the resource
                                // table rather than caller input.
                                string requestData = RequestEncryptor.PrepareWebRequest(wsUtils, StringResourceLookup.GetString(86466), EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                                if (SoapVersionCheck.IsWebServiceUrlEnabledAsHTTP(this, webServiceUrl))
                                        response = DownloadProductsCall.Invoke(this, EndpointResolver.GetPreferredProtocol(this, webServiceUrl), requestData, ref serverDate, ref dataToDecrypt);
                                else if (FallbackModeCheck.IsServiceEnabled(this, webServiceUrl))
                                {
                                        QlmLicenseLib.QlmAspService.QlmService webService = ServiceClientFactory.GetQlmServiceInstance(this, webServiceUrl, ProxyConfigReader.GetSettings(this), enableSoapExtension);

                                        webServiceUrl = ServiceUrlResolver.GetCurrentServiceInfo(webService);

                                        response = DownloadProductsServiceCall.Invoke(webService, requestData, ref serverDate, ref dataToDecrypt);
                                }
                        }
                        catch (System.Net.WebException webEx)
                        {
                                response = WebExceptionHandler.GetFormattedTranslatedSoapExceptionResponse(this, ErrorContextProvider.GetCurrentMethod(), webEx, webServiceUrl);
                        }

                        try
                        {
                                // Receives the second value produced by CookieDecryptor; it is not
                                // used afterwards.
                                string password = string.Empty;

                                // Runs even when the request failed; in that case dataToDecrypt is
                                // still the empty string it was initialised with.
                                CookieDecryptor.Decrypt(this.wsUtils, dataToDecrypt, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding, ref dataSet, ref password);

                                // If decryption produced nothing, the raw payload is handed back
                                // unchanged, so dataSet holds either the decrypted text or the
                                // original server string.
                                if (StringEmptyCheck.IsNullOrEmpty(dataSet)) dataSet = dataToDecrypt;
                        }
                        catch (System.Net.WebException webEx)
                        {
                                response = WebExceptionHandler.GetFormattedTranslatedSoapExceptionResponse(this, ErrorContextProvider.GetCurrentMethod(), webEx, webServiceUrl);
                        }
                }

                /// <summary>
                /// Shorter overload that always asks the server to overwrite existing product data.
                /// </summary>
                public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, out string response)
                {
                        return UploadProducts(webServiceUrl, productsXml, updatedUtcDate, true, out response);
                }

                /// <summary>
                /// Sends productsXml to the server with its update timestamp and the overwrite
                /// flag, and reports success by parsing the server's reply.
                /// </summary>
                public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, bool overwrite, out string response)
                {
                        response = string.Empty;

                        LicenseRequestGuard.Check(this);

                        ServiceUrlValidator.Validate(this, webServiceUrl);

                        try
                        {
                                // The encrypted payload is the executing assembly's public key
                                // converted to a string, so the request carries the library's own
                                // identity rather than any caller data; productsXml itself is
                                // passed to the call unencrypted.
                                string assemblyKey = StringConverter.Convert(PublicKeyProvider.Get(AssemblyInfoProvider.GetName(Assembly.GetExecutingAssembly())));

                                string requestData = RequestEncryptor.PrepareWebRequest(wsUtils, assemblyKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                                if (SoapVersionCheck.IsWebServiceUrlEnabledAsHTTP(this, webServiceUrl))
                                        response = UploadProductsCall.Invoke(this, EndpointResolver.GetPreferredProtocol(this, webServiceUrl), requestData, productsXml, updatedUtcDate, overwrite);
                                else if (FallbackModeCheck.IsServiceEnabled(this, webServiceUrl))
                                {
                                        QlmLicenseLib.QlmAspService.QlmService webService = ServiceClientFactory.GetQlmServiceInstance(this, webServiceUrl, ProxyConfigReader.GetSettings(this), enableSoapExtension);

                                        webServiceUrl = ServiceUrlResolver.GetCurrentServiceInfo(webService);

                                        // The inner try exists only to catch a SoapException from
                                        // the newer upload call and retry with the older call.
                                        try
                                        {
                                                response = UploadProductsServiceCall.Invoke(webService, requestData, productsXml, updatedUtcDate, overwrite);
                                        }
                                        catch (System.Web.Services.Protocols.SoapException ex)
                                        {
                                                // When the SOAP fault carries this exact HResult,
                                                // the upload is repeated through the legacy call,
                                                // which takes no overwrite argument, so the server's
                                                // default behaviour applies to that retry.
                                                if (HResultReader.GetHResult(ex) == -2146233087)
                                                        response = UploadProductsLegacyServiceCall.Invoke(webService, requestData, productsXml, updatedUtcDate);
                                        }
                                }
                        }
                        catch (System.Net.WebException webEx)
                        {
                                response = WebExceptionHandler.GetFormattedTranslatedSoapExceptionResponse(this, ErrorContextProvider.GetCurrentMethod(), webEx, webServiceUrl);
                        }

                        // Built fresh here only as a ref target for ResponseParser; its contents
                        // are not returned.
                        ILicenseInfo lInfo = LicenseInfoFactory.GetLicenseInfo();

                        string errorMessage = string.Empty;

                        return ResponseParser.GetResponseInfo(this, response, ref lInfo, ref errorMessage);
                }

                /// <summary>
                /// Sends version information for one product and major.minor version pair to the
                /// server and returns whether the reply parses as success, with the parser's
                /// message in errorMessage.
                /// </summary>
                public bool UpdateProductLatestVersionInformation(string webServiceUrl, string xmlVersionInformation, int productID, int majorVersion, int minorVersion, out string errorMessage)
                {
                        string response = string.Empty;
                        errorMessage = string.Empty;

                        LicenseRequestGuard.Check(this);

                        ServiceUrlValidator.Validate(this, webServiceUrl);

                        try
                        {
                                // Only the XML document is encrypted; productID, majorVersion and
                                // minorVersion travel as plain arguments to the call.
                                string encryptedXmlVersionInformation = RequestEncryptor.PrepareWebRequest(wsUtils, xmlVersionInformation, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                                if (SoapVersionCheck.IsWebServiceUrlEnabledAsHTTP(this, webServiceUrl))
                                        response = LatestVersionUpdateCall.Invoke(this, EndpointResolver.GetPreferredProtocol(this, webServiceUrl), encryptedXmlVersionInformation, productID, majorVersion, minorVersion);
                                else if (FallbackModeCheck.IsServiceEnabled(this, webServiceUrl))
                                {
                                        QlmLicenseLib.QlmAspService.QlmService webService = ServiceClientFactory.GetQlmServiceInstance(this, webServiceUrl, ProxyConfigReader.GetSettings(this), enableSoapExtension);

                                        webServiceUrl = ServiceUrlResolver.GetCurrentServiceInfo(webService);

                                        response = LatestVersionUpdateServiceCall.Invoke(webService, encryptedXmlVersionInformation, productID, majorVersion, minorVersion);
                                }
                        }
                        catch (System.Net.WebException webEx)
                        {
                                response = WebExceptionHandler.GetFormattedTranslatedSoapExceptionResponse(this, ErrorContextProvider.GetCurrentMethod(), webEx, webServiceUrl);
                        }

                        ILicenseInfo lInfo = LicenseInfoFactory.GetLicenseInfo();

                        // errorMessage is passed straight through, so any message ResponseParser
                        // writes reaches the caller through the out parameter.
                        return ResponseParser.GetResponseInfo(this, response, ref lInfo, ref errorMessage);
                }

                /// <summary>
                /// Fetches affiliate data. lastAffiliateUpdate is passed through by ref without
                /// being reset, so the caller's value goes to the server and may be updated by the
                /// call.
                /// </summary>
                public void DownloadAffiliates(string webServiceUrl, ref System.DateTime lastAffiliateUpdate, ref string dataSet, out string response)
                {
                        response = string.Empty;

                        LicenseRequestGuard.Check(this);

                        ServiceUrlValidator.Validate(this, webServiceUrl);

                        string dataToDecrypt = string.Empty;

                        try
                        {
                                // Like DownloadProducts, the request payload is a fixed resource
                                // string.
                                string requestData = RequestEncryptor.PrepareWebRequest(wsUtils, StringResourceLookup.GetString(86398), EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                                if (SoapVersionCheck.IsWebServiceUrlEnabledAsHTTP(this, webServiceUrl))
                                        response = DownloadAffiliatesCall.Invoke(this, EndpointResolver.GetPreferredProtocol(this, webServiceUrl), requestData, ref lastAffiliateUpdate, ref dataToDecrypt);
                                else if (FallbackModeCheck.IsServiceEnabled(this, webServiceUrl))
                                {
                                        QlmLicenseLib.QlmAspService.QlmService webService = ServiceClientFactory.GetQlmServiceInstance(this, webServiceUrl, ProxyConfigReader.GetSettings(this), enableSoapExtension);

                                        webServiceUrl = ServiceUrlResolver.GetCurrentServiceInfo(webService);

                                        response = DownloadAffiliatesServiceCall.Invoke(webService, requestData, ref lastAffiliateUpdate, ref dataToDecrypt);
                                }
                        }
                        catch (System.Net.WebException webEx)
                        {
                                response = WebExceptionHandler.GetFormattedTranslatedSoapExceptionResponse(this, ErrorContextProvider.GetCurrentMethod(), webEx, webServiceUrl);
                        }

                        // Receives the second decrypted value, which this method discards.
                        string password = string.Empty;

                        // This decryption is outside any try block, so an exception from
                        // CookieDecryptor reaches the caller.
                        CookieDecryptor.Decrypt(this.wsUtils, dataToDecrypt, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding, ref dataSet, ref password);
                }

                /// <summary>
                /// Fetches data for one user group. The group name is the encrypted request
                /// payload, and the encrypted reply is decrypted into dataSet.
                /// </summary>
                public void GetUserGroup(string webServiceUrl, string userGroup, ref string dataSet, out string response)
                {
                        response = string.Empty;

                        LicenseRequestGuard.Check(this);

                        ServiceUrlValidator.Validate(this, webServiceUrl);

                        string dataToDecrypt = string.Empty;

                        try
                        {
                                // Caller input is encrypted before sending, so the server receives
                                // the group name only in its encrypted form.
                                string requestData = RequestEncryptor.PrepareWebRequest(wsUtils, userGroup, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                                if (SoapVersionCheck.IsWebServiceUrlEnabledAsHTTP(this, webServiceUrl))
                                        response = UserGroupCall.Invoke(this, EndpointResolver.GetPreferredProtocol(this, webServiceUrl), requestData, ref dataToDecrypt);
                                else if (FallbackModeCheck.IsServiceEnabled(this, webServiceUrl))
                                {
                                        QlmLicenseLib.QlmAspService.QlmService webService = ServiceClientFactory.GetQlmServiceInstance(this, webServiceUrl, ProxyConfigReader.GetSettings(this), enableSoapExtension);

                                        webServiceUrl = ServiceUrlResolver.GetCurrentServiceInfo(webService);

                                        response = UserGroupServiceCall.Invoke(webService, requestData, ref dataToDecrypt);
                                }
                        }
                        catch (System.Net.WebException webEx)
                        {
                                response = WebExceptionHandler.GetFormattedTranslatedSoapExceptionResponse(this, ErrorContextProvider.GetCurrentMethod(), webEx, webServiceUrl);
                        }

                        string password = string.Empty;

                        // Called even after a network error; dataToDecrypt is then still empty.
                        CookieDecryptor.Decrypt(this.wsUtils, dataToDecrypt, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding, ref dataSet, ref password);
                }

                /// <summary>
                /// Fetches the properties recorded for a computer under the given activation key
                /// and decrypts them into dataSet.
                /// </summary>
                public void DownloadComputerProperties(string webServiceUrl, string activationKey, ref string dataSet, out string response)
                {
                        response = string.Empty;

                        LicenseRequestGuard.Check(this);

                        ServiceUrlValidator.Validate(this, webServiceUrl);

                        string dataToDecrypt = string.Empty;

                        try
                        {
                                // The activation key is the encrypted request payload.
                                string requestData = RequestEncryptor.PrepareWebRequest(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                                if (SoapVersionCheck.IsWebServiceUrlEnabledAsHTTP(this, webServiceUrl))
                                        response = ComputerPropertiesCall.Invoke(this, EndpointResolver.GetPreferredProtocol(this, webServiceUrl), requestData, ref dataToDecrypt);
                                else if (FallbackModeCheck.IsServiceEnabled(this, webServiceUrl))
                                {
                                        QlmLicenseLib.QlmAspService.QlmService webService = ServiceClientFactory.GetQlmServiceInstance(this, webServiceUrl, ProxyConfigReader.GetSettings(this), enableSoapExtension);

                                        webServiceUrl = ServiceUrlResolver.GetCurrentServiceInfo(webService);

                                        try
                                        {
                                                response = ComputerPropertiesServiceCall.Invoke(webService,
                                                                                                requestData,
                                                                                                ref dataToDecrypt);
                                        }
                                        catch (System.Web.Services.Protocols.SoapException ex)
                                        {
                                                // This HResult is turned into a formatted
                                                // license-key error in response; any other
                                                // SoapException is rethrown, and because it is not a
                                                // WebException it leaves the method uncaught.
                                                if (HResultReader.GetHResult(ex) == -2146233087)
                                                        response = LicenseKeyErrorFormatter.Format("", ex);
                                                else
                                                        throw ex;
                                        }
                                }
                        }
                        catch (System.Net.WebException webEx)
                        {
                                response = WebExceptionHandler.GetFormattedTranslatedSoapExceptionResponse(this, ErrorContextProvider.GetCurrentMethod(), webEx, webServiceUrl);
                        }

                        string password = string.Empty;

                        CookieDecryptor.Decrypt(this.wsUtils, dataToDecrypt, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding, ref dataSet, ref password);
                }

                /// <summary>
                /// Turns a possibly relative or variable-bearing path into a full path and, on
                /// request, makes sure its directory exists. Environment variables are expanded
                /// first; a bare file name such as "license.xml" has no directory part, so it is
                /// placed in the folder of the executing assembly, giving "&lt;assembly
                /// folder&gt;/license.xml".
                /// </summary>
                private string ResolveLicensePath(string path, bool createDirectory)
                {
                        string fullPath = EnvironmentExpander.Expand(path);
                        string directory = DirectoryPathResolver.GetDirectoryName(fullPath);

                        if (StringEmptyCheck.IsNullOrEmpty(directory))
                        {
                                directory = DirectoryPathResolver.GetDirectoryName(AssemblyLocationProvider.GetLocation(Assembly.GetExecutingAssembly()));
                                fullPath = PathCombiner2.Combine(directory, fullPath);
                        }

                        // Directory creation is attempted only when asked for and only when the
                        // directory is missing.
                        if (createDirectory && !DirectoryExistence.Exists(directory))
                        {
                                try
                                {
                                        DirectoryOpener.Create(directory);
                                }
                                catch (System.Exception Ex)
                                {
                                        // A failure to create the directory is logged, not thrown;
                                        // the path is still returned and any later write to it may
                                        // then fail.
                                        string message = ErrorMessageFormatter.Format(StringResourceLookup.GetString(86158), directory, ExceptionFormatter.GetMessage(Ex));
                                        DiagnosticLog.Write(1, 730, StringResourceLookup.GetString(86093), message);
                                }
                        }

                        return fullPath;
                }

                /// <summary>
                /// Downloads the license file for an activation key and computer ID and stores it
                /// locally. Returns true only when the download succeeds and the content is
                /// written; otherwise errorMessage explains the write failure, and stays empty when
                /// the download itself failed.
                /// </summary>
                public bool DownloadLicenseFileFromServer(string webServiceUrl, string ak, string computerID, out string errorMessage)
                {
                        bool licenseOk = false;
                        errorMessage = string.Empty;

                        string licenseContent = null;

                        // The download call reports success through its return value and fills
                        // licenseContent by ref; the empty string passed in the fourth position is
                        // a fixed argument of this call.
                        if (LicenseFileDownloadCall.Invoke(this, webServiceUrl, ak, string.Empty, computerID, ref licenseContent))
                        {
                                bool locked = false;
                                bool foundInactiveMatch = false;

                                // Both settings are reset before storing so that the write below
                                // uses their default state rather than values left by an earlier
                                // operation.
                                StoreModeResolver.Reset(this);
                                CookieEncryptionSetting.Reset(this);

                                try
                                {
                                        // With no default product code the content goes through
                                        // LicenseStoreWriter with a fixed resource name; with one,
                                        // it is written straight to that product's license store
                                        // file.
                                        if (StringEmptyCheck.IsNullOrEmpty(DefaultProductCodeReader.Get(this)))
                                                licenseOk = LicenseStoreWriter.Overwrite(this, licenseContent, StringResourceLookup.GetString(86116), 0, ref locked, ref foundInactiveMatch, ref errorMessage);
                                        else
                                        {
                                                string filePath = LicenseStorePathResolver.GetLicenseStoreFilePath(this,
                                                                                                                   DefaultProductCodeReader.Get(this),
                                                                                                                   true);

                                                try
                                                {
                                                        // Write failures here produce a message naming the
                                                        // file path; the outer handler catches anything
                                                        // else, such as a failure while resolving the path.
                                                        SecureFileWriter.Write(filePath, licenseContent, EncodingProvider3.Get(false));
                                                        licenseOk = true;
                                                }
                                                catch (System.Exception Ex)
                                                {
                                                        errorMessage = ErrorMessageFormatter.Format(StringResourceLookup.GetString(87005), filePath, ExceptionFormatter.GetMessage(Ex));
                                                }
                                        }
                                }
                                catch (System.Exception Ex)
                                {
                                        errorMessage = ExceptionFormatter.GetMessage(Ex);
                                }
                        }

                        return licenseOk;
                }

                /// <summary>
                /// Downloads product properties for an activation key and stores them the same way
                /// DownloadLicenseFileFromServer stores a license file. Nothing is written unless
                /// the server's response parses as success.
                /// </summary>
                public bool DownloadProductPropertiesFromServer(string webServiceUrl, string ak, out string errorMessage)
                {
                        string response = null;
                        bool validDownload = false;

                        errorMessage = string.Empty;

                        // The call returns the content to store and fills response by ref; the
                        // response alone decides whether storing happens.
                        string licenseContent = ProductPropertiesCall.Invoke(this, webServiceUrl, ak, ref response);

                        ILicenseInfo lInfo = LicenseInfoFactory.GetLicenseInfo();

                        string errorMessageFromCall = string.Empty;

                        // The parser's message goes into a local variable, so when parsing fails
                        // the method returns false with errorMessage still empty.
                        if (ResponseParser.GetResponseInfo(this, response, ref lInfo, ref errorMessageFromCall))
                        {
                                bool locked = false;
                                bool foundInactiveMatch = false;

                                try
                                {
                                        // Uses ProductCodeReader here, where the license file
                                        // download uses DefaultProductCodeReader, so the two
                                        // methods can choose different store locations.
                                        if (StringEmptyCheck.IsNullOrEmpty(ProductCodeReader.Get(this)))
                                                validDownload = LicenseStoreWriter.Overwrite(this,
                                                                                             licenseContent,
                                                                                             StringResourceLookup.GetString(85590),
                                                                                             0,
                                                                                             ref locked,
                                                                                             ref foundInactiveMatch,
                                                                                             ref errorMessage);
                                        else
                                        {
                                                string filePath = LicenseStorePathResolver.GetLicenseStoreFilePath(this,
                                                                                                                   ProductCodeReader.Get(this),
                                                                                                                   true);

                                                try
                                                {
                                                        SecureFileWriter.Write(filePath, licenseContent,
                                                                               EncodingProvider3.Get(false));
                                                        validDownload = true;
                                                }
                                                catch (System.Exception Ex)
                                                {
                                                        errorMessage = ErrorMessageFormatter.Format(StringResourceLookup.GetString(85583), filePath, ExceptionFormatter.GetMessage(Ex));
                                                }
                                        }
                                }
                                catch (System.Exception Ex)
                                {
                                        errorMessage = ExceptionFormatter.GetMessage(Ex);
                                }
                        }

                        return validDownload;
                }

                /// <summary>
                /// Returns a copy of text keeping only characters allowed in XML 1.0, and also
                /// drops every '&amp;'. Tab, line feed and carriage return are kept, as are
                /// characters from space to 0xD7FF, from 0xE000 to 0xFFFD, and correctly ordered
                /// surrogate pairs. For example "a&amp;b" followed by control char 0x01 and then
                /// "c" becomes "abc". Null or empty input yields an empty string.
                /// </summary>
                internal static string StripInvalidXmlChars(string text)
                {
                        StringBuilder result = StringBuilderFactory.Create();

                        try
                        {
                                if (text == null || StringComparer.AreEqual(text, string.Empty))
                                        return string.Empty;

                                for (int i = 0; i < StringLengthHelper.GetLength(text); i++)
                                {
                                        char c = CharAt.Get(text, i);

                                        // Ampersands are removed outright rather than escaped, so
                                        // "R&D" becomes "RD".
                                        if (c == '&')
                                                continue;

                                        // A high surrogate is kept only when immediately followed
                                        // by a low surrogate; both are appended and the index
                                        // skips the second one. A lone surrogate of either kind
                                        // falls through and, being outside the allowed ranges, is
                                        // dropped.
                                        if (char.IsHighSurrogate(c) && i + 1 < StringLengthHelper.GetLength(text) && char.IsLowSurrogate(CharAt.Get(text, i + 1)))
                                        {
                                                CharAppender.Append(result, c);
                                                CharAppender.Append(result, CharAt.Get(text, i + 1));
                                                i++;
                                                continue;
                                        }

                                        // 0xFFFE and 0xFFFF lie above 0xFFFD and are dropped, as
                                        // are control characters below space other than the three
                                        // listed.
                                        if (c == '\t' || c == '\n' || c == '\r'
                                                || (c >= ' ' && c <= 0xD7FF)
                                                || (c >= 0xE000 && c <= 0xFFFD))
                                                CharAppender.Append(result, c);
                                }
                        }
                        catch
                        {
                        }

                        // Because the catch block above is empty, an exception part way through
                        // still returns the characters collected up to that point.
                        return StringConverter.Convert(result);
                }
        }
}
