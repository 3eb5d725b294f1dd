namespace QlmAspService
{
    using System.Diagnostics;
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System.ComponentModel;

    [MessageContractAttribute(WrapperName="ActivateKeyForUserEx5Response", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class ActivateKeyForUserEx5Response
    {
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string response;

        public ActivateKeyForUserEx5Response()
        {
        }

        public ActivateKeyForUserEx5Response(string response)
        {
            
            this.response = response;
        }
    }
    
    [MessageContractAttribute(WrapperName="ActivateLicenseKeyFromArgs", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class ActivateLicenseKeyFromArgsRequest
    {
        
        [MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public QlmArguments qlmArguments;

        public ActivateLicenseKeyFromArgsRequest()
        {
        }
        
        public ActivateLicenseKeyFromArgsRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, QlmArguments qlmArguments)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.qlmArguments = qlmArguments;
        }
    }
    
    [MessageContractAttribute(WrapperName="ActivateLicenseKeyFromArgsResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class ActivateLicenseKeyFromArgsResponse
    {
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string response;

        public ActivateLicenseKeyFromArgsResponse()
        {
        }
        
        public ActivateLicenseKeyFromArgsResponse(string response)
        {
            this.response = response;
        }
    }
    
    [MessageContractAttribute(WrapperName="ReactivateLicense", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class ReactivateLicenseRequest
    {
        
        [MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string pcid;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public int productID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public int majorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=4)]
        public int minorVersion;

        public ReactivateLicenseRequest()
        {
        }
        
        public ReactivateLicenseRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.pcid = pcid;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }
    }
    
    [MessageContractAttribute(WrapperName="ReactivateLicenseResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class ReactivateLicenseResponse
    {
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string response;

        public ReactivateLicenseResponse()
        {
        }
        
        public ReactivateLicenseResponse(string response)
        {
            this.response = response;
        }
    }
    
    [MessageContractAttribute(WrapperName="ReactivateLicenseEx", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class ReactivateLicenseExRequest
    {
        
        [MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string pcid;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public int productID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public int majorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=4)]
        public int minorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=5)]
        public string clientVersion;

        public ReactivateLicenseExRequest()
        {
        }
        
        public ReactivateLicenseExRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion, string clientVersion)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.pcid = pcid;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.clientVersion = clientVersion;
        }
    }
    
    [MessageContractAttribute(WrapperName="ReactivateLicenseExResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class ReactivateLicenseExResponse
    {
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string response;

        public ReactivateLicenseExResponse()
        {
        }
        
        public ReactivateLicenseExResponse(string response)
        {
            this.response = response;
        }
    }
    
    [MessageContractAttribute(WrapperName="ReactivateLicenseEx2", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class ReactivateLicenseEx2Request
    {
        
        [MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string pcid;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public string computerName;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public int productID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=4)]
        public int majorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=5)]
        public int minorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=6)]
        public string clientVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=7)]
        public string qlmVersion;

        public ReactivateLicenseEx2Request()
        {
        }
        
        public ReactivateLicenseEx2Request(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.pcid = pcid;
            this.computerName = computerName;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.clientVersion = clientVersion;
            this.qlmVersion = qlmVersion;
        }
    }
    
    [MessageContractAttribute(WrapperName="ReactivateLicenseEx2Response", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class ReactivateLicenseEx2Response
    {
        
        [MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string response;

        public ReactivateLicenseEx2Response()
        {
        }
        
        public ReactivateLicenseEx2Response(string response)
        {
            this.response = response;
        }
    }
}
