/*
 * Exposes SOAP operations of the license service as task-returning calls on a WCF ClientBase
 * proxy, covering email templates, mail sending, data set retrieval and product lookup. Methods
 * that take a request message hand it straight to the underlying channel. Overloads with separate
 * parameters copy their arguments into a new request message and dispatch it through the
 * interface. Each task completes on its own, and its response message carries the service's
 * result.
 */
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading.Tasks;

#pragma warning disable 1591

namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// A new request is built per call, so concurrent calls share no message object; arguments,
        /// including a null header or byte array, are copied as given without checks.
        /// </summary>
        public System.Threading.Tasks.Task<UploadEmailTemplatesResponse> UploadEmailTemplatesAsync(QlmSoapHeader QlmSoapHeader, string eVersion, byte[] emailTemplates) {
            UploadEmailTemplatesRequest inValue = new UploadEmailTemplatesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.emailTemplates = emailTemplates;
            // The cast to the interface reaches the explicit interface member that takes the
            // request message; a plain call on this would consider only public overloads with that
            // name.
            return ((QlmServiceSoap)(this)).UploadEmailTemplatesAsync(inValue);
        }
        
        /// <summary>
        /// Pass-throughs like this send the caller's request unchanged through ClientBase.Channel,
        /// and the returned task faults if the service call fails.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadEmailTemplatesResponse> DownloadEmailTemplatesAsync(DownloadEmailTemplatesRequest request) {
            return base.Channel.DownloadEmailTemplatesAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadEmailTemplatesNamesResponse> DownloadEmailTemplatesNamesAsync(DownloadEmailTemplatesNamesRequest request) {
            return base.Channel.DownloadEmailTemplatesNamesAsync(request);
        }
        
        /// <summary>
        /// Marked Advanced so editors tend to hide it, leaving the overload with separate
        /// parameters as the visible entry point.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SendMailResponse> QlmServiceSoap.SendMailAsync(SendMailRequest request) {
            return base.Channel.SendMailAsync(request);
        }
        
        /// <summary>
        /// A call with an address, template name and activation key fills those three fields plus
        /// the header, then goes through the explicit member above to the channel.
        /// </summary>
        public System.Threading.Tasks.Task<SendMailResponse> SendMailAsync(QlmSoapHeader QlmSoapHeader, string eEmail, string emailTemplateName, string activationKey) {
            SendMailRequest inValue = new SendMailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.emailTemplateName = emailTemplateName;
            inValue.activationKey = activationKey;
            return ((QlmServiceSoap)(this)).SendMailAsync(inValue);
        }
        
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
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProductInfoResponse> QlmServiceSoap.GetProductInfoAsync(GetProductInfoRequest request) {
            return base.Channel.GetProductInfoAsync(request);
        }
        
        /// <summary>
        /// Zero for productID, major or minor is sent as zero, since no default is substituted
        /// here.
        /// </summary>
        public System.Threading.Tasks.Task<GetProductInfoResponse> GetProductInfoAsync(QlmSoapHeader QlmSoapHeader, string eProductName, int productID, int major, int minor) {
            GetProductInfoRequest inValue = new GetProductInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductName = eProductName;
            inValue.productID = productID;
            inValue.major = major;
            inValue.minor = minor;
            // The interface cast selects the explicit member, which forwards the filled request to
            // the channel.
            return ((QlmServiceSoap)(this)).GetProductInfoAsync(inValue);
        }
    }
}
#pragma warning restore 1591
