namespace QlmAspService {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMaintenancePlanRenewalDateResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetMaintenancePlanRenewalDateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public System.DateTime maintenanceRenewalDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string response;

        public GetMaintenancePlanRenewalDateResponse() {
        }
        
        public GetMaintenancePlanRenewalDateResponse(System.DateTime maintenanceRenewalDate, string response) {
            this.maintenanceRenewalDate = maintenanceRenewalDate;
            this.response = response;
        }
    }
}
