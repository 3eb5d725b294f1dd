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
    [MessageContractAttribute(WrapperName = "DeleteLicenseFromHistoryTableExResponse", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    public class DeleteLicenseFromHistoryTableExResponse
    {

        [MessageBodyMemberAttribute(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string result;

        public DeleteLicenseFromHistoryTableExResponse()
        {
        }
        public DeleteLicenseFromHistoryTableExResponse(string result)
        {
            this.result = result;
        }
    }
}
