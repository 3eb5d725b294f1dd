/*
 * Exposes the SOAP service's asynchronous license-validation, license-file and user-update
 * operations on a client built on ClientBase. Most methods pass their arguments unchanged to the
 * channel that ClientBase holds and return that call's task, so no work happens here beyond the
 * cast. A few methods instead take a header and loose values, copy them into a request message
 * object, and call the message-typed interface member through this client, so callers never build
 * the wrappers themselves. Those message-typed members are implemented explicitly and hidden from
 * editor listings, and the ones shown simply hand the request to the channel.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : global::System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Fills a new UpdateUserEx4Request from the header and the two values, then calls through
        /// the interface cast. The cast is what reaches the message-typed member, whichever way
        /// this class implements it.
        /// </summary>
        public global::System.Threading.Tasks.Task<UpdateUserEx4Response> UpdateUserEx4Async(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, QlmCustomerInfo customerInfo) {
            UpdateUserEx4Request inValue = new UpdateUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePreviousEmail = ePreviousEmail;
            inValue.customerInfo = customerInfo;
            return ((QlmServiceSoap)(this)).UpdateUserEx4Async(inValue);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task UpdateUserInformationAsync() {
            // Parameterless operations like this one return a plain Task, so a caller only learns
            // whether the channel call completed or failed.
            return ((QlmServiceSoap)(base.Channel)).UpdateUserInformationAsync();
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task SubscribeToMailListHttpAsync() {
            return ((QlmServiceSoap)(base.Channel)).SubscribeToMailListHttpAsync();
        }

        /// <remarks/>
        public global::System.Threading.Tasks.Task DisableMaintenancePlanNotificationHttpAsync() {
            return ((QlmServiceSoap)(base.Channel)).DisableMaintenancePlanNotificationHttpAsync();
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task UpgradeLicenseAsync() {
            return ((QlmServiceSoap)(base.Channel)).UpgradeLicenseAsync();
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task UpdateLicenseHttpAsync() {
            return ((QlmServiceSoap)(base.Channel)).UpdateLicenseHttpAsync();
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<string> ValidateLicenseKeyAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email) {
            // Arguments go to the channel in the same order the contract declares, and the string
            // result is returned exactly as the channel yields it, with no parsing on this side.
            return ((QlmServiceSoap)(base.Channel)).ValidateLicenseKeyAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<string> ValidateLicenseKeyExAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            // Adds product and version numbers and the oaep and sign flags to the basic validation
            // call. The client only forwards these values and does not act on them.
            return ((QlmServiceSoap)(base.Channel)).ValidateLicenseKeyExAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<string> ValidateLicenseKeyEx2Async(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            // The extra aLogUserData1 string comes right after userData1. Because most parameters
            // are strings, swapping two of them at a call site would still compile.
            return ((QlmServiceSoap)(base.Channel)).ValidateLicenseKeyEx2Async(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<string> GetLicenseFileAsync(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            // The activation key, computer key and computer ID are all strings passed by position,
            // so their order must match the signature.
            return ((QlmServiceSoap)(base.Channel)).GetLicenseFileAsync(activationKey, computerKey, computerID, productID, majorVersion, minorVersion, oaep, sign);
        }
        
        /// <remarks/>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ValidateLicenseHttpResponse> QlmServiceSoap.ValidateLicenseHttpAsync(ValidateLicenseHttpRequest request) {
            // This explicit member is reachable only through a QlmServiceSoap reference, which is
            // why the header overload below casts this client before calling it.
            return ((QlmServiceSoap)(base.Channel)).ValidateLicenseHttpAsync(request);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<ValidateLicenseHttpResponse> ValidateLicenseHttpAsync(QlmSoapHeader QlmSoapHeader) {
            // Wraps just the header in a new request, since this operation takes no other input.
            ValidateLicenseHttpRequest inValue = new ValidateLicenseHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).ValidateLicenseHttpAsync(inValue);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task ValidateLicenseAsync() {
            return ((QlmServiceSoap)(base.Channel)).ValidateLicenseAsync();
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task GetLicenseFileHttpAsync() {
            return ((QlmServiceSoap)(base.Channel)).GetLicenseFileHttpAsync();
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task ActivateKeyAsync() {
            return ((QlmServiceSoap)(base.Channel)).ActivateKeyAsync();
        }
        
        /// <remarks/>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<RenewSubscriptionResponse> QlmServiceSoap.RenewSubscriptionAsync(RenewSubscriptionRequest request) {
            // Passes the request that the caller built to the channel unchanged.
            return ((QlmServiceSoap)(base.Channel)).RenewSubscriptionAsync(request);
        }
    }
}
