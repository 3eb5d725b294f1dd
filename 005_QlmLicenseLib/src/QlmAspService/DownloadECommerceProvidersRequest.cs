/*
 * Carries the outgoing DownloadECommerceProviders SOAP call. The header object travels in the SOAP
 * header, and the two strings are written inside one wrapper element in the service namespace,
 * with eRequest before eProvidersXml. The constructors only copy their arguments into the public
 * fields.
 */
namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadECommerceProviders", WrapperNamespace="http://www.license-service.example/qlmweb", IsWrapped=true)]
    public partial class DownloadECommerceProvidersRequest {
        
        /// <summary>
        /// Sent as a SOAP header rather than in the body, so the Order rule for body members does
        /// not apply to it.
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-service.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=0)]
        public string eRequest;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=1)]
        public string eProvidersXml;
        
        public DownloadECommerceProvidersRequest() {
        }

        public DownloadECommerceProvidersRequest(QlmSoapHeader QlmSoapHeader, string eRequest, string eProvidersXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.eProvidersXml = eProvidersXml;
        }
    }
}
