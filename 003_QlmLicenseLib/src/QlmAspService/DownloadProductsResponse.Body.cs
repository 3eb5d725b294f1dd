using System;
namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "DownloadProductsResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class DownloadProductsResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public System.DateTime lastProductUpdate;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string eDataSet;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
        public string result;

        public DownloadProductsResponse()
        {
        }

        public DownloadProductsResponse(System.DateTime lastProductUpdate, string eDataSet, string result)
        {
            this.lastProductUpdate = lastProductUpdate;
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }
}
