using System;
namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetSubscriptionExpiryDateResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class GetSubscriptionExpiryDateResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public System.DateTime subscriptionExpiryDate;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string response;

        public GetSubscriptionExpiryDateResponse()
        {
        }

        public GetSubscriptionExpiryDateResponse(System.DateTime subscriptionExpiryDate, string response)
        {
            this.subscriptionExpiryDate = subscriptionExpiryDate;
            this.response = response;
        }
    }
}
