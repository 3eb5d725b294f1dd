// Written for part 002: QlmRestService.PublicResource, the names of the resource texts that QlmLicenseServiceRest looks
// up through GetResource (QlmWebService.Resources.Manager, which answers the name itself when it holds no text),
// written from their uses: only the names called, each the name of its resource.
namespace QlmRestService
{
    internal static class PublicResource
    {
        public const string AuthenticationSucceeded = nameof(AuthenticationSucceeded);
        public const string ErrorFlowActivateKeyFrom2SOAP = nameof(ErrorFlowActivateKeyFrom2SOAP);
        public const string FlowAuthenticateUserSOAP = nameof(FlowAuthenticateUserSOAP);
        public const string InvalidRequestID = nameof(InvalidRequestID);
        public const string LogCurrentDateTime = nameof(LogCurrentDateTime);
        public const string OperationRequiresValidCredentials = nameof(OperationRequiresValidCredentials);
        public const string PingFailed = nameof(PingFailed);
        public const string TargetFramework = nameof(TargetFramework);
    }
}
