/*
 * Defines plain request-body classes that the API controller's [FromBody] parameters bind from
 * JSON; for example, the license settings template endpoints use
 * _AddLicenseSettingsTemplateRequest and _UpdateLicenseSettingsTemplateRequest. Most classes store
 * each value in a private key-prefixed field behind a public get/set property.
 * _OrganizationRequest, and the ua member of _UserAccountRequest, use auto-properties that wrap
 * library types instead. The classes hold data only, with no validation, initializers or methods,
 * so a value omitted from the body stays at its .NET default. Several of them repeat the same core
 * key fields (email, product, versions, features) and extend them with expiry and order fields.
 */
using System;

using QlmLicenseLib;
using QlmServerUtils;

namespace QlmWebService.Controllers
{
    /// <summary>
    /// Carries eleven values for key creation, each in a key-prefixed private field. The JSON names
    /// come from the public properties, so renaming a field leaves the wire format unchanged, while
    /// renaming a property changes it.
    /// </summary>
    public class _CreateActivationKeyRequest
    {
        // private
        private string keyEmail;
        private int keyProductID;
        private int keyMajorVersion;
        private int keyMinorVersion;
        /// <summary>
        /// A missing features key leaves this null rather than an empty array.
        /// </summary>
        private int[] keyFeatures;
        private int keyQuantity;
        /// <summary>
        /// Defaults to false when the body omits it.
        /// </summary>
        private bool keyUseMultipleActivationsKey;
        private string keyQlmVersion;
        private string keyVendor;
        private string keyUserData1; 
        private string keyAffiliateID;

        // public

        public string eEmail
        {
            // The public name eEmail is the JSON key; the private field keeps the plain keyEmail
            // name.
            get { return keyEmail; }
            set { keyEmail = value; }
        }

        public int productID
        {
            get { return keyProductID; }
            set { keyProductID = value; }
        }

        public int majorVersion
        {
            get { return keyMajorVersion; }
            set { keyMajorVersion = value; }
        }

        public int minorVersion
        {
            get { return keyMinorVersion; }
            set { keyMinorVersion = value; }
        }

        public int[] features
        {
            // The getter and setter pass the array reference through without copying, so changing
            // the returned array changes this request's features too.
            get { return keyFeatures; }
            set { keyFeatures = value; }
        }

        public int quantity
        {
            get { return keyQuantity; }
            set { keyQuantity = value; }
        }

        public bool useMultipleActivationsKey
        {
            get { return keyUseMultipleActivationsKey; }
            set { keyUseMultipleActivationsKey = value; }
        }

        public string qlmVersion
        {
            get { return keyQlmVersion; }
            set { keyQlmVersion = value; }
        }

        public string vendor
        {
            get { return keyVendor; }
            set { keyVendor = value; }
        }

        public string userData1
        {
            get { return keyUserData1; }
            set { keyUserData1 = value; }
        }

        public string affiliateID
        {
            get { return keyAffiliateID; }
            set { keyAffiliateID = value; }
        }
    }

    /// <summary>
    /// Repeats every field of _CreateActivationKeyRequest in the same order and appends
    /// keyExpiryDate and keyExpiryDuration, giving thirteen values.
    /// </summary>
    public class _CreateActivationKeyWithExpiryDateRequest
    {
        // private
        private string keyEmail;

        private int keyProductID;

        private int keyMajorVersion;

        private int keyMinorVersion;

        private int[] keyFeatures;

        private int keyQuantity;

        private bool keyUseMultipleActivationsKey;

        private string keyQlmVersion;

        private string keyVendor;

        private string keyUserData1;

        private string keyAffiliateID;

        /// <summary>
        /// DateTime is a value type, so an omitted expiryDate arrives as DateTime.MinValue, not
        /// null. Reading code cannot tell an absent value from that date by type alone.
        /// </summary>
        private DateTime keyExpiryDate;

