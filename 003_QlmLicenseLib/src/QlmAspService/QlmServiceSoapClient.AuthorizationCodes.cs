/*
 * Part of a WCF SOAP client that sends six service operations, all async, whose names concern
 * activating keys and requesting authorization codes. Each operation has a pair of members: a
 * public overload that takes loose parameters, and an explicit implementation of the
 * QlmServiceSoap interface that takes a single request object. The overload copies every argument
 * into a new request object. It then calls the explicit member through the interface, which hands
 * the object to the channel held by ClientBase. No argument is checked or changed on the way, so
 * nulls and odd values go to the channel as given.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// The explicit interface member is the only point in this pair that touches the channel.
        /// The EditorBrowsable Advanced attribute hides it from IntelliSense by default, so callers
        /// normally see only the overload with loose parameters.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByEmailResponse> QlmServiceSoap.ActivateKeyByEmailAsync(ActivateKeyByEmailRequest request) {
            // The Task from the channel is returned as is, not awaited. Faults and timeouts
            // therefore reach the caller through that Task, or from the channel call itself, not
            // from this method.
            return base.Channel.ActivateKeyByEmailAsync(request);
        }
        
        /// <summary>
        /// A fresh request object is built on every call, so concurrent calls share no request
        /// state. The header argument rides inside the request object like any other field.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyByEmailResponse> ActivateKeyByEmailAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, string pcid, int productID, int majorVersion, int minorVersion) {
            ActivateKeyByEmailRequest inValue = new ActivateKeyByEmailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.pcid = pcid;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            // The cast is needed because an explicit interface member cannot be called through the
            // class type. It routes the call to the explicit member above, not back into this
            // overload.
            return ((QlmServiceSoap)(this)).ActivateKeyByEmailAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationResponse> QlmServiceSoap.RequestAuthorizationCodeForActivationAsync(RequestAuthorizationCodeForActivationRequest request) {
            return base.Channel.RequestAuthorizationCodeForActivationAsync(request);
        }
        
        /// <summary>
        /// Compared with the email activation call, this request adds a mobile field and otherwise
        /// copies the same kinds of values.
        /// </summary>
        public System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationResponse> RequestAuthorizationCodeForActivationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion) {
            RequestAuthorizationCodeForActivationRequest inValue = new RequestAuthorizationCodeForActivationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.mobile = mobile;
            inValue.pcid = pcid;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).RequestAuthorizationCodeForActivationAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationExResponse> QlmServiceSoap.RequestAuthorizationCodeForActivationExAsync(RequestAuthorizationCodeForActivationExRequest request) {
            return base.Channel.RequestAuthorizationCodeForActivationExAsync(request);
        }
        
        /// <summary>
        /// This is the only overload here that takes authProvider and accessToken. Both are copied
        /// after the version numbers, unchecked like the other arguments.
        /// </summary>
        public System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationExResponse> RequestAuthorizationCodeForActivationExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken) {
            RequestAuthorizationCodeForActivationExRequest inValue = new RequestAuthorizationCodeForActivationExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.mobile = mobile;
            inValue.pcid = pcid;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.authProvider = authProvider;
            inValue.accessToken = accessToken;
            return ((QlmServiceSoap)(this)).RequestAuthorizationCodeForActivationExAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeResponse> QlmServiceSoap.ActivateKeyByAuthorizationCodeAsync(ActivateKeyByAuthorizationCodeRequest request) {
            return base.Channel.ActivateKeyByAuthorizationCodeAsync(request);
        }
        
        /// <summary>
        /// This overload takes eAuthCode where the request methods above take eEmail. It adds the
        /// computer, version, user data, affiliate and computerType values that this request type
        /// carries.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeResponse> ActivateKeyByAuthorizationCodeAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
            ActivateKeyByAuthorizationCodeRequest inValue = new ActivateKeyByAuthorizationCodeRequest();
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
            return ((QlmServiceSoap)(this)).ActivateKeyByAuthorizationCodeAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeExResponse> QlmServiceSoap.ActivateKeyByAuthorizationCodeExAsync(ActivateKeyByAuthorizationCodeExRequest request) {
            return base.Channel.ActivateKeyByAuthorizationCodeExAsync(request);
        }
        
        /// <summary>
        /// The Ex form carries every field of the plain authorization code request plus email and
        /// appVersion. Keeping the assignments aligned helps when comparing the variants.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeExResponse> ActivateKeyByAuthorizationCodeExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion) {
            ActivateKeyByAuthorizationCodeExRequest inValue = new ActivateKeyByAuthorizationCodeExRequest();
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
            return ((QlmServiceSoap)(this)).ActivateKeyByAuthorizationCodeExAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeEx2Response> QlmServiceSoap.ActivateKeyByAuthorizationCodeEx2Async(ActivateKeyByAuthorizationCodeEx2Request request) {
            return base.Channel.ActivateKeyByAuthorizationCodeEx2Async(request);
        }
        
        /// <summary>
        /// Ex2 takes the same arguments as Ex plus a boolean, incrementActivationCount. The boolean
        /// is copied into the request object like the other fields.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeEx2Response> ActivateKeyByAuthorizationCodeEx2Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount) {
            ActivateKeyByAuthorizationCodeEx2Request inValue = new ActivateKeyByAuthorizationCodeEx2Request();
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
            // The new boolean is set last, after all the fields shared with Ex. It is forwarded
            // exactly as passed.
            inValue.incrementActivationCount = incrementActivationCount;
            // As in every pair, the call goes through the interface cast to reach the explicit
            // forwarder for this operation.
            return ((QlmServiceSoap)(this)).ActivateKeyByAuthorizationCodeEx2Async(inValue);
        }
    }
}
