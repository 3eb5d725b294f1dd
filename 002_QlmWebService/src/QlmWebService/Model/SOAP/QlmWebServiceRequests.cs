/*
 * Defines the request objects in the SOAP model namespace, each class named with a Request suffix
 * and holding only the values a caller sets before handing it on. Every class is a mutable bag of
 * public get/set properties. Most wrap a private backing field, and a few use auto-properties.
 * None runs validation, applies defaults or checks one field against another, so whatever the
 * caller assigns is exactly what a reader gets back. Unset members keep their CLR defaults: null
 * for strings, arrays and object references, 0 for ints, false for bools and DateTime.MinValue for
 * dates. Several types come as base and Ex pairs in which the Ex form repeats the base members and
 * adds more instead of inheriting, so a change to a shared member must be made in each copy.
 */
using System;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using System.Web;

using QlmLicenseLib;

namespace QlmWebService.Model.SOAP
{
    #region CreateComputerBoundTrialKeyRequest
    /// <summary>
    /// Nine independent settable members with no required set and no relation enforced between
    /// them. A request built with only eComputerid and email still reports productID 0,
    /// majorVersion 0 and minorVersion 0 to whoever reads it, because the int fields keep their
    /// defaults.
    /// </summary>
    public class CreateComputerBoundTrialKeyRequest
    {
        private string eComputerIDField;
        private string computerNameField;
        private int productIDField;
        private int majorVersionField;
        private int minorVersionField;
        private string emailField;
        /// <summary>
        /// The features value is a string in this type, while CreateOrderRequest stores features as
        /// an int array; nothing in this file converts between the two shapes.
        /// </summary>
        private string featuresField;
        private string affiliateIDField;
        private string userData1Field;

        public string eComputerid
        {
            get { return eComputerIDField; }
            set { eComputerIDField = value;  }
        }

        public string computerName
        {
            get { return computerNameField; }
            set { computerNameField = value; }
        }

        public int productID
        {
            get { return productIDField; }
            set { productIDField = value; }
        }

        public int majorVersion
        {
            get { return majorVersionField; }
            set { majorVersionField = value; }
        }

        public int minorVersion
        {
            get { return minorVersionField; }
            set { minorVersionField = value; }
        }

        public string email
        {
            get { return emailField; }
            set { emailField = value; }
        }

        public string features
        {
            get { return featuresField; }
            set { featuresField = value; }
        }

        public string affiliateID
        {
            get { return affiliateIDField; }
            set { affiliateIDField = value; }
        }

        public string userData1
        {
            get { return userData1Field; }
            set { userData1Field = value; }
        }
    }
    #endregion

    #region CreateComputerBoundTrialKeyExRequest
    /// <summary>
    /// Repeats all nine members of CreateComputerBoundTrialKeyRequest as separate copies, since it
    /// does not inherit, and adds qlmVersion. Code moving from the base type can set the same
    /// properties unchanged, and qlmVersion reads null if it is left out.
    /// </summary>
    public class CreateComputerBoundTrialKeyExRequest
    {
        private string eComputerIDField;
        private string computerNameField;
        private int productIDField;
        private int majorVersionField;
        private int minorVersionField;
        private string emailField;
        private string featuresField;
        private string affiliateIDField;
        private string userData1Field;
        private string qlmVersionField;

        public string eComputerid
        {
            get { return eComputerIDField; }
            set { eComputerIDField = value; }
        }

        public string computerName
        {
            get { return computerNameField; }
            set { computerNameField = value; }
        }

        public int productID
        {
            get { return productIDField; }
            set { productIDField = value; }
        }

        public int majorVersion
        {
            get { return majorVersionField; }
            set { majorVersionField = value; }
        }


        public int minorVersion
        {
            get { return minorVersionField; }
            set { minorVersionField = value; }
        }

        public string email
        {
            get { return emailField; }
            set { emailField = value; }
        }

        public string features
        {
            get { return featuresField; }
            set { featuresField = value; }
        }

        public string affiliateID
        {
            get { return affiliateIDField; }
            set { affiliateIDField = value; }
        }

