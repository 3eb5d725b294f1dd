/*
 * Carries seven request parameters: five strings (eActivationKey, computerKey, computerID,
 * computerName and qlmVersion), the bool autoActivate and the int computerType. Each property
 * reads and writes its private field directly with no validation. Unset strings are therefore
 * null, autoActivate is false and computerType is 0.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP
{
    public class IsIllegalComputerEx2Request
    {
        private string _eActivationKey;
        private string _computerKey;
        private string _computerID;
        private string _computerName;
        private string _qlmVersion;
        /// <summary>
        /// A request that never sets this carries false. A bool cannot express an absent value, so
        /// an unset flag looks the same as an explicit false.
        /// </summary>
        private bool _autoActivate;
        private int _computerType;


        public string eActivationKey
        {
            get { return this._eActivationKey; }
            set { this._eActivationKey = value; }
        }

        public string computerKey
        {
            get { return this._computerKey; }
            set { this._computerKey = value; }
        }

        public string computerID
        {
            get { return this._computerID; }
            set { this._computerID = value; }
        }

        public string computerName
        {
            get { return this._computerName; }
            set { this._computerName = value; }
        }

        public string qlmVersion
        {
            get { return this._qlmVersion; }
            set { this._qlmVersion = value; }
        }

        public bool autoActivate
        {
            get { return this._autoActivate; }
            set { this._autoActivate = value; }
        }

        public int computerType
        {
            get { return this._computerType; }
            set { this._computerType = value; }
        }
    }
}
