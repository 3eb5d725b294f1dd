/*
 * Carries an eOrganization string and two integer contact ids, primaryContactID and
 * secondaryContactID, each a plain get/set property.
 */
namespace QlmWebService.Controllers
{
    public class _UpdateOrganizationContactsRequest
    {
        private string eOrganizationField;

        /// <summary>
        /// Both contact id fields default to 0 when left unset, and nothing here stops them from
        /// being equal or negative.
        /// </summary>
        private int primaryContactIDField;

        private int secondaryContactIDField;

        public string eOrganization
        {
            get
            {
                return this.eOrganizationField;
            }
            set
            {
                this.eOrganizationField = value;
            }
        }

        public int primaryContactID
        {
            get
            {
                return this.primaryContactIDField;
            }
            set
            {
                this.primaryContactIDField = value;
            }
        }

        public int secondaryContactID
        {
            get
            {
                return this.secondaryContactIDField;
            }
            set
            {
                this.secondaryContactIDField = value;
            }
        }
    }
}
