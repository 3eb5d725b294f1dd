/*
 * Pairs eActivationKey with computerKey, the same two strings that open _IsIllegalComputerRequest,
 * without inheriting from it.
 */
namespace QlmWebService.Controllers
{
    public class _ResolveIllegalComputerRequest
    {
        private string eActivationKeyField;

        /// <summary>
        /// Null until set, and no check ties it to the activation key.
        /// </summary>
        private string computerKeyField;

        public string eActivationKey
        {
            get
            {
                return this.eActivationKeyField;
            }
            set
            {
                this.eActivationKeyField = value;
            }
        }

        public string computerKey
        {
            get
            {
                return this.computerKeyField;
            }
            set
            {
                this.computerKeyField = value;
            }
        }
    }
}
