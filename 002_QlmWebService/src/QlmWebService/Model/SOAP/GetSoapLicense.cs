/*
 * Defines request containers for activation, deletion, download and lookup calls. Each class is a
 * plain holder whose public properties read and write private fields or auto-implemented backing
 * fields, with no validation, defaults or behavior beyond storage. Instances share no state, and
 * nothing here requires a call order. A consumer sees null for unset strings, 0 for unset Int32
 * values and false for unset Boolean values. Many classes have the same single string property and
 * differ only by name, several declare no members at all, and one holds a QlmOrganizationInfo from
 * QlmLicenseLib.
 */
using System;
using System.Xml.Serialization;
using QlmLicenseLib;

namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Declares no members. Like every empty request class in this file, an instance supplies no
    /// data and is told apart only by its type.
    /// </summary>
    public class ActivateKeyRequest
    {
    }
    public class ActivateKeyByAuthorizationCodeHttpRequest
    {
    }
    /// <summary>
    /// Holds one string despite the plural property name. Nothing here splits it into separate
    /// keys, so that is left to whatever reads it.
    /// </summary>
    public class ActivatePortalCALsRequest
    {
        private System.String _ePortalLicenseKeys;
        public System.String ePortalLicenseKeys
        {
            get { return this._ePortalLicenseKeys; }
            set { this._ePortalLicenseKeys = value; }
        }
    }
    public class ActivatePortalLicenseKeyRequest
    {
        private System.String _ePortalLicenseKey;
        public System.String ePortalLicenseKey
        {
            get { return this._ePortalLicenseKey; }
            set { this._ePortalLicenseKey = value; }
        }
    }
    /// <summary>
    /// Identifies one record by a string id. DeleteIllegalComputerRequest has the same shape but
    /// spells its property eId, so mapping code must match each spelling exactly.
    /// </summary>
    public class DeleteActivationAttemptRequest
    {
        private System.String _eID;
        public System.String eID
        {
            get { return this._eID; }
            set { this._eID = value; }
        }
    }
    /// <summary>
    /// This class, DeleteAuditTrailRequest and DeleteEventsRequest each carry only a filter string,
    /// stored untouched. A null or empty filter is passed on as is, and the consumer decides what
    /// it selects.
    /// </summary>
    public class DeleteActivationAttemptsRequest
    {
        private System.String _eFilter;
        public System.String eFilter
        {
            get { return this._eFilter; }
            set { this._eFilter = value; }
        }
    }
    public class DeleteAuditTrailRequest
    {
        private System.String _eFilter;
        public System.String eFilter
        {
            get { return this._eFilter; }
            set { this._eFilter = value; }
        }
    }
    public class DeleteEventsRequest
    {
        private System.String _eFilter;
        public System.String eFilter
        {
            get { return this._eFilter; }
            set { this._eFilter = value; }
        }
    }
    public class DeleteIllegalComputerRequest
    {
        private System.String _eId;
        public System.String eId
        {
            get { return this._eId; }
            set { this._eId = value; }
        }
    }
    /// <summary>
    /// Names a field and a value to match, plus a table choice. The field name is a free string
    /// that is not checked against any list, so whatever the caller sets is handed on unchanged.
    /// </summary>
    public class DeleteLicenseRequest
    {
        private System.String _fieldName;
        private System.String _eFieldValue;
        /// <summary>
        /// Defaults to false when omitted, so a caller that forgets to set it gets the false case
        /// rather than an error.
        /// </summary>
        private System.Boolean _historyTable;
        public System.String fieldName
        {
            get { return this._fieldName; }
            set { this._fieldName = value; }
        }
        public System.String eFieldValue
        {
            get { return this._eFieldValue; }
            set { this._eFieldValue = value; }
        }
        public System.Boolean historyTable
        {
            get { return this._historyTable; }
            set { this._historyTable = value; }
        }
    }
    /// <summary>
    /// Pairs a key with a computer ID, both null by default and stored without checks.
    /// </summary>
    public class DeleteLicenseFromHistoryTableRequest
    {
        private System.String _eActivationKey;
        private System.String _computerID;
        public System.String eActivationKey
        {
            get { return this._eActivationKey; }
            set { this._eActivationKey = value; }
        }
        public System.String computerID
        {
            get { return this._computerID; }
            set { this._computerID = value; }
        }
    }
    /// <summary>
    /// Adds an Int32 licenseID to the same two strings. An unset licenseID reads 0, which cannot be
    /// told apart from an explicit 0.
    /// </summary>
    public class DeleteLicenseFromHistoryTableExRequest
    {
        private System.String _eActivationKey;
        private System.String _computerID;
        private System.Int32 _licenseID;
        public System.String eActivationKey
        {
            get { return this._eActivationKey; }
            set { this._eActivationKey = value; }
        }
        public System.String computerID
        {
            get { return this._computerID; }
            set { this._computerID = value; }
        }
        public System.Int32 licenseID
        {
            get { return this._licenseID; }
            set { this._licenseID = value; }
        }
    }
    /// <summary>
    /// Carries both a template name and a numeric templateID. If only the name is set, templateID
    /// reads 0, and this class does not say which of the two a consumer should prefer.
    /// </summary>
    public class DeleteLicenseSettingsTemplateRequest
    {
        private System.String _eTemplateName;
        private System.Int32 _templateID;
        public System.String eTemplateName
        {
            get { return this._eTemplateName; }
            set { this._eTemplateName = value; }
        }
        public System.Int32 templateID
        {
            get { return this._templateID; }
            set { this._templateID = value; }
        }
    }
    /// <summary>
    /// Adds computerId to the DeleteLicenseRequest field set, spelled with a lowercase d, unlike
    /// computerID in the history-table requests above. DeleteSingleActivationKeyLicenseRequest has
    /// exactly these four properties as well.
    /// </summary>
    public class DeleteMultipleActivationsKeyLicenseRequest
    {
        private System.String _fieldName;
        private System.String _eFieldValue;
        private System.String _computerId;
        private System.Boolean _historyTable;
        public System.String fieldName
        {
            get { return this._fieldName; }
            set { this._fieldName = value; }
        }
        public System.String eFieldValue
        {
            get { return this._eFieldValue; }
            set { this._eFieldValue = value; }
        }
        public System.String computerId
        {
            get { return this._computerId; }
            set { this._computerId = value; }
        }
        public System.Boolean historyTable
        {
            get { return this._historyTable; }
            set { this._historyTable = value; }
        }
    }
    /// <summary>
    /// Matches DeleteMultipleActivationsKeyLicenseRequest plus a computerKey string. The two are
    /// separate classes with no inheritance, so an instance of one cannot stand in for the other.
    /// </summary>
    public class DeleteMultipleActivationsKeyLicenseExRequest
    {
        private System.String _fieldName;
        private System.String _eFieldValue;
        private System.String _computerId;
        private System.String _computerKey;
        private System.Boolean _historyTable;
        public System.String fieldName
        {
            get { return this._fieldName; }
            set { this._fieldName = value; }
        }
        public System.String eFieldValue
        {
            get { return this._eFieldValue; }
            set { this._eFieldValue = value; }
        }
        public System.String computerId
        {
            get { return this._computerId; }
            set { this._computerId = value; }
        }
        public System.String computerKey
        {
            get { return this._computerKey; }
            set { this._computerKey = value; }
        }
        public System.Boolean historyTable
        {
            get { return this._historyTable; }
            set { this._historyTable = value; }
        }
    }
    public class DeleteOrganizationRequest
    {
        /// <summary>
        /// An auto-implemented property that is null until assigned. This class neither creates the
        /// object nor inspects its members.
        /// </summary>
        public QlmOrganizationInfo organizationInfo { get; set; }
    }
    public class DeleteSingleActivationKeyLicenseRequest
    {
        private System.String _fieldName;
        private System.String _eFieldValue;
        private System.String _computerId;
        private System.Boolean _historyTable;
        public System.String fieldName
        {
            get { return this._fieldName; }
            set { this._fieldName = value; }
        }
        public System.String eFieldValue
        {
            get { return this._eFieldValue; }
            set { this._eFieldValue = value; }
        }
        public System.String computerId
        {
            get { return this._computerId; }
            set { this._computerId = value; }
        }
        public System.Boolean historyTable
        {
            get { return this._historyTable; }
            set { this._historyTable = value; }
        }
    }
    public class DeleteUserRequest
    {
        private System.String _eCustomerEmail;
        public System.String eCustomerEmail
        {
            get { return this._eCustomerEmail; }
            set { this._eCustomerEmail = value; }
        }
    }
    public class DeleteUserAccountRequest
    {
        private System.String _eUserAccount;
        public System.String eUserAccount
        {
            get { return this._eUserAccount; }
            set { this._eUserAccount = value; }
        }
    }
    /// <summary>
    /// Adds a deleteUserAccount flag to the email field of DeleteUserRequest. If left unset, the
    /// flag is false.
    /// </summary>
    public class DeleteUserExRequest
    {
        private System.String _eCustomerEmail;
        private System.Boolean _deleteUserAccount;
        public System.String eCustomerEmail
        {
            get { return this._eCustomerEmail; }
            set { this._eCustomerEmail = value; }
        }
        public System.Boolean deleteUserAccount
        {
            get { return this._deleteUserAccount; }
            set { this._deleteUserAccount = value; }
        }
    }
    public class DisableMaintenancePlanNotificationHttpRequest
    {
    }
    /// <summary>
    /// This class and the other download requests with an eRequest property share one shape. Each
    /// stores a single string without checks, and only the class type tells them apart.
    /// </summary>
    public class DownloadAffiliatesRequest
    {
        private System.String _eRequest;
        public System.String eRequest
        {
            get { return this._eRequest; }
            set { this._eRequest = value; }
        }
    }
    public class DownloadComputerPropertiesRequest
    {
        private System.String _eActivationKey;
        public System.String eActivationKey
        {
            get { return this._eActivationKey; }
            set { this._eActivationKey = value; }
        }
    }
    public class DownloadECommerceProvidersRequest
    {
        private System.String _eRequest;
        public System.String eRequest
        {
            get { return this._eRequest; }
            set { this._eRequest = value; }
        }
    }
    /// <summary>
    /// Takes an eVersion string rather than eRequest. The value is kept as given, so a null or
    /// malformed version is passed on unchecked.
    /// </summary>
    public class DownloadEmailTemplatesRequest
    {
        private System.String _eVersion;
        public System.String eVersion
        {
            get { return this._eVersion; }
            set { this._eVersion = value; }
        }
    }
    public class DownloadOrganizationsRequest
    {
        private System.String _eRequest;
        public System.String eRequest
        {
            get { return this._eRequest; }
            set { this._eRequest = value; }
        }
    }
    public class DownloadProductsRequest
    {
        private System.String _eRequest;
        public System.String eRequest
        {
            get { return this._eRequest; }
            set { this._eRequest = value; }
        }
    }
    public class DownloadQueriesRequest
    {
        private System.String _eRequest;
        public System.String eRequest
        {
            get { return this._eRequest; }
            set { this._eRequest = value; }
        }
    }
    public class DownloadQueriesExRequest
    {
        private System.String _eRequest;
        public System.String eRequest
        {
            get { return this._eRequest; }
            set { this._eRequest = value; }
        }
    }
    /// <summary>
    /// Takes a filter under eFilter, the same property name the delete requests use, rather than
    /// eRequest.
    /// </summary>
    public class DownloadServerPropertiesRequest
    {
        private System.String _eFilter;
        public System.String eFilter
        {
            get { return this._eFilter; }
            set { this._eFilter = value; }
        }
    }
    /// <summary>
    /// Has no members, so unlike the other download requests it accepts no input string at all.
    /// </summary>
    public class DownloadUserAccountsRequest
    {
    }
    public class DownloadVendorsRequest
    {
        private System.String _eRequest;
        public System.String eRequest
        {
            get { return this._eRequest; }
            set { this._eRequest = value; }
        }
    }
    public class GetActivatedSystemsRequest
    {
        private System.String _eActivationKey;
        public System.String eActivationKey
        {
            get { return this._eActivationKey; }
            set { this._eActivationKey = value; }
        }
    }
    public class GetActivationAttemptsSchemaRequest
    {
    }
    public class GetActivationKeyRequest
    {
    }
    public class GetActivationKeyFromLegacyKeyRequest
    {
        private System.String _eLegacyKey;
        public System.String eLegacyKey
        {
            get { return this._eLegacyKey; }
            set { this._eLegacyKey = value; }
        }
    }
    public class GetActivationKeyFromOrderRequest
    {
        private System.String _eOrder;
        public System.String eOrder
        {
            get { return this._eOrder; }
            set { this._eOrder = value; }
        }
    }
    public class GetActivationKeyFromUserDataRequest
    {
        private System.String _eUserData;
        public System.String eUserData
        {
            get { return this._eUserData; }
            set { this._eUserData = value; }
        }
    }
    public class GetActivationKeyWithExpiryDateRequest
    {
    }
    public class GetActivationLogRequest
    {
        private System.String _eActivationKey;
        public System.String eActivationKey
        {
            get { return this._eActivationKey; }
            set { this._eActivationKey = value; }
        }
    }
    public class GetActivationLogHttpRequest
    {
    }
    /// <summary>
    /// Uses auto-implemented properties instead of explicit backing fields. The behavior is the
    /// same: both strings stay null until set. GetAnalyticsInfoRequest below has the identical
    /// pair.
    /// </summary>
    public class GetActivationLogLicenseInfoRequest
    {
        public System.String eActivationKey { get; set; }
        public System.String computerID { get; set; }
    }
    public class GetActivationLogSchemaRequest
    {
    }
    public class GetAnalyticsInfoRequest
    {
        public System.String eActivationKey { get; set; }
        public System.String computerID { get; set; }
    }
    public class GetAnalyticsInstallsHttpRequest
    {
    }
    public class GetAnalyticsInstallsSchemaRequest
    {
    }
    public class GetAuditTrailSchemaRequest
    {
    }
    public class GetBannedEmailProvidersRequest
    {
    }
    /// <summary>
    /// Names a table and a filter, both plain strings stored without checks. An unset filter stays
    /// null.
    /// </summary>
    public class GetCompressedDataSetRequest
    {
        private System.String _eTable;
        private System.String _filter;
        public System.String eTable
        {
            get { return this._eTable; }
            set { this._eTable = value; }
        }
        public System.String filter
        {
            get { return this._filter; }
            set { this._filter = value; }
        }
    }
    /// <summary>
    /// Adds maxRecords to the two strings of GetCompressedDataSetRequest, again as a separate class
    /// with no inheritance.
    /// </summary>
    public class GetCompressedDataSetExRequest
    {
        private System.String _eTable;
        private System.String _filter;
        /// <summary>
        /// Defaults to 0 when not assigned, and the setter also accepts negative values. What 0 or
        /// a negative count means is left to the consumer.
        /// </summary>
        private System.Int32 _maxRecords;
        public System.String eTable
        {
            get { return this._eTable; }
            set { this._eTable = value; }
        }
        public System.String filter
        {
            get { return this._filter; }
            set { this._filter = value; }
        }
        public System.Int32 maxRecords
        {
            get { return this._maxRecords; }
            set { this._maxRecords = value; }
        }
    }
}
