/*
 * Sends user updates, license checks, subscription renewals and the HTTP-named operations of the
 * QlmServiceSoap contract to the WCF channel that ClientBase supplies. Three shapes of method
 * recur. Explicit interface members take a request message object and pass it straight to
 * base.Channel. Public overloads with flat parameters copy those values into a new request object
 * and call back into the interface member through a cast. The remaining methods call the channel
 * directly, either with no arguments or with flat arguments. Each method returns the channel's
 * Task as is, without awaiting it, so faults and results come straight from the channel.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Flat-parameter form of the user update. It fills an UpdateUserRequest field by field
        /// with the same names as the parameters, then dispatches it through the interface overload
        /// that takes the request object. Because most parameters are strings in a fixed order,
        /// swapping two arguments at a call site still compiles and silently sends the wrong
        /// values.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserResponse> UpdateUserAsync(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList) {
            // A fresh request object is built per call, so concurrent calls on one client never
            // share message state through this method.
            UpdateUserRequest inValue = new UpdateUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePreviousEmail = ePreviousEmail;
            inValue.customerName = customerName;
            inValue.customerEmail = customerEmail;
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
            // The cast is needed because the overload that takes UpdateUserRequest belongs to the
            // QlmServiceSoap interface. Through this reference the call binds to that overload,
            // not back to this flat overload, so it does not recurse.
            return ((QlmServiceSoap)(this)).UpdateUserAsync(inValue);
        }
        
        /// <summary>
        /// EditorBrowsableState.Advanced hides this member from IntelliSense under default
        /// settings. Being an explicit implementation, it can only be called through a
        /// QlmServiceSoap reference, which is what the flat overload below does.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserExResponse> QlmServiceSoap.UpdateUserExAsync(UpdateUserExRequest request) {
            // The request object goes to the channel unchanged. Channel is created by ClientBase
            // on first use, so endpoint and credential settings on the client should be in place
            // before the first call through any method here.
            return base.Channel.UpdateUserExAsync(request);
        }
        
        /// <summary>
        /// Same field list and order as UpdateUserAsync, plus a trailing affiliateID. Each later Ex
        /// variant keeps this prefix and appends more, so existing argument positions stay the same
        /// from one variant to the next.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserExResponse> UpdateUserExAsync(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID) {
            UpdateUserExRequest inValue = new UpdateUserExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePreviousEmail = ePreviousEmail;
            inValue.customerName = customerName;
            inValue.customerEmail = customerEmail;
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
            // affiliateID is the only field this variant adds over UpdateUserRequest; a null here
            // is passed on as is.
            inValue.affiliateID = affiliateID;
            return ((QlmServiceSoap)(this)).UpdateUserExAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the Ex2 request. It forwards unchanged, like the other interface
        /// members in this class.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserEx2Response> QlmServiceSoap.UpdateUserEx2Async(UpdateUserEx2Request request) {
            return base.Channel.UpdateUserEx2Async(request);
        }
        
        /// <summary>
        /// Extends the UpdateUserEx argument list with one bool, privacyConsent. Because bool has
        /// no null, the request always carries an explicit true or false for it.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserEx2Response> UpdateUserEx2Async(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent) {
            UpdateUserEx2Request inValue = new UpdateUserEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePreviousEmail = ePreviousEmail;
            inValue.customerName = customerName;
            inValue.customerEmail = customerEmail;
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
            // privacyConsent is the field this variant adds over UpdateUserExRequest.
            inValue.privacyConsent = privacyConsent;
            return ((QlmServiceSoap)(this)).UpdateUserEx2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserEx3Response> QlmServiceSoap.UpdateUserEx3Async(UpdateUserEx3Request request) {
            // Forwards the Ex3 request object unchanged to the channel.
            return base.Channel.UpdateUserEx3Async(request);
        }
        
        /// <summary>
        /// Adds an int organizationID after privacyConsent. A caller with no organization must
        /// still pass a number, since an int cannot be null; 0 is the default if a value is left
        /// unset.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserEx3Response> UpdateUserEx3Async(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID) {
            UpdateUserEx3Request inValue = new UpdateUserEx3Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePreviousEmail = ePreviousEmail;
            inValue.customerName = customerName;
            inValue.customerEmail = customerEmail;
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
            inValue.privacyConsent = privacyConsent;
            // organizationID is the one field that separates this request from
            // UpdateUserEx2Request.
            inValue.organizationID = organizationID;
            return ((QlmServiceSoap)(this)).UpdateUserEx3Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserEx4Response> QlmServiceSoap.UpdateUserEx4Async(UpdateUserEx4Request request) {
            return base.Channel.UpdateUserEx4Async(request);
        }
        
        /// <summary>
        /// Unlike the earlier variants, this one carries the customer details as a single
        /// QlmCustomerInfo object instead of one parameter per field. Only the header,
        /// ePreviousEmail and that object are copied into the request.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserEx4Response> UpdateUserEx4Async(QlmSoapHeader QlmSoapHeader, string ePreviousEmail, QlmCustomerInfo customerInfo) {
            UpdateUserEx4Request inValue = new UpdateUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePreviousEmail = ePreviousEmail;
            inValue.customerInfo = customerInfo;
            // The customerInfo reference is placed in the request as received; what the service
            // does with a null value is not decided here.
            return ((QlmServiceSoap)(this)).UpdateUserEx4Async(inValue);
        }
        
        /// <summary>
        /// Parameterless operations like this one pass no arguments and return a plain Task.
        /// Completion is the only result; a fault from the channel surfaces through the Task or the
        /// call itself.
        /// </summary>
        public System.Threading.Tasks.Task UpdateUserInformationAsync() {
            return base.Channel.UpdateUserInformationAsync();
        }
        
        public System.Threading.Tasks.Task SubscribeToMailListHttpAsync() {
            return base.Channel.SubscribeToMailListHttpAsync();
        }
        
        public System.Threading.Tasks.Task DisableMaintenancePlanNotificationHttpAsync() {
            return base.Channel.DisableMaintenancePlanNotificationHttpAsync();
        }
        
        public System.Threading.Tasks.Task UpgradeLicenseAsync() {
            return base.Channel.UpgradeLicenseAsync();
        }
        
        public System.Threading.Tasks.Task UpdateLicenseHttpAsync() {
            return base.Channel.UpdateLicenseHttpAsync();
        }
        
        /// <summary>
        /// Unlike the message-object methods above, this one passes flat arguments straight to the
        /// channel and takes no QlmSoapHeader. The result is a single string returned as the
        /// channel delivers it.
        /// </summary>
        public System.Threading.Tasks.Task<string> ValidateLicenseKeyAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email) {
            return base.Channel.ValidateLicenseKeyAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email);
        }
        
        /// <summary>
        /// Extends ValidateLicenseKeyAsync with productID, majorVersion, minorVersion and the oaep
        /// and sign flags, all appended after email in that order.
        /// </summary>
        public System.Threading.Tasks.Task<string> ValidateLicenseKeyExAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            return base.Channel.ValidateLicenseKeyExAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign);
        }
        
        /// <summary>
        /// Same as ValidateLicenseKeyExAsync except aLogUserData1, which sits between userData1 and
        /// affiliateID. The strings after userData1 move one place to the right, so code moved over
        /// from the Ex form must shift its arguments.
        /// </summary>
        public System.Threading.Tasks.Task<string> ValidateLicenseKeyEx2Async(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            return base.Channel.ValidateLicenseKeyEx2Async(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign);
        }
        
        /// <summary>
        /// Takes the key, computer identifiers, product and version numbers and the two flags in
        /// the same relative order as the ValidateLicenseKeyEx methods, but no name, version
        /// string, user data or email.
        /// </summary>
        public System.Threading.Tasks.Task<string> GetLicenseFileAsync(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            return base.Channel.GetLicenseFileAsync(activationKey, computerKey, computerID, productID, majorVersion, minorVersion, oaep, sign);
        }
        
        /// <summary>
        /// Explicit member for the HTTP-named validation request. It forwards the request object as
        /// is.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateLicenseHttpResponse> QlmServiceSoap.ValidateLicenseHttpAsync(ValidateLicenseHttpRequest request) {
            return base.Channel.ValidateLicenseHttpAsync(request);
        }
        
        /// <summary>
        /// The request holds only the header. All other input, if any, must travel inside the
        /// QlmSoapHeader object.
        /// </summary>
        public System.Threading.Tasks.Task<ValidateLicenseHttpResponse> ValidateLicenseHttpAsync(QlmSoapHeader QlmSoapHeader) {
            ValidateLicenseHttpRequest inValue = new ValidateLicenseHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).ValidateLicenseHttpAsync(inValue);
        }
        
        /// <summary>
        /// Takes no arguments and returns a plain Task, unlike the header-carrying
        /// ValidateLicenseHttpAsync above.
        /// </summary>
        public System.Threading.Tasks.Task ValidateLicenseAsync() {
            return base.Channel.ValidateLicenseAsync();
        }
        
        public System.Threading.Tasks.Task GetLicenseFileHttpAsync() {
            return base.Channel.GetLicenseFileHttpAsync();
        }
        
        public System.Threading.Tasks.Task ActivateKeyAsync() {
            return base.Channel.ActivateKeyAsync();
        }
        
        /// <summary>
        /// Explicit member for the basic renewal request. It forwards unchanged to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionResponse> QlmServiceSoap.RenewSubscriptionAsync(RenewSubscriptionRequest request) {
            return base.Channel.RenewSubscriptionAsync(request);
        }
        
        /// <summary>
        /// Builds a RenewSubscriptionRequest from the header, eActivationKey and the new expDate.
        /// The DateTime is stored as given, so its Kind and time of day are whatever the caller
        /// supplied.
        /// </summary>
        public System.Threading.Tasks.Task<RenewSubscriptionResponse> RenewSubscriptionAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate) {
            RenewSubscriptionRequest inValue = new RenewSubscriptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            return ((QlmServiceSoap)(this)).RenewSubscriptionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionExResponse> QlmServiceSoap.RenewSubscriptionExAsync(RenewSubscriptionExRequest request) {
            return base.Channel.RenewSubscriptionExAsync(request);
        }
        
        /// <summary>
        /// Adds quantity, floating and productProperties after expDate. As with the user updates,
        /// each richer variant keeps the fields of the one before it, in the same order.
        /// </summary>
        public System.Threading.Tasks.Task<RenewSubscriptionExResponse> RenewSubscriptionExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties) {
            RenewSubscriptionExRequest inValue = new RenewSubscriptionExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            inValue.quantity = quantity;
            inValue.floating = floating;
            inValue.productProperties = productProperties;
            // Dispatches through the interface so that the explicit RenewSubscriptionExAsync
            // member performs the channel call.
            return ((QlmServiceSoap)(this)).RenewSubscriptionExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionEx2Response> QlmServiceSoap.RenewSubscriptionEx2Async(RenewSubscriptionEx2Request request) {
            return base.Channel.RenewSubscriptionEx2Async(request);
        }
        
        /// <summary>
        /// Same fields as RenewSubscriptionExAsync plus a trailing qlmVersion string.
        /// </summary>
        public System.Threading.Tasks.Task<RenewSubscriptionEx2Response> RenewSubscriptionEx2Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties, string qlmVersion) {
            RenewSubscriptionEx2Request inValue = new RenewSubscriptionEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            inValue.quantity = quantity;
            inValue.floating = floating;
            inValue.productProperties = productProperties;
            inValue.qlmVersion = qlmVersion;
            return ((QlmServiceSoap)(this)).RenewSubscriptionEx2Async(inValue);
        }
        
        /// <summary>
        /// Like the other parameterless Http-named methods, this sends no arguments and returns a
        /// plain Task with no typed response.
        /// </summary>
        public System.Threading.Tasks.Task RenewSubscriptionHttpAsync() {
            return base.Channel.RenewSubscriptionHttpAsync();
        }
        
        public System.Threading.Tasks.Task RenewMaintenancePlanAsync() {
            return base.Channel.RenewMaintenancePlanAsync();
        }
        
        public System.Threading.Tasks.Task QlmWebHookHandlerAsync() {
            return base.Channel.QlmWebHookHandlerAsync();
        }
        
        public System.Threading.Tasks.Task EnableMaintenancePlanAsync() {
            return base.Channel.EnableMaintenancePlanAsync();
        }
        
        public System.Threading.Tasks.Task ReleaseLicenseHttpAsync() {
            return base.Channel.ReleaseLicenseHttpAsync();
        }
        
        public System.Threading.Tasks.Task RevokeLicenseHttpAsync() {
            return base.Channel.RevokeLicenseHttpAsync();
        }
        
        public System.Threading.Tasks.Task GetLatestVersionHttpAsync() {
            return base.Channel.GetLatestVersionHttpAsync();
        }
        
        public System.Threading.Tasks.Task GetRecentOrdersHttpAsync() {
            return base.Channel.GetRecentOrdersHttpAsync();
        }
        
        public System.Threading.Tasks.Task GetLicensesHttpAsync() {
            return base.Channel.GetLicensesHttpAsync();
        }
        
        public System.Threading.Tasks.Task GetActivationLogHttpAsync() {
            return base.Channel.GetActivationLogHttpAsync();
        }
        
        public System.Threading.Tasks.Task GetAnalyticsInstallsHttpAsync() {
            return base.Channel.GetAnalyticsInstallsHttpAsync();
        }
        
        public System.Threading.Tasks.Task RetrieveActivationKeyHttpAsync() {
            return base.Channel.RetrieveActivationKeyHttpAsync();
        }
        
        /// <summary>
        /// From here on the public methods take a request object directly and have no
        /// flat-parameter overload, so callers build and fill the request themselves.
        /// </summary>
        public System.Threading.Tasks.Task<GetActivationLogResponse> GetActivationLogAsync(GetActivationLogRequest request) {
            return base.Channel.GetActivationLogAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetActivatedSystemsResponse> GetActivatedSystemsAsync(GetActivatedSystemsRequest request) {
            return base.Channel.GetActivatedSystemsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetGenericEmailProvidersResponse> GetGenericEmailProvidersAsync(GetGenericEmailProvidersRequest request) {
            return base.Channel.GetGenericEmailProvidersAsync(request);
        }
        
        /// <summary>
        /// Last forwarding method. The typed response is returned from the channel without any
        /// processing here.
        /// </summary>
        public System.Threading.Tasks.Task<GetBannedEmailProvidersResponse> GetBannedEmailProvidersAsync(GetBannedEmailProvidersRequest request) {
            return base.Channel.GetBannedEmailProvidersAsync(request);
        }
    }
}
