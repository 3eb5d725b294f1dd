/*
 * Holds one activation key and computer ID pairing with an integer permission value and a deleted
 * flag. Each setter raises a PropertyChanged notification when it changes a stored value. Getters
 * return trimmed text, or an empty string when nothing is stored. The constructors set fields
 * directly, so they raise no notifications.
 */
using System;
using System.ComponentModel;
using QlmServerHelper;

namespace QlmServerUtils
{
    public class QlmComputerProperty : INotifyPropertyChanged
    {
        private const string TAG = "QlmComputerProperty";

        public enum EPermissions : int
        {
            Denied = 0,
            Allowed = 1,
            Undefined = -1
        }

        private string actKey;
        private string computerID;
        /// <summary>
        /// Starts as EPermissions.Undefined (-1); the Permissions property accepts any int, not
        /// only the enum's three values.
        /// </summary>
        private int permissions = (int)EPermissions.Undefined;
        private bool isDeleted = false;
        private QlmContext m_qlmContext;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName = "")
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from turning it null
            // between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler == null)
                return;
            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public string ActivationKey
        {
            get
            {
                if (string.IsNullOrEmpty(actKey))
                {
                    return string.Empty;
                }
                else
                {
                    return actKey.Trim();
                }
            }
            set
            {
                // The raw value is compared with the stored trimmed text, so setting " ABC " when
                // "ABC" is stored still raises a notification; assigning null when a key is stored
                // throws NullReferenceException from Trim.
                if (actKey != value)
                {
                    actKey = value.Trim();

                    OnPropertyChanged("ActivationKey");
                }
            }
        }

        public string ComputerID
        {
            get
            {
                if (string.IsNullOrEmpty(computerID))
                {
                    return string.Empty;
                }
                else
                {
                    return computerID.Trim();
                }
            }
            set
            {
                // Same rule as ActivationKey: the comparison happens before trimming, and null
                // cannot be assigned over a stored ID.
                if (computerID != value)
                {
                    computerID = value.Trim();

                    OnPropertyChanged("ComputerID");
                }
            }
        }

        public int Permissions
        {
            get
            {
                return this.permissions;
            }
            set
            {
                if (this.permissions != value)
                {
                    this.permissions = value;

                    OnPropertyChanged("Permissions");
                }
            }
        }

        public QlmComputerProperty()
        {
        }

        public QlmComputerProperty(QlmContext qlmContext)
        {
            this.m_qlmContext = qlmContext;
        }

        public QlmComputerProperty(QlmContext qlmContext, string activationKey, string computerID, int permissions)
        {
            // Both strings must be non-null, since they are trimmed here.
            this.actKey = activationKey.Trim();
            this.computerID = computerID.Trim();
            this.m_qlmContext = qlmContext;
            this.permissions = permissions;
        }

        public override string ToString()
        {
            return this.ActivationKey;
        }

        public string ConnectionString
        {
            set
            {
                // Write-only; it changes the context passed to the constructor, and throws
                // NullReferenceException on an instance made with the parameterless constructor.
                this.m_qlmContext.ConnectionString = value;
            }
        }

        public bool Deleted
        {
            get
            {
                return this.isDeleted;
            }
            set
            {
                // Only marks the entry; nothing here removes or persists it.
                if (this.isDeleted != value)
                {
                    this.isDeleted = value;
                    OnPropertyChanged("Deleted");
                }
            }
        }
    }
}
