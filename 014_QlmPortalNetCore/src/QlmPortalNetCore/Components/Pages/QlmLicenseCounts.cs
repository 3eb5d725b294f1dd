// Written (issue 15): the call form the portal's analytics pieces use for the count of paid orders not installed
// (the count itself, as an int): the library's GetNonInstalledOrdersCountEx hands it back through a ref argument.
using QlmLicenseLib;

namespace QlmPortalNetCore.Components.Pages
{
    public static class QlmLicenseCounts
    {
        public static int GetNonInstalledOrdersCountEx(this IQlmLicense license, string webServiceUrl, string filter)
        {
            int count = 0;
            if (license is QlmLicense qlm)
                qlm.GetNonInstalledOrdersCountEx(webServiceUrl, filter, ref count);
            return count;
        }
    }
}
