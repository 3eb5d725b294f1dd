/*
 * Holds the same plain members as _IssueActivationKeyEx2Request, from email and product version
 * through order data and comment, plus one extra int, licenseModel. Each property is a direct
 * pass-through to its private field with no validation or derived values, so what a caller assigns
 * is exactly what a later reader gets. Members that are never assigned keep their C# defaults: 0,
 * false, null, or default(DateTime) for expiryDate.
 */
namespace QlmWebService.Controllers
{
	public class _IssueActivationKeyEx3Request
	{

		// Email address
		private string _IssueActivationKeyEx3Request_eEmail;
		/// <summary>
		/// Stored verbatim; the setter accepts null and empty text and trims nothing.
		/// </summary>
		public string eEmail
		{
			get
			{
				return _IssueActivationKeyEx3Request_eEmail;
			}
			set
			{
				_IssueActivationKeyEx3Request_eEmail = value;
			}
		}

		// Product ID
		private int _IssueActivationKeyEx3Request_productId;
		/// <summary>
		/// productId, majorVersion and minorVersion are three unrelated ints here; nothing checks
		/// that a version pair is valid for the product.
		/// </summary>
		public int productId
		{
			get
			{
				return _IssueActivationKeyEx3Request_productId;
			}
			set
			{
				_IssueActivationKeyEx3Request_productId = value;
			}
		}

		// Product major version
		private int _IssueActivationKeyEx3Request_majorVersion;
		public int majorVersion
		{
			get
			{
				return _IssueActivationKeyEx3Request_majorVersion;
			}
			set
			{
				_IssueActivationKeyEx3Request_majorVersion = value;
			}
		}

		// Product minor version
		private int _IssueActivationKeyEx3Request_minorVersion;
		public int minorVersion
		{
			get
			{
				return _IssueActivationKeyEx3Request_minorVersion;
			}
			set
			{
				_IssueActivationKeyEx3Request_minorVersion = value;
			}
		}

		// Number of keys
		private int _IssueActivationKeyEx3Request_numKeysToIssue;
		/// <summary>
		/// Any int is kept, so a zero or negative key count reaches readers unchanged.
		/// </summary>
		public int numKeysToIssue
		{
			get
			{
				return _IssueActivationKeyEx3Request_numKeysToIssue;
			}
			set
			{
				_IssueActivationKeyEx3Request_numKeysToIssue = value;
			}
		}

		// Number of seats
		private int _IssueActivationKeyEx3Request_numSeats;
		public int numSeats
		{
			get
			{
				return _IssueActivationKeyEx3Request_numSeats;
			}
			set
			{
				_IssueActivationKeyEx3Request_numSeats = value;
			}
		}

		// Number of floating seats
		private int _IssueActivationKeyEx3Request_numFloatingSeats;
		/// <summary>
		/// Independent of numSeats; neither the setter nor the getter relates the two counts.
		/// </summary>
		public int numFloatingSeats
		{
			get
			{
				return _IssueActivationKeyEx3Request_numFloatingSeats;
			}
			set
			{
				_IssueActivationKeyEx3Request_numFloatingSeats = value;
			}
		}

		// Maintenance
		private bool _IssueActivationKeyEx3Request_maintenance;
		public bool maintenance
		{
			get
			{
				return _IssueActivationKeyEx3Request_maintenance;
			}
			set
			{
				_IssueActivationKeyEx3Request_maintenance = value;
			}
		}

		// Generic key
		private bool _IssueActivationKeyEx3Request_generic;
		/// <summary>
		/// A plain bool defaulting to false, not tied to multipleActivationsKey or maintenance.
		/// </summary>
		public bool generic
		{
			get
			{
				return _IssueActivationKeyEx3Request_generic;
			}
			set
			{
				_IssueActivationKeyEx3Request_generic = value;
			}
		}

