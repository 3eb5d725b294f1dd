/*
 * Carries a floating-license activation status and an error message to event handlers, and is
 * exposed to COM under a fixed GUID while hidden from the designer and toolbox.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using QlmActivationStatus=QlmLicenseLib.QlmLicenseServerWrapper.PollRequestWrapper.QlmActivationStatus;

namespace QlmLicenseLib
{
	/// <summary>
	/// Summary description for QlmFloatingLicenseViolationEventArgs.
	/// </summary>
	[ComVisibleAttribute(true), GuidAttribute("54AD5651-9810-4B4E-8A4E-07B4ADEB2311")]
	[DesignTimeVisibleAttribute(false)]
	[ToolboxItemAttribute(false)]
	public class QlmFloatingLicenseViolationEventArgs : EventArgs,
		IQlmFloatingLicenseViolationEventArgs
	{
		/// <summary>
		/// These defaults are overwritten by the constructor, so they never survive construction.
		/// </summary>
		QlmActivationStatus status = QlmActivationStatus.Undefined;
		string message = string.Empty;

		/// <summary>
        /// Constructor with parameters.
		/// </summary>
		public QlmFloatingLicenseViolationEventArgs(QlmActivationStatus _status, String errorMessage)
		{
			// Both arguments are stored as passed, so a null message stays null rather than
			// falling back to the empty default.
			status = _status;
			message = errorMessage;
		}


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
				return message;
			}
			set
			{
				message = value;
			}
		}
	}
}
