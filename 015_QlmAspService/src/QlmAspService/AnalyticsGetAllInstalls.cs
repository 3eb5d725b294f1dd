#pragma warning disable 1591

namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetAllInstalls", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class AnalyticsGetAllInstallsRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eFilter;

        public AnalyticsGetAllInstallsRequest()
        {
        }

        public AnalyticsGetAllInstallsRequest(QlmSoapHeader QlmSoapHeader, string eFilter)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetAllInstallsResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class AnalyticsGetAllInstallsResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string response;

        public AnalyticsGetAllInstallsResponse()
        {
        }

        public AnalyticsGetAllInstallsResponse(string dataSet, string response)
        {
            this.dataSet = dataSet;
            this.response = response;
        }
    }
}
#pragma warning restore 1591
