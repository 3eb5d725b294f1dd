using System;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.ServiceProcess;
using System.Text;
using System.Net.Http;
using System.Drawing.Design;
using System.Net.Http.Headers;
using QlmLicenseLib.QlmWebService;
#if NET
using NetOffice;
using NetOffice.OutlookApi;
#endif

namespace QlmLicenseLib
{
    #region QlmLicense control Implementaion
    //-------------------------------------------------------------------------------------------------
    //
    // QlmLicense control Implementaion
    //
    //-------------------------------------------------------------------------------------------------
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Update 3.6, enhanced licensing features
        public bool DownloadLicenseFileFromServer(string webServiceUrl, string ak, string computerID, out string errorMessage)
        {
            bool bRes = false;
            errorMessage = string.Empty;
            string req;
            if (GetLicenseRequestXml(webServiceUrl, ak, "", computerID, out req))
            {
                EStoreKeysTo prev = StoreKeysTo;
                QlmEncryptionAlgorigthm prevEncryptionAlg = encryptionAlgorithm;
                try
                {
                    if (string.IsNullOrEmpty(LicenseFile))
                    {
                        bool storeFlag = false, saveFlag = false;
                        bRes = WriteFileContents(req, StringTable.Lookup(180015), 0, ref storeFlag, ref saveFlag, ref errorMessage);
                    }
                    else
                    {
                        string licenseFile = GetLicenseFilePath(LicenseFile, true);
                        try
                        {
                            File.WriteAllText(licenseFile, req, new UTF8Encoding(false));
                            bRes = true;
                        }
                        catch (Exception ex)
                        {
                            errorMessage = "Error saving Qlm license keystring (" + licenseFile + ")! (" + ex.Message + ")";
                        }
                    }
                }
                catch { }
            }
            return bRes;
        }

        public bool DownloadProductPropertiesFromServer(string webServiceUrl, string ak, out string errorMessage)
        {
            bool bRes = false;

            errorMessage = "";
            string response;
            ILicenseInfo lic = new LicenseInfo();
            string output = string.Empty;
            string keyString = GetProductRequestXml(webServiceUrl, ak, out response);
            if (LicenseResponseParser.Parse(this, response, ref lic, ref output))
            {
                try
                {
                    if (string.IsNullOrEmpty(ProductPropertiesFile))
                    {
                        bool storeFlag = false, saveFlag = false;
                        bRes = WriteFileContents(keyString, StringTable.Lookup(179885), 0, ref storeFlag, ref saveFlag, ref errorMessage);
                    }
                    else
                    {
                        string licenseFile = GetLicenseFilePath(ProductPropertiesFile, true);
                        try
                        {
                            File.WriteAllText(licenseFile, keyString, new UTF8Encoding(false));
                            bRes = true;
                        }
                        catch (Exception ex)
                        {
                            errorMessage = "Error saving QLM product name and version keystring(" + licenseFile + ")! (" + ex.Message + ")";
                        }
                    }
                }
                catch { }
            }
            return bRes;
        }
        #endregion

        #region Restore support
        internal static string EscapeXmlText(string str)
        {
            StringBuilder sb = new StringBuilder();
            char ch;
            bool IsValidXmlChar;
            try
            {
                if (str == null || str == string.Empty) return string.Empty;
                for (int i = 0; i < str.Length; i++)
                {
                    IsValidXmlChar = false;
                    ch = str[i];
                    if (ch == '&')
                    {
                        continue;
                    }
                    // UTF-16, X20 is space char
                    if (ch == 0x9 || ch == 0xA || ch == 0xD ||
                        (ch >= 0x20 && ch <= 0xD7FF) ||
                       (ch >= 0xE000 && ch <= 0xFFFD) ||
                       (ch >= 0x10000 && ch <= 0x10FFFF))
                        IsValidXmlChar = true;
                    if (IsValidXmlChar)
                    {
                        sb.Append(ch);
                    }
                }
            }
            catch { }
            return sb.ToString();
        }

        private string ResolveStoredValue(string value)
        {
            return Holder428.Resolve(value);
        }
        #endregion

        public void DownloadOrganizations(string webServiceUrl, ref DateTime lastUpdate, ref string dataSet, out string response)
        {
            QlmService service;
            QlmAspService.DownloadOrganizationsResponse resp;
            QlmAspService.DownloadOrganizationsRequest request;
            response = string.Empty;
            string eDataSet = string.Empty;
            try
            {
                string eContext = wsUtils.GetApplicationContext(encryptionEncoding);
                enableSoapExtension = ConfigUtils.webRefEnableSoapLogging;
                if (ClientOnGotUrl(webServiceUrl))
                {
                    this._url = StripExtraInformationOnUrl(webServiceUrl);
                    service = GetQlmWebService(GetUrlFromWebConfig(this._url));
                    request = new QlmAspService.DownloadOrganizationsRequest(QlmWebServiceUtils.soapExtension, eContext, lastUpdate, eDataSet);
                    resp = service.DownloadOrganizations(request);
                    response = resp.result;
                    lastUpdate = resp.lastUpdate;
                    eDataSet = resp.eDataSet;
                }
            }
            catch (System.Net.WebException ex1)
            {
                response = GetWebExceptionErrorDescription(wsUtils.GetProductInfo(encryptionEncoding), ex1, webServiceUrl);
            }
            catch (Exception e)
            {
                response = GetGeneralException(wsUtils.GetProductInfo(encryptionEncoding), e, webServiceUrl);
            }
            string fixedDataSet = string.Empty;
            wsUtils.VerifyValidXmlDataSet(wsUtils.GetApplicationCode(encryptionEncoding), eDataSet, encryptionEncoding, ref dataSet, ref fixedDataSet);
        }

