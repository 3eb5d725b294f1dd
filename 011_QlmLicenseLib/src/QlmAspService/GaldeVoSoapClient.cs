namespace QlmAspService
{
    using System.Diagnostics;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="ActivateKeyForUserResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class ActivateKeyForUserResponse
    {
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string response;
        
        public ActivateKeyForUserResponse()
        {
        }
        
        public ActivateKeyForUserResponse(string response)
        {
            this.response = response;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="ActivateKeyForUserEx", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class ActivateKeyForUserExRequest
    {
        
        [MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=1)]
        public string email;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=2)]
        public string pcid;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=3)]
        public string computerName;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=4)]
        public int productID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=5)]
        public int majorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=6)]
        public int minorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=7)]
        public string qlmVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=8)]
        public string userData1;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=9)]
        public string affiliateID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=10)]
        public int computerType;
        
        public ActivateKeyForUserExRequest()
        {
        }
        
        public ActivateKeyForUserExRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="ActivateKeyForUserExResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class ActivateKeyForUserExResponse
    {
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string response;
        
        public ActivateKeyForUserExResponse()
        {
        }
        
        public ActivateKeyForUserExResponse(string response)
        {
            this.response = response;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="ActivateKeyForUserEx2", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class ActivateKeyForUserEx2Request
    {
        
        [MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=1)]
        public string email;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=2)]
        public string pcid;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=3)]
        public string computerName;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=4)]
        public int productID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=5)]
        public int majorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=6)]
        public int minorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=7)]
        public string qlmVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=8)]
        public string userData1;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=9)]
        public string affiliateID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=10)]
        public int computerType;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=11)]
        public bool privacyConsent;
        
        public ActivateKeyForUserEx2Request()
        {
        }
        
        public ActivateKeyForUserEx2Request(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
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
            this.privacyConsent = privacyConsent;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="ActivateKeyForUserEx2Response", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class ActivateKeyForUserEx2Response
    {
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string response;
        
        public ActivateKeyForUserEx2Response()
        {
        }
        
        public ActivateKeyForUserEx2Response(string response)
        {
            this.response = response;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="ActivateKeyForUserEx3", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class ActivateKeyForUserEx3Request
    {
        
        [MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=1)]
        public string email;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=2)]
        public string pcid;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=3)]
        public string computerName;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=4)]
        public int productID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=5)]
        public int majorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=6)]
        public int minorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=7)]
        public string qlmVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=8)]
        public string userData1;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=9)]
        public string affiliateID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=10)]
        public int computerType;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=11)]
        public bool privacyConsent;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=12)]
        public string clientVersion;
        
        public ActivateKeyForUserEx3Request()
        {
        }
        
        public ActivateKeyForUserEx3Request(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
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
            this.privacyConsent = privacyConsent;
            this.clientVersion = clientVersion;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="ActivateKeyForUserEx3Response", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class ActivateKeyForUserEx3Response
    {
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string response;
        
        public ActivateKeyForUserEx3Response()
        {
        }
        
        public ActivateKeyForUserEx3Response(string response)
        {
            this.response = response;
        }
    }
}
