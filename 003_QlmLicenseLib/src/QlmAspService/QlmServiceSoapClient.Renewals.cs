#pragma warning disable 1591

namespace QlmAspService {
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Copies the arguments into a new request and awaits nothing itself, so the returned task
        /// is whatever the request-taking interface member returns. The cast to QlmServiceSoap is
        /// needed because that member is implemented explicitly and cannot be called through the
        /// class type.
        /// </summary>
        public System.Threading.Tasks.Task<RenewSubscriptionResponse> RenewSubscriptionAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate) {
            RenewSubscriptionRequest inValue = new RenewSubscriptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            return ((QlmServiceSoap)(this)).RenewSubscriptionAsync(inValue);
        }
        
        /// <summary>
        /// The Advanced browsable state keeps these request-object overloads out of default
        /// IntelliSense lists. The request is sent as built, so callers must fill every field.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionExResponse> QlmServiceSoap.RenewSubscriptionExAsync(RenewSubscriptionExRequest request) {
            return base.Channel.RenewSubscriptionExAsync(request);
        }
        
        /// <summary>
        /// Like the basic renewal, but also sends quantity, the floating flag and the
        /// productProperties string in the same request object.
        /// </summary>
        public System.Threading.Tasks.Task<RenewSubscriptionExResponse> RenewSubscriptionExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties) {
            RenewSubscriptionExRequest inValue = new RenewSubscriptionExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            inValue.quantity = quantity;
            inValue.floating = floating;
            inValue.productProperties = productProperties;
            return ((QlmServiceSoap)(this)).RenewSubscriptionExAsync(inValue);
        }
        
        /// <summary>
        /// Passes the request straight through, just like the Ex member above.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionEx2Response> QlmServiceSoap.RenewSubscriptionEx2Async(RenewSubscriptionEx2Request request) {
            return base.Channel.RenewSubscriptionEx2Async(request);
        }
        
        /// <summary>
        /// Carries every Ex field plus qlmVersion. A null string argument is stored as null, since
        /// no defaults are applied here.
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
            return ((QlmServiceSoap)(this)).RenewSubscriptionEx2Async(inValue);
        }
        
        /// <summary>
        /// Declares no request or response types, so the returned Task signals only completion or
        /// failure and carries no data.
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
        
        /// <summary>
        /// Like the other parameterless calls, this one only forwards to the channel and yields no
        /// result value.
        /// </summary>
        public System.Threading.Tasks.Task GetActivationLogHttpAsync() {
            return base.Channel.GetActivationLogHttpAsync();
        }
    }
}

#pragma warning restore 1591