        public string userData1
        {
            get { return userData1Field; }
            set { userData1Field = value; }
        }

        public string qlmVersion
        {
            get { return qlmVersionField; }
            set { qlmVersionField = value; }
        }
    }
    #endregion

    #region CreateOrderRequest
    /// <summary>
    /// The widest request here, mixing strings, ints, a bool, an int array and a DateTime. Both
    /// expiryDate and expiryDuration are present and neither is checked against the other, so one
    /// instance can carry both, either or neither. Unset, they read DateTime.MinValue and 0.
    /// </summary>
    public class CreateOrderRequest
    {
        private string eEmailField;
        private int productIDField;
        private int majorVersionField;
        private int minorVersionField;
        /// <summary>
        /// The setter stores the caller's array reference itself, so later edits the caller makes
        /// to that array show through the getter. A null assignment stays null rather than becoming
        /// an empty array.
        /// </summary>
        private int[] featuresField;
        /// <summary>
        /// Stored as given: 0 when unset, and negative values are accepted because nothing checks
        /// the range.
        /// </summary>
        private int quantityField;
        /// <summary>
        /// Defaults to false, so a reader cannot tell an explicit false from a value that was never
        /// set.
        /// </summary>
        private bool useMultipleActivationsKeyField;
        private string qlmVersionField;
        private string vendorField;
        private string userData1Field;
        private string affiliateIDField;
        private DateTime expiryDateField;
        private int expiryDurationField;
        private string orderIDField;
        /// <summary>
        /// Kept as a raw int with no mapping to named states in this type, so any integer passes
        /// through unchanged.
        /// </summary>
        private int orderStatusField;

        public string eEmail
        {
            get { return eEmailField; }
            set { eEmailField = value; }
        }

        public int productID
        {
            get { return productIDField; }
            set { productIDField = value; }
        }

        public int majorVersion
        {
            get { return majorVersionField; }
            set { majorVersionField = value; }
        }


        public int minorVersion
        {
            get { return minorVersionField; }
            set { minorVersionField = value; }
        }

        public int[] features
        {
            get { return featuresField; }
            set { featuresField = value; }
        }

        public int quantity
        {
            get { return quantityField; }
            set { quantityField = value; }
        }

        public bool useMultipleActivationsKey
        {
            get { return useMultipleActivationsKeyField; }
            set { useMultipleActivationsKeyField = value; }
        }

        public string qlmVersion
        {
            get { return qlmVersionField; }
            set { qlmVersionField = value; }
        }

        public string vendor
        {
            get { return vendorField; }
            set { vendorField = value; }
        }

        public string userData1
        {
            get { return userData1Field; }
            set { userData1Field = value; }
        }

        public string affiliateID
        {
            get { return affiliateIDField; }
            set { affiliateIDField = value; }
        }

        public DateTime expiryDate
        {
            get { return expiryDateField; }
            set { expiryDateField = value; }
        }

        public int expiryDuration
        {
            get { return expiryDurationField; }
            set { expiryDurationField = value; }
        }

        public string orderID
        {
            get { return orderIDField; }
            set { orderIDField = value; }
        }

        public int orderStatus
        {
            get { return orderStatusField; }
            set { orderStatusField = value; }
        }
    }
    #endregion 

    #region CreateUserAccountRequest
    /// <summary>
    /// Holds two forms of account input: the string eUserAccount and the typed ua object. Nothing
    /// here requires either one or keeps the two consistent, so a consumer sees whichever the
    /// caller filled and null for the other.
    /// </summary>
    public class CreateUserAccountRequest
    {
        private string eUserAccountField;

        public string eUserAccount
        {
            get { return eUserAccountField; }
            set { eUserAccountField = value; }
        }

        /// <summary>
        /// An auto-property with no explicit backing field, unlike eUserAccount above. It reads
        /// null until assigned.
        /// </summary>
        public QlmServerUtils.QlmUserAccount ua { get; set; }
    }
    #endregion 

