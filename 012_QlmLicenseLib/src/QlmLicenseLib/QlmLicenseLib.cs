/*
 * Sends administrative requests to a licensing web service: uploading product definitions,
 * updating latest-version details, and downloading affiliates, user groups, computer properties,
 * license files and product properties. Each call initializes the service, configures the URL, and
 * encrypts a payload with the admin key. It then uses ConnectionChecker to choose between a direct
 * HTTP helper and a SOAP client. WebExceptions from either route become response text. That text
 * is either judged by LicenseResponseParser to produce a bool, or the returned dataset is
 * re-encrypted into the caller's ref dataSet.
 */
using System;
using System.Net;
using System.Reflection;
using QlmAspService;
using QlmLicenseLib.QlmWebService;


namespace QlmLicenseLib
{
public partial class QlmLicense : IQlmLicense, IDisposable
{

/// <summary>
/// Used to Insert products via a web call.
/// </summary>
public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, bool overwrite, out string response)
{
var signatureBufferXml = "";
var errorMessage = "";
var bIsLocalUrl = false;
var retVal = false;

response = string.Empty;
// These two calls sit outside the try, so any exception they raise reaches the caller instead of
// being turned into response text.
ServiceInitializer.Initialize(this);
ServiceUrlConfigurator.Configure(this, webServiceUrl);
try
{
// The encrypted payload here is text built from the executing assembly's name, not productsXml;
// productsXml travels as its own argument beside the signature.
var tmp = SelfHolder0302.ToText(AssemblyNameReader.Read(AssemblyLocator.Locate(Assembly.GetExecutingAssembly())));

signatureBufferXml = InstanceHolder381.Encrypt(wsUtils, tmp, AdminKeyReader.Read(wsUtils), encryptionEncoding);

// A true result sends the request through the HTTP helper at the resolved service URL; false
// builds a SOAP client with the proxy credentials and the enableSoapExtension setting.
bIsLocalUrl = ConnectionChecker.CheckConnection(this, webServiceUrl);
if (bIsLocalUrl == true)
{
response = ProductsUploader.UploadProductsHttp(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), signatureBufferXml, productsXml, updatedUtcDate, overwrite);
}
else
{
var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
try
{
// GetResult waits on the async call, so service failures arrive wrapped in an AggregateException,
// which the catch below handles.
response = SharedInstanceHolder02.GetResult(SharedInstanceHolder01.UploadProductsAsync(service, QlmWebServiceUtils.soapExtension, signatureBufferXml, productsXml, updatedUtcDate, overwrite)).result;
}
catch (AggregateException e)
{
var nError = ExceptionHelper.GetHResult(e);

// Only this exact HRESULT leads to a second call; any other AggregateException is absorbed here
// and response stays empty, so the parse below fails and the method returns false.
var bGenericFailure = (nError == unchecked((int)0x80131500));

if (bGenericFailure == true)
{
// The second call is DownloadProductsAsync with the same signature, products XML and date but no
// overwrite flag; its result replaces response.
response = SharedInstanceHolder04.GetResult(SharedInstanceHolder03.DownloadProductsAsync(service, QlmWebServiceUtils.soapExtension, signatureBufferXml, productsXml, updatedUtcDate)).result;
}
}
}
}
catch (WebException we)
{
// The error text becomes the response and is still passed to the parser below, which decides the
// return value.
response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), we, webServiceUrl);
}

ILicenseInfo info = LicenseInfoFactory.Create();
// The parser's error text goes to a local, so callers only see the raw response and the bool.
if (LicenseResponseParser.Parse(this, response, ref info, ref errorMessage))
{
retVal = true;
}

return retVal;
}

