using System;
namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "DownloadProducts", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class DownloadProductsRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eRequest;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public System.DateTime lastProductUpdate;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
        public string eDataSet;

        public DownloadProductsRequest()
        {
        }

        public DownloadProductsRequest(QlmSoapHeader QlmSoapHeader, string eRequest, System.DateTime lastProductUpdate, string eDataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.lastProductUpdate = lastProductUpdate;
            this.eDataSet = eDataSet;
        }
    }
}
