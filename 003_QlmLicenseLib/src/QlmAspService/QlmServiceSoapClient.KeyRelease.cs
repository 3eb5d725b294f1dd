namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        public System.Threading.Tasks.Task<QlmAspService.GetLatestVersionResponse> GetLatestVersionAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, int productID, int majorVersion, int minorVersion) {
            QlmAspService.GetLatestVersionRequest inValue = new QlmAspService.GetLatestVersionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmAspService.QlmServiceSoap)(this)).GetLatestVersionAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetProductFeaturesResponse> QlmAspService.QlmServiceSoap.GetProductFeaturesAsync(QlmAspService.GetProductFeaturesRequest request) {
            return base.Channel.GetProductFeaturesAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetProductFeaturesResponse> GetProductFeaturesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eProductName, int productID, int majorVersion, int minorVersion) {
            QlmAspService.GetProductFeaturesRequest inValue = new QlmAspService.GetProductFeaturesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductName = eProductName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmAspService.QlmServiceSoap)(this)).GetProductFeaturesAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ReleaseKeyResponse> QlmAspService.QlmServiceSoap.ReleaseKeyAsync(QlmAspService.ReleaseKeyRequest request) {
            return base.Channel.ReleaseKeyAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.ReleaseKeyResponse> ReleaseKeyAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID) {
            QlmAspService.ReleaseKeyRequest inValue = new QlmAspService.ReleaseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            return ((QlmAspService.QlmServiceSoap)(this)).ReleaseKeyAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ReleaseKeyExResponse> QlmAspService.QlmServiceSoap.ReleaseKeyExAsync(QlmAspService.ReleaseKeyExRequest request) {
            return base.Channel.ReleaseKeyExAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.ReleaseKeyExResponse> ReleaseKeyExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey) {
            QlmAspService.ReleaseKeyExRequest inValue = new QlmAspService.ReleaseKeyExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            return ((QlmAspService.QlmServiceSoap)(this)).ReleaseKeyExAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ReleaseKeyEx2Response> QlmAspService.QlmServiceSoap.ReleaseKeyEx2Async(QlmAspService.ReleaseKeyEx2Request request) {
            return base.Channel.ReleaseKeyEx2Async(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.ReleaseKeyEx2Response> ReleaseKeyEx2Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease) {
            QlmAspService.ReleaseKeyEx2Request inValue = new QlmAspService.ReleaseKeyEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            inValue.logRelease = logRelease;
            return ((QlmAspService.QlmServiceSoap)(this)).ReleaseKeyEx2Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ReleaseKeyEx3Response> QlmAspService.QlmServiceSoap.ReleaseKeyEx3Async(QlmAspService.ReleaseKeyEx3Request request) {
            return base.Channel.ReleaseKeyEx3Async(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.ReleaseKeyEx3Response> ReleaseKeyEx3Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount) {
            QlmAspService.ReleaseKeyEx3Request inValue = new QlmAspService.ReleaseKeyEx3Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            inValue.logRelease = logRelease;
            inValue.useActivationCount = useActivationCount;
            return ((QlmAspService.QlmServiceSoap)(this)).ReleaseKeyEx3Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ReleaseKeyEx4Response> QlmAspService.QlmServiceSoap.ReleaseKeyEx4Async(QlmAspService.ReleaseKeyEx4Request request) {
            return base.Channel.ReleaseKeyEx4Async(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.ReleaseKeyEx4Response> ReleaseKeyEx4Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode) {
            QlmAspService.ReleaseKeyEx4Request inValue = new QlmAspService.ReleaseKeyEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            inValue.logRelease = logRelease;
            inValue.useActivationCount = useActivationCount;
            inValue.adminMode = adminMode;
            return ((QlmAspService.QlmServiceSoap)(this)).ReleaseKeyEx4Async(inValue);
        }
    }
}
