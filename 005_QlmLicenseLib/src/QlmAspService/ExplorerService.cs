#pragma warning disable 1591
namespace QlmAspService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetActivationAttemptsSchema", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public class GetActivationAttemptsSchemaRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        public GetActivationAttemptsSchemaRequest()
        {
        }

        public GetActivationAttemptsSchemaRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetActivationAttemptsSchemaResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public class GetActivationAttemptsSchemaResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
        public string result;

        public GetActivationAttemptsSchemaResponse()
        {
        }

        public GetActivationAttemptsSchemaResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetActivationLogSchema", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public class GetActivationLogSchemaRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        public GetActivationLogSchemaRequest()
        {
        }

        public GetActivationLogSchemaRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetActivationLogSchemaResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public class GetActivationLogSchemaResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
        public string result;

        public GetActivationLogSchemaResponse()
        {
        }

        public GetActivationLogSchemaResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetAuditTrailSchema", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public class GetAuditTrailSchemaRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        public GetAuditTrailSchemaRequest()
        {
        }

        public GetAuditTrailSchemaRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetAuditTrailSchemaResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public class GetAuditTrailSchemaResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
        public string result;

        public GetAuditTrailSchemaResponse()
        {
        }

        public GetAuditTrailSchemaResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseHistoryInfoSchema", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public class GetLicenseHistoryInfoSchemaRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        public GetLicenseHistoryInfoSchemaRequest()
        {
        }

        public GetLicenseHistoryInfoSchemaRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseHistoryInfoSchemaResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public class GetLicenseHistoryInfoSchemaResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
        public string result;

        public GetLicenseHistoryInfoSchemaResponse()
        {
        }

        public GetLicenseHistoryInfoSchemaResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetIllegalComputersSchema", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public class GetIllegalComputersSchemaRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        public GetIllegalComputersSchemaRequest()
        {
        }

        public GetIllegalComputersSchemaRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetIllegalComputersSchemaResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public class GetIllegalComputersSchemaResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
        public string result;

        public GetIllegalComputersSchemaResponse()
        {
        }

        public GetIllegalComputersSchemaResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetAnalyticsInstallsSchema", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    public class GetAnalyticsInstallsSchemaRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        public GetAnalyticsInstallsSchemaRequest()
        {
        }

        public GetAnalyticsInstallsSchemaRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }
}
#pragma warning restore 1591
