namespace QlmAspService {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReleaseKeyEx3", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class ReleaseKeyEx3Request {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string fieldName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string eFieldValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=2)]
        public string computerID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=3)]
        public string computerKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=4)]
        public bool logRelease;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=5)]
        public bool useActivationCount;
        
        public ReleaseKeyEx3Request() {
        }
        
        public ReleaseKeyEx3Request(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.fieldName = fieldName;
            this.eFieldValue = eFieldValue;
            this.computerID = computerID;
            this.computerKey = computerKey;
            this.logRelease = logRelease;
            this.useActivationCount = useActivationCount;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReleaseKeyEx3Response", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class ReleaseKeyEx3Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string result;
        
        public ReleaseKeyEx3Response() {
        }
        
        public ReleaseKeyEx3Response(string result) {
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReleaseKeyEx4", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class ReleaseKeyEx4Request {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string fieldName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string eFieldValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=2)]
        public string computerID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=3)]
        public string computerKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=4)]
        public bool logRelease;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=5)]
        public bool useActivationCount;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=6)]
        public bool adminMode;
        
        public ReleaseKeyEx4Request() {
        }
        
        public ReleaseKeyEx4Request(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.fieldName = fieldName;
            this.eFieldValue = eFieldValue;
            this.computerID = computerID;
            this.computerKey = computerKey;
            this.logRelease = logRelease;
            this.useActivationCount = useActivationCount;
            this.adminMode = adminMode;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReleaseKeyEx4Response", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class ReleaseKeyEx4Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string result;
        
        public ReleaseKeyEx4Response() {
        }
        
        public ReleaseKeyEx4Response(string result) {
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RenewMaintenancePlanEx", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class RenewMaintenancePlanExRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public System.DateTime renewalDate;
        
        public RenewMaintenancePlanExRequest() {
        }
        
        public RenewMaintenancePlanExRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime renewalDate) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.renewalDate = renewalDate;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RenewMaintenancePlanExResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class RenewMaintenancePlanExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string response;
        
        public RenewMaintenancePlanExResponse() {
        }
        
        public RenewMaintenancePlanExResponse(string response) {
            this.response = response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SubscribeToMailList", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class SubscribeToMailListRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eCustomerEmail;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public bool includeInMailList;
        
        public SubscribeToMailListRequest() {
        }
        
        public SubscribeToMailListRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool includeInMailList) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eCustomerEmail = eCustomerEmail;
            this.includeInMailList = includeInMailList;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SubscribeToMailListResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class SubscribeToMailListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string response;
        
        public SubscribeToMailListResponse() {
        }
        
        public SubscribeToMailListResponse(string response) {
            this.response = response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsAddInstallHttp", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class AnalyticsAddInstallHttpRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        public AnalyticsAddInstallHttpRequest() {
        }
        
        public AnalyticsAddInstallHttpRequest(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            this.QlmSoapHeader = QlmSoapHeader;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsAddInstallHttpResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class AnalyticsAddInstallHttpResponse {
        
        public AnalyticsAddInstallHttpResponse() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsUpdateInstallHttp", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class AnalyticsUpdateInstallHttpRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        public AnalyticsUpdateInstallHttpRequest() {
        }
        
        public AnalyticsUpdateInstallHttpRequest(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            this.QlmSoapHeader = QlmSoapHeader;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsUpdateInstallHttpResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public class AnalyticsUpdateInstallHttpResponse {
        
        public AnalyticsUpdateInstallHttpResponse() {
        }
    }
}
