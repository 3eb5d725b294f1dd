/*
 * Holds one activation-key and computer-ID pair together with a permission value and a deleted
 * flag. Each setter raises PropertyChanged with the property's name, but only when the value
 * actually changes. Key and ID are upper-cased both when stored and when read, and a null value
 * reads back as an empty string. The constructors set the fields directly, so building an object
 * raises no events. The context is not used except by the write-only ConnectionString, which
 * passes the value into it.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace QlmServerUtils
{
    /// <summary>   Qlm computer property. </summary>
    public class QlmComputerProperty : INotifyPropertyChanged
    {
        /// <summary>
        /// Gives names to the values Permissions holds.
        /// </summary>
        public enum EPermissions
        {
            Denied = 0,
            Allowed = 1,
            /// <summary>
            /// -1 is also the starting value of the permissions field, so a new object reads as
            /// Undefined.
            /// </summary>
            Undefined = -1
        }


        #region Private Fields
        /// <summary>   The this sub name. </summary>
        private const string THIS_SUB_NAME = "QlmComputerProperty";

        // activation key
        private string strActivationKey;

        // computer ID
        private string strComputerID;

        // permissions
        private int iPermissions = -1;

        /// <summary>
        /// Used only for the flag state and change events; nothing in this class removes or
        /// persists anything.
        /// </summary>
        private bool _deleted;

        /// <summary>   manager for qlm. </summary>
        private QlmServerHelper.QlmContext qlm;

        #endregion

        #region INotifyPropertyChanged Impl.

        /// <summary>   Event queue for all listeners interested in PropertyChanged events.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion


        #region OnPropertyChanged

        private void OnPropertyChanged(string strPropertyName = "")
        {
            // The handler is copied to a local first so that a listener removed between the null
            // check and the call does not leave it null.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }
        #endregion

        #region Public Properties

        public string ActivationKey
        {
            get
            {
                // A null or empty stored key reads as an empty string, so callers never get null
                // back.
                if (string.IsNullOrEmpty(strActivationKey))
                {
                    return string.Empty;
                }
                return strActivationKey.ToUpper();
            }
            set
            {
                // The check compares the stored upper-case text with the raw new value, so setting
                // the same text in another case still raises the event.
                if (strActivationKey != value)
                {
                    strActivationKey = value.ToUpper();
                    OnPropertyChanged("ActivationKey");
                }
            }
        }
    
        public string ComputerID
        {
            get
            {
                if (string.IsNullOrEmpty(strComputerID))
                {
                    return string.Empty;
                }
                return strComputerID.ToUpper();
            }
            set
            {
                if (strComputerID != value)
                {
                    strComputerID = value.ToUpper();
                    OnPropertyChanged("ComputerID");
                }
            }
        }
    
        public bool Deleted
        {
            get
            {
                return _deleted;
            }

            set
            {
                if (_deleted != value)
                {
                    _deleted = value;
                    OnPropertyChanged("Deleted");
                }
            }
        }

        /// <summary>   Gets or sets the permissions. </summary>
        /// <value> The permissions. </value>

        public int Permissions
        {
            get
            {
                return iPermissions;
            }
            // The value is a plain int, so numbers outside EPermissions are accepted.
            set
            {
                if (iPermissions != value)
                {
                    iPermissions = value;
                    OnPropertyChanged("Permissions");
                }
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// This leaves the context null.
        /// </summary>
        public QlmComputerProperty()
        {
        }

        public QlmComputerProperty(QlmServerHelper.QlmContext qlmContext)
        {
            qlm = qlmContext;
        }

        public QlmComputerProperty(QlmServerHelper.QlmContext qlmContext, string activationKey, string computerID, int permissions)
        {
            // Upper-casing here matches what the setters do, so keys and IDs compare the same
            // however they were supplied.
            strActivationKey = activationKey.ToUpper();
            strComputerID = computerID.ToUpper();
            iPermissions = permissions;
            qlm = qlmContext;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// A new object built with key "abc" and ID "pc1" and the permission left at -1 prints
        /// "ActivationKey = ABC, ComputerID = PC1, Permissions = -1".
        /// </summary>
        public override string ToString()
        {
            return ("ActivationKey = " + ActivationKey + ", ComputerID = " + ComputerID + ", Permissions = " + Permissions);
        }

        /// <summary>
        /// Write-only: it sets the connection string on the context object held here and keeps no
        /// copy of its own.
        /// </summary>
        public string ConnectionString
        {
            set
            {
                qlm.QlmConnectString = value;
            }
        }
        #endregion

    }
}
