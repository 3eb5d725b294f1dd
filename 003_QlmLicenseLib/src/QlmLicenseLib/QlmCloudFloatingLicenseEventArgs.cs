using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmLicenseLib
{
	/// <summary>
	/// Provides data for the Error event.
	/// </summary>
	/// <remarks>The recommended member usage:
	/// 1) The class may be used from .NET, COM or C++
	/// </remarks>
	/// <example>
	/// VB.NET example:
	/// <code>
	/// Private Sub QlmCloudFloatingLicense_Error(sender As Object, e As QlmCloudFloatingLicenseEventArgs) Handles QlmCloudFloatingLicense.Error    
	/// MessageBox.Show(e.ErrorMessage)
	/// End Sub
	/// </code>
	/// </example>
	[Guid("613BACDE-539A-4E2E-96F5-68A6783059D5")]
	[ProgId("Bratelor.QlmCloudFloatingLicenseEventArgs")]
	[ComVisible(true)]
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	public class QlmCloudFloatingLicenseEventArgs : EventArgs, IQlmCloudFloatingLicenseEventArgs
	{
		/// <summary>
		/// Both fields start with values that are never null, so the parameterless constructor used
		/// by COM clients leaves readable defaults: an empty message and Undefined.
		/// </summary>
		private string errMessage = string.Empty;
		private QlmCloudFloatingLicenseErrorCode errorCode = QlmCloudFloatingLicenseErrorCode.Undefined;

		/// <summary>
		/// Initializes a new instance of the <see cref="QlmCloudFloatingLicenseEventArgs"/> class.
		/// </summary>
		public QlmCloudFloatingLicenseEventArgs()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QlmCloudFloatingLicenseEventArgs"/> class.
		/// </summary>
		/// <param name="errorMessage">Error message.</param>
		/// <param name="errorCode">Error code.</param>
		public QlmCloudFloatingLicenseEventArgs(string errorMessage, QlmCloudFloatingLicenseErrorCode errorCode)
		{
			// A null message passed here replaces the empty default and is returned as null.
			this.errMessage = errorMessage;
			this.errorCode = errorCode;
		}

		/// <summary>
		/// Gets the error message; used to explain the error to the application user.
		/// </summary>
		/// <value>The error message.</value>
		public string ErrorMessage
		{
			get
			{
				return errMessage;
			}
			// The setters stay public so COM and C++ callers, which create the object with no
			// arguments, can fill it in afterwards.
			set
			{
				errMessage = value;
			}
		}

		/// <summary>
		/// Gets the error code; used to take an action based on the the error.
		/// </summary>
		/// <value>The error code.</value>
		public QlmCloudFloatingLicenseErrorCode ErrorCode
		{
			get
			{
				return errorCode;
			}
			set
			{
				errorCode = value;
			}
		}
	}
}
