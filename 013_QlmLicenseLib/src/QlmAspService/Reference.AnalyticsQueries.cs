namespace QlmAspService {
    using System.Diagnostics;
    using System.ServiceModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsDeleteInstalls", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class AnalyticsDeleteInstallsRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string eFilter;
        
        public AnalyticsDeleteInstallsRequest()
        {
        }
        
        public AnalyticsDeleteInstallsRequest(QlmSoapHeader QlmSoapHeader, string eFilter)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsDeleteInstallsResponse", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class AnalyticsDeleteInstallsResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string response;
        
        public AnalyticsDeleteInstallsResponse()
        {
        }
        
        public AnalyticsDeleteInstallsResponse(string response)
        {
            this.response = response;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsDeleteInstall", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class AnalyticsDeleteInstallRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string eInstallID;
        
        public AnalyticsDeleteInstallRequest()
        {
        }
        
        public AnalyticsDeleteInstallRequest(QlmSoapHeader QlmSoapHeader, string eInstallID)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eInstallID = eInstallID;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsDeleteInstallResponse", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class AnalyticsDeleteInstallResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string response;
        
        public AnalyticsDeleteInstallResponse()
        {
        }
        
        public AnalyticsDeleteInstallResponse(string response)
        {
            this.response = response;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetUsersPerDay", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AnalyticsGetUsersPerDayRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string eFilter;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string dateField;
        
        public AnalyticsGetUsersPerDayRequest()
        {
        }
        
        public AnalyticsGetUsersPerDayRequest(QlmSoapHeader QlmSoapHeader, string eFilter, string dateField)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
            this.dateField = dateField;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetUsersPerDayResponse", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AnalyticsGetUsersPerDayResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string dataSet;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string response;
        
        public AnalyticsGetUsersPerDayResponse()
        {
        }
        
        public AnalyticsGetUsersPerDayResponse(string dataSet, string response)
        {
            this.dataSet = dataSet;
            this.response = response;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetInstallsByDay", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AnalyticsGetInstallsByDayRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string eFilter;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string dateField;
        
        public AnalyticsGetInstallsByDayRequest()
        {
        }
        
        public AnalyticsGetInstallsByDayRequest(QlmSoapHeader QlmSoapHeader, string eFilter, string dateField)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
            this.dateField = dateField;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetInstallsByDayResponse", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AnalyticsGetInstallsByDayResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string dataSet;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string response;
        
        public AnalyticsGetInstallsByDayResponse()
        {
        }
        
        public AnalyticsGetInstallsByDayResponse(string dataSet, string response)
        {
            this.dataSet = dataSet;
            this.response = response;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetAllInstalls", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AnalyticsGetAllInstallsRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string eFilter;
        
        public AnalyticsGetAllInstallsRequest()
        {
        }
        
        public AnalyticsGetAllInstallsRequest(QlmSoapHeader QlmSoapHeader, string eFilter)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsGetAllInstallsResponse", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AnalyticsGetAllInstallsResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string dataSet;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=1)]
        public string response;
        
        public AnalyticsGetAllInstallsResponse()
        {
        }
        
        public AnalyticsGetAllInstallsResponse(string dataSet, string response)
        {
            this.dataSet = dataSet;
            this.response = response;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AnalyticsRemoveInstallResponse", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class AnalyticsRemoveInstallResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string response;
        
        public AnalyticsRemoveInstallResponse()
        {
        }
        
        public AnalyticsRemoveInstallResponse(string response)
        {
            this.response = response;
        }
    }
}
