using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService {
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="IsLicenseKeyValid", WrapperNamespace="http://www.licensing-vendor.example/qlmweb" , IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    public class IsLicenseKeyValidRequest {
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eActivationKey;

        public IsLicenseKeyValidRequest() {
        }

        public IsLicenseKeyValidRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
        }
    }
    
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="IsLicenseKeyValidResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb" , IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    public class IsLicenseKeyValidResponse {
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string response;

        public IsLicenseKeyValidResponse() {
        }

        public IsLicenseKeyValidResponse(string response) {
            this.response = response;
        }
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="AuthenticateUser", WrapperNamespace="http://www.licensing-vendor.example/qlmweb" , IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    public class AuthenticateUserRequest {
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string username;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string ePwd;

        public AuthenticateUserRequest() {
        }

        public AuthenticateUserRequest(QlmSoapHeader QlmSoapHeader, string username, string ePwd) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.username = username;
            this.ePwd = ePwd;
        }
    }
    
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="AuthenticateUserResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb" , IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    public class AuthenticateUserResponse {
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string response;

        public AuthenticateUserResponse() {
        }

        public AuthenticateUserResponse(string response) {
            this.response = response;
        }
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="ActivateKeyByAuthorizationCodeEx2", WrapperNamespace="http://www.licensing-vendor.example/qlmweb" , IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    public class ActivateKeyByAuthorizationCodeEx2Request {
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eAuthCode;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string pcid;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public string computerName;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public int productID;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=4)]
        public int majorVersion;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=5)]
        public int minorVersion;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=6)]
        public string qlmVersion;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=7)]
        public string userData1;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=8)]
        public string affiliateID;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=9)]
        public int computerType;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=10)]
        public string email;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=11)]
        public string appVersion;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=12)]
        public bool incrementActivationCount;

        public ActivateKeyByAuthorizationCodeEx2Request() {
        }

        public ActivateKeyByAuthorizationCodeEx2Request(QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eAuthCode = eAuthCode;
            this.pcid = pcid;
            this.computerName = computerName;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.qlmVersion = qlmVersion;
            this.userData1 = userData1;
            this.affiliateID = affiliateID;
            this.computerType = computerType;
            this.email = email;
            this.appVersion = appVersion;
            this.incrementActivationCount = incrementActivationCount;
        }
    }
    
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="ActivateKeyByAuthorizationCodeEx2Response", WrapperNamespace="http://www.licensing-vendor.example/qlmweb" , IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    public class ActivateKeyByAuthorizationCodeEx2Response {
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string response;

        public ActivateKeyByAuthorizationCodeEx2Response() {
        }

        public ActivateKeyByAuthorizationCodeEx2Response(string response) {
            this.response = response;
        }
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="IsLicenseKeyActivated", WrapperNamespace="http://www.licensing-vendor.example/qlmweb" , IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    public class IsLicenseKeyActivatedRequest {
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eActivationKey;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string computerID;

        public IsLicenseKeyActivatedRequest() {
        }

        public IsLicenseKeyActivatedRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerID = computerID;
        }
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="ActivateKeyByBasicAuthentication", WrapperNamespace="http://www.licensing-vendor.example/qlmweb" , IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    public class ActivateKeyByBasicAuthenticationRequest {
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string username;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string ePwd;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public string pcid;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public string computerName;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=4)]
        public int productID;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=5)]
        public int majorVersion;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=6)]
        public int minorVersion;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=7)]
        public string qlmVersion;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=8)]
        public string userData1;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=9)]
        public string affiliateID;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=10)]
        public int computerType;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=11)]
        public string appVersion;

        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=12)]
        public bool incrementActivationCount;

        public ActivateKeyByBasicAuthenticationRequest() {
        }

        public ActivateKeyByBasicAuthenticationRequest(QlmSoapHeader QlmSoapHeader, string username, string ePwd, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string appVersion, bool incrementActivationCount) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.username = username;
            this.ePwd = ePwd;
            this.pcid = pcid;
            this.computerName = computerName;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.qlmVersion = qlmVersion;
            this.userData1 = userData1;
            this.affiliateID = affiliateID;
            this.computerType = computerType;
            this.appVersion = appVersion;
            this.incrementActivationCount = incrementActivationCount;
        }
    }
    
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContractAttribute(WrapperName="ActivateKeyByBasicAuthenticationResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb" , IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    public class ActivateKeyByBasicAuthenticationResponse {
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string response;

        public ActivateKeyByBasicAuthenticationResponse() {
        }

        public ActivateKeyByBasicAuthenticationResponse(string response) {
            this.response = response;
        }
    }
}
