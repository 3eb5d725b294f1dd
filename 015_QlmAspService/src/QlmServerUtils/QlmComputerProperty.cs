/*
 * Holds one computer's activation key, computer identifier, permission level and deleted flag.
 * Setters raise PropertyChanged with the property's name when the incoming value differs from the
 * stored field. Key and identifier values pass through QlmUtils.DecryptString when stored (in
 * setters and the full constructor) and again when read. Blank stored values read back as empty
 * strings. The QlmContext given to a constructor is used only by the write-only ConnectionString
 * property.
 */
using QlmServerHelper;
using System.ComponentModel;

namespace QlmServerUtils
{
    public class QlmComputerProperty : INotifyPropertyChanged
    {
        //PropertyModified
        private const string PropertyModified = "QlmComputerProperty";

        //PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string Property = "")
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler == null)
            {
                return;
            }
            handler(this, new PropertyChangedEventArgs(Property));
        }
        private string mActivationKey;
        public string ActivationKey
        {
            get {
                // Null, empty or whitespace stored values return empty without calling
                // DecryptString.
                if (string.IsNullOrWhiteSpace(mActivationKey) == true)
                {
                    return string.Empty;
                }
                return QlmUtils.DecryptString(mActivationKey);
            }
            set {
                // The comparison is against the stored field, not the getter's result, so the
                // event depends on the raw incoming value.
                if (mActivationKey != value)
                {
                    mActivationKey = QlmUtils.DecryptString( value);
                    OnPropertyChanged( "ActivationKey");
                }
            }
        }
        private string mComputerID;
        public string ComputerID
        {
            get {
                if (string.IsNullOrWhiteSpace(mComputerID)==true)
                {
                    return string.Empty;
                }
                return QlmUtils.DecryptString(mComputerID);
            }
            set {
                if (mComputerID != value)
                {
                    mComputerID = QlmUtils.DecryptString(value);
                    OnPropertyChanged( "ComputerID");
                }
            }
        }
        /// <summary>
        /// Starts as Undefined (-1); the property is an int, so values outside the enum are
        /// accepted.
        /// </summary>
        private int mPermissions = (int)EPermissions.Undefined;
        /// <summary>
        /// Denied is 0 and Allowed is 1 by implicit numbering; Undefined is set to -1 explicitly.
        /// </summary>
        public enum EPermissions
        {
            Denied,
            Allowed,
            Undefined = -1,
        }
        public int Permissions
        {
            get {
                return mPermissions;
            }
            set {
                if (mPermissions != value)
                {
                    mPermissions = value;
                    OnPropertyChanged( "Permissions");
                }
            }
        }
        private QlmContext mQlmContext;
        /// <summary>
        /// Leaves the context null, which ConnectionString then passes on.
        /// </summary>
        public QlmComputerProperty()
        {

        }
        public QlmComputerProperty(QlmContext qlmContext)
        {
            mQlmContext = qlmContext;
        }
        /// <summary>
        /// Fields are assigned directly, so no PropertyChanged is raised during construction.
        /// </summary>
        public QlmComputerProperty(QlmContext qlmContext, string activationKey, string computerID, int permissions)
        {
            mActivationKey = QlmUtils.DecryptString(activationKey);
            mQlmContext = qlmContext;
            mPermissions = permissions;
            mComputerID = QlmUtils.DecryptString(computerID);
        }
        public override string ToString()
        {
            // Reads through the getters, so key and identifier appear as the getters return them.
            return "ActivationKey:" + ActivationKey + ", ComputerID:" + ComputerID + ", Permissions" + Permissions;
        }
        public string ConnectionString
        {
            set
            {
                // Forwards the stored context, which is null after the parameterless constructor.
                QlmUtils.fnSetDbConnectionString(this.mQlmContext, value);
            }
        }
        private bool mDeleted = false;
        /// <summary>
        /// Setting this only stores the flag and raises PropertyChanged; this class takes no other
        /// action on it.
        /// </summary>
        public bool Deleted
        {
            get
            {
                return mDeleted;    
            }
            set {
                if (mDeleted != value)
                {
                    mDeleted = value;
                    OnPropertyChanged("Deleted");
                }
            }

        }
    }
}
