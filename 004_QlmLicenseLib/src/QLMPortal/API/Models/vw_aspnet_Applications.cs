/*
 * Represents one application entry with its names, description and identifier; ApplicationId is
 * the only non-nullable member.
 */
namespace QLMPortal.API.Models
{
    public class vw_aspnet_Applications
    {
        public string? ApplicationName { get; set; }
        public string? LoweredApplicationName { get; set; }
        public Guid ApplicationId { get; set; }
        public string? Description { get; set; }
    }
}
