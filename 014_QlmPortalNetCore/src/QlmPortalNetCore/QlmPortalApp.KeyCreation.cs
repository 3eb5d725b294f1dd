// Written for part 014: the flag the licence-creation control sets on the portal app after each creation
// (QlmCreateLicenseControl.9: whether the last creation made keys).
namespace QlmPortalNetCore
{
    public partial class QlmPortalApp
    {
        internal bool u;
    }
}
