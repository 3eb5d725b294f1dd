/*
 * Stores the plain values of _IssueActivationKeyEx2Request except comment: email, product id and
 * version, key and seat counts, three flags, a version string, feature ids, user data, affiliate
 * id, expiry date and duration, and an order id and status. Every property is a straight read or
 * write of its own private field, so there is no validation, defaulting logic or link between
 * members. Unassigned members hold C# defaults: 0, false, null, or default(DateTime).
 */
namespace QlmWebService.Controllers
{
	public class _IssueActivationKeyExRequest
	{

		// Email address
		private string _IssueActivationKeyExRequest_eEmail;
		/// <summary>
		/// The setter keeps the text verbatim, with no trimming or format check; null is allowed.
		/// </summary>
		public string eEmail
		{
			get
			{
				return _IssueActivationKeyExRequest_eEmail;
			}
			set
			{
				_IssueActivationKeyExRequest_eEmail = value;
			}
		}

		// Product ID
		private int _IssueActivationKeyExRequest_productId;
		public int productId
		{
			get
			{
				return _IssueActivationKeyExRequest_productId;
			}
			set
			{
				_IssueActivationKeyExRequest_productId = value;
			}
		}

		// Product major version
		private int _IssueActivationKeyExRequest_majorVersion;
		public int majorVersion
		{
			get
			{
				return _IssueActivationKeyExRequest_majorVersion;
			}
			set
			{
				_IssueActivationKeyExRequest_majorVersion = value;
			}
		}

		// Product minor version
		private int _IssueActivationKeyExRequest_minorVersion;
		public int minorVersion
		{
			get
			{
				return _IssueActivationKeyExRequest_minorVersion;
			}
			set
			{
				_IssueActivationKeyExRequest_minorVersion = value;
			}
		}

		// Number of keys
		private int _IssueActivationKeyExRequest_numKeysToIssue;
		/// <summary>
		/// Zero and negative counts are stored as given, since no range is enforced.
		/// </summary>
		public int numKeysToIssue
		{
			get
			{
				return _IssueActivationKeyExRequest_numKeysToIssue;
			}
			set
			{
				_IssueActivationKeyExRequest_numKeysToIssue = value;
			}
		}

		// Number of seats
		private int _IssueActivationKeyExRequest_numSeats;
		public int numSeats
		{
			get
			{
				return _IssueActivationKeyExRequest_numSeats;
			}
			set
			{
				_IssueActivationKeyExRequest_numSeats = value;
			}
		}

		// Number of floating seats
		private int _IssueActivationKeyExRequest_numFloatingSeats;
		/// <summary>
		/// Not related to numSeats by any code here; each count is read and written on its own.
		/// </summary>
		public int numFloatingSeats
		{
			get
			{
				return _IssueActivationKeyExRequest_numFloatingSeats;
			}
			set
			{
				_IssueActivationKeyExRequest_numFloatingSeats = value;
			}
		}

		// Maintenance
		private bool _IssueActivationKeyExRequest_maintenance;
		/// <summary>
		/// A bool that reads false until assigned, independent of the other two flags.
		/// </summary>
		public bool maintenance
		{
			get
			{
				return _IssueActivationKeyExRequest_maintenance;
			}
			set
			{
				_IssueActivationKeyExRequest_maintenance = value;
			}
		}

		// Generic key
		private bool _IssueActivationKeyExRequest_generic;
		public bool generic
		{
			get
			{
				return _IssueActivationKeyExRequest_generic;
			}
			set
			{
				_IssueActivationKeyExRequest_generic = value;
			}
		}

		// Multiple activations key
		private bool _IssueActivationKeyExRequest_multipleActivationsKey;
		public bool multipleActivationsKey
		{
			get
			{
				return _IssueActivationKeyExRequest_multipleActivationsKey;
			}
			set
			{
				_IssueActivationKeyExRequest_multipleActivationsKey = value;
			}
		}

		// QlmLicense version
		private string _IssueActivationKeyExRequest_qlmVersion;
		public string qlmVersion
		{
			get
			{
				return _IssueActivationKeyExRequest_qlmVersion;
			}
			set
			{
				_IssueActivationKeyExRequest_qlmVersion = value;
			}
		}

		// Features
		private int[] _IssueActivationKeyExRequest_features;
		/// <summary>
		/// The getter hands back the very array the setter stored, so changing its elements through
		/// the caller's reference changes this value too; null is returned when unset.
		/// </summary>
		public int[] features
		{
			get
			{
				return _IssueActivationKeyExRequest_features;
			}
			set
			{
				_IssueActivationKeyExRequest_features = value;
			}
		}

		// User data
		private string _IssueActivationKeyExRequest_userData1;
		public string userData1
		{
			get
			{
				return _IssueActivationKeyExRequest_userData1;
			}
			set
			{
				_IssueActivationKeyExRequest_userData1 = value;
			}
		}

		// Affiliate ID
		private string _IssueActivationKeyExRequest_affiliateID;
		public string affiliateID
		{
			get
			{
				return _IssueActivationKeyExRequest_affiliateID;
			}
			set
			{
				_IssueActivationKeyExRequest_affiliateID = value;
			}
		}

		// Expiry date
		private System.DateTime _IssueActivationKeyExRequest_expiryDate;
		/// <summary>
		/// A DateTime struct, so "not set" shows up as default(DateTime), never as null.
		/// </summary>
		public System.DateTime expiryDate
		{
			get
			{
				return _IssueActivationKeyExRequest_expiryDate;
			}
			set
			{
				_IssueActivationKeyExRequest_expiryDate = value;
			}
		}

		// Expiry duration
		private int _IssueActivationKeyExRequest_expiryDuration;
		/// <summary>
		/// Kept alongside expiryDate without any computation between them.
		/// </summary>
		public int expiryDuration
		{
			get
			{
				return _IssueActivationKeyExRequest_expiryDuration;
			}
			set
			{
				_IssueActivationKeyExRequest_expiryDuration = value;
			}
		}

		// Order ID
		private string _IssueActivationKeyExRequest_orderID;
		/// <summary>
		/// Stored as given; no uniqueness or format is checked here.
		/// </summary>
		public string orderID
		{
			get
			{
				return _IssueActivationKeyExRequest_orderID;
			}
			set
			{
				_IssueActivationKeyExRequest_orderID = value;
			}
		}

		// Order status
		private int _IssueActivationKeyExRequest_orderStatus;
		/// <summary>
		/// Last member of this class; an int defaulting to 0 with no list of allowed codes.
		/// </summary>
		public int orderStatus
		{
			get
			{
				return _IssueActivationKeyExRequest_orderStatus;
			}
			set
			{
				_IssueActivationKeyExRequest_orderStatus = value;
			}
		}
	}
}
