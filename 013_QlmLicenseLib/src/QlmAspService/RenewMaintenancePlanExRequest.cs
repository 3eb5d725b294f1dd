namespace QlmAspService {
    using System.ServiceModel;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="RenewMaintenancePlanEx",
        WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class RenewMaintenancePlanExRequest {
        
        [MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=1)]
        public System.DateTime renewalDate;
        
        public RenewMaintenancePlanExRequest() {
        }
        
        public RenewMaintenancePlanExRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime renewalDate) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.renewalDate = renewalDate;
        }
    }
}
