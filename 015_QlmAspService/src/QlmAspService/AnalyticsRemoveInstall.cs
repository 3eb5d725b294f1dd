#pragma warning disable 1591

namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsRemoveInstall", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class AnalyticsRemoveInstallRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eInstallID;

        public AnalyticsRemoveInstallRequest()
        {
        }

        public AnalyticsRemoveInstallRequest(QlmSoapHeader QlmSoapHeader, string eInstallID)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eInstallID = eInstallID;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsRemoveInstallResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class AnalyticsRemoveInstallResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string response;

        public AnalyticsRemoveInstallResponse()
        {
        }

        public AnalyticsRemoveInstallResponse(string response)
        {
            this.response = response;
        }
    }
}
#pragma warning restore 1591
