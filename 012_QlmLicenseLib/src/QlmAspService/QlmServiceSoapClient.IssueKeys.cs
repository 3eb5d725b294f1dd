/*
 * Sends license-key issuing requests to the remote SOAP service through the WCF channel owned by
 * the ClientBase base class. There are five issuing operations, each extending the one before it.
 * Most come as a pair: a public method that takes loose arguments and copies them into a request
 * object, and an explicit interface member that hands that object to base.Channel. The result is
 * returned as an unawaited Task, so the caller owns completion and any fault.
 */
namespace QlmAspService {
    using System;
    using System.ComponentModel;
    using System.ServiceModel;
    using System.Threading.Tasks;


    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// The EditorBrowsable attribute hides this member from IntelliSense by default. Because it
        /// is an explicit interface implementation, it can only be called through a QlmServiceSoap
        /// reference. That is how the public overload below reaches it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<IssueActivationKeyResponse> QlmServiceSoap.IssueActivationKeyAsync(IssueActivationKeyRequest request) {
            return base.Channel.IssueActivationKeyAsync(request);
        }

        /// <summary>
        /// Each argument is copied as given into a new IssueActivationKeyRequest, with no checks,
        /// defaults or conversions. Null strings, a null features array and out-of-range numbers
        /// all reach the service unchanged, and any rejection comes back from the service through
        /// the Task.
        /// </summary>
        public Task<IssueActivationKeyResponse> IssueActivationKeyAsync(
                    QlmSoapHeader QlmSoapHeader,
                    string eEmail,
                    int productId,
                    int majorVersion,
                    int minorVersion,
                    int quantity,
                    bool maintenance,
                    bool generic,
                    bool multipleActivationsKey,
                    string qlmVersion,
                    int[] features,
                    string userData1,
                    string affiliateID,
                    System.DateTime expiryDate,
                    int expiryDuration) {
            // A new request object is built on every call, so two concurrent calls never share one
            // request.
            IssueActivationKeyRequest inValue = new IssueActivationKeyRequest();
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
            // The cast to QlmServiceSoap is needed. Calling IssueActivationKeyAsync(inValue) on
            // this would not bind to the explicit implementation, because that member is reachable
            // only through the interface. The returned Task is passed straight back without
            // awaiting.
            return ((QlmServiceSoap)(this)).IssueActivationKeyAsync(inValue);
        }

        /// <summary>
        /// This explicit member is also reached only through the interface. It passes the
        /// IssueActivationKeyExRequest to base.Channel unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<IssueActivationKeyExResponse> QlmServiceSoap.IssueActivationKeyExAsync(IssueActivationKeyExRequest request) {
            return base.Channel.IssueActivationKeyExAsync(request);
        }
        
        /// <summary>
        /// This extends the first operation. The single quantity is replaced by numKeysToIssue,
        /// numSeats and numFloatingSeats, and orderID and orderStatus are added. As before, every
        /// argument is copied into the request field of the same name with no validation.
        /// </summary>
        public Task<IssueActivationKeyExResponse> IssueActivationKeyExAsync(
                    QlmSoapHeader QlmSoapHeader,
                    string eEmail,
                    int productId,
                    int majorVersion,
                    int minorVersion,
                    int numKeysToIssue,
                    int numSeats,
                    int numFloatingSeats,
                    bool maintenance,
                    bool generic,
                    bool multipleActivationsKey,
                    string qlmVersion,
                    int[] features,
                    string userData1,
                    string affiliateID,
                    System.DateTime expiryDate,
                    int expiryDuration,
                    string orderID,
                    int orderStatus) {
            // The field order below follows the parameter list. No field depends on another, so
            // the order has no effect on the request sent.
            IssueActivationKeyExRequest inValue = new IssueActivationKeyExRequest();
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
            // The interface cast routes the call to the explicit member above, which sends the
            // request over base.Channel.
            return ((QlmServiceSoap)(this)).IssueActivationKeyExAsync(inValue);
        }

        /// <summary>
        /// This member forwards the Ex2 request object to the channel with no changes. Callers who
        /// build the request themselves must cast the client to QlmServiceSoap to use it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<IssueActivationKeyEx2Response> QlmServiceSoap.IssueActivationKeyEx2Async(IssueActivationKeyEx2Request request) {
            return base.Channel.IssueActivationKeyEx2Async(request);
        }
        
        /// <summary>
        /// This takes the same nineteen arguments as IssueActivationKeyExAsync, in the same order,
        /// plus a trailing comment string, giving twenty. Any call written for the Ex form can
        /// switch to this one by adding a final comment argument.
        /// </summary>
        public Task<IssueActivationKeyEx2Response> IssueActivationKeyEx2Async(
                    QlmSoapHeader QlmSoapHeader,
                    string eEmail,
                    int productId,
                    int majorVersion,
                    int minorVersion,
                    int numKeysToIssue,
                    int numSeats,
                    int numFloatingSeats,
                    bool maintenance,
                    bool generic,
                    bool multipleActivationsKey,
                    string qlmVersion,
                    int[] features,
                    string userData1,
                    string affiliateID,
                    System.DateTime expiryDate,
                    int expiryDuration,
                    string orderID,
                    int orderStatus,
                    string comment) {
            // The request is filled field by field from the parameters of the same name. Adding a
            // parameter means adding both the argument and its assignment here, or that field is
            // sent with whatever value the new request object holds.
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
            // The comment is the only field this request sets beyond those of the Ex request.
            inValue.comment = comment;
            return ((QlmServiceSoap)(this)).IssueActivationKeyEx2Async(inValue);
        }

        /// <summary>
        /// This forwards an IssueActivationKeyEx3Request to base.Channel as is. Only
        /// interface-typed references can call it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<IssueActivationKeyEx3Response> QlmServiceSoap.IssueActivationKeyEx3Async(IssueActivationKeyEx3Request request) {
            return base.Channel.IssueActivationKeyEx3Async(request);
        }
        
        /// <summary>
        /// This takes the twenty Ex2 arguments plus a trailing licenseModel integer, giving
        /// twenty-one. The integer is passed through as is; its meaning is left entirely to the
        /// service.
        /// </summary>
        public Task<IssueActivationKeyEx3Response> IssueActivationKeyEx3Async(
                    QlmSoapHeader QlmSoapHeader,
                    string eEmail,
                    int productId,
                    int majorVersion,
                    int minorVersion,
                    int numKeysToIssue,
                    int numSeats,
                    int numFloatingSeats,
                    bool maintenance,
                    bool generic,
                    bool multipleActivationsKey,
                    string qlmVersion,
                    int[] features,
                    string userData1,
                    string affiliateID,
                    System.DateTime expiryDate,
                    int expiryDuration,
                    string orderID,
                    int orderStatus,
                    string comment,
                    int licenseModel) {
            // Every argument is copied one to one, in the same order as in Ex2, with licenseModel
            // added last.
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
            // licenseModel is the only field this request adds beyond the Ex2 request.
            inValue.licenseModel = licenseModel;
            return ((QlmServiceSoap)(this)).IssueActivationKeyEx3Async(inValue);
        }

        /// <summary>
        /// This forwards an IssueActivationKeyEx4Request to the channel. The public overload below
        /// reaches it through the interface cast.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<IssueActivationKeyEx4Response> QlmServiceSoap.IssueActivationKeyEx4Async(IssueActivationKeyEx4Request request) {
            return base.Channel.IssueActivationKeyEx4Async(request);
        }
        
        /// <summary>
        /// This is the widest overload, with twenty-two parameters: the twenty-one Ex3 arguments
        /// plus a productProperties string. The string is sent exactly as given, and a null value
        /// is not replaced.
        /// </summary>
        public Task<IssueActivationKeyEx4Response> IssueActivationKeyEx4Async(
                    QlmSoapHeader QlmSoapHeader,
                    string eEmail,
                    int productId,
                    int majorVersion,
                    int minorVersion,
                    int numKeysToIssue,
                    int numSeats,
                    int numFloatingSeats,
                    bool maintenance,
                    bool generic,
                    bool multipleActivationsKey,
                    string qlmVersion,
                    int[] features,
                    string userData1,
                    string affiliateID,
                    System.DateTime expiryDate,
                    int expiryDuration,
                    string orderID,
                    int orderStatus,
                    string comment,
                    int licenseModel,
                    string productProperties) {
            // The request is filled in parameter order. Each of the twenty-two parameters has
            // exactly one matching assignment.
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
            // productProperties is the only field this request adds beyond the Ex3 request.
            inValue.productProperties = productProperties;
            return ((QlmServiceSoap)(this)).IssueActivationKeyEx4Async(inValue);
        }

        /// <summary>
        /// Unlike the four operations above, Ex5 has no flattened public overload here. Callers
        /// must build an IssueActivationKeyEx5Request themselves and call this member through a
        /// QlmServiceSoap reference, which passes it to base.Channel.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<IssueActivationKeyEx5Response> QlmServiceSoap.IssueActivationKeyEx5Async(IssueActivationKeyEx5Request request) {
            return base.Channel.IssueActivationKeyEx5Async(request);
        }
    }
}
