/*
 * Holds one activation key and computer id pair with a permission value and a deleted flag. It
 * notifies listeners through PropertyChanged whenever one of its four settable properties actually
 * changes. Both string properties trim whitespace when stored and return an empty string rather
 * than null. The context is kept only so that its connection string can be set through this
 * object.
 */
using System;
using System.Security.Cryptography;
using System.Web;
using Qlm.Net.Cryptography;
using System.ComponentModel;

namespace QlmServerUtils
{
    public class QlmComputerProperty : INotifyPropertyChanged
	{
        /// <summary>
        /// Undefined (-1) is the default for new objects; Permissions is a plain int, so values
        /// outside this enum are stored as given.
        /// </summary>
        public enum EPermissions
        {
            Denied = 0,
            Allowed = 1,
            Undefined = -1
        }

        private const string CLASS_NAME = "QlmComputerProperty";

        // -- events

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName = "")
        {
            // The handler is copied to a local first so that a subscriber leaving between the null
            // check and the call cannot make the invocation throw.
            var handler = PropertyChanged;
            if (handler is null)
                return;

            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        string activationKey = null;
        string computerID = null;
        int m_nPermissions = (int)EPermissions.Undefined;
        bool m_bDeleted = false;

        QlmServerHelper.QlmContext qlmContext = null;



        public string ActivationKey
        {
            get
            {
                // Null and empty both read as string.Empty, so callers never see null here.
                if (!String.IsNullOrEmpty(activationKey))
                    return activationKey.Trim();
                else
                    return string.Empty;
            }
            set
            {
                // The event fires only when the stored value differs. Assigning null over empty,
                // or the reverse, still counts as a change even though both read the same.
                if (activationKey != value)
                {
                    if (!String.IsNullOrEmpty(value))
                        activationKey = value.Trim();
                    else
                        activationKey = value;

                    OnPropertyChanged("ActivationKey");
                }
            }
        }

        public string ComputerID
        {
            get
            {
                if (!String.IsNullOrEmpty(computerID))
                    return computerID.Trim();
                else
                    return string.Empty;
            }
            set
            {
                if (computerID != value)
                {
                    if (!String.IsNullOrEmpty(value))
                        computerID = value.Trim();
                    else
                        computerID = value;

                    OnPropertyChanged("ComputerID");
                }
            }
        }

        /// <summary>
        /// Write-only and forwarded to the shared context, so it needs a constructor that supplied
        /// a non-null context; after the parameterless constructor, the set throws
        /// NullReferenceException.
        /// </summary>
        public string ConnectionString
        {
            set
            {
                this.qlmContext.ConnectionString = value;
            }
        }

        public int Permissions
        {
            get { return m_nPermissions; }
            set
            {
                if (m_nPermissions != value)
                {
                    m_nPermissions = value;
                    OnPropertyChanged("Permissions");
                }
            }
        }


        public bool Deleted
        {
            get { return m_bDeleted; }
            set
            {
                if (m_bDeleted != value)
                {
                    m_bDeleted = value;
                    OnPropertyChanged("Deleted");
                }
            }
        }

        public QlmComputerProperty()
        {
        }

        public QlmComputerProperty(QlmServerHelper.QlmContext qlmContext)
        {
            this.qlmContext = qlmContext;
        }

        /// <summary>
        /// Fields are assigned directly, so no PropertyChanged events are raised during
        /// construction; a null key or id argument throws on Trim.
        /// </summary>
        public QlmComputerProperty(QlmServerHelper.QlmContext qlmContext, string activationKey, string computerID, int permissions)
        {
            this.activationKey = activationKey.Trim();
            this.qlmContext = qlmContext;
            m_nPermissions = permissions;
            this.computerID = computerID.Trim();
        }

        /// <summary>
        /// Returns the trimmed key, or an empty string when none is set.
        /// </summary>
        public override string ToString()
        {
            return ActivationKey;
        }
	}
}