    #region GetOrganizationRequest
    /// <summary>
    /// The organization ID and name are independent. A request that sets only organizationName
    /// still carries organizationID 0, so a reader must decide for itself which of the two to act
    /// on.
    /// </summary>
    public class GetOrganizationRequest
    {
        /// <summary>
        /// These fields carry no access modifier, and C# makes class members private by default, so
        /// they match the explicitly private fields elsewhere.
        /// </summary>
        int organizationIDField;
        string organizationNameField;

        public int organizationID
        {
            get { return organizationIDField; }
            set { organizationIDField = value; }
        }

        public string organizationName
        {
            get { return organizationNameField; }
            set { organizationNameField = value; }
        }
    }
    #endregion

    #region GetCustomerInfoRequest
    /// <summary>
    /// Three strings stored verbatim. fieldOperator is free text, and this type does not limit it
    /// to any set of operators or check that the other two are present.
    /// </summary>
    public class GetCustomerInfoRequest
    {
        string eFieldNameField;
        string fieldOperatorField;
        string fieldValueField;

        public string eFieldName
        {
            get { return eFieldNameField; }
            set { eFieldNameField = value; }
        }

        public string fieldOperator
        {
            get { return fieldOperatorField; }
            set { fieldOperatorField = value; }
        }

        public string fieldValue
        {
            get { return fieldValueField; }
            set { fieldValueField = value; }
        }
    }
    #endregion

    #region GetCustomerInfoFromActivationKeyRequest
    /// <summary>
    /// Wraps a single string that stays null until set.
    /// </summary>
    public class GetCustomerInfoFromActivationKeyRequest
    {
        private string eActivationKeyField;

        public string eActivationKey
        {
            get { return eActivationKeyField; }
            set { eActivationKeyField = value; }
        }
    }
    #endregion

    #region EnableGenericRequest
    /// <summary>
    /// Because enable defaults to false, an instance whose enable was never assigned reads the same
    /// as one explicitly set to false.
    /// </summary>
    public class EnableGenericRequest
    {
        private string fieldNameField;
        private string eFieldValueField;
        private bool enableField;

        public string fieldName
        {
            get { return fieldNameField; }
            set { fieldNameField = value; }
        }

        public string eFieldValue
        {
            get { return eFieldValueField; }
            set { eFieldValueField = value; }
        }

        public bool enable
        {
            get { return enableField; }
            set { enableField = value; }
        }
    }
    #endregion

    #region EnableMaintenancePlanRequest
    /// <summary>
    /// Has no members, so every instance carries identical, empty data and any two instances are
    /// interchangeable.
    /// </summary>
    public class EnableMaintenancePlanRequest
    {
    }
    #endregion

    #region GetDataSetRequest
    /// <summary>
    /// Holds a table string and a filter string, both passed through exactly as assigned.
    /// </summary>
    public class GetDataSetRequest
    {
        private string eTableField;
        private string filterField;

        public string eTable
        {
            get { return eTableField; }
            set { eTableField = value; }
        }

        public string filter
        {
            get { return filterField; }
            set { filterField = value; }
        }
    }
    #endregion

    #region GetDataSetExRequest
    /// <summary>
    /// Repeats the two members of GetDataSetRequest and adds maxRecords, which reads 0 when unset.
    /// Negative values are stored as given.
    /// </summary>
    public class GetDataSetExRequest
    {
        private string eTableField;
        private string filterField;
        private int maxRecordsField;

        public string eTable
        {
            get { return eTableField; }
            set { eTableField = value; }
        }

        public string filter
        {
            get { return filterField; }
            set { filterField = value; }
        }

        public int maxRecords
        {
            get { return maxRecordsField; }
            set { maxRecordsField = value; }
        }

    }
    #endregion

    #region GetDataSetEx2Request
    /// <summary>
    /// Repeats the three members of GetDataSetExRequest and adds distinctFieldValue and
    /// uniqueIDField. None of the five is required, and no member is checked against another.
    /// </summary>
    public class GetDataSetEx2Request
    {
        private string eTableField;
        private string filterField;
        private int maxRecordsField;
        private string distinctFieldValueField;
        /// <summary>
        /// Named by the same rule as every other backing field here, property name plus Field,
        /// which for the uniqueIDField property gives the doubled word.
        /// </summary>
        private string uniqueIDFieldField;

