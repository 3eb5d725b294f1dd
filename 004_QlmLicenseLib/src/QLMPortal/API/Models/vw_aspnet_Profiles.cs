/*
 * Holds a user's profile update date and an optional data size.
 */
namespace QLMPortal.API.Models
{
    public class vw_aspnet_Profiles
    {
        public Guid UserId { get; set; }
        public DateTime LastUpdatedDate { get; set; }
        public int? DataSize { get; set; }
    }
}
