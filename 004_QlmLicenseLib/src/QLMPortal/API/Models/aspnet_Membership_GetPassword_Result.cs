/*
 * Holds a two-value result: a string in Column1 and a nullable int in Column2, which reads null
 * rather than 0 when no value was set.
 */
namespace QLMPortal.API.Models
{
    using System;
    
    public class aspnet_Membership_GetPassword_Result
    {
        private string _Column1;
        public string Column1
        {
            get { return _Column1; }
            set { _Column1 = value; }
        }
        private Nullable<int> _Column2;
        public Nullable<int> Column2
        {
            get { return _Column2; }
            set { _Column2 = value; }
        }
    }
}
