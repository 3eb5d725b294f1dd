/*
 * Holds five string parameters, eActivationKey, computerKey, computerID, computerName and
 * qlmVersion, as pass-through properties, with no autoActivate flag or computerType. All of them
 * start as null and are stored exactly as given.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP
{
    public class IsIllegalComputerRequest
    {
        private string _eActivationKey;
        private string _computerKey;
        private string _computerID;
        private string _computerName;
        /// <summary>
        /// qlmVersion is stored as a raw string. Nothing here parses or compares it, so any format
        /// is accepted.
        /// </summary>
        private string _qlmVersion;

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
    }
}
