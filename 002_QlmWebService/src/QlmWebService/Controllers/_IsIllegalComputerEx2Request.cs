/*
 * Adds an integer computerType, 0 by default, on top of _IsIllegalComputerExRequest;
 * _IsIllegalComputerEx3Request extends it further.
 */
namespace QlmWebService.Controllers
{
    public class _IsIllegalComputerEx2Request : _IsIllegalComputerExRequest
    {
        private int computerTypeField;

        public int computerType
        {
            get
            {
                return this.computerTypeField;
            }
            set
            {
                this.computerTypeField = value;
            }
        }
    }
}
