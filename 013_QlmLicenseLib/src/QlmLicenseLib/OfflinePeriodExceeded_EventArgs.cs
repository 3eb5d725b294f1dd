/*
 * A mutable holder for IOfflinePeriodExceeded_EventArgs with an error message, an integer offline
 * period and an EServerErrorCode, each stored as set without checks.
 */
namespace QlmLicenseLib;

public class OfflinePeriodExceeded_EventArgs : IOfflinePeriodExceeded_EventArgs
{
   private string errorMessage;
   private int offlinePeriod;
   private EServerErrorCode errorCode;

   public string ErrorMessage
   {
      get => errorMessage;
      set => errorMessage = value;
   }

   public int OfflinePeriod
   {
      get => offlinePeriod;
      set => offlinePeriod = value;
   }

   public EServerErrorCode ErrorCode
   {
      get => errorCode;
      set => errorCode = value;
   }
}
