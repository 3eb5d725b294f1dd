using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ActivateKeyByField", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class ActivateKeyByFieldRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string eFieldName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 1)]
        public string fieldValue;

		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 2)]
        public string email;

		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 3)]
        public string pcid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 4)]
        public string computerName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 5)]
        public int productID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 6)]
        public int majorVersion;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 7)]
        public int minorVersion;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 8)]
        public string qlmVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 9)]
        public string userData1;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 10)]
        public string affiliateID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 11)]
        public int computerType;

        public ActivateKeyByFieldRequest()
        {
        }

        public ActivateKeyByFieldRequest(QlmSoapHeader QlmSoapHeader,string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, 
            string affiliateID, int computerType)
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


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ActivateKeyByFieldResponse", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class ActivateKeyByFieldResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string response;

        public ActivateKeyByFieldResponse()
        {
        }

        public ActivateKeyByFieldResponse(string response)
        {
            this.response = response;
        }
    }


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ActivateKeyByEmail", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class ActivateKeyByEmailRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;


        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string eEmail;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 1)]
        public string pcid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 2)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 3)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 4)]
        public int minorVersion;

        public ActivateKeyByEmailRequest()
        {
        }

        public ActivateKeyByEmailRequest(QlmSoapHeader QlmSoapHeader,string eEmail, string pcid, int productID, int majorVersion, int minorVersion)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eEmail = eEmail;
            this.pcid = pcid;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }
    }


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ActivateKeyByEmailResponse", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class ActivateKeyByEmailResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string response;

        public ActivateKeyByEmailResponse()
        {
        }

        public ActivateKeyByEmailResponse(string response)
        {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RequestAuthorizationCodeForActivation", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class RequestAuthorizationCodeForActivationRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;


        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string eEmail;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 1)]
        public string mobile;

		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 2)]
        public string pcid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 3)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 4)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 5)]
        public int minorVersion;

        public RequestAuthorizationCodeForActivationRequest()
        {
        }

        public RequestAuthorizationCodeForActivationRequest(QlmSoapHeader QlmSoapHeader,string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eEmail = eEmail;
            this.mobile = mobile;
            this.pcid = pcid;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }
    }


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RequestAuthorizationCodeForActivationResponse", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class RequestAuthorizationCodeForActivationResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string response;

        public RequestAuthorizationCodeForActivationResponse()
        {
        }

        public RequestAuthorizationCodeForActivationResponse(string response)
        {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RequestAuthorizationCodeForActivationEx", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class RequestAuthorizationCodeForActivationExRequest
    {

        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;


        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string eEmail;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 1)]
        public string mobile;

		[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 2)]
        public string pcid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 3)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 4)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 5)]
        public int minorVersion;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 6)]
        public int authProvider;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 7)]
        public string accessToken;

        public RequestAuthorizationCodeForActivationExRequest()
        {
        }

        public RequestAuthorizationCodeForActivationExRequest(QlmSoapHeader QlmSoapHeader,string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken)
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


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "RequestAuthorizationCodeForActivationExResponse", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class RequestAuthorizationCodeForActivationExResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string response;

        public RequestAuthorizationCodeForActivationExResponse()
        {
        }

        public RequestAuthorizationCodeForActivationExResponse(string response)
        {
            this.response = response;
        }
    }


}
