/*
 * Sends uploads of products, queries, server properties and user accounts, plus server-property
 * set and download calls, as asynchronous SOAP operations over the channel that the ClientBase
 * base class holds. Each public overload with loose parameters copies them into a new request
 * object. It then casts the client to QlmServiceSoap so the call reaches the explicit interface
 * member, which returns the channel's task unchanged. No step here awaits, validates or transforms
 * a value, so nulls, empty strings and faults pass straight to the channel and its returned task.
 */
namespace QlmAspService {

    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {

        /// <summary>
        /// The DateTime is stored exactly as passed and is never converted to UTC here, so a
        /// local-time value reaches the request unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<UploadProductsResponse> UploadProductsAsync(QlmSoapHeader QlmSoapHeader, string eProductsXml, System.DateTime updatedUtcDate) {
            UploadProductsRequest inValue = new UploadProductsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductsXml = eProductsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            // The cast is needed because an explicit interface member is callable only through the
            // interface type. Without it, the call would resolve only among the class's own public
            // overloads.
            return ((QlmServiceSoap)(this)).UploadProductsAsync(inValue);
        }

        /// <summary>
        /// This attribute marks the member as advanced, so editors may hide it from member lists.
        /// As an explicit implementation it is callable only through a QlmServiceSoap reference,
        /// such as the casts in the wrapper overloads.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadQueriesResponse> QlmServiceSoap.UploadQueriesAsync(UploadQueriesRequest request) {
            return base.Channel.UploadQueriesAsync(request);
        }

        /// <summary>
        /// Each call builds a new UploadQueriesRequest, so concurrent calls share no request
        /// object.
        /// </summary>
        public System.Threading.Tasks.Task<UploadQueriesResponse> UploadQueriesAsync(QlmSoapHeader QlmSoapHeader, string eQueriesXml) {
            UploadQueriesRequest inValue = new UploadQueriesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eQueriesXml = eQueriesXml;
            return ((QlmServiceSoap)(this)).UploadQueriesAsync(inValue);
        }

        /// <summary>
        /// Unlike its neighbours, this member is public and implicit. Callers build the
        /// DownloadServerPropertiesRequest themselves, and the same method also satisfies the
        /// interface member with this signature.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadServerPropertiesResponse> DownloadServerPropertiesAsync(DownloadServerPropertiesRequest request) {
            return base.Channel.DownloadServerPropertiesAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadServerPropertiesResponse> QlmServiceSoap.UploadServerPropertiesAsync(UploadServerPropertiesRequest request) {
            return base.Channel.UploadServerPropertiesAsync(request);
        }

        /// <summary>
        /// This wrapper takes the same header-plus-XML arguments as UploadServerPropertiesExAsync
        /// and SetServerPropertiesAsync. The three differ only in which request type, and so which
        /// channel operation, receives the string.
        /// </summary>
        public System.Threading.Tasks.Task<UploadServerPropertiesResponse> UploadServerPropertiesAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            UploadServerPropertiesRequest inValue = new UploadServerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmServiceSoap)(this)).UploadServerPropertiesAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadServerPropertiesExResponse> QlmServiceSoap.UploadServerPropertiesExAsync(UploadServerPropertiesExRequest request) {
            return base.Channel.UploadServerPropertiesExAsync(request);
        }

        public System.Threading.Tasks.Task<UploadServerPropertiesExResponse> UploadServerPropertiesExAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            UploadServerPropertiesExRequest inValue = new UploadServerPropertiesExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmServiceSoap)(this)).UploadServerPropertiesExAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetServerPropertiesResponse> QlmServiceSoap.SetServerPropertiesAsync(SetServerPropertiesRequest request) {
            return base.Channel.SetServerPropertiesAsync(request);
        }

        public System.Threading.Tasks.Task<SetServerPropertiesResponse> SetServerPropertiesAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            SetServerPropertiesRequest inValue = new SetServerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmServiceSoap)(this)).SetServerPropertiesAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetServerPropertyResponse> QlmServiceSoap.SetServerPropertyAsync(SetServerPropertyRequest request) {
            return base.Channel.SetServerPropertyAsync(request);
        }

        /// <summary>
        /// The name, category and value go into separate request fields as given. Nothing here
        /// checks that they are non-empty or belong together.
        /// </summary>
        public System.Threading.Tasks.Task<SetServerPropertyResponse> SetServerPropertyAsync(QlmSoapHeader QlmSoapHeader, string ePropertyName, string propertyCategory, string value) {
            SetServerPropertyRequest inValue = new SetServerPropertyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertyName = ePropertyName;
            inValue.propertyCategory = propertyCategory;
            inValue.value = value;
            return ((QlmServiceSoap)(this)).SetServerPropertyAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadUserAccountsResponse> QlmServiceSoap.UploadUserAccountsAsync(UploadUserAccountsRequest request) {
            return base.Channel.UploadUserAccountsAsync(request);
        }

        /// <summary>
        /// As in the other wrappers, the caller's header object is placed on the request as passed
        /// and travels with this call.
        /// </summary>
        public System.Threading.Tasks.Task<UploadUserAccountsResponse> UploadUserAccountsAsync(QlmSoapHeader QlmSoapHeader, string eUserAccountsXml) {
            UploadUserAccountsRequest inValue = new UploadUserAccountsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccountsXml = eUserAccountsXml;
            return ((QlmServiceSoap)(this)).UploadUserAccountsAsync(inValue);
        }
    }
}
