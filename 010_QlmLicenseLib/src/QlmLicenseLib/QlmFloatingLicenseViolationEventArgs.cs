/*
 * Event data carrying an activation status and an error message, exposed to COM through its
 * interface under a fixed GUID. Both values are set by the constructor and can be replaced later
 * through the property setters.
 */
using System;
using Microsoft.Win32;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// Floating license violation arguments.
    /// </summary>
    [ComVisible(true)]
    [Guid("54AD5651-9810-4B4E-8A4E-07B4ADEB2311")]
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
	public class QlmFloatingLicenseViolationEventArgs : EventArgs,
        IQlmFloatingLicenseViolationEventArgs
	{
        private QlmActivationStatus _status;
        /// <summary>
        /// The empty default is overwritten by the constructor with whatever is passed in,
        /// including null.
        /// </summary>
        private string _errorMessage = string.Empty;

        public QlmFloatingLicenseViolationEventArgs(
            QlmActivationStatus _status, string errorMessage)
        {
            this._status = _status;
            this._errorMessage = errorMessage;
        }

    	public QlmActivationStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }
    }
}
