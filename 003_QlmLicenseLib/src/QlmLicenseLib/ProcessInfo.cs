/*
 * Holds a read-only record of one process: its id, session id and name, plus an account, domain
 * and SID type tied to it, all set once by the constructor and exposed only through getters.
 */
using System;

namespace QlmLicenseLib
{
    public class ProcessInfo
    {
        private int _Pid;
        private int _SessionId;
        private string _ProcessName;
        private string _Account;
        private string _Domain;
        private string _SIDType;

        /// <summary>
        /// The Description attributes hold French labels that reflection-based consumers, such as
        /// property grids, can display.
        /// </summary>
        [System.ComponentModel.Description("Processus ID.")]
        public int Pid { get { return _Pid; } }
        [System.ComponentModel.Description("ID de la session.")]
        public int SessionId { get { return _SessionId; } }
        [System.ComponentModel.Description("Nom du processus.")]
        public string ProcessName { get { return _ProcessName; } }
        [System.ComponentModel.Description("Compte parent.")]
        public string Account { get { return _Account; } }
        [System.ComponentModel.Description("Domaine parent.")]
        public string Domain { get { return _Domain; } }
        [System.ComponentModel.Description("Type du SID.")]
        public string SIDType { get { return _SIDType; } }

        /// <summary>
        /// Stores each argument as given, without validation, so null strings stay null in the
        /// getters.
        /// </summary>
        public ProcessInfo(int pid, int sessionid, string processname, string account, string domain, string sidtype)
        {
            _Pid = pid;
            _SessionId = sessionid;
            _ProcessName = processname;
            _Account = account;
            _Domain = domain;
            _SIDType = sidtype;
        }
    }
}
