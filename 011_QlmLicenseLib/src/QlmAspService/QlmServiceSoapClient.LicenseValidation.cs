/*
 * Forwards license-validation, license-file and user-update SOAP operations from a client proxy to
 * the WCF channel supplied by ClientBase. Most methods pass their arguments straight to
 * base.Channel and return its task without awaiting it. Two operations carry a QlmSoapHeader: a
 * public overload packs the header and arguments into a request object, then casts this to the
 * service interface to reach a hidden explicit implementation, which hands the request to the
 * channel.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// EditorBrowsable Advanced hides this explicit implementation from IntelliSense, steering
        /// callers to the header overload below, which builds the request and routes here.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UpdateUserEx4Response> QlmAspService.QlmServiceSoap.UpdateUserEx4Async(UpdateUserEx4Request request) {
            return base.Channel.UpdateUserEx4Async(request);
        }
        
        /// <summary>
        /// Both methods share a name, so casting this to QlmServiceSoap is what selects the
        /// explicit implementation above instead of calling this overload again.
        /// </summary>
        public global::System.Threading.Tasks.Task<UpdateUserEx4Response> UpdateUserEx4Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePreviousEmail, QlmAspService.QlmCustomerInfo customerInfo) {
            UpdateUserEx4Request inValue = new UpdateUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePreviousEmail = ePreviousEmail;
            inValue.customerInfo = customerInfo;
            return ((QlmServiceSoap)(this)).UpdateUserEx4Async(inValue);
        }
        
        /// <summary>
        /// Takes no arguments and returns a Task with no result value, so awaiting it only signals
        /// that the channel call finished.
        /// </summary>
        public global::System.Threading.Tasks.Task UpdateUserInformationAsync() {
            return base.Channel.UpdateUserInformationAsync();
        }
        
        public global::System.Threading.Tasks.Task SubscribeToMailListHttpAsync() {
            return base.Channel.SubscribeToMailListHttpAsync();
        }
        
        public global::System.Threading.Tasks.Task DisableMaintenancePlanNotificationHttpAsync() {
            return base.Channel.DisableMaintenancePlanNotificationHttpAsync();
        }
        
        public global::System.Threading.Tasks.Task UpgradeLicenseAsync() {
            return base.Channel.UpgradeLicenseAsync();
        }
        
        public global::System.Threading.Tasks.Task UpdateLicenseHttpAsync() {
            return base.Channel.UpdateLicenseHttpAsync();
        }
        
        /// <summary>
        /// Arguments go to the channel in the same order, and the returned string is whatever the
        /// service replies.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> ValidateLicenseKeyAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email) {
            return base.Channel.ValidateLicenseKeyAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email);
        }

        /// <summary>
        /// The Ex form adds product ID, major and minor version and the oaep and sign flags, all
        /// passed to the channel unchanged.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> ValidateLicenseKeyExAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            return base.Channel.ValidateLicenseKeyExAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign);
        }

        /// <summary>
        /// Differs from the Ex form only by aLogUserData1, which sits between userData1 and
        /// affiliateID. Its neighbours are also strings, so swapping these positional arguments
        /// would still compile.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> ValidateLicenseKeyEx2Async(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            return base.Channel.ValidateLicenseKeyEx2Async(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign);
        }
        
        /// <summary>
        /// Uses the key, computer and product values but no user, affiliate or email data.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> GetLicenseFileAsync(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            return base.Channel.GetLicenseFileAsync(activationKey, computerKey, computerID, productID, majorVersion, minorVersion, oaep, sign);
        }
        
        /// <summary>
        /// Reached only through the cast in the header overload below, mirroring the update
        /// wrapper.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ValidateLicenseHttpResponse> QlmAspService.QlmServiceSoap.ValidateLicenseHttpAsync(ValidateLicenseHttpRequest request) {
            return base.Channel.ValidateLicenseHttpAsync(request);
        }
        
        /// <summary>
        /// Only the header is set on the request, so the header is the sole input this validation
        /// call sends.
        /// </summary>
        public global::System.Threading.Tasks.Task<ValidateLicenseHttpResponse> ValidateLicenseHttpAsync(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            ValidateLicenseHttpRequest inValue = new ValidateLicenseHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).ValidateLicenseHttpAsync(inValue);
        }
        
        /// <summary>
        /// Like the other parameterless calls here, this returns a Task with no result value.
        /// </summary>
        public global::System.Threading.Tasks.Task ValidateLicenseAsync() {
            return base.Channel.ValidateLicenseAsync();
        }
        
        public global::System.Threading.Tasks.Task GetLicenseFileHttpAsync() {
            return base.Channel.GetLicenseFileHttpAsync();
        }
        
        public global::System.Threading.Tasks.Task ActivateKeyAsync() {
            return base.Channel.ActivateKeyAsync();
        }
    }
}
