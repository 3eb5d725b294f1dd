#pragma warning disable 1591

namespace QlmAspService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx3Response> QlmAspService.QlmServiceSoap.CreateActivationKeyWithExpiryDateEx3Async(CreateActivationKeyWithExpiryDateEx3Request request) {
            return base.Channel.CreateActivationKeyWithExpiryDateEx3Async(request);
        }
        
        public System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx3Response> CreateActivationKeyWithExpiryDateEx3Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic) {
            CreateActivationKeyWithExpiryDateEx3Request inValue = new CreateActivationKeyWithExpiryDateEx3Request();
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
            return ((QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateEx3Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx2Response> QlmAspService.QlmServiceSoap.CreateActivationKeyWithExpiryDateEx2Async(CreateActivationKeyWithExpiryDateEx2Request request) {
            return base.Channel.CreateActivationKeyWithExpiryDateEx2Async(request);
        }
        
        public System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx2Response> CreateActivationKeyWithExpiryDateEx2Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            CreateActivationKeyWithExpiryDateEx2Request inValue = new CreateActivationKeyWithExpiryDateEx2Request();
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
            return ((QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateEx2Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateResponse> QlmAspService.QlmServiceSoap.CreateActivationKeyWithExpiryDateAsync(CreateActivationKeyWithExpiryDateRequest request) {
            return base.Channel.CreateActivationKeyWithExpiryDateAsync(request);
        }
        
        public System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateResponse> CreateActivationKeyWithExpiryDateAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            CreateActivationKeyWithExpiryDateRequest inValue = new CreateActivationKeyWithExpiryDateRequest();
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
            return ((QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateOrderStatusResponse> QlmAspService.QlmServiceSoap.UpdateOrderStatusAsync(UpdateOrderStatusRequest request) {
            return base.Channel.UpdateOrderStatusAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateOrderStatusResponse> UpdateOrderStatusAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrderID, int orderStatus) {
            UpdateOrderStatusRequest inValue = new UpdateOrderStatusRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrderID = eOrderID;
            inValue.orderStatus = orderStatus;
            return ((QlmServiceSoap)(this)).UpdateOrderStatusAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserEx5Response> QlmAspService.QlmServiceSoap.AddUserEx5Async(AddUserEx5Request request) {
            return base.Channel.AddUserEx5Async(request);
        }
        
        public System.Threading.Tasks.Task<AddUserEx5Response> AddUserEx5Async(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount) {
            AddUserEx5Request inValue = new AddUserEx5Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerInfo = customerInfo;
            inValue.updateIfExists = updateIfExists;
            inValue.createUserAccount = createUserAccount;
            return ((QlmServiceSoap)(this)).AddUserEx5Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserEx4Response> QlmAspService.QlmServiceSoap.AddUserEx4Async(AddUserEx4Request request) {
            return base.Channel.AddUserEx4Async(request);
        }
        
        public System.Threading.Tasks.Task<AddUserEx4Response> AddUserEx4Async(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmCustomerInfo customerInfo, bool updateIfExists) {
            AddUserEx4Request inValue = new AddUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerInfo = customerInfo;
            inValue.updateIfExists = updateIfExists;
            return ((QlmServiceSoap)(this)).AddUserEx4Async(inValue);
        }
    }
}

#pragma warning restore 1591