        public string eTable
        {
            get { return eTableField; }
            set { eTableField = value; }
        }

        public string filter
        {
            get { return filterField; }
            set { filterField = value; }
        }

        public int maxRecords
        {
            get { return maxRecordsField; }
            set { maxRecordsField = value; }
        }

        public string distinctFieldValue
        {
            get { return distinctFieldValueField; }
            set { distinctFieldValueField = value; }
        }

        public string uniqueIDField
        {
            get { return uniqueIDFieldField; }
            set { uniqueIDFieldField = value; }
        }
    }
    #endregion

    #region GetDataSetSchemaRequest
    /// <summary>
    /// Carries a single string that is stored exactly as assigned, with no parsing or checking in
    /// this type.
    /// </summary>
    public class GetDataSetSchemaRequest
    {
        private string eSqlField;

        public string eSql
        {
            get { return eSqlField; }
            set { eSqlField = value; }
        }
    }
    #endregion

    #region GetFloatingLicenseLocationRequest
    /// <summary>
    /// A single string member, with the same shape as GetCustomerInfoFromActivationKeyRequest but a
    /// separate type.
    /// </summary>
    public class GetFloatingLicenseLocationRequest
    {
        private string eActivationKeyField;

        public string eActivationKey
        {
            get { return eActivationKeyField; }
            set { eActivationKeyField = value; }
        }
    }
    #endregion

    #region GetGenericEmailProvidersRequest
    /// <summary>
    /// Has no members, so every instance is equivalent.
    /// </summary>
    public class GetGenericEmailProvidersRequest
    {
    }
    #endregion

    #region GetIllegalComputersSchemaRequest
    /// <summary>
    /// Has no members, so every instance is equivalent.
    /// </summary>
    public class GetIllegalComputersSchemaRequest
    {
    }
    #endregion

    #region GetLatestEligibleVersionRequest
    /// <summary>
    /// Two key strings plus product and version ints. A reader sees null keys and 0 for any int
    /// that was not set, and nothing requires either key.
    /// </summary>
    public class GetLatestEligibleVersionRequest
    {
        private string activationKeyField;
        private string computerKeyField;
        private int productIDField;
        private int majorVersionField;
        private int minorVersionField;

        public string activationKey
        {
            get { return activationKeyField; }
            set { activationKeyField = value; }
        }

        public string computerKey
        {
            get { return computerKeyField; }
            set { computerKeyField = value; }
        }

        public int productID
        {
            get { return productIDField; }
            set { productIDField = value; }
        }

        public int majorVersion
        {
            get { return majorVersionField; }
            set { majorVersionField = value; }
        }

        public int minorVersion
        {
            get { return minorVersionField; }
            set { minorVersionField = value; }
        }
    }
    #endregion

    #region GetLatestVersionRequest
    /// <summary>
    /// Holds the same productID, majorVersion and minorVersion trio as
    /// GetLatestEligibleVersionRequest but without the key strings. The members are copies, so a
    /// change to one type does not reach the other.
    /// </summary>
    public class GetLatestVersionRequest
    {
        private int productIDField;
        private int majorVersionField;
        private int minorVersionField;

        public int productID
        {
            get { return productIDField; }
            set { productIDField = value; }
        }

        public int majorVersion
        {
            get { return majorVersionField; }
            set { majorVersionField = value; }
        }

        public int minorVersion
        {
            get { return minorVersionField; }
            set { minorVersionField = value; }
        }
    }
    #endregion 

    #region GetLatestVersionHttpRequest
    /// <summary>
    /// Has no members, so every instance is equivalent.
    /// </summary>
    public class GetLatestVersionHttpRequest
    {
    }
    #endregion

    #region GetLicenseFileRequest
    /// <summary>
    /// All eight fields are private by C# default despite having no modifier. activationKey,
    /// computerKey and computerID sit side by side without any rule about which must be set.
    /// </summary>
    public class GetLicenseFileRequest
    {
        string activationKeyField;
        string computerKeyField;
        string computerIDField;
        int productIDField;
        int majorVersionField;
        int minorVersionField;
        /// <summary>
        /// The oaep and sign flags are independent, so a request that sets neither reads false for
        /// both.
        /// </summary>
        bool oaepField;
        bool signField;

