using System;
using System.Text;
using System.Net;
using System.Xml.Serialization;
using System.Reflection;
using System.IO;

#if DOTNET_CORE
using QlmLicenseLib.Secure;
using QlmLicenseLib.QlmWebService;
#endif

namespace QlmLicenseLib
{
#pragma warning disable SYSLIB0011

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public bool IsOperationEnabled(string webServiceUrl, string operation)
        {
            string activationKey = string.Empty;
            string response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            ILicenseInfo result = new LicenseInfo();
            try
            {
                string encryptedOperation = wsUtils.EncodeRequestData(operation, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.IsOperationEnabled(this, GetWebServiceUrl(webServiceUrl), encryptedOperation);
                else
                {

                    response = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension).IsOperationEnabledAsync(QlmWebServiceUtils.soapExtension, encryptedOperation).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }

            if (ParseResults(response, ref result, ref activationKey))
            {
                return true;
            }

            return false;
        }

        public void DownloadProducts(string webServiceUrl, ref DateTime serverDate, ref string dataSet, out string response)
        {
            string edataSet = string.Empty;
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            serverDate = DateTime.MinValue;
            try
            {
                string request = wsUtils.EncodeRequestData(Resources.DownloadProductsRequestRequestType, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                    response = this.DownloadProducts(GetWebServiceUrl(webServiceUrl), request, ref serverDate, ref edataSet);
                else
                {

                    var w = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    var req = new QlmAspService.DownloadProductsRequest(QlmWebServiceUtils.soapExtension, request, serverDate, edataSet);

                    var download = w.DownloadProductsAsync(req).GetAwaiter().GetResult();

                    response = download.result;
                    serverDate = download.lastProductUpdate;
                    edataSet = download.eDataSet;
                }
            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }

            try
            {
                string activationKey = string.Empty;
                wsUtils.TryDecryptResponse(edataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref activationKey);
                if (string.IsNullOrEmpty(dataSet))
                {
                    dataSet = edataSet;
                }
            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }
        }

        public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, out string response)
        {
            return UploadProducts(webServiceUrl, productsXml, updatedUtcDate, true, out response);
        }

        public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, bool overwrite, out string response)
        {
            QlmService w = null;

            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                string request = wsUtils.EncodeRequestData(version, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                    response = this.UploadProductsEx2(GetWebServiceUrl(webServiceUrl), request, productsXml, updatedUtcDate, overwrite);
                else
                {

                    w = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    try
                    {
                        response = w.UploadProductsEx2Async(QlmWebServiceUtils.soapExtension, request, productsXml, updatedUtcDate, overwrite).GetAwaiter().GetResult().result;
                    }
                    catch (AggregateException aggregateException)
                    {
                        if (aggregateException.HResult == -2146233088)
                        {
                            response = w.UploadProductsExAsync(QlmWebServiceUtils.soapExtension, request, productsXml, updatedUtcDate).GetAwaiter().GetResult().result;
                        }
                    }
                }
            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }

            ILicenseInfo result = new LicenseInfo();
            string infoMessage = string.Empty;
            if (ParseResults(response, ref result, ref infoMessage))
            {
                return true;
            }

            return false;
        }

        public bool UpdateProductLatestVersionInformation(string webServiceUrl, string xmlVersionInformation, int productID,
            int majorVersion, int minorVersion, out string errorMessage)
        {
            var response = string.Empty;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            ILicenseInfo result = new LicenseInfo();

            try
            {
                string dataSet = wsUtils.EncodeRequestData(xmlVersionInformation, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                    response = this.UpdateProductLatestVersionInformation(GetWebServiceUrl(webServiceUrl), dataSet, productID, majorVersion, minorVersion);
                else
                {

                    response = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension).UpdateProductLatestVersionInformationAsync(QlmWebServiceUtils.soapExtension, dataSet,
                    productID, majorVersion, minorVersion).GetAwaiter().GetResult().result;
                }
            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }

            errorMessage = string.Empty;
            if (ParseResults(response, ref result, ref errorMessage))
            {
                return true;
            }

            return false;
        }

        public void DownloadAffiliates(string webServiceUrl, ref DateTime lastAffiliateUpdate, ref string dataSet, out string response)
        {
            string edataSet = string.Empty;
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                string request = wsUtils.EncodeRequestData(Resources.DownloadAffiliatesRequestType, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                    response = this.DownloadAffiliates(GetWebServiceUrl(webServiceUrl), request, ref lastAffiliateUpdate, ref edataSet);
                else
                {

                    var w = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    var req = new QlmAspService.DownloadAffiliatesRequest(QlmWebServiceUtils.soapExtension, request, lastAffiliateUpdate, edataSet);

                    var download = w.DownloadAffiliatesAsync(req).GetAwaiter().GetResult();

                    response = download.result;
                    lastAffiliateUpdate = download.lastAffiliateUpdate;
                    edataSet = download.eDataSet;
                }
            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }

            string activationKey = string.Empty;
            wsUtils.TryDecryptResponse(edataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref activationKey);
        }