/// <summary>
/// Updates product version information
/// </summary>
public bool UpdateProductLatestVersionInformation(string webServiceUrl, string xmlVersionInformation, int productID, int majorVersion, int minorVersion, out string errorMessage)
{
var signatureBufferXml = "";

var bIsLocalUrl = false;
var retVal = false;

var response = string.Empty;
errorMessage = string.Empty;
ServiceInitializer.Initialize(this);
ServiceUrlConfigurator.Configure(this, webServiceUrl);

try
{
// The version XML itself is the encrypted payload; the product ID and version numbers are sent
// beside it unencrypted.
signatureBufferXml = InstanceHolder381.Encrypt(wsUtils, xmlVersionInformation, AdminKeyReader.Read(wsUtils), encryptionEncoding);

bIsLocalUrl = ConnectionChecker.CheckConnection(this, webServiceUrl);
if (bIsLocalUrl == true)
{
response = SharedInstanceHolder05.UpdateProductLatestVersionInformationHttp(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), signatureBufferXml, productID, majorVersion, minorVersion);
}
else
{
var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
// This route has no AggregateException catch, so a failed SOAP call leaves the method as an
// exception unless it is a WebException.
var proxyResponse = VersionInformationResultReader.GetResult(VersionInformationServiceCaller.UpdateProductLatestVersionInformationAsync(service, QlmWebServiceUtils.soapExtension, signatureBufferXml, productID, majorVersion, minorVersion));
response = proxyResponse.result;
}
}
catch (WebException we)
{
response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), we, webServiceUrl);
}

ILicenseInfo info = LicenseInfoFactory.Create();
// errorMessage receives the parser's message when the response is rejected.
if (LicenseResponseParser.Parse(this, response, ref info, ref errorMessage))
{
retVal = true;
}

return retVal;
}
/// <summary>
/// Download Affiliate data via web service call.
/// </summary>
public void DownloadAffiliates(string webServiceUrl, ref DateTime lastAffiliateUpdate, ref string dataSet, out string response)
{
var signatureBufferXml = "";
var bIsLocalUrl = false;

response = string.Empty;
ServiceInitializer.Initialize(this);
ServiceUrlConfigurator.Configure(this, webServiceUrl);

// serverDataSet holds the server's raw dataset. It starts empty, so after a failed call the
// encryption at the end still runs, on an empty string.
var serverDataSet = string.Empty;
try
{
// The payload is a fixed resolved string, not caller data.
signatureBufferXml = InstanceHolder381.Encrypt(wsUtils, StringTable.Resolve(69215), AdminKeyReader.Read(wsUtils), encryptionEncoding);

bIsLocalUrl = ConnectionChecker.CheckConnection(this, webServiceUrl);
if (bIsLocalUrl == true)
{
response = AffiliatesHttpReader.DownloadAffiliatesHttp(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), signatureBufferXml, ref lastAffiliateUpdate, ref serverDataSet);
}
else
{
var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
// lastAffiliateUpdate goes out with the request and, on this route, is replaced by the server's
// returned value; the HTTP helper receives it by ref instead.
var request = AffiliatesRequestFactory.Create(QlmWebServiceUtils.soapExtension, signatureBufferXml, lastAffiliateUpdate, serverDataSet);

// Web Service Call
var proxyResponse = AffiliatesResultReader.GetResult(AffiliatesServiceCaller.DownloadAffiliatesAsync(service, request));

response = proxyResponse.result;
serverDataSet = proxyResponse.eDataSet;
lastAffiliateUpdate = proxyResponse.lastAffiliateUpdate;
}
}
catch (WebException we)
{
response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), we, webServiceUrl);
}

string errorMessage = string.Empty;
// The caller's dataSet is replaced with the server dataset encrypted under the admin key; errors
// from this step are discarded, so callers judge success from response.
ResultDataSetWriter.EncryptDataset(wsUtils, serverDataSet, AdminKeyReader.Read(wsUtils), encryptionEncoding, ref dataSet, ref errorMessage);
}

