namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationAttemptsSchema", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetActivationAttemptsSchemaRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        public GetActivationAttemptsSchemaRequest() {
        }
        
        public GetActivationAttemptsSchemaRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationAttemptsSchemaResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetActivationAttemptsSchemaResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetActivationAttemptsSchemaResponse() {
        }
        
        public GetActivationAttemptsSchemaResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationLogSchema", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetActivationLogSchemaRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        public GetActivationLogSchemaRequest() {
        }
        
        public GetActivationLogSchemaRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationLogSchemaResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetActivationLogSchemaResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetActivationLogSchemaResponse() {
        }
        
        public GetActivationLogSchemaResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetAuditTrailSchema", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetAuditTrailSchemaRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        public GetAuditTrailSchemaRequest() {
        }
        
        public GetAuditTrailSchemaRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetAuditTrailSchemaResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetAuditTrailSchemaResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetAuditTrailSchemaResponse() {
        }
        
        public GetAuditTrailSchemaResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseHistoryInfoSchema", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetLicenseHistoryInfoSchemaRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        public GetLicenseHistoryInfoSchemaRequest() {
        }
        
        public GetLicenseHistoryInfoSchemaRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseHistoryInfoSchemaResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetLicenseHistoryInfoSchemaResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetLicenseHistoryInfoSchemaResponse() {
        }
        
        public GetLicenseHistoryInfoSchemaResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetIllegalComputersSchema", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetIllegalComputersSchemaRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        public GetIllegalComputersSchemaRequest() {
        }
        
        public GetIllegalComputersSchemaRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetIllegalComputersSchemaResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetIllegalComputersSchemaResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetIllegalComputersSchemaResponse() {
        }
        
        public GetIllegalComputersSchemaResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
}