        /// <summary>
        /// The request carries both an absolute expiryDate and an integer expiryDuration, and this
        /// class does not require that only one of them is set. An omitted duration reads as 0.
        /// </summary>
        private int keyExpiryDuration;

        // public
        public string eEmail
        {
            get { return keyEmail; }
            set { keyEmail = value; }
        }

        public int productID
        {
            get { return keyProductID; }
            set { keyProductID = value; }
        }

        public int majorVersion
        {
            get { return keyMajorVersion; }
            set { keyMajorVersion = value; }
        }

        public int minorVersion
        {
            get { return keyMinorVersion; }
            set { keyMinorVersion = value; }
        }

        public int[] features
        {
            get { return keyFeatures; }
            set { keyFeatures = value; }
        }

        public int quantity
        {
            get { return keyQuantity; }
            set { keyQuantity = value; }
        }

        public bool useMultipleActivationsKey
        {
            get { return keyUseMultipleActivationsKey; }
            set { keyUseMultipleActivationsKey = value; }
        }

        public string qlmVersion
        {
            get { return keyQlmVersion; }
            set { keyQlmVersion = value; }
        }

        public string vendor
        {
            get { return keyVendor; }
            set { keyVendor = value; }
        }

        public string userData1
        {
            get { return keyUserData1; }
            set { keyUserData1 = value; }
        }

        public string affiliateID
        {
            get { return keyAffiliateID; }
            set { keyAffiliateID = value; }
        }

        public DateTime expiryDate
        {
            get { return keyExpiryDate; }
            set { keyExpiryDate = value; }
        }

        public int expiryDuration
        {
            get { return keyExpiryDuration; }
            set { keyExpiryDuration = value; }
        }
    }

    /// <summary>
    /// Issuance payload with twenty-one fields. Unlike the create-key types, it adds
    /// numKeysToIssue, seat counts, order data, comment, licenseModel and productProperties, and it
    /// has no vendor or quantity field.
    /// </summary>
    public class _IssueActivationKeyEx5Request
    {
        // private
        private string keyEmail;

        private int keyProductID;

        private int keyMajorVersion;

        private int keyMinorVersion;

        private int keyNumKeysToIssue;

        private int keyNumSeats;

        /// <summary>
        /// The field spelling keyNumFloadingSeats differs from its property name numFloatingSeats.
        /// Only the property name matters for JSON binding.
        /// </summary>
        private int keyNumFloadingSeats;

        /// <summary>
        /// Like expiryDate, an omitted maintenance plan date falls back to DateTime.MinValue.
        /// </summary>
        private DateTime keyMaintenancePlanExpiryDate;

        private bool keyGeneric;

        /// <summary>
        /// Exposed as multipleActivationsKey, without the use prefix found in the other request
        /// types, so clients must send this name for this type.
        /// </summary>
        private bool keyMultipleActivationsKey;

        private string keyQlmVersion;

        private int[] keyFeatures;

        private string keyUserData1;

        private string keyAffiliateID;

        private DateTime keyExpiryDate;

        private int keyExpiryDuration;

        private string keyOrderID;

        private int keyOrderStatus;

        private string keyComment;

        private int keyLicenseModel;

        /// <summary>
        /// productProperties is a plain string; nothing in this class checks any structure inside
        /// it.
        /// </summary>
        private string keyProductProperties;
        // public
        public string eEmail
        {
            get { return keyEmail; }
            set { keyEmail = value; }
        }

        /// <summary>
        /// Exposed as productId, unlike productID in the sibling request types; the backing field
        /// is still keyProductID.
        /// </summary>
        public int productId
        {
            get { return keyProductID; }
            set { keyProductID = value; }
        }

        public int majorVersion
        {
            get { return keyMajorVersion; }
            set { keyMajorVersion = value; }
        }

        public int minorVersion
        {
            get { return keyMinorVersion; }
            set { keyMinorVersion = value; }
        }

        public int numKeysToIssue
        {
            get { return keyNumKeysToIssue; }
            set { keyNumKeysToIssue = value; }
        }

