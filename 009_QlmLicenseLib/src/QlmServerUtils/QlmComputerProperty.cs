using System;
using System.Data.OleDb;
using System.ComponentModel;
using QlmContext = QlmServerHelper.QlmContext;

namespace QlmServerUtils
{
    /// <summary>
    /// A class that defines a ComputerID which is blocked or allowed
    /// </summary>
    public class QlmComputerProperty : INotifyPropertyChanged
    {
        #region Member Variables

        private const string QlmComputerPropertyTag = "QlmComputerProperty";

        private string m_ActivationKey;
        private string m_ComputerID;
        /// <summary>
        /// New entries start as Undefined (-1), which IsComputerIDBlocked treats the same as
        /// Allowed.
        /// </summary>
        private int m_Permissions = (int)EPermissions.Undefined;
        private bool m_Deleted = false;

        /// <summary>
        /// Event for property changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raise event when a property changed
        /// </summary>
        /// <param name="name"></param>
        private void PropertyChange(string name = "")
        {
            // Handlers receive the property name so bound lists can refresh the changed column;
            // with no subscribers nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        private QlmContext _qlmContext;

        #endregion

        #region PublicMethods

        /// <summary>
        /// default constructor
        /// </summary>
        public QlmComputerProperty()
        {
        }

        /// <summary>
        /// Constructor with qlm context
        /// </summary>
        /// <param name="qlmContext"></param>
        public QlmComputerProperty(QlmContext qlmContext)
        {
            _qlmContext = qlmContext;
        }

        /// <summary>
        /// Constructor with initial setup
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="activationKey"></param>
        /// <param name="computerID"></param>
        /// <param name="permissions"></param>
        public QlmComputerProperty(QlmContext qlmContext, string activationKey, string computerID, int permissions)
        {
            // A null key or ID throws here. Values are stored trimmed so lookups and database
            // calls never carry surrounding spaces.
            m_ActivationKey = activationKey.Trim();
            m_ComputerID = computerID.Trim();
            m_Permissions = permissions;
            _qlmContext = qlmContext;
        }

        /// <summary>
        /// string of activation key
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ActivationKey;
        }

        /// <summary>
        /// Set database connection string
        /// </summary>
        /// <value></value>
        public string ConnectionString
        {
            set
            {
                // Throws if the instance was built with the default constructor, since no context
                // exists to receive the value.
                _qlmContext.ConnectionString = value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// get or set activation key this computer id belongs too
        /// </summary>
        /// <value></value>
        public string ActivationKey
        {
            get
            {
                // A null key reads as empty so callers can call Trim or Replace on the result
                // without a null check.
                if (string.IsNullOrEmpty(m_ActivationKey)) return string.Empty;
                return m_ActivationKey.Trim();
            }
            set
            {
                // The comparison uses the raw value, so assigning " A" over "A" still raises a
                // change event even though "A" is stored again. A null value throws from Trim.
                if (m_ActivationKey != value)
                {
                    m_ActivationKey = value.Trim();
                    PropertyChange("ActivationKey");                    
                }
            }
        }

        /// <summary>
        /// get or set computer ID
        /// </summary>
        /// <value></value>
        public string ComputerID
        {
            get
            {
                if (string.IsNullOrEmpty(m_ComputerID)) return string.Empty;
                return m_ComputerID.Trim();
            }
            set
            {
                // Same rule as ActivationKey: the check is on the untrimmed value and null throws.
                if (m_ComputerID != value)
                {
                    m_ComputerID = value.Trim();
                    PropertyChange("ComputerID");                    
                }
            }
        }

        /// <summary>
        /// Get or set the permissions of this 
        /// </summary>
        /// <value></value>
        public int Permissions
        {
            get
            {
                return m_Permissions;
            }
            set
            {
                // An event is raised only on a real change, so repeated assignments of the same
                // value stay silent.
                if (m_Permissions != value)
                {
                    m_Permissions = value;
                    PropertyChange("Permissions");
                }
            }
        }

        /// <summary>
        /// Get or set deleted flag
        /// </summary>
        /// <value></value>
        public bool Deleted
        {
            get
            {
                return m_Deleted;
            }
            set
            {
                if (m_Deleted != value)
                {
                    m_Deleted = value;
                    PropertyChange("Deleted");
                }
            }
        }

        #endregion

        #region EPermissions
        /// <summary>
        /// Enumeration class to define the permissions
        /// </summary>
        public enum EPermissions
        {
            /// <summary>
            /// Stored as an int in the database and in XML. Undefined and Allowed both mean not
            /// blocked; any other stored value blocks an exact match.
            /// </summary>
            Denied = 0,
            Allowed = 1,
            Undefined = (int) -1
        }
        #endregion
    }
}
