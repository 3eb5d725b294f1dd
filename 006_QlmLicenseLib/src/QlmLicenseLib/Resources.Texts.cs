// The texts of QlmLicenseLib.Resources that the built files name and that no copy of the class holds
// (there is no resource file in the repository). Written from the names and their callers, as plain
// strings. Short names (ag, w, x...) and LocalizedTextNN are hidden-string keys: they return the key itself.
namespace QlmLicenseLib
{
    internal partial class Resources
    {
        internal static string ActivationKeyEmpty => "The activation key is empty.";
        internal static string ActivationKeyRequired => "An activation key is required.";
        internal static string AnalyticsError => "Analytics error.";
        internal static string CommunicationErrorMessage => "A communication error occurred with the license server.";
        internal static string ComputerIDEmpty => "The computer ID is empty.";
        internal static string ConnectionToSeverError => "Error connecting to the server.";
        internal static string ExceptionMessage_UnableConnectToServer => "Unable to connect to the server.";
        internal static string FailedToCreateActivationKey => "Failed to create the activation key.";
        internal static string FileNotFound => "File not found.";
        internal static string GetLicenseInfoErrorMessage => "Error getting the license information.";
        internal static string GetLoggedInUser_Error => "Error getting the logged-in user.";
        internal static string InvalidActivationKey => "Invalid activation key.";
        internal static string KeyResponseWebServiceError => "The license server returned an error.";
        internal static string LIC_OTHER_EXCEPTION_MESSAGE => "An error occurred.";
        internal static string LIC_STUDIO_UNKNOWN_SERVER_ERROR => "Unknown license server error.";
        internal static string License_0_NotValid => "The license {0} is not valid.";
        internal static string License_AppExceededOfflineDuration => "{0} has exceeded the period it may run offline.";
        internal static string License_CannotValidateOnServer_ActivationKeyNotProvided => "The license cannot be validated on the server: no activation key was given.";
        internal static string License_CannotValidateOnServer_RequestBlockedConnectionFailed => "The license cannot be validated on the server: the request was blocked and the server is not reachable.";
        internal static string License_CannotValidateOnServer_RequestBlockedConnectionOk => "The license cannot be validated on the server: the request was blocked although the server is reachable.";
        internal static string License_CannotValidateOnServer_WebServiceUrlNotProvided => "The license cannot be validated on the server: no web service URL was given.";
        internal static string License_TimeDifferenceExceedsThreshold => "The time of this computer differs from the server's by {0} hours.";
        internal static string LocalizedText62 => "LocalizedText62";
        internal static string LocalizedText69 => "LocalizedText69";
        internal static string OfflineActivation_CheckOutFailed_Info => "The license could not be checked out for offline use.";
        internal static string PropUnsetOrEqualToMismatch => "The product property {0} has the value {1}; the license requires {2}.";
        internal static string ServerCommunicationError_Process => "An error occurred while communicating with the license server.";
        internal static string ProductPropertyLicenseNotFound => "No license was found for the product property.";
        internal static string QlmLicense_QlmLicense_AkPkKeys_were_assigned => "The following keys were assigned: {0}";
        internal static string QlmLicense_QlmLicense_Licensed_To_Name => "License {0} is registered to {1} {2}.";
        internal static string ResErrorReleasingKey => "Error releasing the key.";
        internal static string Res_LicenseKeyEmpty => "The license key is empty.";
        internal static string ValidateLicenseFileError_EmptyInput => "The license file is empty.";
        internal static string ValidateLicenseFileError_FormatString_ComputerKeyMismatch => "The computer key {0} does not match the computer key {1} of the license file.";
        internal static string ValidateLicenseFileError_FormatString_KeyMismatch => "The activation key {0} does not match the key {1} of the license file.";
        internal static string ValidateSignatureReturnedFalse => "The signature is not valid.";
        internal static string ac => "ac";
        internal static string ae => "ae";
        internal static string ag => "ag";
        internal static string bn => "bn";
        internal static string bo => "bo";
        internal static string bs => "bs";
        internal static string bt => "bt";
        internal static string bu => "bu";
        internal static string bv => "bv";
        internal static string bw => "bw";
        internal static string bx => "bx";
        internal static string bz => "bz";
        internal static string connexError => "Connection error.";
        internal static string error_connecting_with_web_service => "Error connecting with the web service.";
        internal static string getLkSubMessage => "Error getting the subscription information.";
        internal static string strErrorGettingLicense => "Error getting the license.";
        internal static string strLicenseMissingActivationKey => "The license has no activation key.";
        internal static string strWebServiceRequestFailed => "The web service request failed.";
        internal static string w => "w";
        internal static string x => "x";
        internal static string y => "y";
    }
}
