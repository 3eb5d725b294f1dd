/*
 * Receives the reply to UpdateProductLatestVersionInformation, whose only body part is the result
 * string inside the wrapper element. No header member is declared, so none of this class's fields
 * receives header data.
 */
namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateProductLatestVersionInformationResponse", WrapperNamespace="http://www.license-service.example/qlmweb", IsWrapped=true)]
    public partial class UpdateProductLatestVersionInformationResponse {
        
        /// <summary>
        /// Order=0 is the only body position; a member added later needs a higher Order to keep
        /// result first.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=0)]
        public string result;
        
        public UpdateProductLatestVersionInformationResponse() {
        }

        public UpdateProductLatestVersionInformationResponse(string result) {
            this.result = result;
        }
    }
}
