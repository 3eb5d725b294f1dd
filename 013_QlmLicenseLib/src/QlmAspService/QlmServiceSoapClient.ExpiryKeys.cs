/*
 * Wraps several SOAP operations of the licensing service as task-returning calls on a WCF client:
 * creating activation keys with an expiry, updating an order's status and adding users. Most
 * operations come as a pair of methods. A public overload copies its loose arguments one by one
 * into a request message object, and an explicit interface implementation hands that request to
 * the ClientBase channel. The overload reaches its partner by casting this to QlmServiceSoap, so
 * control runs overload, then interface member, then base.Channel, and the resulting task is
 * passed back unchanged.
 */
namespace QlmAspService {
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Builds the Ex2 request from flat arguments. Here features is a single string, unlike the
        /// int array the non-Ex2 overload takes. Both expiryDate and expiryDuration are sent as
        /// given, and nothing on this side picks one or checks them.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx2Response> CreateActivationKeyWithExpiryDateEx2Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            CreateActivationKeyWithExpiryDateEx2Request inValue = new CreateActivationKeyWithExpiryDateEx2Request();
            // The SOAP header travels as a member of the request message, so a call only carries
            // it if it is set here.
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
            // The cast is needed because the request-taking member is an explicit interface
            // implementation, which the class does not expose under its own name. The task is
            // returned as is and is not awaited here.
            return ((QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateEx2Async(inValue);
        }
        
        /// <summary>
        /// Marked Advanced so editors that honour EditorBrowsable can hide this request-object form
        /// and steer callers to the flat-argument overload.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateResponse> QlmServiceSoap.CreateActivationKeyWithExpiryDateAsync(CreateActivationKeyWithExpiryDateRequest request) {
            // Channel is the proxy ClientBase provides for QlmServiceSoap. The request object is
            // handed over unchanged.
            return base.Channel.CreateActivationKeyWithExpiryDateAsync(request);
        }
        
        /// <summary>
        /// Same field-by-field copying as the Ex2 overload, but features is an int array. Null
        /// arrays or strings are stored as given, with no client-side checks.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateResponse> CreateActivationKeyWithExpiryDateAsync(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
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
            // Routes through the interface member above, which forwards to the channel.
            return ((QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateOrderStatusResponse> QlmServiceSoap.UpdateOrderStatusAsync(UpdateOrderStatusRequest request) {
            // Forwards the request untouched. Any fault from the channel reaches the caller
            // through this call or its task.
            return base.Channel.UpdateOrderStatusAsync(request);
        }
        
        /// <summary>
        /// orderStatus is passed as a raw int, so what each value means is not defined in this
        /// code.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateOrderStatusResponse> UpdateOrderStatusAsync(QlmSoapHeader QlmSoapHeader, string eOrderID, int orderStatus) {
            UpdateOrderStatusRequest inValue = new UpdateOrderStatusRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrderID = eOrderID;
            inValue.orderStatus = orderStatus;
            return ((QlmServiceSoap)(this)).UpdateOrderStatusAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserEx5Response> QlmServiceSoap.AddUserEx5Async(AddUserEx5Request request) {
            return base.Channel.AddUserEx5Async(request);
        }
        
        /// <summary>
        /// Ex5 differs from Ex4 below only by the createUserAccount flag. Customer details travel
        /// as one QlmCustomerInfo object rather than the separate fields Ex3 takes.
        /// </summary>
        public System.Threading.Tasks.Task<AddUserEx5Response> AddUserEx5Async(QlmSoapHeader QlmSoapHeader, QlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount) {
            AddUserEx5Request inValue = new AddUserEx5Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerInfo = customerInfo;
            inValue.updateIfExists = updateIfExists;
            // The request carries exactly these four values; nothing is derived or defaulted here.
            inValue.createUserAccount = createUserAccount;
            return ((QlmServiceSoap)(this)).AddUserEx5Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserEx4Response> QlmServiceSoap.AddUserEx4Async(AddUserEx4Request request) {
            return base.Channel.AddUserEx4Async(request);
        }
        
        /// <summary>
        /// updateIfExists is forwarded as is; no lookup of existing users happens on the client.
        /// </summary>
        public System.Threading.Tasks.Task<AddUserEx4Response> AddUserEx4Async(QlmSoapHeader QlmSoapHeader, QlmCustomerInfo customerInfo, bool updateIfExists) {
            AddUserEx4Request inValue = new AddUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerInfo = customerInfo;
            inValue.updateIfExists = updateIfExists;
            return ((QlmServiceSoap)(this)).AddUserEx4Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserEx3Response> QlmServiceSoap.AddUserEx3Async(AddUserEx3Request request) {
            return base.Channel.AddUserEx3Async(request);
        }
        
        /// <summary>
        /// Flat-field variant: each of the nineteen values after the header is copied into a
        /// matching request property. Adding a parameter therefore means adding both the argument
        /// and its assignment, or the new value is silently dropped.
        /// </summary>
        public System.Threading.Tasks.Task<AddUserEx3Response> AddUserEx3Async(QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent, int organizationID) {
            AddUserEx3Request inValue = new AddUserEx3Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerName = customerName;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.customerPhone = customerPhone;
            inValue.customerFax = customerFax;
            inValue.customerMobile = customerMobile;
            inValue.customerCompany = customerCompany;
            inValue.customerAddress1 = customerAddress1;
            inValue.customerAddress2 = customerAddress2;
            inValue.customerCity = customerCity;
            inValue.customerState = customerState;
            inValue.customerZip = customerZip;
            inValue.customerCountry = customerCountry;
            inValue.customerIP = customerIP;
            inValue.customerNotes = customerNotes;
            inValue.includeInMailList = includeInMailList;
            inValue.affiliateID = affiliateID;
            inValue.updateIfExists = updateIfExists;
            // privacyConsent and organizationID are the only values here that have no counterpart
            // among the separate fields of the other creation calls shown.
            inValue.privacyConsent = privacyConsent;
            inValue.organizationID = organizationID;
            return ((QlmServiceSoap)(this)).AddUserEx3Async(inValue);
        }
        
        /// <summary>
        /// Request-object form of AddUserEx2. Like the other interface members, it forwards
        /// straight to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserEx2Response> QlmServiceSoap.AddUserEx2Async(AddUserEx2Request request) {
            return base.Channel.AddUserEx2Async(request);
        }
    }
}
