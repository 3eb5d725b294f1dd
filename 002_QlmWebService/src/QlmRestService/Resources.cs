// Written for part 002: QlmRestService.Resources, the texts that the REST service's files (Global.asax.cs,
// QlmLicenseServiceRest.ServerSettings.cs) name as Resources.Strings.* and Resources.INITIALIZE and no file holds (neither
// QlmWebService.Resources nor QlmLicenseLib.Resources has them), written from their uses: only the members called.
// In the callers' namespace, so their "Resources" is this class.
namespace QlmRestService
{
    internal static class Resources
    {
        /// <summary>The event source of the e-mail verification's errors (QlmLicenseServiceRest.AccessChecks.cs).</summary>
        public const string LicenseKey = "LicenseKey";

        /// <summary>Element and operation names of the order look-ups (QlmLicenseService.WebHooks.cs).</summary>
        internal static class QlmString1
        {
            public const string GetActivationKeyFromOrder = "GetActivationKeyFromOrder";
            public const string GetActivationKeyFromOrderResponse = "GetActivationKeyFromOrderResponse";
            public const string GetActivationKeyFromUserData = "GetActivationKeyFromUserData";
            public const string GetActivationKeyFromUserDataResponse = "GetActivationKeyFromUserDataResponse";
            public const string activationKeys = "activationKeys";
            public const string exceptionDuringTheRequestError = "exceptionDuringTheRequestError";
        }
        /// <summary>The event category of the start-up steps.</summary>
        public const string INITIALIZE = "Initialize";

        /// <summary>The request log's texts.</summary>
        internal static class Strings
        {
            public const string LOG_START = "Request start.";
            public const string LOG_END = "Request end.";
            public const string LOG_REQUEST_FORM = "Request form";
            public const string LOG_REQUEST_QP = "Request query";
            /// <summary>One argument of a request: name, value.</summary>
            public const string LOG_REQUEST_KEYVAL = "{0}={1}";
            /// <summary>Put in place of a value that is not logged (a password).</summary>
            public const string LOG_REQUEST_NOEVAL = "********";
            public const string LOG_CONTENT_HASHTABLE = "Request content";
            public const string LOG_LEVEL = "Reading the logging level.";
            public const string LOG_LEVEL_AFTER = "Logging level: {0}.";
            public const string LOG_LEVEL_EXCEPTION = "Error while reading the logging level: {0}";
            public const string LOG_LEVEL_DEFAULTING = "The logging level is not set: the default is used.";
        }
    }
}
