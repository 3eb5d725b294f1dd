namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetUserGroup", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class GetUserGroupRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eUsername;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string eDataSet;

        public GetUserGroupRequest()
        {
        }

        public GetUserGroupRequest(QlmSoapHeader QlmSoapHeader, string eUsername, string eDataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eUsername = eUsername;
            this.eDataSet = eDataSet;
        }
    }
}
