namespace QlmLicenseLib.QlmAspService {
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event UpdateLicenseInfoExCompletedEventHandler UpdateLicenseInfoExCompleted;
        
        /// <remarks/>
        public event UpdateLicenseInfoEx2CompletedEventHandler UpdateLicenseInfoEx2Completed;
        
        /// <remarks/>
        public event GetMaintenancePlanRenewalDateCompletedEventHandler GetMaintenancePlanRenewalDateCompleted;
        
        /// <remarks/>
        public event GetMaintenancePlanRenewalDateByComputerKeyCompletedEventHandler GetMaintenancePlanRenewalDateByComputerKeyCompleted;
        
        /// <remarks/>
        public event SetMaintenancePlanRenewalDateCompletedEventHandler SetMaintenancePlanRenewalDateCompleted;
        
        /// <remarks/>
        public event CancelMaintenancePlanCompletedEventHandler CancelMaintenancePlanCompleted;
    }
}
