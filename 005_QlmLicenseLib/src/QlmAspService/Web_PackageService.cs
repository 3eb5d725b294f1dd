namespace QlmAspService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    using System.ComponentModel;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="IssueActivationKeyEx2", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class IssueActivationKeyEx2Request {
        
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eEmail;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public int productId;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public int majorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public int minorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=4)]
        public int numKeysToIssue;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=5)]
        public int numSeats;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=6)]
        public int numFloatingSeats;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=7)]
        public bool maintenance;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=8)]
        public bool generic;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=9)]
        public bool multipleActivationsKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=10)]
        public string qlmVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=11)]
        public int[] features;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=12)]
        public string userData1;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=13)]
        public string affiliateID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=14)]
        public System.DateTime expiryDate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=15)]
        public int expiryDuration;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=16)]
        public string orderID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=17)]
        public int orderStatus;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=18)]
        public string comment;
        
        public IssueActivationKeyEx2Request() {
        }
        
        public IssueActivationKeyEx2Request(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eEmail = eEmail;
            this.productId = productId;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.numKeysToIssue = numKeysToIssue;
            this.numSeats = numSeats;
            this.numFloatingSeats = numFloatingSeats;
            this.maintenance = maintenance;
            this.generic = generic;
            this.multipleActivationsKey = multipleActivationsKey;
            this.qlmVersion = qlmVersion;
            this.features = features;
            this.userData1 = userData1;
            this.affiliateID = affiliateID;
            this.expiryDate = expiryDate;
            this.expiryDuration = expiryDuration;
            this.orderID = orderID;
            this.orderStatus = orderStatus;
            this.comment = comment;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="IssueActivationKeyEx2Response", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class IssueActivationKeyEx2Response {
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string results;
        
        public IssueActivationKeyEx2Response() {
        }
        
        public IssueActivationKeyEx2Response(string results) {
            this.results = results;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="IssueActivationKeyEx3", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class IssueActivationKeyEx3Request {
        
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eEmail;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public int productId;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public int majorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public int minorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=4)]
        public int numKeysToIssue;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=5)]
        public int numSeats;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=6)]
        public int numFloatingSeats;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=7)]
        public bool maintenance;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=8)]
        public bool generic;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=9)]
        public bool multipleActivationsKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=10)]
        public string qlmVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=11)]
        public int[] features;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=12)]
        public string userData1;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=13)]
        public string affiliateID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=14)]
        public System.DateTime expiryDate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=15)]
        public int expiryDuration;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=16)]
        public string orderID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=17)]
        public int orderStatus;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=18)]
        public string comment;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=19)]
        public int licenseModel;
        
        public IssueActivationKeyEx3Request() {
        }
        
        public IssueActivationKeyEx3Request(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eEmail = eEmail;
            this.productId = productId;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.numKeysToIssue = numKeysToIssue;
            this.numSeats = numSeats;
            this.numFloatingSeats = numFloatingSeats;
            this.maintenance = maintenance;
            this.generic = generic;
            this.multipleActivationsKey = multipleActivationsKey;
            this.qlmVersion = qlmVersion;
            this.features = features;
            this.userData1 = userData1;
            this.affiliateID = affiliateID;
            this.expiryDate = expiryDate;
            this.expiryDuration = expiryDuration;
            this.orderID = orderID;
            this.orderStatus = orderStatus;
            this.comment = comment;
            this.licenseModel = licenseModel;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="IssueActivationKeyEx3Response", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class IssueActivationKeyEx3Response {
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string results;
        
        public IssueActivationKeyEx3Response() {
        }
        
        public IssueActivationKeyEx3Response(string results) {
            this.results = results;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="IssueActivationKeyEx4", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class IssueActivationKeyEx4Request {
        
        [MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eEmail;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public int productId;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public int majorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public int minorVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=4)]
        public int numKeysToIssue;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=5)]
        public int numSeats;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=6)]
        public int numFloatingSeats;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=7)]
        public bool maintenance;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=8)]
        public bool generic;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=9)]
        public bool multipleActivationsKey;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=10)]
        public string qlmVersion;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=11)]
        public int[] features;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=12)]
        public string userData1;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=13)]
        public string affiliateID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=14)]
        public System.DateTime expiryDate;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=15)]
        public int expiryDuration;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=16)]
        public string orderID;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=17)]
        public int orderStatus;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=18)]
        public string comment;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=19)]
        public int licenseModel;
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=20)]
        public string productProperties;
        
        public IssueActivationKeyEx4Request() {
        }
        
        public IssueActivationKeyEx4Request(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eEmail = eEmail;
            this.productId = productId;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.numKeysToIssue = numKeysToIssue;
            this.numSeats = numSeats;
            this.numFloatingSeats = numFloatingSeats;
            this.maintenance = maintenance;
            this.generic = generic;
            this.multipleActivationsKey = multipleActivationsKey;
            this.qlmVersion = qlmVersion;
            this.features = features;
            this.userData1 = userData1;
            this.affiliateID = affiliateID;
            this.expiryDate = expiryDate;
            this.expiryDuration = expiryDuration;
            this.orderID = orderID;
            this.orderStatus = orderStatus;
            this.comment = comment;
            this.licenseModel = licenseModel;
            this.productProperties = productProperties;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="IssueActivationKeyEx4Response", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class IssueActivationKeyEx4Response {
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string results;
        
        public IssueActivationKeyEx4Response() {
        }
        
        public IssueActivationKeyEx4Response(string results) {
            this.results = results;
        }
    }
}
