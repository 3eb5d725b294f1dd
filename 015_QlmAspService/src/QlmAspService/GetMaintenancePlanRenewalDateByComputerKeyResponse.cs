namespace QlmAspService {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMaintenancePlanRenewalDateByComputerKeyResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetMaintenancePlanRenewalDateByComputerKeyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public System.DateTime maintenanceRenewalDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string response;

        public GetMaintenancePlanRenewalDateByComputerKeyResponse() {
        }
        
        public GetMaintenancePlanRenewalDateByComputerKeyResponse(System.DateTime maintenanceRenewalDate, string response) {
            this.maintenanceRenewalDate = maintenanceRenewalDate;
            this.response = response;
        }
    }
}
