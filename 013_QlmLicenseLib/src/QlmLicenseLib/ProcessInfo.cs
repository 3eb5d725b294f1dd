/*
 * Holds a snapshot of one process's details: its ID, session ID, name, owning account and domain,
 * and SID type. The constructor sets every value once, and the get-only properties expose them
 * unchanged.
 */
using System;
using System.ComponentModel;

namespace QlmLicenseLib
{
    public class ProcessInfo
    {
        /// <summary>
        /// These fields are assigned only in the constructor, so an instance keeps the values it
        /// was created with.
        /// </summary>
        private int pid;

        private int sessionId;

        private string processName;

        private string account;

        private string domain;

        private string sidType;

        /// <summary>
        /// The French Description labels are metadata read through System.ComponentModel and do not
        /// change the returned values.
        /// </summary>
        [Description("Processus ID.")]
        public int Pid
        {
            get
            {
                return pid;
            }
        }

        [Description("ID de la session.")]
        public int SessionId
        {
            get
            {
                return sessionId;
            }
        }

        [Description("Nom du processus.")]
        public string ProcessName
        {
            get
            {
                return processName;
            }
        }

        [Description("Compte parent.")]
        public string Account
        {
            get
            {
                return account;
            }
        }

        [Description("Domaine parent.")]
        public string Domain
        {
            get
            {
                return domain;
            }
        }

        [Description("Type du SID.")]
        public string SIDType
        {
            get
            {
                return sidType;
            }
        }

        /// <summary>
        /// Arguments are stored without validation, so a null string comes back as null from its
        /// property. Account, domain and SID type are all strings, so passing them in the wrong
        /// order still compiles.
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
