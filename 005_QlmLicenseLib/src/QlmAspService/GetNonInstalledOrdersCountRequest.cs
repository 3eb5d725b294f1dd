namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNonInstalledOrdersCount", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetNonInstalledOrdersCountRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public ELicenseModel licenseModel;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public System.DateTime minDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public System.DateTime maxDate;
        
        public GetNonInstalledOrdersCountRequest() {
        }

        public GetNonInstalledOrdersCountRequest(QlmSoapHeader QlmSoapHeader, ELicenseModel licenseModel, System.DateTime minDate, System.DateTime maxDate) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.licenseModel = licenseModel;
            this.minDate = minDate;
            this.maxDate = maxDate;
        }
    }
}
