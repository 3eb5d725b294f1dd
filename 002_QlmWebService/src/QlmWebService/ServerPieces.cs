// Written for part 002: members that the licence service's pieces name on classes of the first commit and no copy
// holds, as partial pieces (the classes were made partial for them), written from their callers.
using System;

namespace QlmWebService.Properties
{
    public partial class Settings
    {
        /// <summary>The event source of the server's log entries (setting eventSource).</summary>
        public string eventSource => hasConfigValue("eventSource") ? _config["eventSource"] : "QlmLicenseServer";

        /// <summary>Whether the analytics REST API answers (setting allowAnalyticsApi).</summary>
        public bool allowAnalyticsApi => hasConfigValue("allowAnalyticsApi") && bool.TryParse(_config["allowAnalyticsApi"], out bool b) && b;
    }
}

namespace QlmServerHelper
{
    public partial class QlmContext
    {
        /// <summary>The exception's type and messages, inner exceptions included.</summary>
        public static string GetExceptionDescription(Exception ex)
        {
            var sb = new System.Text.StringBuilder();
            for (var e = ex; e != null; e = e.InnerException)
            {
                if (sb.Length > 0) sb.Append(" -> ");
                sb.Append(e.GetType().Name).Append(": ").Append(e.Message);
            }
            return sb.ToString();
        }
    }
}

namespace Brilanor
{
    public partial class IsResult
    {
        /// <summary>The root element name of an admin result (ValidateDbConnection, ValidateQlmDll, GetDataSetSchema): the
        /// root the admin client's ParseResults reads (LicenseAdminClient.ValidateDbConnection/ValidateQlmDll).</summary>
        public const string acResult = "ZenvoTor";

        /// <summary>The result XML written so far.</summary>
        public string XmlString => GetResult();

        public virtual void WriteResultEx(string tag, int value) => WriteResultEx(tag, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
}

namespace QlmWebService
{
    internal partial class Resources
    {
        /// <summary>The request fields and settings the e-commerce webhook reads (QlmLicenseService.WebHooks.cs).</summary>
        internal static class QlmEcommerce2
        {
            public const string amount = "amount";
        }

        internal static class QlmConfig
        {
            public const string dateFormat = "dateFormat";
        }

        internal static string Res_UpdateLicenseInfoWriteLicenseUpdateLogRecordError => "UpdateLicenseInfo: the licence update of {0} could not be logged: {1}";
        internal static string Res_UpdateLicenseInfoMoveActivationToActivationLogError => "UpdateLicenseInfo: the activation of {0} could not be moved to the activation log: {1}";
        internal static string Res_UpdateLicenseInfoDeleteActivationLogError => "UpdateLicenseInfo: the activation log of {0} could not be deleted: {1}";
        internal static string Res_UpdateLicenseInfoCheckLicenseActivation => "UpdateLicenseInfo: the activations of {0} could not be checked against {1} licences: {2}";
    }
}
