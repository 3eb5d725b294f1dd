namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        public System.Threading.Tasks.Task<QlmAspService.ValidateQlmProvidersResponse> ValidateQlmProvidersAsync(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            QlmAspService.ValidateQlmProvidersRequest inValue = new QlmAspService.ValidateQlmProvidersRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).ValidateQlmProvidersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateEncryptionResponse> QlmAspService.QlmServiceSoap.ValidateEncryptionAsync(QlmAspService.ValidateEncryptionRequest request) {
            return base.Channel.ValidateEncryptionAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.ValidateEncryptionResponse> ValidateEncryptionAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCommunicationEncryptionKey, string eAdminEncryptionKey) {
            QlmAspService.ValidateEncryptionRequest inValue = new QlmAspService.ValidateEncryptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCommunicationEncryptionKey = eCommunicationEncryptionKey;
            inValue.eAdminEncryptionKey = eAdminEncryptionKey;
            return ((QlmServiceSoap)(this)).ValidateEncryptionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpgradeDatabaseResponse> QlmAspService.QlmServiceSoap.UpgradeDatabaseAsync(QlmAspService.UpgradeDatabaseRequest request) {
            return base.Channel.UpgradeDatabaseAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.UpgradeDatabaseResponse> UpgradeDatabaseAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string qlmVersion) {
            QlmAspService.UpgradeDatabaseRequest inValue = new QlmAspService.UpgradeDatabaseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.qlmVersion = qlmVersion;
            return ((QlmServiceSoap)(this)).UpgradeDatabaseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpgradeDatabaseExResponse> QlmAspService.QlmServiceSoap.UpgradeDatabaseExAsync(QlmAspService.UpgradeDatabaseExRequest request) {
            return base.Channel.UpgradeDatabaseExAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.UpgradeDatabaseExResponse> UpgradeDatabaseExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string qlmVersion, int repairOptions) {
            QlmAspService.UpgradeDatabaseExRequest inValue = new QlmAspService.UpgradeDatabaseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.qlmVersion = qlmVersion;
            inValue.repairOptions = repairOptions;
            return ((QlmServiceSoap)(this)).UpgradeDatabaseExAsync(inValue);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetServerInfoResponse> GetServerInfoAsync(QlmAspService.GetServerInfoRequest request) {
            return base.Channel.GetServerInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetServerInfoExResponse> GetServerInfoExAsync(QlmAspService.GetServerInfoExRequest request) {
            return base.Channel.GetServerInfoExAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetServerInfoEx2Response> GetServerInfoEx2Async(QlmAspService.GetServerInfoEx2Request request) {
            return base.Channel.GetServerInfoEx2Async(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetServerInfoEx3Response> GetServerInfoEx3Async(QlmAspService.GetServerInfoEx3Request request) {
            return base.Channel.GetServerInfoEx3Async(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetServerInfoEx4Response> GetServerInfoEx4Async(QlmAspService.GetServerInfoEx4Request request) {
            return base.Channel.GetServerInfoEx4Async(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetServerInfoEx5Response> GetServerInfoEx5Async(QlmAspService.GetServerInfoEx5Request request) {
            return base.Channel.GetServerInfoEx5Async(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetNumberOfPortalCALsResponse> GetNumberOfPortalCALsAsync(QlmAspService.GetNumberOfPortalCALsRequest request) {
            return base.Channel.GetNumberOfPortalCALsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateExtensionLicenseResponse> QlmAspService.QlmServiceSoap.ActivateExtensionLicenseAsync(QlmAspService.ActivateExtensionLicenseRequest request) {
            return base.Channel.ActivateExtensionLicenseAsync(request);
        }
    }
}
