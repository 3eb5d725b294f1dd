// Written for the build: the event IDs that QlmUserRegistration logs under (QlmUserRegistration.FormSubmission.cs); no file of
// the code base declares them.
namespace QlmCustomerSite
{
    public enum CustomerSiteEvents
    {
        CST_REGISTRATION = 1,
        CST_REGISTRATION_DETAIL = 2,
        CST_REGISTRATION_DETAIL_ERROR = 3,
        CST_REGISTRATION_INVOKE_DISPOSABLE_EMAIL_ERROR = 4,
    }
}
