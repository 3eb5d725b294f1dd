/*
 * Carries the three profile data members of aspnet_Profile (names, string values and binary
 * values) without the user Id, date or user reference.
 */
namespace QLMPortal.API.Models
{
    public class aspnet_Profile_GetProperties_Result
    {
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
        /// Shares the array with callers, since no copy is made on get or set.
        /// </summary>
        private byte[] _PropertyValuesBinary;
        public byte[] PropertyValuesBinary
        {
            get { return _PropertyValuesBinary; }
            set { _PropertyValuesBinary = value; }
        }
    }
}
