// Written for part 002: QlmLicenseLib.GeneralConstants, the server property names that QlmLicenseServiceRest.MultipleActivations.cs
// reads (category and names of the activation service's settings, in the snake_case of its other properties such as
// key_activation_service/enable_generic_keys_features); no file holds it. Named only by the server, so built with it.
namespace QlmLicenseLib
{
    public static class GeneralConstants
    {
        public const string CROSS_UPGRADE_CATEGORY = "key_activation_service";
        public const string CROSS_UPGRADE_NAME = "allow_cross_upgrade";
        public const string REPORT_FLOATING_KEYS = "report_floating_keys";
    }
}
