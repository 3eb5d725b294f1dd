#pragma warning disable 1591

namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetInstallsByDay", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class AnalyticsGetInstallsByDayRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eFilter;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string dateField;

        public AnalyticsGetInstallsByDayRequest()
        {
        }

        public AnalyticsGetInstallsByDayRequest(QlmSoapHeader QlmSoapHeader, string eFilter, string dateField)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
            this.dateField = dateField;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetInstallsByDayResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class AnalyticsGetInstallsByDayResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string response;

        public AnalyticsGetInstallsByDayResponse()
        {
        }

        public AnalyticsGetInstallsByDayResponse(string dataSet, string response)
        {
            this.dataSet = dataSet;
            this.response = response;
        }
    }
}
#pragma warning restore 1591
