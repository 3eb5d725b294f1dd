/*
 * Sends license-server SOAP operations through the WCF channel that ClientBase holds, and each
 * call returns a Task that completes with the service's response message. Most operations come in
 * pairs. A public overload packs a QlmSoapHeader and plain arguments into a request message
 * object. It then casts this client to QlmServiceSoap, so the call reaches the explicit interface
 * member, which passes the message to base.Channel. Either form therefore ends at the same channel
 * method, and this code keeps no state of its own beyond what ClientBase holds.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Advanced browsability keeps this message-typed form out of default IntelliSense lists,
        /// so callers normally see the overload that takes a header and separate arguments.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UsesAdminEncryptionResponse> QlmServiceSoap.UsesAdminEncryptionAsync(UsesAdminEncryptionRequest request) {
            return base.Channel.UsesAdminEncryptionAsync(request);
        }
        
        /// <summary>
        /// Null values for the header or method name are not checked here; they are copied into the
        /// request and left to serialization and the service.
        /// </summary>
        public global::System.Threading.Tasks.Task<UsesAdminEncryptionResponse> UsesAdminEncryptionAsync(QlmSoapHeader QlmSoapHeader, string eMethodName) {
            UsesAdminEncryptionRequest inValue = new UsesAdminEncryptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eMethodName = eMethodName;
            // The cast is required because the message-typed method is an explicit interface
            // member and can only be called through the QlmServiceSoap type, not through this
            // class.
            return ((QlmServiceSoap)(this)).UsesAdminEncryptionAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetFloatingLicenseLocationResponse> QlmServiceSoap.GetFloatingLicenseLocationAsync(GetFloatingLicenseLocationRequest request) {
            return base.Channel.GetFloatingLicenseLocationAsync(request);
        }
        
        public global::System.Threading.Tasks.Task<GetFloatingLicenseLocationResponse> GetFloatingLicenseLocationAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            GetFloatingLicenseLocationRequest inValue = new GetFloatingLicenseLocationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            return ((QlmServiceSoap)(this)).GetFloatingLicenseLocationAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<SetFloatingLicenseLocationResponse> QlmServiceSoap.SetFloatingLicenseLocationAsync(SetFloatingLicenseLocationRequest request) {
            return base.Channel.SetFloatingLicenseLocationAsync(request);
        }
        
        /// <summary>
        /// Both the activation key and the location string go into the request exactly as given,
        /// with no trimming or format check on the client side.
        /// </summary>
        public global::System.Threading.Tasks.Task<SetFloatingLicenseLocationResponse> SetFloatingLicenseLocationAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string location) {
            SetFloatingLicenseLocationRequest inValue = new SetFloatingLicenseLocationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.location = location;
            return ((QlmServiceSoap)(this)).SetFloatingLicenseLocationAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ArchiveLicensesResponse> QlmServiceSoap.ArchiveLicensesAsync(ArchiveLicensesRequest request) {
            return base.Channel.ArchiveLicensesAsync(request);
        }
        
        /// <summary>
        /// All eight values are copied unchanged into the request. Nothing here checks that from
        /// precedes to or that expiredDays is non-negative, so a call with from later than to, or
        /// expiredDays of -1, still reaches the service as sent.
        /// </summary>
        public global::System.Threading.Tasks.Task<ArchiveLicensesResponse> ArchiveLicensesAsync(QlmSoapHeader QlmSoapHeader, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, System.DateTime from, System.DateTime to, bool simulate) {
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
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UnacrhiveLicensesResponse> QlmServiceSoap.UnacrhiveLicensesAsync(UnacrhiveLicensesRequest request) {
            return base.Channel.UnacrhiveLicensesAsync(request);
        }
        
        /// <summary>
        /// Builds the same kind of header-plus-keys message as the archive call, but it carries
        /// only the key string and no filters.
        /// </summary>
        public global::System.Threading.Tasks.Task<UnacrhiveLicensesResponse> UnacrhiveLicensesAsync(QlmSoapHeader QlmSoapHeader, string eActivationKeys) {
            UnacrhiveLicensesRequest inValue = new UnacrhiveLicensesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKeys = eActivationKeys;
            return ((QlmServiceSoap)(this)).UnacrhiveLicensesAsync(inValue);
        }
        
        /// <summary>
        /// Unlike its neighbours, this is public, takes the request message directly and has no
        /// header-building overload, so the caller must build and fill the whole
        /// DownloadComputerPropertiesRequest before calling.
        /// </summary>
        public global::System.Threading.Tasks.Task<DownloadComputerPropertiesResponse> DownloadComputerPropertiesAsync(DownloadComputerPropertiesRequest request) {
            return base.Channel.DownloadComputerPropertiesAsync(request);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadComputerPropertiesResponse> QlmServiceSoap.UploadComputerPropertiesAsync(UploadComputerPropertiesRequest request) {
            return base.Channel.UploadComputerPropertiesAsync(request);
        }
        
        /// <summary>
        /// The properties XML string is passed through as text; it is not parsed or validated
        /// before sending.
        /// </summary>
        public global::System.Threading.Tasks.Task<UploadComputerPropertiesResponse> UploadComputerPropertiesAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            UploadComputerPropertiesRequest inValue = new UploadComputerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmServiceSoap)(this)).UploadComputerPropertiesAsync(inValue);
        }
        
        /// <summary>
        /// Reached only by casting the client to QlmServiceSoap. The message object is forwarded to
        /// the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetNonInstalledOrdersCountResponse> QlmServiceSoap.GetNonInstalledOrdersCountAsync(GetNonInstalledOrdersCountRequest request) {
            return base.Channel.GetNonInstalledOrdersCountAsync(request);
        }
    }
}
