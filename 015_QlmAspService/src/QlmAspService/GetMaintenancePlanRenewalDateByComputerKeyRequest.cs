namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMaintenancePlanRenewalDateByComputerKey", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetMaintenancePlanRenewalDateByComputerKeyRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eComputerKey;

        public GetMaintenancePlanRenewalDateByComputerKeyRequest() {
        }
        
        public GetMaintenancePlanRenewalDateByComputerKeyRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eComputerKey) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eComputerKey = eComputerKey;
        }
    }
}
