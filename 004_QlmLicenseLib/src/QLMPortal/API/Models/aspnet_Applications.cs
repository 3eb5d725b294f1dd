namespace QLMPortal.API.Models
{
    using System;

    /// <summary>
    /// Written (the part names it and holds no class): the membership application that aspnet_Users,
    /// aspnet_Roles and aspnet_Membership point at, with the columns of its view vw_aspnet_Applications.
    /// </summary>
    public class aspnet_Applications
    {
        public string ApplicationName { get; set; }
        public string LoweredApplicationName { get; set; }
        public Guid ApplicationId { get; set; }
        public string Description { get; set; }
    }
}
