/*
 * Client-side proxy for the license service's SOAP operations that activate, reactivate and
 * authenticate, and that query a key's validity, activation, remaining activations and order
 * status, built on WCF's ClientBase. Each operation comes as a pair: a public method takes flat
 * arguments, fills a request message object and then calls, through a cast to QlmServiceSoap, an
 * explicit interface member. That member hands the request to the ClientBase channel, whose task
 * completes with the typed response. Nothing is checked or converted on the way, so every argument
 * reaches the request as given. The nested enum chooses between a SOAP 1.1 and a SOAP 1.2
 * endpoint, and two static helpers map it to a binding and an address, throwing on any other
 * value.
 */
namespace QlmAspService {
    using System.ComponentModel;
    using System;
    using System.Xml.Serialization;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Selects which wire format the two static helpers at the end build. A value outside these
        /// two members, such as a cast integer, falls through to the throw in both helpers.
        /// </summary>
        public enum EndpointConfiguration {
            
            /// <summary>
            /// Maps to a BasicHttpBinding, which sends SOAP 1.1 envelopes over HTTP.
            /// </summary>
            QlmServiceSoap,
            
            /// <summary>
            /// Maps to a CustomBinding whose text encoder writes SOAP 1.2 envelopes without
            /// WS-Addressing headers.
            /// </summary>
            QlmServiceSoap12,
        }
        
