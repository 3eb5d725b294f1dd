/*
 * Holds one computer's permission entry for an activation key as an object that raises change
 * notifications. Each setter stores a trimmed value and raises PropertyChanged only when the
 * incoming value differs from the stored one, using a name from the string table. The two string
 * getters return an empty string for null. The connection string is not kept here but written into
 * the context.
 */
using System;

namespace QlmServerUtils
{
    public class QlmComputerProperty : System.ComponentModel.INotifyPropertyChanged
    {
        private const string MODULENAME = "QlmComputerProperty";

        public enum EPermissions : int
        {
            Denied = 0,
            Allowed = 1,
            Undefined = -1
        }

        private string m_activationKey;

        private string m_computerID;

        /// <summary>
        /// Starts as Undefined (-1) until a constructor or setter supplies a value, and Permissions
        /// accepts any int, not only EPermissions members.
        /// </summary>
        private int m_permissions = (int)EPermissions.Undefined;

        private bool m_deleted = false;

        private QlmServerHelper.QlmContext m_qlmContext;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string name = "")
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave it null.
            System.ComponentModel.PropertyChangedEventHandler changedEvent = this.PropertyChanged;
            if (changedEvent == null)
            {
                return;
            }

            changedEvent(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        public string ActivationKey
        {
            get
            {
                if (string.IsNullOrEmpty(this.m_activationKey))
                {
                    return string.Empty;
                }

                return this.m_activationKey.Trim();
            }
            set
            {
                if (this.m_activationKey != value)
                {
                    // The value is stored trimmed, so " K " is kept and returned as "K".
                    this.m_activationKey = value.Trim();
                    this.NotifyPropertyChanged(StringTable.Lookup(104089));
                }
            }
        }

        public string ComputerID
        {
            get
            {
                if (string.IsNullOrEmpty(this.m_computerID))
                {
                    return string.Empty;
                }

                return this.m_computerID.Trim();
            }
            set
            {
                if (this.m_computerID != value)
                {
                    this.m_computerID = value.Trim();
                    this.NotifyPropertyChanged(StringTable.Lookup(100715));
                }
            }
        }

        public int Permissions
        {
            get { return this.m_permissions; }
            set
            {
                if (this.m_permissions != value)
                {
                    this.m_permissions = value;
                    this.NotifyPropertyChanged(StringTable.Lookup(100676));
                }
            }
        }

        /// <summary>
        /// Leaves every field at its default: empty strings on read, Undefined permissions, not
        /// deleted and no context.
        /// </summary>
        public QlmComputerProperty()
        {
        }

        public QlmComputerProperty(QlmServerHelper.QlmContext qlmContext)
        {
            this.m_qlmContext = qlmContext;
        }

        public QlmComputerProperty(QlmServerHelper.QlmContext qlmContext, string activationKey, string computerID, int permissions)
        {
            // Inputs are trimmed here as in the setters, but no PropertyChanged is raised during
            // construction.
            this.m_activationKey = activationKey.Trim();

            this.m_computerID = computerID.Trim();

            this.m_qlmContext = qlmContext;

            this.m_permissions = permissions;
        }

        public override string ToString()
        {
            return String.Format(StringTable.Lookup(107884), GetType().Name, this.m_activationKey, this.m_computerID, this.m_permissions, this.m_deleted);
        }

        public string ConnectionString
        {
            // Write-only: the value goes into the context passed at construction, not into this
            // object.
            set
            {
                QlmServerHelper.QlmServerHelper.SetConnectionStringInContext(this.m_qlmContext, value);
            }
        }

        /// <summary>
        /// This is only a flag with change notification, and setting it removes nothing by itself.
        /// </summary>
        public bool Deleted
        {
            get { return this.m_deleted; }
            set
            {
                if (this.m_deleted != value)
                {
                    this.m_deleted = value;
                    this.NotifyPropertyChanged(StringTable.Lookup(100680));
                }
            }
        }
    }
}
