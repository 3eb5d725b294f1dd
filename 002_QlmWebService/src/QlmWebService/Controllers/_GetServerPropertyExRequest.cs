/*
 * Extends _GetServerPropertyRequest with a category string, so it carries eProperty and category
 * together.
 */
namespace QlmWebService.Controllers
{
    public class _GetServerPropertyExRequest : _GetServerPropertyRequest
    {
        private string categoryField;

        public string category
        {
            get
            {
                return this.categoryField;
            }
            set
            {
                this.categoryField = value;
            }
        }
    }
}
