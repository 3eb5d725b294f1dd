/*
 * Exposes license-server operations as extension methods on QlmLicense. Each method packs its
 * arguments into an ordered array of (name, value) pairs and hands that array, the caller's
 * web-service URL and a request action name to InvokeWebService, then returns that call's string
 * result unchanged. The methods share no state and need no call order, because each one is a
 * single pass-through call. The operations cover creating and issuing activation keys, recording
 * orders, creating computer-bound trial keys, reading product features, validating licenses,
 * fetching license files and reactivating licenses. The only input they alter is a null int[]
 * features, which is replaced with an empty array.
 */
using System;

namespace QlmLicenseLib
{
	public static partial class QlmLicenseWebServiceExtensions
	{
		/// <summary>
		/// Sends thirteen named values for the CreateActivationKeyWithExpiryDateEx2 action. Here
		/// features is a plain string, not the int[] used by the issue and order methods. Both
		/// expiryDate and expiryDuration are sent as given, so this code never chooses between
		/// them.
		/// </summary>
		public static string CreateActivationKeyWithExpiryDateEx2(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
		{
			// These locals are plain aliases of the parameters and add no behaviour; each method
			// below repeats the same pattern.
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			// The action name is sent as its own argument beside the pairs, so it picks the remote
			// operation no matter which C# method made the call.
			string requestActionName = "CreateActivationKeyWithExpiryDateEx2";
			(string, object)[] obj = new (string, object)[13];
			// Slots are filled in parameter order, and the array length of 13 matches the 13
			// assignments. Any extra slot would stay as a default (null, null) tuple inside the
			// array that is sent.
			obj[0] = ("eEmail", eEmail);
			obj[1] = ("productId", productId);
			obj[2] = ("majorVersion", majorVersion);
			obj[3] = ("minorVersion", minorVersion);
			obj[4] = ("features", features);
			obj[5] = ("numSeats", numSeats);
			obj[6] = ("useMultipleActivationsKey", useMultipleActivationsKey);
			obj[7] = ("qlmVersion", qlmVersion);
			obj[8] = ("vendor", vendor);
			obj[9] = ("userData1", userData1);
			obj[10] = ("affiliateID", affiliateID);
			obj[11] = ("expiryDate", expiryDate);
			obj[12] = ("expiryDuration", expiryDuration);
			// The call has no try/catch, so any exception thrown by InvokeWebService reaches the
			// caller unchanged.
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, obj);
		}

