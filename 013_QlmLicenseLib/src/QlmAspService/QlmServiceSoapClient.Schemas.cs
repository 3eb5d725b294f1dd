namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        public System.Threading.Tasks.Task<GetActivationLogSchemaResponse> GetActivationLogSchemaAsync(GetActivationLogSchemaRequest request) {
            return base.Channel.GetActivationLogSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetAuditTrailSchemaResponse> GetAuditTrailSchemaAsync(GetAuditTrailSchemaRequest request) {
            return base.Channel.GetAuditTrailSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetLicenseHistoryInfoSchemaResponse> GetLicenseHistoryInfoSchemaAsync(GetLicenseHistoryInfoSchemaRequest request) {
            return base.Channel.GetLicenseHistoryInfoSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetIllegalComputersSchemaResponse> GetIllegalComputersSchemaAsync(GetIllegalComputersSchemaRequest request) {
            return base.Channel.GetIllegalComputersSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetAnalyticsInstallsSchemaResponse> GetAnalyticsInstallsSchemaAsync(GetAnalyticsInstallsSchemaRequest request) {
            return base.Channel.GetAnalyticsInstallsSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDataSetSchemaResponse> GetDataSetSchemaAsync(GetDataSetSchemaRequest request) {
            return base.Channel.GetDataSetSchemaAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateDbConnectionResponse> QlmAspService.QlmServiceSoap.ValidateDbConnectionAsync(ValidateDbConnectionRequest request) {
            return base.Channel.ValidateDbConnectionAsync(request);
        }
        
        public System.Threading.Tasks.Task<ValidateDbConnectionResponse> ValidateDbConnectionAsync(QlmSoapHeader QlmSoapHeader) {
            ValidateDbConnectionRequest inValue = new ValidateDbConnectionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateDbConnectionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateQlmDllResponse> QlmAspService.QlmServiceSoap.ValidateQlmDllAsync(ValidateQlmDllRequest request) {
            return base.Channel.ValidateQlmDllAsync(request);
        }
        
        public System.Threading.Tasks.Task<ValidateQlmDllResponse> ValidateQlmDllAsync(QlmSoapHeader QlmSoapHeader) {
            ValidateQlmDllRequest inValue = new ValidateQlmDllRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateQlmDllAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateProductsXmlResponse> QlmAspService.QlmServiceSoap.ValidateProductsXmlAsync(ValidateProductsXmlRequest request) {
            return base.Channel.ValidateProductsXmlAsync(request);
        }
        
        public System.Threading.Tasks.Task<ValidateProductsXmlResponse> ValidateProductsXmlAsync(QlmSoapHeader QlmSoapHeader) {
            ValidateProductsXmlRequest inValue = new ValidateProductsXmlRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateProductsXmlAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateQlmProvidersResponse> QlmAspService.QlmServiceSoap.ValidateQlmProvidersAsync(ValidateQlmProvidersRequest request) {
            return base.Channel.ValidateQlmProvidersAsync(request);
        }
        
        public System.Threading.Tasks.Task<ValidateQlmProvidersResponse> ValidateQlmProvidersAsync(QlmSoapHeader QlmSoapHeader) {
            ValidateQlmProvidersRequest inValue = new ValidateQlmProvidersRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateQlmProvidersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateEncryptionResponse> QlmAspService.QlmServiceSoap.ValidateEncryptionAsync(ValidateEncryptionRequest request) {
            return base.Channel.ValidateEncryptionAsync(request);
        }
    }
}
