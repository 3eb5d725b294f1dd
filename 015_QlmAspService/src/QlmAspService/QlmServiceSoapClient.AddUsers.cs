/*
 * Wraps a set of remote license and customer operations as task-returning SOAP calls on a client
 * derived from WCF's ClientBase. Each operation comes as a pair: a public overload takes loose
 * arguments, copies them into a request message object, and calls the matching explicit interface
 * implementation. That implementation passes the message to the shared base.Channel, and the
 * channel's task is returned unchanged. No method awaits or inspects the result, so faults and
 * replies reach the caller only through the returned task. Every call goes through the single
 * channel the ClientBase instance owns, so the client's open, closed or faulted state governs all
 * of them.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : global::System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>,QlmAspService.QlmServiceSoap {
        /// <summary>
        /// Builds a CreateActivationKeyWithExpiryDateEx2Request field by field and sends it. Unlike
        /// the non-Ex2 overload, features here is a single string rather than an int array, so
        /// callers of the two overloads must format features differently.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateEx2Response> CreateActivationKeyWithExpiryDateEx2Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            // A new request object is created on every call, so concurrent calls never share
            // message state. The QlmSoapHeader reference is placed into the object as given.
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
            // The cast is needed because interface members implemented explicitly can be called
            // only through the interface type. With it, the packed request reaches the
            // channel-forwarding implementation rather than this loose-argument overload.
            return ((QlmAspService.QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateEx2Async(inValue);
        }
        
        /// <summary>
        /// Hides this message-level entry point from default IntelliSense listings; callers
        /// normally use the loose-argument overload below.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateResponse> QlmAspService.QlmServiceSoap.CreateActivationKeyWithExpiryDateAsync(QlmAspService.CreateActivationKeyWithExpiryDateRequest request) {
            // Forwards the caller's request object unchanged, with no null check or copying here,
            // and returns the channel's task so completion and faults flow straight back.
            return base.Channel.CreateActivationKeyWithExpiryDateAsync(request);
        }
        
        /// <summary>
        /// Packs the same fields as the Ex2 variant except for the type of features, and routes
        /// them through the interface implementation just above.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyWithExpiryDateResponse> CreateActivationKeyWithExpiryDateAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            QlmAspService.CreateActivationKeyWithExpiryDateRequest inValue = new QlmAspService.CreateActivationKeyWithExpiryDateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            // The int array is stored by reference. If the caller changes the array before the
            // message is serialized, the request may carry the changed values.
            inValue.features = features;
            inValue.quantity = quantity;
            inValue.useMultipleActivationsKey = useMultipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.vendor = vendor;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            // Dispatches through the interface cast so the explicit
            // CreateActivationKeyWithExpiryDateAsync implementation, and from there base.Channel,
            // receives the packed request.
            return ((QlmAspService.QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateAsync(inValue);
        }
        
        /// <summary>
        /// Message-level entry point for the order-status update; it passes the request straight to
        /// the channel with no checks.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.UpdateOrderStatusResponse> QlmAspService.QlmServiceSoap.UpdateOrderStatusAsync(QlmAspService.UpdateOrderStatusRequest request) {
            return base.Channel.UpdateOrderStatusAsync(request);
        }
        
        /// <summary>
        /// Sends only the header, eOrderID and an integer orderStatus. Nothing here checks the
        /// status value's range, so any int is passed on as given.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.UpdateOrderStatusResponse> UpdateOrderStatusAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrderID, int orderStatus) {
            QlmAspService.UpdateOrderStatusRequest inValue = new QlmAspService.UpdateOrderStatusRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrderID = eOrderID;
            inValue.orderStatus = orderStatus;
            // The result task is the channel's own, so awaiting it surfaces any communication or
            // SOAP fault raised by the call.
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateOrderStatusAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for AddUserEx5; it hands the request to the shared channel
        /// unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.AddUserEx5Response> QlmAspService.QlmServiceSoap.AddUserEx5Async(QlmAspService.AddUserEx5Request request) {
            return base.Channel.AddUserEx5Async(request);
        }
        
        /// <summary>
        /// The newest customer-add variant takes a QlmCustomerInfo object instead of separate
        /// fields. It adds createUserAccount on top of the Ex4 arguments.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.AddUserEx5Response> AddUserEx5Async(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount) {
            QlmAspService.AddUserEx5Request inValue = new QlmAspService.AddUserEx5Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerInfo = customerInfo;
            inValue.updateIfExists = updateIfExists;
            // createUserAccount is the only field that sets this request apart from
            // AddUserEx4Request; both flags are copied exactly as passed.
            inValue.createUserAccount = createUserAccount;
            return ((QlmAspService.QlmServiceSoap)(this)).AddUserEx5Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.AddUserEx4Response> QlmAspService.QlmServiceSoap.AddUserEx4Async(QlmAspService.AddUserEx4Request request) {
            return base.Channel.AddUserEx4Async(request);
        }
        
        /// <summary>
        /// Same shape as AddUserEx5Async without createUserAccount. The customerInfo object goes
        /// into the request as a reference, not as a copy of its fields.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.AddUserEx4Response> AddUserEx4Async(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmCustomerInfo customerInfo, bool updateIfExists) {
            QlmAspService.AddUserEx4Request inValue = new QlmAspService.AddUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerInfo = customerInfo;
            inValue.updateIfExists = updateIfExists;
            return ((QlmAspService.QlmServiceSoap)(this)).AddUserEx4Async(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.AddUserEx3Response> QlmAspService.QlmServiceSoap.AddUserEx3Async(QlmAspService.AddUserEx3Request request) {
            return base.Channel.AddUserEx3Async(request);
        }
        
        /// <summary>
        /// The flat-argument customer add with the most fields. It equals the AddUserEx2 argument
        /// list plus a trailing organizationID, so adding a parameter here means updating both the
        /// signature and the packing below.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.AddUserEx3Response> AddUserEx3Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent, int organizationID) {
            QlmAspService.AddUserEx3Request inValue = new QlmAspService.AddUserEx3Request();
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
            inValue.privacyConsent = privacyConsent;
            // organizationID is the only value Ex3 sends beyond Ex2. It is an int, so it is always
            // present in the request and can't be left out.
            inValue.organizationID = organizationID;
            return ((QlmAspService.QlmServiceSoap)(this)).AddUserEx3Async(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for AddUserEx2; it passes the request to the channel as is.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.AddUserEx2Response> QlmAspService.QlmServiceSoap.AddUserEx2Async(QlmAspService.AddUserEx2Request request) {
            return base.Channel.AddUserEx2Async(request);
        }
        
        /// <summary>
        /// Takes AddUserEx's arguments plus privacyConsent, as the last parameter after
        /// updateIfExists.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.AddUserEx2Response> AddUserEx2Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent) {
            QlmAspService.AddUserEx2Request inValue = new QlmAspService.AddUserEx2Request();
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
            // privacyConsent is a bool, so it always has a value in the request; omitting it in a
            // call simply isn't possible with this overload.
            inValue.privacyConsent = privacyConsent;
            return ((QlmAspService.QlmServiceSoap)(this)).AddUserEx2Async(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for AddUserEx; it forwards to the shared channel.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.AddUserExResponse> QlmAspService.QlmServiceSoap.AddUserExAsync(QlmAspService.AddUserExRequest request) {
            return base.Channel.AddUserExAsync(request);
        }
        
        /// <summary>
        /// Adds affiliateID and updateIfExists after the AddUser argument list; otherwise each
        /// string is copied straight across, and nulls pass through unchanged.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.AddUserExResponse> AddUserExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists) {
            QlmAspService.AddUserExRequest inValue = new QlmAspService.AddUserExRequest();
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
            // These two fields are what separate AddUserExRequest from AddUserRequest; the copying
            // order has no effect on the message.
            inValue.affiliateID = affiliateID;
            inValue.updateIfExists = updateIfExists;
            return ((QlmAspService.QlmServiceSoap)(this)).AddUserExAsync(inValue);
        }
        
        /// <summary>
        /// Explicit implementation for the base AddUser operation; it returns the channel's task
        /// directly.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.AddUserResponse> QlmAspService.QlmServiceSoap.AddUserAsync(QlmAspService.AddUserRequest request) {
            return base.Channel.AddUserAsync(request);
        }
        
        /// <summary>
        /// The smallest customer-add form: contact fields, notes and includeInMailList, with no
        /// affiliate, update or consent options.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.AddUserResponse> AddUserAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList) {
            QlmAspService.AddUserRequest inValue = new QlmAspService.AddUserRequest();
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
            // includeInMailList is the last value packed before the request is dispatched through
            // the interface cast below.
            inValue.includeInMailList = includeInMailList;
            return ((QlmAspService.QlmServiceSoap)(this)).AddUserAsync(inValue);
        }
        
        /// <summary>
        /// Hidden from default IntelliSense like the other message-level entry points.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.DeleteUserResponse> QlmAspService.QlmServiceSoap.DeleteUserAsync(QlmAspService.DeleteUserRequest request) {
            // Forwards the delete request to the shared channel unchanged; whatever the service
            // returns or faults with arrives through the returned task.
            return base.Channel.DeleteUserAsync(request);
        }
    }
}
