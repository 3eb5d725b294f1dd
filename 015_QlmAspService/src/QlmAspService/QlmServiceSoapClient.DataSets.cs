using System.ServiceModel;

namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {

        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadEmailTemplatesResponse> DownloadEmailTemplatesAsync(DownloadEmailTemplatesRequest request)
        {
            return this.Channel.DownloadEmailTemplatesAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadEmailTemplatesNamesResponse> DownloadEmailTemplatesNamesAsync(DownloadEmailTemplatesNamesRequest request)
        {
            return this.Channel.DownloadEmailTemplatesNamesAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SendMailResponse> QlmServiceSoap.SendMailAsync(SendMailRequest request)
        {
            return base.Channel.SendMailAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<SendMailResponse> SendMailAsync(QlmSoapHeader QlmSoapHeader, string eEmail, string emailTemplateName, string activationKey)
        {
            SendMailRequest inValue = new SendMailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.emailTemplateName = emailTemplateName;
            inValue.activationKey = activationKey;
            return ((QlmServiceSoap)(this)).SendMailAsync(inValue);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetCompressedDataSetResponse> GetCompressedDataSetAsync(GetCompressedDataSetRequest request)
        {
            return this.Channel.GetCompressedDataSetAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetCompressedDataSetExResponse> GetCompressedDataSetExAsync(GetCompressedDataSetExRequest request)
        {
            return this.Channel.GetCompressedDataSetExAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetTableDataForBackupResponse> GetTableDataForBackupAsync(GetTableDataForBackupRequest request)
        {
            return this.Channel.GetTableDataForBackupAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetDataSetFromFeaturesResponse> GetDataSetFromFeaturesAsync(GetDataSetFromFeaturesRequest request)
        {
            return this.Channel.GetDataSetFromFeaturesAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetDataSetResponse> GetDataSetAsync(GetDataSetRequest request)
        {
            return this.Channel.GetDataSetAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetDataSetExResponse> GetDataSetExAsync(GetDataSetExRequest request)
        {
            return this.Channel.GetDataSetExAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetDataSetEx2Response> GetDataSetEx2Async(GetDataSetEx2Request request)
        {
            return this.Channel.GetDataSetEx2Async(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetProductByVendorProductIDResponse> GetProductByVendorProductIDAsync(GetProductByVendorProductIDRequest request)
        {
            return this.Channel.GetProductByVendorProductIDAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProductInfoResponse> QlmServiceSoap.GetProductInfoAsync(GetProductInfoRequest request)
        {
            return base.Channel.GetProductInfoAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetProductInfoResponse> GetProductInfoAsync(QlmSoapHeader QlmSoapHeader, string eProductName, int productID, int major, int minor)
        {
            GetProductInfoRequest inValue = new GetProductInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductName = eProductName;
            inValue.productID = productID;
            inValue.major = major;
            inValue.minor = minor;
            return ((QlmServiceSoap)(this)).GetProductInfoAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateDataSetResponse> QlmServiceSoap.UpdateDataSetAsync(UpdateDataSetRequest request)
        {
            return base.Channel.UpdateDataSetAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateDataSetResponse> UpdateDataSetAsync(QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet)
        {
            UpdateDataSetRequest inValue = new UpdateDataSetRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTable = eTable;
            inValue.compressedDataSet = compressedDataSet;
            return ((QlmServiceSoap)(this)).UpdateDataSetAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateDataSetExResponse> QlmServiceSoap.UpdateDataSetExAsync(UpdateDataSetExRequest request)
        {
            return base.Channel.UpdateDataSetExAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateDataSetExResponse> UpdateDataSetExAsync(QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet, bool append)
        {
            UpdateDataSetExRequest inValue = new UpdateDataSetExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTable = eTable;
            inValue.compressedDataSet = compressedDataSet;
            inValue.append = append;
            return ((QlmServiceSoap)(this)).UpdateDataSetExAsync(inValue);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetCustomersEmailsResponse> GetCustomersEmailsAsync(GetCustomersEmailsRequest request)
        {
            return this.Channel.GetCustomersEmailsAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDashboardInfoResponse> QlmServiceSoap.GetDashboardInfoAsync(GetDashboardInfoRequest request)
        {
            return base.Channel.GetDashboardInfoAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetDashboardInfoResponse> GetDashboardInfoAsync(QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod)
        {
            GetDashboardInfoRequest inValue = new GetDashboardInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomSearch = eCustomSearch;
            inValue.recentOrdersPeriod = recentOrdersPeriod;
            inValue.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            return ((QlmServiceSoap)(this)).GetDashboardInfoAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDashboardInfoExResponse> QlmServiceSoap.GetDashboardInfoExAsync(GetDashboardInfoExRequest request)
        {
            return base.Channel.GetDashboardInfoExAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetDashboardInfoExResponse> GetDashboardInfoExAsync(QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID)
        {
            GetDashboardInfoExRequest inValue = new GetDashboardInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomSearch = eCustomSearch;
            inValue.recentOrdersPeriod = recentOrdersPeriod;
            inValue.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            inValue.affiliateID = affiliateID;
            return ((QlmServiceSoap)(this)).GetDashboardInfoExAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDashboardLicenseInfoResponse> QlmServiceSoap.GetDashboardLicenseInfoAsync(GetDashboardLicenseInfoRequest request)
        {
            return base.Channel.GetDashboardLicenseInfoAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetDashboardLicenseInfoResponse> GetDashboardLicenseInfoAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID)
        {
            GetDashboardLicenseInfoRequest inValue = new GetDashboardLicenseInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).GetDashboardLicenseInfoAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDashboardLicenseInfoExResponse> QlmServiceSoap.GetDashboardLicenseInfoExAsync(GetDashboardLicenseInfoExRequest request)
        {
            return base.Channel.GetDashboardLicenseInfoExAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetDashboardLicenseInfoExResponse> GetDashboardLicenseInfoExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string affiliateID)
        {
            GetDashboardLicenseInfoExRequest inValue = new GetDashboardLicenseInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            inValue.affiliateID = affiliateID;
            return ((QlmServiceSoap)(this)).GetDashboardLicenseInfoExAsync(inValue);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetLicenseInfoSchemaResponse> GetLicenseInfoSchemaAsync(GetLicenseInfoSchemaRequest request)
        {
            return this.Channel.GetLicenseInfoSchemaAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetCustomersSchemaResponse> GetCustomersSchemaAsync(GetCustomersSchemaRequest request)
        {
            return this.Channel.GetCustomersSchemaAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetActivationAttemptsSchemaResponse> GetActivationAttemptsSchemaAsync(GetActivationAttemptsSchemaRequest request)
        {
            return this.Channel.GetActivationAttemptsSchemaAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetActivationLogSchemaResponse> GetActivationLogSchemaAsync(GetActivationLogSchemaRequest request)
        {
            return this.Channel.GetActivationLogSchemaAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetAuditTrailSchemaResponse> GetAuditTrailSchemaAsync(GetAuditTrailSchemaRequest request)
        {
            return this.Channel.GetAuditTrailSchemaAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetLicenseHistoryInfoSchemaResponse> GetLicenseHistoryInfoSchemaAsync(GetLicenseHistoryInfoSchemaRequest request)
        {
            return this.Channel.GetLicenseHistoryInfoSchemaAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetIllegalComputersSchemaResponse> GetIllegalComputersSchemaAsync(GetIllegalComputersSchemaRequest request)
        {
            return this.Channel.GetIllegalComputersSchemaAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetAnalyticsInstallsSchemaResponse> GetAnalyticsInstallsSchemaAsync(GetAnalyticsInstallsSchemaRequest request)
        {
            return this.Channel.GetAnalyticsInstallsSchemaAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetDataSetSchemaResponse> GetDataSetSchemaAsync(GetDataSetSchemaRequest request)
        {
            return this.Channel.GetDataSetSchemaAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateDbConnectionResponse> QlmServiceSoap.ValidateDbConnectionAsync(ValidateDbConnectionRequest request)
        {
            return base.Channel.ValidateDbConnectionAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ValidateDbConnectionResponse> ValidateDbConnectionAsync(QlmSoapHeader QlmSoapHeader)
        {
            ValidateDbConnectionRequest inValue = new ValidateDbConnectionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).ValidateDbConnectionAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateQlmDllResponse> QlmServiceSoap.ValidateQlmDllAsync(ValidateQlmDllRequest request)
        {
            return base.Channel.ValidateQlmDllAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ValidateQlmDllResponse> ValidateQlmDllAsync(QlmSoapHeader QlmSoapHeader)
        {
            ValidateQlmDllRequest inValue = new ValidateQlmDllRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).ValidateQlmDllAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateProductsXmlResponse> QlmServiceSoap.ValidateProductsXmlAsync(ValidateProductsXmlRequest request)
        {
            return base.Channel.ValidateProductsXmlAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ValidateProductsXmlResponse> ValidateProductsXmlAsync(QlmSoapHeader QlmSoapHeader)
        {
            ValidateProductsXmlRequest inValue = new ValidateProductsXmlRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).ValidateProductsXmlAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateQlmProvidersResponse> QlmServiceSoap.ValidateQlmProvidersAsync(ValidateQlmProvidersRequest request)
        {
            return base.Channel.ValidateQlmProvidersAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ValidateQlmProvidersResponse> ValidateQlmProvidersAsync(QlmSoapHeader QlmSoapHeader)
        {
            ValidateQlmProvidersRequest inValue = new ValidateQlmProvidersRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).ValidateQlmProvidersAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateEncryptionResponse> QlmServiceSoap.ValidateEncryptionAsync(ValidateEncryptionRequest request)
        {
            return base.Channel.ValidateEncryptionAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ValidateEncryptionResponse> ValidateEncryptionAsync(QlmSoapHeader QlmSoapHeader, string eCommunicationEncryptionKey, string eAdminEncryptionKey)
        {
            ValidateEncryptionRequest inValue = new ValidateEncryptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCommunicationEncryptionKey = eCommunicationEncryptionKey;
            inValue.eAdminEncryptionKey = eAdminEncryptionKey;
            return ((QlmServiceSoap)(this)).ValidateEncryptionAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeDatabaseResponse> QlmServiceSoap.UpgradeDatabaseAsync(UpgradeDatabaseRequest request)
        {
            return base.Channel.UpgradeDatabaseAsync(request);
        }
    }
}
