using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Diagnostics;
using System.ComponentModel;

namespace QlmAspService
{
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName="ActivateKeyByEmail", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class ActivateKeyByEmailRequest
    {
        [MessageHeader(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eEmail;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string pcid;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=2)]
        public int productID;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=3)]
        public int majorVersion;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=4)]
        public int minorVersion;
        
        public ActivateKeyByEmailRequest()
        {
        }
        
        public ActivateKeyByEmailRequest(QlmSoapHeader QlmSoapHeader, string eEmail, string pcid, int productID, int majorVersion, int minorVersion)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eEmail = eEmail;
            this.pcid = pcid;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }
    }
}
