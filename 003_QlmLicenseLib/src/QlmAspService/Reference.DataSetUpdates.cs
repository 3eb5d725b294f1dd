/*
 * Defines the SOAP message contracts a WCF proxy uses for five operations: GetProductInfo,
 * UpdateDataSet, UpdateDataSetEx, GetCustomersEmails and GetDashboardInfo. Each operation has a
 * request class and a response class. WCF writes a request's fields into the SOAP envelope and
 * reads the reply into the matching response class. Every request carries the same QlmSoapHeader
 * as a SOAP header. Its other fields become ordered child elements of a wrapper element named
 * after the operation. Each response exposes a string result, and GetCustomersEmailsResponse also
 * has a dataSet string that comes before it.
 */
namespace QlmAspService {
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these members, and EditorBrowsable Advanced
    /// hides the type from default IntelliSense lists. IsWrapped=true puts all body fields inside
    /// one element named by WrapperName, so changing WrapperName or WrapperNamespace changes the
    /// XML that the service must accept.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetProductInfo", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetProductInfoRequest {
        
        /// <summary>
        /// Sent as a SOAP header in the given namespace, outside the wrapped body. Every request
        /// class in this namespace declares the same header field, so one header instance can be
        /// reused across calls.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Order fixes each field's position among the body elements: eProductName comes first,
        /// then productID, major and minor. Changing an Order value reorders the XML the service
        /// receives, even if the field declarations stay where they are.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eProductName;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public int productID;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public int major;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)]
        public int minor;
        
        /// <summary>
        /// Message contract serialization needs a parameterless constructor. Fields keep their
        /// defaults until set, so a new instance sends a null name and 0 for productID, major and
        /// minor.
        /// </summary>
        public GetProductInfoRequest() {
        }
        
        /// <summary>
        /// Copies each argument into the field of the same name with no checks, so the values go
        /// into the message exactly as passed.
        /// </summary>
        public GetProductInfoRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eProductName, int productID, int major, int minor) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eProductName = eProductName;
            this.productID = productID;
            this.major = major;
            this.minor = minor;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetProductInfoResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetProductInfoResponse {
        
        /// <summary>
        /// The only body element of the GetProductInfoResponse wrapper. It is kept as a plain
        /// string, with no parsing here.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string result;
        
        public GetProductInfoResponse() {
        }
        
        public GetProductInfoResponse(string result) {
            this.result = result;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="UpdateDataSet", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class UpdateDataSetRequest {
        
        /// <summary>
        /// The same header contract as the other requests, placed in the SOAP header rather than
        /// inside the UpdateDataSet wrapper.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eTable;
        
        /// <summary>
        /// DataType base64Binary makes the XML serializer write the bytes as base64 text inside one
        /// element, so the payload grows by about a third: 300 bytes become 400 characters.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] compressedDataSet;
        
        public UpdateDataSetRequest() {
        }
        
        /// <summary>
        /// Arrays are reference types, so the field refers to the caller's array. Changes made to
        /// it before the message is serialized appear in what is sent.
        /// </summary>
        public UpdateDataSetRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.compressedDataSet = compressedDataSet;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="UpdateDataSetResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class UpdateDataSetResponse {
        
        /// <summary>
        /// Body element read from the UpdateDataSetResponse wrapper. The value is not interpreted
        /// here.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string result;
        
        public UpdateDataSetResponse() {
        }
        
        public UpdateDataSetResponse(string result) {
            this.result = result;
        }
    }
    
    /// <summary>
    /// Shares the header and the first two body elements of UpdateDataSetRequest and adds a third,
    /// append, under the UpdateDataSetEx wrapper.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="UpdateDataSetEx", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class UpdateDataSetExRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eTable;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] compressedDataSet;
        
        /// <summary>
        /// Serialized as an xs:boolean element after compressedDataSet. An instance made with the
        /// parameterless constructor sends false unless the field is set.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public bool append;
        
        public UpdateDataSetExRequest() {
        }
        
        /// <summary>
        /// Assigns all four fields in order. compressedDataSet keeps a reference to the caller's
        /// array, as in UpdateDataSetRequest.
        /// </summary>
        public UpdateDataSetExRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet, bool append) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.compressedDataSet = compressedDataSet;
            this.append = append;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="UpdateDataSetExResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class UpdateDataSetExResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string result;
        
        public UpdateDataSetExResponse() {
        }
        
        public UpdateDataSetExResponse(string result) {
            this.result = result;
        }
    }
    
    /// <summary>
    /// Unlike the other request classes here, this one has no EditorBrowsable Advanced attribute,
    /// so IntelliSense lists it normally. Its body holds eTable then filter.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomersEmails", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetCustomersEmailsRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eTable;
        
        /// <summary>
        /// Sent as a string element after eTable, with no validation or escaping beyond what XML
        /// serialization does itself.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string filter;
        
        public GetCustomersEmailsRequest() {
        }
        
        public GetCustomersEmailsRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTable, string filter) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.filter = filter;
        }
    }
    
    /// <summary>
    /// This response class also lacks the EditorBrowsable attribute. It is the only response here
    /// with two body elements.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomersEmailsResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetCustomersEmailsResponse {
        
        /// <summary>
        /// dataSet is Order 0 and result is Order 1, so the reply must list them in that order
        /// inside the wrapper. Both stay plain strings here.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetCustomersEmailsResponse() {
        }
        
        /// <summary>
        /// The parameters come in the same order as the body elements, dataSet first and then
        /// result.
        /// </summary>
        public GetCustomersEmailsResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
    
    /// <summary>
    /// Request for the GetDashboardInfo operation. It carries one string and two integers in its
    /// body after the shared header.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetDashboardInfo", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetDashboardInfoRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eCustomSearch;
        
        /// <summary>
        /// recentOrdersPeriod and upcomingRenewalsPeriod are sent as xs:int elements at Order 1 and
        /// 2. A new instance from the parameterless constructor sends 0 for both.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public int recentOrdersPeriod;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public int upcomingRenewalsPeriod;
        
        public GetDashboardInfoRequest() {
        }
        
        /// <summary>
        /// Copies the header, the search string and both periods with no range checks, so negative
        /// or zero periods are sent as given.
        /// </summary>
        public GetDashboardInfoRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eCustomSearch = eCustomSearch;
            this.recentOrdersPeriod = recentOrdersPeriod;
            this.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetDashboardInfoResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetDashboardInfoResponse {
        
        /// <summary>
        /// The single body element of the GetDashboardInfoResponse wrapper, returned to callers as
        /// an uninterpreted string.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string result;
        
        public GetDashboardInfoResponse() {
        }
        
        /// <summary>
        /// Used when building a response in code. Deserialization instead uses the parameterless
        /// constructor and sets the field afterward.
        /// </summary>
        public GetDashboardInfoResponse(string result) {
            this.result = result;
        }
    }
}
