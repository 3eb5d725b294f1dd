namespace QlmAspService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        static partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);
        public QlmServiceSoapClient(QlmServiceSoapClient.EndpointConfiguration endpointConfiguration) : 
                base(QlmServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), QlmServiceSoapClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        public QlmServiceSoapClient(QlmServiceSoapClient.EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(QlmServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        public QlmServiceSoapClient(QlmServiceSoapClient.EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(QlmServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        public QlmServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        /// <remarks/>
        public System.Threading.Tasks.Task<string> MobileAppLogoutAsync(string eUserName, string deviceId, string sessionToken) {
            return base.Channel.MobileAppLogoutAsync(eUserName, deviceId, sessionToken);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<string> MobileAppResetSessionsAsync(string eUserName) {
            return base.Channel.MobileAppResetSessionsAsync(eUserName);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task PingHttpAsync() {
            return base.Channel.PingHttpAsync();
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PingResponse> QlmServiceSoap.PingAsync(PingRequest request) {
            return base.Channel.PingAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<PingResponse> PingAsync(QlmSoapHeader QlmSoapHeader) {
            PingRequest inValue = new PingRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).PingAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsIllegalComputerResponse> QlmServiceSoap.IsIllegalComputerAsync(IsIllegalComputerRequest request) {
            return base.Channel.IsIllegalComputerAsync(request);
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsIllegalComputerExResponse> QlmServiceSoap.IsIllegalComputerExAsync(IsIllegalComputerExRequest request) {
            return base.Channel.IsIllegalComputerExAsync(request);
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsIllegalComputerEx2Response> QlmServiceSoap.IsIllegalComputerEx2Async(IsIllegalComputerEx2Request request) {
            return base.Channel.IsIllegalComputerEx2Async(request);
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsIllegalComputerEx3Response> QlmServiceSoap.IsIllegalComputerEx3Async(IsIllegalComputerEx3Request request) {
            return base.Channel.IsIllegalComputerEx3Async(request);
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UsesAdminEncryptionResponse> QlmServiceSoap.UsesAdminEncryptionAsync(UsesAdminEncryptionRequest request) {
            return base.Channel.UsesAdminEncryptionAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UsesAdminEncryptionResponse> UsesAdminEncryptionAsync(QlmSoapHeader QlmSoapHeader, string eMethodName) {
            UsesAdminEncryptionRequest inValue = new UsesAdminEncryptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eMethodName = eMethodName;
            return ((QlmServiceSoap)(this)).UsesAdminEncryptionAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetFloatingLicenseLocationResponse> QlmServiceSoap.GetFloatingLicenseLocationAsync(GetFloatingLicenseLocationRequest request) {
            return base.Channel.GetFloatingLicenseLocationAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetFloatingLicenseLocationResponse> GetFloatingLicenseLocationAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            GetFloatingLicenseLocationRequest inValue = new GetFloatingLicenseLocationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).GetFloatingLicenseLocationAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetFloatingLicenseLocationResponse> QlmServiceSoap.SetFloatingLicenseLocationAsync(SetFloatingLicenseLocationRequest request) {
            return base.Channel.SetFloatingLicenseLocationAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SetFloatingLicenseLocationResponse> SetFloatingLicenseLocationAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string location) {
            SetFloatingLicenseLocationRequest inValue = new SetFloatingLicenseLocationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.location = location;
            return ((QlmServiceSoap)(this)).SetFloatingLicenseLocationAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ArchiveLicensesResponse> QlmServiceSoap.ArchiveLicensesAsync(ArchiveLicensesRequest request) {
            return base.Channel.ArchiveLicensesAsync(request);
        }
        
        /// <remarks/>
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

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UnacrhiveLicensesResponse> QlmServiceSoap.UnacrhiveLicensesAsync(UnacrhiveLicensesRequest request) {
            return base.Channel.UnacrhiveLicensesAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<UnacrhiveLicensesResponse> UnacrhiveLicensesAsync(QlmSoapHeader QlmSoapHeader, string eActivationKeys) {
            UnacrhiveLicensesRequest inValue = new UnacrhiveLicensesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKeys = eActivationKeys;
            return ((QlmServiceSoap)(this)).UnacrhiveLicensesAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadComputerPropertiesResponse> DownloadComputerPropertiesAsync(DownloadComputerPropertiesRequest request) {
            return base.Channel.DownloadComputerPropertiesAsync(request);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadComputerPropertiesResponse> QlmServiceSoap.UploadComputerPropertiesAsync(UploadComputerPropertiesRequest request) {
            return base.Channel.UploadComputerPropertiesAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadComputerPropertiesResponse> UploadComputerPropertiesAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            UploadComputerPropertiesRequest inValue = new UploadComputerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmServiceSoap)(this)).UploadComputerPropertiesAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetNonInstalledOrdersCountResponse> QlmServiceSoap.GetNonInstalledOrdersCountAsync(GetNonInstalledOrdersCountRequest request) {
            return base.Channel.GetNonInstalledOrdersCountAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetNonInstalledOrdersCountResponse> GetNonInstalledOrdersCountAsync(QlmSoapHeader QlmSoapHeader, ELicenseModel licenseModel, System.DateTime minDate, System.DateTime maxDate) {
            GetNonInstalledOrdersCountRequest inValue = new GetNonInstalledOrdersCountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.licenseModel = licenseModel;
            inValue.minDate = minDate;
            inValue.maxDate = maxDate;
            return ((QlmServiceSoap)(this)).GetNonInstalledOrdersCountAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetNonInstalledOrdersCountExResponse> QlmServiceSoap.GetNonInstalledOrdersCountExAsync(GetNonInstalledOrdersCountExRequest request) {
            return base.Channel.GetNonInstalledOrdersCountExAsync(request);
        }
    }
}
