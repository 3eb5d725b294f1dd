/*
 * Carries two strings per result row, an unnamed Column1 and a Name, with no meaning given to
 * either here.
 */
namespace QLMPortal.API.Models
{
    public class aspnet_UsersInRoles_RemoveUsersFromRoles_Result
    {
        private string _Column1;
        public string Column1
        {
            get { return _Column1; }
            set { _Column1 = value; }
        }
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
    }
}
