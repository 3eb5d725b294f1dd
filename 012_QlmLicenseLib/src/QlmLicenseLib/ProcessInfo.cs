/*
 * Holds one process's ID, session ID, name, owning account, domain and SID type; the constructor
 * sets every value and the properties expose them read-only.
 */
using System.ComponentModel;

namespace QlmLicenseLib
{
    public class ProcessInfo
    {
        private int pid;
        private int sessionId;
        private string processName;
        private string account;
        private string domain;
        /// <summary>
        /// Stored as free text rather than an enum, so any SID type name passes through unchanged.
        /// </summary>
        private string sidType;

        /// <summary>
        /// System.ComponentModel consumers such as a property grid can show these Description texts
        /// beside each property.
        /// </summary>
        [Description("Processus ID.")]
        public int Pid
        {
            get { return pid; }
        }

        [Description("ID de la session.")]
        public int SessionId
        {
            get { return sessionId; }
        }

        [Description("Nom du processus.")]
        public string ProcessName
        {
            get { return processName; }
        }

        [Description("Compte parent.")]
        public string Account
        {
            get { return account; }
        }

        [Description("Domaine parent.")]
        public string Domain
        {
            get { return domain; }
        }

        [Description("Type du SID.")]
        public string SIDType
        {
            get { return sidType; }
        }

        /// <summary>
        /// Values are stored as given without checks, so null strings or negative IDs stay as
        /// passed.
        /// </summary>
        public ProcessInfo(int pid, int sessionid, string processname, string account, string domain, string sidtype)
        {
            this.pid = pid;
            sessionId = sessionid;
            processName = processname;
            this.account = account;
            this.domain = domain;
            sidType = sidtype;
        }
    }
}
