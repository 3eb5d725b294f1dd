/*
 * Wraps SOAP operations for extension licenses, portal license keys, portal CALs, logging level
 * and event deletion as task-returning calls. Each public overload copies its loose arguments into
 * a generated request object and passes it to the matching explicit interface member. That member
 * hands the request to the ClientBase channel. No call here validates, awaits or transforms
 * anything. Every operation therefore depends on the channel state that ClientBase manages for the
 * client instance.
 */
namespace QlmAspService {
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Builds one ActivateExtensionLicenseRequest per call from the header and six values. None
        /// of them is checked, so a null key or header travels to the service unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateExtensionLicenseResponse> ActivateExtensionLicenseAsync(QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            ActivateExtensionLicenseRequest inValue = new ActivateExtensionLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLicenseKey = eLicenseKey;
            inValue.extensionName = extensionName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.publicKey = publicKey;
            // The cast to QlmServiceSoap is required. The one-argument overload exists only as an
            // explicit interface member, so a plain call from this overload would not resolve to
            // it. The returned task is the channel's task, passed back unawaited.
            return ((QlmServiceSoap)(this)).ActivateExtensionLicenseAsync(inValue);
        }
        
        /// <summary>
        /// Hidden from IntelliSense by EditorBrowsable Advanced, so callers normally see only the
        /// argument-list overloads. This member is the single place where the request reaches
        /// base.Channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateExtensionLicenseResponse> QlmServiceSoap.ValidateExtensionLicenseAsync(ValidateExtensionLicenseRequest request) {
            return base.Channel.ValidateExtensionLicenseAsync(request);
        }
        
        /// <summary>
        /// Mirrors the activation overload field for field. Any later change to the request's
        /// fields has to be made in both methods to stay consistent.
        /// </summary>
        public System.Threading.Tasks.Task<ValidateExtensionLicenseResponse> ValidateExtensionLicenseAsync(QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            ValidateExtensionLicenseRequest inValue = new ValidateExtensionLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLicenseKey = eLicenseKey;
            inValue.extensionName = extensionName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.publicKey = publicKey;
            return ((QlmServiceSoap)(this)).ValidateExtensionLicenseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivatePortalLicenseKeyResponse> QlmServiceSoap.ActivatePortalLicenseKeyAsync(ActivatePortalLicenseKeyRequest request) {
            return base.Channel.ActivatePortalLicenseKeyAsync(request);
        }
        
        /// <summary>
        /// Sends only the header and one portal key. Activation and release take the same shape of
        /// input, each through its own request type.
        /// </summary>
        public System.Threading.Tasks.Task<ActivatePortalLicenseKeyResponse> ActivatePortalLicenseKeyAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            ActivatePortalLicenseKeyRequest inValue = new ActivatePortalLicenseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return ((QlmServiceSoap)(this)).ActivatePortalLicenseKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleasePortalLicenseKeyResponse> QlmServiceSoap.ReleasePortalLicenseKeyAsync(ReleasePortalLicenseKeyRequest request) {
            return base.Channel.ReleasePortalLicenseKeyAsync(request);
        }
        
        /// <summary>
        /// Release is a separate SOAP operation with its own request type. It is not activation
        /// with a flag, so the two tasks carry distinct response types.
        /// </summary>
        public System.Threading.Tasks.Task<ReleasePortalLicenseKeyResponse> ReleasePortalLicenseKeyAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            ReleasePortalLicenseKeyRequest inValue = new ReleasePortalLicenseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return ((QlmServiceSoap)(this)).ReleasePortalLicenseKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivatePortalCALsResponse> QlmServiceSoap.ActivatePortalCALsAsync(ActivatePortalCALsRequest request) {
            return base.Channel.ActivatePortalCALsAsync(request);
        }
        
        /// <summary>
        /// The argument is a single string named in the plural. It is copied as-is into
        /// ePortalLicenseKeys, and any splitting of that string happens outside this client.
        /// </summary>
        public System.Threading.Tasks.Task<ActivatePortalCALsResponse> ActivatePortalCALsAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKeys) {
            ActivatePortalCALsRequest inValue = new ActivatePortalCALsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKeys = ePortalLicenseKeys;
            return ((QlmServiceSoap)(this)).ActivatePortalCALsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleasePortalCALResponse> QlmServiceSoap.ReleasePortalCALAsync(ReleasePortalCALRequest request) {
            return base.Channel.ReleasePortalCALAsync(request);
        }
        
        /// <summary>
        /// Builds a request naming one portal key, unlike the plural CAL activation above, then
        /// routes it through the explicit member and the channel.
        /// </summary>
        public System.Threading.Tasks.Task<ReleasePortalCALResponse> ReleasePortalCALAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            ReleasePortalCALRequest inValue = new ReleasePortalCALRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return ((QlmServiceSoap)(this)).ReleasePortalCALAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLoggingLevelResponse> QlmServiceSoap.UpdateLoggingLevelAsync(UpdateLoggingLevelRequest request) {
            return base.Channel.UpdateLoggingLevelAsync(request);
        }
        
        /// <summary>
        /// The integer level is forwarded without a range check. Zero, negative or large values
        /// reach the service exactly as given.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateLoggingLevelResponse> UpdateLoggingLevelAsync(QlmSoapHeader QlmSoapHeader, int loggingLevel) {
            UpdateLoggingLevelRequest inValue = new UpdateLoggingLevelRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.loggingLevel = loggingLevel;
            return ((QlmServiceSoap)(this)).UpdateLoggingLevelAsync(inValue);
        }
        
        /// <summary>
        /// Only the explicit interface form appears in this part. Callers must cast the client to
        /// QlmServiceSoap and supply a DeleteEventsRequest they build themselves.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteEventsResponse> QlmServiceSoap.DeleteEventsAsync(DeleteEventsRequest request) {
            return base.Channel.DeleteEventsAsync(request);
        }
    }
}
