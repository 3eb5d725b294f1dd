namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveInstallResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class RemoveInstallResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string response;
        
        public RemoveInstallResponse() {
        }
        
        public RemoveInstallResponse(string response) {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsUpdateLastAccessedDate", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class AnalyticsUpdateLastAccessedDateRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eInstallID;
        
        public AnalyticsUpdateLastAccessedDateRequest() {
        }
        
        public AnalyticsUpdateLastAccessedDateRequest(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eInstallID = eInstallID;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsUpdateLastAccessedDateResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class AnalyticsUpdateLastAccessedDateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string response;
        
        public AnalyticsUpdateLastAccessedDateResponse() {
        }
        
        public AnalyticsUpdateLastAccessedDateResponse(string response) {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsRemoveInstall", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class AnalyticsRemoveInstallRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eInstallID;
        
        public AnalyticsRemoveInstallRequest() {
        }
        
        public AnalyticsRemoveInstallRequest(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eInstallID = eInstallID;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsRemoveInstallResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class AnalyticsRemoveInstallResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string response;
        
        public AnalyticsRemoveInstallResponse() {
        }
        
        public AnalyticsRemoveInstallResponse(string response) {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetAllInstalls", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class AnalyticsGetAllInstallsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eFilter;
        
        public AnalyticsGetAllInstallsRequest() {
        }
        
        public AnalyticsGetAllInstallsRequest(QlmSoapHeader QlmSoapHeader, string eFilter) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetAllInstallsResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class AnalyticsGetAllInstallsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string response;
        
        public AnalyticsGetAllInstallsResponse() {
        }
        
        public AnalyticsGetAllInstallsResponse(string dataSet, string response) {
            this.dataSet = dataSet;
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetInstallsByDay", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class AnalyticsGetInstallsByDayRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eFilter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string dateField;
        
        public AnalyticsGetInstallsByDayRequest() {
        }
        
        public AnalyticsGetInstallsByDayRequest(QlmSoapHeader QlmSoapHeader, string eFilter, string dateField) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
            this.dateField = dateField;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetInstallsByDayResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class AnalyticsGetInstallsByDayResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string response;
        
        public AnalyticsGetInstallsByDayResponse() {
        }
        
        public AnalyticsGetInstallsByDayResponse(string dataSet, string response) {
            this.dataSet = dataSet;
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetUsersPerDay", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class AnalyticsGetUsersPerDayRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eFilter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string dateField;
        
        public AnalyticsGetUsersPerDayRequest() {
        }
        
        public AnalyticsGetUsersPerDayRequest(QlmSoapHeader QlmSoapHeader, string eFilter, string dateField) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
            this.dateField = dateField;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetUsersPerDayResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class AnalyticsGetUsersPerDayResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string response;
        
        public AnalyticsGetUsersPerDayResponse() {
        }
        
        public AnalyticsGetUsersPerDayResponse(string dataSet, string response) {
            this.dataSet = dataSet;
            this.response = response;
        }
    }
}
