/*
 * Forwards asynchronous SOAP calls for email templates, mail sending, data-set retrieval and
 * product lookups to the WCF channel that ClientBase holds. There are two kinds of method.
 * Request-object methods hand their argument straight to base.Channel. Convenience overloads copy
 * loose arguments, always including the QlmSoapHeader, into a new request object and then call the
 * matching interface member through a cast on this. Each method returns the channel's task without
 * awaiting it, so the caller owns completion and error handling.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Packs the header, version string and template bytes into one request. The byte array is
        /// assigned as a reference, so changing it before the call is sent would change what is
        /// uploaded.
        /// </summary>
        public System.Threading.Tasks.Task<UploadEmailTemplatesResponse> UploadEmailTemplatesAsync(QlmSoapHeader QlmSoapHeader, string eVersion, byte[] emailTemplates) {
            UploadEmailTemplatesRequest inValue = new UploadEmailTemplatesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.emailTemplates = emailTemplates;
            // The cast routes the call to the QlmServiceSoap request-form member. That keeps
            // overload resolution away from this loose-argument method.
            return ((QlmServiceSoap)(this)).UploadEmailTemplatesAsync(inValue);
        }
        
        /// <summary>
        /// Pass-through forwarder: the request object is handed to the channel unchanged, with no
        /// checks made here.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadEmailTemplatesResponse> DownloadEmailTemplatesAsync(DownloadEmailTemplatesRequest request) {
            return base.Channel.DownloadEmailTemplatesAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadEmailTemplatesNamesResponse> DownloadEmailTemplatesNamesAsync(DownloadEmailTemplatesNamesRequest request) {
            return base.Channel.DownloadEmailTemplatesNamesAsync(request);
        }
        
        /// <summary>
        /// Explicit interface implementation, reachable only through a QlmServiceSoap reference;
        /// EditorBrowsable Advanced hides it from default IntelliSense listings.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SendMailResponse> QlmServiceSoap.SendMailAsync(SendMailRequest request) {
            return base.Channel.SendMailAsync(request);
        }
        
        /// <summary>
        /// Builds a SendMailRequest from the recipient, template name and activation key. The cast
        /// below is required because the request form is implemented explicitly.
        /// </summary>
        public System.Threading.Tasks.Task<SendMailResponse> SendMailAsync(QlmSoapHeader QlmSoapHeader, string eEmail, string emailTemplateName, string activationKey) {
            SendMailRequest inValue = new SendMailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.emailTemplateName = emailTemplateName;
            inValue.activationKey = activationKey;
            return ((QlmServiceSoap)(this)).SendMailAsync(inValue);
        }
        
        /// <summary>
        /// From here the data-set and vendor-product lookups have only the request-object form, so
        /// callers construct those request types themselves.
        /// </summary>
        public System.Threading.Tasks.Task<GetCompressedDataSetResponse> GetCompressedDataSetAsync(GetCompressedDataSetRequest request) {
            return base.Channel.GetCompressedDataSetAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetCompressedDataSetExResponse> GetCompressedDataSetExAsync(GetCompressedDataSetExRequest request) {
            return base.Channel.GetCompressedDataSetExAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetTableDataForBackupResponse> GetTableDataForBackupAsync(GetTableDataForBackupRequest request) {
            return base.Channel.GetTableDataForBackupAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDataSetFromFeaturesResponse> GetDataSetFromFeaturesAsync(GetDataSetFromFeaturesRequest request) {
            return base.Channel.GetDataSetFromFeaturesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDataSetResponse> GetDataSetAsync(GetDataSetRequest request) {
            return base.Channel.GetDataSetAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDataSetExResponse> GetDataSetExAsync(GetDataSetExRequest request) {
            return base.Channel.GetDataSetExAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDataSetEx2Response> GetDataSetEx2Async(GetDataSetEx2Request request) {
            return base.Channel.GetDataSetEx2Async(request);
        }
        
        public System.Threading.Tasks.Task<GetProductByVendorProductIDResponse> GetProductByVendorProductIDAsync(GetProductByVendorProductIDRequest request) {
            return base.Channel.GetProductByVendorProductIDAsync(request);
        }
        
        /// <summary>
        /// Explicitly implemented and hidden like SendMail, so public callers reach product info
        /// through the overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProductInfoResponse> QlmServiceSoap.GetProductInfoAsync(GetProductInfoRequest request) {
            return base.Channel.GetProductInfoAsync(request);
        }
        
        /// <summary>
        /// Copies name, ID and version numbers into the request as given. No range or null checks
        /// happen on the client side.
        /// </summary>
        public System.Threading.Tasks.Task<GetProductInfoResponse> GetProductInfoAsync(QlmSoapHeader QlmSoapHeader, string eProductName, int productID, int major, int minor) {
            GetProductInfoRequest inValue = new GetProductInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductName = eProductName;
            inValue.productID = productID;
            inValue.major = major;
            inValue.minor = minor;
            return ((QlmServiceSoap)(this)).GetProductInfoAsync(inValue);
        }
    }
}
