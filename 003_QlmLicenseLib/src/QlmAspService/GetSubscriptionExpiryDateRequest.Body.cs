namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetSubscriptionExpiryDate", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class GetSubscriptionExpiryDateRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string eComputerKey;

        public GetSubscriptionExpiryDateRequest()
        {
        }

        public GetSubscriptionExpiryDateRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string eComputerKey)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.eComputerKey = eComputerKey;
        }
    }
}
