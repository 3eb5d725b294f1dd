/*
 * Extends _GetLicenseKeyInformationRequest with computerID and an extendedInformation object of
 * type QlmLicenseLib.ExtendedLicenseInformation.
 */
namespace QlmWebService.Controllers
{
    public class _GetLicenseKeyInformationExRequest : _GetLicenseKeyInformationRequest
    {
        private string computerIDField;

        public string computerID
        {
            get
            {
                return this.computerIDField;
            }
            set
            {
                this.computerIDField = value;
            }
        }

        /// <summary>
        /// An auto-property, unlike computerID; the getter returns whatever reference was last
        /// assigned, or null.
        /// </summary>
        public QlmLicenseLib.ExtendedLicenseInformation extendedInformation { get; set; }
    }
}
