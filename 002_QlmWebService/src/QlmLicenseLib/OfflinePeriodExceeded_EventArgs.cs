/*
 * Carries an error message, an offline period and a server error code through plain get/set
 * properties, with no validation and no defaults beyond the field defaults.
 */
namespace QlmLicenseLib
{
	public class OfflinePeriodExceeded_EventArgs : IOfflinePeriodExceeded_EventArgs
	{
		private string errorMessage;
		private int offlinePeriod;
		private EServerErrorCode errorCode;

		public string ErrorMessage
		{
			get
			{
				return this.errorMessage;
			}
			set
			{
				this.errorMessage = value;
			}
		}

		public int OfflinePeriod
		{
			get
			{
				return this.offlinePeriod;
			}
			set
			{
				this.offlinePeriod = value;
			}
		}

		public EServerErrorCode ErrorCode
		{
			get
			{
				return this.errorCode;
			}
			set
			{
				this.errorCode = value;
			}
		}
	}
}
