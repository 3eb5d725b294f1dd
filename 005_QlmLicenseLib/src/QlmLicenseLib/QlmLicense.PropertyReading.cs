/*
 * Reads typed values from XML nodes with fallback defaults, and calls the license web service to
 * read or set a floating license location and to fetch server properties. Each service method
 * first runs CheckThreadApartmentState and SetWebServiceUrl, then encrypts its key input with
 * wsUtils and encryptionEncoding. It then takes either a SOAP 1.2 path or a generated client from
 * CreateQlmService, depending on GetIsSoap12Enabled. Caught failures become XML response text
 * rather than exceptions, so callers read the outcome from out or return values.
 */
using System;
using System.Data;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    /// Returns the inner text of the first node matching name (used directly as the XPath, relative
    /// to node), or defaultValue when nothing matches or the query throws, for example on a
    /// malformed expression.
    /// </summary>
    private string ReadNodeString(XmlNamespaceManager nsmgr, XmlNode node, string name, string defaultValue)
    {
        try
        {
            var valueNode = node.SelectSingleNode("" + name, nsmgr);
            if (valueNode != null)
            {
                return valueNode.InnerText;
            }
        }
        catch
        {
        }

        return defaultValue;
    }

    /// <summary>
    /// The same lookup as ReadNodeString, but the text must parse as a bool.
    /// </summary>
    private bool ReadNodeBool(XmlNamespaceManager nsmgr, XmlNode node, string name, bool defaultValue)
    {
        try
        {
            var valueNode = node.SelectSingleNode("" + name, nsmgr);
            if (valueNode != null)
            {
                // bool.Parse accepts "True" or "false" in any case, with surrounding whitespace;
                // text such as "1" or "yes" throws and falls through to defaultValue.
                return bool.Parse(valueNode.InnerText);
            }
        }
        catch
        {
        }

        return defaultValue;
    }

    /// <summary>
    /// The same lookup as ReadNodeString, but the text must parse as an int.
    /// </summary>
    private int ReadNodeInt(XmlNamespaceManager nsmgr, XmlNode node, string name, int defaultValue)
    {
        try
        {
            var valueNode = node.SelectSingleNode("" + name, nsmgr);
            if (valueNode != null)
            {
                // Text that is not an integer, such as "12a", or that overflows Int32 throws here,
                // and the method returns defaultValue.
                return int.Parse(valueNode.InnerText);
            }
        }
        catch
        {
        }

        return defaultValue;
    }

    /// <summary>
    /// Returns true and fills location only when IsResponceWSError accepts the service result;
    /// otherwise location stays empty and message may describe the failure.
    /// </summary>
    public bool GetFloatingLicenseLocation(string webServiceUrl, string activationKey, out string location,
        out string message)
    {
        var ret = false;
        location = String.Empty;
        message = String.Empty;

        CheckThreadApartmentState();
        SetWebServiceUrl(webServiceUrl);

        var result = string.Empty;

        try
        {
            // Strips every whitespace run, so "AB CD\n" becomes "ABCD", then applies Unicode
            // normalization form C, so the key encrypts identically however it was typed.
            activationKey = Regex.Replace(activationKey, @"\s+", "");
            activationKey = activationKey.Normalize();

            var activationKeyEncrypted = wsUtils.EncryptString(activationKey, wsUtils.GetPassPhrase(), encryptionEncoding);

            // Both branches leave the raw service result in result for the shared check below; the
            // SOAP 1.2 helper may also set location through ref.
            var isSoap12 = GetIsSoap12Enabled(webServiceUrl);
            if (isSoap12)
            {
                result = GetFloatingLicenseLocationSoap12(ResolveServiceUrl(webServiceUrl), activationKeyEncrypted,
                    ref location);
            }
            else
            {
                var service = CreateQlmService(webServiceUrl, GetShowSoapExtension(), enableSoapExtension);

                var requestLicense = new QlmAspService.GetFloatingLicenseLocationRequest()
                {
                    soapExtension = QlmWebServiceUtils.soapExtension,
                    activationKey = activationKeyEncrypted,
                };

                var responseLicense = service.GetFloatingLicenseLocation(requestLicense);
                result = responseLicense.result;
            }
        }
        catch (System.Net.WebException wex)
        {
            result = WebExceptionToXml(wex);
        }

        try
        {
            ILicenseInfo reqCategoryInfo = QlmCategoryInfo.QueryCategoryInfo();
            // On success location is overwritten with the category info that the check filled in,
            // replacing any value set by the SOAP 1.2 helper.
            if (IsResponceWSError(result, ref reqCategoryInfo, ref message))
            {
                location = ReqCategoryInfoToString(reqCategoryInfo);
                ret = true;
            }
        }
        catch (Exception ex)
        {
            // Exceptions during parsing are reported through message, and ret stays false.
            message = Res.GetString("ExceptionError") + Utils.GetExceptionInfo(ex);
        }

        return ret;
    }

    /// <summary>
    /// Sends the encrypted key and the plain location; response receives the raw service result, or
    /// XML built from a WebException.
    /// </summary>
    public bool SetFloatingLicenseLocation(string webServiceUrl, string activationKey, string location,
        out string response)
    {
        var ret = false;
        response = string.Empty;
        string message;

        CheckThreadApartmentState();
        SetWebServiceUrl(webServiceUrl);

        try
        {
            activationKey = Regex.Replace(activationKey, @"\s+", "");
            activationKey = activationKey.Normalize();

            string activationKeyEncrypted = wsUtils.EncryptString(activationKey, wsUtils.GetPassPhrase(), encryptionEncoding);

            var isSoap12 = GetIsSoap12Enabled(webServiceUrl);
            if (isSoap12)
            {
                response = SetFloatingLicenseLocationSoap12(ResolveServiceUrl(webServiceUrl), activationKeyEncrypted,
                    location);
            }
            else
            {
                var service = CreateQlmService(webServiceUrl, GetShowSoapExtension(), enableSoapExtension);

                var requestLicense = new QlmAspService.SetFloatingLicenseLocationRequest
                {
                    soapExtension = QlmWebServiceUtils.soapExtension,
                    activationKey = activationKeyEncrypted,
                    location = location
                };

                var responseLicense = service.SetFloatingLicenseLocation(requestLicense);
                response = responseLicense.result;
            }
        }
        catch (System.Net.WebException wex)
        {
            response = WebExceptionToXml(wex);
        }

        // This check sits outside any try, so an exception thrown while parsing response reaches
        // the caller. The method's result is the check's return value.
        ILicenseInfo reqCategoryInfo = QlmCategoryInfo.QueryCategoryInfo();
        message = string.Empty;
        ret = IsResponceWSError(response, ref reqCategoryInfo, ref message);

        return ret;
    }

    public string GetServerProperty(string webServiceUrl, string property, out string response)
    {
        // Delegates with an empty category.
        var ret = GetServerProperty(webServiceUrl, string.Empty, property, out response);

        return ret;
    }

    /// <summary>
    /// Encrypts only the property name; category goes to the service as given. The value comes back
    /// as the return value, and the raw result text comes back in response.
    /// </summary>
    public string GetServerProperty(string webServiceUrl, string category, string property, out string response)
    {
        var ret = string.Empty;
        response = string.Empty;

        CheckThreadApartmentState();
        SetWebServiceUrl(webServiceUrl);

        try
        {
            var propEncrypted = wsUtils.EncryptString(property, wsUtils.GetPassPhrase(), encryptionEncoding);

            var isSoap12 = GetIsSoap12Enabled(webServiceUrl);
            if (isSoap12)
            {
                // The SOAP 1.2 helper sets ret by ref, so a value written before a failure is
                // still returned.
                response = GetServerPropertyExSoap12(ResolveServiceUrl(webServiceUrl), propEncrypted, category,
                    ref ret);
            }
            else
            {
                var service = CreateQlmService(webServiceUrl, GetShowSoapExtension(), enableSoapExtension);

                var request = new QlmAspService.GetServerPropertyExRequest()
                {
                    soapExtension = QlmWebServiceUtils.soapExtension,
                    property = propEncrypted,
                    category = category
                };

                var response2 = service.GetServerPropertyEx(request);
                response = response2.result;
                ret = response2.value;
            }
        }
        catch (System.Exception ex)
        {
            // Every exception type is caught here and turned into XML that includes the URL; ret
            // then remains empty unless already set.
            response = ex.ToXml(webServiceUrl);
        }

        return ret;
    }

    /// <summary>
    /// Takes the same steps as the four-argument GetServerProperty.
    /// </summary>
    public string GetServerPropertyEx(string webServiceUrl, string category, string property, out string response)
    {
        var ret = string.Empty;
        response = String.Empty;

        CheckThreadApartmentState();
        SetWebServiceUrl(webServiceUrl);

        try
        {
            var propEncrypted = wsUtils.EncryptString(property, wsUtils.GetPassPhrase(), encryptionEncoding);

            var isSoap12 = GetIsSoap12Enabled(webServiceUrl);
            if (isSoap12)
            {
                response = GetServerPropertyExSoap12(ResolveServiceUrl(webServiceUrl), propEncrypted, category,
                    ref ret);
            }
            else
            {
                var service = CreateQlmService(webServiceUrl, GetShowSoapExtension(), enableSoapExtension);

                var request = new QlmAspService.GetServerPropertyExRequest()
                {
                    soapExtension = QlmWebServiceUtils.soapExtension,
                    property = propEncrypted,
                    category = category
                };

                var response2 = service.GetServerPropertyEx(request);
                response = response2.result;
                ret = response2.value;
            }
        }
        catch (System.Exception ex)
        {
            response = ex.ToXml(webServiceUrl);
        }

        return ret;
    }

    /// <summary>
    /// Fills dataSet by ref with the server's property data set and response with the result text;
    /// both branches replace the caller's dataSet with what the service returns.
    /// </summary>
    public void GetServerProperties(string webServiceUrl, string filter, ref string dataSet, out string response)
    {
        response = String.Empty;

        CheckThreadApartmentState();
        SetWebServiceUrl(webServiceUrl);

        try
        {
            // The prefix from resources is added only to a non-empty filter; a null or empty
            // filter is passed to encryption unchanged.
            if (!string.IsNullOrEmpty(filter))
            {
                filter = Res.GetString("ServerPropertiesOnlyExt") + filter;
            }

            // The filter is encrypted with wsUtils.HardcodedSaltPassword, not GetPassPhrase as in
            // the other calls.
            var filterEncrypted = wsUtils.EncryptString(filter, wsUtils.HardcodedSaltPassword,
                encryptionEncoding);

            var isSoap12 = GetIsSoap12Enabled(webServiceUrl);
            if (isSoap12)
            {
                response = DownloadServerPropertiesSoap12(ResolveServiceUrl(webServiceUrl), filterEncrypted,
                    ref dataSet);
            }
            else
            {
                var service = CreateQlmService(webServiceUrl, GetShowSoapExtension(), enableSoapExtension);

                var request = new QlmAspService.DownloadServerPropertiesRequest()
                {
                    soapExtension = QlmWebServiceUtils.soapExtension,
                    Filter = filterEncrypted,
                    DataSet = dataSet
                };

                var response2 = service.DownloadServerProperties(request);
                response = response2.result;
                dataSet = response2.dataSet;
            }
        }
        catch (System.Exception ex)
        {
            // On any exception dataSet keeps whatever value it had, and response carries the error
            // as XML.
            response = ex.ToXml(webServiceUrl);
        }
    }
}
