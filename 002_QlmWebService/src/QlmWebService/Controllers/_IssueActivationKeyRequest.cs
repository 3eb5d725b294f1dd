/*
 * Stores the smallest set of issue values in this group: email, product id and version, one seat
 * count named quantity, three flags, a version string, feature ids, user data, affiliate id, and
 * an expiry date and duration. Unlike the Ex classes it has no separate key, seat and
 * floating-seat counts and no order or comment members. Each property reads or writes its own
 * private field with no checks, and unassigned members keep their C# defaults.
 */
namespace QlmWebService.Controllers
{
	public class _IssueActivationKeyRequest
	{

		// Email address
		private string _IssueActivationKeyRequest_eEmail;
		/// <summary>
		/// Returned exactly as assigned, whether null, empty or malformed.
		/// </summary>
		public string eEmail
		{
			get
			{
				return _IssueActivationKeyRequest_eEmail;
			}
			set
			{
				_IssueActivationKeyRequest_eEmail = value;
			}
		}

		// Product ID
		private int _IssueActivationKeyRequest_productId;
		public int productId
		{
			get
			{
				return _IssueActivationKeyRequest_productId;
			}
			set
			{
				_IssueActivationKeyRequest_productId = value;
			}
		}

		// Product major version
		private int _IssueActivationKeyRequest_majorVersion;
		public int majorVersion
		{
			get
			{
				return _IssueActivationKeyRequest_majorVersion;
			}
			set
			{
				_IssueActivationKeyRequest_majorVersion = value;
			}
		}

		// Product minor version
		private int _IssueActivationKeyRequest_minorVersion;
		public int minorVersion
		{
			get
			{
				return _IssueActivationKeyRequest_minorVersion;
			}
			set
			{
				_IssueActivationKeyRequest_minorVersion = value;
			}
		}

		// Number of seats
		private int _IssueActivationKeyRequest_quantity;
		/// <summary>
		/// The only count member in this class, standing where the Ex classes use numKeysToIssue,
		/// numSeats and numFloatingSeats; any int, including 0 or negatives, is kept.
		/// </summary>
		public int quantity
		{
			get
			{
				return _IssueActivationKeyRequest_quantity;
			}
			set
			{
				_IssueActivationKeyRequest_quantity = value;
			}
		}

		// Maintenance
		private bool _IssueActivationKeyRequest_maintenance;
		/// <summary>
		/// Defaults to false; this flag is not compared with generic or multipleActivationsKey.
		/// </summary>
		public bool maintenance
		{
			get
			{
				return _IssueActivationKeyRequest_maintenance;
			}
			set
			{
				_IssueActivationKeyRequest_maintenance = value;
			}
		}

		// Generic key
		private bool _IssueActivationKeyRequest_generic;
		public bool generic
		{
			get
			{
				return _IssueActivationKeyRequest_generic;
			}
			set
			{
				_IssueActivationKeyRequest_generic = value;
			}
		}

		// Multiple activations key
		private bool _IssueActivationKeyRequest_multipleActivationsKey;
		public bool multipleActivationsKey
		{
			get
			{
				return _IssueActivationKeyRequest_multipleActivationsKey;
			}
			set
			{
				_IssueActivationKeyRequest_multipleActivationsKey = value;
			}
		}

		// QlmLicense version
		private string _IssueActivationKeyRequest_qlmVersion;
		public string qlmVersion
		{
			get
			{
				return _IssueActivationKeyRequest_qlmVersion;
			}
			set
			{
				_IssueActivationKeyRequest_qlmVersion = value;
			}
		}

		// Features
		private int[] _IssueActivationKeyRequest_features;
		/// <summary>
		/// The stored array is the caller's own instance, so later element changes through that
		/// reference are visible here; an unset value is null.
		/// </summary>
		public int[] features
		{
			get
			{
				return _IssueActivationKeyRequest_features;
			}
			set
			{
				_IssueActivationKeyRequest_features = value;
			}
		}

		// User data
		private string _IssueActivationKeyRequest_userData1;
		public string userData1
		{
			get
			{
				return _IssueActivationKeyRequest_userData1;
			}
			set
			{
				_IssueActivationKeyRequest_userData1 = value;
			}
		}

		// Affiliate ID
		private string _IssueActivationKeyRequest_affiliateID;
		public string affiliateID
		{
			get
			{
				return _IssueActivationKeyRequest_affiliateID;
			}
			set
			{
				_IssueActivationKeyRequest_affiliateID = value;
			}
		}

		// Expiry date
		private System.DateTime _IssueActivationKeyRequest_expiryDate;
		/// <summary>
		/// Unset reads as default(DateTime), because DateTime is a value type and cannot be null.
		/// </summary>
		public System.DateTime expiryDate
		{
			get
			{
				return _IssueActivationKeyRequest_expiryDate;
			}
			set
			{
				_IssueActivationKeyRequest_expiryDate = value;
			}
		}

		// Expiry duration
		private int _IssueActivationKeyRequest_expiryDuration;
		/// <summary>
		/// Held separately from expiryDate; nothing in this class derives one from the other.
		/// </summary>
		public int expiryDuration
		{
			get
			{
				return _IssueActivationKeyRequest_expiryDuration;
			}
			set
			{
				_IssueActivationKeyRequest_expiryDuration = value;
			}
		}
	}
}
