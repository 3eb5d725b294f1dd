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
    [MessageContract(WrapperName="RequestAuthorizationCodeForActivationEx", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class RequestAuthorizationCodeForActivationExRequest
    {
        [MessageHeader(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eEmail;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string mobile;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=2)]
        public string pcid;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=3)]
        public int productID;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=4)]
        public int majorVersion;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=5)]
        public int minorVersion;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=6)]
        public int authProvider;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=7)]
        public string accessToken;
        
        public RequestAuthorizationCodeForActivationExRequest()
        {
        }
        
        public RequestAuthorizationCodeForActivationExRequest(QlmSoapHeader QlmSoapHeader, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eEmail = eEmail;
            this.mobile = mobile;
            this.pcid = pcid;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.authProvider = authProvider;
            this.accessToken = accessToken;
        }
    }
}
