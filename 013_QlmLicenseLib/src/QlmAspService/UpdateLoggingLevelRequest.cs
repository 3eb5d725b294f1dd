using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace QlmAspService {
    [MessageContractAttribute(WrapperName="CreateActivationKeyWithExpiryDateEx3Response", WrapperNamespace="http://qlmweb.example/qlmweb", IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class CreateActivationKeyWithExpiryDateEx3Response {
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=0)]
        public string response;

        public CreateActivationKeyWithExpiryDateEx3Response() {
        }
        
        public CreateActivationKeyWithExpiryDateEx3Response(string response) {
            this.response = response;
        }
    }
    
    [MessageContractAttribute(WrapperName="CreateActivationKeyWithExpiryDateEx2", WrapperNamespace="http://qlmweb.example/qlmweb", IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class CreateActivationKeyWithExpiryDateEx2Request {
        
        [MessageHeaderAttribute(Namespace="http://qlmweb.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=0)]
        public string eEmail;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=1)]
        public int productID;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=2)]
        public int majorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=3)]
        public int minorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=4)]
        public string features;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=5)]
        public int quantity;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=6)]
        public bool useMultipleActivationsKey;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=7)]
        public string qlmVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=8)]
        public string vendor;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=9)]
        public string userData1;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=10)]
        public string affiliateID;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=11)]
        public System.DateTime expiryDate;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=12)]
        public int expiryDuration;

        public CreateActivationKeyWithExpiryDateEx2Request() {
        }
        
        public CreateActivationKeyWithExpiryDateEx2Request(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eEmail = eEmail;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.features = features;
            this.quantity = quantity;
            this.useMultipleActivationsKey = useMultipleActivationsKey;
            this.qlmVersion = qlmVersion;
            this.vendor = vendor;
            this.userData1 = userData1;
            this.affiliateID = affiliateID;
            this.expiryDate = expiryDate;
            this.expiryDuration = expiryDuration;
        }
    }
    
    [MessageContractAttribute(WrapperName="CreateActivationKeyWithExpiryDateEx2Response", WrapperNamespace="http://qlmweb.example/qlmweb", IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class CreateActivationKeyWithExpiryDateEx2Response {
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=0)]
        public string response;

        public CreateActivationKeyWithExpiryDateEx2Response() {
        }
        
        public CreateActivationKeyWithExpiryDateEx2Response(string response) {
            this.response = response;
        }
    }
    
    [MessageContractAttribute(WrapperName="CreateActivationKeyWithExpiryDate", WrapperNamespace="http://qlmweb.example/qlmweb", IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class CreateActivationKeyWithExpiryDateRequest {
        
        [MessageHeaderAttribute(Namespace="http://qlmweb.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=0)]
        public string eEmail;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=1)]
        public int productID;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=2)]
        public int majorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=3)]
        public int minorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=4)]
        public int[] features;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=5)]
        public int quantity;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=6)]
        public bool useMultipleActivationsKey;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=7)]
        public string qlmVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=8)]
        public string vendor;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=9)]
        public string userData1;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=10)]
        public string affiliateID;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=11)]
        public System.DateTime expiryDate;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=12)]
        public int expiryDuration;
        
        public CreateActivationKeyWithExpiryDateRequest() {
        }
        
        public CreateActivationKeyWithExpiryDateRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eEmail = eEmail;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.features = features;
            this.quantity = quantity;
            this.useMultipleActivationsKey = useMultipleActivationsKey;
            this.qlmVersion = qlmVersion;
            this.vendor = vendor;
            this.userData1 = userData1;
            this.affiliateID = affiliateID;
            this.expiryDate = expiryDate;
            this.expiryDuration = expiryDuration;
        }
    }
    
    [MessageContractAttribute(WrapperName="CreateActivationKeyWithExpiryDateResponse", WrapperNamespace="http://qlmweb.example/qlmweb", IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class CreateActivationKeyWithExpiryDateResponse {
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=0)]
        public string response;

        public CreateActivationKeyWithExpiryDateResponse() {
        }
        
        public CreateActivationKeyWithExpiryDateResponse(string response) {
            this.response = response;
        }
    }
    
    [MessageContractAttribute(WrapperName="UpdateOrderStatus", WrapperNamespace="http://qlmweb.example/qlmweb", IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class UpdateOrderStatusRequest {
        
        [MessageHeaderAttribute(Namespace="http://qlmweb.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=0)]
        public string eOrderID;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=1)]
        public int orderStatus;

        public UpdateOrderStatusRequest() {
        }
        
        public UpdateOrderStatusRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrderID, int orderStatus) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eOrderID = eOrderID;
            this.orderStatus = orderStatus;
        }
    }
    
    [MessageContractAttribute(WrapperName="UpdateOrderStatusResponse", WrapperNamespace="http://qlmweb.example/qlmweb", IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class UpdateOrderStatusResponse {
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=0)]
        public string response;

        public UpdateOrderStatusResponse() {
        }
        
        public UpdateOrderStatusResponse(string response) {
            this.response = response;
        }
    }
    
    [MessageContractAttribute(WrapperName="AddUserEx5", WrapperNamespace="http://qlmweb.example/qlmweb", IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class AddUserEx5Request {
        
        [MessageHeaderAttribute(Namespace="http://qlmweb.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=0)]
        public QlmAspService.QlmCustomerInfo customerInfo;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=1)]
        public bool updateIfExists;
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=2)]
        public bool createUserAccount;

        public AddUserEx5Request() {
        }
        
        public AddUserEx5Request(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.customerInfo = customerInfo;
            this.updateIfExists = updateIfExists;
            this.createUserAccount = createUserAccount;
        }
    }
    
    [MessageContractAttribute(WrapperName="AddUserEx5Response", WrapperNamespace="http://qlmweb.example/qlmweb", IsWrapped=true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class AddUserEx5Response {
        
        [MessageBodyMemberAttribute(Namespace="http://qlmweb.example/qlmweb", Order=0)]
        public string response;

        public AddUserEx5Response() {
        }
        
        public AddUserEx5Response(string response) {
            this.response = response;
        }
    }
}
