/*
 * Forwards license activation and reactivation calls to a remote service over the channel that the
 * ClientBase parent holds. Each operation comes as a pair. A public method takes flat arguments
 * and copies them into a request message object. It then calls the explicit interface member,
 * which passes that message to base.Channel and returns the channel's Task unawaited. Apart from
 * the channel owned by the base class, no state is kept between calls, so the methods can be
 * called in any order.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// This explicit implementation is reachable only through a QlmServiceSoap reference; the
        /// Advanced editor state keeps it out of ordinary IntelliSense listings, so callers
        /// normally see only the flat-argument overload.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx5Response> QlmServiceSoap.ActivateKeyForUserEx5Async(ActivateKeyForUserEx5Request request) {
            // The channel's Task is returned as is, without await, so its completion, result and
            // any fault all come from the channel.
            return base.Channel.ActivateKeyForUserEx5Async(request);
        }
        
        /// <summary>
        /// Each argument is copied one-to-one into the same-named field of the request, with no
        /// checks or defaults, so null strings and zero or negative ints reach the message
        /// unchanged.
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
            inValue.enforceProductProperties = enforceProductProperties;
            // The cast is required: the one-argument overload is an explicit interface member, so
            // it is not visible on the class type and the call would not compile without it.
            return ((QlmServiceSoap)(this)).ActivateKeyForUserEx5Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> QlmServiceSoap.ActivateLicenseKeyFromArgsAsync(ActivateLicenseKeyFromArgsRequest request) {
            // Like the other explicit members, this only relays the prepared message and adds no
            // handling of its own.
            return base.Channel.ActivateLicenseKeyFromArgsAsync(request);
        }
        
        /// <summary>
        /// Unlike the other operations, the activation inputs travel as one QlmArguments object
        /// rather than as separate fields, so which values are sent depends entirely on what the
        /// caller put into that object.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> ActivateLicenseKeyFromArgsAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, QlmArguments qlmArguments) {
            ActivateLicenseKeyFromArgsRequest inValue = new ActivateLicenseKeyFromArgsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.qlmArguments = qlmArguments;
            // The request holds references to the caller's header and arguments objects, so
            // changing them before the message is serialized may change what is sent.
            return ((QlmServiceSoap)(this)).ActivateLicenseKeyFromArgsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReactivateLicenseResponse> QlmServiceSoap.ReactivateLicenseAsync(ReactivateLicenseRequest request) {
            return base.Channel.ReactivateLicenseAsync(request);
        }
        
        /// <summary>
        /// This is the narrowest reactivation: key, pcid, product and version only. For example,
        /// productID 3, majorVersion 2 and minorVersion 0 become fields productID=3,
        /// majorVersion=2, minorVersion=0 with nothing else set.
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
        
        /// <summary>
        /// This takes the same fields as ReactivateLicenseAsync plus clientVersion, which is the
        /// only difference in the message it builds.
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
            return base.Channel.ReactivateLicenseEx2Async(request);
        }
        
        /// <summary>
        /// This extends the Ex variant with computerName and qlmVersion, so it carries nine values:
        /// the header plus eight fields.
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
        /// The channel call uses the ActivateKeyByField8 action even though the C# method and
        /// message types drop the 8, so server-side traces show that action name.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByFieldResponse> QlmServiceSoap.ActivateKeyByFieldAsync(ActivateKeyByFieldRequest request) {
            return base.Channel.ActivateKeyByFieldAsync(request);
        }
        
        /// <summary>
        /// Activation here is keyed by a named field and its value (eFieldName, fieldValue) instead
        /// of an activation key. The other user and computer fields match ActivateKeyForUserEx5 up
        /// to computerType; privacyConsent, clientVersion and the remaining flags are not part of
        /// this message.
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
