/*
 * Carries an error message and an error code for cloud floating license events, starting from an
 * empty message and the Undefined code. The fixed Guid, ProgId and ComVisible attributes let COM
 * clients create and read it by those identities.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmLicenseLib
{
    [Guid("613BACDE-539A-4E2E-96F5-68A6783059D5")]
    [ProgId("Bratelor.QlmCloudFloatingLicenseEventArgs")]
    [ComVisible(true)]
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    public class QlmCloudFloatingLicenseEventArgs : EventArgs, IQlmCloudFloatingLicenseEventArgs
    {
        private string _ErrorMessage = string.Empty;
        private QlmCloudFloatingLicenseErrorCode _ErrorCode = QlmCloudFloatingLicenseErrorCode.Undefined;

        public QlmCloudFloatingLicenseEventArgs()
        {

        }

        /// <summary>
        /// Stores the given values as they are, so a null message makes ErrorMessage return null.
        /// </summary>
        public QlmCloudFloatingLicenseEventArgs(string errorMessage, QlmCloudFloatingLicenseErrorCode errorCode)
        {
            this._ErrorMessage = errorMessage;
            this._ErrorCode = errorCode;
        }
        #region IQlmCloudFloatingLicenseEventArgs Members


        public string ErrorMessage
        {
            get { return this._ErrorMessage; }
            set { this._ErrorMessage = value; }
        }

        public QlmCloudFloatingLicenseErrorCode ErrorCode
        {
            get { return this._ErrorCode; }
            set { this._ErrorCode = value; }
        }

        #endregion
    }
}
