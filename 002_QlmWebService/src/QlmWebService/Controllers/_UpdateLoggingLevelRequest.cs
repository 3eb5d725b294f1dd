/*
 * Carries one integer, loggingLevel, which is 0 unless set and accepts any int, negatives
 * included.
 */
namespace QlmWebService.Controllers
{
    public class _UpdateLoggingLevelRequest
    {
        private int loggingLevelField;

        public int loggingLevel
        {
            get
            {
                return this.loggingLevelField;
            }
            set
            {
                this.loggingLevelField = value;
            }
        }
    }
}
