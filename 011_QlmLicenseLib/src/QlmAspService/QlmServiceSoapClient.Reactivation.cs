/*
 * Wraps the license service's activation and reactivation SOAP operations so callers can pass
 * plain arguments instead of message objects. Each public overload copies its arguments into a new
 * request object and passes it to the matching explicit QlmServiceSoap implementation. That
 * implementation hands the request to the WCF channel exposed by ClientBase. Every call returns
 * the channel's Task as is, so sending, waiting and reading the response all happen in the
 * caller's await. The class holds no state of its own beyond what ClientBase keeps, and no
 * argument is checked or changed on the way.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Flattened form of the Ex4 activation call: each parameter lands in the field of the same
        /// name, so null strings, empty keys or zero IDs reach the service exactly as given.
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
            // The cast to the interface is required because the request-taking overload is an
            // explicit implementation; without the cast the call would not compile, as the class
            // itself exposes only the parameter-list overload.
            return ((QlmServiceSoap)(this)).ActivateKeyForUserEx4Async(inValue);
        }
        
        /// <summary>
        /// EditorBrowsableState.Advanced keeps this message-level form out of ordinary IntelliSense
        /// lists. The body only delegates to base.Channel, the proxy that ClientBase creates from
        /// the client's endpoint configuration, so faults and timeouts surface through the returned
        /// Task.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx5Response> QlmServiceSoap.ActivateKeyForUserEx5Async(ActivateKeyForUserEx5Request request) {
            return base.Channel.ActivateKeyForUserEx5Async(request);
        }
        
        /// <summary>
        /// Same argument list as the Ex4 overload plus enforceProductProperties, which is passed on
        /// as a raw string.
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
            // This assignment is the only difference from the Ex4 request.
            inValue.enforceProductProperties = enforceProductProperties;
            return ((QlmServiceSoap)(this)).ActivateKeyForUserEx5Async(inValue);
        }
        
        /// <summary>
        /// Delegates to the channel unchanged, like the other message-level members, and is
        /// likewise hidden from ordinary IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> QlmServiceSoap.ActivateLicenseKeyFromArgsAsync(ActivateLicenseKeyFromArgsRequest request) {
            return base.Channel.ActivateLicenseKeyFromArgsAsync(request);
        }
        
        /// <summary>
        /// Takes a key plus a single QlmArguments object rather than separate fields. The object
        /// reference is stored in the request, so changes made to it before the channel serializes
        /// the message would still be sent.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> ActivateLicenseKeyFromArgsAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, QlmArguments qlmArguments) {
            ActivateLicenseKeyFromArgsRequest inValue = new ActivateLicenseKeyFromArgsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.qlmArguments = qlmArguments;
            return ((QlmServiceSoap)(this)).ActivateLicenseKeyFromArgsAsync(inValue);
        }
        
        /// <summary>
        /// Delegates the reactivation request to the channel with no processing.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReactivateLicenseResponse> QlmServiceSoap.ReactivateLicenseAsync(ReactivateLicenseRequest request) {
            return base.Channel.ReactivateLicenseAsync(request);
        }
        
        /// <summary>
        /// Smallest reactivation form: only the key, the machine identifier in pcid, the product ID
        /// and the major and minor version are sent.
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
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReactivateLicenseExResponse> QlmServiceSoap.ReactivateLicenseExAsync(ReactivateLicenseExRequest request) {
            // Delegates to the channel unchanged.
            return base.Channel.ReactivateLicenseExAsync(request);
        }
        
        /// <summary>
        /// Same fields as ReactivateLicenseAsync plus clientVersion.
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
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReactivateLicenseEx2Response> QlmServiceSoap.ReactivateLicenseEx2Async(ReactivateLicenseEx2Request request) {
            // Delegates to the channel unchanged.
            return base.Channel.ReactivateLicenseEx2Async(request);
        }
        
        /// <summary>
        /// Extends the Ex form with computerName and qlmVersion. Because the computer name is set
        /// between pcid and productID, positional callers must follow this parameter order, not the
        /// order used by ReactivateLicenseExAsync.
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
        /// Only the message-level form of ActivateKeyByField is defined here, so a caller holding
        /// the class type must cast to QlmServiceSoap and build an ActivateKeyByFieldRequest
        /// itself.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByFieldResponse> QlmServiceSoap.ActivateKeyByFieldAsync(ActivateKeyByFieldRequest request) {
            return base.Channel.ActivateKeyByFieldAsync(request);
        }
    }
}
