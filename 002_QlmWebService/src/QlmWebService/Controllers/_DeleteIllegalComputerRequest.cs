/*
 * Carries one string, exposed as eId and backed by idField, and stores it as given without checks.
 */
namespace QlmWebService.Controllers
{
    public class _DeleteIllegalComputerRequest
    {
        private string idField;

        public string eId
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }
    }
}
