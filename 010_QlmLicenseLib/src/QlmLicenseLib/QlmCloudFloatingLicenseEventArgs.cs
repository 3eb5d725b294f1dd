using System;
using System.ComponentModel;

namespace QlmLicenseLib
{
    /// <summary>
    /// Contains information about events raised by the QLM Cloud Floating License component.
    /// </summary>
    [System.Runtime.InteropServices.ProgId("Bratelor.QlmCloudFloatingLicenseEventArgs")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("613BACDE-539A-4E2E-96F5-68A6783059D5")]
    [DesignTimeVisible(false), ToolboxItem(false)]
    public class QlmCloudFloatingLicenseEventArgs : EventArgs, IQlmCloudFloatingLicenseEventArgs
    {
        /// <summary>
        /// Defaults keep ErrorMessage non-null and ErrorCode set to Undefined when the
        /// parameterless constructor is used. COM clients created through the ProgId depend on
        /// this.
        /// </summary>
        private string _errorMessage = string.Empty;
        private QlmCloudFloatingLicenseErrorCode _errorCode = QlmCloudFloatingLicenseErrorCode.Undefined;

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmCloudFloatingLicenseEventArgs"/> class.
        /// </summary>
        public QlmCloudFloatingLicenseEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmCloudFloatingLicenseEventArgs"/> class with an error message and code.
        /// </summary>
        /// <param name="errorMessage">Description of the error that occurred.</param>
        /// <param name="errorCode">Error code indicating the type of error.</param>
        public QlmCloudFloatingLicenseEventArgs(string errorMessage, QlmCloudFloatingLicenseErrorCode errorCode)
        {
            // The values are stored exactly as given, so a null message passed here replaces the
            // empty-string default.
            _errorMessage = errorMessage;
            _errorCode = errorCode;
        }

        /// <summary>
        /// Gets or sets the message describing the type of error that occurred.
        /// </summary>
        public string ErrorMessage { get { return _errorMessage; } set { _errorMessage = value; } }

        /// <summary>
        /// Gets or sets the error code indicating the type of error that occurred.
        /// </summary>
        public QlmCloudFloatingLicenseErrorCode ErrorCode { get { return _errorCode; } set { _errorCode = value; } }
    }
}
