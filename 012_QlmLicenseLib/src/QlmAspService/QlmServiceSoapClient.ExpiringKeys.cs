/*
 * Wraps asynchronous SOAP operations on a service client, each exposed as a pair of methods. A
 * public overload takes flat arguments, copies each one into a new request object, casts the
 * client to its service interface and calls the matching explicit interface method. That explicit
 * method forwards the request unchanged to the channel held by the ClientBase base class and
 * returns the channel's task without awaiting it. No arguments are validated along the way, so
 * nulls, zeros and out-of-range values reach the channel exactly as passed.
 */
namespace QlmAspService {
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {

        /// <summary>
        /// Builds the Ex3 request from the arguments. Compared with the Ex2 overload below, it adds
        /// numKeysToCreate, numFloatingSeats, maintenance and generic, and keeps features as a
        /// string.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateEx3Response> CreateActivationKeyWithExpiryDateEx3Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic) {
            QlmAspService.CreateActivationKeyWithExpiryDateEx3Request inValue = new QlmAspService.CreateActivationKeyWithExpiryDateEx3Request();
            // The header travels as a member of the request object rather than being set on the
            // channel, so each call must pass it in.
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
            // The cast to the interface is needed because the explicit implementation can only be
            // reached through an interface reference. A plain call to
            // CreateActivationKeyWithExpiryDateEx3Async(inValue) on the class would not resolve to
            // it.
            return ((QlmAspService.QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateEx3Async(inValue);
        }

        /// <summary>
        /// EditorBrowsableState.Advanced hides this request-object form from IntelliSense by
        /// default, which steers callers toward the flat-argument overload.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateEx2Response> QlmAspService.QlmServiceSoap.CreateActivationKeyWithExpiryDateEx2Async(QlmAspService.CreateActivationKeyWithExpiryDateEx2Request request) {
            // Returns the channel's task directly, so faults and results both arrive through the
            // returned task and nothing here observes them.
            return base.Channel.CreateActivationKeyWithExpiryDateEx2Async(request);
        }
        
        /// <summary>
        /// Same packing pattern as Ex3, but without numKeysToCreate, numFloatingSeats, maintenance
        /// and generic. A caller moving between versions must supply or drop those values.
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
            return ((QlmAspService.QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateEx2Async(inValue);
        }
        
        /// <summary>
        /// The explicit request-object form for the base expiry-date operation. The public overload
        /// below calls it, and it forwards straight to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateResponse> QlmAspService.QlmServiceSoap.CreateActivationKeyWithExpiryDateAsync(QlmAspService.CreateActivationKeyWithExpiryDateRequest request) {
            return base.Channel.CreateActivationKeyWithExpiryDateAsync(request);
        }
        
        /// <summary>
        /// Differs from Ex2 only in the type of features, which here is int[] rather than string.
        /// The array reference is assigned to the request as-is.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateResponse> CreateActivationKeyWithExpiryDateAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            QlmAspService.CreateActivationKeyWithExpiryDateRequest inValue = new QlmAspService.CreateActivationKeyWithExpiryDateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            // The array is stored by reference, not cloned. Changing it after this call but before
            // the request is sent may affect what goes out.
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
        /// Forwards an already-built UpdateOrderStatusRequest, for callers that construct the
        /// request object themselves.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateOrderStatusResponse> QlmAspService.QlmServiceSoap.UpdateOrderStatusAsync(QlmAspService.UpdateOrderStatusRequest request) {
            return base.Channel.UpdateOrderStatusAsync(request);
        }
        
        /// <summary>
        /// For example, UpdateOrderStatusAsync(header, "A1", 2) produces a request with eOrderID
        /// "A1" and orderStatus 2, then returns the channel's task for it.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateOrderStatusResponse> UpdateOrderStatusAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrderID, int orderStatus) {
            QlmAspService.UpdateOrderStatusRequest inValue = new QlmAspService.UpdateOrderStatusRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrderID = eOrderID;
            inValue.orderStatus = orderStatus;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateOrderStatusAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AddUserEx5Response> QlmAspService.QlmServiceSoap.AddUserEx5Async(QlmAspService.AddUserEx5Request request) {
            return base.Channel.AddUserEx5Async(request);
        }
        
        /// <summary>
        /// Adds createUserAccount on top of the Ex4 arguments. customerInfo is passed by reference,
        /// so the caller's object becomes part of the request.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AddUserEx5Response> AddUserEx5Async(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount) {
            QlmAspService.AddUserEx5Request inValue = new QlmAspService.AddUserEx5Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerInfo = customerInfo;
            inValue.updateIfExists = updateIfExists;
            inValue.createUserAccount = createUserAccount;
            return ((QlmAspService.QlmServiceSoap)(this)).AddUserEx5Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AddUserEx4Response> QlmAspService.QlmServiceSoap.AddUserEx4Async(QlmAspService.AddUserEx4Request request) {
            return base.Channel.AddUserEx4Async(request);
        }
        
        /// <summary>
        /// Takes the same customer object and updateIfExists flag as Ex5, without the
        /// createUserAccount argument.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AddUserEx4Response> AddUserEx4Async(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmCustomerInfo customerInfo, bool updateIfExists) {
            QlmAspService.AddUserEx4Request inValue = new QlmAspService.AddUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerInfo = customerInfo;
            inValue.updateIfExists = updateIfExists;
            return ((QlmAspService.QlmServiceSoap)(this)).AddUserEx4Async(inValue);
        }
        
        /// <summary>
        /// Like the other explicit members, it takes a prebuilt AddUserEx3Request and hands it to
        /// the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AddUserEx3Response> QlmAspService.QlmServiceSoap.AddUserEx3Async(QlmAspService.AddUserEx3Request request) {
            return base.Channel.AddUserEx3Async(request);
        }
    }
}
