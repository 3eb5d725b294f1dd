/*
 * Defines the SOAP messages for a licensing web service. Each request class pairs a QlmSoapHeader,
 * sent in the SOAP envelope header, with one or two string body values. Each response class
 * carries a single string named response. The MessageContract attributes make WCF wrap the body
 * members in an element named by WrapperName, in the given namespace, and write them in the
 * sequence set by Order, so the XML has a fixed shape. Every class here only holds data and has no
 * logic that checks or transforms its fields.
 */
namespace QlmAspService
{
    /// <summary>
    /// Reply to the basic-authentication activation call. IsWrapped=true means its one value is
    /// read from inside an ActivateKeyByBasicAuthenticationResponse element, not as a bare child of
    /// the SOAP body.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="ActivateKeyByBasicAuthenticationResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class ActivateKeyByBasicAuthenticationResponse {
        
        /// <summary>
        /// Order=0 makes this the first and only child of the wrapper. The service's answer stays
        /// an unparsed string here.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string response;
        
        /// <summary>
        /// Leaves response null until it is assigned.
        /// </summary>
        public ActivateKeyByBasicAuthenticationResponse() {
        }
        
        /// <summary>
        /// Sets the only field, so a complete response can be built in one step.
        /// </summary>
        public ActivateKeyByBasicAuthenticationResponse(string response) {
            this.response = response;
        }
    }

    /// <summary>
    /// Request for the AuthenticateUser operation. WrapperName, not the class name, is what appears
    /// in the message, so renaming the class leaves the XML unchanged but editing WrapperName does
    /// not.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateUser", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class AuthenticateUserRequest {
        
        /// <summary>
        /// A header member rather than a body member, so it travels outside the AuthenticateUser
        /// wrapper. Every request class in this namespace carries a field of this same type.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Order=0 here and Order=1 on ePwd put username before ePwd inside the wrapper. Swapping
        /// the Order values changes the element sequence that is sent.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string username;
        
        /// <summary>
        /// Passed through exactly as assigned; nothing in this class derives or checks it.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=1)]
        public string ePwd;
        
        /// <summary>
        /// Leaves the header and both body values null.
        /// </summary>
        public AuthenticateUserRequest() {
        }
        
        /// <summary>
        /// Each argument is stored in the field of the same name: the header first, then the body
        /// values in their Order sequence.
        /// </summary>
        public AuthenticateUserRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string username, string ePwd) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.username = username;
            this.ePwd = ePwd;
        }
    }

    /// <summary>
    /// AuthenticateUser's reply, read from an AuthenticateUserResponse wrapper that holds one
    /// string.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateUserResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class AuthenticateUserResponse {
        
        /// <summary>
        /// Any success or failure detail must be read from this text, because the class has no
        /// other field.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string response;
        
        public AuthenticateUserResponse() {
        }
        
        public AuthenticateUserResponse(string response) {
            this.response = response;
        }
    }

    /// <summary>
    /// IsLicenseKeyValid request. Unlike IsLicenseKeyActivated below, it sends no computerID, only
    /// the header and the key.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="IsLicenseKeyValid", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class IsLicenseKeyValidRequest {
        
        /// <summary>
        /// Same header type as the other requests, placed outside the IsLicenseKeyValid wrapper.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// The sole body value, so Order=0 is its only position.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        public IsLicenseKeyValidRequest() {
        }
        
        /// <summary>
        /// Fills the header and the key. The parameterless form leaves both null.
        /// </summary>
        public IsLicenseKeyValidRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="IsLicenseKeyValidResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class IsLicenseKeyValidResponse {
        
        /// <summary>
        /// The validity result comes back as text; nothing here turns it into a boolean.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string response;
        
        public IsLicenseKeyValidResponse() {
        }
        
        public IsLicenseKeyValidResponse(string response) {
            this.response = response;
        }
    }

    /// <summary>
    /// IsLicenseKeyActivated request, which carries two body values instead of one.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="IsLicenseKeyActivated", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class IsLicenseKeyActivatedRequest {
        
        /// <summary>
        /// Header for this call, kept outside the IsLicenseKeyActivated wrapper like the others.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Order=0 writes the key before computerID.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        /// <summary>
        /// Order=1 places computerID after the key. Both strings are sent as given, with no format
        /// check here.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=1)]
        public string computerID;
        
        public IsLicenseKeyActivatedRequest() {
        }
        
        /// <summary>
        /// Arguments follow the wire order: header, key, computerID.
        /// </summary>
        public IsLicenseKeyActivatedRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerID = computerID;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="IsLicenseKeyActivatedResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class IsLicenseKeyActivatedResponse {
        
        /// <summary>
        /// Activation status arrives as a string, so any interpretation of its content happens
        /// outside this class.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string response;
        
        public IsLicenseKeyActivatedResponse() {
        }
        
        public IsLicenseKeyActivatedResponse(string response) {
            this.response = response;
        }
    }

    /// <summary>
    /// GetRemainingActivations request, shaped like the IsLicenseKeyValid and GetOrderStatus
    /// requests: a header plus one key.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetRemainingActivations", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class GetRemainingActivationsRequest {
        
        /// <summary>
        /// Header member for this call, outside the GetRemainingActivations wrapper.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        public GetRemainingActivationsRequest() {
        }
        
        /// <summary>
        /// Stores the header and key. No other state is involved.
        /// </summary>
        public GetRemainingActivationsRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetRemainingActivationsResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class GetRemainingActivationsResponse {
        
        /// <summary>
        /// The remaining count is typed as a string. Nothing here converts it, so a caller needing
        /// a number must parse it and handle text that does not parse.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string response;
        
        public GetRemainingActivationsResponse() {
        }
        
        public GetRemainingActivationsResponse(string response) {
            this.response = response;
        }
    }

    /// <summary>
    /// GetOrderStatus request. It differs from GetRemainingActivationsRequest only in its wrapper
    /// name, which selects the operation.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetOrderStatus", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class GetOrderStatusRequest {
        
        /// <summary>
        /// Header member, serialized outside the GetOrderStatus wrapper.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Only body value, written at Order=0 inside the wrapper.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        public GetOrderStatusRequest() {
        }
        
        /// <summary>
        /// Sets both fields. An instance from the parameterless constructor keeps them null.
        /// </summary>
        public GetOrderStatusRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
        }
    }

    /// <summary>
    /// GetOrderStatus reply, read from a GetOrderStatusResponse wrapper.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetOrderStatusResponse", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class GetOrderStatusResponse {
        
        /// <summary>
        /// The order status is returned as a single unparsed string.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string response;
        
        /// <summary>
        /// Leaves response null until it is assigned.
        /// </summary>
        public GetOrderStatusResponse() {
        }
        
        /// <summary>
        /// Sets response directly, like the other response constructors in this namespace.
        /// </summary>
        public GetOrderStatusResponse(string response) {
            this.response = response;
        }
    }
}
