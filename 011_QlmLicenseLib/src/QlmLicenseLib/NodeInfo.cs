/*
 * Holds the details of one node (names, activation date, an offline flag with its start date and
 * duration, and one user data string), each exposed through a get/set property over a private
 * field, with no checks or derived values.
 */
using System;

namespace QlmLicenseLib
{
    public class NodeInfo
    {
        #region Members

        /// <summary>
        /// Nothing here initializes the fields, so strings start as null, the flag as false, dates
        /// as DateTime.MinValue and the duration as zero.
        /// </summary>
        private string strNodeName;
        private string strComputerName;
        private DateTime activationDate;
        private bool blOffline;
        private DateTime offlineStartTime;
        private int iOfflineAuthorizationPeriod;
        private string strUserData;

        #endregion members

        #region Properties

        public string NodeName
        {
            get { return strNodeName; }
            set { strNodeName = value; }
        }

        public string ComputerName
        {
            get { return strComputerName; }
            set { strComputerName = value; }
        }

        public DateTime ActivationDate
        {
            get { return activationDate; }
            set { activationDate = value; }
        }

        public bool Offline
        {
            get { return blOffline; }
            set { blOffline = value; }
        }

        /// <summary>
        /// Returns and stores offlineStartTime as given, time part included.
        /// </summary>
        public DateTime OfflineStartDate
        {
            get { return offlineStartTime; }
            set { offlineStartTime = value; }
        }

        /// <summary>
        /// Backs onto iOfflineAuthorizationPeriod; no unit or range is enforced, so negative values
        /// are kept.
        /// </summary>
        public int OfflineDuration
        {
            get { return iOfflineAuthorizationPeriod; }
            set { iOfflineAuthorizationPeriod = value; }
        }

        public string UserData1
        {
            get { return strUserData; }
            set { strUserData = value; }
        }

        #endregion
    }
}
