/*
 * Receives the reply to UploadProductsEx2 as a single result string, read from the wrapper element
 * named UploadProductsEx2Response. The class holds no header and interprets nothing.
 */
namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadProductsEx2Response", WrapperNamespace="http://www.license-service.example/qlmweb", IsWrapped=true)]
    public partial class UploadProductsEx2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=0)]
        public string result;
        
        public UploadProductsEx2Response() {
        }

        /// <summary>
        /// Lets callers or tests build a reply directly; the string is stored as passed, including
        /// null.
        /// </summary>
        public UploadProductsEx2Response(string result) {
            this.result = result;
        }
    }
}
