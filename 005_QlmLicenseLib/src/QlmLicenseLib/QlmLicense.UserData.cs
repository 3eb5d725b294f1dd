/*
 * Calls a license web service to store and read per-license user data and product properties, and
 * to look up the latest product version. Each public method starts a session, records the service
 * URL, encrypts the key or filter, and then picks a transport: URLs ending in asmx go through the
 * matching SoapService helper with a simplified URL, and other URLs go through a client built by
 * CreateQlmServiceInstance. A WebException is turned into a response string by
 * ReturnWebExceptionResponse instead of being thrown. The bool methods report success through
 * ParseResponse, while the string methods return the fetched value and pass the raw response back
 * through an out parameter.
 */
using System;
using System.Management;
using System.Net;
using System.Security.Cryptography;
using System.Security.Principal;
using Microsoft.Win32;
using QlmAspService;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    /// Stores user data against an activation key. Returns true only when ParseResponse accepts the
    /// service response; otherwise errorMessage holds the parsed message.
    /// </summary>
    public bool SetUserData(string webServiceUrl, string activationKey, string userData, out string errorMessage)
    {
        var response = "";
        ILicenseInfo licenseInfo = new LicenseInfo();
        errorMessage = string.Empty;
        // StartSession and SetWebServiceUrl run before the try block, so a WebException they raise
        // is not caught here.
        StartSession();
        SetWebServiceUrl(webServiceUrl);

        try
        {
            // The key is encrypted before the transport is chosen, so both branches send the same
            // encrypted value, while userData goes out as given.
            var activationKeyEncrypted = wsUtils.Encrypt(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);

            if (WebServiceUrlEndsWithAsmx(webServiceUrl))
            {
                response = SetUserDataSoapService(WebServiceUrlToSimpleUrl(webServiceUrl), activationKeyEncrypted, userData);
            }
            else
            {
                // The client is built from SoapService() and the enableSoapExtension flag, and
                // every call on it passes QlmWebServiceUtils.soapExtension as its first argument.
                var webSvc = CreateQlmServiceInstance(webServiceUrl, SoapService(), enableSoapExtension);
                response = webSvc.SetUserData(QlmWebServiceUtils.soapExtension, activationKeyEncrypted, userData).response;
            }
        }
        catch (WebException ex)
        {
            // Turning the failure into a response string lets ParseResponse below fill
            // errorMessage instead of the exception escaping to the caller.
            response = ReturnWebExceptionResponse(WebServiceStrings(), ex, webServiceUrl);
        }

        // The parsed licenseInfo is discarded; only the pass or fail result and the message are
        // used.
        if (ParseResponse(response, out licenseInfo, out errorMessage))
            return true;

        return false;
    }

    /// <summary>
    /// Works like SetUserData but also sends computerID, unencrypted, so the data lands in that
    /// computer's activation log entry.
    /// </summary>
    public bool SetUserDataInActivationLog(string webServiceUrl, string activationKey, string computerID, string userData, out string errorMessage)
    {
        var response = "";
        ILicenseInfo licenseInfo = new LicenseInfo();
        errorMessage = string.Empty;
        StartSession();
        SetWebServiceUrl(webServiceUrl);

        try
        {
            var activationKeyEncrypted = wsUtils.Encrypt(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);

            if (WebServiceUrlEndsWithAsmx(webServiceUrl))
            {
                response = SetUserDataInActivationLogSoapService(WebServiceUrlToSimpleUrl(webServiceUrl), activationKeyEncrypted, computerID, userData);
            }
            else
            {
                var webSvc = CreateQlmServiceInstance(webServiceUrl, SoapService(), enableSoapExtension);
                response = webSvc.SetUserDataInActivationLog(QlmWebServiceUtils.soapExtension, activationKeyEncrypted, computerID, userData).response;
            }
        }
        catch (WebException ex)
        {
            response = ReturnWebExceptionResponse(WebServiceStrings(), ex, webServiceUrl);
        }

        if (ParseResponse(response, out licenseInfo, out errorMessage))
            return true;

        return false;
    }

    /// <summary>
    /// Returns the UserData column of the first row of the first table in the dataset XML sent back
    /// by the service, or an empty string when there is no such row or column. The raw result
    /// string comes back through response.
    /// </summary>
    public string GetUserDataFromActivationLog(string webServiceUrl, string activationKey, string computerID, out string response)
    {
        string userData = string.Empty;
        string strResponse = string.Empty;
        response = string.Empty;
        StartSession();
        SetWebServiceUrl(webServiceUrl);

        // Hyphens are stripped first and the ends are trimmed afterwards, so "ABC-DEF " becomes
        // "ABCDEF".
        activationKey = activationKey.Replace("-", "");
        activationKey = activationKey.Trim();

        try
        {
            // Unlike the other methods, the key and computerID are combined through a resource
            // format string, and that whole string is encrypted.
            var computerIDCrypt = string.Format(StringResourceLookup.Get(86493), activationKey, computerID);
            var activationKeyEncrypted = wsUtils.Encrypt(computerIDCrypt, wsUtils.GetEncryptionKey(), encryptionEncoding);

            if (WebServiceUrlEndsWithAsmx(webServiceUrl))
            {
                response = GetUserDataFromActivationLogSoapService(WebServiceUrlToSimpleUrl(webServiceUrl), activationKeyEncrypted, out strResponse);
            }
            else
            {
                var webSvc = CreateQlmServiceInstance(webServiceUrl, SoapService(), enableSoapExtension);
                // strResponse is still empty when it is passed in the request; result.dataSet then
                // replaces it.
                var request = new GetUserDataFromActivationLogRequest(activationKeyEncrypted, strResponse);
                var result = webSvc.GetUserDataFromActivationLog(request);
                strResponse = result.dataSet;
                response = result.result;
            }
        }
        catch (WebException ex)
        {
            // On a WebException strResponse stays empty, so the dataset conversion below gets an
            // empty string and the method returns empty user data.
            response = ReturnWebExceptionResponse(WebServiceStrings(), ex, webServiceUrl);
        }

        var dataSet = strResponse.XmlStringToDataSet();

        if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
        {
            var dataRow = dataSet.Tables[0].Rows[0];

            if (dataRow != null)
            {
                try
                {
                    // The DataRow indexer throws when no UserData column exists; the catch leaves
                    // userData empty in that case.
                    userData = dataRow["UserData"].ToString();
                }
                catch
                {
                    //do nothing
                }
            }
        }
        return userData;
    }

    /// <summary>
    /// Returns the product properties for an activation key, with the service's result string in
    /// response. ParseResponse is not called, so the caller must inspect response to tell a failure
    /// from an empty result.
    /// </summary>
    public string GetProductProperties(string webServiceUrl, string activationKey, out string response)
    {
        var productProperties = string.Empty;
        response = string.Empty;
        StartSession();
        SetWebServiceUrl(webServiceUrl);

        // Only spaces are removed here, not hyphens as in GetUserDataFromActivationLog. For
        // example, "ABC DEF" becomes "ABCDEF".
        activationKey = activationKey.Replace(" ", "");
        activationKey = activationKey.Trim();

        try
        {
            var encrypted = wsUtils.Encrypt(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);

            if (WebServiceUrlEndsWithAsmx(webServiceUrl))
            {
                response = GetProductPropertiesSoapService(WebServiceUrlToSimpleUrl(webServiceUrl), encrypted, out productProperties);
            }
            else
            {
                var webSvc = CreateQlmServiceInstance(webServiceUrl, SoapService(), enableSoapExtension);
                var request = new GetProductPropertiesRequest(QlmWebServiceUtils.soapExtension, encrypted);
                var requestResult = webSvc.GetProductProperties(request);
                (productProperties, response) = (requestResult.productProperties, requestResult.response);
            }
        }
        catch (WebException ex)
        {
            // productProperties keeps whatever it held before the failure, and response carries
            // the error text.
            response = ReturnWebExceptionResponse(WebServiceStrings(), ex, webServiceUrl);
        }

        return productProperties;
    }

    /// <summary>
    /// Unlike the other setters, the activation key is encrypted with a key fetched from the
    /// service. That key is requested with two resource strings and this computer's unique ID,
    /// while customProperties is sent in plain form.
    /// </summary>
    public bool SetProductProperties(string webServiceUrl, string activationKey, string customProperties, out string errorMessage)
    {
        var response = "";
        errorMessage = string.Empty;
        ILicenseInfo licenseInfo = new LicenseInfo();
        StartSession();
        SetWebServiceUrl(webServiceUrl);

        try
        {
            // The fetch sits inside the try block, so a WebException during the key request is
            // also converted into a response.
            var wf = FetchEncryptionKey(webServiceUrl, StringResourceLookup.Get(86286), StringResourceLookup.Get(86330), wsUtils.ComputerUniqueID());
            var activationKeyEncrypted = wsUtils.Encrypt(activationKey, wf, encryptionEncoding);

            if (WebServiceUrlEndsWithAsmx(webServiceUrl))
            {
                response = SetProductPropertiesSoapService(WebServiceUrlToSimpleUrl(webServiceUrl), activationKeyEncrypted, customProperties);
            }
            else
            {
                var webSvc = CreateQlmServiceInstance(webServiceUrl, SoapService(), enableSoapExtension);
                response = webSvc.SetProductProperties(QlmWebServiceUtils.soapExtension, activationKeyEncrypted, customProperties).response;
            }
        }
        catch (WebException ex)
        {
            response = ReturnWebExceptionResponse(WebServiceStrings(), ex, webServiceUrl);
        }

        if (ParseResponse(response, out licenseInfo, out errorMessage))
            return true;

        return false;
    }

    /// <summary>
    /// Asks the service to upgrade product properties for the given filter. The filter is encrypted
    /// with the computer's unique ID as the key, not with GetEncryptionKey().
    /// </summary>
    public bool UpgradeProductProperties(string webServiceUrl, string filter, out string errorMessage)
    {
        var response = "";
        ILicenseInfo licenseInfo = new LicenseInfo();
        errorMessage = string.Empty;
        StartSession();
        SetWebServiceUrl(webServiceUrl);

        try
        {
            var filterEncrypted = wsUtils.Encrypt(filter, wsUtils.ComputerUniqueID(), encryptionEncoding);

            if (WebServiceUrlEndsWithAsmx(webServiceUrl))
            {
                response = SetUpgradeProductPropertiesSoapService(WebServiceUrlToSimpleUrl(webServiceUrl), filterEncrypted);
            }
            else
            {
                var webSvc = CreateQlmServiceInstance(webServiceUrl, SoapService(), enableSoapExtension);
                response = webSvc.UpgradeProductProperties(QlmWebServiceUtils.soapExtension, filterEncrypted).response;
            }
        }
        catch (WebException ex)
        {
            response = ReturnWebExceptionResponse(WebServiceStrings(), ex, webServiceUrl);
        }

        if (ParseResponse(response, out licenseInfo, out errorMessage))
            return true;

        return false;
    }

    /// <summary>
    /// A value of -1 in productID, majorVersion or minorVersion selects this instance's ProductID,
    /// MajorVersion or MinorVersion. The version string is returned, and the download URL, notes
    /// and raw response go out through parameters.
    /// </summary>
    public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
    {
        var versionNumber = string.Empty;
        downloadUrl = string.Empty;
        notes = string.Empty;
        response = string.Empty;

        try
        {
            StartSession();
            SetWebServiceUrl(webServiceUrl);

            // For example, passing (-1, 2, -1) queries ProductID, major version 2 and
            // MinorVersion.
            if (productID == -1)
                productID = ProductID;

            if (majorVersion == -1)
                majorVersion = MajorVersion;

            if (minorVersion == -1)
                minorVersion = MinorVersion;

            try
            {
                if (WebServiceUrlEndsWithAsmx(webServiceUrl))
                {
                    response = GetLatestVersionSoapService(WebServiceUrlToSimpleUrl(webServiceUrl), productID, majorVersion, minorVersion, out versionNumber, out downloadUrl, out notes);
                }
                else
                {
                    var webSvc = CreateQlmServiceInstance(webServiceUrl, SoapService(), enableSoapExtension);
                    // This branch only sets response; the version, download URL and notes come
                    // from ParseResponse below.
                    response = webSvc.GetLatestVersion(QlmWebServiceUtils.soapExtension, productID, majorVersion, minorVersion).result;
                }
            }
            catch (WebException ex)
            {
                response = ReturnWebExceptionResponse(WebServiceStrings(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            var errorMessage = string.Empty;

            // When parsing fails, the out values set by the asmx branch are kept; the other branch
            // leaves them empty.
            if (ParseResponse(response, out licenseInfo, out errorMessage))
            {
                versionNumber = licenseInfo.Version;
                downloadUrl = licenseInfo.DownloadUrl;
                notes = licenseInfo.Notes;
            }
        }
        catch (Exception ex)
        {
            // This outer catch handles any exception, including those from StartSession. The
            // message goes into response, and versionNumber is returned as it stood.
            response = ex.Message;
        }

        return versionNumber;
    }
}
