/*
 * Sends license activation, reactivation and authorization-code requests to a SOAP service
 * asynchronously, as part of a WCF client class. Most operations come in pairs. A public overload
 * takes loose arguments, copies each one into a request message object, and calls the
 * message-level method through a QlmServiceSoap cast. That method is an explicit interface
 * implementation that passes the message straight to base.Channel, the proxy ClientBase maintains.
 * The methods share no state of their own beyond that channel, and the returned Task completes
 * with the matching response message.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Because this is an explicit interface implementation, it can only be called through a
        /// QlmServiceSoap reference. The Advanced EditorBrowsable state also keeps this
        /// message-level form out of default IntelliSense listings.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> QlmServiceSoap.ActivateLicenseKeyFromArgsAsync(ActivateLicenseKeyFromArgsRequest request) {
            // The channel's task is returned without awaiting, so the caller sees both the
            // response and any communication fault through that task.
            return base.Channel.ActivateLicenseKeyFromArgsAsync(request);
        }
        
        /// <summary>
        /// Arguments are copied into the request as given, with no checks. A null key or null
        /// arguments object is sent as a null field rather than rejected here.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> ActivateLicenseKeyFromArgsAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, QlmArguments qlmArguments) {
            ActivateLicenseKeyFromArgsRequest inValue = new ActivateLicenseKeyFromArgsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.qlmArguments = qlmArguments;
            // The interface cast is required. No public overload of this name takes a request
            // object, so without the cast the call would not compile.
            return ((QlmServiceSoap)(this)).ActivateLicenseKeyFromArgsAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReactivateLicenseResponse> QlmServiceSoap.ReactivateLicenseAsync(ReactivateLicenseRequest request) {
            return base.Channel.ReactivateLicenseAsync(request);
        }
        
        /// <summary>
        /// The reactivation variants grow by fields. Ex adds clientVersion, and Ex2 adds
        /// computerName and qlmVersion. All three build their request the same way, so a new field
        /// must be assigned here as well as declared on the request type.
        /// </summary>
        public System.Threading.Tasks.Task<ReactivateLicenseResponse> ReactivateLicenseAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion) {
            ReactivateLicenseRequest inValue = new ReactivateLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.pcid = pcid;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).ReactivateLicenseAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReactivateLicenseExResponse> QlmServiceSoap.ReactivateLicenseExAsync(ReactivateLicenseExRequest request) {
            return base.Channel.ReactivateLicenseExAsync(request);
        }
        
        /// <summary>
        /// The argument order matches ReactivateLicenseAsync, with clientVersion appended last.
        /// Code switching between the two variants only needs one extra argument.
        /// </summary>
        public System.Threading.Tasks.Task<ReactivateLicenseExResponse> ReactivateLicenseExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion, string clientVersion) {
            ReactivateLicenseExRequest inValue = new ReactivateLicenseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.pcid = pcid;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.clientVersion = clientVersion;
            return ((QlmServiceSoap)(this)).ReactivateLicenseExAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReactivateLicenseEx2Response> QlmServiceSoap.ReactivateLicenseEx2Async(ReactivateLicenseEx2Request request) {
            return base.Channel.ReactivateLicenseEx2Async(request);
        }
        
        /// <summary>
        /// computerName comes before productID, while clientVersion and qlmVersion come last. For
        /// example, passing ("PC1", 5, 1, 0) fills computerName, productID, majorVersion and
        /// minorVersion in that order. Because several parameters are strings, swapped positional
        /// arguments still compile, so named arguments are safer.
        /// </summary>
        public System.Threading.Tasks.Task<ReactivateLicenseEx2Response> ReactivateLicenseEx2Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion) {
            ReactivateLicenseEx2Request inValue = new ReactivateLicenseEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.clientVersion = clientVersion;
            inValue.qlmVersion = qlmVersion;
            return ((QlmServiceSoap)(this)).ReactivateLicenseEx2Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByFieldResponse> QlmServiceSoap.ActivateKeyByFieldAsync(ActivateKeyByFieldRequest request) {
            return base.Channel.ActivateKeyByFieldAsync(request);
        }
        
        /// <summary>
        /// This call takes eight string parameters and four int parameters besides the header.
        /// computerType and affiliateID travel alongside the usual pcid and version fields, and
        /// each is assigned one-to-one below.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyByFieldResponse> ActivateKeyByFieldAsync(QlmSoapHeader QlmSoapHeader, string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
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
            return ((QlmServiceSoap)(this)).ActivateKeyByFieldAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByEmailResponse> QlmServiceSoap.ActivateKeyByEmailAsync(ActivateKeyByEmailRequest request) {
            return base.Channel.ActivateKeyByEmailAsync(request);
        }
        
        /// <summary>
        /// This has the same shape as ReactivateLicenseAsync, except that eEmail replaces the
        /// activation key and there is no computer name or client version.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyByEmailResponse> ActivateKeyByEmailAsync(QlmSoapHeader QlmSoapHeader, string eEmail, string pcid, int productID, int majorVersion, int minorVersion) {
            ActivateKeyByEmailRequest inValue = new ActivateKeyByEmailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.pcid = pcid;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).ActivateKeyByEmailAsync(inValue);
        }
        
        /// <summary>
        /// Callers reach this operation through a QlmServiceSoap reference and build the
        /// RequestAuthorizationCodeForActivationRequest themselves. Like the other forwarders, it
        /// returns the channel's task directly.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationResponse> QlmServiceSoap.RequestAuthorizationCodeForActivationAsync(RequestAuthorizationCodeForActivationRequest request) {
            return base.Channel.RequestAuthorizationCodeForActivationAsync(request);
        }
    }
}
