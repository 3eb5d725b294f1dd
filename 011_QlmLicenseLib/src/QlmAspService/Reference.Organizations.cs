namespace QlmAspService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadOrganizations", WrapperNamespace="http://www.qlmvendor.example/qlmweb", IsWrapped=true)]
    public class DownloadOrganizationsRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.qlmvendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=0)]
        public string eRequest;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=1)]
        public System.DateTime lastUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=2)]
        public string eDataSet;
        
        public DownloadOrganizationsRequest() {
        }
        
        public DownloadOrganizationsRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eRequest, System.DateTime lastUpdate, string eDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.lastUpdate = lastUpdate;
            this.eDataSet = eDataSet;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadOrganizationsResponse", WrapperNamespace="http://www.qlmvendor.example/qlmweb", IsWrapped=true)]
    public class DownloadOrganizationsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=0)]
        public System.DateTime lastUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=1)]
        public string eDataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=2)]
        public string result;
        
        public DownloadOrganizationsResponse() {
        }
        
        public DownloadOrganizationsResponse(System.DateTime lastUpdate, string eDataSet, string result) {
            this.lastUpdate = lastUpdate;
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOrganizations", WrapperNamespace="http://www.qlmvendor.example/qlmweb", IsWrapped=true)]
    public class GetOrganizationsRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.qlmvendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=0)]
        public string eFilter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=1)]
        public string eDataSet;
        
        public GetOrganizationsRequest() {
        }
        
        public GetOrganizationsRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFilter, string eDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
            this.eDataSet = eDataSet;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOrganizationsResponse", WrapperNamespace="http://www.qlmvendor.example/qlmweb", IsWrapped=true)]
    public class GetOrganizationsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=0)]
        public string eDataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetOrganizationsResponse() {
        }
        
        public GetOrganizationsResponse(string eDataSet, string result) {
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateCustomersOrganizationByDomain", WrapperNamespace="http://www.qlmvendor.example/qlmweb", IsWrapped=true)]
    public class UpdateCustomersOrganizationByDomainRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.qlmvendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=0)]
        public string eOrganization;
        
        public UpdateCustomersOrganizationByDomainRequest() {
        }
        
        public UpdateCustomersOrganizationByDomainRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrganization) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eOrganization = eOrganization;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateCustomersOrganizationByDomainResponse", WrapperNamespace="http://www.qlmvendor.example/qlmweb", IsWrapped=true)]
    public class UpdateCustomersOrganizationByDomainResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=0)]
        public string result;
        
        public UpdateCustomersOrganizationByDomainResponse() {
        }
        
        public UpdateCustomersOrganizationByDomainResponse(string result) {
            this.result = result;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateCustomerOrganization", WrapperNamespace="http://www.qlmvendor.example/qlmweb", IsWrapped=true)]
    public class UpdateCustomerOrganizationRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.qlmvendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=0)]
        public string eOrganization;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=1)]
        public string customerEmail;
        
        public UpdateCustomerOrganizationRequest() {
        }
        
        public UpdateCustomerOrganizationRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrganization, string customerEmail) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eOrganization = eOrganization;
            this.customerEmail = customerEmail;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateCustomerOrganizationResponse", WrapperNamespace="http://www.qlmvendor.example/qlmweb", IsWrapped=true)]
    public class UpdateCustomerOrganizationResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=0)]
        public string result;
        
        public UpdateCustomerOrganizationResponse() {
        }
        
        public UpdateCustomerOrganizationResponse(string result) {
            this.result = result;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateOrganizationContacts", WrapperNamespace="http://www.qlmvendor.example/qlmweb", IsWrapped=true)]
    public class UpdateOrganizationContactsRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.qlmvendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=0)]
        public string eOrganization;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=1)]
        public int primaryContactID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=2)]
        public int secondaryContactID;
        
        public UpdateOrganizationContactsRequest() {
        }
        
        public UpdateOrganizationContactsRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrganization, int primaryContactID, int secondaryContactID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eOrganization = eOrganization;
            this.primaryContactID = primaryContactID;
            this.secondaryContactID = secondaryContactID;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateOrganizationContactsResponse", WrapperNamespace="http://www.qlmvendor.example/qlmweb", IsWrapped=true)]
    public class UpdateOrganizationContactsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.qlmvendor.example/qlmweb", Order=0)]
        public string result;
        
        public UpdateOrganizationContactsResponse() {
        }
        
        public UpdateOrganizationContactsResponse(string result) {
            this.result = result;
        }
    }
}
