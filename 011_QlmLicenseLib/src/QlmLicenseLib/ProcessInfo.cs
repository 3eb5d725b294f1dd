/*
 * Holds one process's ID, session, name and owning account details as a read-only record: the
 * constructor fills every field once, and the getter-only properties expose them, each tagged with
 * a System.ComponentModel Description.
 */
using System;

namespace QlmLicenseLib
{
    public class ProcessInfo
    {
        /// <summary>
        /// Backing fields are assigned only in the constructor and have no setters, so an instance
        /// never changes after creation.
        /// </summary>
        private int id;
        private int sessionid;
        private string processname;
        private string account;
        private string domain;
        private string sidtype;


        [System.ComponentModel.Description("Processus ID.")]
        public int Pid { get { return this.id; } }
        [System.ComponentModel.Description("ID de la session.")]
        public int SessionId { get { return this.sessionid; } }
        [System.ComponentModel.Description("Nom du processus.")]
        public string ProcessName { get { return this.processname; } }
        [System.ComponentModel.Description("Compte parent.")]
        public string Account { get { return this.account; } }
        [System.ComponentModel.Description("Domaine parent.")]
        public string Domain { get { return this.domain; } }
        [System.ComponentModel.Description("Type du SID.")]
        public string SIDType { get { return this.sidtype; } }

        /// <summary>
        /// Arguments are stored as given without validation, so null or empty strings come back
        /// unchanged from the properties.
        /// </summary>
        public ProcessInfo(int pid, int sessionid, string processname, string account, string domain, string sidtype)
        {
            this.id = pid;
            this.sessionid = sessionid;
            this.processname = processname;
            this.account = account;
            this.domain = domain;
            this.sidtype = sidtype;
        }
    }
}
