/*
 * Sends license-key and user-account requests to a remote SOAP service through a WCF client
 * channel. Each operation has two methods. A public method copies its loose arguments into a
 * request message object. An explicit implementation of the QlmServiceSoap interface then passes
 * that message to base.Channel and returns the channel's task unchanged. The public methods reach
 * the channel only by casting this to the interface, so every call in this file leaves the client
 * at one place per operation. OpenAsync turns the begin/end open pair into a Task so a caller can
 * await opening the channel.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Because this is an explicit interface implementation, it can be called only through a
        /// QlmServiceSoap reference, and the attribute keeps it out of ordinary completion lists.
        /// It forwards the request untouched, so the header and every field must already be filled
        /// in by whoever built the message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByBasicAuthenticationResponse> QlmServiceSoap.ActivateKeyByBasicAuthenticationAsync(ActivateKeyByBasicAuthenticationRequest request) {
            return base.Channel.ActivateKeyByBasicAuthenticationAsync(request);
        }
        
        /// <summary>
        /// Each argument is copied one-to-one into the field of the same name. Nothing is checked,
        /// so a null string or a zero productID or version goes into the message exactly as passed,
        /// and any refusal can only come back from the service.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyByBasicAuthenticationResponse> ActivateKeyByBasicAuthenticationAsync(QlmSoapHeader QlmSoapHeader, string username, string ePwd, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string appVersion, bool incrementActivationCount) {
            ActivateKeyByBasicAuthenticationRequest inValue = new ActivateKeyByBasicAuthenticationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.username = username;
            inValue.ePwd = ePwd;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            inValue.appVersion = appVersion;
            inValue.incrementActivationCount = incrementActivationCount;
            // The cast selects the explicit implementation above. No public overload takes a
            // single request object, so this call would not compile without the cast.
            return ((QlmServiceSoap)(this)).ActivateKeyByBasicAuthenticationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AuthenticateUserResponse> QlmServiceSoap.AuthenticateUserAsync(AuthenticateUserRequest request) {
            return base.Channel.AuthenticateUserAsync(request);
        }
        
        /// <summary>
        /// This follows the same copy-then-forward pattern with only the header, username and ePwd,
        /// and returns the response task without awaiting it.
        /// </summary>
        public System.Threading.Tasks.Task<AuthenticateUserResponse> AuthenticateUserAsync(QlmSoapHeader QlmSoapHeader, string username, string ePwd) {
            AuthenticateUserRequest inValue = new AuthenticateUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.username = username;
            inValue.ePwd = ePwd;
            return ((QlmServiceSoap)(this)).AuthenticateUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsLicenseKeyValidResponse> QlmServiceSoap.IsLicenseKeyValidAsync(IsLicenseKeyValidRequest request) {
            return base.Channel.IsLicenseKeyValidAsync(request);
        }
        
        /// <summary>
        /// Only the header and eActivationKey are sent. The response type carries whatever the
        /// service returns, and this method adds no interpretation of it.
        /// </summary>
        public System.Threading.Tasks.Task<IsLicenseKeyValidResponse> IsLicenseKeyValidAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            IsLicenseKeyValidRequest inValue = new IsLicenseKeyValidRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).IsLicenseKeyValidAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsLicenseKeyActivatedResponse> QlmServiceSoap.IsLicenseKeyActivatedAsync(IsLicenseKeyActivatedRequest request) {
            return base.Channel.IsLicenseKeyActivatedAsync(request);
        }
        
        /// <summary>
        /// Compared with IsLicenseKeyValidAsync, this request also carries computerID alongside the
        /// key. Otherwise the two methods are built the same way.
        /// </summary>
        public System.Threading.Tasks.Task<IsLicenseKeyActivatedResponse> IsLicenseKeyActivatedAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            IsLicenseKeyActivatedRequest inValue = new IsLicenseKeyActivatedRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).IsLicenseKeyActivatedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetRemainingActivationsResponse> QlmServiceSoap.GetRemainingActivationsAsync(GetRemainingActivationsRequest request) {
            return base.Channel.GetRemainingActivationsAsync(request);
        }
        
        /// <summary>
        /// This method has the same shape as IsLicenseKeyValidAsync, with only the request and
        /// response types differing.
        /// </summary>
        public System.Threading.Tasks.Task<GetRemainingActivationsResponse> GetRemainingActivationsAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            GetRemainingActivationsRequest inValue = new GetRemainingActivationsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).GetRemainingActivationsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetOrderStatusResponse> QlmServiceSoap.GetOrderStatusAsync(GetOrderStatusRequest request) {
            return base.Channel.GetOrderStatusAsync(request);
        }
        
        /// <summary>
        /// This uses the same single-key pattern, and it is the last operation in this file
        /// forwarded through the channel.
        /// </summary>
        public System.Threading.Tasks.Task<GetOrderStatusResponse> GetOrderStatusAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            GetOrderStatusRequest inValue = new GetOrderStatusRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).GetOrderStatusAsync(inValue);
        }
        
        /// <summary>
        /// FromAsync starts BeginOpen at once with no callback or state and calls EndOpen when it
        /// completes, so a failure while opening surfaces from the returned task. Both members are
        /// reached through the ICommunicationObject casts, and the method is virtual so a derived
        /// client may replace it.
        /// </summary>
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
    }
}
