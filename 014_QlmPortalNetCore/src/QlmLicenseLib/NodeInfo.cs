/*
 * Holds one node's record as plain get/set properties with no checks, covering its names,
 * activation date, an offline flag with its start date and duration, and one free-form user data
 * string.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


namespace QlmLicenseLib {
	public class NodeInfo {
        /// <summary>
        /// Until set, the strings stay null, the dates DateTime.MinValue, Offline false and
        /// OfflineDuration zero.
        /// </summary>
        public NodeInfo() {}      
		string m_nodeName;
		public string NodeName {
			get {return m_nodeName;}
			set {m_nodeName = value;}
		}
		string m_computerName;
		public string ComputerName {
			get {return m_computerName;}
			set {m_computerName = value;}
		}
		DateTime m_activationDate;
		public DateTime ActivationDate {
			get {return m_activationDate;}
			set {m_activationDate = value;}
		}
		bool m_offline;
		public bool Offline {
			get {return m_offline;}
			set {m_offline = value;}
		}
		/// <summary>
		/// Nothing here ties this date or OfflineDuration to Offline being true.
		/// </summary>
		DateTime m_offlineStartDate;
		public DateTime OfflineStartDate {
			get {return m_offlineStartDate;}
			set {m_offlineStartDate = value;}
		}
		int m_offlineDuration;
		public int OfflineDuration {
			get {return m_offlineDuration;}
			set {m_offlineDuration = value;}
		}
		string m_userData1;
		public string UserData1 {
			get {return m_userData1;}
			set {m_userData1 = value;}
		}
	}
}
