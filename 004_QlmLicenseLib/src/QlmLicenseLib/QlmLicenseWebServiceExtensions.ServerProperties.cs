/*
 * Wraps named license web-service operations as extension methods on QlmLicense. Each method packs
 * its arguments into name/value pairs and sends them through MakeReadRequest, or through
 * WebServiceTransport for the internal helpers, then returns the response string to the caller.
 * Methods with a ref output try to read a value out of the response. They either hand that step to
 * a parse helper, which also supplies the returned string through its out argument, or they walk
 * the XML themselves with ParseXmlResponse and SelectSingle. On the XML path the ref output
 * changes only when the expected element is found.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml.Linq;

namespace QlmLicenseLib {
  public static partial class QlmLicenseWebServiceExtensions {

    public static string GetServerPropertyEx(this QlmLicense instance, string webServiceUrl, string eProperty, string category, ref string value)
    {
      
// The caller's ref variable is passed as an out argument here, so the parse helper always assigns
// value. The same call also overwrites response with whatever the helper chooses to return.
string response = MakeReadRequest(instance, webServiceUrl, ("GetServerPropertyEx"), new ("propertyName", (object)(eProperty)), new ("category", (object)(category)));
ParseStringResponse(response,"value",out value,out response);
return response;
    }

    public static string DownloadServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
    {
      
string response = MakeReadRequest(instance, webServiceUrl, ("DownloadServerProperties"), new ("filter", (object)(eFilter)));
// dataSet is passed by ref, so the helper may leave the caller's previous content in place. The
// returned string comes from the helper's out argument.
ParseDataSetResponse(response,ref dataSet,out response);
return response;
    }

    public static string GetSubscriptionExpiryDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, string eComputerKey, ref DateTime subscriptionExpiryDate)
    {
      
string response = MakeReadRequest(instance, webServiceUrl, ("GetSubscriptionExpiryDate"), new ("activationKey", (object)(eActivationKey)), new ("computerKey", (object)(eComputerKey)));
// The expiry date is read from the "expiryDate" element. Because it is passed by ref, the caller's
// DateTime may stay as it was if no date is produced.
ParseDateTimeResponse(response,"expiryDate",ref subscriptionExpiryDate,out response);
return response;
    }

    public static string UploadServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
    {
      
// Differs from UploadServerPropertiesEx only in the operation name. Both return the raw response
// without parsing it.
string response = MakeReadRequest(instance, webServiceUrl, ("UploadServerProperties"), new ("propertiesXml", (object)(ePropertiesXml)));
return response;
    }

    public static string UploadServerPropertiesEx(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
    {
      
string response = MakeReadRequest(instance, webServiceUrl, ("UploadServerPropertiesEx"), new ("propertiesXml", (object)(ePropertiesXml)));
return response;
    }

    public static string SetServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
    {
      
// The XML is sent under the parameter name "propertiesStr", not "propertiesXml" as in the upload
// calls.
string response = MakeReadRequest(instance, webServiceUrl, ("SetServerProperties"), new ("propertiesStr", (object)(ePropertiesXml)));
return response;
    }
    
    public static string SetServerProperty(this QlmLicense instance, string webServiceUrl, string ePropertyName, string propertyCategory, string value)
    {
      
string response = MakeReadRequest(instance, webServiceUrl, ("SetServerProperty"), new ("propertyName", (object)(ePropertyName)), new ("category", (object)(propertyCategory)), new ("value", (object)(value)));
return response;
    }

    public static string ArchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate)
    {
      
// All seven arguments are boxed and forwarded unchanged, including the simulate flag. The response
// is returned without any interpretation.
string response = MakeReadRequest(instance, webServiceUrl, ("ArchiveLicenses"), new ("eActivationKeys", (object)(eActivationKeys)), new ("revoked", (object)(revoked)), new ("expiredTrials", (object)(expiredTrials)), new ("expiredDays", (object)(expiredDays)), new ("from", (object)(from)), new ("to", (object)(to)), new ("simulate", (object)(simulate)));
string result = response;
return result;
    }

    public static string UnarchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys)
    {
      
string response = MakeReadRequest(instance, webServiceUrl, ("UnarchiveLicenses"), new ("eActivationKeys", (object)(eActivationKeys)));
string result = response;
return result;
    }

    public static string GetGenericEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] genericEmailProviders)
    {
      
string response = MakeReadRequest(instance, webServiceUrl, ("GetGenericEmailProviders"));
// The caller's array is replaced only when parsing succeeds. A parsed collection of zero items
// yields an empty array, while a failed parse leaves the caller's array untouched.
if (ParseStringCollectionResponse(response,"string",out StringCollection providers,out response))
{
genericEmailProviders = new string[providers.Count];
providers.CopyTo(genericEmailProviders, 0);
}
return response;
    }
    
    public static string GetBannedEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] bannedEmailProviders)
    {
      
string response = MakeReadRequest(instance, webServiceUrl, ("GetBannedEmailProviders"));
// Same pattern as GetGenericEmailProviders, but it fills the banned-provider array instead.
if (ParseStringCollectionResponse(response,"string",out StringCollection providers,out response))
{
bannedEmailProviders = new string[providers.Count];
providers.CopyTo(bannedEmailProviders, 0);
}
return response;
    }
    
    public static string GetNonInstalledOrdersCountEx(this QlmLicense instance, string webServiceUrl, string eFilter, ref int nonInstalledOrdersCount)
    {
      
string response = MakeReadRequest(instance, webServiceUrl, ("GetNonInstalledOrdersCountEx"), new ("filter", (object)(eFilter)));
string result = response;
// The count is taken from GetNonInstalledOrdersCountExResult/string. It stays unchanged if the XML
// does not parse, the element is missing or the text is not an Int32: "12" sets 12, while "12a"
// changes nothing. The raw response is returned in every case.
XElement root = ParseXmlResponse(response);
if (root!=null)
{
XElement countElement = SelectSingle(root, "GetNonInstalledOrdersCountExResult", "string");
if (countElement!=null)
{
if (Int32.TryParse(countElement.Value, out int count))
{
nonInstalledOrdersCount = count;
}
}
}
return result;
    }

    public static string GetNonInstalledOrdersCount(this QlmLicense instance, string webServiceUrl, int licenseModel, DateTime minDate, DateTime maxDate, ref int nonInstalledOrdersCount)
    {
      
string response = MakeReadRequest(instance, webServiceUrl, ("GetNonInstalledOrdersCount"), new ("licenseModel", (object)(licenseModel)), new ("minDate", (object)(minDate)), new ("maxDate", (object)(maxDate)));
string result = response;
// Uses the same lookup as the Ex variant, under GetNonInstalledOrdersCountResult, and takes
// license model and date range arguments instead of a filter.
XElement root = ParseXmlResponse(response);
if (root!=null)
{
XElement countElement = SelectSingle(root, "GetNonInstalledOrdersCountResult", "string");
if (countElement!=null)
{
if (Int32.TryParse(countElement.Value, out int count))
{
nonInstalledOrdersCount = count;
}
}
}
return result;
    }

    public static string CheckOutForOfflineUsage(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, DateTime offlineExpiryDate)
    {
      
// The computerID argument is sent under the parameter name "computerKey".
string response = MakeReadRequest(instance, webServiceUrl, ("CheckOutForOfflineUsage"), new ("activationKey", (object)(eActivationKey)), new ("computerKey", (object)(computerID)), new ("offlineExpiryDate", (object)(offlineExpiryDate)));
string result = response;
return result;
    }

    public static string LogIn(this QlmLicense instance, string webServiceUrl, string userName, string ePassword)
    {
      
string response = MakeReadRequest(instance, webServiceUrl, ("LogIn"), new ("userName", (object)(userName)), new ("password", (object)(ePassword)));
return response;
    }

    public static string MobileAppLogin(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, bool forceLogin, ref string sessionToken)
    {
      
string response = MakeReadRequest(instance, webServiceUrl, ("MobileAppLogin"), new ("userName", (object)(userName)), new ("password", (object)(ePassword)), new ("deviceId", (object)(deviceId)), new ("deviceName", (object)(deviceName)), new ("forceLogin", (object)(forceLogin)));
string result = response;
XElement root = ParseXmlResponse(response);
if (root!=null)
{
// The token is read from the nested path MobileAppLoginResult/dsAppLogin/dtAppLogin/SessionToken.
// If any level is absent, sessionToken keeps the caller's value.
XElement tokenElement = SelectSingle(root, "MobileAppLoginResult", "dsAppLogin", "dtAppLogin", "SessionToken");
if (tokenElement!=null)
{
sessionToken = tokenElement.Value;
}
}
return result;
    }
    
    public static string MobileAppVerifySessionEx(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, ref string sessionToken)
    {
      
string response = MakeReadRequest(instance, webServiceUrl, ("MobileAppVerifySessionEx"), new ("userName", (object)(userName)), new ("password", (object)(ePassword)), new ("deviceId", (object)(deviceId)), new ("deviceName", (object)(deviceName)));
string result = response;
XElement root = ParseXmlResponse(response);
if (root!=null)
{
// Same token extraction as MobileAppLogin, but it reads the
// dsMobileAppVerifySession/dtMobileAppVerifySession path.
XElement tokenElement = SelectSingle(root, "MobileAppVerifySessionExResult", "dsMobileAppVerifySession", "dtMobileAppVerifySession", "SessionToken");
if (tokenElement!=null)
{
sessionToken = tokenElement.Value;
}
}
return result;
    }
    
    public static string MobileAppLogout(this QlmLicense instance, string webServiceUrl, string eUserName, string deviceId, string sessionToken)
    {
      
string response = MakeReadRequest(instance, webServiceUrl, ("MobileAppLogout"), new ("userName", (object)(eUserName)), new ("deviceId", (object)(deviceId)), new ("sessionToken", (object)(sessionToken)));
string result = response;
return result;
    }
    
    internal static string ExecuteSql(QlmLicense instance, string webServiceUrl, string eSql, ref string dataSet)
    {
      
// Parameter keys are compared case-insensitively, so "esql" and "eSql" name the same entry.
var parameters = new Dictionary<string,Object>(StringComparer.OrdinalIgnoreCase) { {"eSql", eSql } };
// Blocks the calling thread until the async request completes, with no way to cancel it.
string response = WebServiceTransport.MakeAsyncWebRequest(instance, webServiceUrl, "ExecuteSql", parameters, System.Threading.CancellationToken.None).GetAwaiter().GetResult();
// An empty or null response skips parsing and is returned as it is. In that case dataSet keeps
// whatever the caller passed in.
if (!String.IsNullOrEmpty(response))
{
ParseDataSetResponse(response,ref dataSet,out response);
}
return response;
    }

    internal static string ReadTable(QlmLicense instance, string webServiceUrl, string table, ref string dataSet)
    {
      
var methodName = String.Empty;
// Maps a table name to an operation, and several names share one operation: "AssemblyMetaData" and
// two other keys all call ReadAssemblyMetaData. A table matching no case leaves methodName empty,
// and that empty name is still sent to the transport.
switch (table)
{
case "LicenseProperties":
methodName = ("ReadLicensePropertyDefs");
break;
case "qryLicenseEvent":
methodName = ("ReadLicenseEvent");
break;
case "asm error":
methodName = ("ReadAssemblyMetaData");
break;
case "Countries":
methodName = ("ReadCountries");
break;
case "REAYDwySIKScI/bIoYcj4w==":
methodName = ("ReadAssemblyMetaData");
break;
case "TeaLAg5DCqlTEYSO25Vlw==":
methodName = ("ReadLicenseEvents");
break;
case "IsSignedAssembly":
methodName = ("ReadIsSignedAssembly");
break;
case "qryLicenseEvents":
methodName = ("ReadLicenseEvents");
break;
case "Assemblies":
methodName = ("ReadAssemblies");
break;
case "LicenseSettings":
methodName = ("ReadLicenseSettings");
break;
case "AssemblyMetaData":
methodName = ("ReadAssemblyMetaData");
break;
case "LicenseSettingsUpdates":
methodName = ("ReadLicenseSettingsUpdates");
break;
case "LicenseMessagesEx":
methodName = ("ReadLicenseMessagesEx");
break;
case "Companies":
methodName = ("ReadCompanies");
break;
case "LicenseSupportEvents":
methodName = ("ReadLicenseSupportEvents");
break;
case "TranslationUrl":
methodName = ("ReadTranslationUrl");
break;
}
// The read operations take no arguments, so the dictionary stays empty.
var parameters = new Dictionary<string,Object>(StringComparer.OrdinalIgnoreCase);
string response = WebServiceTransport.MakeAsyncWebRequest(instance, webServiceUrl, methodName, parameters, System.Threading.CancellationToken.None).GetAwaiter().GetResult();
if (!String.IsNullOrEmpty(response))
{
ParseDataSetResponse(response,ref dataSet,out response);
}
return response;
    }
    
    private static string MakeWebSoapRequestPost(string soapResponse)
    {
      
var result = String.Empty;
try
{
if (String.IsNullOrEmpty(soapResponse))
{
return result;
}
// With XmlResolver set to null, external references in the document are not resolved while
// loading.
var document = new System.Xml.XmlDocument() { XmlResolver = null };
document.LoadXml(soapResponse);
// Envelope and Body are matched by local name, so no namespace manager is needed; any
// exception ends in an empty result.
System.Xml.XmlNode node = document.SelectSingleNode("/*[local-name()='Envelope']/*[local-name()='Body']/*[1]/*[1]");
if (node!=null)
{
// Prefers the node's markup and falls back to its text when the markup is empty. For example, a
// node holding only an empty CDATA section gives an empty string either way.
result = node.InnerXml;
if (String.IsNullOrEmpty(result))
{
result = node.InnerText;
}
}
}
catch
{
}
return result;
    }

    internal static string ManageEmailProvider(QlmLicense instance, string webServiceUrl, string eActivationKey)
    {
      
// The value passed as eActivationKey is sent under the parameter name "email".
var parameters = new Dictionary<string,Object>(StringComparer.OrdinalIgnoreCase) { {"email", eActivationKey } };
string response = WebServiceTransport.MakeAsyncWebRequest(instance, webServiceUrl, "ManageEmailProvider", parameters, System.Threading.CancellationToken.None).GetAwaiter().GetResult();
return response;
    }
    
    internal static string UpdateLicenseSettingsTable(QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, bool enable)
    {
      
// The enable flag is boxed with the field name and value. The call blocks until the response
// arrives and returns it unparsed.
var parameters = new Dictionary<string,Object>(StringComparer.OrdinalIgnoreCase) { {"fieldName", fieldName }, {"eFieldValue", eFieldValue }, {"enable", enable } };
string response = WebServiceTransport.MakeAsyncWebRequest(instance, webServiceUrl, "UpdateLicenseSettingsTable", parameters, System.Threading.CancellationToken.None).GetAwaiter().GetResult();
return response;
    }
  } // class QlmLicenseWebServiceExtensions

} // namespace QlmLicenseLib
