/*
 * Carries an error message and an error code to handlers of a cloud floating license error event,
 * and is exposed to COM under a fixed GUID and ProgId. With the parameterless constructor, the
 * message starts empty and the code starts as Undefined. Both stay settable after construction.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmLicenseLib
{
	/// <summary>
	/// event args for QlmCloudFloatingLicense.ErrorOccurred event
	/// </summary>
	[ComVisible(true), Guid("613BACDE-539A-4E2E-96F5-68A6783059D5"), ProgId("Bratelor.QlmCloudFloatingLicenseEventArgs")]
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	public class QlmCloudFloatingLicenseEventArgs : EventArgs, IQlmCloudFloatingLicenseEventArgs
	{
		private string fErrorMessage = string.Empty;
		private QlmCloudFloatingLicenseErrorCode fErrorCode = QlmCloudFloatingLicenseErrorCode.Undefined;

		public QlmCloudFloatingLicenseEventArgs()
		{ }

		/// <summary>
		/// Both values are stored as given; a null message is not replaced by the empty default.
		/// </summary>
		public QlmCloudFloatingLicenseEventArgs(string errorMessage, QlmCloudFloatingLicenseErrorCode errorCode)
		{
			this.fErrorMessage = errorMessage;
			this.fErrorCode = errorCode;
		}

		public string ErrorMessage
		{
			get { return this.fErrorMessage; }
			set { this.fErrorMessage = value; }
		}

		public QlmCloudFloatingLicenseErrorCode ErrorCode
		{
			get { return this.fErrorCode; }
			set { this.fErrorCode = value; }
		}
	}
}
