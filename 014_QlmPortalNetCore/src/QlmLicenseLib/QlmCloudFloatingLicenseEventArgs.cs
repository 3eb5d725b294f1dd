/*
 * Carries an error message and error code for cloud floating license events, and is exposed to COM
 * through its fixed ProgId and Guid. The parameterless constructor keeps the field defaults, while
 * the two-argument constructor overwrites both. Each property reads and writes its backing field
 * directly, with no checks.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmLicenseLib
{
    /// <summary>
    /// Floating License EventArgs
    /// </summary>
    [ProgId("Bratelor.QlmCloudFloatingLicenseEventArgs")]
    [ComVisible(true)]
    [Guid("613BACDE-539A-4E2E-96F5-68A6783059D5")]
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    public class QlmCloudFloatingLicenseEventArgs : EventArgs, IQlmCloudFloatingLicenseEventArgs
    {
        /// <summary>
        /// Starts empty, not null, so a handler reading ErrorMessage from a default-constructed
        /// instance gets an empty string.
        /// </summary>
        private string _errorMessage = string.Empty;
        /// <summary>
        /// Defaults to Fault, so an instance built without arguments reports a fault unless
        /// ErrorCode is set afterwards.
        /// </summary>
        private QlmCloudFloatingLicenseErrorCode _errorCode = QlmCloudFloatingLicenseErrorCode.Fault;

        /// <summary>
        /// Constructor for QlmCloudFloatingLicenseEventArgs
        /// </summary>
        public QlmCloudFloatingLicenseEventArgs()
        {
        }

        /// <summary>
        /// Constructor for QlmCloudFloatingLicenseEventArgs
        /// </summary>
        public QlmCloudFloatingLicenseEventArgs(string errorMessage, QlmCloudFloatingLicenseErrorCode errorCode)
        {
            // No null check here: passing null stores null and overrides the empty-string default.
            this._errorMessage = errorMessage;
            this._errorCode = errorCode;
        }

        /// <summary>
        /// Error message
        /// </summary>
        public string ErrorMessage
        {
            get { return this._errorMessage; }
            set { this._errorMessage = value; }
        }

        /// <summary>
        /// Error Code
        /// </summary>
        public QlmCloudFloatingLicenseErrorCode ErrorCode
        {
            get { return this._errorCode; }
            set { this._errorCode = value; }
        }
    }
}
