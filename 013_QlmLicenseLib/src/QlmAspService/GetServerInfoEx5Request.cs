namespace QlmAspService
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.ServiceModel;

    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName="GetServerInfoEx5", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetServerInfoEx5Request
    {
        
        [MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eClientLicenseKey;

        [MessageBodyMember(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string serverInfoXml;
        
        public GetServerInfoEx5Request()
        {
        }
        
        public GetServerInfoEx5Request(QlmSoapHeader QlmSoapHeader, string eClientLicenseKey, string serverInfoXml)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eClientLicenseKey = eClientLicenseKey;
            this.serverInfoXml = serverInfoXml;
        }
    }
}
