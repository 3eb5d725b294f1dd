/*
 * Wraps operations of the QlmServiceSoap contract for floating license location, license
 * archiving, computer properties and admin encryption checks, all sent through the channel held by
 * ClientBase. Each explicit interface member passes its request object straight to base.Channel
 * and returns the channel's task without awaiting it. Each public overload packs the SOAP header
 * and plain arguments into the matching request type, then casts this to the interface to reach
 * the explicit member. Either path therefore sends the same request on the same channel.
 */
namespace QlmAspService {
    using System;


    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {

        /// <summary>
        /// EditorBrowsable Advanced hides this explicit member from IntelliSense under default
        /// editor settings, so callers mostly see the typed overload below; faults and timeouts
        /// come back through the returned task.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UsesAdminEncryptionResponse> QlmAspService.QlmServiceSoap.UsesAdminEncryptionAsync(QlmAspService.UsesAdminEncryptionRequest request) {
            return base.Channel.UsesAdminEncryptionAsync(request);
        }

        /// <summary>
        /// The cast to QlmServiceSoap is required: explicit interface members can't be called
        /// through the class type, so without it this call would not compile.
        /// </summary>
        public System.Threading.Tasks.Task<UsesAdminEncryptionResponse> UsesAdminEncryptionAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eMethodName) {
            return ((QlmAspService.QlmServiceSoap)(this)).UsesAdminEncryptionAsync(new QlmAspService.UsesAdminEncryptionRequest(QlmSoapHeader, eMethodName));
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetFloatingLicenseLocationResponse> QlmAspService.QlmServiceSoap.GetFloatingLicenseLocationAsync(QlmAspService.GetFloatingLicenseLocationRequest request) {
            return base.Channel.GetFloatingLicenseLocationAsync(request);
        }

        /// <summary>
        /// The header and key are stored in the request unchanged, with no client-side check, so a
        /// null or empty key goes to the service as is.
        /// </summary>
        public System.Threading.Tasks.Task<GetFloatingLicenseLocationResponse> GetFloatingLicenseLocationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            return ((QlmAspService.QlmServiceSoap)(this)).GetFloatingLicenseLocationAsync(new QlmAspService.GetFloatingLicenseLocationRequest(QlmSoapHeader, eActivationKey));
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.SetFloatingLicenseLocationResponse> QlmAspService.QlmServiceSoap.SetFloatingLicenseLocationAsync(QlmAspService.SetFloatingLicenseLocationRequest request) {
            return base.Channel.SetFloatingLicenseLocationAsync(request);
        }

        /// <summary>
        /// The location is forwarded only inside the request; the channel sends it to the service,
        /// and nothing in this client keeps it.
        /// </summary>
        public System.Threading.Tasks.Task<SetFloatingLicenseLocationResponse> SetFloatingLicenseLocationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string location) {
            return ((QlmAspService.QlmServiceSoap)(this)).SetFloatingLicenseLocationAsync(new QlmAspService.SetFloatingLicenseLocationRequest(QlmSoapHeader, eActivationKey, location));
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ArchiveLicensesResponse> QlmAspService.QlmServiceSoap.ArchiveLicensesAsync(QlmAspService.ArchiveLicensesRequest request) {
            return base.Channel.ArchiveLicensesAsync(request);
        }

        /// <summary>
        /// All eight values go into the request in this order with no range checks, so a from later
        /// than to or a negative expiredDays reaches the service unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<ArchiveLicensesResponse> ArchiveLicensesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, System.DateTime from, System.DateTime to, bool simulate) {
            return ((QlmAspService.QlmServiceSoap)(this)).ArchiveLicensesAsync(new QlmAspService.ArchiveLicensesRequest(QlmSoapHeader, eActivationKeys, revoked, expiredTrials, expiredDays, from, to, simulate));
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UnacrhiveLicensesResponse> QlmAspService.QlmServiceSoap.UnacrhiveLicensesAsync(QlmAspService.UnacrhiveLicensesRequest request) {
            return base.Channel.UnacrhiveLicensesAsync(request);
        }

        /// <summary>
        /// The same forwarding as the other overloads: the header and key list become one request
        /// sent over base.Channel.
        /// </summary>
        public System.Threading.Tasks.Task<UnacrhiveLicensesResponse> UnacrhiveLicensesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKeys) {
            return ((QlmAspService.QlmServiceSoap)(this)).UnacrhiveLicensesAsync(new QlmAspService.UnacrhiveLicensesRequest(QlmSoapHeader, eActivationKeys));
        }

        /// <summary>
        /// Public, not explicit, so callers build the request object themselves; it still goes
        /// straight to base.Channel.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadComputerPropertiesResponse> DownloadComputerPropertiesAsync(DownloadComputerPropertiesRequest request) {
            return base.Channel.DownloadComputerPropertiesAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadComputerPropertiesResponse> QlmAspService.QlmServiceSoap.UploadComputerPropertiesAsync(QlmAspService.UploadComputerPropertiesRequest request) {
            return base.Channel.UploadComputerPropertiesAsync(request);
        }

        /// <summary>
        /// The properties XML string is sent as given and is not parsed or checked here.
        /// </summary>
        public System.Threading.Tasks.Task<UploadComputerPropertiesResponse> UploadComputerPropertiesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            return ((QlmAspService.QlmServiceSoap)(this)).UploadComputerPropertiesAsync(new QlmAspService.UploadComputerPropertiesRequest(QlmSoapHeader, ePropertiesXml));
        }

        /// <summary>
        /// Only the request-object form is here; callers reach it through a QlmServiceSoap-typed
        /// reference.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetNonInstalledOrdersCountResponse> QlmAspService.QlmServiceSoap.GetNonInstalledOrdersCountAsync(QlmAspService.GetNonInstalledOrdersCountRequest request) {
            return base.Channel.GetNonInstalledOrdersCountAsync(request);
        }
    }
}
