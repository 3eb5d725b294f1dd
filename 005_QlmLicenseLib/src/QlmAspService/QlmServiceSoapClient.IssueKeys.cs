/*
 * Sends activation-key requests to a SOAP licensing service in five request shapes, each later
 * shape carrying the earlier fields plus more. Each public overload copies its loose arguments
 * one-to-one into a new request object, then casts the client to the QlmServiceSoap interface so
 * the call reaches the matching explicit interface method. That method hands the request to the
 * channel held by the base client and returns the channel's task without awaiting it. No argument
 * is checked or altered on the way, so nulls and out-of-range numbers reach the channel exactly as
 * given.
 */
namespace QlmAspService {

	public partial class QlmServiceSoapClient {

		/// <summary>
		/// Explicit interface implementation, so it is reachable only through a QlmServiceSoap
		/// reference. The Advanced attribute lets editors hide it from completion lists. It is the
		/// single point where this request shape leaves the client.
		/// </summary>
		[System.ComponentModel.EditorBrowsable (System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<IssueActivationKeyResponse> QlmServiceSoap.IssueActivationKeyAsync (IssueActivationKeyRequest request)
		{
			// The task comes straight from the channel; any awaiting, timeout or fault handling is
			// left to the caller.
			return base.Channel.IssueActivationKeyAsync (request);
		}

		/// <summary>
		/// Flat-argument form of the first shape. It takes one quantity, where the Ex forms take
		/// numKeysToIssue, numSeats and numFloatingSeats instead.
		/// </summary>
		public System.Threading.Tasks.Task<IssueActivationKeyResponse> IssueActivationKeyAsync (QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int quantity, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int [] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration)
		{
			// A fresh request per call, so concurrent calls on the same client never share request
			// state.
			var request = new IssueActivationKeyRequest ();
			// The header object is stored as passed. A null header is not replaced here.
			request.QlmSoapHeader = QlmSoapHeader;
			request.eEmail = eEmail;
			request.productId = productId;
			request.majorVersion = majorVersion;
			request.minorVersion = minorVersion;
			request.quantity = quantity;
			request.maintenance = maintenance;
			request.generic = generic;
			request.multipleActivationsKey = multipleActivationsKey;
			request.qlmVersion = qlmVersion;
			// The array reference is stored, not copied, so the request and the caller share one
			// features array.
			request.features = features;
			request.userData1 = userData1;
			request.affiliateID = affiliateID;
			request.expiryDate = expiryDate;
			request.expiryDuration = expiryDuration;
			// The cast is required because the request-taking method is an explicit interface
			// member. Without it, the class exposes no one-argument IssueActivationKeyAsync for
			// the call to bind to.
			return ((QlmServiceSoap) this).IssueActivationKeyAsync (request);
		}

		/// <summary>
		/// Same forwarding pattern as above, for the Ex request shape.
		/// </summary>
		[System.ComponentModel.EditorBrowsable (System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<IssueActivationKeyExResponse> QlmServiceSoap.IssueActivationKeyExAsync (IssueActivationKeyExRequest request)
		{
			return base.Channel.IssueActivationKeyExAsync (request);
		}

		/// <summary>
		/// Replaces quantity with three counts and adds orderID and orderStatus. The other fields
		/// are copied in the same order as the first form.
		/// </summary>
		public System.Threading.Tasks.Task<IssueActivationKeyExResponse> IssueActivationKeyExAsync (QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int [] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus)
		{
			var request = new IssueActivationKeyExRequest ();
			request.QlmSoapHeader = QlmSoapHeader;
			request.eEmail = eEmail;
			request.productId = productId;
			request.majorVersion = majorVersion;
			request.minorVersion = minorVersion;
			// The three counts are independent arguments. Nothing here relates them, for example
			// by requiring numSeats to be at least numKeysToIssue.
			request.numKeysToIssue = numKeysToIssue;
			request.numSeats = numSeats;
			request.numFloatingSeats = numFloatingSeats;
			request.maintenance = maintenance;
			request.generic = generic;
			request.multipleActivationsKey = multipleActivationsKey;
			request.qlmVersion = qlmVersion;
			request.features = features;
			request.userData1 = userData1;
			request.affiliateID = affiliateID;
			request.expiryDate = expiryDate;
			request.expiryDuration = expiryDuration;
			request.orderID = orderID;
			request.orderStatus = orderStatus;
			// Routes through the interface for the same reason as the first form. Calling the
			// public overload again would need the full argument list.
			return ((QlmServiceSoap) this).IssueActivationKeyExAsync (request);
		}

		/// <summary>
		/// Forwards the Ex2 request to the channel unchanged.
		/// </summary>
		[System.ComponentModel.EditorBrowsable (System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<IssueActivationKeyEx2Response> QlmServiceSoap.IssueActivationKeyEx2Async (IssueActivationKeyEx2Request request)
		{
			return base.Channel.IssueActivationKeyEx2Async (request);
		}

		/// <summary>
		/// Ex fields plus a trailing comment string, which is set last.
		/// </summary>
		public System.Threading.Tasks.Task<IssueActivationKeyEx2Response> IssueActivationKeyEx2Async (QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int [] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment)
		{
			var request = new IssueActivationKeyEx2Request ();
			request.QlmSoapHeader = QlmSoapHeader;
			request.eEmail = eEmail;
			request.productId = productId;
			request.majorVersion = majorVersion;
			request.minorVersion = minorVersion;
			request.numKeysToIssue = numKeysToIssue;
			request.numSeats = numSeats;
			request.numFloatingSeats = numFloatingSeats;
			request.maintenance = maintenance;
			request.generic = generic;
			request.multipleActivationsKey = multipleActivationsKey;
			request.qlmVersion = qlmVersion;
			request.features = features;
			request.userData1 = userData1;
			request.affiliateID = affiliateID;
			request.expiryDate = expiryDate;
			request.expiryDuration = expiryDuration;
			request.orderID = orderID;
			request.orderStatus = orderStatus;
			// A null or empty comment is forwarded as is.
			request.comment = comment;
			return ((QlmServiceSoap) this).IssueActivationKeyEx2Async (request);
		}

		/// <summary>
		/// Forwards the Ex3 request to the channel unchanged.
		/// </summary>
		[System.ComponentModel.EditorBrowsable (System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<IssueActivationKeyEx3Response> QlmServiceSoap.IssueActivationKeyEx3Async (IssueActivationKeyEx3Request request)
		{
			return base.Channel.IssueActivationKeyEx3Async (request);
		}

		/// <summary>
		/// Ex2 fields plus an integer licenseModel.
		/// </summary>
		public System.Threading.Tasks.Task<IssueActivationKeyEx3Response> IssueActivationKeyEx3Async (QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int [] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel)
		{
			var request = new IssueActivationKeyEx3Request ();
			request.QlmSoapHeader = QlmSoapHeader;
			request.eEmail = eEmail;
			request.productId = productId;
			request.majorVersion = majorVersion;
			request.minorVersion = minorVersion;
			request.numKeysToIssue = numKeysToIssue;
			request.numSeats = numSeats;
			request.numFloatingSeats = numFloatingSeats;
			request.maintenance = maintenance;
			request.generic = generic;
			request.multipleActivationsKey = multipleActivationsKey;
			request.qlmVersion = qlmVersion;
			request.features = features;
			request.userData1 = userData1;
			request.affiliateID = affiliateID;
			request.expiryDate = expiryDate;
			request.expiryDuration = expiryDuration;
			request.orderID = orderID;
			request.orderStatus = orderStatus;
			request.comment = comment;
			// licenseModel is copied without any range check.
			request.licenseModel = licenseModel;
			return ((QlmServiceSoap) this).IssueActivationKeyEx3Async (request);
		}

		/// <summary>
		/// Forwards the Ex4 request to the channel unchanged.
		/// </summary>
		[System.ComponentModel.EditorBrowsable (System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<IssueActivationKeyEx4Response> QlmServiceSoap.IssueActivationKeyEx4Async (IssueActivationKeyEx4Request request)
		{
			return base.Channel.IssueActivationKeyEx4Async (request);
		}

		/// <summary>
		/// Ex3 fields plus a productProperties string, which this client neither parses nor
		/// validates.
		/// </summary>
		public System.Threading.Tasks.Task<IssueActivationKeyEx4Response> IssueActivationKeyEx4Async (QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int [] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
		{
			var request = new IssueActivationKeyEx4Request ();
			request.QlmSoapHeader = QlmSoapHeader;
			request.eEmail = eEmail;
			request.productId = productId;
			request.majorVersion = majorVersion;
			request.minorVersion = minorVersion;
			request.numKeysToIssue = numKeysToIssue;
			request.numSeats = numSeats;
			request.numFloatingSeats = numFloatingSeats;
			request.maintenance = maintenance;
			request.generic = generic;
			request.multipleActivationsKey = multipleActivationsKey;
			request.qlmVersion = qlmVersion;
			request.features = features;
			request.userData1 = userData1;
			request.affiliateID = affiliateID;
			request.expiryDate = expiryDate;
			request.expiryDuration = expiryDuration;
			request.orderID = orderID;
			request.orderStatus = orderStatus;
			request.comment = comment;
			request.licenseModel = licenseModel;
			// productProperties is the only field Ex4 adds. Every earlier assignment matches the
			// Ex3 form line for line.
			request.productProperties = productProperties;
			return ((QlmServiceSoap) this).IssueActivationKeyEx4Async (request);
		}

		/// <summary>
		/// For Ex5, callers build an IssueActivationKeyEx5Request themselves and call through a
		/// QlmServiceSoap reference.
		/// </summary>
		[System.ComponentModel.EditorBrowsable (System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<IssueActivationKeyEx5Response> QlmServiceSoap.IssueActivationKeyEx5Async (IssueActivationKeyEx5Request request)
		{
			// As with the other shapes, the channel's task is returned directly, and the response
			// type pairs with this request.
			return base.Channel.IssueActivationKeyEx5Async (request);
		}
	}
}
