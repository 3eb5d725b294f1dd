/*
 * Lets callers issue activation keys through a SOAP service without building request messages by
 * hand. For each of five operation variants, a public method copies its arguments one by one into
 * a new request object and passes it, through a cast to the service interface, to an explicit
 * interface implementation. That implementation hands the request unchanged to the channel held by
 * ClientBase and returns the channel's task. The variants grow by appending fields: Ex2 adds a
 * comment, Ex3 a license model, Ex4 product properties, and Ex5 replaces the maintenance flag with
 * a maintenance plan expiry date. The user update operation has only the forwarding member here.
 */
namespace QlmAspService {
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Explicit interface implementation, so it can be called only through a QlmServiceSoap
        /// reference, and the attribute marks it as advanced for editors. It returns the channel's
        /// task directly without awaiting it, so no continuation runs in this class and the caller
        /// decides how to await or observe the result.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<IssueActivationKeyExResponse> QlmServiceSoap.IssueActivationKeyExAsync(IssueActivationKeyExRequest request) {
            return base.Channel.IssueActivationKeyExAsync(request);
        }
        
        /// <summary>
        /// Packs eighteen arguments plus the header into one request. Nothing is checked, defaulted
        /// or converted here, so null strings, a null features array, zero or negative counts, and
        /// a default expiry date all go to the service exactly as given.
        /// </summary>
        public global::System.Threading.Tasks.Task<IssueActivationKeyExResponse> IssueActivationKeyExAsync(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus) {
            // A new request is built on every call, so two calls on the same client never share or
            // overwrite each other's message fields.
            IssueActivationKeyExRequest inValue = new IssueActivationKeyExRequest();
            // The header is set on the request like any other field, so it reaches the service
            // only as part of this request object.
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
            // Only the array reference is stored on the request, not a copy of its elements.
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            // The cast is what reaches the explicit implementation above. No public overload takes
            // a request object, so without the cast this call would not compile.
            return ((QlmServiceSoap)(this)).IssueActivationKeyExAsync(inValue);
        }
        
        /// <summary>
        /// Same forwarding as the Ex member, for the request type that also carries a comment.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<IssueActivationKeyEx2Response> QlmServiceSoap.IssueActivationKeyEx2Async(IssueActivationKeyEx2Request request) {
            return base.Channel.IssueActivationKeyEx2Async(request);
        }
        
        /// <summary>
        /// Same wrapping as IssueActivationKeyExAsync, with comment appended as the last parameter
        /// and field. Every earlier parameter keeps its position, so a call can move from Ex to Ex2
        /// by adding one trailing argument.
        /// </summary>
        public global::System.Threading.Tasks.Task<IssueActivationKeyEx2Response> IssueActivationKeyEx2Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment) {
            IssueActivationKeyEx2Request inValue = new IssueActivationKeyEx2Request();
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
            // The only field this variant adds over Ex. It is assigned last, but the order of
            // these assignments has no effect because each sets a separate field.
            inValue.comment = comment;
            return ((QlmServiceSoap)(this)).IssueActivationKeyEx2Async(inValue);
        }
        
        /// <summary>
        /// Same forwarding as above, for the request type that adds a license model after the
        /// comment.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<IssueActivationKeyEx3Response> QlmServiceSoap.IssueActivationKeyEx3Async(IssueActivationKeyEx3Request request) {
            return base.Channel.IssueActivationKeyEx3Async(request);
        }
        
        /// <summary>
        /// Ex2's parameter list plus a trailing int licenseModel. No range is enforced on it here;
        /// whatever integer the caller passes is sent.
        /// </summary>
        public global::System.Threading.Tasks.Task<IssueActivationKeyEx3Response> IssueActivationKeyEx3Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel) {
            IssueActivationKeyEx3Request inValue = new IssueActivationKeyEx3Request();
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
            // Set like every other field, with no mapping from the int to any named model in this
            // class.
            inValue.licenseModel = licenseModel;
            return ((QlmServiceSoap)(this)).IssueActivationKeyEx3Async(inValue);
        }
        
        /// <summary>
        /// Same forwarding, for the request type that adds product properties after the license
        /// model.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<IssueActivationKeyEx4Response> QlmServiceSoap.IssueActivationKeyEx4Async(IssueActivationKeyEx4Request request) {
            return base.Channel.IssueActivationKeyEx4Async(request);
        }
        
        /// <summary>
        /// Ex3's parameter list plus a trailing productProperties string, which is passed through
        /// without parsing or validation.
        /// </summary>
        public global::System.Threading.Tasks.Task<IssueActivationKeyEx4Response> IssueActivationKeyEx4Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            IssueActivationKeyEx4Request inValue = new IssueActivationKeyEx4Request();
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
            // Stored as the raw string the caller passed, so an empty or null value is sent
            // unchanged.
            inValue.productProperties = productProperties;
            return ((QlmServiceSoap)(this)).IssueActivationKeyEx4Async(inValue);
        }
        
        /// <summary>
        /// Same forwarding, for the Ex5 request type.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<IssueActivationKeyEx5Response> QlmServiceSoap.IssueActivationKeyEx5Async(IssueActivationKeyEx5Request request) {
            return base.Channel.IssueActivationKeyEx5Async(request);
        }
        
        /// <summary>
        /// Keeps Ex4's parameter count and order, but the ninth parameter is now a DateTime
        /// maintenancePlanExpiryDate where Ex4 had the maintenance bool. Code moving from Ex4 must
        /// change that argument's type as well as the method name; a positional bool will not
        /// compile here.
        /// </summary>
        public global::System.Threading.Tasks.Task<IssueActivationKeyEx5Response> IssueActivationKeyEx5Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, System.DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            IssueActivationKeyEx5Request inValue = new IssueActivationKeyEx5Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.numKeysToIssue = numKeysToIssue;
            inValue.numSeats = numSeats;
            inValue.numFloatingSeats = numFloatingSeats;
            // Replaces the maintenance assignment used in the earlier variants; this request type
            // is given no maintenance bool by this method.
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
            return ((QlmServiceSoap)(this)).IssueActivationKeyEx5Async(inValue);
        }
        
        /// <summary>
        /// Forwarding for the user update operation. There is no unpacked public overload for it in
        /// this class, so callers build an UpdateUserRequest themselves and call through a
        /// QlmServiceSoap reference.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UpdateUserResponse> QlmServiceSoap.UpdateUserAsync(UpdateUserRequest request) {
            return base.Channel.UpdateUserAsync(request);
        }
    }
}
