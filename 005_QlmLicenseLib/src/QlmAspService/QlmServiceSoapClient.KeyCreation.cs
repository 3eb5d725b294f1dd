#pragma warning disable 1591

namespace QlmAspService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CreateOrderResponse> QlmAspService.QlmServiceSoap.CreateOrderAsync(QlmAspService.CreateOrderRequest request) {
            return base.Channel.CreateOrderAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.CreateOrderResponse> CreateOrderAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus) {
            QlmAspService.CreateOrderRequest inValue = new QlmAspService.CreateOrderRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.features = features;
            inValue.quantity = quantity;
            inValue.useMultipleActivationsKey = useMultipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.vendor = vendor;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            return ((QlmAspService.QlmServiceSoap)(this)).CreateOrderAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CreateComputerBoundTrialKeyResponse> QlmAspService.QlmServiceSoap.CreateComputerBoundTrialKeyAsync(QlmAspService.CreateComputerBoundTrialKeyRequest request) {
            return base.Channel.CreateComputerBoundTrialKeyAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.CreateComputerBoundTrialKeyResponse> CreateComputerBoundTrialKeyAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1) {
            QlmAspService.CreateComputerBoundTrialKeyRequest inValue = new QlmAspService.CreateComputerBoundTrialKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eComputerid = eComputerid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.email = email;
            inValue.features = features;
            inValue.affiliateID = affiliateID;
            inValue.userData1 = userData1;
            return ((QlmAspService.QlmServiceSoap)(this)).CreateComputerBoundTrialKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CreateComputerBoundTrialKeyExResponse> QlmAspService.QlmServiceSoap.CreateComputerBoundTrialKeyExAsync(QlmAspService.CreateComputerBoundTrialKeyExRequest request) {
            return base.Channel.CreateComputerBoundTrialKeyExAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.CreateComputerBoundTrialKeyExResponse> CreateComputerBoundTrialKeyExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion) {
            QlmAspService.CreateComputerBoundTrialKeyExRequest inValue = new QlmAspService.CreateComputerBoundTrialKeyExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eComputerid = eComputerid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.email = email;
            inValue.features = features;
            inValue.affiliateID = affiliateID;
            inValue.userData1 = userData1;
            inValue.qlmVersion = qlmVersion;
            return ((QlmAspService.QlmServiceSoap)(this)).CreateComputerBoundTrialKeyExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateEx4Response> QlmAspService.QlmServiceSoap.CreateActivationKeyWithExpiryDateEx4Async(QlmAspService.CreateActivationKeyWithExpiryDateEx4Request request) {
            return base.Channel.CreateActivationKeyWithExpiryDateEx4Async(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateEx4Response> CreateActivationKeyWithExpiryDateEx4Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel) {
            QlmAspService.CreateActivationKeyWithExpiryDateEx4Request inValue = new QlmAspService.CreateActivationKeyWithExpiryDateEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.features = features;
            inValue.numKeysToCreate = numKeysToCreate;
            inValue.quantity = quantity;
            inValue.numFloatingSeats = numFloatingSeats;
            inValue.useMultipleActivationsKey = useMultipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.vendor = vendor;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.licenseModel = licenseModel;
            return ((QlmAspService.QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateEx4Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyFromArgsResponse> QlmAspService.QlmServiceSoap.CreateActivationKeyFromArgsAsync(QlmAspService.CreateActivationKeyFromArgsRequest request) {
            return base.Channel.CreateActivationKeyFromArgsAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyFromArgsResponse> CreateActivationKeyFromArgsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, QlmAspService.QlmArguments qlmArguments) {
            QlmAspService.CreateActivationKeyFromArgsRequest inValue = new QlmAspService.CreateActivationKeyFromArgsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.qlmArguments = qlmArguments;
            return ((QlmAspService.QlmServiceSoap)(this)).CreateActivationKeyFromArgsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateEx3Response> QlmAspService.QlmServiceSoap.CreateActivationKeyWithExpiryDateEx3Async(QlmAspService.CreateActivationKeyWithExpiryDateEx3Request request) {
            return base.Channel.CreateActivationKeyWithExpiryDateEx3Async(request);
        }
    }
}

#pragma warning restore 1591