		/// <summary>
		/// Adds numKeysToCreate, numFloatingSeats, maintenance and generic to the Ex2 set. That
		/// gives 17 pairs, indexed 0 to 16.
		/// </summary>
		public static string CreateActivationKeyWithExpiryDateEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			string requestActionName = "CreateActivationKeyWithExpiryDateEx3";
			(string, object)[] obj = new (string, object)[17];
			obj[0] = ("eEmail", eEmail);
			obj[1] = ("productId", productId);
			obj[2] = ("majorVersion", majorVersion);
			obj[3] = ("minorVersion", minorVersion);
			obj[4] = ("features", features);
			obj[5] = ("numKeysToCreate", numKeysToCreate);
			obj[6] = ("numSeats", numSeats);
			obj[7] = ("numFloatingSeats", numFloatingSeats);
			obj[8] = ("useMultipleActivationsKey", useMultipleActivationsKey);
			obj[9] = ("qlmVersion", qlmVersion);
			obj[10] = ("vendor", vendor);
			obj[11] = ("userData1", userData1);
			obj[12] = ("affiliateID", affiliateID);
			obj[13] = ("expiryDate", expiryDate);
			obj[14] = ("expiryDuration", expiryDuration);
			obj[15] = ("maintenance", maintenance);
			obj[16] = ("generic", generic);
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, obj);
		}

		/// <summary>
		/// Sends the same 17 pairs as Ex3, in the same order, and appends licenseModel at index 17.
		/// This is why the array length grows to 18; a new field needs both a larger length and a
		/// new index.
		/// </summary>
		public static string CreateActivationKeyWithExpiryDateEx4(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			string requestActionName = "CreateActivationKeyWithExpiryDateEx3";
			(string, object)[] obj = new (string, object)[18];
			obj[0] = ("eEmail", eEmail);
			obj[1] = ("productId", productId);
			obj[2] = ("majorVersion", majorVersion);
			obj[3] = ("minorVersion", minorVersion);
			obj[4] = ("features", features);
			obj[5] = ("numKeysToCreate", numKeysToCreate);
			obj[6] = ("numSeats", numSeats);
			obj[7] = ("numFloatingSeats", numFloatingSeats);
			obj[8] = ("useMultipleActivationsKey", useMultipleActivationsKey);
			obj[9] = ("qlmVersion", qlmVersion);
			obj[10] = ("vendor", vendor);
			obj[11] = ("userData1", userData1);
			obj[12] = ("affiliateID", affiliateID);
			obj[13] = ("expiryDate", expiryDate);
			obj[14] = ("expiryDuration", expiryDuration);
			obj[15] = ("maintenance", maintenance);
			obj[16] = ("generic", generic);
			obj[17] = ("licenseModel", licenseModel);
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, obj);
		}

		/// <summary>
		/// Sends the whole QlmArguments object as one pair next to the email, so the key settings
		/// travel inside that object rather than as separate pairs.
		/// </summary>
		public static string CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, QlmArguments args)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			string requestActionName = "CreateActivationKeyFromArgs";
			(string, object)[] obj = new (string, object)[2];
			obj[0] = ("eEmail", eEmail);
			obj[1] = ("qlmArguments", args);
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, obj);
		}

		/// <summary>
		/// The collection initializer sizes the array from its entries, so adding a pair needs no
		/// length change, unlike the indexed methods. Here features is an int[] and sits at
		/// position 11, after qlmVersion.
		/// </summary>
		public static string IssueActivationKeyEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			string requestActionName = "IssueActivationKeyEx3";
			// The features pair therefore always carries an array, a zero-length one when the
			// caller passed null. Any other null argument, such as orderID or comment, is sent as
			// null.
			if (features == null)
			{
				features = new int[0];
			}
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, new (string, object)[]
			{
				("eEmail", eEmail),
				("productId", productId),
				("majorVersion", majorVersion),
				("minorVersion", minorVersion),
				("numKeysToIssue", numKeysToIssue),
				("numSeats", numSeats),
				("numFloatingSeats", numFloatingSeats),
				("maintenance", maintenance),
				("generic", generic),
				("multipleActivationsKey", multipleActivationsKey),
				("qlmVersion", qlmVersion),
				("features", features),
				("userData1", userData1),
				("affiliateID", affiliateID),
				("expiryDate", expiryDate),
				("expiryDuration", expiryDuration),
				("orderID", orderID),
				("orderStatus", orderStatus),
				("comment", comment),
				("licenseModel", licenseModel)
			});
		}

		/// <summary>
		/// Sends the same twenty pairs as IssueActivationKeyEx3 in the same order, with
		/// productProperties added as the last pair.
		/// </summary>
		public static string IssueActivationKeyEx4(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			// The same null-to-empty step as above applies to features.
			string requestActionName = "IssueActivationKeyEx3";
			if (features == null)
			{
				features = new int[0];
			}
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, new (string, object)[]
			{
				("eEmail", eEmail),
				("productId", productId),
				("majorVersion", majorVersion),
				("minorVersion", minorVersion),
				("numKeysToIssue", numKeysToIssue),
				("numSeats", numSeats),
				("numFloatingSeats", numFloatingSeats),
				("maintenance", maintenance),
				("generic", generic),
				("multipleActivationsKey", multipleActivationsKey),
				("qlmVersion", qlmVersion),
				("features", features),
				("userData1", userData1),
				("affiliateID", affiliateID),
				("expiryDate", expiryDate),
				("expiryDuration", expiryDuration),
				("orderID", orderID),
				("orderStatus", orderStatus),
				("comment", comment),
				("licenseModel", licenseModel),
				("productProperties", productProperties)
			});
		}

		/// <summary>
		/// Matches IssueActivationKeyEx4 except at position 7. There a DateTime
		/// maintenancePlanExpiryDate replaces the bool maintenance, so the request still holds 21
		/// pairs.
		/// </summary>
		public static string IssueActivationKeyEx5(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			string requestActionName = "IssueActivationKeyEx5";
			// The features array is normalised here exactly as in the other issue methods.
			if (features == null)
			{
				features = new int[0];
			}
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, new (string, object)[]
			{
				("eEmail", eEmail),
				("productId", productId),
				("majorVersion", majorVersion),
				("minorVersion", minorVersion),
				("numKeysToIssue", numKeysToIssue),
				("numSeats", numSeats),
				("numFloatingSeats", numFloatingSeats),
				("maintenancePlanExpiryDate", maintenancePlanExpiryDate),
				("generic", generic),
				("multipleActivationsKey", multipleActivationsKey),
				("qlmVersion", qlmVersion),
				("features", features),
				("userData1", userData1),
				("affiliateID", affiliateID),
				("expiryDate", expiryDate),
				("expiryDuration", expiryDuration),
				("orderID", orderID),
				("orderStatus", orderStatus),
				("comment", comment),
				("licenseModel", licenseModel),
				("productProperties", productProperties)
			});
		}

		/// <summary>
		/// Sends Ex2-style key fields with features as an int[], plus orderID and orderStatus,
		/// giving 15 pairs. Unlike the issue methods, it has no numKeysToIssue or seat-type split.
		/// </summary>
		public static string CreateOrder(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			string requestActionName = "CreateOrder";
			// A null features becomes an empty array before the pairs are built.
			if (features == null)
			{
				features = new int[0];
			}
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, new (string, object)[]
			{
				("eEmail", eEmail),
				("productId", productId),
				("majorVersion", majorVersion),
				("minorVersion", minorVersion),
				("features", features),
				("numSeats", numSeats),
				("useMultipleActivationsKey", useMultipleActivationsKey),
				("qlmVersion", qlmVersion),
				("vendor", vendor),
				("userData1", userData1),
				("affiliateID", affiliateID),
				("expiryDate", expiryDate),
				("expiryDuration", expiryDuration),
				("orderID", orderID),
				("orderStatus", orderStatus)
			});
		}

		/// <summary>
		/// Uses the same action name and pair names as CreateActivationKeyFromArgs, but takes
		/// object. Callers can therefore pass any value as qlmArguments, and the value is sent
		/// without a type check.
		/// </summary>
		public static string _CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, object qlmArguments)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			string requestActionName = "CreateActivationKeyFromArgs";
			(string, object)[] obj = new (string, object)[2];
			obj[0] = ("eEmail", eEmail);
			obj[1] = ("qlmArguments", qlmArguments);
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, obj);
		}

		/// <summary>
		/// Identifies the machine by eComputerId and computerName and takes no seat, expiry or
		/// key-count parameters. The nine pairs occupy indices 0 to 8.
		/// </summary>
		public static string CreateComputerBoundTrialKey(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			string requestActionName = "CreateComputerBoundTrialKey";
			(string, object)[] obj = new (string, object)[9];
			obj[0] = ("eComputerId", eComputerId);
			obj[1] = ("computerName", computerName);
			obj[2] = ("productId", productId);
			obj[3] = ("majorVersion", majorVersion);
			obj[4] = ("minorVersion", minorVersion);
			obj[5] = ("email", email);
			obj[6] = ("features", features);
			obj[7] = ("affiliateID", affiliateID);
			obj[8] = ("userData1", userData1);
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, obj);
		}

		/// <summary>
		/// Sends the same nine pairs as CreateComputerBoundTrialKey and appends qlmVersion at index
		/// 9, which gives an array length of 10.
		/// </summary>
		public static string CreateComputerBoundTrialKeyEx(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			string requestActionName = "CreateComputerBoundTrialKey";
			(string, object)[] obj = new (string, object)[10];
			obj[0] = ("eComputerId", eComputerId);
			obj[1] = ("computerName", computerName);
			obj[2] = ("productId", productId);
			obj[3] = ("majorVersion", majorVersion);
			obj[4] = ("minorVersion", minorVersion);
			obj[5] = ("email", email);
			obj[6] = ("features", features);
			obj[7] = ("affiliateID", affiliateID);
			obj[8] = ("userData1", userData1);
			obj[9] = ("qlmVersion", qlmVersion);
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, obj);
		}

		/// <summary>
		/// Sends only a product name, an id and a major/minor version pair. The result string is
		/// returned as the service produced it, with no parsing here.
		/// </summary>
		public static string GetProductFeatures(this QlmLicense instance, string webServiceUrl, string eProductName, int productId, int majorVersion, int minorVersion)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			string requestActionName = "GetProductFeatures";
			(string, object)[] array = new (string, object)[4];
			array[0] = ("eProductName", eProductName);
			array[1] = ("productId", productId);
			array[2] = ("majorVersion", majorVersion);
			array[3] = ("minorVersion", minorVersion);
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, array);
		}

		/// <summary>
		/// Uses the pair names productID and activationKey, while the key-creation methods use
		/// productId and eEmail. The names are literal strings, so their exact spelling is what the
		/// request carries. The oaep and sign flags are forwarded untouched.
		/// </summary>
		public static string ValidateLicenseHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			// Changing this literal or any pair name changes the request itself, because nothing
			// maps the C# parameter names to the pair names.
			string requestActionName = "ValidateLicenseHttp";
			(string, object)[] obj = new (string, object)[13];
			obj[0] = ("activationKey", activationKey);
			obj[1] = ("computerKey", computerKey);
			obj[2] = ("computerID", computerID);
			obj[3] = ("computerName", computerName);
			obj[4] = ("qlmVersion", qlmVersion);
			obj[5] = ("userData1", userData1);
			obj[6] = ("affiliateID", affiliateID);
			obj[7] = ("email", email);
			obj[8] = ("productID", productID);
			obj[9] = ("majorVersion", majorVersion);
			obj[10] = ("minorVersion", minorVersion);
			obj[11] = ("oaep", oaep);
			obj[12] = ("sign", sign);
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, obj);
		}

		/// <summary>
		/// Sends a subset of the ValidateLicenseHttp fields: key, computer key and ID, product and
		/// version, and the oaep and sign flags. It leaves out the name, email, user data and
		/// version text.
		/// </summary>
		public static string GetLicenseFileHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			string requestActionName = "GetLicenseFileHttp";
			(string, object)[] obj = new (string, object)[8];
			obj[0] = ("activationKey", activationKey);
			obj[1] = ("computerKey", computerKey);
			obj[2] = ("computerID", computerID);
			obj[3] = ("productID", productID);
			obj[4] = ("majorVersion", majorVersion);
			obj[5] = ("minorVersion", minorVersion);
			obj[6] = ("oaep", oaep);
			obj[7] = ("sign", sign);
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, obj);
		}

		/// <summary>
		/// Sends five pairs, naming the key eActivationKey and the machine pcid, unlike the
		/// activationKey and computerID names used by the HTTP validation methods.
		/// </summary>
		public static string ReactivateLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			string requestActionName = "ReactivateLicense";
			(string, object)[] array = new (string, object)[5];
			array[0] = ("eActivationKey", eActivationKey);
			array[1] = ("pcid", pcid);
			array[2] = ("productID", productID);
			array[3] = ("majorVersion", majorVersion);
			array[4] = ("minorVersion", minorVersion);
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, array);
		}

		/// <summary>
		/// Adds computerName after pcid and clientVersion at the end. The pairs keep their
		/// parameter order and run to seven entries, indices 0 to 6.
		/// </summary>
		public static string ReactivateLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			string requestActionName = "ReactivateLicenseEx";
			(string, object)[] obj = new (string, object)[7];
			obj[0] = ("eActivationKey", eActivationKey);
			obj[1] = ("pcid", pcid);
			obj[2] = ("computerName", computerName);
			obj[3] = ("productID", productID);
			obj[4] = ("majorVersion", majorVersion);
			obj[5] = ("minorVersion", minorVersion);
			obj[6] = ("clientVersion", clientVersion);
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, obj);
		}

		/// <summary>
		/// Sends the seven ReactivateLicenseEx pairs unchanged and appends qlmVersion at index 7,
		/// which is why the array length is 8.
		/// </summary>
		public static string ReactivateLicenseEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion)
		{
			QlmLicense arg = instance;
			string webServiceUrl2 = webServiceUrl;
			string requestActionName = "ReactivateLicenseEx2";
			(string, object)[] obj = new (string, object)[8];
			obj[0] = ("eActivationKey", eActivationKey);
			obj[1] = ("pcid", pcid);
			obj[2] = ("computerName", computerName);
			obj[3] = ("productID", productID);
			obj[4] = ("majorVersion", majorVersion);
			obj[5] = ("minorVersion", minorVersion);
			obj[6] = ("clientVersion", clientVersion);
			obj[7] = ("qlmVersion", qlmVersion);
			return QlmLicenseWebServiceExtensions.InvokeWebService(arg, webServiceUrl2, requestActionName, obj);
		}
	}
}
