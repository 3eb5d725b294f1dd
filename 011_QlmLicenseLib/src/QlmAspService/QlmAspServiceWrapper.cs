using System.ServiceModel;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace QlmAspService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName = "GetCustomersSchema", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetCustomersSchemaRequest
    {

        /// <remarks/>
        [MessageHeaderAttribute(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        /// <remarks/>
        public GetCustomersSchemaRequest()
        {
        }

        /// <remarks/>
        public GetCustomersSchemaRequest(QlmSoapHeader QlmSoapHeader, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName = "GetCustomersSchemaResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetCustomersSchemaResponse
    {

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 1)]
        public string result;

        /// <remarks/>
        public GetCustomersSchemaResponse()
        {
        }

        /// <remarks/>
        public GetCustomersSchemaResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName = "GetActivationAttemptsSchema", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetActivationAttemptsSchemaRequest
    {

        /// <remarks/>
        [MessageHeaderAttribute(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        /// <remarks/>
        public GetActivationAttemptsSchemaRequest()
        {
        }

        /// <remarks/>
        public GetActivationAttemptsSchemaRequest(QlmSoapHeader QlmSoapHeader, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName = "GetActivationAttemptsSchemaResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetActivationAttemptsSchemaResponse
    {

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 1)]
        public string result;

        /// <remarks/>
        public GetActivationAttemptsSchemaResponse()
        {
        }

        /// <remarks/>
        public GetActivationAttemptsSchemaResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName = "GetActivationLogSchema", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetActivationLogSchemaRequest
    {

        /// <remarks/>
        [MessageHeaderAttribute(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        /// <remarks/>
        public GetActivationLogSchemaRequest()
        {
        }

        /// <remarks/>
        public GetActivationLogSchemaRequest(QlmSoapHeader QlmSoapHeader, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName = "GetActivationLogSchemaResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetActivationLogSchemaResponse
    {

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 1)]
        public string result;

        /// <remarks/>
        public GetActivationLogSchemaResponse()
        {
        }

        /// <remarks/>
        public GetActivationLogSchemaResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName = "GetAuditTrailSchema", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetAuditTrailSchemaRequest
    {

        /// <remarks/>
        [MessageHeaderAttribute(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        /// <remarks/>
        public GetAuditTrailSchemaRequest()
        {
        }

        /// <remarks/>
        public GetAuditTrailSchemaRequest(QlmSoapHeader QlmSoapHeader, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName = "GetAuditTrailSchemaResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetAuditTrailSchemaResponse
    {

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 1)]
        public string result;

        /// <remarks/>
        public GetAuditTrailSchemaResponse()
        {
        }

        /// <remarks/>
        public GetAuditTrailSchemaResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName = "GetLicenseHistoryInfoSchema", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetLicenseHistoryInfoSchemaRequest
    {

        /// <remarks/>
        [MessageHeaderAttribute(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        /// <remarks/>
        public GetLicenseHistoryInfoSchemaRequest()
        {
        }

        /// <remarks/>
        public GetLicenseHistoryInfoSchemaRequest(QlmSoapHeader QlmSoapHeader, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName = "GetLicenseHistoryInfoSchemaResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetLicenseHistoryInfoSchemaResponse
    {

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 1)]
        public string result;

        /// <remarks/>
        public GetLicenseHistoryInfoSchemaResponse()
        {
        }

        /// <remarks/>
        public GetLicenseHistoryInfoSchemaResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(WrapperName = "GetIllegalComputersSchema", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class GetIllegalComputersSchemaRequest
    {

        /// <remarks/>
        [MessageHeaderAttribute(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        /// <remarks/>
        [MessageBodyMemberAttribute(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        /// <remarks/>
        public GetIllegalComputersSchemaRequest()
        {
        }

        /// <remarks/>
        public GetIllegalComputersSchemaRequest(QlmSoapHeader QlmSoapHeader, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }
}
