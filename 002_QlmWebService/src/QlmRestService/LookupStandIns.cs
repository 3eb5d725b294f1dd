// Written for part 002: stand-ins of the lookup classes whose code and data are missing.
// Each returns its key: PublicConstants.PUBLIC_n is the number n as text; PropConstants and QlmLicenseServerResources
// hold their own names; ResourcesAccessor.GetString returns the name it is given. IsUtils.PT holds the plain
// delimiters and the header name its callers name.
namespace IsUtils
{
    public static class PublicConstants
    {
        public const string PUBLIC_28 = "28";
        public const string PUBLIC_39 = "39";
        public const string PUBLIC_297 = "297";
        public const string PUBLIC_1142 = "1142";
        public const string PUBLIC_1143 = "1143";
        public const string PUBLIC_1144 = "1144";
        public const string PUBLIC_1313 = "1313";
        public const string PUBLIC_1664 = "1664";
        public const string PUBLIC_1730 = "1730";
        public const string PUBLIC_1734 = "1734";
        public const string PUBLIC_1737 = "1737";
        public const string PUBLIC_1792 = "1792";
        public const string PUBLIC_1800 = "1800";
        public const string PUBLIC_2311 = "2311";
        public const string PUBLIC_3142 = "3142";
        public const string PUBLIC_3144 = "3144";
        public const string PUBLIC_3196 = "3196";
        public const string PUBLIC_3220 = "3220";
        public const string PUBLIC_3320 = "3320";
        public const string PUBLIC_3328 = "3328";
        public const string PUBLIC_3335 = "3335";
        public const string PUBLIC_3442 = "3442";
        public const string PUBLIC_3449 = "3449";
        public const string PUBLIC_3543 = "3543";
        public const string PUBLIC_3550 = "3550";
        public const string PUBLIC_3566 = "3566";
        public const string PUBLIC_3568 = "3568";
        public const string PUBLIC_3577 = "3577";
        public const string PUBLIC_3584 = "3584";
        public const string PUBLIC_3690 = "3690";
        public const string PUBLIC_3717 = "3717";
    }

    public static class PT
    {
        public static class Headers
        {
            public const string XEmptyResult = "X-Empty-Result";
        }

        public static class Delimiters
        {
            public const string Ampersand = "&";
            public new const string Equals = "=";
        }
    }
}

namespace QlmWebService.Constants
{
    public static class PropConstants
    {
        public const string extra_paramkey_usePing = "extra_paramkey_usePing";
        public const string extra_paramkey_computerid = "extra_paramkey_computerid";
        public const string extra_paramkey_commercecode = "extra_paramkey_commercecode";
        public const string communicationcode_releasekey = "communicationcode_releasekey";
        public const string extra_paramkey_activationkey = "extra_paramkey_activationkey";
        public const string extra_paramkey_dateofactivation = "extra_paramkey_dateofactivation";
        public const string communicationcode_sessiondateformat = "communicationcode_sessiondateformat";
        public const string communicationcode_allowrevokekeyhttp = "communicationcode_allowrevokekeyhttp";
        public const string extra_paramkey_maintenanceperioddays = "extra_paramkey_maintenanceperioddays";
        public const string communicationcode_allowreleasekeyhttp = "communicationcode_allowreleasekeyhttp";
        public const string customerportalcode_removeappinstances = "customerportalcode_removeappinstances";
        public const string communicationcode_couldremotereleasekey = "communicationcode_couldremotereleasekey";
        public const string communicationcode_offlinereleasekeyhttp = "communicationcode_offlinereleasekeyhttp";
        public const string customerportalcode_revocationrecommended = "customerportalcode_revocationrecommended";
        public const string communicationcode_encipheredactivationcode = "communicationcode_encipheredactivationcode";
        public const string communicationcode_maintanenceplanstartdate = "communicationcode_maintanenceplanstartdate";
        public const string communicationcode_maintenanceplanperiodindays = "communicationcode_maintenanceplanperiodindays";
        public const string communicationcode_allowrenewmaintenanceplanhttp = "communicationcode_allowrenewmaintenanceplanhttp";
        public const string communicationcode_TrustedIpsForReleaseRevokeListHttp = "communicationcode_TrustedIpsForReleaseRevokeListHttp";
        public const string communicationcode_StrictTrustedIpsForReleaseRevokeListHttp = "communicationcode_StrictTrustedIpsForReleaseRevokeListHttp";
    }
}

namespace QlmRestService
{
    public static class ResourcesAccessor
    {
        public static string GetString(string name) => name;
    }
}

namespace QlmLicenseServer
{
    public static class QlmLicenseServerResources
    {
        public const string StackTraceS = "StackTraceS";
        public const string QlmEcommerce = "QlmEcommerce";
        public const string ResponsePathS = "ResponsePathS";
        public const string EmailTemplates = "EmailTemplates";
        public const string LICENSE_CREATE = "LICENSE_CREATE";
        public const string LICENSE_REVOKE = "LICENSE_REVOKE";
        public const string LICENSE_UPDATE = "LICENSE_UPDATE";
        public const string ACTION_COMPLETED = "ACTION_COMPLETED";
        public const string EmptyActionQueue = "EmptyActionQueue";
        public const string METHOD_RESPONSEs = "METHOD_RESPONSEs";
        public const string QlmLicenseServer = "QlmLicenseServer";
        public const string WebServerAccount = "WebServerAccount";
        public const string ParsingFormErrorS = "ParsingFormErrorS";
        public const string QlmWebHookHandler = "QlmWebHookHandler";
        public const string ACTIVATION_KEY_GET = "ACTIVATION_KEY_GET";
        public const string QlmWebHookHandlerS = "QlmWebHookHandlerS";
        public const string RENEW_SUBSCRIPTION = "RENEW_SUBSCRIPTION";
        public const string SUBSCRIPTION_RENEW = "SUBSCRIPTION_RENEW";
        public const string USER_UPDATE_LICENSE = "USER_UPDATE_LICENSE";
        public const string ActionLogEventS_21_S = "ActionLogEventS_21_S";
        public const string QlmWebHookHandlerEnd = "QlmWebHookHandlerEnd";
        public const string RELATED_ACTIONS_CHECK = "RELATED_ACTIONS_CHECK";
        public const string WebServiceNameProduct = "WebServiceNameProduct";
        public const string QlmWebHookHandlerResponse = "QlmWebHookHandlerResponse";
        public const string ACTION_COMPLETED_ERRORMESSAGE_S = "ACTION_COMPLETED_ERRORMESSAGE_S";
        public const string ACTIVATION_KEY_GET_ACTION_STARTEDS_S_S = "ACTIVATION_KEY_GET_ACTION_STARTEDS_S_S";
        public const string LICENSE_CREATE_ACTION_COMPLETEDS_21_S_21_S_SS = "LICENSE_CREATE_ACTION_COMPLETEDS_21_S_21_S_SS";
    }
}
