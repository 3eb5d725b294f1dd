namespace QlmAspService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        public System.Threading.Tasks.Task<DownloadEmailTemplatesNamesResponse> DownloadEmailTemplatesNamesAsync(DownloadEmailTemplatesNamesRequest request) {
            return base.Channel.DownloadEmailTemplatesNamesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SendMailResponse> QlmServiceSoap.SendMailAsync(SendMailRequest request) {
            return base.Channel.SendMailAsync(request);
        }
        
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
        
        public System.Threading.Tasks.Task<GetProductInfoResponse> GetProductInfoAsync(QlmSoapHeader QlmSoapHeader, string eProductName, int productID, int major, int minor) {
            GetProductInfoRequest inValue = new GetProductInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductName = eProductName;
            inValue.productID = productID;
            inValue.major = major;
            inValue.minor = minor;
            return ((QlmServiceSoap)(this)).GetProductInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateDataSetResponse> QlmServiceSoap.UpdateDataSetAsync(UpdateDataSetRequest request) {
            return base.Channel.UpdateDataSetAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateDataSetResponse> UpdateDataSetAsync(QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet) {
            UpdateDataSetRequest inValue = new UpdateDataSetRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTable = eTable;
            inValue.compressedDataSet = compressedDataSet;
            return ((QlmServiceSoap)(this)).UpdateDataSetAsync(inValue);
        }
    }
}