        public void GetUserGroup(string webServiceUrl, string userGroup, ref string dataSet, out string response)
        {
            string edataSet = string.Empty;
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                string request = wsUtils.EncodeRequestData(userGroup, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                    response = this.GetUserGroup(GetWebServiceUrl(webServiceUrl), request, ref edataSet);
                else
                {
                    var w = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    var req = new QlmAspService.GetUserGroupRequest(QlmWebServiceUtils.soapExtension, request, edataSet);
                    var resp = w.GetUserGroupAsync(req).GetAwaiter().GetResult();
                    response = resp.result;
                    edataSet = resp.eDataSet;
                }
            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }

            string activationKey = string.Empty;
            wsUtils.TryDecryptResponse(edataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref activationKey);
        }

        public void DownloadComputerProperties(string webServiceUrl, string activationKey, ref string dataSet, out string response)
        {
            string edataSet = string.Empty;
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                string request = wsUtils.EncodeRequestData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                    response = this.DownloadComputerProperties(GetWebServiceUrl(webServiceUrl), request, ref edataSet);
                else
                {

                    var w = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    var req = new QlmAspService.DownloadComputerPropertiesRequest(QlmWebServiceUtils.soapExtension, request, edataSet);

                    try
                    {
                        var result = w.DownloadComputerPropertiesAsync(req).GetAwaiter().GetResult();

                        response = result.result;
                        edataSet = result.eDataSet;
                    }
                    catch (AggregateException aggregateException)
                    {
                        if (aggregateException.HResult == -2146233088)
                        {
                            response = BuildErrorDetails("", aggregateException);
                        }
                        else
                        {
                            throw aggregateException;
                        }
                    }
                }
            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }

            string infoMessage = string.Empty;
            wsUtils.TryDecryptResponse(edataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref infoMessage);
        }

        private string ResolveAndCreatePath(string path, bool createFolder)
        {
            string filePath = Path.GetFileName(path);
            string folder = Path.GetDirectoryName(filePath);

            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                filePath = Path.Combine(folder, filePath);
            }

            if (createFolder && !Directory.Exists(folder))
            {
                try
                {
                    Directory.CreateDirectory(folder);
                }
                catch (Exception exc)
                {
                    var msg = string.Format(Resources.CreatingFolderMsg, folder, GetInfo(exc));
                    LogEvent(1, 730, Resources.ProgramTitle, msg);
                }
            }

            return filePath;
        }

        public bool DownloadLicenseFileFromServer(string webServiceUrl, string ak, string computerID, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;

            string licenseFile;

            if (GetLicenseFile(webServiceUrl, ak, "", computerID, out licenseFile))
            {
                try
                {
                    if (string.IsNullOrEmpty(this.LicenseFilePath))
                    {
                        success = StoreCookie(licenseFile, Licensing.LicenseKeyCookieName, 0, out _, out _, out errorMessage);
                    }
                    else
                    {
                        string filePath = ResolveAndCreatePath(this.LicenseFilePath, true);
                        try
                        {
                            File.WriteAllText(filePath, licenseFile, new UTF8Encoding(false));
                            success = true;
                        }
                        catch (Exception exc)
                        {
                            errorMessage = string.Format(Resources.SavingLicenseFileExceptionMsg, filePath, GetInfo(exc));
                        }
                    }
                }
                catch { /*Eat the error*/}
            }

            return success;
        }

        public bool DownloadProductPropertiesFromServer(string webServiceUrl, string ak, out string errorMessage)
        {
            string msg = null;
            errorMessage = string.Empty;
            string productProperties = GetProductProperties(webServiceUrl, ak, out msg);
            ILicenseInfo lic = new LicenseInfo();
            string infoMessage = string.Empty;

            bool success = false;
            if (ParseResults(msg, ref lic, ref infoMessage))
            {
                try
                {
                    if (string.IsNullOrEmpty(this.ProductPropertiesFilePath))
                    {
                        success = StoreCookie(productProperties, Licensing.ProductPropertiesCookieName, 0, out _, out _, out errorMessage);
                    }
                    else
                    {
                        string filePath = ResolveAndCreatePath(this.ProductPropertiesFilePath, true);
                        try
                        {
                            File.WriteAllText(filePath, productProperties, new UTF8Encoding(false));
                            success = true;
                        }
                        catch (Exception exc)
                        {
                            errorMessage = string.Format(Resources.SavingProductPropertiesExceptionMsg, filePath, GetInfo(exc));
                        }
                    }
                }
                catch { /*Eat the error*/}
            }

            return success;
        }
    }
}
#pragma warning restore SYSLIB0011
