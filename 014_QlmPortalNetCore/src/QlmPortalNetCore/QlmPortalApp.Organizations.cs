// Written for the build: the organisation lists of the portal's controls call GetVisibleOrganizations, which no
// piece holds. A user group that may see all organisations (or no user group: the portal's administrator) sees
// every organisation the manager holds; any other sees only the organisation of the logged-on user
// (OrganizationID). forceReload reads them again from the database.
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
            if (affiliate == null || affiliate.CanSeeAllOrganizations)
                return all.ToList();
            return all.Where(o => o.OrganizationID == OrganizationID).ToList();
        }
    }
}
