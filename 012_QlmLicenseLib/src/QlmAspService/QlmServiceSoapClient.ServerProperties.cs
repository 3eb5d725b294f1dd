/*
 * Lets callers reach the QlmServiceSoap operations for products, queries, server properties and
 * user accounts through the ClientBase channel. Most public methods take a QlmSoapHeader plus
 * plain arguments, copy them into a matching request object, and pass it to the explicit interface
 * implementation of the same name. That implementation hands the request to base.Channel and
 * returns the channel's task unchanged. Nothing here awaits, validates or alters arguments, so
 * null or empty strings are stored and sent as given.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {

        /// <summary>
        /// The request carries the header, the XML string and the UTC date, set in the order of the
        /// parameters. The caller supplies the date as is; no conversion to UTC happens here.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadProductsResponse> UploadProductsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eProductsXml, System.DateTime updatedUtcDate) {
            QlmAspService.UploadProductsRequest inValue = new QlmAspService.UploadProductsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductsXml = eProductsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            // The cast to the interface is needed because an explicit interface member can only be
            // called through the interface type. Calling UploadProductsAsync on this class with
            // one argument would not reach it.
            return ((QlmAspService.QlmServiceSoap)(this)).UploadProductsAsync(inValue);
        }

        public System.Threading.Tasks.Task<QlmAspService.UploadQueriesResponse> UploadQueriesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eQueriesXml) {
            QlmAspService.UploadQueriesRequest inValue = new QlmAspService.UploadQueriesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eQueriesXml = eQueriesXml;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadQueriesAsync(inValue);
        }

        /// <summary>
        /// EditorBrowsableState.Advanced keeps this request-object overload out of default
        /// IntelliSense listings. Callers are steered to the public wrapper above, which builds the
        /// request for them.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadQueriesResponse> QlmAspService.QlmServiceSoap.UploadQueriesAsync(QlmAspService.UploadQueriesRequest request) {
            // The task comes straight from the channel, so faults from the service or transport
            // show up on that task.
            return base.Channel.UploadQueriesAsync(request);
        }

        /// <summary>
        /// Unlike the other operations, this one has no wrapper that takes separate arguments. The
        /// caller must build DownloadServerPropertiesRequest, including any header, before calling
        /// it.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DownloadServerPropertiesResponse> DownloadServerPropertiesAsync(QlmAspService.DownloadServerPropertiesRequest request) {
            return base.Channel.DownloadServerPropertiesAsync(request);
        }

        /// <summary>
        /// The request holds the header and ePropertiesXml, and the method returns the channel's
        /// UploadServerPropertiesResponse task.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadServerPropertiesResponse> UploadServerPropertiesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            QlmAspService.UploadServerPropertiesRequest inValue = new QlmAspService.UploadServerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadServerPropertiesAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadServerPropertiesResponse> QlmAspService.QlmServiceSoap.UploadServerPropertiesAsync(QlmAspService.UploadServerPropertiesRequest request) {
            return base.Channel.UploadServerPropertiesAsync(request);
        }

        /// <summary>
        /// This uses the same two fields as UploadServerPropertiesAsync but sends a distinct
        /// request type and gets UploadServerPropertiesExResponse back. Swapping the two methods
        /// changes which service operation is called.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadServerPropertiesExResponse> UploadServerPropertiesExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            QlmAspService.UploadServerPropertiesExRequest inValue = new QlmAspService.UploadServerPropertiesExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadServerPropertiesExAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadServerPropertiesExResponse> QlmAspService.QlmServiceSoap.UploadServerPropertiesExAsync(QlmAspService.UploadServerPropertiesExRequest request) {
            return base.Channel.UploadServerPropertiesExAsync(request);
        }

        /// <summary>
        /// SetServerPropertiesAsync sends a whole properties XML string. SetServerPropertyAsync
        /// below sends a single property instead.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.SetServerPropertiesResponse> SetServerPropertiesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            QlmAspService.SetServerPropertiesRequest inValue = new QlmAspService.SetServerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmAspService.QlmServiceSoap)(this)).SetServerPropertiesAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.SetServerPropertiesResponse> QlmAspService.QlmServiceSoap.SetServerPropertiesAsync(QlmAspService.SetServerPropertiesRequest request) {
            return base.Channel.SetServerPropertiesAsync(request);
        }

        /// <summary>
        /// Four fields are copied: header, ePropertyName, propertyCategory and value. The value
        /// travels as a string, so callers must format numbers or dates themselves before calling.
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
        System.Threading.Tasks.Task<QlmAspService.SetServerPropertyResponse> QlmAspService.QlmServiceSoap.SetServerPropertyAsync(QlmAspService.SetServerPropertyRequest request) {
            return base.Channel.SetServerPropertyAsync(request);
        }

        public System.Threading.Tasks.Task<QlmAspService.UploadUserAccountsResponse> UploadUserAccountsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eUserAccountsXml) {
            QlmAspService.UploadUserAccountsRequest inValue = new QlmAspService.UploadUserAccountsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccountsXml = eUserAccountsXml;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadUserAccountsAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadUserAccountsResponse> QlmAspService.QlmServiceSoap.UploadUserAccountsAsync(QlmAspService.UploadUserAccountsRequest request) {
            // Like the other forwarding members, this returns the channel's task without awaiting
            // it. The caller decides whether to await it and handles any failure.
            return base.Channel.UploadUserAccountsAsync(request);
        }
    }
}
