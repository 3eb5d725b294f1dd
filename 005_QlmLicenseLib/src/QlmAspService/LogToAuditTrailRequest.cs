namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LogToAuditTrail", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class LogToAuditTrailRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eEventCategory;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string eventDescription;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string eventOwner;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=3)]
        public int eventID;
        
        public LogToAuditTrailRequest() {
        }

        public LogToAuditTrailRequest(QlmSoapHeader QlmSoapHeader, string eEventCategory, string eventDescription, string eventOwner, int eventID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eEventCategory = eEventCategory;
            this.eventDescription = eventDescription;
            this.eventOwner = eventOwner;
            this.eventID = eventID;
        }
    }
}
