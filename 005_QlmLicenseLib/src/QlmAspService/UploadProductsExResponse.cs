/*
 * Receives the reply to UploadProductsEx as one result string from the UploadProductsExResponse
 * wrapper element. It has the same shape as UploadProductsEx2Response but a different wrapper
 * name.
 */
namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadProductsExResponse", WrapperNamespace="http://www.license-service.example/qlmweb", IsWrapped=true)]
    public partial class UploadProductsExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=0)]
        public string result;
        
        /// <summary>
        /// Leaves result null until it is assigned.
        /// </summary>
        public UploadProductsExResponse() {
        }

        public UploadProductsExResponse(string result) {
            this.result = result;
        }
    }
}
