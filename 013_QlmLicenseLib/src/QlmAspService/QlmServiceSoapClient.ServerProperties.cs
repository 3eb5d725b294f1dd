/*
 * Wraps the operations of a remote SOAP service on the client side: query upload, server property
 * download, upload and setting, and user account upload and unlock. Each flattened public overload
 * copies a QlmSoapHeader and its string arguments into a new request message. It then casts the
 * client to QlmServiceSoap so the call reaches the explicit interface member, which hands the
 * message to the WCF channel from ClientBase. Nothing is stored between calls, and none of the
 * methods here awaits the task it returns.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// Builds an UploadQueriesRequest from the header and XML string and dispatches it through
        /// the QlmServiceSoap interface. The arguments pass through as given, with no null or empty
        /// check on this side.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadQueriesResponse> UploadQueriesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eQueriesXml) {
            QlmAspService.UploadQueriesRequest inValue = new QlmAspService.UploadQueriesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eQueriesXml = eQueriesXml;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadQueriesAsync(inValue);
        }
        
        /// <summary>
        /// Unlike the other operations here, this one is public, takes a ready-made request message
        /// and sends it straight to the channel with no wrapping step.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DownloadServerPropertiesResponse> DownloadServerPropertiesAsync(QlmAspService.DownloadServerPropertiesRequest request) {
            return base.Channel.DownloadServerPropertiesAsync(request);
        }
        
        /// <summary>
        /// An explicit interface member can only be reached through a QlmServiceSoap reference.
        /// EditorBrowsable Advanced keeps it out of default IntelliSense listings, while the
        /// flattened overload below stays visible.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadServerPropertiesResponse> QlmAspService.QlmServiceSoap.UploadServerPropertiesAsync(QlmAspService.UploadServerPropertiesRequest request) {
            return base.Channel.UploadServerPropertiesAsync(request);
        }
        
        /// <summary>
        /// The cast to QlmServiceSoap is what selects the explicit member above; a plain
        /// one-argument call would not match this two-parameter overload.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadServerPropertiesResponse> UploadServerPropertiesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            QlmAspService.UploadServerPropertiesRequest inValue = new QlmAspService.UploadServerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadServerPropertiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadServerPropertiesExResponse> QlmAspService.QlmServiceSoap.UploadServerPropertiesExAsync(QlmAspService.UploadServerPropertiesExRequest request) {
            return base.Channel.UploadServerPropertiesExAsync(request);
        }
        
        /// <summary>
        /// Mirrors UploadServerPropertiesAsync field for field, but builds an
        /// UploadServerPropertiesExRequest, so the call goes to a separate service operation.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadServerPropertiesExResponse> UploadServerPropertiesExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            QlmAspService.UploadServerPropertiesExRequest inValue = new QlmAspService.UploadServerPropertiesExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadServerPropertiesExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.SetServerPropertiesResponse> QlmAspService.QlmServiceSoap.SetServerPropertiesAsync(QlmAspService.SetServerPropertiesRequest request) {
            return base.Channel.SetServerPropertiesAsync(request);
        }
        
        /// <summary>
        /// Sends a whole properties XML document in one request, whereas SetServerPropertyAsync
        /// below changes a single named value.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.SetServerPropertiesResponse> SetServerPropertiesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            QlmAspService.SetServerPropertiesRequest inValue = new QlmAspService.SetServerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmAspService.QlmServiceSoap)(this)).SetServerPropertiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.SetServerPropertyResponse> QlmAspService.QlmServiceSoap.SetServerPropertyAsync(QlmAspService.SetServerPropertyRequest request) {
            return base.Channel.SetServerPropertyAsync(request);
        }
        
        /// <summary>
        /// A call with a name, a category and a value string yields one SetServerPropertyRequest
        /// carrying those three strings plus the header, sent as one channel call.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.SetServerPropertyResponse> SetServerPropertyAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePropertyName, string propertyCategory, string value) {
            QlmAspService.SetServerPropertyRequest inValue = new QlmAspService.SetServerPropertyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertyName = ePropertyName;
            inValue.propertyCategory = propertyCategory;
            inValue.value = value;
            return ((QlmAspService.QlmServiceSoap)(this)).SetServerPropertyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadUserAccountsResponse> QlmAspService.QlmServiceSoap.UploadUserAccountsAsync(QlmAspService.UploadUserAccountsRequest request) {
            return base.Channel.UploadUserAccountsAsync(request);
        }
        
        /// <summary>
        /// User account data travels as a single XML string inside the request, the same way the
        /// property uploads carry theirs.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadUserAccountsResponse> UploadUserAccountsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eUserAccountsXml) {
            QlmAspService.UploadUserAccountsRequest inValue = new QlmAspService.UploadUserAccountsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccountsXml = eUserAccountsXml;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadUserAccountsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UnlockUserAccountResponse> QlmAspService.QlmServiceSoap.UnlockUserAccountAsync(QlmAspService.UnlockUserAccountRequest request) {
            return base.Channel.UnlockUserAccountAsync(request);
        }
        
        /// <summary>
        /// Only the header and the account string go into the request, and the explicit member
        /// above returns the channel's task unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UnlockUserAccountResponse> UnlockUserAccountAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string userAccount) {
            QlmAspService.UnlockUserAccountRequest inValue = new QlmAspService.UnlockUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.userAccount = userAccount;
            return ((QlmAspService.QlmServiceSoap)(this)).UnlockUserAccountAsync(inValue);
        }
    }
}
