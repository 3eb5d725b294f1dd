using System;
using System.Runtime.InteropServices;


namespace QlmLicenseLib
{
    /// <summary>
    /// Provides data for any events to do with cloud floating licensing.
    /// </summary>
    [ComVisible(true)]
    [ProgId("Bratelor.QlmCloudFloatingLicenseEventArgs")]
    [Guid("613BACDE-539A-4E2E-96F5-68A6783059D5")]
    [System.ComponentModel.ToolboxItem(false)]
    [System.ComponentModel.DesignTimeVisible(false)]
    public class QlmCloudFloatingLicenseEventArgs : EventArgs, IQlmCloudFloatingLicenseEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QlmCloudFloatingLicenseEventArgs"/> class.
        /// </summary>
        public QlmCloudFloatingLicenseEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmCloudFloatingLicenseEventArgs" /> class.
        /// </summary>
        public QlmCloudFloatingLicenseEventArgs(string errorMessage, QlmCloudFloatingLicenseErrorCode errorCode)
        {
            // Assigns through the properties, so a null errorMessage passed here replaces the
            // empty-string default and ErrorMessage will return null.
            ErrorMessage = errorMessage;
            ErrorCode = errorCode;
        }
        #region Private Variables

        private string _errorMessage = string.Empty;
        /// <summary>
        /// Undefined is the code a parameterless instance reports, so handlers can tell that no
        /// error code was set.
        /// </summary>
        private QlmCloudFloatingLicenseErrorCode _errorCode = QlmCloudFloatingLicenseErrorCode.Undefined;
        #endregion

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            // No check is applied, so any string, null included, is stored as given.
            set { _errorMessage = value; }
        }
        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public QlmCloudFloatingLicenseErrorCode ErrorCode
        {
            get { return _errorCode; }
            set { _errorCode = value; }
        }
    }
}
