using System;
namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "DownloadAffiliatesResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class DownloadAffiliatesResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public System.DateTime lastAffiliateUpdate;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string eDataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
        public string result;

        public DownloadAffiliatesResponse()
        {
        }

        public DownloadAffiliatesResponse(System.DateTime lastAffiliateUpdate, string eDataSet, string result)
        {
            this.lastAffiliateUpdate = lastAffiliateUpdate;
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }
}
