/*
 * Client-side SOAP proxy calls for creating activation keys with an expiry, updating an order's
 * status and adding users, each returned as a Task of the matching response message. Each
 * operation comes in two forms. A public overload takes flat parameters, packs them into a request
 * message object, and calls the interface member on this. The explicit interface member passes
 * that request object unchanged to the channel from ClientBase. The proxy keeps no state of its
 * own between calls; the header object and every argument ride along inside each request.
 */
namespace QlmAspService {
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Explicit interface member, so it can only be called through a QlmServiceSoap reference
        /// such as the cast in the overload below. EditorBrowsable Advanced keeps it out of normal
        /// IntelliSense listings.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx2Response> QlmAspService.QlmServiceSoap.CreateActivationKeyWithExpiryDateEx2Async(CreateActivationKeyWithExpiryDateEx2Request request) {
            // The request object is handed on as built, and the channel's Task is returned without
            // awaiting it, so completion and faults surface through that Task.
            return base.Channel.CreateActivationKeyWithExpiryDateEx2Async(request);
        }
        
        /// <summary>
        /// Takes features as a single string, unlike the int array taken by
        /// CreateActivationKeyWithExpiryDateAsync. Both expiryDate and expiryDuration are passed
        /// on, and neither is checked or reconciled here.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx2Response> CreateActivationKeyWithExpiryDateEx2Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            // Each call builds a fresh request object, so concurrent calls do not share message
            // state.
            QlmAspService.CreateActivationKeyWithExpiryDateEx2Request inValue = new QlmAspService.CreateActivationKeyWithExpiryDateEx2Request();
            // The header goes into the request message rather than onto the client, so each call
            // must supply it; a null header is stored as null without any check.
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
            // The cast is needed because the one-argument method is an explicit interface
            // implementation and cannot be called on the class directly.
            return ((QlmAspService.QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateEx2Async(inValue);
        }
        
        /// <summary>
        /// Builds the Ex3 request from eighteen parameters, adding numKeysToCreate,
        /// numFloatingSeats, maintenance and generic to the Ex2 set. Every value is copied without
        /// validation.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx3Response> CreateActivationKeyWithExpiryDateEx3Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic) {
            QlmAspService.CreateActivationKeyWithExpiryDateEx3Request inValue = new QlmAspService.CreateActivationKeyWithExpiryDateEx3Request();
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
            // The request is sent through the interface member that takes a
            // CreateActivationKeyWithExpiryDateEx3Request, which returns the Ex3 response task.
            return ((QlmAspService.QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateEx3Async(inValue);
        }
        
        /// <summary>
        /// Forwards the request object to the channel unchanged. It is marked Advanced so the
        /// flat-parameter overload is the one most callers see.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateResponse> QlmAspService.QlmServiceSoap.CreateActivationKeyWithExpiryDateAsync(CreateActivationKeyWithExpiryDateRequest request) {
            return base.Channel.CreateActivationKeyWithExpiryDateAsync(request);
        }
        
        /// <summary>
        /// Same parameter order as the Ex2 overload, except that features is an int array.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateResponse> CreateActivationKeyWithExpiryDateAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            QlmAspService.CreateActivationKeyWithExpiryDateRequest inValue = new QlmAspService.CreateActivationKeyWithExpiryDateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            // The array reference itself is stored, so if the caller changes it before the message
            // is serialized, the later contents may be the ones sent.
            inValue.features = features;
            inValue.quantity = quantity;
            inValue.useMultipleActivationsKey = useMultipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.vendor = vendor;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            return ((QlmAspService.QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateAsync(inValue);
        }
        
        /// <summary>
        /// Forwards an UpdateOrderStatusRequest to the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateOrderStatusResponse> QlmAspService.QlmServiceSoap.UpdateOrderStatusAsync(UpdateOrderStatusRequest request) {
            return base.Channel.UpdateOrderStatusAsync(request);
        }
        
        /// <summary>
        /// orderStatus is a plain int passed through as given, so no range is enforced on this
        /// side.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateOrderStatusResponse> UpdateOrderStatusAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrderID, int orderStatus) {
            QlmAspService.UpdateOrderStatusRequest inValue = new QlmAspService.UpdateOrderStatusRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrderID = eOrderID;
            inValue.orderStatus = orderStatus;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateOrderStatusAsync(inValue);
        }
        
        /// <summary>
        /// Forwards an AddUserEx5Request to the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserEx5Response> QlmAspService.QlmServiceSoap.AddUserEx5Async(AddUserEx5Request request) {
            return base.Channel.AddUserEx5Async(request);
        }
        
        /// <summary>
        /// Ex5 adds the createUserAccount flag to the Ex4 parameters. The customerInfo object is
        /// stored by reference, not copied.
        /// </summary>
        public System.Threading.Tasks.Task<AddUserEx5Response> AddUserEx5Async(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount) {
            QlmAspService.AddUserEx5Request inValue = new QlmAspService.AddUserEx5Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerInfo = customerInfo;
            inValue.updateIfExists = updateIfExists;
            inValue.createUserAccount = createUserAccount;
            return ((QlmAspService.QlmServiceSoap)(this)).AddUserEx5Async(inValue);
        }
        
        /// <summary>
        /// Forwards an AddUserEx4Request to the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserEx4Response> QlmAspService.QlmServiceSoap.AddUserEx4Async(AddUserEx4Request request) {
            return base.Channel.AddUserEx4Async(request);
        }
        
        /// <summary>
        /// Packs the header, customerInfo and updateIfExists into an AddUserEx4Request, then sends
        /// it through the interface member above.
        /// </summary>
        public System.Threading.Tasks.Task<AddUserEx4Response> AddUserEx4Async(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmCustomerInfo customerInfo, bool updateIfExists) {
            QlmAspService.AddUserEx4Request inValue = new QlmAspService.AddUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerInfo = customerInfo;
            inValue.updateIfExists = updateIfExists;
            return ((QlmAspService.QlmServiceSoap)(this)).AddUserEx4Async(inValue);
        }
        
        /// <summary>
        /// Forwards an AddUserEx3Request to the channel. Callers holding the concrete client must
        /// cast it to QlmServiceSoap to reach this member.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserEx3Response> QlmAspService.QlmServiceSoap.AddUserEx3Async(AddUserEx3Request request) {
            return base.Channel.AddUserEx3Async(request);
        }
    }
}
