namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <remarks/>
        public System.Threading.Tasks.Task<RenewSubscriptionResponse> RenewSubscriptionAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate) {
            RenewSubscriptionRequest inValue = new RenewSubscriptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            return ((QlmServiceSoap)(this)).RenewSubscriptionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionExResponse> QlmServiceSoap.RenewSubscriptionExAsync(RenewSubscriptionExRequest request) {
            return base.Channel.RenewSubscriptionExAsync(request);
        }
        
        /// <remarks/>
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
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionEx2Response> QlmServiceSoap.RenewSubscriptionEx2Async(RenewSubscriptionEx2Request request) {
            return base.Channel.RenewSubscriptionEx2Async(request);
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        public System.Threading.Tasks.Task RenewSubscriptionHttpAsync() {
            return base.Channel.RenewSubscriptionHttpAsync();
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task RenewMaintenancePlanAsync() {
            return base.Channel.RenewMaintenancePlanAsync();
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task QlmWebHookHandlerAsync() {
            return base.Channel.QlmWebHookHandlerAsync();
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task EnableMaintenancePlanAsync() {
            return base.Channel.EnableMaintenancePlanAsync();
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task ReleaseLicenseHttpAsync() {
            return base.Channel.ReleaseLicenseHttpAsync();
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task RevokeLicenseHttpAsync() {
            return base.Channel.RevokeLicenseHttpAsync();
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task GetLatestVersionHttpAsync() {
            return base.Channel.GetLatestVersionHttpAsync();
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task GetRecentOrdersHttpAsync() {
            return base.Channel.GetRecentOrdersHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task GetLicensesHttpAsync() {
            return base.Channel.GetLicensesHttpAsync();
        }

        /// <remarks/>
        public System.Threading.Tasks.Task GetActivationLogHttpAsync() {
            return base.Channel.GetActivationLogHttpAsync();
        }
    }
}
