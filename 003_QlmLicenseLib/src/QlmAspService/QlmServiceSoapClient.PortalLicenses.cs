/*
 * Sends asynchronous calls to a SOAP licensing service for extension licenses, portal license
 * keys, portal CALs and the logging level. Each public overload copies its header and arguments
 * into a request message object. It then passes that object to the explicit QlmServiceSoap member
 * of the same name, which hands it unchanged to the WCF channel from ClientBase. No argument is
 * checked or changed on the way, so nulls, empty strings and out-of-range numbers are sent as
 * given. Every result or fault comes back only through the returned Task.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Copies each argument onto one field of ActivateExtensionLicenseRequest. The header
        /// travels inside the request object rather than being attached separately.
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
            // The cast is required because the overload that takes a request is an explicit
            // interface member. It cannot be reached through the class type, so without the cast
            // this line would not compile.
            return ((QlmServiceSoap)(this)).ActivateExtensionLicenseAsync(inValue);
        }
        
        /// <summary>
        /// Advanced browsability hides the message-level overloads from default IntelliSense, so
        /// callers mainly see the parameter-list versions.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateExtensionLicenseResponse> QlmServiceSoap.ValidateExtensionLicenseAsync(ValidateExtensionLicenseRequest request) {
            // Channel is the proxy that ClientBase supplies. The request is forwarded without
            // inspection, and the channel's Task is returned directly.
            return base.Channel.ValidateExtensionLicenseAsync(request);
        }
        
        /// <summary>
        /// Takes exactly the same arguments as ActivateExtensionLicenseAsync and fills the request
        /// the same way. Only the message type and the operation differ.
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
        /// Sends only the header and one key string, with no product or version fields, unlike the
        /// extension calls above.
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
        /// Builds its request field for field like ActivatePortalLicenseKeyAsync. Only the message
        /// type and operation differ.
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
        /// The keys arrive as a single string and are copied as-is. This client does no splitting
        /// or counting of several keys.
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
        /// Unlike ActivatePortalCALsAsync, this request carries a single key in a field named in
        /// the singular.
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
        /// The level is sent as a raw int with no range check on the client, so a value such as -1
        /// or 99 is forwarded unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateLoggingLevelResponse> UpdateLoggingLevelAsync(QlmSoapHeader QlmSoapHeader, int loggingLevel) {
            UpdateLoggingLevelRequest inValue = new UpdateLoggingLevelRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.loggingLevel = loggingLevel;
            return ((QlmServiceSoap)(this)).UpdateLoggingLevelAsync(inValue);
        }
    }
}
