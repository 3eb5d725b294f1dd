/*
 * Holds one enumerated process: its ID, session, executable name, owning account and domain, and
 * SID type name. All are set once by the constructor and exposed through read-only properties that
 * carry Description attributes.
 */
using System;
using System.ComponentModel;

namespace QlmLicenseLib
{
    /// <summary>
    /// Informations about the processus: pid, session id, process name, account, domain, SID type.
    /// </summary>
    public class ProcessInfo
    {
        int sessionId, pid;
        String processname, account, domain, sidtype;

        [Description("Processus ID.")]
        public int Pid { get { return pid; } }

        [Description("ID de la session.")]
        public int SessionId { get { return sessionId; } }

        [Description("Nom du processus.")]
        public String ProcessName { get { return processname; } }

        [Description("Compte parent.")]
        public String Account { get { return account; } }

        [Description("Domaine parent.")]
        public String Domain { get { return domain; } }

        [Description("Type du SID.")]
        public String SIDType { get { return sidtype; } }

        /// <summary>
        /// Takes pid before sessionid, the reverse of the field declaration order;
        /// GetAllAccountProcesses passes the SID type already converted to its enum name.
        /// </summary>
        public ProcessInfo(int pid, int sessionid, String processname, String account, String domain, String sidtype)
        {
            this.pid = pid;
            this.sessionId = sessionid;
            this.processname = processname;
            this.account = account;
            this.domain = domain;
            this.sidtype = sidtype;
        }
    }
}
