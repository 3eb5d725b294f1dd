/*
 * Carries the UpdateProductLatestVersionInformation call. A header object goes in the SOAP header,
 * and a string plus three integers are wrapped in one body element in the order
 * eXmlVersionInformation, productID, majorVersion, minorVersion. The EditorBrowsable setting marks
 * the type Advanced, so editors may hide it from member lists, though callers can still construct
 * it directly.
 */
namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateProductLatestVersionInformation", WrapperNamespace="http://www.license-service.example/qlmweb", IsWrapped=true)]
    public partial class UpdateProductLatestVersionInformationRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-service.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=0)]
        public string eXmlVersionInformation;
        
        /// <summary>
        /// The three int fields are value types, so the parameterless constructor leaves them at 0;
        /// nothing here rejects 0 or negative numbers.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=1)]
        public int productID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=2)]
        public int majorVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-service.example/qlmweb", Order=3)]
        public int minorVersion;
        
        public UpdateProductLatestVersionInformationRequest() {
        }

        /// <summary>
        /// Parameter order matches field order, with the header first. Swapping majorVersion and
        /// minorVersion compiles silently because both are int.
        /// </summary>
        public UpdateProductLatestVersionInformationRequest(QlmSoapHeader QlmSoapHeader, string eXmlVersionInformation, int productID, int majorVersion, int minorVersion) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eXmlVersionInformation = eXmlVersionInformation;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }
    }
}
