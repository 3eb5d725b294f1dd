#pragma warning disable 1591

namespace QlmAspService {
    public partial class QlmServiceSoapClient : global::System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Copies every argument, including computerType and affiliateID, into an
        /// ActivateKeyByFieldRequest and sends it through the same interface dispatch as the other
        /// overloads. The returned task finishes when the service replies; a SOAP fault or
        /// transport error shows up when the task is awaited, not here.
        /// </summary>
        public global::System.Threading.Tasks.Task<ActivateKeyByFieldResponse> ActivateKeyByFieldAsync(QlmSoapHeader QlmSoapHeader, string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
		    ActivateKeyByFieldRequest inValue = new ActivateKeyByFieldRequest();
		    inValue.QlmSoapHeader = QlmSoapHeader;
		    inValue.eFieldName = eFieldName;
		    inValue.fieldValue = fieldValue;
		    inValue.email = email;
		    inValue.pcid = pcid;
		    inValue.computerName = computerName;
		    inValue.productID = productID;
		    inValue.majorVersion = majorVersion;
		    inValue.minorVersion = minorVersion;
		    inValue.qlmVersion = qlmVersion;
		    inValue.userData1 = userData1;
		    inValue.affiliateID = affiliateID;
		    inValue.computerType = computerType;
		    // The cast is needed because the request-taking method is an explicit interface
		    // implementation. Explicit members can only be called through the interface type, so
		    // without the cast this method could not reach it.
		    return ((QlmServiceSoap)(this)).ActivateKeyByFieldAsync(inValue);
        }
        
        /// <summary>
        /// EditorBrowsableState.Advanced hides these request-object methods from ordinary
        /// IntelliSense lists. Callers are steered toward the overloads that take flat parameters.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ActivateKeyByEmailResponse> QlmServiceSoap.ActivateKeyByEmailAsync(ActivateKeyByEmailRequest request) {
            // Sends the request through the channel proxy that ClientBase creates on first use.
            // That proxy is tied to the endpoint and binding the client was built with, so the
            // request goes to that endpoint.
            return base.Channel.ActivateKeyByEmailAsync(request);
        }
        
        /// <summary>
        /// Covers the smallest activation call: a header, an email, a pcid, a product ID and a
        /// major and minor version, with no computer name or user data.
        /// </summary>
        public global::System.Threading.Tasks.Task<ActivateKeyByEmailResponse> ActivateKeyByEmailAsync(QlmSoapHeader QlmSoapHeader, string eEmail, string pcid, int productID, int majorVersion, int minorVersion) {
		    ActivateKeyByEmailRequest inValue = new ActivateKeyByEmailRequest();
		    inValue.QlmSoapHeader = QlmSoapHeader;
		    inValue.eEmail = eEmail;
		    inValue.pcid = pcid;
		    inValue.productID = productID;
		    inValue.majorVersion = majorVersion;
		    inValue.minorVersion = minorVersion;
		    return ((QlmServiceSoap)(this)).ActivateKeyByEmailAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationResponse> QlmServiceSoap.RequestAuthorizationCodeForActivationAsync(RequestAuthorizationCodeForActivationRequest request) {
            return base.Channel.RequestAuthorizationCodeForActivationAsync(request);
        }
        
        /// <summary>
        /// Adds a mobile value next to the email. Both strings are passed on unchanged; the code
        /// does not decide which one the service uses.
        /// </summary>
        public global::System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationResponse> RequestAuthorizationCodeForActivationAsync(QlmSoapHeader QlmSoapHeader, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion) {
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
        global::System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationExResponse> QlmServiceSoap.RequestAuthorizationCodeForActivationExAsync(RequestAuthorizationCodeForActivationExRequest request) {
            return base.Channel.RequestAuthorizationCodeForActivationExAsync(request);
        }
        
        /// <summary>
        /// Extends the plain authorization-code request with authProvider and accessToken. The
        /// provider number and the token go out exactly as given, with no checks in this code.
        /// </summary>
        public global::System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationExResponse> RequestAuthorizationCodeForActivationExAsync(QlmSoapHeader QlmSoapHeader, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken) {
		    RequestAuthorizationCodeForActivationExRequest inValue = new RequestAuthorizationCodeForActivationExRequest();
		    inValue.QlmSoapHeader = QlmSoapHeader;
		    inValue.eEmail = eEmail;
		    inValue.mobile = mobile;
		    inValue.pcid = pcid;
		    inValue.productID = productID;
		    inValue.majorVersion = majorVersion;
		    inValue.minorVersion = minorVersion;
		    // accessToken is placed in the request body, so anything that logs the message will
		    // record the token.
		    inValue.authProvider = authProvider;
		    inValue.accessToken = accessToken;
		    return ((QlmServiceSoap)(this)).RequestAuthorizationCodeForActivationExAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeResponse> QlmServiceSoap.ActivateKeyByAuthorizationCodeAsync(ActivateKeyByAuthorizationCodeRequest request) {
            return base.Channel.ActivateKeyByAuthorizationCodeAsync(request);
        }
        
        /// <summary>
        /// Sends an authorization code along with the same machine and product details that the
        /// field-based activation sends.
        /// </summary>
        public global::System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeResponse> ActivateKeyByAuthorizationCodeAsync(QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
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
        global::System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeExResponse> QlmServiceSoap.ActivateKeyByAuthorizationCodeExAsync(ActivateKeyByAuthorizationCodeExRequest request) {
            return base.Channel.ActivateKeyByAuthorizationCodeExAsync(request);
        }
        
        /// <summary>
        /// Extends the authorization-code activation with an email and an appVersion. Every other
        /// field is filled the same way as in the shorter overload.
        /// </summary>
        public global::System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeExResponse> ActivateKeyByAuthorizationCodeExAsync(QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion) {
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
		    // These two values exist only on the Ex request type. Leaving them null still sends a
		    // valid request object, since nothing here requires them.
		    inValue.email = email;
		    inValue.appVersion = appVersion;
		    return ((QlmServiceSoap)(this)).ActivateKeyByAuthorizationCodeExAsync(inValue);
        }
        
        /// <summary>
        /// Forwards an already built Ex2 request to the channel, just like the other explicit
        /// methods. A caller must build the request object itself and go through the QlmServiceSoap
        /// interface to reach this method.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeEx2Response> QlmServiceSoap.ActivateKeyByAuthorizationCodeEx2Async(ActivateKeyByAuthorizationCodeEx2Request request) {
            return base.Channel.ActivateKeyByAuthorizationCodeEx2Async(request);
        }
    }
}
#pragma warning restore 1591
