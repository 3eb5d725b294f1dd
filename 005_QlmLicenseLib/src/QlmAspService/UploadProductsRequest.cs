/*
 * Carries the UploadProducts call. A header object goes in the SOAP header, then a products string
 * and a timestamp are wrapped in one body element in that order. Unlike the Ex variants, it has no
 * separate version string.
 */
namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadProducts", WrapperNamespace="http://www.license-service.example/qlmweb", IsWrapped=true)]
    public partial class UploadProductsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-service.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=0)]
        public string eProductsXml;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=1)]
        public System.DateTime updatedUtcDate;
        
        public UploadProductsRequest() {
        }

        /// <summary>
        /// Copies the three arguments as given; nothing here rejects a null header, a null string
        /// or a default DateTime.
        /// </summary>
        public UploadProductsRequest(QlmSoapHeader QlmSoapHeader, string eProductsXml, System.DateTime updatedUtcDate) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eProductsXml = eProductsXml;
            this.updatedUtcDate = updatedUtcDate;
        }
    }
}
