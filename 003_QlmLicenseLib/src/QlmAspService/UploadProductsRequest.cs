namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UploadProducts", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class UploadProductsRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eProductsXml;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public System.DateTime updatedUtcDate;

        public UploadProductsRequest()
        {
        }

        public UploadProductsRequest(QlmSoapHeader QlmSoapHeader, string eProductsXml, System.DateTime updatedUtcDate)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eProductsXml = eProductsXml;
            this.updatedUtcDate = updatedUtcDate;
        }
    }
}
