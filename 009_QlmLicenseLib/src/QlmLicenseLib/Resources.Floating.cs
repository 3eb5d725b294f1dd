// The texts of QlmLicenseLib.Resources that the floating licence names and that no copy of the class
// holds (there is no resource file in the repository), written as plain strings from their names and
// the arguments that their callers format into them.
namespace QlmLicenseLib
{
    internal partial class Resources
    {
        internal static string ResCbflConnectionToServerFailed => "The connection to the license server failed.";
        internal static string ResCbflDateTampering => "The date of this computer ({0}) is earlier than the time it went offline ({1}).";
        internal static string ResCbflGetLicenseInfoFailed => "The license information could not be retrieved.";
        internal static string ResCbflLicenseObjectNotInitialized => "The license object is not initialized.";
        internal static string ResCbflNoMoreLicenses => "No more licenses are available.";
        internal static string ResCbflOfflinePeriodExceeded => "The offline period is exceeded: now {0}, offline since {1}, {2} of {3} hours allowed.";
        internal static string ResFileDoesNotExist => "The file {0} does not exist.";
        internal static string ResFloatingCannotRetrieveInfo => "The floating license information cannot be retrieved from {0}.";
        internal static string ResFloatingDbLocationDoesNotMatch => "The floating license location {0} does not match {1}.";
        internal static string ResFloatingDbPathEmpty => "The floating license location is empty.";
        internal static string ResFloatingDbPathNotFound => "The floating license location {0} was not found.";
        internal static string ResFloatingDidNotReleaseBecauseOffline => "The license was not released because it is offline.";
        internal static string ResFloatingErrorLoadingXml => "Error loading {0}: {1}";
        internal static string ResFloatingErrorReadingXml => "Error reading {0}: {1}";
        internal static string ResFloatingErrorStoringDbLocation => "Error storing the floating license location {0}: {1}";
        internal static string ResFloatingFailedToConnectToDb => "Failed to connect to the database {0} with {1}.";
        internal static string ResFloatingFailedToReleaseLicense => "Failed to release the license of {0}.";
        internal static string ResFloatingFailedToReleaseLicenseError => "Failed to release the license of {0}: {1}";
        internal static string ResFloatingFileIsNotRightType => "The file {0} is not a floating license file.";
        internal static string ResFloatingFileIsNotWritable => "The file {0} is not writable.";
        internal static string ResFloatingLicenseActivated => "The license was activated for {0}.";
        internal static string ResFloatingLicenseAlreadyActivated => "The license is already activated for {0}.";
        internal static string ResFloatingLicenseNotActivated => "The license is not activated for {0}.";
        internal static string ResFloatingLicenseReleased => "The license of {0} was released.";
        internal static string ResFloatingNoLicenseRegistered => "No license is registered.";
        internal static string ResFloatingNoMoreLicenses => "No more licenses are available: {0} in use.";
        internal static string ResFloatingNotPublishedToServer => "The floating license location is not published to the server.";
        internal static string ResFloatingOfflineLicenseExpired => "The offline license expired {0} hours ago.";
        internal static string ResFloatingOfflineLicenseOk => "The offline license is valid for {0} more hours.";
    }
}
