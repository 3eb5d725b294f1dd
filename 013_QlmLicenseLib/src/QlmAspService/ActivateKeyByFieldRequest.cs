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
    [MessageContract(WrapperName="ActivateKeyByField", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class ActivateKeyByFieldRequest
    {
        [MessageHeader(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eFieldName;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string fieldValue;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=2)]
        public string email;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=3)]
        public string pcid;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=4)]
        public string computerName;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=5)]
        public int productID;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=6)]
        public int majorVersion;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=7)]
        public int minorVersion;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=8)]
        public string qlmVersion;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=9)]
        public string userData1;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=10)]
        public string affiliateID;
        
        [MessageBodyMember(Namespace="http://www.license-vendor.example/qlmweb", Order=11)]
        public int computerType;
        
        public ActivateKeyByFieldRequest()
        {
        }
        
        public ActivateKeyByFieldRequest(QlmSoapHeader QlmSoapHeader, string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFieldName = eFieldName;
            this.fieldValue = fieldValue;
            this.email = email;
            this.pcid = pcid;
            this.computerName = computerName;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.qlmVersion = qlmVersion;
            this.userData1 = userData1;
            this.affiliateID = affiliateID;
            this.computerType = computerType;
        }
    }
}
