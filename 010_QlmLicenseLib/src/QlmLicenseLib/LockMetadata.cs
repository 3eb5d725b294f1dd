/*
 * Groups a machine name, user name and token into one record whose public fields the constructor
 * fills.
 */
namespace QlmLicenseLib
{
    internal class LockMetadata
    {
        public string machineName;
        public string userName;
        public string token;

        /// <summary>
        /// Stores each argument as given, with no checks, so null values are kept.
        /// </summary>
        public LockMetadata(string machineName, string userName, string token)
        {
            this.machineName = machineName;
            this.userName = userName;
            this.token = token;
        }
    }
}
