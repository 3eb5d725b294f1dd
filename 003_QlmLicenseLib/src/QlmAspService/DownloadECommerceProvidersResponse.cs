namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "DownloadECommerceProvidersResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class DownloadECommerceProvidersResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eProvidersXml;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string result;

        public DownloadECommerceProvidersResponse()
        {
        }

        public DownloadECommerceProvidersResponse(string eProvidersXml, string result)
        {
            this.eProvidersXml = eProvidersXml;
            this.result = result;
        }
    }
}
