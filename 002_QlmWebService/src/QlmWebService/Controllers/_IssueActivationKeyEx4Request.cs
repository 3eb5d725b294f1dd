/*
 * Carries the largest set of plain values in this group: every member of
 * _IssueActivationKeyEx3Request, including licenseModel, plus a productProperties string. There is
 * no behaviour beyond storage, because each public property reads and writes a dedicated private
 * field directly, with no checks, copying of arrays or links between members. Anything never
 * assigned keeps its C# default, so ints are 0, bools are false, strings and the features array
 * are null, and expiryDate is default(DateTime).
 */
namespace QlmWebService.Controllers
{
	public class _IssueActivationKeyEx4Request
	{

		// Email address
		private string _IssueActivationKeyEx4Request_eEmail;
		/// <summary>
		/// Whatever text is assigned, including null or empty, is returned unchanged.
		/// </summary>
		public string eEmail
		{
			get
			{
				return _IssueActivationKeyEx4Request_eEmail;
			}
			set
			{
				_IssueActivationKeyEx4Request_eEmail = value;
			}
		}

		// Product ID
		private int _IssueActivationKeyEx4Request_productId;
		/// <summary>
		/// Defaults to 0 when never set; any int is accepted.
		/// </summary>
		public int productId
		{
			get
			{
				return _IssueActivationKeyEx4Request_productId;
			}
			set
			{
				_IssueActivationKeyEx4Request_productId = value;
			}
		}

		// Product major version
		private int _IssueActivationKeyEx4Request_majorVersion;
		public int majorVersion
		{
			get
			{
				return _IssueActivationKeyEx4Request_majorVersion;
			}
			set
			{
				_IssueActivationKeyEx4Request_majorVersion = value;
			}
		}

		// Product minor version
		private int _IssueActivationKeyEx4Request_minorVersion;
		public int minorVersion
		{
			get
			{
				return _IssueActivationKeyEx4Request_minorVersion;
			}
			set
			{
				_IssueActivationKeyEx4Request_minorVersion = value;
			}
		}

		// Number of keys
		private int _IssueActivationKeyEx4Request_numKeysToIssue;
		/// <summary>
		/// No lower bound is applied, so 0 or a negative number of keys is stored as given.
		/// </summary>
		public int numKeysToIssue
		{
			get
			{
				return _IssueActivationKeyEx4Request_numKeysToIssue;
			}
			set
			{
				_IssueActivationKeyEx4Request_numKeysToIssue = value;
			}
		}

		// Number of seats
		private int _IssueActivationKeyEx4Request_numSeats;
		public int numSeats
		{
			get
			{
				return _IssueActivationKeyEx4Request_numSeats;
			}
			set
			{
				_IssueActivationKeyEx4Request_numSeats = value;
			}
		}

		// Number of floating seats
		private int _IssueActivationKeyEx4Request_numFloatingSeats;
		/// <summary>
		/// Separate from numSeats; the two counts are never summed or compared here.
		/// </summary>
		public int numFloatingSeats
		{
			get
			{
				return _IssueActivationKeyEx4Request_numFloatingSeats;
			}
			set
			{
				_IssueActivationKeyEx4Request_numFloatingSeats = value;
			}
		}

		// Maintenance
		private bool _IssueActivationKeyEx4Request_maintenance;
		public bool maintenance
		{
			get
			{
				return _IssueActivationKeyEx4Request_maintenance;
			}
			set
			{
				_IssueActivationKeyEx4Request_maintenance = value;
			}
		}

		// Generic key
		private bool _IssueActivationKeyEx4Request_generic;
		/// <summary>
		/// Defaults to false; it is not cross-checked with multipleActivationsKey or maintenance.
		/// </summary>
		public bool generic
		{
			get
			{
				return _IssueActivationKeyEx4Request_generic;
			}
			set
			{
				_IssueActivationKeyEx4Request_generic = value;
			}
		}

		// Multiple activations key
		private bool _IssueActivationKeyEx4Request_multipleActivationsKey;
		public bool multipleActivationsKey
		{
			get
			{
				return _IssueActivationKeyEx4Request_multipleActivationsKey;
			}
			set
			{
				_IssueActivationKeyEx4Request_multipleActivationsKey = value;
			}
		}

