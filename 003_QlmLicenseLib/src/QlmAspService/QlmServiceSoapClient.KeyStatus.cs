/*
 * Exposes license-key and user operations of a SOAP service as task-returning calls on a
 * channel-based client. Each operation has two overloads. A public one takes loose arguments and
 * copies them into a request message object. It then passes that object to an interface-only
 * overload, which hands it to the underlying channel. Every request carries a QlmSoapHeader
 * alongside its body fields, and each call returns the channel's task without awaiting it, so
 * failures surface when the caller awaits. OpenAsync lets a caller open the communication channel
 * as a separate step.
 */
namespace QlmAspService {
    using System.ServiceModel;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <remarks/>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByBasicAuthenticationResponse> QlmServiceSoap.ActivateKeyByBasicAuthenticationAsync(ActivateKeyByBasicAuthenticationRequest request) {
            // This overload is reachable only through a QlmServiceSoap reference. The request
            // object goes to the channel unchanged, and the returned task completes with the
            // service response.
            return base.Channel.ActivateKeyByBasicAuthenticationAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ActivateKeyByBasicAuthenticationResponse> ActivateKeyByBasicAuthenticationAsync(QlmSoapHeader QlmSoapHeader, string username, string ePwd, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string appVersion, bool incrementActivationCount) {
            // Fields are set one by one from parameters of the same name. Swapping two arguments
            // of matching type, such as majorVersion and minorVersion or pcid and computerName,
            // compiles silently yet sends wrong values.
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
            // The cast is required because the single-request overload is an explicit interface
            // implementation and cannot be named on the class itself. The task is returned
            // unawaited.
            return ((QlmServiceSoap)(this)).ActivateKeyByBasicAuthenticationAsync(inValue);
        }
        
        /// <remarks/>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AuthenticateUserResponse> QlmServiceSoap.AuthenticateUserAsync(AuthenticateUserRequest request) {
            // Forwards the authentication request object directly to the channel without touching
            // its fields.
            return base.Channel.AuthenticateUserAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<AuthenticateUserResponse> AuthenticateUserAsync(QlmSoapHeader QlmSoapHeader, string username, string ePwd) {
            // Only the header, username and ePwd are sent. No product or computer fields are part
            // of this request.
            AuthenticateUserRequest inValue = new AuthenticateUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.username = username;
            inValue.ePwd = ePwd;
            return ((QlmServiceSoap)(this)).AuthenticateUserAsync(inValue);
        }
        
        /// <remarks/>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsLicenseKeyValidResponse> QlmServiceSoap.IsLicenseKeyValidAsync(IsLicenseKeyValidRequest request) {
            return base.Channel.IsLicenseKeyValidAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<IsLicenseKeyValidResponse> IsLicenseKeyValidAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            // eActivationKey is passed through as given. This client does no formatting or
            // checking of the key before sending it.
            IsLicenseKeyValidRequest inValue = new IsLicenseKeyValidRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).IsLicenseKeyValidAsync(inValue);
        }
        
        /// <remarks/>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsLicenseKeyActivatedResponse> QlmServiceSoap.IsLicenseKeyActivatedAsync(IsLicenseKeyActivatedRequest request) {
            return base.Channel.IsLicenseKeyActivatedAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<IsLicenseKeyActivatedResponse> IsLicenseKeyActivatedAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            // Differs from IsLicenseKeyValidAsync only by the added computerID field in the
            // request.
            IsLicenseKeyActivatedRequest inValue = new IsLicenseKeyActivatedRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).IsLicenseKeyActivatedAsync(inValue);
        }
        
        /// <remarks/>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetRemainingActivationsResponse> QlmServiceSoap.GetRemainingActivationsAsync(GetRemainingActivationsRequest request) {
            return base.Channel.GetRemainingActivationsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetRemainingActivationsResponse> GetRemainingActivationsAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            // GetRemainingActivationsAsync and GetOrderStatusAsync build requests of identical
            // shape, a header plus eActivationKey. They differ only in the message type and the
            // channel operation they reach.
            GetRemainingActivationsRequest inValue = new GetRemainingActivationsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).GetRemainingActivationsAsync(inValue);
        }
        
        /// <remarks/>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetOrderStatusResponse> QlmServiceSoap.GetOrderStatusAsync(GetOrderStatusRequest request) {
            return base.Channel.GetOrderStatusAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetOrderStatusResponse> GetOrderStatusAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            GetOrderStatusRequest inValue = new GetOrderStatusRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).GetOrderStatusAsync(inValue);
        }
        
        /// <remarks/>
        public virtual System.Threading.Tasks.Task OpenAsync() {
            // BeginOpen gets no callback or state because Task.Factory.FromAsync watches the
            // returned IAsyncResult and calls EndOpen itself when it completes, which also
            // rethrows any open failure into the task. Being virtual, it can be replaced in a
            // subclass.
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
    }
}
