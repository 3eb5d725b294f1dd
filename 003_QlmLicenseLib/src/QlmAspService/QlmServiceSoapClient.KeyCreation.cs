/*
 * Turns flat argument lists into request message objects and sends them over the WCF channel for
 * order creation, computer-bound trial keys and activation keys. Each public overload fills a
 * fresh request object field by field. It then casts this to QlmServiceSoap so the call reaches
 * the explicit interface member. That member hands the request to base.Channel and returns the
 * channel's task without awaiting it. Calls share no state apart from the channel that ClientBase
 * owns.
 */
namespace QlmAspService
{
	public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
	{
		/// <summary>
		/// This explicit interface member is where the request leaves this class. EditorBrowsable
		/// Advanced keeps it out of default IntelliSense listings, which puts the flat-parameter
		/// overload below in front of callers.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<CreateOrderResponse> QlmServiceSoap.CreateOrderAsync(CreateOrderRequest request)
		{
			// The channel's task is returned as is, so its completion, faults and cancellation all
			// reach whoever awaits it.
			return base.Channel.CreateOrderAsync(request);
		}

		/// <summary>
		/// Each parameter is copied one to one into the request field of the same name, with no
		/// validation or defaults. Null strings or a null features array pass through unchanged.
		/// </summary>
		public System.Threading.Tasks.Task<CreateOrderResponse> CreateOrderAsync(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus)
		{
			// A new request is built per call, so concurrent calls never share a message object.
			CreateOrderRequest request = new CreateOrderRequest();
			request.QlmSoapHeader = QlmSoapHeader;
			request.eEmail = eEmail;
			request.productID = productID;
			request.majorVersion = majorVersion;
			request.minorVersion = minorVersion;
			request.features = features;
			request.quantity = quantity;
			request.useMultipleActivationsKey = useMultipleActivationsKey;
			request.qlmVersion = qlmVersion;
			request.vendor = vendor;
			request.userData1 = userData1;
			request.affiliateID = affiliateID;
			request.expiryDate = expiryDate;
			request.expiryDuration = expiryDuration;
			request.orderID = orderID;
			request.orderStatus = orderStatus;
			// The cast is required because the one-argument method is implemented explicitly.
			// Without it, overload resolution on this class sees only the public sixteen-parameter
			// overload, and the call would not compile.
			return ((QlmServiceSoap)this).CreateOrderAsync(request);
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<CreateComputerBoundTrialKeyResponse> QlmServiceSoap.CreateComputerBoundTrialKeyAsync(CreateComputerBoundTrialKeyRequest request)
		{
			return base.Channel.CreateComputerBoundTrialKeyAsync(request);
		}

		/// <summary>
		/// Unlike CreateOrderAsync, features travels here as a string rather than an int array, and
		/// there is no expiry or quantity. Instead the request carries the computer identifier and
		/// name alongside product and version.
		/// </summary>
		public System.Threading.Tasks.Task<CreateComputerBoundTrialKeyResponse> CreateComputerBoundTrialKeyAsync(QlmSoapHeader QlmSoapHeader, string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1)
		{
			CreateComputerBoundTrialKeyRequest request = new CreateComputerBoundTrialKeyRequest();
			request.QlmSoapHeader = QlmSoapHeader;
			request.eComputerid = eComputerid;
			request.computerName = computerName;
			request.productID = productID;
			request.majorVersion = majorVersion;
			request.minorVersion = minorVersion;
			request.email = email;
			request.features = features;
			request.affiliateID = affiliateID;
			request.userData1 = userData1;
			return ((QlmServiceSoap)this).CreateComputerBoundTrialKeyAsync(request);
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<CreateComputerBoundTrialKeyExResponse> QlmServiceSoap.CreateComputerBoundTrialKeyExAsync(CreateComputerBoundTrialKeyExRequest request)
		{
			return base.Channel.CreateComputerBoundTrialKeyExAsync(request);
		}

		/// <summary>
		/// Takes the same values as CreateComputerBoundTrialKeyAsync plus qlmVersion, set last. The
		/// two methods still build different request types and call different channel operations.
		/// </summary>
		public System.Threading.Tasks.Task<CreateComputerBoundTrialKeyExResponse> CreateComputerBoundTrialKeyExAsync(QlmSoapHeader QlmSoapHeader, string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion)
		{
			CreateComputerBoundTrialKeyExRequest request = new CreateComputerBoundTrialKeyExRequest();
			request.QlmSoapHeader = QlmSoapHeader;
			request.eComputerid = eComputerid;
			request.computerName = computerName;
			request.productID = productID;
			request.majorVersion = majorVersion;
			request.minorVersion = minorVersion;
			request.email = email;
			request.features = features;
			request.affiliateID = affiliateID;
			request.userData1 = userData1;
			request.qlmVersion = qlmVersion;
			return ((QlmServiceSoap)this).CreateComputerBoundTrialKeyExAsync(request);
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx4Response> QlmServiceSoap.CreateActivationKeyWithExpiryDateEx4Async(CreateActivationKeyWithExpiryDateEx4Request request)
		{
			return base.Channel.CreateActivationKeyWithExpiryDateEx4Async(request);
		}

		/// <summary>
		/// This is the widest builder here: beyond the order fields it sets numKeysToCreate,
		/// numFloatingSeats, maintenance, generic and licenseModel, and takes features as a string.
		/// Arguments are not checked against each other, so a numKeysToCreate of 0, or both
		/// expiryDate and expiryDuration set, go to the service exactly as given.
		/// </summary>
		public System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx4Response> CreateActivationKeyWithExpiryDateEx4Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel)
		{
			CreateActivationKeyWithExpiryDateEx4Request request = new CreateActivationKeyWithExpiryDateEx4Request();
			request.QlmSoapHeader = QlmSoapHeader;
			request.eEmail = eEmail;
			request.productID = productID;
			request.majorVersion = majorVersion;
			request.minorVersion = minorVersion;
			request.features = features;
			request.numKeysToCreate = numKeysToCreate;
			request.quantity = quantity;
			request.numFloatingSeats = numFloatingSeats;
			request.useMultipleActivationsKey = useMultipleActivationsKey;
			request.qlmVersion = qlmVersion;
			request.vendor = vendor;
			request.userData1 = userData1;
			request.affiliateID = affiliateID;
			request.expiryDate = expiryDate;
			request.expiryDuration = expiryDuration;
			request.maintenance = maintenance;
			request.generic = generic;
			request.licenseModel = licenseModel;
			return ((QlmServiceSoap)this).CreateActivationKeyWithExpiryDateEx4Async(request);
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<CreateActivationKeyFromArgsResponse> QlmServiceSoap.CreateActivationKeyFromArgsAsync(CreateActivationKeyFromArgsRequest request)
		{
			return base.Channel.CreateActivationKeyFromArgsAsync(request);
		}

		/// <summary>
		/// Only three values are copied. Product, version and other key settings travel inside the
		/// QlmArguments object, which this method neither reads nor checks.
		/// </summary>
		public System.Threading.Tasks.Task<CreateActivationKeyFromArgsResponse> CreateActivationKeyFromArgsAsync(QlmSoapHeader QlmSoapHeader, string eEmail, QlmArguments qlmArguments)
		{
			CreateActivationKeyFromArgsRequest request = new CreateActivationKeyFromArgsRequest();
			request.QlmSoapHeader = QlmSoapHeader;
			request.eEmail = eEmail;
			request.qlmArguments = qlmArguments;
			return ((QlmServiceSoap)this).CreateActivationKeyFromArgsAsync(request);
		}

		/// <summary>
		/// This member is reachable only through a QlmServiceSoap reference because it is
		/// implemented explicitly. The caller-built request goes to the channel without changes.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx3Response> QlmServiceSoap.CreateActivationKeyWithExpiryDateEx3Async(CreateActivationKeyWithExpiryDateEx3Request request)
		{
			return base.Channel.CreateActivationKeyWithExpiryDateEx3Async(request);
		}
	}
}
