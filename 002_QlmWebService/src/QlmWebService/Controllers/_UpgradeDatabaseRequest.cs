/*
 * Carries one string, qlmVersion, the same member name used by _IsIllegalComputerRequest, and
 * stores it unparsed.
 */
namespace QlmWebService.Controllers
{
    public class _UpgradeDatabaseRequest
    {
        private string qlmVersionField;

        public string qlmVersion
        {
            get
            {
                return this.qlmVersionField;
            }
            set
            {
                this.qlmVersionField = value;
            }
        }
    }
}