/// <summary>
/// Obtains the group that the end user belongs in.
/// </summary>
public void GetUserGroup(string webServiceUrl, string userGroup, ref string dataSet, out string response)
{
var signatureBufferXml = "";
var bIsLocalUrl = false;

response = string.Empty;
ServiceInitializer.Initialize(this);
ServiceUrlConfigurator.Configure(this, webServiceUrl);

var serverDataSet = string.Empty;
try
{
// The user group name itself is the encrypted payload.
signatureBufferXml = InstanceHolder381.Encrypt(wsUtils, userGroup, AdminKeyReader.Read(wsUtils), encryptionEncoding);

bIsLocalUrl = ConnectionChecker.CheckConnection(this, webServiceUrl);
if (bIsLocalUrl == true)
{
response = UserGroupHttpReader.GetUserGroupHttp(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), signatureBufferXml, ref serverDataSet);
}
else
{
var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
var request = UserGroupRequestFactory.Create(QlmWebServiceUtils.soapExtension, signatureBufferXml, serverDataSet);
var proxyResponse = UserGroupResultReader.GetResult(UserGroupServiceCaller.GetUserGroupAsync(service, request));
response = proxyResponse.result;
serverDataSet = proxyResponse.eDataSet;
}
}
catch (WebException we)
{
response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), we, webServiceUrl);
}

string errorMessage = string.Empty;
ResultDataSetWriter.EncryptDataset(wsUtils, serverDataSet, AdminKeyReader.Read(wsUtils), encryptionEncoding, ref dataSet, ref errorMessage);
}

/// <summary>
/// Downloads properties for the corresponding computer.
/// </summary>
public void DownloadComputerProperties(string webServiceUrl, string activationKey, ref string dataSet, out string response)
{
var signatureBufferXml = "";
var bIsLocalUrl = false;

response = string.Empty;
ServiceInitializer.Initialize(this);
ServiceUrlConfigurator.Configure(this, webServiceUrl);

var serverDataSet = string.Empty;
try
{
signatureBufferXml = InstanceHolder381.Encrypt(wsUtils, activationKey, AdminKeyReader.Read(wsUtils), encryptionEncoding);

bIsLocalUrl = ConnectionChecker.CheckConnection(this, webServiceUrl);
if (bIsLocalUrl == true)
{
response = ComputerPropertiesHttpReader.DownloadComputerPropertiesHttp(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), signatureBufferXml, ref serverDataSet);
}
else
{
var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
var request = ComputerPropertiesRequestFactory.Create(QlmWebServiceUtils.soapExtension, signatureBufferXml, serverDataSet);
try
{
var proxyResponse = ComputerPropertiesResultReader.GetResult(ComputerPropertiesServiceCaller.DownloadComputerPropertiesAsync(service, request));
response = proxyResponse.result;
serverDataSet = proxyResponse.eDataSet;
}
catch (AggregateException e)
{
var nError = ExceptionHelper.GetHResult(e);

// On this HRESULT the exception is formatted into response. Any other AggregateException is
// rethrown past the WebException handler to the caller.
var bGenericFailure = (nError == unchecked((int)0x80131500));

if (bGenericFailure == true)
{
response = ServiceErrorFormatter.Format("", e);
} else
{
throw e;
}
}
}
}
catch (WebException we)
{
response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), we, webServiceUrl);
}

string errorMessage = string.Empty;
// Runs even after a formatted failure, encrypting whatever serverDataSet holds, which is empty
// unless the call succeeded.
ResultDataSetWriter.EncryptDataset(wsUtils, serverDataSet, AdminKeyReader.Read(wsUtils), encryptionEncoding, ref dataSet, ref errorMessage);
}

/// <summary>
/// Normalizes the path. A bare name such as license.xml, which has no folder part, is placed in the
/// folder of the executing assembly. With createFolder a missing folder is created; a failure there
/// is logged rather than thrown, so the path is still returned.
/// </summary>
private string ResolveLicenseFilePath(string licenseFile, bool createFolder)
{
var filePath = SelfHolder1882.Normalize(licenseFile);
var folder = SelfHolder143.GetDirectoryName(filePath);
if (StringHelper.IsEmpty(folder))
{
var assembly = Assembly.GetExecutingAssembly();
folder = SelfHolder143.GetDirectoryName(SelfHolder1862.GetLocation(assembly));
filePath = SelfHolder145.Combine(folder, filePath);
}

if (createFolder)
{
if (!SelfHolder4782.Exists(folder))
{
try
{
SelfHolder4792.Create(folder);
}
catch (Exception e)
{
var erroText = MessageFormatter2.Format(StringTable.Resolve(68030), folder, ExceptionFormatter.Describe(e));
EventLogger.Log(1, 730, StringTable.Resolve(67921), erroText);
}
}
}

return filePath;
}