        /// <summary>
        /// Copies fifteen arguments, one field each, into an ActivateKeyForUserEx4Request with no
        /// checks, so a null string or a zero id reaches the request unchanged. The returned task
        /// belongs to the channel, so faults and timeouts surface when it is awaited, not when this
        /// method returns.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyForUserEx4Response> ActivateKeyForUserEx4Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount) {
            ActivateKeyForUserEx4Request inValue = new ActivateKeyForUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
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
            inValue.privacyConsent = privacyConsent;
            inValue.clientVersion = clientVersion;
            inValue.incrementActivationCount = incrementActivationCount;
            // Explicit interface members can't be called through the class type, so without the
            // cast this call would not bind to the QlmServiceSoap member that forwards to the
            // channel.
            return ((QlmServiceSoap)(this)).ActivateKeyForUserEx4Async(inValue);
        }
        
        /// <summary>
        /// Passes the prebuilt request straight to the ClientBase channel. EditorBrowsable Advanced
        /// hides it from default IntelliSense lists, so callers are steered to the flat-argument
        /// overload. Each later explicit member follows this same pattern.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx5Response> QlmServiceSoap.ActivateKeyForUserEx5Async(ActivateKeyForUserEx5Request request) {
            return base.Channel.ActivateKeyForUserEx5Async(request);
        }
        
        /// <summary>
        /// Takes the Ex4 argument set plus enforceProductProperties, sixteen values in all, and
        /// sends them through the explicit Ex5 member above as an ActivateKeyForUserEx5Request.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyForUserEx5Response> ActivateKeyForUserEx5Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties) {
            ActivateKeyForUserEx5Request inValue = new ActivateKeyForUserEx5Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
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
            inValue.privacyConsent = privacyConsent;
            inValue.clientVersion = clientVersion;
            inValue.incrementActivationCount = incrementActivationCount;
            // This is the only field that separates this request from the Ex4 one. It is passed as
            // given, including null or empty.
            inValue.enforceProductProperties = enforceProductProperties;
            return ((QlmServiceSoap)(this)).ActivateKeyForUserEx5Async(inValue);
        }
        
        /// <summary>
        /// Forwards the request unchanged. The task completes with the service's
        /// ActivateLicenseKeyFromArgsResponse.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> QlmServiceSoap.ActivateLicenseKeyFromArgsAsync(ActivateLicenseKeyFromArgsRequest request) {
            return base.Channel.ActivateLicenseKeyFromArgsAsync(request);
        }
        
        /// <summary>
        /// The machine and product details travel inside one QlmArguments object rather than as
        /// separate parameters, so this request carries only three fields: header, key and that
        /// object.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> ActivateLicenseKeyFromArgsAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, QlmArguments qlmArguments) {
            ActivateLicenseKeyFromArgsRequest inValue = new ActivateLicenseKeyFromArgsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.qlmArguments = qlmArguments;
            return ((QlmServiceSoap)(this)).ActivateLicenseKeyFromArgsAsync(inValue);
        }
        
        /// <summary>
        /// Hands the plain reactivation request to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReactivateLicenseResponse> QlmServiceSoap.ReactivateLicenseAsync(ReactivateLicenseRequest request) {
            return base.Channel.ReactivateLicenseAsync(request);
        }
        
        /// <summary>
        /// Of the three reactivation overloads, this one sends the fewest values: key, pcid,
        /// product id and major/minor version.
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
        
        /// <summary>
        /// Channel forward for the reactivation variant that also carries clientVersion.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReactivateLicenseExResponse> QlmServiceSoap.ReactivateLicenseExAsync(ReactivateLicenseExRequest request) {
            return base.Channel.ReactivateLicenseExAsync(request);
        }
        
        /// <summary>
        /// Takes the ReactivateLicense arguments plus clientVersion, six request fields besides the
        /// header.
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
        
        /// <summary>
        /// Channel forward for the widest reactivation request.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReactivateLicenseEx2Response> QlmServiceSoap.ReactivateLicenseEx2Async(ReactivateLicenseEx2Request request) {
            return base.Channel.ReactivateLicenseEx2Async(request);
        }
        
        /// <summary>
        /// Takes the Ex arguments plus computerName and qlmVersion. The order of the assignments
        /// does not affect the serialized message, because the serializer writes each field by its
        /// declared name and order.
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
        
        /// <summary>
        /// Channel forward for activation by a named field.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByFieldResponse> QlmServiceSoap.ActivateKeyByFieldAsync(ActivateKeyByFieldRequest request) {
            return base.Channel.ActivateKeyByFieldAsync(request);
        }
        
        /// <summary>
        /// Identifies the license by a field name and its value instead of an activation key.
        /// Twelve values plus the header go into ActivateKeyByFieldRequest.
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
        
        /// <summary>
        /// Channel forward for activation by email.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByEmailResponse> QlmServiceSoap.ActivateKeyByEmailAsync(ActivateKeyByEmailRequest request) {
            return base.Channel.ActivateKeyByEmailAsync(request);
        }
        
        /// <summary>
        /// Besides the header and eEmail, this sends only pcid, product id and major/minor version.
        /// There is no computer name or affiliate.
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
        /// Channel forward for the authorization-code request.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationResponse> QlmServiceSoap.RequestAuthorizationCodeForActivationAsync(RequestAuthorizationCodeForActivationRequest request) {
            return base.Channel.RequestAuthorizationCodeForActivationAsync(request);
        }
        
        /// <summary>
        /// Sends eEmail and mobile together with pcid and product/version numbers. The response
        /// type is the service's reply to this request.
        /// </summary>
        public System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationResponse> RequestAuthorizationCodeForActivationAsync(QlmSoapHeader QlmSoapHeader, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion) {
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
        
        /// <summary>
        /// Channel forward for the extended authorization-code request.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationExResponse> QlmServiceSoap.RequestAuthorizationCodeForActivationExAsync(RequestAuthorizationCodeForActivationExRequest request) {
            return base.Channel.RequestAuthorizationCodeForActivationExAsync(request);
        }
        
        /// <summary>
        /// Takes the previous request's arguments plus an integer authProvider and an accessToken
        /// string. Both are passed through without interpretation.
        /// </summary>
        public System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationExResponse> RequestAuthorizationCodeForActivationExAsync(QlmSoapHeader QlmSoapHeader, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken) {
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
        
        /// <summary>
        /// Channel forward for activation by authorization code.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeResponse> QlmServiceSoap.ActivateKeyByAuthorizationCodeAsync(ActivateKeyByAuthorizationCodeRequest request) {
            return base.Channel.ActivateKeyByAuthorizationCodeAsync(request);
        }
        
        /// <summary>
        /// Sends eAuthCode in place of an activation key, along with the computer, product,
        /// version, user data, affiliate and computer type values.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeResponse> ActivateKeyByAuthorizationCodeAsync(QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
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
        
        /// <summary>
        /// Channel forward for the Ex authorization-code activation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeExResponse> QlmServiceSoap.ActivateKeyByAuthorizationCodeExAsync(ActivateKeyByAuthorizationCodeExRequest request) {
            return base.Channel.ActivateKeyByAuthorizationCodeExAsync(request);
        }
        
        /// <summary>
        /// Takes the ActivateKeyByAuthorizationCode arguments plus email and appVersion.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeExResponse> ActivateKeyByAuthorizationCodeExAsync(QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion) {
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
        
        /// <summary>
        /// Channel forward for the Ex2 authorization-code activation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeEx2Response> QlmServiceSoap.ActivateKeyByAuthorizationCodeEx2Async(ActivateKeyByAuthorizationCodeEx2Request request) {
            return base.Channel.ActivateKeyByAuthorizationCodeEx2Async(request);
        }
        
        /// <summary>
        /// Takes the Ex arguments plus incrementActivationCount, fourteen request fields besides
        /// the header.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeEx2Response> ActivateKeyByAuthorizationCodeEx2Async(QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount) {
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
            inValue.incrementActivationCount = incrementActivationCount;
            return ((QlmServiceSoap)(this)).ActivateKeyByAuthorizationCodeEx2Async(inValue);
        }
        
        /// <summary>
        /// Channel forward for activation by username and ePwd.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByBasicAuthenticationResponse> QlmServiceSoap.ActivateKeyByBasicAuthenticationAsync(ActivateKeyByBasicAuthenticationRequest request) {
            return base.Channel.ActivateKeyByBasicAuthenticationAsync(request);
        }
        
        /// <summary>
        /// Sends username and ePwd instead of a key, together with machine and product data,
        /// appVersion and incrementActivationCount.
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
            return ((QlmServiceSoap)(this)).ActivateKeyByBasicAuthenticationAsync(inValue);
        }
        
        /// <summary>
        /// Channel forward for the user check.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AuthenticateUserResponse> QlmServiceSoap.AuthenticateUserAsync(AuthenticateUserRequest request) {
            return base.Channel.AuthenticateUserAsync(request);
        }
        
        /// <summary>
        /// The smallest credential request: header, username and ePwd only, with no machine or
        /// product data.
        /// </summary>
        public System.Threading.Tasks.Task<AuthenticateUserResponse> AuthenticateUserAsync(QlmSoapHeader QlmSoapHeader, string username, string ePwd) {
            AuthenticateUserRequest inValue = new AuthenticateUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.username = username;
            inValue.ePwd = ePwd;
            return ((QlmServiceSoap)(this)).AuthenticateUserAsync(inValue);
        }
        
        /// <summary>
        /// Channel forward for the key validity check.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsLicenseKeyValidResponse> QlmServiceSoap.IsLicenseKeyValidAsync(IsLicenseKeyValidRequest request) {
            return base.Channel.IsLicenseKeyValidAsync(request);
        }
        
        /// <summary>
        /// Sends only the header and eActivationKey.
        /// </summary>
        public System.Threading.Tasks.Task<IsLicenseKeyValidResponse> IsLicenseKeyValidAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            IsLicenseKeyValidRequest inValue = new IsLicenseKeyValidRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).IsLicenseKeyValidAsync(inValue);
        }
        
        /// <summary>
        /// Channel forward for the activation check.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsLicenseKeyActivatedResponse> QlmServiceSoap.IsLicenseKeyActivatedAsync(IsLicenseKeyActivatedRequest request) {
            return base.Channel.IsLicenseKeyActivatedAsync(request);
        }
        
        /// <summary>
        /// The machine id field here is named computerID, where the activation requests use pcid.
        /// </summary>
        public System.Threading.Tasks.Task<IsLicenseKeyActivatedResponse> IsLicenseKeyActivatedAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            IsLicenseKeyActivatedRequest inValue = new IsLicenseKeyActivatedRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).IsLicenseKeyActivatedAsync(inValue);
        }
        
        /// <summary>
        /// Channel forward for the remaining-activations query.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetRemainingActivationsResponse> QlmServiceSoap.GetRemainingActivationsAsync(GetRemainingActivationsRequest request) {
            return base.Channel.GetRemainingActivationsAsync(request);
        }
        
        /// <summary>
        /// Key-only query: header and eActivationKey.
        /// </summary>
        public System.Threading.Tasks.Task<GetRemainingActivationsResponse> GetRemainingActivationsAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            GetRemainingActivationsRequest inValue = new GetRemainingActivationsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).GetRemainingActivationsAsync(inValue);
        }
        
        /// <summary>
        /// Channel forward for the order status query.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetOrderStatusResponse> QlmServiceSoap.GetOrderStatusAsync(GetOrderStatusRequest request) {
            return base.Channel.GetOrderStatusAsync(request);
        }
        
        /// <summary>
        /// Key-only query built the same way as GetRemainingActivationsAsync.
        /// </summary>
        public System.Threading.Tasks.Task<GetOrderStatusResponse> GetOrderStatusAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            GetOrderStatusRequest inValue = new GetOrderStatusRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).GetOrderStatusAsync(inValue);
        }
        
        /// <summary>
        /// Wraps the ICommunicationObject BeginOpen/EndOpen pair as a Task. ClientBase opens itself
        /// on the first operation call anyway, so awaiting this is optional. Doing so makes open
        /// failures surface here instead of on the first request.
        /// </summary>
        public virtual System.Threading.Tasks.Task OpenAsync() {
            // BeginOpen gets no callback or state because FromAsync waits on the returned
            // IAsyncResult itself and then calls EndOpen. Any exception EndOpen throws becomes the
            // task's fault.
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        /// <summary>
        /// Returns a new binding on every call, so the settings below apply only to the binding
        /// returned.
        /// </summary>
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.QlmServiceSoap)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                // MaxBufferSize and MaxReceivedMessageSize are both int.MaxValue (2147483647). In
                // buffered transfer mode WCF rejects a BasicHttpBinding whose two values differ,
                // so change them together.
                result.MaxBufferSize = int.MaxValue;
                // Raises every XML reader quota, such as string content and array length, to its
                // maximum, so a large response isn't rejected while being read.
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                // The binding keeps cookies set by a response and sends them back on later calls
                // through the same channel.
                result.AllowCookies = true;
                return result;
            }
            // Builds the SOAP 1.2 binding from two elements instead of a ready-made binding class.
            if ((endpointConfiguration == EndpointConfiguration.QlmServiceSoap12)) {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                // AddressingVersion.None keeps WS-Addressing headers out of the envelope, so only
                // the SOAP version differs from the 1.1 binding.
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                // The encoder goes in before the transport. A CustomBinding needs its transport
                // element last, and channel creation fails if the order is swapped.
                result.Elements.Add(textBindingElement);
                System.ServiceModel.Channels.HttpTransportBindingElement httpBindingElement = new System.ServiceModel.Channels.HttpTransportBindingElement();
                httpBindingElement.AllowCookies = true;
                // Set equal to MaxReceivedMessageSize, matching the SOAP 1.1 branch's size limits.
                httpBindingElement.MaxBufferSize = int.MaxValue;
                httpBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpBindingElement);
                return result;
            }
            // Reached for any enum value not matched above. For example, (EndpointConfiguration)2
            // yields a message naming '2'.
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        /// <summary>
        /// Both named configurations return the same address, so the choice of endpoint changes
        /// only the binding and the SOAP version on the wire.
        /// </summary>
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.QlmServiceSoap)) {
                return new System.ServiceModel.EndpointAddress("http://localhost/QlmLicenseServer/qlmservice.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.QlmServiceSoap12)) {
                return new System.ServiceModel.EndpointAddress("http://localhost/QlmLicenseServer/qlmservice.asmx");
            }
            // Thrown for the same unmatched values as in GetBindingForEndpoint, with the same
            // message format.
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
    }
}
