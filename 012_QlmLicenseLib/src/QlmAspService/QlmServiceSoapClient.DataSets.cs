/*
 * Gives callers of the SOAP licensing service task-returning methods for email templates, mail
 * sending, data sets and product lookups. Methods that take a request object hand it straight to
 * the channel that ClientBase builds for the endpoint. Convenience overloads instead copy loose
 * arguments, including the QlmSoapHeader, into a new request object. They then call the
 * QlmServiceSoap interface form of the same operation, which also ends at that channel. Nothing
 * here keeps state between calls beyond what ClientBase itself holds.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadEmailTemplatesResponse> UploadEmailTemplatesAsync(QlmSoapHeader QlmSoapHeader, string eVersion, byte[] emailTemplates) {
            UploadEmailTemplatesRequest inValue = new UploadEmailTemplatesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.emailTemplates = emailTemplates;
            // The call goes through the QlmServiceSoap interface so that the request-taking form
            // of the operation runs, whether that form is public or implemented explicitly; the
            // header travels inside the request object rather than as a separate argument.
            return ((QlmServiceSoap)(this)).UploadEmailTemplatesAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadEmailTemplatesResponse> DownloadEmailTemplatesAsync(DownloadEmailTemplatesRequest request) {
            // Passes the caller's request unchanged, so setting its header is left to whoever
            // builds the request.
            return base.Channel.DownloadEmailTemplatesAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadEmailTemplatesNamesResponse> DownloadEmailTemplatesNamesAsync(DownloadEmailTemplatesNamesRequest request) {
            return base.Channel.DownloadEmailTemplatesNamesAsync(request);
        }
        
        /// <summary>
        /// Marked Advanced so editors that honor the attribute hide this explicit form and point
        /// callers toward the argument-taking SendMailAsync overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.SendMailResponse> QlmAspService.QlmServiceSoap.SendMailAsync(QlmAspService.SendMailRequest request) {
            // As an explicit interface member, this is reachable only through a QlmServiceSoap
            // reference, such as the cast in the overload below.
            return base.Channel.SendMailAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SendMailResponse> SendMailAsync(QlmSoapHeader QlmSoapHeader, string eEmail, string emailTemplateName, string activationKey) {
            SendMailRequest inValue = new SendMailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.emailTemplateName = emailTemplateName;
            inValue.activationKey = activationKey;
            // For example, SendMailAsync(header, address, templateName, key) builds one
            // SendMailRequest carrying all four values and sends it through the explicit
            // implementation above.
            return ((QlmServiceSoap)(this)).SendMailAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetCompressedDataSetResponse> GetCompressedDataSetAsync(GetCompressedDataSetRequest request) {
            return base.Channel.GetCompressedDataSetAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetCompressedDataSetExResponse> GetCompressedDataSetExAsync(GetCompressedDataSetExRequest request) {
            return base.Channel.GetCompressedDataSetExAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetTableDataForBackupResponse> GetTableDataForBackupAsync(GetTableDataForBackupRequest request) {
            return base.Channel.GetTableDataForBackupAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetDataSetFromFeaturesResponse> GetDataSetFromFeaturesAsync(GetDataSetFromFeaturesRequest request) {
            return base.Channel.GetDataSetFromFeaturesAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetDataSetResponse> GetDataSetAsync(GetDataSetRequest request) {
            return base.Channel.GetDataSetAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetDataSetExResponse> GetDataSetExAsync(GetDataSetExRequest request) {
            // The Ex and Ex2 variants are separate operations with their own request and response
            // types; each maps to its own channel method, and none falls back to another.
            return base.Channel.GetDataSetExAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetDataSetEx2Response> GetDataSetEx2Async(GetDataSetEx2Request request) {
            return base.Channel.GetDataSetEx2Async(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<GetProductByVendorProductIDResponse> GetProductByVendorProductIDAsync(GetProductByVendorProductIDRequest request) {
            return base.Channel.GetProductByVendorProductIDAsync(request);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProductInfoResponse> QlmAspService.QlmServiceSoap.GetProductInfoAsync(GetProductInfoRequest request) {
            // Same explicit pattern as SendMailAsync: only interface callers, including the
            // overload below, reach this method.
            return base.Channel.GetProductInfoAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetProductInfoResponse> GetProductInfoAsync(QlmSoapHeader QlmSoapHeader, string eProductName, int productID, int major, int minor) {
            GetProductInfoRequest inValue = new GetProductInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductName = eProductName;
            inValue.productID = productID;
            inValue.major = major;
            inValue.minor = minor;
            // productID, major and minor are copied without any checks here, so zero or negative
            // values reach the channel unchanged.
            return ((QlmServiceSoap)(this)).GetProductInfoAsync(inValue);
        }
    }
}
