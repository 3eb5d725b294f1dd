/*
 * Calls a remote SOAP licensing service to activate keys by email and to request or redeem
 * authorization codes. Each operation has a pair of members: a public method takes flat arguments,
 * copies them into a new request message object, and casts the client to the service contract
 * interface. That cast reaches a hidden explicit interface implementation, which hands the request
 * to the WCF channel supplied by ClientBase. The returned task completes with the matching
 * response message. The class keeps no fields of its own; the caller's header object goes onto
 * each request as given.
 */
namespace QlmAspService {
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.ServiceModel;

    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Hidden from default editor completion lists so callers normally use the flat-argument
        /// overload below; it still satisfies the contract interface.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyByEmailResponse> QlmAspService.QlmServiceSoap.ActivateKeyByEmailAsync(QlmAspService.ActivateKeyByEmailRequest request) {
            // The channel comes from ClientBase, so the call uses whatever endpoint and binding
            // this client instance was built with; the request object is passed through unchanged.
            return base.Channel.ActivateKeyByEmailAsync(request);
        }
        
        /// <summary>
        /// Builds a fresh request on every call, so two concurrent calls never share a message
        /// object. Arguments are copied field for field with no validation or defaults; null
        /// strings stay null.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ActivateKeyByEmailResponse> ActivateKeyByEmailAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, string pcid, int productID, int majorVersion, int minorVersion) {
            QlmAspService.ActivateKeyByEmailRequest inValue = new QlmAspService.ActivateKeyByEmailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.pcid = pcid;
            // Version numbers travel as two separate ints, so productID 7 with version 3.1 becomes
            // productID=7, majorVersion=3, minorVersion=1 on the message.
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            // The explicit implementation can only be called through the interface type, so this
            // cast is what routes the built request to the channel; calling without it would not
            // resolve to the one-argument member.
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyByEmailAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.RequestAuthorizationCodeForActivationResponse> QlmAspService.QlmServiceSoap.RequestAuthorizationCodeForActivationAsync(QlmAspService.RequestAuthorizationCodeForActivationRequest request) {
            // Same forwarding step as the email activation call: no work is done here beyond
            // handing the message to the channel.
            return base.Channel.RequestAuthorizationCodeForActivationAsync(request);
        }
        
        /// <summary>
        /// Follows the email activation pattern but adds a mobile string, which is copied between
        /// the email and pcid fields.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.RequestAuthorizationCodeForActivationResponse> RequestAuthorizationCodeForActivationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion) {
            QlmAspService.RequestAuthorizationCodeForActivationRequest inValue = new QlmAspService.RequestAuthorizationCodeForActivationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.mobile = mobile;
            inValue.pcid = pcid;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmAspService.QlmServiceSoap)(this)).RequestAuthorizationCodeForActivationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.RequestAuthorizationCodeForActivationExResponse> QlmAspService.QlmServiceSoap.RequestAuthorizationCodeForActivationExAsync(QlmAspService.RequestAuthorizationCodeForActivationExRequest request) {
            return base.Channel.RequestAuthorizationCodeForActivationExAsync(request);
        }
        
        /// <summary>
        /// The Ex variant takes everything the plain request takes plus authProvider and
        /// accessToken, which are copied as given; the int provider value is not checked here.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.RequestAuthorizationCodeForActivationExResponse> RequestAuthorizationCodeForActivationExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken) {
            QlmAspService.RequestAuthorizationCodeForActivationExRequest inValue = new QlmAspService.RequestAuthorizationCodeForActivationExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.mobile = mobile;
            inValue.pcid = pcid;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.authProvider = authProvider;
            inValue.accessToken = accessToken;
            // Routed through the interface cast for the same reason as the other wrappers, so the
            // Ex request reaches its own channel operation rather than the plain one.
            return ((QlmAspService.QlmServiceSoap)(this)).RequestAuthorizationCodeForActivationExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyByAuthorizationCodeResponse> QlmAspService.QlmServiceSoap.ActivateKeyByAuthorizationCodeAsync(QlmAspService.ActivateKeyByAuthorizationCodeRequest request) {
            // Forwards the authorization-code activation request; a faulted or cancelled channel
            // call shows up through the returned task.
            return base.Channel.ActivateKeyByAuthorizationCodeAsync(request);
        }
        
        /// <summary>
        /// Redeems an authorization code with machine details: pcid, computerName and an int
        /// computerType, plus product and version data, qlmVersion, userData1 and affiliateID. All
        /// eleven arguments land on the request in the order listed.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ActivateKeyByAuthorizationCodeResponse> ActivateKeyByAuthorizationCodeAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
            QlmAspService.ActivateKeyByAuthorizationCodeRequest inValue = new QlmAspService.ActivateKeyByAuthorizationCodeRequest();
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
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyByAuthorizationCodeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyByAuthorizationCodeExResponse> QlmAspService.QlmServiceSoap.ActivateKeyByAuthorizationCodeExAsync(QlmAspService.ActivateKeyByAuthorizationCodeExRequest request) {
            return base.Channel.ActivateKeyByAuthorizationCodeExAsync(request);
        }
        
        /// <summary>
        /// Extends the authorization-code activation with email and appVersion at the end of the
        /// list, so existing argument positions match the plain method.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ActivateKeyByAuthorizationCodeExResponse> ActivateKeyByAuthorizationCodeExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion) {
            QlmAspService.ActivateKeyByAuthorizationCodeExRequest inValue = new QlmAspService.ActivateKeyByAuthorizationCodeExRequest();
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
            // Only the two trailing values differ from the plain request; the first eleven
            // assignments mirror it exactly.
            inValue.email = email;
            inValue.appVersion = appVersion;
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyByAuthorizationCodeExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyByAuthorizationCodeEx2Response> QlmAspService.QlmServiceSoap.ActivateKeyByAuthorizationCodeEx2Async(QlmAspService.ActivateKeyByAuthorizationCodeEx2Request request) {
            return base.Channel.ActivateKeyByAuthorizationCodeEx2Async(request);
        }
        
        /// <summary>
        /// Ex2 adds a bool after the Ex arguments; because it is a value type it is always sent,
        /// defaulting to nothing here since the caller must pass it.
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
            // The flag is copied straight onto the message; this client does not act on it.
            inValue.incrementActivationCount = incrementActivationCount;
            // Completes the Ex2 pair: the cast sends the filled request to the explicit member
            // above, which forwards it to the channel.
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyByAuthorizationCodeEx2Async(inValue);
        }
    }
}
