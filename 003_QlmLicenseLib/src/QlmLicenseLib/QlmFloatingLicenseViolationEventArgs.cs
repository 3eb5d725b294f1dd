/*
 * Event data holding an activation status and an error message, exposed to COM with a fixed GUID
 * and hidden from designers and the toolbox.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmLicenseLib
{
    [Guid("54AD5651-9810-4B4E-8A4E-07B4ADEB2311")]
    [ComVisible(true)]
    [DesignTimeVisible(false), ToolboxItem(false)]
    public class QlmFloatingLicenseViolationEventArgs : EventArgs, IQlmFloatingLicenseViolationEventArgs
    {
        /// <summary>
        /// Stays Undefined only if a caller later assigns it; the constructor always overwrites it.
        /// </summary>
        private QlmActivationStatus _status = QlmActivationStatus.Undefined;
        private string _errorMessage = String.Empty;

        /// <summary>
        /// The parameter shares the field's name, so the body writes through the properties rather
        /// than to the field directly.
        /// </summary>
        public QlmFloatingLicenseViolationEventArgs(QlmActivationStatus _status, string errorMessage)
        {
            this.Status = _status;
            this.ErrorMessage = errorMessage;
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
