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
    [MessageContractAttribute(WrapperName = "DeleteSingleActivationKeyLicense", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    public class DeleteSingleActivationKeyLicenseRequest
    {

        [MessageHeaderAttribute(Namespace = "http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string fieldName;

        [MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 1)]
        public string eFieldValue;

        [MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 2)]
        public string computerId;

        [MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 3)]
        public bool historyTable;

        public DeleteSingleActivationKeyLicenseRequest()
        {
        }
        public DeleteSingleActivationKeyLicenseRequest(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.fieldName = fieldName;
            this.eFieldValue = eFieldValue;
            this.computerId = computerId;
            this.historyTable = historyTable;
        }
    }
}