		// QlmLicense version
		private string _IssueActivationKeyEx4Request_qlmVersion;
		/// <summary>
		/// Held as free text with no parsing, so a value that is not a version string is still
		/// kept.
		/// </summary>
		public string qlmVersion
		{
			get
			{
				return _IssueActivationKeyEx4Request_qlmVersion;
			}
			set
			{
				_IssueActivationKeyEx4Request_qlmVersion = value;
			}
		}

		// Features
		private int[] _IssueActivationKeyEx4Request_features;
		/// <summary>
		/// Getter and setter share one array reference without copying, so element edits made after
		/// assignment are visible to every reader; null passes through as null.
		/// </summary>
		public int[] features
		{
			get
			{
				return _IssueActivationKeyEx4Request_features;
			}
			set
			{
				_IssueActivationKeyEx4Request_features = value;
			}
		}

		// User data
		private string _IssueActivationKeyEx4Request_userData1;
		public string userData1
		{
			get
			{
				return _IssueActivationKeyEx4Request_userData1;
			}
			set
			{
				_IssueActivationKeyEx4Request_userData1 = value;
			}
		}

		// Affiliate ID
		private string _IssueActivationKeyEx4Request_affiliateID;
		public string affiliateID
		{
			get
			{
				return _IssueActivationKeyEx4Request_affiliateID;
			}
			set
			{
				_IssueActivationKeyEx4Request_affiliateID = value;
			}
		}

		// Expiry date
		private System.DateTime _IssueActivationKeyEx4Request_expiryDate;
		/// <summary>
		/// DateTime is a struct, so an unassigned value is default(DateTime), not null.
		/// </summary>
		public System.DateTime expiryDate
		{
			get
			{
				return _IssueActivationKeyEx4Request_expiryDate;
			}
			set
			{
				_IssueActivationKeyEx4Request_expiryDate = value;
			}
		}

		// Expiry duration
		private int _IssueActivationKeyEx4Request_expiryDuration;
		/// <summary>
		/// Stored independently of expiryDate; this class derives neither value from the other.
		/// </summary>
		public int expiryDuration
		{
			get
			{
				return _IssueActivationKeyEx4Request_expiryDuration;
			}
			set
			{
				_IssueActivationKeyEx4Request_expiryDuration = value;
			}
		}

		// Order ID
		private string _IssueActivationKeyEx4Request_orderID;
		public string orderID
		{
			get
			{
				return _IssueActivationKeyEx4Request_orderID;
			}
			set
			{
				_IssueActivationKeyEx4Request_orderID = value;
			}
		}

		// Order status
		private int _IssueActivationKeyEx4Request_orderStatus;
		public int orderStatus
		{
			get
			{
				return _IssueActivationKeyEx4Request_orderStatus;
			}
			set
			{
				_IssueActivationKeyEx4Request_orderStatus = value;
			}
		}

		// Comment
		private string _IssueActivationKeyEx4Request_comment;
		public string comment
		{
			get
			{
				return _IssueActivationKeyEx4Request_comment;
			}
			set
			{
				_IssueActivationKeyEx4Request_comment = value;
			}
		}

		// License model
		private int _IssueActivationKeyEx4Request_licenseModel;
		/// <summary>
		/// Int with default 0 and no range check, shared in shape with
		/// _IssueActivationKeyEx3Request.
		/// </summary>
		public int licenseModel
		{
			get
			{
				return _IssueActivationKeyEx4Request_licenseModel;
			}
			set
			{
				_IssueActivationKeyEx4Request_licenseModel = value;
			}
		}

		// Product properties
		private string _IssueActivationKeyEx4Request_productProperties;
		/// <summary>
		/// The one member not found in _IssueActivationKeyEx3Request; held as one opaque string
		/// that this class never parses or splits, so any structure inside it is left to whoever
		/// reads it.
		/// </summary>
		public string productProperties
		{
			get
			{
				return _IssueActivationKeyEx4Request_productProperties;
			}
			set
			{
				_IssueActivationKeyEx4Request_productProperties = value;
			}
		}
	}
}
