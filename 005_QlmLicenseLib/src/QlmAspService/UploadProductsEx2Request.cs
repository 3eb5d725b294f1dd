/*
 * Carries the UploadProductsEx2 call. A header object goes in the SOAP header, and four body parts
 * are wrapped in one element in the order eVersion, productsXml, updatedUtcDate, overwrite. It
 * matches UploadProductsExRequest except for the trailing overwrite flag, and the two shapes use
 * different wrapper names.
 */
namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadProductsEx2", WrapperNamespace="http://www.license-service.example/qlmweb", IsWrapped=true)]
    public partial class UploadProductsEx2Request {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-service.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=0)]
        public string eVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=1)]
        public string productsXml;
        
        /// <summary>
        /// Nothing here converts or checks DateTime.Kind, so callers must supply the UTC value
        /// themselves.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=2)]
        public System.DateTime updatedUtcDate;
        
        /// <summary>
        /// A bool defaults to false, so code using the parameterless constructor sends false unless
        /// it sets this field.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=3)]
        public bool overwrite;
        
        public UploadProductsEx2Request() {
        }

        public UploadProductsEx2Request(QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate, bool overwrite) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eVersion = eVersion;
            this.productsXml = productsXml;
            this.updatedUtcDate = updatedUtcDate;
            this.overwrite = overwrite;
        }
    }
}
