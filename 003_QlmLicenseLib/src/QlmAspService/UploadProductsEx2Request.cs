namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UploadProductsEx2", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class UploadProductsEx2Request
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eVersion;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string productsXml;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
        public System.DateTime updatedUtcDate;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 3)]
        public bool overwrite;

        public UploadProductsEx2Request()
        {
        }

        public UploadProductsEx2Request(QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate, bool overwrite)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eVersion = eVersion;
            this.productsXml = productsXml;
            this.updatedUtcDate = updatedUtcDate;
            this.overwrite = overwrite;
        }
    }
}
