#pragma warning disable 1591

namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsUpdateInstall", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class AnalyticsUpdateInstallRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eInstallID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string softwareVersion;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string osVersion;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=3)]
        public string computerName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=4)]
        public string computerID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=5)]
        public string activationKey;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=6)]
        public string computerKey;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=7)]
        public bool trial;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=8)]
        public string productName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=9)]
        public int majorVersion;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=10)]
        public int minorVersion;

        public AnalyticsUpdateInstallRequest()
        {
        }

        public AnalyticsUpdateInstallRequest(
                    QlmSoapHeader QlmSoapHeader,
                    string eInstallID,
                    string softwareVersion,
                    string osVersion,
                    string computerName,
                    string computerID,
                    string activationKey,
                    string computerKey,
                    bool trial,
                    string productName,
                    int majorVersion,
                    int minorVersion)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eInstallID = eInstallID;
            this.softwareVersion = softwareVersion;
            this.osVersion = osVersion;
            this.computerName = computerName;
            this.computerID = computerID;
            this.activationKey = activationKey;
            this.computerKey = computerKey;
            this.trial = trial;
            this.productName = productName;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsUpdateInstallResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class AnalyticsUpdateInstallResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string response;

        public AnalyticsUpdateInstallResponse()
        {
        }

        public AnalyticsUpdateInstallResponse(string response)
        {
            this.response = response;
        }
    }
}
#pragma warning restore 1591
