/*
 * Client-side proxy methods that create expiring activation keys, update an order's status and add
 * users through a SOAP service, all by forwarding to the channel held by the ClientBase base
 * class. Each public overload takes loose arguments, copies every one of them into a newly created
 * request message object together with the QlmSoapHeader, and hands that object to base.Channel.
 * The explicit interface implementations take an already built request and pass it straight to the
 * same channel call, so both routes reach the service the same way. No method awaits, retries or
 * validates anything, and none shares any state beyond the channel itself.
 */
namespace QlmAspService {
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// Ex3 carries everything Ex2 does plus numKeysToCreate, numFloatingSeats, maintenance and
        /// generic. All of these are copied as given, so zero counts, null strings or a default
        /// DateTime reach the service unchanged with no local check.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateEx3Response> CreateActivationKeyWithExpiryDateEx3Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic) {
            // A new request object is built for each call, so arguments from one call never mix
            // with those of another even when calls overlap on the same client.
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
            // The channel's task is returned without awaiting it, so the caller decides when to
            // wait for the response and receives whatever result the channel produces.
            return base.Channel.CreateActivationKeyWithExpiryDateEx3Async(inValue);
        }
        
        /// <summary>
        /// Because this is an explicit interface implementation marked Advanced, it is hidden from
        /// IntelliSense and can only be called through a QlmServiceSoap reference; it sends a
        /// caller-built request object with no copying or changes.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateEx2Response> QlmAspService.QlmServiceSoap.CreateActivationKeyWithExpiryDateEx2Async(QlmAspService.CreateActivationKeyWithExpiryDateEx2Request request) {
            return base.Channel.CreateActivationKeyWithExpiryDateEx2Async(request);
        }
        
        /// <summary>
        /// Ex2 has the same shape as the plain version below, except that features is a single
        /// string here rather than an int array. Both expiryDate and expiryDuration are always
        /// sent, since the client has no way to leave either one out.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateEx2Response> CreateActivationKeyWithExpiryDateEx2Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            QlmAspService.CreateActivationKeyWithExpiryDateEx2Request inValue = new QlmAspService.CreateActivationKeyWithExpiryDateEx2Request();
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
            return base.Channel.CreateActivationKeyWithExpiryDateEx2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateResponse> QlmAspService.QlmServiceSoap.CreateActivationKeyWithExpiryDateAsync(QlmAspService.CreateActivationKeyWithExpiryDateRequest request) {
            return base.Channel.CreateActivationKeyWithExpiryDateAsync(request);
        }
        
        /// <summary>
        /// features is an int array; the array reference is assigned to the request as is, so
        /// changing that array before the call is sent would change what gets sent.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateResponse> CreateActivationKeyWithExpiryDateAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            QlmAspService.CreateActivationKeyWithExpiryDateRequest inValue = new QlmAspService.CreateActivationKeyWithExpiryDateRequest();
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
            return base.Channel.CreateActivationKeyWithExpiryDateAsync(inValue);
        }
        
        /// <summary>
        /// Passes a caller-built order status request to the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateOrderStatusResponse> QlmAspService.QlmServiceSoap.UpdateOrderStatusAsync(QlmAspService.UpdateOrderStatusRequest request) {
            return base.Channel.UpdateOrderStatusAsync(request);
        }
        
        /// <summary>
        /// orderStatus is forwarded as a raw int; any mapping from status names to numbers lives
        /// outside this method.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateOrderStatusResponse> UpdateOrderStatusAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrderID, int orderStatus) {
            QlmAspService.UpdateOrderStatusRequest inValue = new QlmAspService.UpdateOrderStatusRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrderID = eOrderID;
            inValue.orderStatus = orderStatus;
            return base.Channel.UpdateOrderStatusAsync(inValue);
        }
        
        /// <summary>
        /// Passes a caller-built AddUserEx5 request to the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AddUserEx5Response> QlmAspService.QlmServiceSoap.AddUserEx5Async(QlmAspService.AddUserEx5Request request) {
            return base.Channel.AddUserEx5Async(request);
        }
        
        /// <summary>
        /// Ex5 adds createUserAccount to the Ex4 arguments; the customerInfo object is passed by
        /// reference into the request, not copied field by field.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AddUserEx5Response> AddUserEx5Async(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount) {
            QlmAspService.AddUserEx5Request inValue = new QlmAspService.AddUserEx5Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerInfo = customerInfo;
            inValue.updateIfExists = updateIfExists;
            inValue.createUserAccount = createUserAccount;
            return base.Channel.AddUserEx5Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AddUserEx4Response> QlmAspService.QlmServiceSoap.AddUserEx4Async(QlmAspService.AddUserEx4Request request) {
            return base.Channel.AddUserEx4Async(request);
        }
        
        /// <summary>
        /// Same as Ex5 without the createUserAccount flag; updateIfExists is forwarded unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AddUserEx4Response> AddUserEx4Async(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmCustomerInfo customerInfo, bool updateIfExists) {
            QlmAspService.AddUserEx4Request inValue = new QlmAspService.AddUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerInfo = customerInfo;
            inValue.updateIfExists = updateIfExists;
            return base.Channel.AddUserEx4Async(inValue);
        }
        
        /// <summary>
        /// Only the request-object form of AddUserEx3 appears here, so a caller must build the
        /// AddUserEx3 request itself, header included, and call this through the interface.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AddUserEx3Response> QlmAspService.QlmServiceSoap.AddUserEx3Async(QlmAspService.AddUserEx3Request request) {
            return base.Channel.AddUserEx3Async(request);
        }
    }
}
