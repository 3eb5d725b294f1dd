/*
 * Carries the activation status and error message of a floating license violation as event data,
 * exposed to COM and hidden from designers and toolboxes.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace QlmLicenseLib
{
    [Guid("54AD5651-9810-4B4E-8A4E-07B4ADEB2311")]
    [ComVisible(true)]
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    public class QlmFloatingLicenseViolationEventArgs : EventArgs, IQlmFloatingLicenseViolationEventArgs
    {
        QlmActivationStatus _status = QlmActivationStatus.Undefined;
        string _errorMessage = String.Empty;


        /// <summary>
        /// The parameter _status shadows the field, so assigning through the Status property is
        /// what reaches the field; a null errorMessage is stored as null, replacing the empty
        /// default.
        /// </summary>
        public QlmFloatingLicenseViolationEventArgs(QlmActivationStatus _status, string errorMessage)
        {
            Status = _status;
            ErrorMessage = errorMessage;
        }


        public QlmActivationStatus Status { get { return _status; } set { _status = value; } }
        public string ErrorMessage { get { return _errorMessage; } set { _errorMessage = value; } }
    }
}
