namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        public System.Threading.Tasks.Task<ValidateQlmProvidersResponse> ValidateQlmProvidersAsync(QlmSoapHeader QlmSoapHeader) {
            ValidateQlmProvidersRequest inValue = new ValidateQlmProvidersRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).ValidateQlmProvidersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateEncryptionResponse> QlmServiceSoap.ValidateEncryptionAsync(ValidateEncryptionRequest request) {
            return base.Channel.ValidateEncryptionAsync(request);
        }
        
        public System.Threading.Tasks.Task<ValidateEncryptionResponse> ValidateEncryptionAsync(QlmSoapHeader QlmSoapHeader, string eCommunicationEncryptionKey, string eAdminEncryptionKey) {
            ValidateEncryptionRequest inValue = new ValidateEncryptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCommunicationEncryptionKey = eCommunicationEncryptionKey;
            inValue.eAdminEncryptionKey = eAdminEncryptionKey;
            return ((QlmServiceSoap)(this)).ValidateEncryptionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeDatabaseResponse> QlmServiceSoap.UpgradeDatabaseAsync(UpgradeDatabaseRequest request) {
            return base.Channel.UpgradeDatabaseAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpgradeDatabaseResponse> UpgradeDatabaseAsync(QlmSoapHeader QlmSoapHeader, string qlmVersion) {
            UpgradeDatabaseRequest inValue = new UpgradeDatabaseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.qlmVersion = qlmVersion;
            return ((QlmServiceSoap)(this)).UpgradeDatabaseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeDatabaseExResponse> QlmServiceSoap.UpgradeDatabaseExAsync(UpgradeDatabaseExRequest request) {
            return base.Channel.UpgradeDatabaseExAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpgradeDatabaseExResponse> UpgradeDatabaseExAsync(QlmSoapHeader QlmSoapHeader, string qlmVersion, int repairOptions) {
            UpgradeDatabaseExRequest inValue = new UpgradeDatabaseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.qlmVersion = qlmVersion;
            inValue.repairOptions = repairOptions;
            return ((QlmServiceSoap)(this)).UpgradeDatabaseExAsync(inValue);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoResponse> GetServerInfoAsync(GetServerInfoRequest request) {
            return base.Channel.GetServerInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoExResponse> GetServerInfoExAsync(GetServerInfoExRequest request) {
            return base.Channel.GetServerInfoExAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoEx2Response> GetServerInfoEx2Async(GetServerInfoEx2Request request) {
            return base.Channel.GetServerInfoEx2Async(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoEx3Response> GetServerInfoEx3Async(GetServerInfoEx3Request request) {
            return base.Channel.GetServerInfoEx3Async(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoEx4Response> GetServerInfoEx4Async(GetServerInfoEx4Request request) {
            return base.Channel.GetServerInfoEx4Async(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoEx5Response> GetServerInfoEx5Async(GetServerInfoEx5Request request) {
            return base.Channel.GetServerInfoEx5Async(request);
        }
        
        public System.Threading.Tasks.Task<GetNumberOfPortalCALsResponse> GetNumberOfPortalCALsAsync(GetNumberOfPortalCALsRequest request) {
            return base.Channel.GetNumberOfPortalCALsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateExtensionLicenseResponse> QlmServiceSoap.ActivateExtensionLicenseAsync(ActivateExtensionLicenseRequest request) {
            return base.Channel.ActivateExtensionLicenseAsync(request);
        }
    }
}
