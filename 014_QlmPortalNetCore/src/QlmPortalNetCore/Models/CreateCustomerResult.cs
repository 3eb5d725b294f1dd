/*
 * Holds an email and an error text for a customer-creation result; both are nullable properties
 * that stay null until set.
 */
namespace QlmPortalNetCore.Models
{
    public class CreateCustomerResult
    {
        private string? email;

        public string? Email
        {
            get { return email; }
            set { email = value; }
        }

        private string? error;

        public string? Error
        {
            get { return error; }
            set { error = value; }
        }
    }
}
