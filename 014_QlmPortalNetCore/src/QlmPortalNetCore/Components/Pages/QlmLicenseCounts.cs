// Written for part 014: the call form the portal's analytics pieces use for the count of paid orders not installed
// (the count itself, as an int): the library's own QlmLicense.GetNonInstalledOrdersCountEx(url, filter) of that form,
// which takes the default URL for an empty one and encrypts the filter as the server reads it.
using QlmLicenseLib;

namespace QlmPortalNetCore.Components.Pages
{
    public static class QlmLicenseCounts
    {
        public static int GetNonInstalledOrdersCountEx(this IQlmLicense license, string webServiceUrl, string filter)
            => license is QlmLicense qlm ? qlm.GetNonInstalledOrdersCountEx(webServiceUrl, filter) : 0;
    }
}
