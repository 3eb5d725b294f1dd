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
    [MessageContractAttribute(WrapperName = "DeleteLicenseFromHistoryTableEx", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    public class DeleteLicenseFromHistoryTableExRequest
    {

        [MessageHeaderAttribute(Namespace = "http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string eActivationKey;

        [MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 1)]
        public string computerID;

        [MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 2)]
        public int licenseID;

        public DeleteLicenseFromHistoryTableExRequest()
        {
        }
        public DeleteLicenseFromHistoryTableExRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, int licenseID)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerID = computerID;
            this.licenseID = licenseID;
        }
    }
}
