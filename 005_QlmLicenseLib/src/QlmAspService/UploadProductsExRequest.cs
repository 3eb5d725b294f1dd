/*
 * Carries the UploadProductsEx call. A header object goes in the SOAP header, and three body parts
 * are wrapped in one element in the order eVersion, productsXml, updatedUtcDate. The fields are
 * public and mutable, so whatever they hold when the request is sent goes out as is; the
 * constructors only copy their arguments.
 */
namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadProductsEx", WrapperNamespace="http://www.license-service.example/qlmweb", IsWrapped=true)]
    public partial class UploadProductsExRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-service.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=0)]
        public string eVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=1)]
        public string productsXml;
        
        /// <summary>
        /// Order=2 places the timestamp after both strings in the wrapper; changing any Order value
        /// changes the body layout sent to the service.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=2)]
        public System.DateTime updatedUtcDate;
        
        public UploadProductsExRequest() {
        }

        public UploadProductsExRequest(QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eVersion = eVersion;
            this.productsXml = productsXml;
            this.updatedUtcDate = updatedUtcDate;
        }
    }
}
