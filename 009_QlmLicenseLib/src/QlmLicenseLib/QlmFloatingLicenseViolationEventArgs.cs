using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// Null object which signals the main program that one or more floating license checkouts violated
    /// the number of floating license seat count
    /// </summary>
    [Guid("54ad5651-9810-4b4e-8a4e-07b4adeb2311")]
    [ComVisible(true)]
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    public class QlmFloatingLicenseViolationEventArgs : EventArgs, IQlmFloatingLicenseViolationEventArgs
    {
        /// <summary>
        /// The status and message are set by the constructor and can be changed through the
        /// properties by whoever handles the event.
        /// </summary>
        QlmActivationStatus status;
        private string errorMessage = string.Empty;

        /// <summary>
        /// Constructor.  
        /// </summary>
        /// <param name="_status"></param>
        public QlmFloatingLicenseViolationEventArgs(QlmActivationStatus _status, string errorMessage)
        {
            status = _status;
            this.errorMessage = errorMessage;
            
        }

        /// <summary>
        /// Public read-write property returning the licence violation state.
        /// We should want to restart the floating license libary when this is here.
        /// </summary>
        public QlmActivationStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
            }
        }
    }
}