        public int numSeats
        {
            get { return keyNumSeats; }
            set { keyNumSeats = value; }
        }

        public int numFloatingSeats
        {
            get { return keyNumFloadingSeats; }
            set { keyNumFloadingSeats = value; }
        }

        public DateTime maintenancePlanExpiryDate
        {
            get {return keyMaintenancePlanExpiryDate; }
            set { keyMaintenancePlanExpiryDate = value; }
        }

        public bool generic
        {
            get { return keyGeneric; }
            set { keyGeneric = value; }
        }

        public bool multipleActivationsKey
        {
            get { return keyMultipleActivationsKey; }
            set { keyMultipleActivationsKey = value; }
        }

        public string qlmVersion
        {
            get { return keyQlmVersion; }
            set { keyQlmVersion = value; }
        }

        public int[] features
        {
            get { return keyFeatures; }
            set { keyFeatures = value; }
        }

        public string userData1
        {
            get { return keyUserData1; }
            set { keyUserData1 = value; }
        }

        public string affiliateID
        {
            get { return keyAffiliateID; }
            set { keyAffiliateID = value; }
        }

        public DateTime expiryDate
        {
            get { return keyExpiryDate; }
            set { keyExpiryDate = value; }
        }

        public int expiryDuration
        {
            get { return keyExpiryDuration; }
            set { keyExpiryDuration = value; }
        }

        public string orderID
        {
            get { return keyOrderID; }
            set { keyOrderID = value; }
        }

        public int orderStatus
        {
            get { return keyOrderStatus; }
            set { keyOrderStatus = value; }
        }

        public string comment
        {
            get { return keyComment; }
            set { keyComment = value; }
        }

        public int licenseModel
        {
            get { return keyLicenseModel; }
            set { keyLicenseModel = value; }
        }

        public string productProperties
        {
            get { return keyProductProperties; }
            set { keyProductProperties = value; }
        }
    }

    /// <summary>
    /// Wraps the properties XML in one named JSON field, ePropertiesXml, with no parsing.
    /// </summary>
    public class _SetServerPropertiesRequest
    {
        private string keyPropertiesXml;

        public string ePropertiesXml
        {
            get { return keyPropertiesXml; }
            set { keyPropertiesXml = value; }
        }
    }

    /// <summary>
    /// Bound by the AddLicenseSettingsTemplate action, which forwards all three strings to the
    /// service unchanged; any omitted one stays null.
    /// </summary>
    public class _AddLicenseSettingsTemplateRequest
    {
        private string keyTemplateName;
        private string keyTemplateCategory;
        private string keyLicenseInfoXml;

        public string eTemplateName
        {
            get { return keyTemplateName; }
            set { keyTemplateName = value; }
        }

        public string templateCategory
        {
            get { return keyTemplateCategory; }
            set { keyTemplateCategory = value; }
        }

        public string licenseInfoXml
        {
            get { return keyLicenseInfoXml; }
            set { keyLicenseInfoXml = value; }
        }
    }

    /// <summary>
    /// Bound by UpdateLicenseSettingsTemplate. It matches the add request plus templateID, which is
    /// 0 when the body omits it.
    /// </summary>
    public class _UpdateLicenseSettingsTemplateRequest
    {
        private string keyTemplateName;
        private int keyTemplateID;
        private string keyTemplateCategory;
        private string keyLicenseInfoXml;

        public string eTemplateName
        {
            get { return keyTemplateName; }
            set { keyTemplateName = value; }
        }

        public int templateID
        {
            get { return keyTemplateID; }
            set { keyTemplateID = value; }
        }

        public string templateCategory
        {
            get { return keyTemplateCategory; }
            set { keyTemplateCategory = value; }
        }

        public string licenseInfoXml
        {
            get { return keyLicenseInfoXml; }
            set { keyLicenseInfoXml = value; }
        }
    }

