// Written for part 002: Brilanor.Resources, the texts and event names that QlmLicenseServiceRest (.28: setting a
// maintenance plan, reading a product's encryption keys, the e-commerce caller check) names and no file holds,
// written from their uses: only the members called.
namespace Brilanor
{
    internal static class Resources
    {
        // Event sources and categories.
        public const string SOURCE = "QlmLicenseServiceRest";
        public const string SETMAINTENANCEPLAN = "SetMaintenancePlan";
        /// <summary>The event id of SetMaintenancePlan (its exception is logged with this id plus 10).</summary>
        public const string SETMAINTENANCEPLAN_ID = "530";
        public const string GET_EK = "GetEncryptionKeys";
        public const string GET_LIC_KEYS = "GetLicenseKeys";
        public const string E_COMMERCE = "ECommerce";
        public const string AUTHENTICATION = "Authentication";
        public const string EXCEPTION = "Exception";

        // Texts.
        /// <summary>An argument that is not set: its name.</summary>
        public const string ARG_NOT_SET = "The argument {0} is not set.";
        public const string SETMAINTENANCEPLAN_ACTKEY = "activation key";
        public const string ACTKEY_NOTSET_ADA = "The maintenance plan of the activation key {0} was not set.";
        public const string ACTKEY_SET_NEW_MAINT = "The maintenance plan of the activation key {0} was set.";
        /// <summary>An exception: what failed, then the details.</summary>
        public const string EXCEPTION_ARGS = "{0}: {1}";
        public const string warn_CallingUser = "The calling user is not valid: ";
        public const string no_licAvailable = "No license key is available.";
        public const string CALLING_GET_EK = "Reading the encryption keys.";
        public const string CALLED_GET_EK = "Encryption keys read.";
        public const string puK = "Public key: {0}";
        public const string sendingPK = "Sending the private key (product version {0}).";
        /// <summary>An unknown product: id, major, minor version.</summary>
        public const string ident_unknown = "Unknown product: id {0}, version {1}.{2}.";

        /// <summary>Named texts of the REST service's log lines (QlmLicenseService.PropertyUploads.cs): a lookup by name of texts the
        /// code base does not hold, so each returns its name (as the hidden-string stand-ins do).</summary>
        internal static class ResourceUtils
        {
            public static string GetString(string name) => name;

            public static string GetString(string name, params object[] args) => name + ": " + string.Join(", ", args);
        }
    }
}
