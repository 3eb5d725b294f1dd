/*
 * Carries five string parameters plus the bool autoActivate, each exposed as a get/set property
 * over a private field. Nothing is validated: strings default to null and autoActivate defaults to
 * false.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP
{
    public class IsIllegalComputerExRequest
    {
        private string _eActivationKey;
        private string _computerKey;
        private string _computerID;
        private string _computerName;
        private string _qlmVersion;
        /// <summary>
        /// Unlike IsIllegalComputerEx2Request, this request has no computerType. This bool field
        /// cannot distinguish an unset value from an explicit false.
        /// </summary>
        private bool _autoActivate;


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
    }
}
