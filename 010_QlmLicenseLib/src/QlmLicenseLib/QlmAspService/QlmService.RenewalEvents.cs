#pragma warning disable 1591

namespace QlmLicenseLib.QlmAspService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event RenewSubscriptionEx2CompletedEventHandler RenewSubscriptionEx2Completed;
        
        /// <remarks/>
        public event RenewSubscriptionHttpCompletedEventHandler RenewSubscriptionHttpCompleted;
        
        /// <remarks/>
        public event RenewMaintenancePlanCompletedEventHandler RenewMaintenancePlanCompleted;
        
        /// <remarks/>
        public event QlmWebHookHandlerCompletedEventHandler QlmWebHookHandlerCompleted;
        
        /// <remarks/>
        public event EnableMaintenancePlanCompletedEventHandler EnableMaintenancePlanCompleted;
        
        /// <remarks/>
        public event ReleaseLicenseHttpCompletedEventHandler ReleaseLicenseHttpCompleted;
    }
}

#pragma warning restore 1591
