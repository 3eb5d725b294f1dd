/*
 * Holds a snapshot of one process: its id, session id and name, plus the account name, domain and
 * SID type that own it. Only the constructor assigns the fields, and the six properties just read
 * them back, so values stay fixed after construction.
 */
using System;

namespace DorveTo
{
    public class ProcessInfo
    {
        int processId;
        int session;

        string name;
        string accountName;
        string domainName;
        string sidKind;

        /// <summary>
        /// The Description texts are metadata read through System.ComponentModel, for example by
        /// property grids; they do not change the returned value.
        /// </summary>
        [System.ComponentModel.Description("Processus ID.")]
        public int Pid
        {
            get
            {
                return processId;
            }
        }

        [System.ComponentModel.Description("ID de la session.")]
        public int SessionId
        {
            get
            {
                return session;
            }
        }

        [System.ComponentModel.Description("Nom du processus.")]
        public string ProcessName
        {
            get
            {
                return name;
            }
        }

        [System.ComponentModel.Description("Compte parent.")]
        public string Account
        {
            get
            {
                return accountName;
            }
        }

        [System.ComponentModel.Description("Domaine parent.")]
        public string Domain
        {
            get
            {
                return domainName;
            }
        }

        [System.ComponentModel.Description("Type du SID.")]
        public string SIDType
        {
            get
            {
                return sidKind;
            }
        }

        /// <summary>
        /// No argument is checked, so null strings pass straight through to the properties.
        /// </summary>
        public ProcessInfo(int pid, int sessionid, string processname, string account, string domain, string sidtype)
        {
            processId = pid;
            session = sessionid;
            name = processname;
            domainName = domain;
            sidKind = sidtype;
            accountName = account;
        }
    }
}
