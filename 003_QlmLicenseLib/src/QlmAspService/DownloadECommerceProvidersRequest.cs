namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "DownloadECommerceProviders", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class DownloadECommerceProvidersRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eRequest;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string eProvidersXml;

        public DownloadECommerceProvidersRequest()
        {
        }

        public DownloadECommerceProvidersRequest(QlmSoapHeader QlmSoapHeader, string eRequest, string eProvidersXml)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.eProvidersXml = eProvidersXml;
        }
    }
}
