/*
 * Extends _IsIllegalComputerRequest with an autoActivate flag, false unless set, and is itself
 * extended by _IsIllegalComputerEx2Request.
 */
namespace QlmWebService.Controllers
{
    public class _IsIllegalComputerExRequest : _IsIllegalComputerRequest
    {
        private bool autoActivateField;

        public bool autoActivate
        {
            get
            {
                return this.autoActivateField;
            }
            set
            {
                this.autoActivateField = value;
            }
        }
    }
}
