namespace QlmAspService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        public System.Threading.Tasks.Task<QlmAspService.GetCustomersSchemaResponse> GetCustomersSchemaAsync(QlmAspService.GetCustomersSchemaRequest request) {
            return base.Channel.GetCustomersSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetActivationAttemptsSchemaResponse> GetActivationAttemptsSchemaAsync(QlmAspService.GetActivationAttemptsSchemaRequest request) {
            return base.Channel.GetActivationAttemptsSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetActivationLogSchemaResponse> GetActivationLogSchemaAsync(QlmAspService.GetActivationLogSchemaRequest request) {
            return base.Channel.GetActivationLogSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetAuditTrailSchemaResponse> GetAuditTrailSchemaAsync(QlmAspService.GetAuditTrailSchemaRequest request) {
            return base.Channel.GetAuditTrailSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetLicenseHistoryInfoSchemaResponse> GetLicenseHistoryInfoSchemaAsync(QlmAspService.GetLicenseHistoryInfoSchemaRequest request) {
            return base.Channel.GetLicenseHistoryInfoSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetIllegalComputersSchemaResponse> GetIllegalComputersSchemaAsync(QlmAspService.GetIllegalComputersSchemaRequest request) {
            return base.Channel.GetIllegalComputersSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetAnalyticsInstallsSchemaResponse> GetAnalyticsInstallsSchemaAsync(QlmAspService.GetAnalyticsInstallsSchemaRequest request) {
            return base.Channel.GetAnalyticsInstallsSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetDataSetSchemaResponse> GetDataSetSchemaAsync(QlmAspService.GetDataSetSchemaRequest request) {
            return base.Channel.GetDataSetSchemaAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateDbConnectionResponse> QlmAspService.QlmServiceSoap.ValidateDbConnectionAsync(QlmAspService.ValidateDbConnectionRequest request) {
            return base.Channel.ValidateDbConnectionAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.ValidateDbConnectionResponse> ValidateDbConnectionAsync(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            QlmAspService.ValidateDbConnectionRequest inValue = new QlmAspService.ValidateDbConnectionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateDbConnectionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateQlmDllResponse> QlmAspService.QlmServiceSoap.ValidateQlmDllAsync(QlmAspService.ValidateQlmDllRequest request) {
            return base.Channel.ValidateQlmDllAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.ValidateQlmDllResponse> ValidateQlmDllAsync(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            QlmAspService.ValidateQlmDllRequest inValue = new QlmAspService.ValidateQlmDllRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateQlmDllAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateProductsXmlResponse> QlmAspService.QlmServiceSoap.ValidateProductsXmlAsync(QlmAspService.ValidateProductsXmlRequest request) {
            return base.Channel.ValidateProductsXmlAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.ValidateProductsXmlResponse> ValidateProductsXmlAsync(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            QlmAspService.ValidateProductsXmlRequest inValue = new QlmAspService.ValidateProductsXmlRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateProductsXmlAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateQlmProvidersResponse> QlmAspService.QlmServiceSoap.ValidateQlmProvidersAsync(QlmAspService.ValidateQlmProvidersRequest request) {
            return base.Channel.ValidateQlmProvidersAsync(request);
        }
    }
}
