using QlmLicenseLib.QlmAltWebService;

namespace QlmLicenseLib
{
	/// <summary>
	/// Properties are similar to ValidationResponse object.
	/// </summary>
	public class OfflinePeriodExceeded_EventArgs : IOfflinePeriodExceeded_EventArgs
	{
		/// <summary>
		/// Carries the same error fields as a validation reply when the allowed offline period runs
		/// out.
		/// </summary>
		public string ErrorMessage { get; set; }
		public int OfflinePeriod { get; set; }
		public EServerErrorCode ErrorCode { get; set; }
    }
}
