/*
 * Wraps the service's key-issuing SOAP operations in a task-based client. Each public overload
 * takes the operation's fields as separate arguments, copies them one by one into a new request
 * message, and then calls the matching explicit interface member. That member hands the message to
 * the channel held by the ClientBase base class and returns its task unchanged. The five issue
 * variants form a ladder: each later one carries every field of the one before plus more, so
 * values take the same route and only the message type and extra fields differ. No state is kept
 * here beyond the channel the base class owns.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {

        /// <summary>
        /// Takes no arguments and builds no request message, so it goes straight to the channel;
        /// the returned task carries no result value, only completion or a fault from the call.
        /// </summary>
        public System.Threading.Tasks.Task ActivateKeyByAuthorizationCodeHttpAsync() {
            return base.Channel.ActivateKeyByAuthorizationCodeHttpAsync();
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through a QlmServiceSoap reference;
        /// the attribute marks it as advanced so editors may hide it from completion lists,
        /// steering callers to the flat-argument overload below. It forwards the already built
        /// request to the channel without checking or altering it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyResponse> QlmAspService.QlmServiceSoap.IssueActivationKeyAsync(QlmAspService.IssueActivationKeyRequest request) {
            return base.Channel.IssueActivationKeyAsync(request);
        }
        /// <summary>
        /// Every argument is passed through untouched, including expiryDate and expiryDuration
        /// together, so any rule about which of the two applies is left to the service; nothing
        /// here validates ranges, nulls or the features array.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyResponse> IssueActivationKeyAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int quantity, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            // A fresh request per call means concurrent calls never share a message object; the
            // header argument rides inside the message rather than being set on the client.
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
            // The cast is needed because the request-taking member is an explicit implementation
            // and so isn't visible on the class itself; without it this call would not bind to
            // that member. The task is returned as is, so faults surface when the caller awaits
            // it.
            return ((QlmAspService.QlmServiceSoap)(this)).IssueActivationKeyAsync(inValue);
        }

        /// <summary>
        /// Same forwarding as the plain variant, for the Ex message type.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyExResponse> QlmAspService.QlmServiceSoap.IssueActivationKeyExAsync(QlmAspService.IssueActivationKeyExRequest request) {
            return base.Channel.IssueActivationKeyExAsync(request);
        }
        /// <summary>
        /// Differs from the plain variant by replacing the single quantity with numKeysToIssue,
        /// numSeats and numFloatingSeats, and by adding orderID and orderStatus; the header and all
        /// other fields are copied the same way.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyExResponse> IssueActivationKeyExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus) {
            QlmAspService.IssueActivationKeyExRequest inValue = new QlmAspService.IssueActivationKeyExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            // These three counts are set independently; no relation between them, such as seats
            // per key, is worked out or checked on this side.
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
            return ((QlmAspService.QlmServiceSoap)(this)).IssueActivationKeyExAsync(inValue);
        }

        /// <summary>
        /// Forwards the Ex2 message to the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyEx2Response> QlmAspService.QlmServiceSoap.IssueActivationKeyEx2Async(QlmAspService.IssueActivationKeyEx2Request request) {
            return base.Channel.IssueActivationKeyEx2Async(request);
        }

        /// <summary>
        /// Takes every Ex argument in the same order plus a trailing comment string, so a call site
        /// can move from Ex to Ex2 by appending one argument.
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
            // comment is the only field Ex2 adds over Ex; without this assignment the message
            // would go out with that field left at its default.
            inValue.comment = comment;
            return ((QlmAspService.QlmServiceSoap)(this)).IssueActivationKeyEx2Async(inValue);
        }

        /// <summary>
        /// Forwards the Ex3 message to the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyEx3Response> QlmAspService.QlmServiceSoap.IssueActivationKeyEx3Async(QlmAspService.IssueActivationKeyEx3Request request) {
            return base.Channel.IssueActivationKeyEx3Async(request);
        }

        /// <summary>
        /// Same argument list as Ex2 with licenseModel appended as an int; its value isn't
        /// interpreted here, only copied.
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
            // licenseModel is the single addition over Ex2.
            inValue.licenseModel = licenseModel;
            return ((QlmAspService.QlmServiceSoap)(this)).IssueActivationKeyEx3Async(inValue);
        }

        /// <summary>
        /// Forwards the Ex4 message to the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.IssueActivationKeyEx4Response> QlmAspService.QlmServiceSoap.IssueActivationKeyEx4Async(QlmAspService.IssueActivationKeyEx4Request request) {
            return base.Channel.IssueActivationKeyEx4Async(request);
        }

        /// <summary>
        /// The widest variant: every Ex3 argument in the same order plus productProperties, passed
        /// as a single string with no parsing or format check on the client.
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
            // productProperties is the single addition over Ex3; all earlier fields are assigned
            // exactly as in the narrower variants.
            inValue.productProperties = productProperties;
            // Like the other variants, the task completes with this operation's own response
            // message type, so callers read results from IssueActivationKeyEx4Response rather than
            // from a value built here.
            return ((QlmAspService.QlmServiceSoap)(this)).IssueActivationKeyEx4Async(inValue);
        }
    }
}
