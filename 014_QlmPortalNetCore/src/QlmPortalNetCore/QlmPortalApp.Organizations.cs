// Written for the build: the organisation lists of the portal's controls call GetVisibleOrganizations, which no
// piece holds. A user group that may see all organisations (or no user profile: the portal's administrator, as the
// page's ribbon has it) sees every organisation the manager holds; any other (a group no longer found too) sees only
// the organisation of the logged-on user (OrganizationID). forceReload reads them again from the database.
using System.Collections.Generic;
using System.Linq;
using QlmPortalNetCore.Services;
using QlmServerUtils;

namespace QlmPortalNetCore
{
    public partial class QlmPortalApp
    {
        public List<QlmOrganization> GetVisibleOrganizations(QlmUserGroup affiliate, QlmPortalSession portalSession, bool forceReload)
        {
            List<QlmOrganization> all = GetOrgMgr(forceReload)?.Organizations ?? new List<QlmOrganization>();
            if (portalSession?.UserProfile == null || affiliate?.CanSeeAllOrganizations == true)
                return all.ToList();
            return all.Where(o => o.OrganizationID == OrganizationID).ToList();
        }
    }
}