        public string activationKey
        {
            get { return activationKeyField; }
            set { activationKeyField = value; }
        }

        public string computerKey
        {
            get { return computerKeyField; }
            set { computerKeyField = value; }
        }

        public string computerID
        {
            get { return computerIDField; }
            set { computerIDField = value; }
        }

        public int productID
        {
            get { return productIDField; }
            set { productIDField = value; }
        }

        public int majorVersion
        {
            get { return majorVersionField; }
            set { majorVersionField = value; }
        }

        public int minorVersion
        {
            get { return minorVersionField; }
            set { minorVersionField = value; }
        }

        public bool oaep
        {
            get { return oaepField; }
            set { oaepField = value; }
        }

        public bool sign
        {
            get { return signField; }
            set { signField = value; }
        }
    }
    #endregion

    #region GetLicenseFileHttpRequest
    /// <summary>
    /// Has no members, so every instance is equivalent.
    /// </summary>
    public class GetLicenseFileHttpRequest
    {
    }
    #endregion

    #region GetLicenseHistoryInfoSchemaRequest
    /// <summary>
    /// Has no members, so every instance is equivalent.
    /// </summary>
    public class GetLicenseHistoryInfoSchemaRequest
    {
    }
    #endregion

    #region GetLicenseInfoRequest
    /// <summary>
    /// Uses auto-properties instead of backing fields. It matches GetCustomerInfoRequest plus a
    /// historyTable flag that defaults to false, but its property is fieldName while that type's is
    /// eFieldName, so code that copies between the two by name will not line up.
    /// </summary>
    public class GetLicenseInfoRequest
    {
        public string fieldName { get; set; }
        public string fieldOperator { get; set; }
        public string fieldValue { get; set; }
        public bool historyTable { get; set; }
    }
    #endregion

    #region GetLicenseInfoSchemaRequest
    /// <summary>
    /// Has no members, so every instance is equivalent.
    /// </summary>
    public class GetLicenseInfoSchemaRequest
    {
    }
    #endregion

    #region GetLicenseKeyInformationRequest
    /// <summary>
    /// A single string member that stays null until set.
    /// </summary>
    public class GetLicenseKeyInformationRequest
    {
        private string eActivationKeyField;

        public string eActivationKey
        {
            get { return eActivationKeyField; }
            set { eActivationKeyField = value; }
        }
    }
    #endregion

    #region GetLicenseKeyInformationExRequest
    /// <summary>
    /// Extends GetLicenseKeyInformationRequest's single member by copy with computerID and
    /// extendedInformation. extendedInformation is an int rather than a bool, so any integer passes
    /// through, and it reads 0 when unset.
    /// </summary>
    public class GetLicenseKeyInformationExRequest
    {
        private string eActivationKeyField;
        private string computerIDField;
        private int extendedInformationField;

        public string eActivationKey
        {
            get { return eActivationKeyField; }
            set { eActivationKeyField = value; }
        }

        public string computerID
        {
            get { return computerIDField; }
            set { computerIDField = value; }
        }

        public int extendedInformation
        {
            get { return extendedInformationField; }
            set { extendedInformationField = value; }
        }
    }
    #endregion

    #region GetMaintenancePlanRenewalDateByComputerKeyRequest
    /// <summary>
    /// A single string member, stored exactly as assigned.
    /// </summary>
    public class GetMaintenancePlanRenewalDateByComputerKeyRequest
    {
        private string eComputerKeyField;

        public string eComputerKey
        {
            get { return eComputerKeyField; }
            set { eComputerKeyField = value; }
        }
    }
    #endregion

    #region GetMaintenancePlanRenewalDateRequest
    /// <summary>
    /// A single string member, with the same shape as
    /// GetMaintenancePlanRenewalDateByComputerKeyRequest but a separate type.
    /// </summary>
    public class GetMaintenancePlanRenewalDateRequest
    {
        private string eActivationKeyField;

