/*
 * Plain data record pairing a user Guid with a role Guid.
 */
namespace QLMPortal.API.Models
{
    public class vw_aspnet_UsersInRoles
    {
        public System.Guid UserId { get; set; }

        public System.Guid RoleId { get; set; }
    }
}
