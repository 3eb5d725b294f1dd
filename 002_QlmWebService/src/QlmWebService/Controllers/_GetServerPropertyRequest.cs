/*
 * Carries eProperty alone; _GetServerPropertyExRequest derives from it and adds category.
 */
namespace QlmWebService.Controllers
{
    public class _GetServerPropertyRequest
    {
        private string ePropertyField;

        public string eProperty
        {
            get
            {
                return this.ePropertyField;
            }
            set
            {
                this.ePropertyField = value;
            }
        }
    }
}
