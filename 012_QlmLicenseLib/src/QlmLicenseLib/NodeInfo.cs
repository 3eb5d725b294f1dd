using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Class NodeInfo
    /// </summary>
    public class NodeInfo
    {
        #region Declarations

        /// <summary>
        /// Plain mutable holder with no validation: every field can be set to any value
        /// independently, so callers must keep the offline fields consistent themselves.
        /// </summary>
        string nodeName;             // Network or site name.
        string computerName;         // Computer name (machine ID).
        /// <summary>
        /// Defaults to DateTime.MinValue until assigned, so an unset date is indistinguishable from
        /// a real one by type alone.
        /// </summary>
        DateTime activationDate;     // The activation date of the node.
        bool offline;                // Support for offline activation.
        /// <summary>
        /// Only meaningful when offline is true; nothing here clears or checks it when offline is
        /// false.
        /// </summary>
        DateTime offlineStartDate;   // When the offline activation was assigned.
        /// <summary>
        /// The unit is not fixed by this class; zero and negative values are accepted as set.
        /// </summary>
        int offlineDuration;         // How long to stay offline.
        /// <summary>
        /// Strings default to null, not empty, so readers must handle null for any field never
        /// assigned.
        /// </summary>
        string userData1;            // User extendable information.

        #endregion Declarations

        #region Properties

        /// <summary>
        /// Gets or sets the name of the node.
        /// </summary>
        /// <value>The name of the node.</value>
        public string NodeName
        {
            get { return nodeName; }
            set { nodeName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the computer.
        /// </summary>
        /// <value>The name of the computer.</value>
        public string ComputerName
        {
            get { return computerName; }
            set { computerName = value; }
        }

        /// <summary>
        /// Gets or sets the activation date.
        /// </summary>
        /// <value>The activation date.</value>
        public DateTime ActivationDate
        {
            get { return activationDate; }
            set { activationDate = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="NodeInfo"/> is offline.
        /// </summary>
        /// <value><c>true</c> if offline; otherwise, <c>false</c>.</value>
        public bool Offline
        {
            get { return offline; }
            set { offline = value; }
        }

        /// <summary>
        /// Gets or sets the offline start date.
        /// </summary>
        /// <value>The offline start date.</value>
        public DateTime OfflineStartDate
        {
            get { return offlineStartDate; }
            set { offlineStartDate = value; }
        }

        /// <summary>
        /// Gets or sets the offline duration.
        /// </summary>
        /// <value>The offline duration.</value>
        public int OfflineDuration
        {
            get { return offlineDuration; }
            set { offlineDuration = value; }
        }

        /// <summary>
        /// Gets or sets the user data1.
        /// </summary>
        /// <value>The user data1.</value>
        public string UserData1
        {
            get { return userData1; }
            set { userData1 = value; }
        }

        #endregion Properties
    }
}
