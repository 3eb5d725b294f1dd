/*
 * Receives the reply to DownloadECommerceProviders. The wrapper element's two string children are
 * read into eProvidersXml and then result, matched by name and namespace in Order sequence.
 */
namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadECommerceProvidersResponse", WrapperNamespace="http://www.license-service.example/qlmweb", IsWrapped=true)]
    public partial class DownloadECommerceProvidersResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=0)]
        public string eProvidersXml;
        
        /// <summary>
        /// Holds the service's status text apart from the payload in eProvidersXml; nothing in this
        /// class parses or checks it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=1)]
        public string result;
        
        public DownloadECommerceProvidersResponse() {
        }

        public DownloadECommerceProvidersResponse(string eProvidersXml, string result) {
            this.eProvidersXml = eProvidersXml;
            this.result = result;
        }
    }
}
