// Written for the build (no file of the code base holds these): the constant, message-name and small helper holders
// that the licence service's pieces (QlmLicenseServer/*, QlmRestService/*) name and that stand nowhere, written from
// their callers. The constants are the names the callers give them (event sources and categories, request fields,
// server property names, XML result names); the enums give event numbers in the order of their names.
#pragma warning disable CS1591
using System;
using System.Linq;
using Microsoft.AspNetCore.Http;

internal static class ServiceDb
{
    /// <summary>Points a closed adapter connection at the server's database.</summary>
    public static void SetConnectionString(System.Data.IDbConnection connection, string connectionString)
    {
        if (connection != null && connection.State == System.Data.ConnectionState.Closed)
            connection.ConnectionString = connectionString;
    }
}

internal static class ActivityLogEntryType
{
    public const string SendNotificationEmail = "SendNotificationEmail";
}
internal static class ApplicationHelper
{
    public static string GetOleDbConnectionString(string connectionString) => connectionString;
}
internal static class CFG
{
    public static class BusinessRules
    {
        public const string And = "And";
    }
    public static class PostFormat
    {
        public const string Provider = "Provider";
        public const string User = "User";
    }
    public static class SQL
    {
        public const string SQL_TABLE_ANALYTICSINSTALLS = "SQL_TABLE_ANALYTICSINSTALLS";
    }
    public static class Server
    {
        public const string AllowAnalyticsApi = "AllowAnalyticsApi";
        public const string AllowRetrieveActivationKeyApi = "AllowRetrieveActivationKeyApi";
        public const string DateFormat = "DateFormat";
        public const string IpAddressesAllowedToGetActivationKey = "IpAddressesAllowedToGetActivationKey";
        public const string IpAddressesAllowedToGetActivationKeyExceptions = "IpAddressesAllowedToGetActivationKeyExceptions";
    }
    public static class UrlParam
    {
        public const string Filter = "Filter";
        public const string Format = "Format";
        public const string GUID = "GUID";
        public const string JSON = "JSON";
        public const string LicenseID = "LicenseID";
        public const string Offset = "Offset";
        public const string Table = "Table";
        public const string XML = "XML";
    }
}
internal static class Category
{
    public const string Dataset = "Dataset";
    public const string Register = "Register";
}
internal static class ComServerMethod
{
    public const string AuthorizeRequest = "AuthorizeRequest";
}
internal static class Common
{
    public static int GetStrLen(string s) => s == null ? 0 : s.Length;
}
internal static class CommonFunctions
{
    public static void DisposeConnection(System.Data.IDbConnection connection) { if (connection != null) { connection.Close(); connection.Dispose(); } }
    public static string RemoveNonAlphaNumericCharacters(string s) => s == null ? null : new string(s.Where(char.IsLetterOrDigit).ToArray());
    public static void SetCommandText(System.Data.IDbCommand command, string text) => command.CommandText = text;
    public static string StringReplace(string s, string oldValue, string newValue) => string.IsNullOrEmpty(s) || string.IsNullOrEmpty(oldValue) ? s : s.Replace(oldValue, newValue);
}
internal static class ConnectionCloser
{
    public static void CloseConnection(System.Data.IDbConnection connection) { if (connection != null && connection.State != System.Data.ConnectionState.Closed) connection.Close(); }
}
internal static class ConnectionStringSetter
{
    public static void SetConnectionString(System.Data.IDbConnection connection, string connectionString) => ServiceDb.SetConnectionString(connection, connectionString);
}
internal static class DataUtils
{
    public static string ExceptionString(Exception ex) => ex?.ToString() ?? string.Empty;
}
internal static class DateFormatHelper
{
    /// <summary>Today's date (the activation date the release-and-revoke route records).</summary>
    public static DateTime Date => DateTime.Now.Date;
}
// The dates of the ValidateLicenseKey reply: the first format the library's LicenseInfo.ParseDate reads.
internal static class DateFormats
{
    public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
}
internal static class DbUtils
{
    public static void DisposeDbConnection(System.Data.IDbConnection connection) { if (connection != null) { connection.Close(); connection.Dispose(); } }
    public static void SetDbConnection(System.Data.IDbConnection connection, string connectionString) => ServiceDb.SetConnectionString(connection, connectionString);
}
internal static class Ds
{
    public static void AddMissingColumns(System.Data.DataTable table) { }
}
internal enum EActivationState
{
    EActivationStateError,
}
internal static class EFixedEventSource
{
    public const string QlmLicMgrRestService = "QlmLicMgrRestService";
    public const string QlmLicenseService = "QlmLicenseService";
    public const string QlmLicenseServiceRestPublicExtensions = "QlmLicenseServiceRestPublicExtensions";
}
internal static class EFixedRecords
{
    public const string QlmLicenseService = "QlmLicenseService";
}
internal static class EServerPropertyCodes
{
    public const string DiagRestServicesLogLevel = "DiagRestServicesLogLevel";
    public const string EnableUploadAffiliates = "EnableUploadAffiliates";
    public const string EnableUploadECommerceProviders = "EnableUploadECommerceProviders";
    public const string EnableUploadOrganizations = "EnableUploadOrganizations";
    public const string EnableUploadVendors = "EnableUploadVendors";
}
internal static class EventLogItems
{
    public const int GetProductInfo = 3047;
}
internal static class Ex
{
    public static string GetExceptionText(Exception ex) => ex?.Message ?? string.Empty;
}
internal static class ExtensionLib
{
    public static class ExtensionConstants
    {
        public const string LibNameWebLicensing = "LibNameWebLicensing";
    }
}
internal static class GetNumberOfPortalCALsQuery
{
    public const string Name = "GetNumberOfPortalCALsQuery";
}
internal static class GetServerInfoEx5Query
{
    public const string Name = "GetServerInfoEx5Query";
}
internal static class GetServerInfoExQuery
{
    public const string Name = "GetServerInfoExQuery";
}
internal static class HttpRequestHelper
{
    public static HttpRequest GetHttpRequest(HttpContext context) => context?.Request;
}
internal static class IS
{
    public static bool IsNotNullOrEmpty(string s) => !string.IsNullOrEmpty(s);
}
internal static class IStrings
{
    public static string Replace(string s, string oldValue, string newValue) => string.IsNullOrEmpty(s) || string.IsNullOrEmpty(oldValue) ? s : s.Replace(oldValue, newValue);
    public static string Strip(string s) => s?.Trim();
}
internal static class ArgsFormatter
{
    public static string FormatWithArgs(string format, params object[] args) => string.Format(format ?? string.Empty, args);
}
internal static class XmlDocumentCreator
{
    public static System.Xml.XmlDocument CreateDocument() => new System.Xml.XmlDocument();
}
internal static class XmlResolverSetter
{
    public static void SetResolver(System.Xml.XmlDocument document, System.Xml.XmlResolver resolver) => document.XmlResolver = resolver;
}
internal static class XmlTextLoader
{
    public static void LoadXml(System.Xml.XmlDocument document, string xml) => document.LoadXml(xml);
}
internal static class SingleNodeSelector
{
    public static System.Xml.XmlNode SelectSingleNode(System.Xml.XmlDocument document, string xpath) => document.SelectSingleNode(xpath);
}
internal static class InnerXmlGetter
{
    public static string GetInnerXml(System.Xml.XmlDocument document) => document.InnerXml;
}
internal static class IsAssetData
{
    public static class DataSets
    {
        public static class Ds
        {
            public static class ActivationAttempts
            {
                public const string TableName = "ActivationAttempts";
            }
            public static class ActivationLog
            {
                public const string TableName = "ActivationLog";
            }
            public static class AffiliateKeys
            {
                public const string TableName = "AffiliateKeys";
            }
            public static class Affiliates
            {
                public const string TableName = "Affiliates";
            }
            public static class AnalyticsInstalls
            {
                public const string TableName = "AnalyticsInstalls";
            }
            public static class AnalyticsInstallsHistory
            {
                public const string TableName = "AnalyticsInstallsHistory";
            }
            public static class AuditTrail
            {
                public const string TableName = "AuditTrail";
            }
            public static class CommerceProviders
            {
                public const string TableName = "CommerceProviders";
            }
            public static class ComputerProperties
            {
                public const string TableName = "ComputerProperties";
            }
            public static class CustomerOrganizations
            {
                public const string TableName = "CustomerOrganizations";
            }
            public static class Customers
            {
                public const string TableName = "Customers";
            }
            public static class DbInfo
            {
                public const string TableName = "DbInfo";
            }
            public static class EmailTemplates
            {
                public const string TableName = "EmailTemplates";
            }
            public static class IllegalComputers
            {
                public const string TableName = "IllegalComputers";
            }
            public static class LicenseKeys
            {
                public const string TableName = "LicenseKeys";
            }
            public static class LicenseKeysHistory
            {
                // The table the branch of UpdateDataSetEx fills, under the name the backup job restores it (part 015 BackupJob).
                public const string ComputerStatusTableName = "LicenseKeysHistory";
            }
            public static class LicenseSettingsTemplates
            {
                public const string TableName = "LicenseSettingsTemplates";
            }
            public static class OrderStatus
            {
                public const string TableName = "OrderStatus";
            }
            public static class Products
            {
                public const string TableName = "Products";
            }
            public static class Queries
            {
                public const string TableName = "Queries";
            }
            public static class ServerProperties
            {
                public const string TableName = "ServerProperties";
            }
            public static class WebHooksLog
            {
                public const string TableName = "WebHooksLog";
            }
            public static class WebHooksQueue
            {
                public const string TableName = "WebHooksQueue";
            }
        }
    }
}
internal static class IsBase
{
    public static class IsObj
    {
        // A format naming its arguments ("delete from ActivationAttempts where {0}") is filled in; a text without
        // placeholders (the resource keys) gets its arguments after it.
        public static string FormatString(string format, params object[] args) => args == null || args.Length == 0 ? format :
            format.Contains("{0") ? string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args) : format + ": " + string.Join(", ", args);
    }
}
internal static class IsConvert
{
    public static int ToInt32(object value) => value == null || value is DBNull ? 0 : Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
    public static string ToString(object value) => value == null || value is DBNull ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
}
internal static class IsSql
{
    public static class IsSqlDatabase
    {
        public static void UpdateConnection(System.Data.IDbConnection connection, string connectionString) => ServiceDb.SetConnectionString(connection, connectionString);
    }
}
internal static class KeyEvents
{
    public const int ActivationProblemAffiliateError = 2100;
    public const int ActivationProblemAffiliateErrorEx = 2101;
    public const int ActivationProblemNoLicenses = 2102;
    public const int ActivationProblemUpdateAffiliateError = 2103;
    public const int CancelAndReplaceAffiliate = 2104;
    public const int ErrorReadingApplicationSettings = 2105;
    public const int QlmXecLicenseServer = 2106;
    public const int UpdatingAffiliateInternal = 2107;
}
internal static class LOG
{
    public static string FormatException(Exception ex) => ex?.Message ?? string.Empty;
}
internal static class LanguageTokens
{
    public const string LicenseValidate = "LicenseValidate";
    public const string RegisteredComputer = "RegisteredComputer";
}
internal static class Lib
{
    public const string EVENT_LOG_UPDATE_LICENSE_KEY_SUB_COMPUTER_LOCKED_SERVER = "EVENT_LOG_UPDATE_LICENSE_KEY_SUB_COMPUTER_LOCKED_SERVER";
    public const string EVENT_LOG_UPDATE_LICENSE_KEY_SUB_COMPUTER_LOCKED_SERVER_CLOSE_USER_SESSION = "EVENT_LOG_UPDATE_LICENSE_KEY_SUB_COMPUTER_LOCKED_SERVER_CLOSE_USER_SESSION";
    public const string LICENSING_EVENT_TYPE = "LICENSING_EVENT_TYPE";
    public const string RECEIPT_EVENT_TYPE = "RECEIPT_EVENT_TYPE";
    public const string SERVER_EXTENSIONS_EVENT_TYPE = "SERVER_EXTENSIONS_EVENT_TYPE";
    public const string SERVER_SERVICER_SOURCE_EXT = "SERVER_SERVICER_SOURCE_EXT";
    public const string SERVER_SERVICE_SOURCE = "SERVER_SERVICE_SOURCE";
    public const string SERVER_SERVICE_SOURCE_EXT_REC = "SERVER_SERVICE_SOURCE_EXT_REC";
    public static string GetExceptionString(Exception ex) => ex?.ToString() ?? string.Empty;
}
internal enum LicenseKeysOrderStatus
{
    Cloud_License_Released,
}
internal static class Market
{
    public enum EPortalError
    {
        EExceptionError,
        ENoPermission,
        EUnlockUserAccountFailed,
        EUserAccountDeleteFailed,
        EUserAccountUpdateFailed,
        EUserAccountWarning,
    }
}
internal static class MessageFormatter2
{
    public static string Format(string format, object[] args) => args == null ? format : string.Format(format, args);
}
internal static class OptimizelyDbHelper
{
    public const string PortalFileName = "PortalFileName";
}
internal static class Qlm4EventLog
{
    public const string ComponentQlmLicenseServer = "ComponentQlmLicenseServer";
    public const string ComponentQlmWebService = "ComponentQlmWebService";
}
internal enum QlmAuditTrailType
{
    AuditStandard,
}
internal static class QlmConst
{
    public const string ProductVersion = "ProductVersion";
}
internal static class QlmConstants
{
    public const string OfflineCheckInUseUtcDateProperty = "OfflineCheckInUseUtcDateProperty";
    public const string OfflineCheckInUseUtcDatePropertyDefaultValue = "OfflineCheckInUseUtcDatePropertyDefaultValue";
    public const string PROP_RELEASE_OWNERSHIP = "PROP_RELEASE_OWNERSHIP";
    public const string PROP_RELEASE_OWNERSHIP_FOR_RELEASED_KEYS = "PROP_RELEASE_OWNERSHIP_FOR_RELEASED_KEYS";
    public const string QLMMessage_AnalyticsDisabled = "QLMMessage_AnalyticsDisabled";
    public const string USER_DATE_FORMAT = "USER_DATE_FORMAT";
    public static System.Text.Encoding GetSpecialEncoding(bool emitBom) => new System.Text.UTF8Encoding(emitBom);
}
internal static class QlmConvert
{
    public static string ToString(object value) => value == null || value is DBNull ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
}
internal static class QlmDBConnection
{
    public static void SetQlmAdapterConnectionString(System.Data.IDbConnection connection, string connectionString) => ServiceDb.SetConnectionString(connection, connectionString);
}
internal static class QlmDataUtils
{
    public static void CloseConnection(System.Data.IDbConnection connection) { if (connection != null && connection.State != System.Data.ConnectionState.Closed) connection.Close(); }
}
internal static class QlmDatabaseUtilities
{
    public static void SetConnectionString(System.Data.IDbConnection connection, string connectionString) => ServiceDb.SetConnectionString(connection, connectionString);
}
internal static class QlmEventSource
{
    public const string QlmLicenseServer = "QlmLicenseServer";
}
internal enum QlmEvents
{
    AnaRemoveInstallError,
    AnaUpdateInstallError,
    AnaUpdateInstallHistoryError,
    AnaUpdateInstallHistorySuccessInformation,
    AnaUpdateInstallItemInformation,
    AnaUpdateInstallItemInformationError,
    AnaUpdateInstallNotFoundInformation,
    AnaUpdateInstallSuccessInformation,
    AnaUpdateLastAccessedDateError,
    AnaUpdateLastAccessedDateRequestReceived,
    AnaUpdateLastAccessedDateVerboseInformation,
    AnaUpdateLastAccessedError,
    AnaVerboseInfo,
}
internal static class QlmExceptionHelper
{
    public static string FlattenException(Exception ex) { var sb = new System.Text.StringBuilder(); for (var e = ex; e != null; e = e.InnerException) { if (sb.Length > 0) sb.Append(" -> "); sb.Append(e.Message); } return sb.ToString(); }
}
internal static class QlmHelperFunctions
{
    public static class QlmHelper
    {
        public static DateTime GetUtcNow() => DateTime.UtcNow;
    }
}
internal static class QlmHttpHeaders
{
    public const string ActorIdFormsAndParams = "ActorIdFormsAndParams";
    public const string ActorIdHeader = "ActorIdHeader";
    public const string AuthHashFormsAndParams = "AuthHashFormsAndParams";
    public const string AuthHashHeader = "AuthHashHeader";
    public const string HostHeader = "HostHeader";
    public const string OriginalUrlHeader = "OriginalUrlHeader";
    public const string TimeGracePeriod = "TimeGracePeriod";
    public const string TimeStampFormsAndParams = "TimeStampFormsAndParams";
    public const string TimeStampHeader = "TimeStampHeader";
}
internal enum QlmHttpStatusCode
{
    BadRequest,
    Unauthorized,
}
internal static class QlmLicenseServerErrors
{
    public const int GetServerDataErr = 3100;
    public const int UpdateOrganizationErr = 3101;
}
internal static class QlmLicenseServerHostID
{
    public const string WEB_CREATE_CONNECTION = "WEB_CREATE_CONNECTION";
    public const string WEB_CREATE_SERVER_KEY = "WEB_CREATE_SERVER_KEY";
    public const string WEB_GET_ACTIVATION_LOG = "WEB_GET_ACTIVATION_LOG";
    public const string WEB_GET_DATASET_FROM_FEATURES = "WEB_GET_DATASET_FROM_FEATURES";
    public const string WEB_GET_SERVER_INFO = "WEB_GET_SERVER_INFO";
}
internal static class QlmLicenseServerTask
{
    public const string GetDataSetFromProductSP = "GetDataSetFromProductSP";
    public const string WebCreateConnection = "WebCreateConnection";
}
internal enum QlmLicenseServiceEvents
{
    DownloadOrganizations,
    GetUserGroup,
    UpdateCustomerOrganization,
    UpdateCustomersOrganization,
    UpdateOrganization,
}
internal static class QlmLicenseSettings
{
    public const string QLM_SERVERPROP_NAME_RELEASELICENSEUSEADMINENCRYPTIONKEY = "QLM_SERVERPROP_NAME_RELEASELICENSEUSEADMINENCRYPTIONKEY";
}
internal static class QlmLogCategories
{
    public const string General_Summary_Log = "General_Summary_Log";
    public const string QlmRestApi = "QlmRestApi";
}
internal enum QlmLogCategory
{
    Activation_Event_2005_ExceedsNumberOfTrialLicensesPerClient_Exception,
    Activation_Event_2035_DEBUG_ExceedsNumberOfTrialLicensesPerClient,
    AdminMisc_Event_2030_SystemDebug,
}
internal static class QlmLogEventID
{
    public enum IdEventID
    {
        GeneralErrorEvent,
        SetServerPropertiesDebug,
        SetServerPropertiesError,
        SetServerPropertiesFail,
        SetServerPropertiesInfo1,
        SetServerPropertiesItemError,
        SetServerPropertiesStart,
        SetServerPropertiesUpdateFail,
        SetServerPropertiesXmlError,
        SetServerPropertyError,
        SetServerPropertyStart,
        SetServerPropertyUpdateValue,
        UploadComputerPropertiesDebug1,
        UploadComputerPropertiesDebug2,
        UploadComputerPropertiesError,
        UploadComputerPropertiesFail,
    }
}
internal static class QlmMessages
{
    public enum qlmMessage
    {
        reseller_login,
    }
}
internal static class QlmMetaData
{
    // The DbInfo row's columns, as the first commit's model QlmDbContext.Models.DbInfo names them.
    public static class MetaDataTable
    {
        public const string DBVersion = "DbVersion";
        public const string DateLastAffiliatesUpdate = "LastAffiliatesUpdate";
        public const string DateLastCustomersUpdate = "LastCustomersUpdate";
        public const string DateLastEmailTemplatesUpdate = "LastEmailTemplatesUpdate";
        public const string DateLastOrganizationsUpdate = "LastOrganizationsUpdate";
        public const string DateLastProductUpdate = "LastProductUpdate";
        public const string LicenseKey = "LicenseKey";
        public const string PortalLicenseKey = "PortalLicenseKey";
        public const string PortalLicenseKeys = "PortalLicenseKeys";
        public const string ProductVersion = "ProductVersion";
    }
    public static class ServerProperty
    {
        public const string SqlSyntax = "SqlSyntax";
    }
}
internal static class QlmMiscUtils
{
    public static string GetExceptionMessage(Exception ex) => ex?.Message ?? string.Empty;
}
internal static class QlmNumericConvert
{
    public static int ToInt(object value) => value == null || value is DBNull ? 0 : Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
}
internal enum QlmOpErrors
{
    ElEntry5,
    ElEx5,
    ElExit5,
    ElGetQueryNoRows5,
    EmAfterSend,
    EmAppendLicenses,
    EmAuthenticate,
    EmBeforeSend,
    EmValidateRequest,
    GlAuthenticate4,
    GlAuthenticationFailed,
    GlEntry4,
    GlEx4,
    GlExit4,
    GlMissingPassword,
    GlSignRequestNotConfig4,
    LkFailedException,
    LkFailedInternal4,
    LkFailedParameter,
    LkFailedProvider,
    LkFailedValidation,
}
internal static class QlmOpType
{
    public const string GetLicenses4 = "GetLicenses4";
    public const string GetRecentOrders5 = "GetRecentOrders5";
    public const string ValidateRequestSignature4 = "ValidateRequestSignature4";
}
internal static class QlmPublicConstantsWeb
{
    public const string COL_FEATURES = "COL_FEATURES";
    public const string COL_FeaturesJson = "COL_FeaturesJson";
    public const string COL_ProductID = "COL_ProductID";
}
internal static class QlmRegEx
{
    public static string ReplaceAll(string s, string oldValue, string newValue) => s?.Replace(oldValue, newValue);
}
internal static class QlmRequestTags
{
    public const string Commerce = "Commerce";
    public const string Days = "Days";
    public const string MaximumRecords = "MaximumRecords";
    public const string OrderConvertedToUtcTimeFilter = "OrderConvertedToUtcTimeFilter";
    public const string OrderSelectFieldName = "OrderSelectFieldName";
    public const string RecentOrders = "RecentOrders";
    public const string Version = "Version";
}
internal static class QlmRequestTypes
{
    public const string GetLicenses = "GetLicenses";
}
internal enum QlmResponseTypes
{
    Error,
}
internal static class QlmSQL
{
    public static class QlmFilter
    {
        public const string Guid = "Guid";
        public const string Id = "Id";
    }
    public static class Tables
    {
        public const string LicensesView = "LicensesView";
    }
}
internal static class QlmServerProperties
{
    public const string DefaultSignedRequestGracePeriod = "DefaultSignedRequestGracePeriod";
    public const string DefaultSignedRequestMaximumAge = "DefaultSignedRequestMaximumAge";
    public const string GetLicensesHttpDateFormat = "GetLicensesHttpDateFormat";
    public const string SignedRequestGracePeriod = "SignedRequestGracePeriod";
}
internal static class QlmServiceConstants
{
    public const string AdminKeyFullAccess = "AdminKeyFullAccess";
    // The audit texts of SetServerProperties, as QlmServerPropertyMgr's own property audit words them.
    public const string AuditTrailServerPropertyChanged = "'{0}' changed from '{1}' to '{2}'";
    public const string AuditTrailServerPropertyChangedNoValues = "'{0}' changed";
    public const string AuditTrailSource = "AuditTrailSource";
    public const string ExtensionLibName = "ExtensionLibName";
    public const string WebsitesLibName = "WebsitesLibName";
}
internal static class QlmSettingsProvider
{
    public static class Current
    {
        public const string QlmEventSourceServerServiceLog = "QlmEventSourceServerServiceLog";
    }
}
internal static class QlmStatisticType
{
    public const string LicenseValidationPerformed = "LicenseValidationPerformed";
}
internal static class QlmStringHelper
{
    public static bool IsNotNullOrWhiteSpace(string s) => !string.IsNullOrWhiteSpace(s);
    public static bool IsNullOrWhiteSpace(string s) => string.IsNullOrWhiteSpace(s);
}
internal static class QlmStringTable
{
    public const string QlmSourceName = "QlmSourceName";
    // The root of the release reply: the element every client's ParseResults reads (and the SOAP service writes).
    public const string ReleaseLicenseInstancesIfNeeded = "ZenvoTor";
}
internal static class QlmStringUtils
{
    public static string GetExceptionMessage(Exception ex) => ex?.Message ?? string.Empty;
    public static string SafeFormat(string format, params object[] args) { try { return string.Format(format, args); } catch (FormatException) { return format; } }
}
internal static class QlmUtility
{
    public static string ExceptionMsg(Exception ex) => ex?.Message ?? string.Empty;
}
internal static class Qmn_Client
{
    // the field the clients name when they release by key (ReleaseKeyEx4: fieldName "ActivationKey")
    public const string RetrievalField_EKEY = "ActivationKey";
    public const string qmnAPI_ActivateLicenseKey1 = "qmnAPI_ActivateLicenseKey1";
}
internal static class R
{
    public const string EXTR_WrongVerificationCode = "EXTR_WrongVerificationCode";
    public const string SVC_10 = "SVC_10";
    public const string SVC_8 = "SVC_8";
    public const string TO9_URLParametersError = "TO9_URLParametersError";
}
internal static class RowAccessor
{
    public static System.Data.DataRow GetRow(System.Data.DataRowCollection rows, int index) => rows[index];
}
internal static class RowCounter
{
    public static int Count(System.Data.DataRowCollection rows) => rows?.Count ?? 0;
}
internal static class Sds
{
    public static void AppendDataRow(System.Data.DataTable table, System.Data.DataRow row) => table.ImportRow(row);
    public static void EnforceConstraints(System.Data.DataSet dataSet) => dataSet.EnforceConstraints = false;
}
internal static class SerializationHelper
{
    public static System.Xml.Linq.XElement XmlDeserializeToXelement(string xml) => System.Xml.Linq.XElement.Parse(xml);
}
internal static class ServerPropertyConstants
{
    public const string ServerPropName_CloseTrialsAfterMinDaysBetweenTrials = "ServerPropName_CloseTrialsAfterMinDaysBetweenTrials";
    public const string ServerPropName_MinDaysBetweenTrials = "ServerPropName_MinDaysBetweenTrials";
    public const string ServerPropName_MinDaysBetweenTrialsDateField = "ServerPropName_MinDaysBetweenTrialsDateField";
    public const string ServerPropSection_Registration = "ServerPropSection_Registration";
    public const string ServerPropValue_MinDaysBetweenTrialsDateField_ActivationDate = "ServerPropValue_MinDaysBetweenTrialsDateField_ActivationDate";
    public const string ServerPropValue_MinDaysBetweenTrialsDateField_Default = "ServerPropValue_MinDaysBetweenTrialsDateField_Default";
    public const string ServerPropValue_MinDaysBetweenTrialsDateField_OrderDate = "ServerPropValue_MinDaysBetweenTrialsDateField_OrderDate";
    public const string ServerPropValue_MinDaysBetweenTrialsDateField_SubExpDate = "ServerPropValue_MinDaysBetweenTrialsDateField_SubExpDate";
}
internal static class ServerPropertyDefaultValues
{
    public const string NativeSyntax = "NativeSyntax";
}
internal static class ServerPropertyNames
{
    public const string EnableAnalytics = "EnableAnalytics";
    public const string EncryptCommunication = "EncryptCommunication";
    public const string NativeSyntax = "NativeSyntax";
}
internal static class ServiceAPINetCore
{
    public const string GetUserGroupResourceName = "GetUserGroupResourceName";
}
internal static class SharedLib
{
    public const string s_Actions_Http = "s_Actions_Http";
    public const string s_Al_LicenseServer_WebService = "s_Al_LicenseServer_WebService";
}
internal static class SqlUtils
{
    public static void SetAdapterConnection(System.Data.IDbConnection connection, string connectionString) => ServiceDb.SetConnectionString(connection, connectionString);
}
internal static class StrUtils
{
    public static string StringMsgParams(string format, params object[] args) => string.Format(format ?? string.Empty, args);
}
internal static class StringConcatenator
{
    public static string Concat(params object[] parts) => string.Concat(parts);
}
internal static class StringHelper
{
    public const string OR = "OR";
    public const string Where = "Where";
    public static bool IsNullOrWhiteSpace(string s) => string.IsNullOrWhiteSpace(s);
}
internal static class StringReplacer
{
    public static string Replace(string s, string oldValue, string newValue) => s?.Replace(oldValue, newValue);
}
internal static class SvcResources
{
    public const string AccountsAPI = "AccountsAPI";
    public const string Activation = "Activation";
}
internal static class Sys
{
    public static string GetAllErrorMessages(Exception ex) => QlmExceptionHelper.FlattenException(ex);
}
internal static class SysUtils
{
    public static string GetExMessage(Exception ex) => ex?.Message ?? string.Empty;
    public static string GetExceptionMessage(Exception ex) => ex?.Message ?? string.Empty;
    public static bool StringsEqual(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
}
internal static class TableRowsAccessor2
{
    public static System.Data.DataRowCollection TableDataSetLookup(System.Data.DataTable table) => table.Rows;
}
internal static class Util
{
    public static string FormatExceptionMessage(Exception ex) => ex?.Message ?? string.Empty;
}
internal static class Utilities
{
    public static int ToInt(string s) => int.TryParse(s, out int v) ? v : 0;
}
internal static class Utils2
{
    public static string TrimIfNotNull(string s) => s?.Trim();
}
internal static class Utils3
{
    public static string GetErrorMessage(Exception ex) => ex?.Message ?? string.Empty;
}
internal static class Utils6
{
    public static bool ParseToBool(string s) => bool.TryParse(s, out bool b) && b;
    public static void SetConnection(System.Data.IDbConnection connection, string connectionString) => ServiceDb.SetConnectionString(connection, connectionString);
}
internal static class UtilsConvert
{
    public static string ConvertToString(object value) => value is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
}
internal static class cfg
{
    public const string s_allowDeactivationOnTargetMachine = "s_allowDeactivationOnTargetMachine";
    public const string s_allowMultipleProductVersionsOnSameSystem = "s_allowMultipleProductVersionsOnSameSystem";
    public const string s_maxActivationsOnVMOnly = "s_maxActivationsOnVMOnly";
    public const string s_maxActivationsPerSystem = "s_maxActivationsPerSystem";
}
internal static class rh
{
    public static class QLMResourceNames
    {
        public const string s_Res_LicenseKeyAlreadyActivated4 = "s_Res_LicenseKeyAlreadyActivated4";
        public const string s_Res_License_NoMoreActivationsAllowedOnSystem = "s_Res_License_NoMoreActivationsAllowedOnSystem";
        public const string s_Res_License_Revoked = "s_Res_License_Revoked";
        public const string s_Res_OnlineActivationFailed_LicensKeyAlreadyActivated = "s_Res_OnlineActivationFailed_LicensKeyAlreadyActivated";
    }
}
internal static class x_ResNames
{
    public const string x_ActivationDate = "x_ActivationDate";
    public const string x_ComputerKey = "x_ComputerKey";
    public const string x_DbComputerID = "x_DbComputerID";
    public const string x_DbComputerName = "x_DbComputerName";
}
namespace Brilanor
{
    /// <summary>Column names of the licence rows the PayPal IPN handler reads (QlmIpn.cs).</summary>
    public static class ColumnNames
    {
        public const string ActivationKey = "ActivationKey";
        public const string OrderDate = "OrderDate";
        public const string SubscriptionExpiryDate = "SubscriptionExpiryDate";
    }
    // The elements of the authorization-code reply; the code under the name the library's ParseResults reads it.
    public static class QlmResponseFragmentTags
    {
        public const string ACTIVATION_KEY = "ACTIVATION_KEY";
        public const string AUTHORIZATION_CODE = "authorizationCode";
    }
    // The roots of the two authorization-code replies (QlmLicenseServiceRest.svc.cs): the root the library's ParseResults
    // reads (the wizard's QlmAuthenticationFrm parses the first reply with it) and the server's other replies write.
    public static class QlmResponseTags
    {
        public const string ACTIVATE_KEY_BY_AUTHCODE = "ZenvoTor";
        public const string GENERATE_AUTHCODE = "ZenvoTor";
    }
    public static class QlmRestEventID
    {
        public const string EVENT_REST_AUTHCODE_STEP1_INFO = "EVENT_REST_AUTHCODE_STEP1_INFO";
        public const string EVENT_REST_AUTHCODE_STEP2_INFO = "EVENT_REST_AUTHCODE_STEP2_INFO";
        public const string EVENT_REST_KEY_ACTIVATION_STEP1_INFO = "EVENT_REST_KEY_ACTIVATION_STEP1_INFO";
    }
    public enum QlmServiceEventID
    {
        EVENT_SVC_ACTIVATIONKEY_NOT_FOUND,
        EVENT_SVC_AUTHCODE_EMAIL_FAILED,
        EVENT_SVC_AUTHCODE_INVALID_IS_EMPTY,
        EVENT_SVC_AUTHCODE_RECEIVED,
        EVENT_SVC_AUTHCODE_RECEIVED_FAILED,
        EVENT_SVC_AUTHCODE_REQUEST_RECEIVED,
        EVENT_SVC_AUTHCODE_SENT_DATABASE_ROWS,
        EVENT_SVC_AUTHCODE_SENT_FAILED,
        EVENT_SVC_AUTHCODE_SENT_MANUALLY,
        EVENT_SVC_AUTHCODE_SENT_REJECTED,
        EVENT_SVC_AUTHCODE_SENT_SMS,
        EVENT_SVC_EXCEPTION,
        EVENT_SVC_KEY_CUSTOMER_EXISTS,
        EVENT_SVC_KEY_CUSTOMER_HAS_NO_LICENSES,
        EVENT_SVC_KEY_FOUND,
        EVENT_SVC_KEY_PRODUCT_ACTIVATED,
        EVENT_SVC_LICENSE_AUTHORIZATION_CODE_FAILED,
        EVENT_SVC_LICENSE_AUTHORIZATION_CODE_INFO,
        EVENT_SVC_LICENSE_AUTHORIZATION_CODE_SMS_EXCEPTION,
        EVENT_SVC_LICENSE_AUTHORIZATION_CODE_SMS_FAILED,
        EVENT_SVC_LICENSE_AUTHORIZATION_CODE_SMS_NOT_CONFIGURED,
        EVENT_SVC_PRODUCTKEY_NOT_FOUND,
    }
    public static class ResultCode
    {
        public const int EXCEPTION = 3000;
        public const int INVALID_PARAMETER = 3001;
    }
}
namespace CalneLio
{
    public static class QlmConstants
    {
        public const string QlmServerPropertyCategory_Authentication = "QlmServerPropertyCategory_Authentication";
        public const string QlmServerPropertyCategory_General = "QlmServerPropertyCategory_General";
    }
    public static class QlmLogEventID
    {
        public enum IdEventID
        {
            SetServerPropertiesInfo3,
        }
    }
}
namespace IsUtils
{
    public static class IsDBUtils
    {
        public static int IsGetInt(ref int? value) => value ?? 0;
    }
    public static class IsDbUtil
    {
        public static void CloseDbDataAdapter(System.Data.IDbConnection connection, string connectionString) { if (connection != null && connection.State != System.Data.ConnectionState.Closed) connection.Close(); }
    }
    public static class IsException
    {
        public static string GetExceptionMessage(Exception ex) => ex?.Message ?? string.Empty;
    }
    public static class IsExceptionPT
    {
        public static string GetExceptionSource(Exception ex) => ex?.Source ?? string.Empty;
        public static string GetExceptionText(Exception ex) => ex?.Message ?? string.Empty;
    }
    public static class STPlatform
    {
        public static string StringReplace(string s, string oldValue, string newValue) => s?.Replace(oldValue, newValue);
    }
    public static class StringUtilities
    {
        public static bool AreDifferent(string a, string b) => !string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        public static bool AreEqual(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
    public static class UrlUtilities
    {
        public static string GetPathAndQuery(string url) => Uri.TryCreate(url, UriKind.Absolute, out Uri u) ? u.PathAndQuery : url;
    }
}
namespace QlmLicenseLib
{
    public static class ActivationType
    {
        public const int UserActivation = 0;
    }
    public static class ActivityLogEntryType
    {
        public const string Configuration = "Configuration";
        public const string UpdateProduct = "UpdateProduct";
    }
    public static class AppDef
    {
        /// <summary>The text encoding the stored provider passwords are encrypted in (as QlmIpn reads them back).</summary>
        public static readonly System.Text.Encoding sEncryptKey = System.Text.Encoding.Unicode;
    }
    public enum AuthMethod
    {
        None,
        Email,
        SMS,
        SocialMedia,
    }
    public static class General
    {
        public static string GetExceptionMessage(Exception ex) => ex?.Message ?? string.Empty;
    }
    public static class LogHelper
    {
        public static string GetExceptionMessage(Exception ex) => ex?.Message ?? string.Empty;
    }
    // Element names of the ValidateLicenseKey reply (QlmLicenseServiceRest.KeyValidation.cs): the names the library's readers read.
    // The *Int elements as the server's QlmFraudDetection writes the same licence fields into the same reply (features,
    // duration, expiryDate...) and LicenseInfo.LoadLicenseXml reads them.
    public static class QlmConstants
    {
        /// <summary>The version of the licence library the server runs with.</summary>
        public static Version AppVersion => typeof(QlmLicense).Assembly.GetName().Version;
        public const string ActivationDateInt = "activationDate";
        public const string ActivationLogUserData1Int = "ActivationLogUserData1Int";
        public const string AvailableLicenses = "availableLicenses";
        public const string COL_DOWNLOAD_URL = "latestVersionUrl";
        public const string COL_LATEST_VERSION = "latestVersion";
        public const string COL_MAJOR_VERSION = "COL_MAJOR_VERSION";
        public const string COL_MINOR_VERSION = "COL_MINOR_VERSION";
        public const string Company = "userCompany";
        public const string ComputerID = "computerID";
        public const string ComputerName = "computerName";
        public const string ComputerTypeInt = "computerType";
        public const string DateFormat = "DateFormat";
        public const string Email = "userEmail";
        public const string EvaluationDaysInt = "duration";
        public const string ExpiryDateInt = "expiryDate";
        public const string FeaturesInt = "features";
        public const string FloatingSeatsInt = "floatingSeats";
        public const string Fullname = "userFullName";
        public const string LS_ALLOWCHECKOUT_DEFAULTVALUE = "LS_ALLOWCHECKOUT_DEFAULTVALUE";
        public const string LS_PROP_ALLOWCHECKOUT = "LS_PROP_ALLOWCHECKOUT";
        public const string LicenseInfoInt = "LicenseInfoInt";
        public const string LicenseKey = "pckey";
        public const string LicenseKeyInt = "LicenseKeyInt";
        public const string MaintenanceExpiryDateInt = "maintenanceRenewalDate";
        public const string MajorVersion = "majorVersion";
        public const string MinorVersion = "minorVersion";
        public const string OrgCustomerNo = "OrgCustomerNo";
        public const string OrgaNumComputers = "OrgaNumComputers";
        public const string OrganizationName = "userOrganizationName";
        public const string OrganizationNameInt = "OrganizationNameInt";
        public const string PrintingProccessInt = "PrintingProccessInt";
        public const string ProcessNode = "ProcessNode";
        public const string ProductDataInt = "ProductDataInt";
        public const string ProductID = "productID";
        public const string ProductName = "productName";
        public const string RegisteredComputerID = "registeredComputerID";
        public const string RegisteredComputerKey = "registeredComputerKey";
        public const string RegisteredComputerName = "registeredComputerName";
        public const string ServerSysDateTimeInt = "ServerSysDateTimeInt";
        public const string Status = "status";
        public const string UserData1Int = "userData";
        public const string UsersCountInt = "UsersCountInt";
    }
    public static class QlmUtility
    {
        public static string ExceptionMsg(Exception ex) => ex?.Message ?? string.Empty;
    }
    public static class QlmUtils
    {
        public static string Base64ToString(string s) => string.IsNullOrEmpty(s) ? s : System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(s));
    }
    public static class SharedLib
    {
        public const string s_Actions_Http = "s_Actions_Http";
        public const string s_Al_LicenseServer_WebService = "s_Al_LicenseServer_WebService";
    }
    public static class Util
    {
        public static string GetExceptionInfo(Exception ex) => ex?.ToString() ?? string.Empty;
        public static string FormatExceptionMessage(Exception ex) => ex?.Message ?? string.Empty;
    }
}
namespace QlmServerHelper
{
    public static class Constants
    {
        public const string activationKeyElement = "activationKeyElement";
        public const string StrAdminUsr = "StrAdminUsr";
        public const string TagClearEvents = "TagClearEvents";
        public const string TagClearNotifications = "TagClearNotifications";
        public const string TagClearRegistrationAttempts = "TagClearRegistrationAttempts";
        public const string TagReleasePortalCAL = "TagReleasePortalCAL";
        public const string TagRemoveRegistrationAttempt = "TagRemoveRegistrationAttempt";
        public const string TagUpdateLoggingLevel = "TagUpdateLoggingLevel";
        public const string ServerPropertyCodeEnableRegLicense = "ServerPropertyCodeEnableRegLicense";
        public const string fileDesc = "fileDesc";
        public const string fileDescRelease = "fileDescRelease";
        public const string fileDescRevoke = "fileDescRevoke";
        public const string reasonInvalidManifestOrBadCredentials = "reasonInvalidManifestOrBadCredentials";
        public const string svcStarted = "svcStarted";
        public const string svcStartedRelease = "svcStartedRelease";
        public const string svcStartedRevoke = "svcStartedRevoke";
        public const string svcStatus = "svcStatus";
        public const string svcStatusRelease = "svcStatusRelease";
        public const string svcStatusRevoke = "svcStatusRevoke";
        public const string emptyString = "";
    }
    public static class DecoderUtilities
    {
        public const string FullDateTimeRegex = "FullDateTimeRegex";
    }
    public static class QlmOptions
    {
        public const string OPT_ALLOW_AUTHCODE_FOR_ACTIVATION = "OPT_ALLOW_AUTHCODE_FOR_ACTIVATION";
        public const string OPT_ALLOW_MOBILE_AUTH_CODE = "OPT_ALLOW_MOBILE_AUTH_CODE";
        public const string OPT_EMAILSERVER = "OPT_EMAILSERVER";
        public const string OPT_EMAILSERVER_LOGIN = "OPT_EMAILSERVER_LOGIN";
        public const string OPT_RESEND_AUTH_CODE_MAX_ATTEMPTS = "OPT_RESEND_AUTH_CODE_MAX_ATTEMPTS";
        public const string OPT_SEND_AUTH_CODE_EXPIRATION_DAYS = "OPT_SEND_AUTH_CODE_EXPIRATION_DAYS";
        public const string OPT_SERVERPHONE = "OPT_SERVERPHONE";
        public const string OPT_TWILIO_FROM_PHONE_NUMBER = "OPT_TWILIO_FROM_PHONE_NUMBER";
        public const string OPT_TWILIO_SID = "OPT_TWILIO_SID";
        public const string OPT_TWILIO_TOKEN = "OPT_TWILIO_TOKEN";
    }
}
namespace QlmServerUtils
{
    public static class QlmDbInfoProvider
    {
        public static string GetDbVersionNumber(string version) => version?.Trim();
    }
    public static class ServerObjectNames
    {
        public const string OBJECT_REST_SERVICE = "OBJECT_REST_SERVICE";
    }
    public static class QlmServerUtilsHelper
    {
        /// <summary>An activation key as the XML key file holds it, without its StorageLocation element.</summary>
        public static string RemoveStorageLocationFromXmlKey(string key)
        {
            if (string.IsNullOrEmpty(key) || !key.TrimStart().StartsWith("<")) return key;
            return System.Text.RegularExpressions.Regex.Replace(key, @"<StorageLocation>.*?</StorageLocation>|<StorageLocation\s*/>", string.Empty, System.Text.RegularExpressions.RegexOptions.Singleline);
        }
    }
    public static class QlmStringUtils
    {
        public static string GetExceptionMessage(Exception ex) => ex?.Message ?? string.Empty;
        public static string SafeFormat(string format, params object[] args) { try { return string.Format(format, args); } catch (FormatException) { return format; } }
    }
}
namespace QlmWebService.Properties
{
    public static class Resources
    {
        public const string ActivatePortalLicenseSuccess = "The portal license key {0} was activated on {1}.";
        public const string ActivatePortalLicenseRegisterIssue = "The portal license key {0} was activated on {1}, but it could not be registered.";
        public const string GeneralPTShortDateTimeFormatString = "yyyy-MM-dd HH:mm";
        public const string RestService = "QlmRestService";
        public const string LicenseKey = "LicenseKey";
        /// <summary>The schema scripts UpgradeDatabase runs (QlmLicenseService.InstallHelpers.cs): the index check counts the
        /// database's indexes, the update script is the schema file's (applied by .ci/run), so here it only checks.</summary>
        public static class QlmResources
        {
            public const string CONST_SQL_DB_INDEXES_CHECK = "SELECT COUNT(*) FROM information_schema.statistics WHERE table_schema = DATABASE()";
            public const string CONST_SQL_DB_UPDATES = "SELECT COUNT(*) FROM DbInfo";
        }
        public const string strErrorINVALID_PARAMS = "strErrorINVALID_PARAMS";
        public const string strErrorINVALID_PARAMS_BAD_USERNAME_PWD = "strErrorINVALID_PARAMS_BAD_USERNAME_PWD";
        public const string strErrorLOGIN_FAILED_ORGANIZATION_ALREADY_LOGGED_IN = "strErrorLOGIN_FAILED_ORGANIZATION_ALREADY_LOGGED_IN";
        public const string strEventForceLoginDetails = "strEventForceLoginDetails";
        public const string strEventForceLoginWarning = "strEventForceLoginWarning";
        public const string strEventInvalidateSessionErrorDetails = "strEventInvalidateSessionErrorDetails";
        public const string strEventSourceDesc = "strEventSourceDesc";
        public const string strInformationReportSessionCreated = "strInformationReportSessionCreated";
    }
}
namespace QlmRestService
{
    /// <summary>Log texts the REST pieces name beside the licence check (QlmLicenseServiceRest.ServerSettings.cs).</summary>
    internal static class ServerLogNames
    {
        public const string productManager_loaded_usingConfigs = "productManager_loaded_usingConfigs";
    }
}
namespace QlmLicenseServer.Properties
{
    public static class Resources
    {
        public const string Err_Colon = "Err_Colon";
        public const string Err_FAILED_REQUEST_VALIDATION = "Err_FAILED_REQUEST_VALIDATION";
        public const string Err_UNABLE_TO_READ_XML_DATA = "Err_UNABLE_TO_READ_XML_DATA";
        public const string QlmWebService = "QlmWebService";
        public const string RestService = "RestService";
        public const string ServiceName = "ServiceName";
        public const string Version = "Version";
        public const string WPFW123020 = "WPFW123020";
        public const string WPFW123026 = "WPFW123026";
        public const string WPFW123027 = "WPFW123027";
        public const string WPFW123036 = "WPFW123036";
        public const string WPFW123038 = "WPFW123038";
        public const string WPFW123047 = "WPFW123047";
        public const string WPFW123085 = "WPFW123085";
        public const string WPFW123093 = "WPFW123093";
        public const string WPFW123094 = "WPFW123094";
        public const string WPFW123097 = "WPFW123097";
        public const string WPFW123113 = "WPFW123113";
        public const string WPFW123119 = "WPFW123119";
        public const string WPFW123512 = "WPFW123512";
        public const string WPFW123529 = "WPFW123529";
        public const string WPFW123543 = "WPFW123543";
        public const string WPFW123553 = "WPFW123553";
        public const string WPFW123752 = "WPFW123752";
        public const string WPFW123764 = "WPFW123764";
        public const string WPFW123776 = "WPFW123776";
        public const string WPFW123777 = "WPFW123777";
        public const string WPFW123782 = "WPFW123782";
        public const string WPFW123860 = "WPFW123860";
        public const string WPFW123863 = "WPFW123863";
        public const string WPFW123866 = "WPFW123866";
    }
}

/// <summary>The error a REST operation raises when the request may not be served (no SSL, caller not allowed).</summary>
internal class TsLicenseServerException : Exception
{
    public TsLicenseServerException(string message) : base(message) { }
}

/// <summary>The error the e-commerce webhook raises for a URL it cannot handle (QlmLicenseService.WebHooks.cs).</summary>
internal class QLMException : Exception
{
    public QLMException(string message) : base(message) { }
}

/// <summary>Text helpers the service pieces call as extensions.</summary>
internal static class ServiceStringExtensions
{
    public static int ToInt(this string s) => int.TryParse(s, out int v) ? v : 0;
    public static bool SwitchCaseCompare(this string s, string value) => string.Equals(s?.Trim(), value, StringComparison.OrdinalIgnoreCase);
    public static bool IsNotEmpty(this string s) => !string.IsNullOrEmpty(s);
    public static string RemoveAll(this string s, string value) => s == null || string.IsNullOrEmpty(value) ? s : s.Replace(value, string.Empty);
    public static string ToIsUtcDateString(this DateTime d) => d.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
    public static string DecodeException(this Exception ex) => ex?.ToString() ?? string.Empty;
    public static void SafeCloseConnection(this System.Data.Common.DbConnection connection) { if (connection != null && connection.State != System.Data.ConnectionState.Closed) connection.Close(); }
    public static void SafeClose(this System.Data.Common.DbConnection connection) => SafeCloseConnection(connection);
}
