namespace QlmAspService {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationLogSchemaResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetActivationLogSchemaResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string result;
        
        public GetActivationLogSchemaResponse() {
        }
        
        public GetActivationLogSchemaResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuditTrailSchema", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetAuditTrailSchemaRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string dataSet;
        
        public GetAuditTrailSchemaRequest() {
        }
        
        public GetAuditTrailSchemaRequest(QlmSoapHeader QlmSoapHeader, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuditTrailSchemaResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetAuditTrailSchemaResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string result;
        
        public GetAuditTrailSchemaResponse() {
        }
        
        public GetAuditTrailSchemaResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseHistoryInfoSchema", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    public class GetLicenseHistoryInfoSchemaRequest {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string dataSet;

        public GetLicenseHistoryInfoSchemaRequest() {
        }

        public GetLicenseHistoryInfoSchemaRequest(QlmSoapHeader QlmSoapHeader, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseHistoryInfoSchemaResponse", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    public class GetLicenseHistoryInfoSchemaResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 1)]
        public string result;

        public GetLicenseHistoryInfoSchemaResponse() {
        }

        public GetLicenseHistoryInfoSchemaResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetIllegalComputersSchema", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    public class GetIllegalComputersSchemaRequest {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string dataSet;

        public GetIllegalComputersSchemaRequest() {
        }

        public GetIllegalComputersSchemaRequest(QlmSoapHeader QlmSoapHeader, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetIllegalComputersSchemaResponse", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    public class GetIllegalComputersSchemaResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 1)]
        public string result;

        public GetIllegalComputersSchemaResponse() {
        }

        public GetIllegalComputersSchemaResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetAnalyticsInstallsSchema", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    public class GetAnalyticsInstallsSchemaRequest {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string dataSet;

        public GetAnalyticsInstallsSchemaRequest() {
        }

        public GetAnalyticsInstallsSchemaRequest(QlmSoapHeader QlmSoapHeader, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetAnalyticsInstallsSchemaResponse", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    public class GetAnalyticsInstallsSchemaResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 1)]
        public string result;

        public GetAnalyticsInstallsSchemaResponse() {
        }

        public GetAnalyticsInstallsSchemaResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSetSchema", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetDataSetSchemaRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eSql;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string dataSet;
        
        public GetDataSetSchemaRequest() {
        }
        
        public GetDataSetSchemaRequest(QlmSoapHeader QlmSoapHeader, string eSql, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eSql = eSql;
            this.dataSet = dataSet;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSetSchemaResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetDataSetSchemaResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string result;
        
        public GetDataSetSchemaResponse() {
        }
        
        public GetDataSetSchemaResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
}
