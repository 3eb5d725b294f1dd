/*
 * A SOAP client for a licensing service, covering encryption-key checks, database upgrades,
 * server-info queries and extension licenses, with each call ending as one asynchronous call on
 * the WCF channel that ClientBase holds. Some operations come in pairs. An explicit interface
 * member passes a ready-made request message to base.Channel. A public overload builds that
 * message from a QlmSoapHeader and plain arguments, then calls the explicit member through an
 * interface cast. Other operations are public pass-throughs that take the request object directly.
 */
namespace QlmAspService {
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Copies the header and both keys into a ValidateEncryptionRequest unchecked, so null
        /// values go into the message as given. The cast to QlmServiceSoap is needed because
        /// explicitly implemented members can only be called through the interface type.
        /// </summary>
        public System.Threading.Tasks.Task<ValidateEncryptionResponse> ValidateEncryptionAsync(QlmSoapHeader QlmSoapHeader, string eCommunicationEncryptionKey, string eAdminEncryptionKey) {
            ValidateEncryptionRequest inValue = new ValidateEncryptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCommunicationEncryptionKey = eCommunicationEncryptionKey;
            inValue.eAdminEncryptionKey = eAdminEncryptionKey;
            return ((QlmServiceSoap)(this)).ValidateEncryptionAsync(inValue);
        }
        
        /// <summary>
        /// Hands the request unchanged to base.Channel and returns its task without awaiting it.
        /// The EditorBrowsable attribute only affects editor member lists, not what can be called.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeDatabaseResponse> QlmServiceSoap.UpgradeDatabaseAsync(UpgradeDatabaseRequest request) {
            return base.Channel.UpgradeDatabaseAsync(request);
        }
        
        /// <summary>
        /// The header and version go into an UpgradeDatabaseRequest and are routed through the
        /// interface cast to the member above. This way both entry points end in the same channel
        /// call.
        /// </summary>
        public System.Threading.Tasks.Task<UpgradeDatabaseResponse> UpgradeDatabaseAsync(QlmSoapHeader QlmSoapHeader, string qlmVersion) {
            UpgradeDatabaseRequest inValue = new UpgradeDatabaseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.qlmVersion = qlmVersion;
            return ((QlmServiceSoap)(this)).UpgradeDatabaseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeDatabaseExResponse> QlmServiceSoap.UpgradeDatabaseExAsync(UpgradeDatabaseExRequest request) {
            return base.Channel.UpgradeDatabaseExAsync(request);
        }
        
        /// <summary>
        /// repairOptions is passed as a bare int with no check on this side, so the service decides
        /// what each value means.
        /// </summary>
        public System.Threading.Tasks.Task<UpgradeDatabaseExResponse> UpgradeDatabaseExAsync(QlmSoapHeader QlmSoapHeader, string qlmVersion, int repairOptions) {
            UpgradeDatabaseExRequest inValue = new UpgradeDatabaseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.qlmVersion = qlmVersion;
            inValue.repairOptions = repairOptions;
            return ((QlmServiceSoap)(this)).UpgradeDatabaseExAsync(inValue);
        }
        
        /// <summary>
        /// GetServerInfoAsync, its Ex through Ex5 variants and GetNumberOfPortalCALsAsync are
        /// public and take request objects directly. Callers must set the header inside the request
        /// themselves, and each variant has its own request and response types.
        /// </summary>
        public System.Threading.Tasks.Task<GetServerInfoResponse> GetServerInfoAsync(GetServerInfoRequest request) {
            return base.Channel.GetServerInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoExResponse> GetServerInfoExAsync(GetServerInfoExRequest request) {
            return base.Channel.GetServerInfoExAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoEx2Response> GetServerInfoEx2Async(GetServerInfoEx2Request request) {
            return base.Channel.GetServerInfoEx2Async(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoEx3Response> GetServerInfoEx3Async(GetServerInfoEx3Request request) {
            return base.Channel.GetServerInfoEx3Async(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoEx4Response> GetServerInfoEx4Async(GetServerInfoEx4Request request) {
            return base.Channel.GetServerInfoEx4Async(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoEx5Response> GetServerInfoEx5Async(GetServerInfoEx5Request request) {
            return base.Channel.GetServerInfoEx5Async(request);
        }
        
        public System.Threading.Tasks.Task<GetNumberOfPortalCALsResponse> GetNumberOfPortalCALsAsync(GetNumberOfPortalCALsRequest request) {
            return base.Channel.GetNumberOfPortalCALsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateExtensionLicenseResponse> QlmServiceSoap.ActivateExtensionLicenseAsync(ActivateExtensionLicenseRequest request) {
            return base.Channel.ActivateExtensionLicenseAsync(request);
        }
        
        /// <summary>
        /// All seven arguments are copied into one ActivateExtensionLicenseRequest. productID,
        /// majorVersion and minorVersion are plain ints with no range check here.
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
            return ((QlmServiceSoap)(this)).ActivateExtensionLicenseAsync(inValue);
        }
        
        /// <summary>
        /// As an explicit implementation, this is reachable only through a QlmServiceSoap
        /// reference. A caller must cast the client or hold it as the interface to validate an
        /// extension license.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateExtensionLicenseResponse> QlmServiceSoap.ValidateExtensionLicenseAsync(ValidateExtensionLicenseRequest request) {
            return base.Channel.ValidateExtensionLicenseAsync(request);
        }
    }
}
