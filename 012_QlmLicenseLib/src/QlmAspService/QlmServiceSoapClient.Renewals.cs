#pragma warning disable 1591

namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Casting to QlmServiceSoap picks the interface member that takes a request object, so
        /// this call does not recurse into this overload.
        /// </summary>
        public System.Threading.Tasks.Task<RenewSubscriptionResponse> RenewSubscriptionAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate) {
            RenewSubscriptionRequest inValue = new RenewSubscriptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            return ((QlmServiceSoap)this).RenewSubscriptionAsync(inValue);
        }
        
        /// <summary>
        /// The Advanced attribute hides this member from ordinary IntelliSense listings; it
        /// forwards the request unchanged to the channel proxy, whose task finishes with the
        /// service reply or fails with its fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionExResponse> QlmServiceSoap.RenewSubscriptionExAsync(RenewSubscriptionExRequest request) {
            return base.Channel.RenewSubscriptionExAsync(request);
        }
        
        /// <summary>
        /// Follows the RenewSubscriptionAsync pattern and adds quantity, the floating flag and the
        /// productProperties string; none of the arguments are checked here before they are sent.
        /// </summary>
        public System.Threading.Tasks.Task<RenewSubscriptionExResponse> RenewSubscriptionExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties) {
            RenewSubscriptionExRequest inValue = new RenewSubscriptionExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            inValue.quantity = quantity;
            inValue.floating = floating;
            inValue.productProperties = productProperties;
            return ((QlmServiceSoap)this).RenewSubscriptionExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionEx2Response> QlmServiceSoap.RenewSubscriptionEx2Async(RenewSubscriptionEx2Request request) {
            return base.Channel.RenewSubscriptionEx2Async(request);
        }
        
        /// <summary>
        /// Same as the Ex overload plus qlmVersion, which is copied into its own field on the Ex2
        /// request.
        /// </summary>
        public System.Threading.Tasks.Task<RenewSubscriptionEx2Response> RenewSubscriptionEx2Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties, string qlmVersion) {
            RenewSubscriptionEx2Request inValue = new RenewSubscriptionEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            inValue.quantity = quantity;
            inValue.floating = floating;
            inValue.productProperties = productProperties;
            inValue.qlmVersion = qlmVersion;
            return ((QlmServiceSoap)this).RenewSubscriptionEx2Async(inValue);
        }

        /// <summary>
        /// These calls send no arguments and return a Task with no result, so a caller learns only
        /// whether the call completed or faulted.
        /// </summary>
        public System.Threading.Tasks.Task RenewSubscriptionHttpAsync() {
            return base.Channel.RenewSubscriptionHttpAsync();
        }
        
        public System.Threading.Tasks.Task RenewMaintenancePlanAsync() {
            return base.Channel.RenewMaintenancePlanAsync();
        }
        
        public System.Threading.Tasks.Task QlmWebHookHandlerAsync() {
            return base.Channel.QlmWebHookHandlerAsync();
        }
        
        public System.Threading.Tasks.Task EnableMaintenancePlanAsync() {
            return base.Channel.EnableMaintenancePlanAsync();
        }
        
        public System.Threading.Tasks.Task ReleaseLicenseHttpAsync() {
            return base.Channel.ReleaseLicenseHttpAsync();
        }
        
        public System.Threading.Tasks.Task RevokeLicenseHttpAsync() {
            return base.Channel.RevokeLicenseHttpAsync();
        }
        
        public System.Threading.Tasks.Task GetLatestVersionHttpAsync() {
            return base.Channel.GetLatestVersionHttpAsync();
        }
        
        public System.Threading.Tasks.Task GetRecentOrdersHttpAsync() {
            return base.Channel.GetRecentOrdersHttpAsync();
        }
        
        public System.Threading.Tasks.Task GetLicensesHttpAsync() {
            return base.Channel.GetLicensesHttpAsync();
        }
        
        public System.Threading.Tasks.Task GetActivationLogHttpAsync() {
            return base.Channel.GetActivationLogHttpAsync();
        }
    }
}
#pragma warning restore 1591
