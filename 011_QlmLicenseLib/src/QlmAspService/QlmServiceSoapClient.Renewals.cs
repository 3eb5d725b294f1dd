namespace QlmAspService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionResponse> QlmServiceSoap.RenewSubscriptionAsync(RenewSubscriptionRequest request) {
            return base.Channel.RenewSubscriptionAsync(request);
        }
        
        public System.Threading.Tasks.Task<RenewSubscriptionResponse> RenewSubscriptionAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate) {
            RenewSubscriptionRequest inValue = new RenewSubscriptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            return ((QlmServiceSoap)(this)).RenewSubscriptionAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionExResponse> QlmServiceSoap.RenewSubscriptionExAsync(RenewSubscriptionExRequest request) {
            return base.Channel.RenewSubscriptionExAsync(request);
        }
        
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
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionEx2Response> QlmServiceSoap.RenewSubscriptionEx2Async(RenewSubscriptionEx2Request request) {
            return base.Channel.RenewSubscriptionEx2Async(request);
        }
        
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
    }
}
