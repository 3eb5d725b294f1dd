/*
 * Carries the activation status and error message for a floating-license violation event, exposed
 * to COM through its interface and hidden from the designer and toolbox.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [ComVisible(true)]
    [Guid("54AD5651-9810-4B4E-8A4E-07B4ADEB2311")]
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    public class QlmFloatingLicenseViolationEventArgs : EventArgs, IQlmFloatingLicenseViolationEventArgs
    {
        public QlmFloatingLicenseViolationEventArgs(QlmActivationStatus _status, string errorMessage)
        {
            this.status = _status;
            this.errorMessage = errorMessage;
        }

        public QlmActivationStatus Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }
            set
            {
                this.errorMessage = value;
            }
        }

        private QlmActivationStatus status;

        /// <summary>
        /// Defaults to empty, but the constructor replaces it with whatever message is passed, null
        /// included.
        /// </summary>
        private string errorMessage = string.Empty;
    }
}
