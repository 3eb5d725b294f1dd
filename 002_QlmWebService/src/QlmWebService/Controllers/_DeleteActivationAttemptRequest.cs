/*
 * Holds a single string, read and written through eID and kept in attemptIDField, with no checks
 * on set.
 */
namespace QlmWebService.Controllers
{
    public class _DeleteActivationAttemptRequest
    {
        private string attemptIDField;

        public string eID
        {
            get
            {
                return this.attemptIDField;
            }
            set
            {
                this.attemptIDField = value;
            }
        }
    }
}
