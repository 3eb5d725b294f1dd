/*
 * Carries the activation status and error message for a floating license violation event. The
 * property setters can replace both values after the constructor sets them. The class is exposed
 * to COM under a fixed GUID and hidden from design-time tools.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [ComVisible(true)]
    [Guid("54AD5651-9810-4B4E-8A4E-07B4ADEB2311")]
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class QlmFloatingLicenseViolationEventArgs : EventArgs, IQlmFloatingLicenseViolationEventArgs
    {
        private QlmActivationStatus _status;
        /// <summary>
        /// Empty by default, but the constructor replaces it with whatever errorMessage it
        /// receives, null included.
        /// </summary>
        private string _errorMessage = String.Empty;
        /// <summary>
        /// The constructor of a QlmFloatingLicenseViolationEventArgs object.
        /// </summary>
        public QlmFloatingLicenseViolationEventArgs(QlmActivationStatus _status, String errorMessage)
        {
            this._status = _status;
            this._errorMessage = errorMessage;
        }

        public QlmActivationStatus Status
        {
            set { _status = value; }
            get { return (_status); }
        }

        public string ErrorMessage
        {
            set { _errorMessage = value; }
            get { return (_errorMessage); }
        }
    }
}