/// <summary>
/// Downloads the license file from the web service
/// </summary>
public bool DownloadLicenseFileFromServer(string webServiceUrl, string ak, string computerID, out string errorMessage)
{
var bResult = false;
string response = null;
var needsUpdate = false;
var stored = false;

errorMessage = string.Empty;
// Nothing is stored unless the download succeeds; otherwise the method returns false with
// errorMessage still empty.
if (LicenseFileDownloader.DownloadLicenseFile(this, webServiceUrl, ak, "", computerID, ref response))
{
var storeKeysTo = StorageKeyReader.GetStoreKeysTo(this);
var LicenseStorageType = EncryptionAlgorithmReader.GetAlgorithm(this);

try
{
if (StringHelper.IsEmpty(LicenseFilePathReader.GetLicenseFile(this)))
{
bResult = OfflineStatusLogger.Store(this, response, StringTable.Resolve(67715), 0, ref needsUpdate, ref stored, ref errorMessage);
}
else
{
// createFolder is true so the target folder is created before the write.
var licenseFile = LicenseFilePathResolver.ResolveLicenseFilePath(this, LicenseFilePathReader.GetLicenseFile(this), true);
try
{
FileTextWriter.WriteAllText(licenseFile, response, SelfHolder4672.CreateEncoding(false));
bResult = true;
}
catch (Exception e1)
{
// A write failure leaves bResult false and reports the path and exception through errorMessage.
errorMessage = MessageFormatter2.Format(StringTable.Resolve(67718), licenseFile, ExceptionFormatter.Describe(e1));
}
}
}
catch
{
}
}

return bResult;
}

/// <summary>
/// Downloads properties for the corresponding product from the web service.
/// </summary>
public bool DownloadProductPropertiesFromServer(string webServiceUrl, string ak, out string errorMessage)
{
var bResult = false;
string response = null;
var parseError = string.Empty;
var needsUpdate = false;
var stored = false;

errorMessage = string.Empty;
// Two outputs come back: response is checked by the parser, while productProperties is the content
// that gets stored.
var productProperties = ProductPropertiesDownloader.DownloadProductProperties(this, webServiceUrl, ak, ref response);
ILicenseInfo info = LicenseInfoFactory.Create();
// A rejected response returns false with errorMessage empty, because the parser wrote into
// parseError.
if (LicenseResponseParser.Parse(this, response, ref info, ref parseError) == false)
{
return bResult;
}

try
{
if (StringHelper.IsEmpty(ProductPropertiesPathReader.GetProductPropertiesFile(this)))
{
// Same split as the license file: stored via OfflineStatusLogger.Store when no properties file is
// configured, written to a resolved file otherwise.
bResult = OfflineStatusLogger.Store(this, productProperties, StringTable.Resolve(66844), 0, ref needsUpdate, ref stored, ref errorMessage);
}
else
{
var propertiesFile = LicenseFilePathResolver.ResolveLicenseFilePath(this, ProductPropertiesPathReader.GetProductPropertiesFile(this), true);
try
{
FileTextWriter.WriteAllText(propertiesFile, productProperties, SelfHolder4672.CreateEncoding(false));
bResult = true;
}
catch (Exception ex)
{
// bResult stays false and errorMessage names the file and the exception.
errorMessage = MessageFormatter2.Format(StringTable.Resolve(66826), propertiesFile, ExceptionFormatter.Describe(ex));
}
}
}
catch
{
}

return bResult;
}

}
}
