/*
 * Holds one node's details as a plain mutable record (names, activation date, offline state and
 * one user field), each exposed through a get/set property that stores any value without checks.
 */
namespace QlmLicenseLib
{
    public class NodeInfo
    {
        private string nodeName;
        private string computerName;
        /// <summary>
        /// An unset date keeps the DateTime default, DateTime.MinValue.
        /// </summary>
        private System.DateTime activationDate;
        private bool offline;
        /// <summary>
        /// Nothing ties this to offline, so it may hold a date while the flag is false.
        /// </summary>
        private  System.DateTime offlineStartDate;
        /// <summary>
        /// No unit or range is enforced, so zero or negative values are kept as given.
        /// </summary>
        private int offlineDuration;
        private string userData1;
        public string NodeName {
            get { return nodeName; }
            set { nodeName = value; }
        }
        public string ComputerName {
            get { return computerName; }
            set { computerName = value; }
        }
        public System.DateTime ActivationDate {
            get { return activationDate; }
            set { activationDate = value; }
        }
        public bool Offline {
            get { return offline; }
            set { offline = value; }
        }
        public System.DateTime OfflineStartDate {
            get { return offlineStartDate; }
            set { offlineStartDate = value; }
        }
        public int OfflineDuration {
            get { return offlineDuration; }
            set { offlineDuration = value; }
        }
        public string UserData1 {
            get { return userData1; }
            set { userData1 = value; }
        }
    }
}
