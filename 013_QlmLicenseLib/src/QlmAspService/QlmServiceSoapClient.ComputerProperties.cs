/*
 * Builds SOAP request messages for a set of license-server operations and hands them to the WCF
 * channel held by the client base class. Most operations come in pairs: a public overload takes
 * plain arguments, copies each one and the SOAP header into a new request object, then casts the
 * client to the service interface so the call reaches the explicit interface implementation, which
 * passes the request unchanged to base.Channel. No method here checks or alters its arguments, and
 * each returns the channel's task, so results arrive only when the reply does.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {

        /// <summary>
        /// The interface cast on the return line is required because the overload taking a request
        /// object is an explicit interface implementation, callable only through the interface
        /// type; without the cast this call would not compile.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UsesAdminEncryptionResponse> UsesAdminEncryptionAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eMethodName) {
            QlmAspService.UsesAdminEncryptionRequest inValue = new QlmAspService.UsesAdminEncryptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eMethodName = eMethodName;
            return ((QlmAspService.QlmServiceSoap)(this)).UsesAdminEncryptionAsync(inValue);
        }

        /// <summary>
        /// Advanced editor browsability hides this request-object form from default completion
        /// lists, steering callers toward the argument-taking overload below.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetFloatingLicenseLocationResponse> QlmAspService.QlmServiceSoap.GetFloatingLicenseLocationAsync(QlmAspService.GetFloatingLicenseLocationRequest request) {
            // Returns the channel task as is, without awaiting it, so no continuation or error
            // handling runs in this client.
            return base.Channel.GetFloatingLicenseLocationAsync(request);
        }

        public System.Threading.Tasks.Task<QlmAspService.GetFloatingLicenseLocationResponse> GetFloatingLicenseLocationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            QlmAspService.GetFloatingLicenseLocationRequest inValue = new QlmAspService.GetFloatingLicenseLocationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmAspService.QlmServiceSoap)(this)).GetFloatingLicenseLocationAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.SetFloatingLicenseLocationResponse> QlmAspService.QlmServiceSoap.SetFloatingLicenseLocationAsync(QlmAspService.SetFloatingLicenseLocationRequest request) {
            return base.Channel.SetFloatingLicenseLocationAsync(request);
        }

        /// <summary>
        /// Neither the key nor the location is checked for null or empty; both travel to the
        /// service exactly as given.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.SetFloatingLicenseLocationResponse> SetFloatingLicenseLocationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string location) {
            QlmAspService.SetFloatingLicenseLocationRequest inValue = new QlmAspService.SetFloatingLicenseLocationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.location = location;
            return ((QlmAspService.QlmServiceSoap)(this)).SetFloatingLicenseLocationAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ArchiveLicensesResponse> QlmAspService.QlmServiceSoap.ArchiveLicensesAsync(QlmAspService.ArchiveLicensesRequest request) {
            return base.Channel.ArchiveLicensesAsync(request);
        }

        /// <summary>
        /// Every argument is copied verbatim into the matching request field, so for example
        /// expiredDays of -5, or a from date later than to, reaches the service unchanged. The
        /// simulate flag only rides along in the request, and what it does is decided on the
        /// service side.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ArchiveLicensesResponse> ArchiveLicensesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, System.DateTime from, System.DateTime to, bool simulate) {
            QlmAspService.ArchiveLicensesRequest inValue = new QlmAspService.ArchiveLicensesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKeys = eActivationKeys;
            inValue.revoked = revoked;
            inValue.expiredTrials = expiredTrials;
            inValue.expiredDays = expiredDays;
            inValue.from = from;
            inValue.to = to;
            inValue.simulate = simulate;
            return ((QlmAspService.QlmServiceSoap)(this)).ArchiveLicensesAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UnacrhiveLicensesResponse> QlmAspService.QlmServiceSoap.UnacrhiveLicensesAsync(QlmAspService.UnacrhiveLicensesRequest request) {
            return base.Channel.UnacrhiveLicensesAsync(request);
        }

        /// <summary>
        /// Like the archive call, all keys travel in the single eActivationKeys string rather than
        /// as a collection.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UnacrhiveLicensesResponse> UnacrhiveLicensesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKeys) {
            QlmAspService.UnacrhiveLicensesRequest inValue = new QlmAspService.UnacrhiveLicensesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKeys = eActivationKeys;
            return ((QlmAspService.QlmServiceSoap)(this)).UnacrhiveLicensesAsync(inValue);
        }

        /// <summary>
        /// Unlike its neighbours this method is public and takes a prebuilt request, forwarding it
        /// straight to the channel, and it has no argument-taking overload. The caller must
        /// therefore fill in the header and other fields itself.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DownloadComputerPropertiesResponse> DownloadComputerPropertiesAsync(QlmAspService.DownloadComputerPropertiesRequest request) {
            return base.Channel.DownloadComputerPropertiesAsync(request);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadComputerPropertiesResponse> QlmAspService.QlmServiceSoap.UploadComputerPropertiesAsync(QlmAspService.UploadComputerPropertiesRequest request) {
            return base.Channel.UploadComputerPropertiesAsync(request);
        }

        /// <summary>
        /// The properties XML is sent as a plain string and is not parsed here, so malformed XML is
        /// not caught before the request leaves the client.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadComputerPropertiesResponse> UploadComputerPropertiesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            QlmAspService.UploadComputerPropertiesRequest inValue = new QlmAspService.UploadComputerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadComputerPropertiesAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetNonInstalledOrdersCountResponse> QlmAspService.QlmServiceSoap.GetNonInstalledOrdersCountAsync(QlmAspService.GetNonInstalledOrdersCountRequest request) {
            return base.Channel.GetNonInstalledOrdersCountAsync(request);
        }

        /// <summary>
        /// The minDate and maxDate values are neither ordered nor clamped, so a reversed range is
        /// sent as given.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetNonInstalledOrdersCountResponse> GetNonInstalledOrdersCountAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.ELicenseModel licenseModel, System.DateTime minDate, System.DateTime maxDate) {
            QlmAspService.GetNonInstalledOrdersCountRequest inValue = new QlmAspService.GetNonInstalledOrdersCountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.licenseModel = licenseModel;
            inValue.minDate = minDate;
            inValue.maxDate = maxDate;
            return ((QlmAspService.QlmServiceSoap)(this)).GetNonInstalledOrdersCountAsync(inValue);
        }
    }
}
