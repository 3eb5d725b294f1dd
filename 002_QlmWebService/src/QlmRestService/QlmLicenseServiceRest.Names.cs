// Written for the build (no file of the code base holds them): members of QlmLicenseServiceRest that its pieces name
// and no piece declares, written from their callers: the event sources and categories its log lines name, the server
// property keys of the e-mail provider lists, small exception-text helpers, and the inner steps of the revoke and
// latest-version operations.
using System;
using System.Data;
using Brilanor;
using QlmServerHelper;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        private const string LOGMODULE = "QlmLicenseServiceRest";
        private const string LOGCATEGORY = "Licensing";
        private const string EventProvider = "QlmRestApi";
        private const string EventHandler = "QlmRestApi";
        private const string QlmLogSource = "QlmLicenseServiceRest";
        private const string QlmServiceName = "QlmLicenseService";
        private const string WSLOGSOURCE = "QlmWebService";
        private const string strLogServiceId = "QlmLicenseServiceRest";
        private const string strLogEventCategoryLog = "Log";
        private const string strLogEventCategoryLogError = "LogError";
        private const string ResCategory_RESTNotLicensing = "REST";
        private const string Res_Activation = "Activation";
        private const string Res_LicActivation = "LicenseActivation";
        private const string Res_CatActivating = "Activating";
        private const string Res_ActivationInProgress = "ActivationInProgress";
        private const string Res_AlreadyActivatingThisComputer = "AlreadyActivatingThisComputer";
        private const string Res_MaximumNumberOfActivationPerSystemExceeded = "MaximumNumberOfActivationPerSystemExceeded";
        private const string Res_NoMoreLicensesToActivate = "NoMoreLicensesToActivate";
        private const string Res_TrialExceeded = "TrialExceeded";
        private const string Res_Purchase = "ActivationKey";
        private const string KEY_GENERIC_EMAIL_PROVIDERS = "genericEmailProviders";
        private const string KEY_BANNED_EMAIL_PROVIDERS = "bannedEmailProviders";
        private const string KEY_DATA_TRANSFER_LOCALLY = "dataTransferLocally";

        /// <summary>Whether the data sets the server hands out are encrypted with the newer scheme (setting useNewEncryption).</summary>
        public static bool GetUseNewEncryption(QlmContext qlmContext)
            => GetServerProperty(qlmContext, "useNewEncryption", QlmWebService.Properties.Settings.Default.useNewEncryption);

        /// <summary>The product key name the organisation requests are validated under.</summary>
        public const string ServiceProductKey = "QlmLicenseService";

        /// <summary>After an affiliates upload: LastAffiliatesUpdate is stamped (as RefreshOrganizationsLastUpdate stamps its
        /// own) and the cached server info read again.</summary>
        public static void RefreshAffiliatesLastUpdate()
        {
            try
            {
                var dbInfoTableAdapter = new CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter();
                dbInfoTableAdapter.Connection.ConnectionString = GetConnectionString();
                dbInfoTableAdapter.SetAffiliatesLastUpdate(DateTime.UtcNow);
            }
            catch {/* as its twins */}
            QlmWebService.Global.RefreshServerInfo = true;
        }

        /// <summary>After a configuration change: the cached server properties are read again.</summary>
        public static void UpdateServerConfigurationTimestamp(QlmContext qlmContext)
        {
            QlmWebService.Global.RefreshServerProperties = true;
        }

        /// <summary>The database's schema version (DbInfo DbVersion), 0.0 when it has none.</summary>
        public static Version GetDbVersion(QlmContext qlmContext)
        {
            CalneLio.DbInfoDs.DbInfoRow row = GetDbInfo(qlmContext);
            return row != null && !row.IsDbVersionNull() && Version.TryParse(row.DbVersion, out Version v) ? v : new Version(0, 0);
        }

        public static string GetServerProperty(QlmContext qlmContext, string property) => GetServerProperty(qlmContext, property, string.Empty);

        public static T GetServerProperty<T>(QlmContext qlmContext, string property, T configValue)
        {
            string value = GetServerProperty(qlmContext, property, Convert.ToString(configValue, System.Globalization.CultureInfo.InvariantCulture));
            return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string GetResource(string resourceName, params object[] args) => string.Format(GetResource(resourceName), args);

        private static string ExceptionToString(Exception ex) => ex?.ToString() ?? string.Empty;
        private static string ExceptionToXMLString(Exception ex) => System.Security.SecurityElement.Escape(ex?.ToString() ?? string.Empty);
        private static string ExceptionMessageMultiline(Exception ex)
        {
            var sb = new System.Text.StringBuilder();
            for (var e = ex; e != null; e = e.InnerException) sb.AppendLine(e.Message);
            return sb.ToString();
        }
        private static string GetBriefestSimplestExceptionMessage(Exception ex)
        {
            var e = ex;
            while (e?.InnerException != null) e = e.InnerException;
            return e?.Message ?? string.Empty;
        }
        private static string GetString(object value) => value == null || value is DBNull ? string.Empty : value.ToString();
        private static void SetConnectionString(IDbConnection connection, string connectionString) => ServiceDb.SetConnectionString(connection, connectionString);

        /// <summary>Versions of the client library the server knows (5 and later); an empty version is taken as supported.</summary>
        private static bool IsSupportedVersion(string qlmVersion)
        {
            if (string.IsNullOrEmpty(qlmVersion)) return true;
            return Version.TryParse(qlmVersion, out Version v) && v.Major >= 5;
        }

        /// <summary>A caller is allowed unless the server property lists addresses and its address is not among them.</summary>
        private static bool IsCallerAllowed(QlmContext qlmContext, string ipAddress, string source, string propertyName, string propertyExceptions, out string message)
        {
            message = string.Empty;
            string allowed = GetServerProperty(qlmContext, propertyName, string.Empty);
            if (string.IsNullOrWhiteSpace(allowed)) return true;
            foreach (string ip in allowed.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                if (string.Equals(ip.Trim(), ipAddress, StringComparison.OrdinalIgnoreCase)) return true;
            string exceptions = GetServerProperty(qlmContext, propertyExceptions, string.Empty);
            foreach (string ip in (exceptions ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                if (string.Equals(ip.Trim(), ipAddress, StringComparison.OrdinalIgnoreCase)) return true;
            message = string.Format("{0}: the address {1} is not allowed.", source, ipAddress);
            return false;
        }

        private static bool IsCallerAllowed(QlmContext qlmContext, string ipAddress, string source, string propertyName, out string message)
            => IsCallerAllowed(qlmContext, ipAddress, source, propertyName, string.Empty, out message);

        /// <summary>Each property named in the semicolon-separated list (as the library documents it) must stand in the
        /// licence's product properties (the key's Properties column, as GetProductProperties reads them).</summary>
        private static bool CheckEnforcedProductProperties(QlmContext qlmContext, string enforceProductProperties, CalneLio.LicenseKeysDs.LicenseKeysRow row, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (string.IsNullOrWhiteSpace(enforceProductProperties)) return true;
            string props = row.IsNull("Properties") ? string.Empty : Convert.ToString(row["Properties"]);
            if (props.Length == 0 && !row.IsNull("Properties")) // an empty set is its product's, as GetProductProperties reads it
            {
                var ada = new CalneLio.ProductsDsTableAdapters.ProductsTableAdapter();
                ada.Connection.ConnectionString = qlmContext.ConnectionString;
                var products = ada.GetProductInfo(row.ProductID, row.MajorVersion, row.MinorVersion);
                if (products.Rows.Count > 0 && !products.Rows[0].IsNull("ProductProperties")) props = Convert.ToString(products.Rows[0]["ProductProperties"]);
            }
            foreach (string name in enforceProductProperties.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                if (props.IndexOf(name, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    errorMessage = name;
                    return false;
                }
            }
            return true;
        }

        private static void _RevokeLicense(QlmContext qlmContext, IsResult isResult, string orderID, string receiptID, string activationKey, bool revoke)
        {
            if (RevokeLicenseByKeys(qlmContext, orderID, receiptID, activationKey, revoke, out string reply))
                isResult.WriteResult(reply);
            else
                isResult.WriteError(reply, 3000);
        }

        private static void _GetLatestAvailableMinorVersion(QlmContext qlmContext, IsResult isResult, int productID, int majorVersion, int minorVersion)
            => _GetLatestVersion(qlmContext, isResult, productID, majorVersion, minorVersion, out _);

        private static void _GetLatestAvailableMinorVersion3(QlmContext qlmContext, IsResult isResult, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion)
            => _GetLatestVersion(qlmContext, isResult, productID, majorVersion, minorVersion, out _);
    }
}

/// <summary>The service's texts by name (QlmLicenseServiceRest.GetResource), as the activation log lines name them.</summary>
public static class QlmResourceHelper
{
    public static string GetResourceString(string name) => QlmRestService.QlmLicenseServiceRest.GetResource(name);
}
