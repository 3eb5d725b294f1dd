using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace QlmAspService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName = "DeleteLicenseFromHistoryTable", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    public class DeleteLicenseFromHistoryTableRequest
    {

        [MessageHeaderAttribute(Namespace = "http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string eActivationKey;

        [MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 1)]
        public string computerID;

        public DeleteLicenseFromHistoryTableRequest()
        {
        }
        public DeleteLicenseFromHistoryTableRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerID = computerID;
        }
    }
}
