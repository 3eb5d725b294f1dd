/*
 * Last type in the chain from _IsIllegalComputerRequest, adding a string applicationVersion to the
 * key, computer, qlmVersion, autoActivate and computerType members.
 */
namespace QlmWebService.Controllers
{
    public class _IsIllegalComputerEx3Request : _IsIllegalComputerEx2Request
    {
        private string applicationVersionField;

        public string applicationVersion
        {
            get
            {
                return this.applicationVersionField;
            }
            set
            {
                this.applicationVersionField = value;
            }
        }
    }
}
