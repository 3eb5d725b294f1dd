using System;
using System.Runtime.InteropServices;


namespace QlmLicenseLib
{
    /// <summary>
    /// The event args associated with the floating license violation event arguments.
    /// </summary>
    [ComVisible(true)]
    [Guid("54AD5651-9810-4B4E-8A4E-07B4ADEB2311")]
    [System.ComponentModel.DesignTimeVisible(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class QlmFloatingLicenseViolationEventArgs : System.EventArgs, IQlmFloatingLicenseViolationEventArgs
    {
        /// <summary>
        /// These defaults are always overwritten by the only constructor.
        /// </summary>
        private QlmActivationStatus _status = QlmActivationStatus.Undefined;
        private string _errorMessage = String.Empty;

        /// <summary>
        /// The parameter is named _status like the field, so the field must be reached as
        /// this._status; dropping "this." would assign the parameter to itself and leave Status as
        /// Undefined.
        /// </summary>
        public QlmFloatingLicenseViolationEventArgs(QlmActivationStatus _status, string errorMessage)
        {
            this._status = _status;
            // No null check is made, so ErrorMessage returns null if null is passed, despite the
            // String.Empty default.
            this._errorMessage = errorMessage;
        }

        /// <summary>
        /// The activation status from the license server run time activation.
        /// </summary>
        public QlmActivationStatus Status
        {
            get { return _status;  }
            set {_status = value; }
        }

        /// <summary>
        /// If there are no floating licenses available then an error message string describing what happened is returned.
        /// </summary>
        public String ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

    }
}
