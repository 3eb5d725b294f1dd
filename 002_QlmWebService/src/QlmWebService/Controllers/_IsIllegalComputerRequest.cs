/*
 * Carries five strings: eActivationKey, computerKey, computerID, computerName and qlmVersion. Each
 * is a plain get/set over a private field with no checks, so any of them may be null or empty.
 * _IsIllegalComputerExRequest, _IsIllegalComputerEx2Request and _IsIllegalComputerEx3Request form
 * a chain, each adding one member to these.
 */
namespace QlmWebService.Controllers
{
    public class _IsIllegalComputerRequest
    {
        private string eActivationKeyField;

        private string computerKeyField;

        private string computerIDField;

        private string computerNameField;

        /// <summary>
        /// qlmVersion is held as a string and is not parsed into numbers, so its format is whatever
        /// the sender supplies.
        /// </summary>
        private string qlmVersionField;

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

        public string computerID
        {
            get
            {
                return this.computerIDField;
            }
            set
            {
                this.computerIDField = value;
            }
        }

        public string computerName
        {
            get
            {
                return this.computerNameField;
            }
            set
            {
                this.computerNameField = value;
            }
        }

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
