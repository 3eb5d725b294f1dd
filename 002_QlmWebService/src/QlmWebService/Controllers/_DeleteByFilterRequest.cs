/*
 * Carries one string, eFilter, in a plain backing field; the setter stores any value, null or
 * empty included.
 */
namespace QlmWebService.Controllers
{
    public class _DeleteByFilterRequest
    {
        private string eFilterField;

        public string eFilter
        {
            get
            {
                return this.eFilterField;
            }
            set
            {
                this.eFilterField = value;
            }
        }
    }
}
