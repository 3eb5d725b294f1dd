/*
 * Names one role with its identifiers and description; only the two Guids are non-nullable.
 */
namespace QLMPortal.API.Models
{
    public class vw_aspnet_Roles
    {
        public Guid ApplicationId { get; set; }
        public Guid RoleId { get; set; }
        public string? RoleName { get; set; }
        public string? LoweredRoleName { get; set; }
        public string? Description { get; set; }
    }
}