        public void GetOrganizations(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            QlmService service;
            QlmAspService.GetOrganizationsResponse resp;
            QlmAspService.GetOrganizationsRequest request;
            response = string.Empty;
            string eDataSet = string.Empty;
            enableSoapExtension = ConfigUtils.webRefEnableSoapLogging;
            try
            {
                string content = wsUtils.EncryptString(filter, wsUtils.GetApplicationCode(encryptionEncoding), encryptionEncoding);
                if (ClientOnGotUrl(webServiceUrl))
                {
                    this._url = StripExtraInformationOnUrl(webServiceUrl);
                    service = GetQlmWebService(GetUrlFromWebConfig(this._url));
                    request = new QlmAspService.GetOrganizationsRequest(QlmWebServiceUtils.soapExtension, content, dataSet);
                    resp = service.GetOrganizations(request);
                    eDataSet = resp.eDataSet;
                    response = resp.result;

                }
            }
            catch (System.Net.WebException ex1)
            {
                response = GetWebExceptionErrorDescription(wsUtils.GetProductInfo(encryptionEncoding), ex1, webServiceUrl);
            }
            string fixedDataSet = string.Empty;
            wsUtils.VerifyValidXmlDataSet(wsUtils.GetApplicationCode(encryptionEncoding), eDataSet, encryptionEncoding, ref dataSet, ref fixedDataSet);
        }

        public bool UpdateCustomersOrganizationByDomain(string webServiceUrl, string organization, out string output)
        {
            bool bRes = false;
            output = string.Empty;
            try
            {
                string content = wsUtils.EncryptString(organization, wsUtils.GetApplicationCode(encryptionEncoding), encryptionEncoding);
                string response = string.Empty;
                enableSoapExtension = ConfigUtils.webRefEnableSoapLogging;
                if (ClientOnGotUrl(webServiceUrl))
                {
                    this._url = StripExtraInformationOnUrl(webServiceUrl);
                    QlmService service = GetQlmWebService(GetUrlFromWebConfig(this._url));
                    response = service.UpdateCustomersOrganizationByDomain(QlmWebServiceUtils.soapExtension, content).result;
                }
                ILicenseInfo lic = new LicenseInfo();
                bRes = LicenseResponseParser.Parse(this, response, ref lic, ref output);

            }
            catch (System.Net.WebException ex1)
            {
                output = GetWebExceptionErrorDescription(wsUtils.GetProductInfo(encryptionEncoding), ex1, webServiceUrl);
            }
            return bRes;
        }

        public bool UpdateCustomerOrganization(string webServiceUrl, string organization, string customerEmail, out string output)
        {
            bool bRes = false;
            output = string.Empty;
            try
            {
                string content = wsUtils.EncryptString(organization, wsUtils.GetApplicationCode(encryptionEncoding), encryptionEncoding);
                string response = string.Empty;
                enableSoapExtension = ConfigUtils.webRefEnableSoapLogging;
                if (ClientOnGotUrl(webServiceUrl))
                {
                    _url = StripExtraInformationOnUrl(webServiceUrl);
                    QlmService service = GetQlmWebService(GetUrlFromWebConfig(_url));
                    response = service.UpdateCustomerOrganization(QlmWebServiceUtils.soapExtension, content, customerEmail).result;
                }
                ILicenseInfo lic = new LicenseInfo();
                bRes = LicenseResponseParser.Parse(this, response, ref lic, ref output);
            }
            catch (System.Net.WebException ex1)
            {
                output = GetWebExceptionErrorDescription(wsUtils.GetProductInfo(encryptionEncoding), ex1, webServiceUrl);
            }
            return bRes;
        }

        public bool UpdateOrganizationContacts(string webServiceUrl, string organization, int primaryContactID, int secondaryContactID, out string output)
        {
            bool bRes = false;
            output = string.Empty;
            try
            {
                string content = wsUtils.EncryptString(organization, wsUtils.GetApplicationCode(encryptionEncoding), encryptionEncoding);
                string response = string.Empty;
                enableSoapExtension = ConfigUtils.webRefEnableSoapLogging;
                if (ClientOnGotUrl(webServiceUrl))
                {
                    this._url = StripExtraInformationOnUrl(webServiceUrl);
                    QlmService service = GetQlmWebService(GetUrlFromWebConfig(this._url));
                    response = service.UpdateOrganizationContacts(QlmWebServiceUtils.soapExtension, content, primaryContactID, secondaryContactID).result;
                }
                ILicenseInfo lic = new LicenseInfo();
                bRes = LicenseResponseParser.Parse(this, response, ref lic, ref output);
            }
            catch (System.Net.WebException ex1)
            {
                output = GetWebExceptionErrorDescription(wsUtils.GetProductInfo(encryptionEncoding), ex1, webServiceUrl);
            }
            return bRes;
        }
    }
    #endregion
}