		// Multiple activations key
		private bool _IssueActivationKeyEx3Request_multipleActivationsKey;
		public bool multipleActivationsKey
		{
			get
			{
				return _IssueActivationKeyEx3Request_multipleActivationsKey;
			}
			set
			{
				_IssueActivationKeyEx3Request_multipleActivationsKey = value;
			}
		}

		// QlmLicense version
		private string _IssueActivationKeyEx3Request_qlmVersion;
		public string qlmVersion
		{
			get
			{
				return _IssueActivationKeyEx3Request_qlmVersion;
			}
			set
			{
				_IssueActivationKeyEx3Request_qlmVersion = value;
			}
		}

		// Features
		private int[] _IssueActivationKeyEx3Request_features;
		/// <summary>
		/// Backed by the array reference as given, so a caller that later edits the array's
		/// elements also changes what this property returns; an unset value reads as null.
		/// </summary>
		public int[] features
		{
			get
			{
				return _IssueActivationKeyEx3Request_features;
			}
			set
			{
				_IssueActivationKeyEx3Request_features = value;
			}
		}

		// User data
		private string _IssueActivationKeyEx3Request_userData1;
		public string userData1
		{
			get
			{
				return _IssueActivationKeyEx3Request_userData1;
			}
			set
			{
				_IssueActivationKeyEx3Request_userData1 = value;
			}
		}

		// Affiliate ID
		private string _IssueActivationKeyEx3Request_affiliateID;
		public string affiliateID
		{
			get
			{
				return _IssueActivationKeyEx3Request_affiliateID;
			}
			set
			{
				_IssueActivationKeyEx3Request_affiliateID = value;
			}
		}

		// Expiry date
		private System.DateTime _IssueActivationKeyEx3Request_expiryDate;
		/// <summary>
		/// Being a DateTime struct, an unassigned value reads as default(DateTime), never null.
		/// </summary>
		public System.DateTime expiryDate
		{
			get
			{
				return _IssueActivationKeyEx3Request_expiryDate;
			}
			set
			{
				_IssueActivationKeyEx3Request_expiryDate = value;
			}
		}

		// Expiry duration
		private int _IssueActivationKeyEx3Request_expiryDuration;
		/// <summary>
		/// Kept apart from expiryDate; this class computes no date from the duration and does not
		/// require that either be set.
		/// </summary>
		public int expiryDuration
		{
			get
			{
				return _IssueActivationKeyEx3Request_expiryDuration;
			}
			set
			{
				_IssueActivationKeyEx3Request_expiryDuration = value;
			}
		}

		// Order ID
		private string _IssueActivationKeyEx3Request_orderID;
		public string orderID
		{
			get
			{
				return _IssueActivationKeyEx3Request_orderID;
			}
			set
			{
				_IssueActivationKeyEx3Request_orderID = value;
			}
		}

		// Order status
		private int _IssueActivationKeyEx3Request_orderStatus;
		/// <summary>
		/// Int status with a default of 0 and no range check.
		/// </summary>
		public int orderStatus
		{
			get
			{
				return _IssueActivationKeyEx3Request_orderStatus;
			}
			set
			{
				_IssueActivationKeyEx3Request_orderStatus = value;
			}
		}

		// Comment
		private string _IssueActivationKeyEx3Request_comment;
		public string comment
		{
			get
			{
				return _IssueActivationKeyEx3Request_comment;
			}
			set
			{
				_IssueActivationKeyEx3Request_comment = value;
			}
		}

		// License model
		private int _IssueActivationKeyEx3Request_licenseModel;
		/// <summary>
		/// Only difference from _IssueActivationKeyEx2Request's members: an int that defaults to 0
		/// and accepts any value, as no set of allowed models is enforced in this class.
		/// </summary>
		public int licenseModel
		{
			get
			{
				return _IssueActivationKeyEx3Request_licenseModel;
			}
			set
			{
				_IssueActivationKeyEx3Request_licenseModel = value;
			}
		}
	}
}
