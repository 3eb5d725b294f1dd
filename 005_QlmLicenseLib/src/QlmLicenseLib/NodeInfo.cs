/*
 * Carries one node's activation and offline details as plain read/write properties, with no
 * validation or side effects.
 */
using System;

namespace QlmLicenseLib
{
    public class NodeInfo
    {
        private string nodeName;
        private string computerName;
        /// <summary>
        /// Until assigned, both DateTime fields stay DateTime.MinValue, since nothing here sets
        /// them.
        /// </summary>
        private DateTime activationDate;
        private bool offline;
        private DateTime offlineStartDate;
        /// <summary>
        /// No unit or range is enforced; it starts at zero and negative values are stored as given.
        /// </summary>
        private int offlineDuration;
        private string userData1;

        /// <summary>
        /// Each setter writes its field directly, so null strings are kept and returned as they
        /// are.
        /// </summary>
        public string NodeName
        {
            get { return nodeName; }
            set { nodeName = value; }
        }
        public string ComputerName
        {
            get { return computerName; }
            set { computerName = value; }
        }
        public DateTime ActivationDate
        {
            get { return activationDate; }
            set { activationDate = value; }
        }
        public bool Offline
        {
            get { return offline; }
            set { offline = value; }
        }
        public DateTime OfflineStartDate
        {
            get { return offlineStartDate; }
            set { offlineStartDate = value; }
        }
        public int OfflineDuration
        {
            get { return offlineDuration; }
            set { offlineDuration = value; }
        }
        public string UserData1
        {
            get { return userData1; }
            set { userData1 = value; }
        }
    }
}