        public string eActivationKey
        {
            get { return eActivationKeyField; }
            set { eActivationKeyField = value; }
        }
    }
    #endregion

    #region GetNonInstalledOrdersCountRequest
    /// <summary>
    /// licenseModel uses the ELicenseModel enum from QlmLicenseLib and defaults to the enum value
    /// with underlying number 0, whether or not that value is a named member. minDate and maxDate
    /// both read DateTime.MinValue when unset, and no ordering check is made, so a minDate later
    /// than maxDate is stored as is.
    /// </summary>
    public class GetNonInstalledOrdersCountRequest
    {
        private ELicenseModel licenseModelField;
        private DateTime minDateField;
        private DateTime maxDateField;
        public ELicenseModel licenseModel
        {
            get { return licenseModelField; }
            set { licenseModelField = value; }
        }
        public DateTime minDate
        {
            get { return minDateField; }
            set { minDateField = value; }
        }
        public DateTime maxDate
        {
            get { return maxDateField; }
            set { maxDateField = value; }
        }
    }
    #endregion

    #region GetNonInstalledOrdersCountExRequest
    /// <summary>
    /// A single filter string stored as given, with no parsing in this type.
    /// </summary>
    public class GetNonInstalledOrdersCountExRequest
    {
        private string eFilterField;

        public string eFilter
        {
            get { return eFilterField; }
            set { eFilterField = value; }
        }
    }
    #endregion

    #region GetNumberOfPortalCALsRequest
    /// <summary>
    /// A single string member that stays null until set.
    /// </summary>
    public class GetNumberOfPortalCALsRequest
    {
        private string eRequestorField;

        public string eRequestor
        {
            get { return eRequestorField; }
            set { eRequestorField = value; }
        }
    }
    #endregion

    #region GetOrderRequest
    /// <summary>
    /// A single filter string, the same shape as GetNonInstalledOrdersCountExRequest but a separate
    /// type.
    /// </summary>
    public class GetOrderRequest
    {
        private string eFilterField;

        public string eFilter
        {
            get { return eFilterField; }
            set { eFilterField = value; }
        }
    }
    #endregion

    #region GetOrderStatusRequest
    /// <summary>
    /// A single string member that stays null until set.
    /// </summary>
    public class GetOrderStatusRequest
    {
        private string eActivationKeyField;

        public string eActivationKey
        {
            get { return eActivationKeyField; }
            set { eActivationKeyField = value; }
        }
    }
    #endregion

    #region GetOrganizationsRequest
    /// <summary>
    /// A single filter string, stored without any checking.
    /// </summary>
    public class GetOrganizationsRequest
    {
        private string eFilterField;

        public string eFilter
        {
            get { return eFilterField; }
            set { eFilterField = value; }
        }
    }
    #endregion

    #region GetProductByVendorProductIDRequest
    /// <summary>
    /// Holds vendorProductID as a string, unlike the int productID members in other requests, so no
    /// numeric conversion happens in this type.
    /// </summary>
    public class GetProductByVendorProductIDRequest
    {
        private string vendorProductIDField;

        public string vendorProductID
        {
            get { return vendorProductIDField; }
            set { vendorProductIDField = value; }
        }
    }
    #endregion

    #region GetProductFeaturesRequest
    /// <summary>
    /// Carries both eProductName and the productID, majorVersion and minorVersion trio with nothing
    /// requiring either. A request that sets only the name still reads productID 0 and version 0.0.
    /// </summary>
    public class GetProductFeaturesRequest
    {
        private string eProductNameField;
        private int productIDField;
        private int majorVersionField;
        private int minorVersionField;

        public string eProductName
        {
            get { return eProductNameField; }
            set { eProductNameField = value; }
        }

        public int productID
        {
            get { return productIDField; }
            set { productIDField = value; }
        }

        public int majorVersion
        {
            get { return majorVersionField; }
            set { majorVersionField = value; }
        }

        public int minorVersion
        {
            get { return minorVersionField; }
            set { minorVersionField = value; }
        }
    }
    #endregion
}
