/*
 * Plain data record holding one user's Guid identifiers, name fields, an anonymity flag and the
 * last activity time.
 */
namespace QLMPortal.API.Models
{
    public class vw_aspnet_Users
    {
        public System.Guid ApplicationId { get; set; }
        
        public System.Guid UserId { get; set; }
        
        public string UserName { get; set; }
        
        public string LoweredUserName { get; set; }
        
        public string MobileAlias { get; set; }
        
        public bool IsAnonymous { get; set; }
        
        /// <summary>
        /// Not nullable, unlike the dates in the webhook records, so it always holds a value.
        /// </summary>
        public System.DateTime LastActivityDate { get; set; }
    }
}
