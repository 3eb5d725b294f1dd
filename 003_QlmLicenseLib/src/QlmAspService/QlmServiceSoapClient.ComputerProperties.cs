/*
 * Client-side wrappers for license-service operations such as archiving licenses, floating-license
 * locations and computer properties. Most operations come in pairs. An explicit interface member
 * hands a ready request message to the channel that ClientBase supplies. A public overload takes
 * the message fields as separate arguments, fills a new request object and calls back into that
 * explicit member. Each task completes with the service's reply message, and no argument is
 * checked or altered on the client side.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {

        /// <summary>
        /// The Advanced editor-browsable setting hides this request-message form from default
        /// IntelliSense listings, steering callers to the argument-based overload below. The
        /// request is passed to the channel as it is.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UsesAdminEncryptionResponse> QlmServiceSoap.UsesAdminEncryptionAsync(UsesAdminEncryptionRequest request) {
            return base.Channel.UsesAdminEncryptionAsync(request);
        }

        public System.Threading.Tasks.Task<UsesAdminEncryptionResponse> UsesAdminEncryptionAsync(QlmSoapHeader QlmSoapHeader, string eMethodName) {
            UsesAdminEncryptionRequest inValue = new UsesAdminEncryptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eMethodName = eMethodName;
            // The cast is needed because an explicitly implemented interface member cannot be
            // called through this directly. Routing through it keeps a single path to
            // base.Channel.
            return ((QlmServiceSoap)(this)).UsesAdminEncryptionAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetFloatingLicenseLocationResponse> QlmServiceSoap.GetFloatingLicenseLocationAsync(GetFloatingLicenseLocationRequest request) {
            return base.Channel.GetFloatingLicenseLocationAsync(request);
        }

        /// <summary>
        /// The activation key is copied into the request as given; a null key is sent as null
        /// rather than rejected here.
        /// </summary>
        public System.Threading.Tasks.Task<GetFloatingLicenseLocationResponse> GetFloatingLicenseLocationAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            GetFloatingLicenseLocationRequest inValue = new GetFloatingLicenseLocationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).GetFloatingLicenseLocationAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetFloatingLicenseLocationResponse> QlmServiceSoap.SetFloatingLicenseLocationAsync(SetFloatingLicenseLocationRequest request) {
            return base.Channel.SetFloatingLicenseLocationAsync(request);
        }

        /// <summary>
        /// Both the activation key and the location string travel in one request, so the service
        /// receives them together in a single call.
        /// </summary>
        public System.Threading.Tasks.Task<SetFloatingLicenseLocationResponse> SetFloatingLicenseLocationAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string location) {
            SetFloatingLicenseLocationRequest inValue = new SetFloatingLicenseLocationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.location = location;
            return ((QlmServiceSoap)(this)).SetFloatingLicenseLocationAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ArchiveLicensesResponse> QlmServiceSoap.ArchiveLicensesAsync(ArchiveLicensesRequest request) {
            return base.Channel.ArchiveLicensesAsync(request);
        }

        /// <summary>
        /// All eight arguments are copied one-to-one into the request. Because nothing is validated
        /// locally, a from date later than to, or a negative expiredDays, reaches the service
        /// unchanged. The simulate flag is likewise only forwarded, and any effect it has is
        /// decided by the service.
        /// </summary>
        public System.Threading.Tasks.Task<ArchiveLicensesResponse> ArchiveLicensesAsync(QlmSoapHeader QlmSoapHeader, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, System.DateTime from, System.DateTime to, bool simulate) {
            ArchiveLicensesRequest inValue = new ArchiveLicensesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKeys = eActivationKeys;
            inValue.revoked = revoked;
            inValue.expiredTrials = expiredTrials;
            inValue.expiredDays = expiredDays;
            inValue.from = from;
            inValue.to = to;
            inValue.simulate = simulate;
            return ((QlmServiceSoap)(this)).ArchiveLicensesAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UnacrhiveLicensesResponse> QlmServiceSoap.UnacrhiveLicensesAsync(UnacrhiveLicensesRequest request) {
            return base.Channel.UnacrhiveLicensesAsync(request);
        }

        /// <summary>
        /// The keys argument is a single string carried as the eActivationKeys field; any splitting
        /// of it into several keys is left to the service.
        /// </summary>
        public System.Threading.Tasks.Task<UnacrhiveLicensesResponse> UnacrhiveLicensesAsync(QlmSoapHeader QlmSoapHeader, string eActivationKeys) {
            UnacrhiveLicensesRequest inValue = new UnacrhiveLicensesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKeys = eActivationKeys;
            return ((QlmServiceSoap)(this)).UnacrhiveLicensesAsync(inValue);
        }

        /// <summary>
        /// This member is public and implicitly satisfies the interface, so callers pass a prebuilt
        /// request. No argument-unpacking overload sits beside it here.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadComputerPropertiesResponse> DownloadComputerPropertiesAsync(DownloadComputerPropertiesRequest request) {
            return base.Channel.DownloadComputerPropertiesAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadComputerPropertiesResponse> QlmServiceSoap.UploadComputerPropertiesAsync(UploadComputerPropertiesRequest request) {
            return base.Channel.UploadComputerPropertiesAsync(request);
        }

        /// <summary>
        /// The properties XML string is forwarded untouched inside the request.
        /// </summary>
        public System.Threading.Tasks.Task<UploadComputerPropertiesResponse> UploadComputerPropertiesAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            UploadComputerPropertiesRequest inValue = new UploadComputerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmServiceSoap)(this)).UploadComputerPropertiesAsync(inValue);
        }

        /// <summary>
        /// Only the request-message form of this operation appears in this part of the class, and
        /// it forwards straight to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetNonInstalledOrdersCountResponse> QlmServiceSoap.GetNonInstalledOrdersCountAsync(GetNonInstalledOrdersCountRequest request) {
            return base.Channel.GetNonInstalledOrdersCountAsync(request);
        }
    }
}
