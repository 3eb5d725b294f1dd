using System;
namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "DownloadAffiliates", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class DownloadAffiliatesRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eRequest;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public System.DateTime lastAffiliateUpdate;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
        public string eDataSet;

        public DownloadAffiliatesRequest()
        {
        }

        public DownloadAffiliatesRequest(QlmSoapHeader QlmSoapHeader, string eRequest, System.DateTime lastAffiliateUpdate, string eDataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.lastAffiliateUpdate = lastAffiliateUpdate;
            this.eDataSet = eDataSet;
        }
    }
}
