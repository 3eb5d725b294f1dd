namespace QlmAspService {
    using System;


    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        static partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);

        public QlmServiceSoapClient(EndpointConfiguration endpointConfiguration) :
            base(QlmServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), QlmServiceSoapClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }

        public QlmServiceSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) :
            base(QlmServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }

        public QlmServiceSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) :
            base(QlmServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }

        public QlmServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public System.Threading.Tasks.Task<string> MobileAppLogoutAsync(string eUserName, string deviceId, string sessionToken) {
            return base.Channel.MobileAppLogoutAsync(eUserName, deviceId, sessionToken);
        }

        public System.Threading.Tasks.Task<string> MobileAppResetSessionsAsync(string eUserName) {
            return base.Channel.MobileAppResetSessionsAsync(eUserName);
        }

        public System.Threading.Tasks.Task PingHttpAsync() {
            return base.Channel.PingHttpAsync();
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PingResponse> QlmServiceSoap.PingAsync(PingRequest request) {
            return base.Channel.PingAsync(request);
        }
        
        public System.Threading.Tasks.Task<PingResponse> PingAsync(QlmSoapHeader QlmSoapHeader) {
            PingRequest inValue = new PingRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).PingAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsIllegalComputerResponse> QlmServiceSoap.IsIllegalComputerAsync(IsIllegalComputerRequest request) {
            return base.Channel.IsIllegalComputerAsync(request);
        }
        
        public System.Threading.Tasks.Task<IsIllegalComputerResponse> IsIllegalComputerAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion) {
            IsIllegalComputerRequest inValue = new IsIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            inValue.computerName = computerName;
            inValue.qlmVersion = qlmVersion;
            return ((QlmServiceSoap)(this)).IsIllegalComputerAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsIllegalComputerExResponse> QlmServiceSoap.IsIllegalComputerExAsync(IsIllegalComputerExRequest request) {
            return base.Channel.IsIllegalComputerExAsync(request);
        }
        
        public System.Threading.Tasks.Task<IsIllegalComputerExResponse> IsIllegalComputerExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate) {
            IsIllegalComputerExRequest inValue = new IsIllegalComputerExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            inValue.computerName = computerName;
            inValue.qlmVersion = qlmVersion;
            inValue.autoActivate = autoActivate;
            return ((QlmServiceSoap)(this)).IsIllegalComputerExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsIllegalComputerEx2Response> QlmServiceSoap.IsIllegalComputerEx2Async(IsIllegalComputerEx2Request request) {
            return base.Channel.IsIllegalComputerEx2Async(request);
        }
        
        public System.Threading.Tasks.Task<IsIllegalComputerEx2Response> IsIllegalComputerEx2Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType) {
            IsIllegalComputerEx2Request inValue = new IsIllegalComputerEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            inValue.computerName = computerName;
            inValue.qlmVersion = qlmVersion;
            inValue.autoActivate = autoActivate;
            inValue.computerType = computerType;
            return ((QlmServiceSoap)(this)).IsIllegalComputerEx2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsIllegalComputerEx3Response> QlmServiceSoap.IsIllegalComputerEx3Async(IsIllegalComputerEx3Request request) {
            return base.Channel.IsIllegalComputerEx3Async(request);
        }
        
        public System.Threading.Tasks.Task<IsIllegalComputerEx3Response> IsIllegalComputerEx3Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, string applicationVersion) {
            IsIllegalComputerEx3Request inValue = new IsIllegalComputerEx3Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            inValue.computerName = computerName;
            inValue.qlmVersion = qlmVersion;
            inValue.autoActivate = autoActivate;
            inValue.computerType = computerType;
            inValue.applicationVersion = applicationVersion;
            return ((QlmServiceSoap)(this)).IsIllegalComputerEx3Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UsesAdminEncryptionResponse> QlmServiceSoap.UsesAdminEncryptionAsync(UsesAdminEncryptionRequest request) {
            return base.Channel.UsesAdminEncryptionAsync(request);
        }
        
        public System.Threading.Tasks.Task<UsesAdminEncryptionResponse> UsesAdminEncryptionAsync(QlmSoapHeader QlmSoapHeader, string eMethodName) {
            UsesAdminEncryptionRequest inValue = new UsesAdminEncryptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eMethodName = eMethodName;
            return ((QlmServiceSoap)(this)).UsesAdminEncryptionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetFloatingLicenseLocationResponse> QlmServiceSoap.GetFloatingLicenseLocationAsync(GetFloatingLicenseLocationRequest request) {
            return base.Channel.GetFloatingLicenseLocationAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetFloatingLicenseLocationResponse> GetFloatingLicenseLocationAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            GetFloatingLicenseLocationRequest inValue = new GetFloatingLicenseLocationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).GetFloatingLicenseLocationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetFloatingLicenseLocationResponse> QlmServiceSoap.SetFloatingLicenseLocationAsync(SetFloatingLicenseLocationRequest request) {
            return base.Channel.SetFloatingLicenseLocationAsync(request);
        }
        
        public System.Threading.Tasks.Task<SetFloatingLicenseLocationResponse> SetFloatingLicenseLocationAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string location) {
            SetFloatingLicenseLocationRequest inValue = new SetFloatingLicenseLocationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.location = location;
            return ((QlmServiceSoap)(this)).SetFloatingLicenseLocationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ArchiveLicensesResponse> QlmServiceSoap.ArchiveLicensesAsync(ArchiveLicensesRequest request) {
            return base.Channel.ArchiveLicensesAsync(request);
        }
        
        public System.Threading.Tasks.Task<ArchiveLicensesResponse> ArchiveLicensesAsync(QlmSoapHeader QlmSoapHeader, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, System.DateTime from, System.DateTime to, bool simulate) {
            ArchiveLicensesRequest inValue = new ArchiveLicensesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKeys = eActivationKeys;
            inValue.revoked = revoked;
            inValue.expiredTrials = expiredTrials;
            inValue.expiredDays = expiredDays;
            inValue.from = from;
            inValue.to = to;
            inValue.simulate = simulate;
            return ((QlmServiceSoap)(this)).ArchiveLicensesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UnacrhiveLicensesResponse> QlmServiceSoap.UnacrhiveLicensesAsync(UnacrhiveLicensesRequest request) {
            return base.Channel.UnacrhiveLicensesAsync(request);
        }
        
        public System.Threading.Tasks.Task<UnacrhiveLicensesResponse> UnacrhiveLicensesAsync(QlmSoapHeader QlmSoapHeader, string eActivationKeys) {
            UnacrhiveLicensesRequest inValue = new UnacrhiveLicensesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKeys = eActivationKeys;
            return ((QlmServiceSoap)(this)).UnacrhiveLicensesAsync(inValue);
        }
        
        public System.Threading.Tasks.Task<DownloadComputerPropertiesResponse> DownloadComputerPropertiesAsync(DownloadComputerPropertiesRequest request) {
            return base.Channel.DownloadComputerPropertiesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadComputerPropertiesResponse> QlmServiceSoap.UploadComputerPropertiesAsync(UploadComputerPropertiesRequest request) {
            return base.Channel.UploadComputerPropertiesAsync(request);
        }
        
        public System.Threading.Tasks.Task<UploadComputerPropertiesResponse> UploadComputerPropertiesAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            UploadComputerPropertiesRequest inValue = new UploadComputerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmServiceSoap)(this)).UploadComputerPropertiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetNonInstalledOrdersCountResponse> QlmServiceSoap.GetNonInstalledOrdersCountAsync(GetNonInstalledOrdersCountRequest request) {
            return base.Channel.GetNonInstalledOrdersCountAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetNonInstalledOrdersCountResponse> GetNonInstalledOrdersCountAsync(QlmSoapHeader QlmSoapHeader, ELicenseModel licenseModel, System.DateTime minDate, System.DateTime maxDate) {
            GetNonInstalledOrdersCountRequest inValue = new GetNonInstalledOrdersCountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.licenseModel = licenseModel;
            inValue.minDate = minDate;
            inValue.maxDate = maxDate;
            return ((QlmServiceSoap)(this)).GetNonInstalledOrdersCountAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetNonInstalledOrdersCountExResponse> QlmServiceSoap.GetNonInstalledOrdersCountExAsync(GetNonInstalledOrdersCountExRequest request) {
            return base.Channel.GetNonInstalledOrdersCountExAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetNonInstalledOrdersCountExResponse> GetNonInstalledOrdersCountExAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            GetNonInstalledOrdersCountExRequest inValue = new GetNonInstalledOrdersCountExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).GetNonInstalledOrdersCountExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CheckOutForOfflineUsageResponse> QlmServiceSoap.CheckOutForOfflineUsageAsync(CheckOutForOfflineUsageRequest request) {
            return base.Channel.CheckOutForOfflineUsageAsync(request);
        }
        
        public System.Threading.Tasks.Task<CheckOutForOfflineUsageResponse> CheckOutForOfflineUsageAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, System.DateTime offlineExpiryDate) {
            CheckOutForOfflineUsageRequest inValue = new CheckOutForOfflineUsageRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.offlineExpiryDate = offlineExpiryDate;
            return ((QlmServiceSoap)(this)).CheckOutForOfflineUsageAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<LogToAuditTrailResponse> QlmServiceSoap.LogToAuditTrailAsync(LogToAuditTrailRequest request) {
            return base.Channel.LogToAuditTrailAsync(request);
        }
        
        public System.Threading.Tasks.Task<LogToAuditTrailResponse> LogToAuditTrailAsync(QlmSoapHeader QlmSoapHeader, string eEventCategory, string eventDescription, string eventOwner, int eventID) {
            LogToAuditTrailRequest inValue = new LogToAuditTrailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEventCategory = eEventCategory;
            inValue.eventDescription = eventDescription;
            inValue.eventOwner = eventOwner;
            inValue.eventID = eventID;
            return ((QlmServiceSoap)(this)).LogToAuditTrailAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddLicenseSettingsTemplateResponse> QlmServiceSoap.AddLicenseSettingsTemplateAsync(AddLicenseSettingsTemplateRequest request) {
            return base.Channel.AddLicenseSettingsTemplateAsync(request);
        }
        
        public System.Threading.Tasks.Task<AddLicenseSettingsTemplateResponse> AddLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, string templateCategory, string licenseInfoXml) {
            AddLicenseSettingsTemplateRequest inValue = new AddLicenseSettingsTemplateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateCategory = templateCategory;
            inValue.licenseInfoXml = licenseInfoXml;
            return ((QlmServiceSoap)(this)).AddLicenseSettingsTemplateAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseSettingsTemplateResponse> QlmServiceSoap.DeleteLicenseSettingsTemplateAsync(DeleteLicenseSettingsTemplateRequest request) {
            return base.Channel.DeleteLicenseSettingsTemplateAsync(request);
        }

        public System.Threading.Tasks.Task<DeleteLicenseSettingsTemplateResponse> DeleteLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID) {
            DeleteLicenseSettingsTemplateRequest inValue = new DeleteLicenseSettingsTemplateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateID = templateID;
            return ((QlmServiceSoap)(this)).DeleteLicenseSettingsTemplateAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLicenseSettingsTemplateResponse> QlmServiceSoap.UpdateLicenseSettingsTemplateAsync(UpdateLicenseSettingsTemplateRequest request) {
            return base.Channel.UpdateLicenseSettingsTemplateAsync(request);
        }

        public System.Threading.Tasks.Task<UpdateLicenseSettingsTemplateResponse> UpdateLicenseSettingsTemplateAsync(QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml) {
            UpdateLicenseSettingsTemplateRequest inValue = new UpdateLicenseSettingsTemplateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTemplateName = eTemplateName;
            inValue.templateID = templateID;
            inValue.templateCategory = templateCategory;
            inValue.licenseInfoXml = licenseInfoXml;
            return ((QlmServiceSoap)(this)).UpdateLicenseSettingsTemplateAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsOperationEnabledResponse> QlmServiceSoap.IsOperationEnabledAsync(IsOperationEnabledRequest request) {
            return base.Channel.IsOperationEnabledAsync(request);
        }

        public System.Threading.Tasks.Task<IsOperationEnabledResponse> IsOperationEnabledAsync(QlmSoapHeader QlmSoapHeader, string eFeature) {
            IsOperationEnabledRequest inValue = new IsOperationEnabledRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFeature = eFeature;
            return ((QlmServiceSoap)(this)).IsOperationEnabledAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLicenseInfoResponse> QlmServiceSoap.UpdateLicenseInfoAsync(UpdateLicenseInfoRequest request) {
            return base.Channel.UpdateLicenseInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateLicenseInfoResponse> UpdateLicenseInfoAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string xmlData, string tableName, string filter) {
            UpdateLicenseInfoRequest inValue = new UpdateLicenseInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.xmlData = xmlData;
            inValue.tableName = tableName;
            inValue.filter = filter;
            return ((QlmServiceSoap)(this)).UpdateLicenseInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLicenseInfoExResponse> QlmServiceSoap.UpdateLicenseInfoExAsync(UpdateLicenseInfoExRequest request) {
            return base.Channel.UpdateLicenseInfoExAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateLicenseInfoExResponse> UpdateLicenseInfoExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion) {
            UpdateLicenseInfoExRequest inValue = new UpdateLicenseInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.xmlData = xmlData;
            inValue.tableName = tableName;
            inValue.filter = filter;
            inValue.qlmVersion = qlmVersion;
            return ((QlmServiceSoap)(this)).UpdateLicenseInfoExAsync(inValue);
        }
        
        public System.Threading.Tasks.Task<UpdateLicenseInfoEx2Response> UpdateLicenseInfoEx2Async(UpdateLicenseInfoEx2Request request) {
            return base.Channel.UpdateLicenseInfoEx2Async(request);
        }
        
        public System.Threading.Tasks.Task<GetMaintenancePlanRenewalDateResponse> GetMaintenancePlanRenewalDateAsync(GetMaintenancePlanRenewalDateRequest request) {
            return base.Channel.GetMaintenancePlanRenewalDateAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetMaintenancePlanRenewalDateByComputerKeyResponse> GetMaintenancePlanRenewalDateByComputerKeyAsync(GetMaintenancePlanRenewalDateByComputerKeyRequest request) {
            return base.Channel.GetMaintenancePlanRenewalDateByComputerKeyAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetMaintenancePlanRenewalDateResponse> QlmServiceSoap.SetMaintenancePlanRenewalDateAsync(SetMaintenancePlanRenewalDateRequest request) {
            return base.Channel.SetMaintenancePlanRenewalDateAsync(request);
        }
        
        public System.Threading.Tasks.Task<SetMaintenancePlanRenewalDateResponse> SetMaintenancePlanRenewalDateAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime maintenanceRenewalDate) {
            SetMaintenancePlanRenewalDateRequest inValue = new SetMaintenancePlanRenewalDateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.maintenanceRenewalDate = maintenanceRenewalDate;
            return ((QlmServiceSoap)(this)).SetMaintenancePlanRenewalDateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CancelMaintenancePlanResponse> QlmServiceSoap.CancelMaintenancePlanAsync(CancelMaintenancePlanRequest request) {
            return base.Channel.CancelMaintenancePlanAsync(request);
        }
        
        public System.Threading.Tasks.Task<CancelMaintenancePlanResponse> CancelMaintenancePlanAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            CancelMaintenancePlanRequest inValue = new CancelMaintenancePlanRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).CancelMaintenancePlanAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CancelMaintenancePlanByFilterResponse> QlmServiceSoap.CancelMaintenancePlanByFilterAsync(CancelMaintenancePlanByFilterRequest request) {
            return base.Channel.CancelMaintenancePlanByFilterAsync(request);
        }
        
        public System.Threading.Tasks.Task<CancelMaintenancePlanByFilterResponse> CancelMaintenancePlanByFilterAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            CancelMaintenancePlanByFilterRequest inValue = new CancelMaintenancePlanByFilterRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).CancelMaintenancePlanByFilterAsync(inValue);
        }
        
        public System.Threading.Tasks.Task<GetSubscriptionExpiryDateResponse> GetSubscriptionExpiryDateAsync(GetSubscriptionExpiryDateRequest request) {
            return base.Channel.GetSubscriptionExpiryDateAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadProductsResponse> DownloadProductsAsync(DownloadProductsRequest request) {
            return base.Channel.DownloadProductsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadAffiliatesResponse> DownloadAffiliatesAsync(DownloadAffiliatesRequest request) {
            return base.Channel.DownloadAffiliatesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetUserGroupResponse> GetUserGroupAsync(GetUserGroupRequest request) {
            return base.Channel.GetUserGroupAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadOrganizationsResponse> DownloadOrganizationsAsync(DownloadOrganizationsRequest request) {
            return base.Channel.DownloadOrganizationsAsync(request);
        }
    }
}