    public class _OrganizationRequest
    {
        /// <summary>
        /// An auto-property around the library's QlmOrganizationInfo, so the body's nested object
        /// is bound into that type's own members.
        /// </summary>
        public QlmOrganizationInfo organizationInfo { get; set; }
    }

    /// <summary>
    /// Carries an account both as the string eUserAccount and as a structured QlmUserAccount in ua.
    /// The class does not link or check the two against each other.
    /// </summary>
    public class _UserAccountRequest
    {
        private string keyUserAccount;
        public string eUserAccount
        {
            get { return keyUserAccount; }
            set { keyUserAccount = value; }
        }

        public QlmUserAccount ua { get; set; }
    }

    /// <summary>
    /// Order payload: the thirteen fields of _CreateActivationKeyWithExpiryDateRequest plus
    /// keyOrderID and keyOrderStatus, fifteen in all.
    /// </summary>
    public class _CreateOrderRequest
    {
        // private
        private string keyEmail;

        private int keyProductID;

        private int keyMajorVersion;

        private int keyMinorVersion;

        private int[] keyFeatures;

        private int keyQuantity;

        private bool keyUseMultipleActivationsKey;

        private string keyQlmVersion;

        private string keyVendor;

        private string keyUserData1;

        private string keyAffiliateID;

        private DateTime keyExpiryDate;

        private int keyExpiryDuration;

        private string keyOrderID;

        /// <summary>
        /// orderStatus is a bare int with no range check, and it reads as 0 when omitted.
        /// </summary>
        private int keyOrderStatus;
        // public
        public string eEmail
        {
            get { return keyEmail; }
            set { keyEmail = value; }
        }

        public int productID
        {
            get { return keyProductID; }
            set { keyProductID = value; }
        }

        public int majorVersion
        {
            get { return keyMajorVersion; }
            set { keyMajorVersion = value; }
        }

        public int minorVersion
        {
            get { return keyMinorVersion; }
            set { keyMinorVersion = value; }
        }

        public int[] features
        {
            get { return keyFeatures; }
            set { keyFeatures = value; }
        }

        public int quantity
        {
            get { return keyQuantity; }
            set { keyQuantity = value; }
        }

        public bool useMultipleActivationsKey
        {
            get { return keyUseMultipleActivationsKey; }
            set { keyUseMultipleActivationsKey = value; }
        }

        public string qlmVersion
        {
            get { return keyQlmVersion; }
            set { keyQlmVersion = value; }
        }

        public string vendor
        {
            get { return keyVendor; }
            set { keyVendor = value; }
        }

        public string userData1
        {
            get { return keyUserData1; }
            set { keyUserData1 = value; }
        }

        public string affiliateID
        {
            get { return keyAffiliateID; }
            set { keyAffiliateID = value; }
        }

        public DateTime expiryDate
        {
            get { return keyExpiryDate; }
            set { keyExpiryDate = value; }
        }

        public int expiryDuration
        {
            get { return keyExpiryDuration; }
            set { keyExpiryDuration = value; }
        }

        public string orderID
        {
            get { return keyOrderID; }
            set { keyOrderID = value; }
        }

        public int orderStatus
        {
            get { return keyOrderStatus; }
            set { keyOrderStatus = value; }
        }
    }

    /// <summary>
    /// Pairs a version string with raw template bytes; both are null when absent from the body.
    /// </summary>
    public class _UploadEmailTemplatesRequest
    {
        private string keyVersion;
        private byte[] keyEmailTemplates;

        public string eVersion
        {
            get { return keyVersion; }
            set { keyVersion = value; }
        }

        /// <summary>
        /// As a byte[] property, emailTemplates is carried in JSON as a Base64 string by the common
        /// .NET serializers. The setter keeps the caller's array without copying it.
        /// </summary>
        public byte[] emailTemplates
        {
            get { return keyEmailTemplates; }
            set { keyEmailTemplates = value; }
        }
    }
    
}
