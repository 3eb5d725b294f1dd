/*
 * Asynchronous SOAP calls for server checks, database upgrades and server information, built on
 * the WCF ClientBase channel. Most operations come in pairs: a public method copies the header and
 * arguments into a new request message, then casts this to QlmServiceSoap so the call resolves to
 * the interface method. That interface method hands the message to base.Channel. The GetServerInfo
 * variants and the portal CAL count skip the wrapping and pass a request the caller already built
 * straight to the channel. No state is kept here beyond the channel the base class owns, and every
 * method returns its task without awaiting it.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Only the SOAP header is set on the request. Whatever header the caller passes, null
        /// included, is copied as is.
        /// </summary>
        public System.Threading.Tasks.Task<ValidateQlmProvidersResponse> ValidateQlmProvidersAsync(QlmSoapHeader QlmSoapHeader) {
            ValidateQlmProvidersRequest inValue = new ValidateQlmProvidersRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).ValidateQlmProvidersAsync(inValue);
        }
        
        /// <summary>
        /// Advanced browsability hides this interface-only member from IntelliSense under default
        /// settings. Callers are meant to use the parameter overload below, which builds the
        /// request and calls back into this method.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateEncryptionResponse> QlmServiceSoap.ValidateEncryptionAsync(ValidateEncryptionRequest request) {
            return base.Channel.ValidateEncryptionAsync(request);
        }
        
        /// <summary>
        /// Both key strings go into the request unchanged. The client does no checking or
        /// encryption on them before the message is sent.
        /// </summary>
        public System.Threading.Tasks.Task<ValidateEncryptionResponse> ValidateEncryptionAsync(QlmSoapHeader QlmSoapHeader, string eCommunicationEncryptionKey, string eAdminEncryptionKey) {
            ValidateEncryptionRequest inValue = new ValidateEncryptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCommunicationEncryptionKey = eCommunicationEncryptionKey;
            inValue.eAdminEncryptionKey = eAdminEncryptionKey;
            return ((QlmServiceSoap)(this)).ValidateEncryptionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeDatabaseResponse> QlmServiceSoap.UpgradeDatabaseAsync(UpgradeDatabaseRequest request) {
            return base.Channel.UpgradeDatabaseAsync(request);
        }
        
        /// <summary>
        /// The version string is passed through as given and is not parsed or compared on the
        /// client.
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
        /// The repairOptions value is not interpreted here. It is copied into the request next to
        /// the version string.
        /// </summary>
        public System.Threading.Tasks.Task<UpgradeDatabaseExResponse> UpgradeDatabaseExAsync(QlmSoapHeader QlmSoapHeader, string qlmVersion, int repairOptions) {
            UpgradeDatabaseExRequest inValue = new UpgradeDatabaseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.qlmVersion = qlmVersion;
            inValue.repairOptions = repairOptions;
            return ((QlmServiceSoap)(this)).UpgradeDatabaseExAsync(inValue);
        }
        
        /// <summary>
        /// Unlike the wrappers above, this method sends a request the caller builds and fills
        /// itself, so nothing is added to it here.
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
        
        /// <summary>
        /// This uses the same direct pass-through as the server info calls: the request goes to the
        /// channel untouched.
        /// </summary>
        public System.Threading.Tasks.Task<GetNumberOfPortalCALsResponse> GetNumberOfPortalCALsAsync(GetNumberOfPortalCALsRequest request) {
            return base.Channel.GetNumberOfPortalCALsAsync(request);
        }
        
        /// <summary>
        /// Because this member is explicit, it can only be reached through a QlmServiceSoap
        /// reference, not through a QlmServiceSoapClient variable.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateExtensionLicenseResponse> QlmServiceSoap.ActivateExtensionLicenseAsync(ActivateExtensionLicenseRequest request) {
            return base.Channel.ActivateExtensionLicenseAsync(request);
        }

    }
}
