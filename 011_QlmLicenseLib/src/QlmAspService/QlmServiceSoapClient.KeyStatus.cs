/*
 * Sends a group of license-key operations, as asynchronous SOAP calls, through this WCF client.
 * Each operation comes as a pair of methods. The public overload copies its flat arguments, along
 * with the QlmSoapHeader, into a new request object. It then calls the operation through the
 * QlmServiceSoap interface, and the explicit interface implementation passes that request to
 * ClientBase's Channel, which returns the response as a Task. No argument is checked, trimmed or
 * defaulted on the way, so nulls and out-of-range numbers reach the service as given.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// Builds the request for activation by authorization code. Each parameter is copied
        /// one-to-one into a field of the same name, and the boolean incrementActivationCount is
        /// passed through unchanged for the service to act on.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ActivateKeyByAuthorizationCodeEx2Response> ActivateKeyByAuthorizationCodeEx2Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount) {
            QlmAspService.ActivateKeyByAuthorizationCodeEx2Request inValue = new QlmAspService.ActivateKeyByAuthorizationCodeEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eAuthCode = eAuthCode;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            inValue.email = email;
            inValue.appVersion = appVersion;
            inValue.incrementActivationCount = incrementActivationCount;
            // The cast is required because the request-taking overload is implemented explicitly
            // on the interface. Without the cast, overload resolution on the class would only see
            // the public flat-argument methods.
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyByAuthorizationCodeEx2Async(inValue);
        }
        
        /// <summary>
        /// Marking the request-object overload as Advanced hides it from IntelliSense by default,
        /// so callers normally see the flat-argument version.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyByBasicAuthenticationResponse> QlmAspService.QlmServiceSoap.ActivateKeyByBasicAuthenticationAsync(QlmAspService.ActivateKeyByBasicAuthenticationRequest request) {
            // The request is passed to Channel as it is and the Task is returned without awaiting.
            // Faults from the transport or the service therefore surface when the caller awaits
            // the Task.
            return base.Channel.ActivateKeyByBasicAuthenticationAsync(request);
        }
        
        /// <summary>
        /// Mirrors the authorization-code activation, but identifies the caller by username and
        /// ePwd and has no email field. The order of the assignments below does not matter, because
        /// the request is only sent once the return line runs.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ActivateKeyByBasicAuthenticationResponse> ActivateKeyByBasicAuthenticationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string username, string ePwd, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string appVersion, bool incrementActivationCount) {
            QlmAspService.ActivateKeyByBasicAuthenticationRequest inValue = new QlmAspService.ActivateKeyByBasicAuthenticationRequest();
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
            // Routes through the interface in the same way, so the request-object path and this
            // convenience path send identical messages.
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyByBasicAuthenticationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AuthenticateUserResponse> QlmAspService.QlmServiceSoap.AuthenticateUserAsync(QlmAspService.AuthenticateUserRequest request) {
            return base.Channel.AuthenticateUserAsync(request);
        }
        
        /// <summary>
        /// Carries only the header and the credentials, and each goes into the request field of the
        /// same name. Whether those credentials are accepted is decided by the service, not here.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AuthenticateUserResponse> AuthenticateUserAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string username, string ePwd) {
            QlmAspService.AuthenticateUserRequest inValue = new QlmAspService.AuthenticateUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.username = username;
            inValue.ePwd = ePwd;
            return ((QlmAspService.QlmServiceSoap)(this)).AuthenticateUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IsLicenseKeyValidResponse> QlmAspService.QlmServiceSoap.IsLicenseKeyValidAsync(QlmAspService.IsLicenseKeyValidRequest request) {
            return base.Channel.IsLicenseKeyValidAsync(request);
        }
        
        /// <summary>
        /// Takes a single key string. The header is set first only by convention, since every field
        /// is plain assignment on a fresh request.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.IsLicenseKeyValidResponse> IsLicenseKeyValidAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            QlmAspService.IsLicenseKeyValidRequest inValue = new QlmAspService.IsLicenseKeyValidRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmAspService.QlmServiceSoap)(this)).IsLicenseKeyValidAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IsLicenseKeyActivatedResponse> QlmAspService.QlmServiceSoap.IsLicenseKeyActivatedAsync(QlmAspService.IsLicenseKeyActivatedRequest request) {
            return base.Channel.IsLicenseKeyActivatedAsync(request);
        }
        
        /// <summary>
        /// Adds computerID to the key check, so the same key can get different answers for
        /// different machines. Passing null sends the request with that field unset rather than
        /// failing locally.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.IsLicenseKeyActivatedResponse> IsLicenseKeyActivatedAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            QlmAspService.IsLicenseKeyActivatedRequest inValue = new QlmAspService.IsLicenseKeyActivatedRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmAspService.QlmServiceSoap)(this)).IsLicenseKeyActivatedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetRemainingActivationsResponse> QlmAspService.QlmServiceSoap.GetRemainingActivationsAsync(QlmAspService.GetRemainingActivationsRequest request) {
            return base.Channel.GetRemainingActivationsAsync(request);
        }
        
        /// <summary>
        /// Reads the remaining activations for a key. This overload changes nothing itself; any
        /// count comes back in the response object from the service.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetRemainingActivationsResponse> GetRemainingActivationsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            QlmAspService.GetRemainingActivationsRequest inValue = new QlmAspService.GetRemainingActivationsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmAspService.QlmServiceSoap)(this)).GetRemainingActivationsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetOrderStatusResponse> QlmAspService.QlmServiceSoap.GetOrderStatusAsync(QlmAspService.GetOrderStatusRequest request) {
            return base.Channel.GetOrderStatusAsync(request);
        }
        
        /// <summary>
        /// Follows the same one-key pattern as the validity and remaining-activation queries,
        /// differing only in the request and response types. Adding an operation means writing both
        /// the explicit Channel forwarder and a public overload like this one.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetOrderStatusResponse> GetOrderStatusAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            QlmAspService.GetOrderStatusRequest inValue = new QlmAspService.GetOrderStatusRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmAspService.QlmServiceSoap)(this)).GetOrderStatusAsync(inValue);
        }
    }
}
