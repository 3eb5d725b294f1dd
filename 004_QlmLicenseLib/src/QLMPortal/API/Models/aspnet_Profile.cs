/*
 * Stores one user's profile data as property names plus values in both string and binary form,
 * with a last-updated date and a reference to the owning user object. The class does not parse
 * PropertyNames or link it to either value member; that is left to whoever reads them.
 */
namespace QLMPortal.API.Models
{
    using System;
    
    public class aspnet_Profile
    {
        private System.Guid _UserId;
        public System.Guid UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        private string _PropertyNames;
        public string PropertyNames
        {
            get { return _PropertyNames; }
            set { _PropertyNames = value; }
        }
        private string _PropertyValuesString;
        public string PropertyValuesString
        {
            get { return _PropertyValuesString; }
            set { _PropertyValuesString = value; }
        }
        /// <summary>
        /// The array reference is returned as is, so changing its bytes through the getter changes
        /// this object's data.
        /// </summary>
        private byte[] _PropertyValuesBinary;
        public byte[] PropertyValuesBinary
        {
            get { return _PropertyValuesBinary; }
            set { _PropertyValuesBinary = value; }
        }
        private System.DateTime _LastUpdatedDate;
        public System.DateTime LastUpdatedDate
        {
            get { return _LastUpdatedDate; }
            set { _LastUpdatedDate = value; }
        }
        private aspnet_Users _aspnet_Users;
        public virtual aspnet_Users aspnet_Users
        {
            get { return _aspnet_Users; }
            set { _aspnet_Users = value; }
        }
    }
}
