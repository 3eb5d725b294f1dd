/*
 * A client proxy for a SOAP service whose methods turn C# calls into service operations, with no
 * local logic beyond packing arguments. Simple operations hand their arguments straight to the
 * channel that ClientBase exposes. Operations whose messages carry a QlmSoapHeader have two parts.
 * A public overload copies flat parameters into a request object. An explicit interface member
 * then forwards that request to the channel. Results come back only through the returned Task, so
 * callers must await it to see the response or any communication failure.
 */
namespace QlmAspService {
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// Packs the header and eID into a DeleteActivationAttemptRequest so that both travel as
        /// one message, then dispatches it through the interface member of the same name rather
        /// than the channel directly.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DeleteActivationAttemptResponse> DeleteActivationAttemptAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eID) {
            QlmAspService.DeleteActivationAttemptRequest inValue = new QlmAspService.DeleteActivationAttemptRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eID = eID;
            // The cast is required because the request-taking overload is reached through the
            // interface. Calling DeleteActivationAttemptAsync(inValue) on the class type would
            // bind only to this two-parameter method and fail to compile.
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteActivationAttemptAsync(inValue);
        }
        
        /// <summary>
        /// Unlike the header-based operations, the credentials here are plain parameters passed
        /// straight to the channel, with no request wrapper and no QlmSoapHeader. The string result
        /// is returned unchanged for the caller to interpret.
        /// </summary>
        public System.Threading.Tasks.Task<string> LogInAsync(string userName, string ePassword) {
            return base.Channel.LogInAsync(userName, ePassword);
        }
        
        /// <summary>
        /// forceLogin is passed through untouched. This method neither reads nor validates any
        /// argument, so null or empty strings reach the service exactly as given.
        /// </summary>
        public System.Threading.Tasks.Task<string> MobileAppLoginAsync(string userName, string ePassword, string deviceId, string deviceName, bool forceLogin) {
            return base.Channel.MobileAppLoginAsync(userName, ePassword, deviceId, deviceName, forceLogin);
        }
        
        /// <summary>
        /// Differs from MobileAppVerifySessionExAsync below only in omitting deviceName. Both
        /// return the service's string result untouched.
        /// </summary>
        public System.Threading.Tasks.Task<string> MobileAppVerifySessionAsync(string userName, string ePassword, string deviceId) {
            return base.Channel.MobileAppVerifySessionAsync(userName, ePassword, deviceId);
        }
        
        public System.Threading.Tasks.Task<string> MobileAppVerifySessionExAsync(string userName, string ePassword, string deviceId, string deviceName) {
            return base.Channel.MobileAppVerifySessionExAsync(userName, ePassword, deviceId, deviceName);
        }
        
        /// <summary>
        /// The non-generic Task carries no result, so a caller learns only that the call completed
        /// or faulted.
        /// </summary>
        public System.Threading.Tasks.Task GetActivationKeyAsync() {
            return base.Channel.GetActivationKeyAsync();
        }
        
        public System.Threading.Tasks.Task GetActivationKeyWithExpiryDateAsync() {
            return base.Channel.GetActivationKeyWithExpiryDateAsync();
        }
        
        /// <summary>
        /// Like the activation-key operations above, it takes no arguments and yields no value, so
        /// awaiting it only reports completion or failure.
        /// </summary>
        public System.Threading.Tasks.Task RequestAuthorizationCodeForActivationHttpAsync() {
            return base.Channel.RequestAuthorizationCodeForActivationHttpAsync();
        }
        
        public System.Threading.Tasks.Task ActivateKeyByAuthorizationCodeHttpAsync() {
            return base.Channel.ActivateKeyByAuthorizationCodeHttpAsync();
        }
        
        /// <summary>
        /// The Advanced browsable state hides this request-object form from editor completion lists
        /// by default. It remains callable by anyone holding a QlmServiceSoap reference, and the
        /// flat overload below always ends up here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyResponse> QlmAspService.QlmServiceSoap.IssueActivationKeyAsync(QlmAspService.IssueActivationKeyRequest request) {
            return base.Channel.IssueActivationKeyAsync(request);
        }
        
        /// <summary>
        /// Builds an IssueActivationKeyRequest from the flat arguments and sends it. No argument is
        /// checked or defaulted here. For example, a quantity of 0, a null features array or a
        /// default(DateTime) expiryDate is copied into the request exactly as given.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyResponse> IssueActivationKeyAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int quantity, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            // A fresh request object per call means concurrent calls on the same client never
            // share a message instance.
            QlmAspService.IssueActivationKeyRequest inValue = new QlmAspService.IssueActivationKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.quantity = quantity;
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.multipleActivationsKey = multipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            // Casting to the interface selects the explicit member above. Without the cast,
            // overload resolution would only see this public method, and the call would not
            // compile.
            return ((QlmAspService.QlmServiceSoap)(this)).IssueActivationKeyAsync(inValue);
        }
        
        /// <summary>
        /// Forwards an IssueActivationKeyExRequest unchanged to the channel, the same pattern as
        /// the plain IssueActivationKeyAsync member.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyExResponse> QlmAspService.QlmServiceSoap.IssueActivationKeyExAsync(QlmAspService.IssueActivationKeyExRequest request) {
            return base.Channel.IssueActivationKeyExAsync(request);
        }
        
        /// <summary>
        /// Replaces the single quantity of the basic form with numKeysToIssue, numSeats and
        /// numFloatingSeats, and adds orderID and orderStatus. Every other argument is copied the
        /// same way as in IssueActivationKeyAsync.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyExResponse> IssueActivationKeyExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus) {
            QlmAspService.IssueActivationKeyExRequest inValue = new QlmAspService.IssueActivationKeyExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.numKeysToIssue = numKeysToIssue;
            inValue.numSeats = numSeats;
            inValue.numFloatingSeats = numFloatingSeats;
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.multipleActivationsKey = multipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            // The order fields are assigned last, but the order of these assignments has no
            // effect: each sets an independent field before the request is sent.
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            return ((QlmAspService.QlmServiceSoap)(this)).IssueActivationKeyExAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the Ex2 request, forwarding it untouched to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyEx2Response> QlmAspService.QlmServiceSoap.IssueActivationKeyEx2Async(QlmAspService.IssueActivationKeyEx2Request request) {
            return base.Channel.IssueActivationKeyEx2Async(request);
        }
        
        /// <summary>
        /// Identical to IssueActivationKeyExAsync except for the extra comment parameter. A null
        /// comment is stored as null.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyEx2Response> IssueActivationKeyEx2Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment) {
            QlmAspService.IssueActivationKeyEx2Request inValue = new QlmAspService.IssueActivationKeyEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.numKeysToIssue = numKeysToIssue;
            inValue.numSeats = numSeats;
            inValue.numFloatingSeats = numFloatingSeats;
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.multipleActivationsKey = multipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            // comment is the only field this request adds over the Ex form.
            inValue.comment = comment;
            return ((QlmAspService.QlmServiceSoap)(this)).IssueActivationKeyEx2Async(inValue);
        }
        
        /// <summary>
        /// Explicit member for the Ex3 request, which reaches the channel only through this
        /// forwarding line.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyEx3Response> QlmAspService.QlmServiceSoap.IssueActivationKeyEx3Async(QlmAspService.IssueActivationKeyEx3Request request) {
            return base.Channel.IssueActivationKeyEx3Async(request);
        }
        
        /// <summary>
        /// Adds licenseModel, an int passed without any range check, on top of the Ex2 parameter
        /// set.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyEx3Response> IssueActivationKeyEx3Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel) {
            QlmAspService.IssueActivationKeyEx3Request inValue = new QlmAspService.IssueActivationKeyEx3Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.numKeysToIssue = numKeysToIssue;
            inValue.numSeats = numSeats;
            inValue.numFloatingSeats = numFloatingSeats;
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.multipleActivationsKey = multipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            inValue.comment = comment;
            // licenseModel is the only field added over Ex2.
            inValue.licenseModel = licenseModel;
            return ((QlmAspService.QlmServiceSoap)(this)).IssueActivationKeyEx3Async(inValue);
        }
        
        /// <summary>
        /// Explicit member for the Ex4 request, forwarding it unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyEx4Response> QlmAspService.QlmServiceSoap.IssueActivationKeyEx4Async(QlmAspService.IssueActivationKeyEx4Request request) {
            return base.Channel.IssueActivationKeyEx4Async(request);
        }
        
        /// <summary>
        /// Extends Ex3 with productProperties, a string copied as given. Any format it must follow
        /// is not enforced here.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyEx4Response> IssueActivationKeyEx4Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            QlmAspService.IssueActivationKeyEx4Request inValue = new QlmAspService.IssueActivationKeyEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.numKeysToIssue = numKeysToIssue;
            inValue.numSeats = numSeats;
            inValue.numFloatingSeats = numFloatingSeats;
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.multipleActivationsKey = multipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            inValue.comment = comment;
            inValue.licenseModel = licenseModel;
            // productProperties is the only field added over Ex3.
            inValue.productProperties = productProperties;
            return ((QlmAspService.QlmServiceSoap)(this)).IssueActivationKeyEx4Async(inValue);
        }
        
        /// <summary>
        /// Explicit member for the Ex5 request, forwarding it unchanged to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyEx5Response> QlmAspService.QlmServiceSoap.IssueActivationKeyEx5Async(QlmAspService.IssueActivationKeyEx5Request request) {
            return base.Channel.IssueActivationKeyEx5Async(request);
        }
        
        /// <summary>
        /// Unlike Ex4, this form takes maintenancePlanExpiryDate in place of the maintenance flag.
        /// The remaining parameters keep the same order and meaning as Ex4.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyEx5Response> IssueActivationKeyEx5Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, System.DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            QlmAspService.IssueActivationKeyEx5Request inValue = new QlmAspService.IssueActivationKeyEx5Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.numKeysToIssue = numKeysToIssue;
            inValue.numSeats = numSeats;
            inValue.numFloatingSeats = numFloatingSeats;
            // The date replaces the boolean maintenance field that the Ex through Ex4 requests
            // carry. A caller moving from Ex4 must supply a date rather than true or false.
            inValue.maintenancePlanExpiryDate = maintenancePlanExpiryDate;
            inValue.generic = generic;
            inValue.multipleActivationsKey = multipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            inValue.comment = comment;
            inValue.licenseModel = licenseModel;
            inValue.productProperties = productProperties;
            return ((QlmAspService.QlmServiceSoap)(this)).IssueActivationKeyEx5Async(inValue);
        }
        
        /// <summary>
        /// Only the request-object form of UpdateUserAsync is written in this part of the class.
        /// Because it is an explicit interface member, code holding a QlmServiceSoapClient
        /// reference must cast to QlmServiceSoap to call it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateUserResponse> QlmAspService.QlmServiceSoap.UpdateUserAsync(QlmAspService.UpdateUserRequest request) {
            return base.Channel.UpdateUserAsync(request);
        }
    }
}
