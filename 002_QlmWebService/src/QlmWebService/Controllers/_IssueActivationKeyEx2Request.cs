/*
 * Stores, as plain data, an email, a product id with major and minor version, counts of keys,
 * seats and floating seats, three flags, a version string, feature ids, user data, affiliate and
 * order identifiers, an expiry date and duration, an order status and a comment. Each public
 * property only reads or writes its own private field, so no value is checked, converted or tied
 * to another. A member that is never assigned keeps its C# default: 0 for an int, false for a
 * bool, null for a string or array, and default(DateTime) for the date.
 */
namespace QlmWebService.Controllers
{
	public class _IssueActivationKeyEx2Request
	{

		// Email address
		private string _IssueActivationKeyEx2Request_eEmail;
		/// <summary>
		/// Kept exactly as assigned, because the setter makes no format check; null, empty or
		/// malformed text reads back unchanged.
		/// </summary>
		public string eEmail
		{
			get
			{
				return _IssueActivationKeyEx2Request_eEmail;
			}
			set
			{
				_IssueActivationKeyEx2Request_eEmail = value;
			}
		}

		// Product ID
		private int _IssueActivationKeyEx2Request_productId;
		public int productId
		{
			get
			{
				return _IssueActivationKeyEx2Request_productId;
			}
			set
			{
				_IssueActivationKeyEx2Request_productId = value;
			}
		}

		// Product major version
		private int _IssueActivationKeyEx2Request_majorVersion;
		public int majorVersion
		{
			get
			{
				return _IssueActivationKeyEx2Request_majorVersion;
			}
			set
			{
				_IssueActivationKeyEx2Request_majorVersion = value;
			}
		}

		// Product minor version
		private int _IssueActivationKeyEx2Request_minorVersion;
		public int minorVersion
		{
			get
			{
				return _IssueActivationKeyEx2Request_minorVersion;
			}
			set
			{
				_IssueActivationKeyEx2Request_minorVersion = value;
			}
		}

		// Number of keys
		private int _IssueActivationKeyEx2Request_numKeysToIssue;
		/// <summary>
		/// Any int is kept, including 0 or a negative count; nothing here bounds it.
		/// </summary>
		public int numKeysToIssue
		{
			get
			{
				return _IssueActivationKeyEx2Request_numKeysToIssue;
			}
			set
			{
				_IssueActivationKeyEx2Request_numKeysToIssue = value;
			}
		}

		// Number of seats
		private int _IssueActivationKeyEx2Request_numSeats;
		/// <summary>
		/// numSeats and numFloatingSeats are separate fields, and setting one never changes the
		/// other or numKeysToIssue.
		/// </summary>
		public int numSeats
		{
			get
			{
				return _IssueActivationKeyEx2Request_numSeats;
			}
			set
			{
				_IssueActivationKeyEx2Request_numSeats = value;
			}
		}

		// Number of floating seats
		private int _IssueActivationKeyEx2Request_numFloatingSeats;
		public int numFloatingSeats
		{
			get
			{
				return _IssueActivationKeyEx2Request_numFloatingSeats;
			}
			set
			{
				_IssueActivationKeyEx2Request_numFloatingSeats = value;
			}
		}

		// Maintenance
		private bool _IssueActivationKeyEx2Request_maintenance;
		/// <summary>
		/// Defaults to false when never assigned; maintenance, generic and multipleActivationsKey
		/// are independent flags that nothing here combines or checks against each other.
		/// </summary>
		public bool maintenance
		{
			get
			{
				return _IssueActivationKeyEx2Request_maintenance;
			}
			set
			{
				_IssueActivationKeyEx2Request_maintenance = value;
			}
		}

		// Generic key
		private bool _IssueActivationKeyEx2Request_generic;
		public bool generic
		{
			get
			{
				return _IssueActivationKeyEx2Request_generic;
			}
			set
			{
				_IssueActivationKeyEx2Request_generic = value;
			}
		}

		// Multiple activations key
		private bool _IssueActivationKeyEx2Request_multipleActivationsKey;
		public bool multipleActivationsKey
		{
			get
			{
				return _IssueActivationKeyEx2Request_multipleActivationsKey;
			}
			set
			{
				_IssueActivationKeyEx2Request_multipleActivationsKey = value;
			}
		}

		// QlmLicense version
		private string _IssueActivationKeyEx2Request_qlmVersion;
		public string qlmVersion
		{
			get
			{
				return _IssueActivationKeyEx2Request_qlmVersion;
			}
			set
			{
				_IssueActivationKeyEx2Request_qlmVersion = value;
			}
		}

		// Features
		private int[] _IssueActivationKeyEx2Request_features;
		/// <summary>
		/// The getter returns the same array instance the setter received, not a copy, so element
		/// changes made through either reference show up for every later reader; null is stored as
		/// null.
		/// </summary>
		public int[] features
		{
			get
			{
				return _IssueActivationKeyEx2Request_features;
			}
			set
			{
				_IssueActivationKeyEx2Request_features = value;
			}
		}

		// User data
		private string _IssueActivationKeyEx2Request_userData1;
		public string userData1
		{
			get
			{
				return _IssueActivationKeyEx2Request_userData1;
			}
			set
			{
				_IssueActivationKeyEx2Request_userData1 = value;
			}
		}

		// Affiliate ID
		private string _IssueActivationKeyEx2Request_affiliateID;
		public string affiliateID
		{
			get
			{
				return _IssueActivationKeyEx2Request_affiliateID;
			}
			set
			{
				_IssueActivationKeyEx2Request_affiliateID = value;
			}
		}

		// Expiry date
		private System.DateTime _IssueActivationKeyEx2Request_expiryDate;
		/// <summary>
		/// DateTime is a value type, so an unset expiryDate reads as default(DateTime) rather than
		/// null, and callers cannot use null to tell "no expiry" apart.
		/// </summary>
		public System.DateTime expiryDate
		{
			get
			{
				return _IssueActivationKeyEx2Request_expiryDate;
			}
			set
			{
				_IssueActivationKeyEx2Request_expiryDate = value;
			}
		}

		// Expiry duration
		private int _IssueActivationKeyEx2Request_expiryDuration;
		/// <summary>
		/// Stored beside expiryDate with no link between them; this class neither derives one from
		/// the other nor requires that only one be set.
		/// </summary>
		public int expiryDuration
		{
			get
			{
				return _IssueActivationKeyEx2Request_expiryDuration;
			}
			set
			{
				_IssueActivationKeyEx2Request_expiryDuration = value;
			}
		}

		// Order ID
		private string _IssueActivationKeyEx2Request_orderID;
		public string orderID
		{
			get
			{
				return _IssueActivationKeyEx2Request_orderID;
			}
			set
			{
				_IssueActivationKeyEx2Request_orderID = value;
			}
		}

		// Order status
		private int _IssueActivationKeyEx2Request_orderStatus;
		/// <summary>
		/// A bare int with a default of 0; no set of allowed status codes is enforced here.
		/// </summary>
		public int orderStatus
		{
			get
			{
				return _IssueActivationKeyEx2Request_orderStatus;
			}
			set
			{
				_IssueActivationKeyEx2Request_orderStatus = value;
			}
		}

		// Comment
		private string _IssueActivationKeyEx2Request_comment;
		/// <summary>
		/// This member is present here but absent from _IssueActivationKeyExRequest, and it
		/// defaults to null like every other string.
		/// </summary>
		public string comment
		{
			get
			{
				return _IssueActivationKeyEx2Request_comment;
			}
			set
			{
				_IssueActivationKeyEx2Request_comment = value;
			}
		}
	}
}
