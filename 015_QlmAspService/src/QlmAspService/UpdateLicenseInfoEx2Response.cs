namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateLicenseInfoEx2Response", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class UpdateLicenseInfoEx2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string response;

        public UpdateLicenseInfoEx2Response() {
        }
        
        public UpdateLicenseInfoEx2Response(string dataSet, string response) {
            this.dataSet = dataSet;
            this.response = response;
        }
    }
}
