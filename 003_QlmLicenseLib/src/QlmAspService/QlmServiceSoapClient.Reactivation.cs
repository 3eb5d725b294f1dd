/*
 * Sends activation and reactivation calls to the remote licensing service through the channel that
 * ClientBase supplies. Each operation comes as a pair: a public overload that copies plain
 * arguments into a new request object, and an explicit interface implementation that hands that
 * request to base.Channel. The overload reaches the channel only by casting this to
 * QlmServiceSoap, so each call flows from overload to interface method to channel. Apart from what
 * the ClientBase instance holds, no state is kept between calls, and tasks are returned without
 * awaiting.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Marking the request-taking form Advanced keeps it out of default IntelliSense listings,
        /// so callers see the parameter-list overload first; it stays callable through a
        /// QlmServiceSoap reference.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx5Response> QlmServiceSoap.ActivateKeyForUserEx5Async(ActivateKeyForUserEx5Request request) {
            // The channel's task is returned directly, so this method adds no continuation or
            // error handling of its own.
            return base.Channel.ActivateKeyForUserEx5Async(request);
        }
        
        /// <summary>
        /// Each argument lands in the request field of the same name, with no validation or
        /// defaults, so a null string or a zero number is sent as given. With userData1 and
        /// affiliateID both strings and adjacent, swapping them positionally compiles but sends the
        /// wrong values.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyForUserEx5Response> ActivateKeyForUserEx5Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties) {
            // A new request is built on each call, so concurrent calls on one client never share a
            // request object.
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
            inValue.enforceProductProperties = enforceProductProperties;
            // The cast is needed because the request-taking method is an explicit interface
            // implementation, which is not visible on the class type itself.
            return ((QlmServiceSoap)(this)).ActivateKeyForUserEx5Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> QlmServiceSoap.ActivateLicenseKeyFromArgsAsync(ActivateLicenseKeyFromArgsRequest request) {
            return base.Channel.ActivateLicenseKeyFromArgsAsync(request);
        }
        
        /// <summary>
        /// Apart from the header and key, the arguments travel as a single QlmArguments value that
        /// is assigned whole into the request rather than spread across separate fields.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> ActivateLicenseKeyFromArgsAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, QlmArguments qlmArguments) {
            ActivateLicenseKeyFromArgsRequest inValue = new ActivateLicenseKeyFromArgsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.qlmArguments = qlmArguments;
            return ((QlmServiceSoap)(this)).ActivateLicenseKeyFromArgsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReactivateLicenseResponse> QlmServiceSoap.ReactivateLicenseAsync(ReactivateLicenseRequest request) {
            return base.Channel.ReactivateLicenseAsync(request);
        }
        
        /// <summary>
        /// This is the smallest reactivation form: key, pcid, product ID and version pair.
        /// ReactivateLicenseExAsync adds clientVersion, and ReactivateLicenseEx2Async adds
        /// computerName and qlmVersion as well, so the overload you choose decides which extra
        /// fields the request carries.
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
            return base.Channel.ReactivateLicenseExAsync(request);
        }
        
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
            return base.Channel.ReactivateLicenseEx2Async(request);
        }
        
        /// <summary>
        /// computerName sits after pcid, and clientVersion and qlmVersion come last as two adjacent
        /// strings, so a positional swap of those two compiles silently.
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
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByFieldResponse> QlmServiceSoap.ActivateKeyByFieldAsync(ActivateKeyByFieldRequest request) {
            return base.Channel.ActivateKeyByFieldAsync(request);
        }
        
        /// <summary>
        /// eFieldName and fieldValue replace eActivationKey. The other fields match the first
        /// twelve of ActivateKeyForUserEx5Async, without privacyConsent, clientVersion,
        /// incrementActivationCount or enforceProductProperties.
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
    }
}
