namespace QlmAspService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ActivateKeyForUserEx5Response", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class ActivateKeyForUserEx5Response
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string response;
        
        public ActivateKeyForUserEx5Response()
        {
        }
        
        public ActivateKeyForUserEx5Response(string response)
        {
            this.response = response;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ActivateLicenseKeyFromArgs", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class ActivateLicenseKeyFromArgsRequest
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public QlmAspService.QlmArguments qlmArguments;
        
        public ActivateLicenseKeyFromArgsRequest()
        {
        }
        
        public ActivateLicenseKeyFromArgsRequest(
                    QlmAspService.QlmSoapHeader QlmSoapHeader, 
                    string eActivationKey, 
                    QlmAspService.QlmArguments qlmArguments)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.qlmArguments = qlmArguments;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ActivateLicenseKeyFromArgsResponse", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class ActivateLicenseKeyFromArgsResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string response;
        
        public ActivateLicenseKeyFromArgsResponse()
        {
        }
        
        public ActivateLicenseKeyFromArgsResponse(string response)
        {
            this.response = response;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ReactivateLicense", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class ReactivateLicenseRequest
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string pcid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=2)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=3)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=4)]
        public int minorVersion;
        
        public ReactivateLicenseRequest()
        {
        }
        
        public ReactivateLicenseRequest(
                    QlmAspService.QlmSoapHeader QlmSoapHeader, 
                    string eActivationKey, 
                    string pcid, 
                    int productID, 
                    int majorVersion, 
                    int minorVersion)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.pcid = pcid;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ReactivateLicenseResponse", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class ReactivateLicenseResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string response;
        
        public ReactivateLicenseResponse()
        {
        }
        
        public ReactivateLicenseResponse(string response)
        {
            this.response = response;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ReactivateLicenseEx", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class ReactivateLicenseExRequest
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string pcid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=2)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=3)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=4)]
        public int minorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=5)]
        public string clientVersion;
        
        public ReactivateLicenseExRequest()
        {
        }
        
        public ReactivateLicenseExRequest(
                    QlmAspService.QlmSoapHeader QlmSoapHeader, 
                    string eActivationKey, 
                    string pcid, 
                    int productID, 
                    int majorVersion, 
                    int minorVersion, 
                    string clientVersion)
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ReactivateLicenseExResponse", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class ReactivateLicenseExResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string response;
        
        public ReactivateLicenseExResponse()
        {
        }
        
        public ReactivateLicenseExResponse(string response)
        {
            this.response = response;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ReactivateLicenseEx2", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class ReactivateLicenseEx2Request
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string pcid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=2)]
        public string computerName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=3)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=4)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=5)]
        public int minorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=6)]
        public string clientVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=7)]
        public string qlmVersion;
        
        public ReactivateLicenseEx2Request()
        {
        }
        
        public ReactivateLicenseEx2Request(
                    QlmAspService.QlmSoapHeader QlmSoapHeader, 
                    string eActivationKey, 
                    string pcid, 
                    string computerName, 
                    int productID, 
                    int majorVersion, 
                    int minorVersion, 
                    string clientVersion, 
                    string qlmVersion)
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ReactivateLicenseEx2Response", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class ReactivateLicenseEx2Response
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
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
