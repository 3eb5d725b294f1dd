/*
 * Defines the request and reply message shapes for four key-activation SOAP operations, so a WCF
 * client can turn a method call into a wrapped SOAP message and read the reply back. Each request
 * class puts a QlmSoapHeader into the SOAP header. It lays out its other fields, in their Order
 * numbers, as child elements of a wrapper element named after the operation. The request types
 * grow step by step: the ForUser form adds email, the ForUserEx form adds computerType, and the
 * ForUserEx2 form adds privacyConsent. Each reply class holds a single string named response, and
 * both sides of every operation share one XML namespace that must match the service.
 */
namespace QlmAspService {
    /// <summary>
    /// Request for the ActivateKeyEx operation. DebuggerStepThrough makes the debugger step over
    /// its members, and EditorBrowsable Advanced lets editors leave it out of ordinary member
    /// listings. IsWrapped=true nests the body fields inside one ActivateKeyEx element rather than
    /// sending them as loose siblings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateKeyEx", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class ActivateKeyExRequest {
        
        /// <summary>
        /// Sent as a SOAP header, not in the body, so it has no Order and sits outside the
        /// ActivateKeyEx wrapper; what it holds is set by the QlmSoapHeader type.
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Order fixes the element sequence inside the wrapper, from eActivationKey at 0 to
        /// affiliateID at 8, nine body elements in all. Renaming a field, changing its Namespace or
        /// renumbering it changes the XML the service receives.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string pcid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string computerName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=3)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=4)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=5)]
        public int minorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=6)]
        public string qlmVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=7)]
        public string userData1;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=8)]
        public string affiliateID;
        
        /// <summary>
        /// Leaves every field at its default: null for the header and the strings, zero for
        /// productID, majorVersion and minorVersion. Callers using this form fill the public fields
        /// one at a time before sending.
        /// </summary>
        public ActivateKeyExRequest() {
        }
        
        /// <summary>
        /// Copies each argument into the field of the same name with no checks, so null strings and
        /// any int values go into the message exactly as given.
        /// </summary>
        public ActivateKeyExRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.pcid = pcid;
            this.computerName = computerName;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.qlmVersion = qlmVersion;
            this.userData1 = userData1;
            this.affiliateID = affiliateID;
        }
    }
    
    /// <summary>
    /// Reply to ActivateKeyEx: the service's answer comes back as the text of one element inside an
    /// ActivateKeyExResponse wrapper.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateKeyExResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class ActivateKeyExResponse {
        
        /// <summary>
        /// The whole result is one string; nothing in this type interprets it, so any structure
        /// inside it is for the caller to parse.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string response;
        
        /// <summary>
        /// Builds an empty reply with response left null, so the type can be created first and have
        /// its field filled afterwards.
        /// </summary>
        public ActivateKeyExResponse() {
        }
        
        public ActivateKeyExResponse(string response) {
            this.response = response;
        }
    }
    
    /// <summary>
    /// Request for ActivateKeyForUser: the ActivateKeyEx fields plus email, in its own
    /// ActivateKeyForUser wrapper.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateKeyForUser", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class ActivateKeyForUserRequest {
        
        /// <summary>
        /// Each request type declares its own header field, so the header has to be set on every
        /// request object that is sent.
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eActivationKey;
        
        /// <summary>
        /// email takes Order 1, so every later field sits one position further than in
        /// ActivateKeyEx: pcid is 2 here but 1 there, and affiliateID is 9 here but 8 there. Values
        /// copied between these request types must be matched by field name, not by position.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string email;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string pcid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=3)]
        public string computerName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=4)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=5)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=6)]
        public int minorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=7)]
        public string qlmVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=8)]
        public string userData1;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=9)]
        public string affiliateID;
        
        /// <summary>
        /// With this constructor email stays null along with the other strings until it is set.
        /// </summary>
        public ActivateKeyForUserRequest() {
        }
        
        /// <summary>
        /// Argument order follows the Order numbers, with email right after the key, and all eleven
        /// values are stored unchanged.
        /// </summary>
        public ActivateKeyForUserRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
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
        }
    }
    
    /// <summary>
    /// Reply to ActivateKeyForUser, shaped like ActivateKeyExResponse but wrapped in an
    /// ActivateKeyForUserResponse element, so the two reply types do not match the same XML.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateKeyForUserResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class ActivateKeyForUserResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string response;
        
        public ActivateKeyForUserResponse() {
        }
        
        public ActivateKeyForUserResponse(string response) {
            this.response = response;
        }
    }
    
    /// <summary>
    /// Request for ActivateKeyForUserEx: the ActivateKeyForUser fields with the same names and
    /// Order numbers, plus computerType added last.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateKeyForUserEx", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class ActivateKeyForUserExRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string email;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string pcid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=3)]
        public string computerName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=4)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=5)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=6)]
        public int minorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=7)]
        public string qlmVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=8)]
        public string userData1;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=9)]
        public string affiliateID;
        
        /// <summary>
        /// Placed at Order 10 after affiliateID, so Orders 0 to 9 line up exactly with
        /// ActivateKeyForUserRequest and only this eleventh body element is new. Built with the
        /// empty constructor it is zero until set.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=10)]
        public int computerType;
        
        public ActivateKeyForUserExRequest() {
        }
        
        /// <summary>
        /// Twelve arguments, the header and then the eleven body values in Order sequence, each
        /// stored one-to-one in its field.
        /// </summary>
        public ActivateKeyForUserExRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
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
    
    /// <summary>
    /// Reply to ActivateKeyForUserEx, again a single string inside its own operation-named wrapper.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateKeyForUserExResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class ActivateKeyForUserExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string response;
        
        public ActivateKeyForUserExResponse() {
        }
        
        public ActivateKeyForUserExResponse(string response) {
            this.response = response;
        }
    }
    
    /// <summary>
    /// Request for ActivateKeyForUserEx2: every ActivateKeyForUserEx field at the same Order, plus
    /// privacyConsent.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateKeyForUserEx2", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class ActivateKeyForUserEx2Request {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string email;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string pcid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=3)]
        public string computerName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=4)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=5)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=6)]
        public int minorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=7)]
        public string qlmVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=8)]
        public string userData1;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=9)]
        public string affiliateID;
        
        /// <summary>
        /// Same position as in ActivateKeyForUserExRequest, Order 10, so code that fills one of
        /// these two request types can fill the other by the same field names.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=10)]
        public int computerType;
        
        /// <summary>
        /// Order 11 makes this the twelfth and final body element. With the empty constructor it
        /// stays false unless a caller sets it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=11)]
        public bool privacyConsent;
        
        public ActivateKeyForUserEx2Request() {
        }
        
        /// <summary>
        /// Thirteen arguments, the header and then the twelve body values in Order sequence, each
        /// assigned without checks.
        /// </summary>
        public ActivateKeyForUserEx2Request(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent) {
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
    
    /// <summary>
    /// Reply to ActivateKeyForUserEx2, a lone string in an ActivateKeyForUserEx2Response wrapper.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateKeyForUserEx2Response", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class ActivateKeyForUserEx2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string response;
        
        public ActivateKeyForUserEx2Response() {
        }
        
        /// <summary>
        /// Stores the reply text as given; passing null simply leaves response null.
        /// </summary>
        public ActivateKeyForUserEx2Response(string response) {
            this.response = response;
        }
    }
}
