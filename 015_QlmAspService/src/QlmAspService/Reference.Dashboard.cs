/*
 * Defines the SOAP message contracts for a web service's data-set, customer and dashboard
 * operations. Each request class carries a QlmSoapHeader in the SOAP header and a fixed sequence
 * of body fields. Each response class holds the body values the service returns. A WCF client
 * fills a request through its full constructor, sends it, and reads the public fields of the
 * matching response. The parameterless constructors let the message serializer create an instance
 * first and then set its fields. Every contract is wrapped, so its body members travel inside one
 * element named by WrapperName in the shared namespace.
 */
namespace QlmAspService {
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these constructors, so a breakpoint placed
    /// inside one may not stop while stepping. EditorBrowsable Advanced can hide the class from
    /// IntelliSense lists, though code can still reference it normally.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateDataSet", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class UpdateDataSetRequest {
        
        /// <summary>
        /// MessageHeader places this object in the SOAP header rather than inside the UpdateDataSet
        /// wrapper. Every request in this namespace declares the same header type and namespace, so
        /// a caller can hand one header instance to each request it builds.
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Order=0 makes eTable the first child element inside the wrapper. Renumbering the Order
        /// values changes the element sequence on the wire, and the receiving service expects the
        /// sequence it declares.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eTable;
        
        /// <summary>
        /// The base64Binary data type writes the byte array as base64 text inside the element. For
        /// example, a 3-byte array becomes 4 characters and a 4-byte array becomes 8 characters
        /// with padding, so the XML is about a third larger than the raw bytes.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] compressedDataSet;
        
        /// <summary>
        /// Leaves the header, eTable and compressedDataSet null. The serializer uses this
        /// constructor and then assigns the fields itself.
        /// </summary>
        public UpdateDataSetRequest() {
        }
        
        /// <summary>
        /// The constructor stores references only. The byte array is not copied, so if the caller
        /// changes its contents before the message is serialized, the changed bytes are what get
        /// sent.
        /// </summary>
        public UpdateDataSetRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.compressedDataSet = compressedDataSet;
        }
    }
    
    /// <summary>
    /// The response wrapper is the operation name with "Response" appended, in the same namespace
    /// as the request wrapper.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateDataSetResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class UpdateDataSetResponse {
        
        /// <summary>
        /// result is the only body member. The client receives it as a plain string, and its
        /// content is whatever the service writes there, with no parsing in this class.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string result;
        
        /// <summary>
        /// result stays null until the serializer fills it from the reply body.
        /// </summary>
        public UpdateDataSetResponse() {
        }
        
        public UpdateDataSetResponse(string result) {
            this.result = result;
        }
    }
    
    /// <summary>
    /// Has the same header and first two body members as UpdateDataSetRequest under a different
    /// wrapper name. It adds one member, append, so callers switching between the two operations
    /// keep the same first two arguments.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateDataSetEx", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class UpdateDataSetExRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eTable;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] compressedDataSet;
        
        /// <summary>
        /// append takes the next slot, Order=2, after the bytes. Because it is a bool value type it
        /// can never be null. A request built with the parameterless constructor therefore sends
        /// false unless the field is set.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public bool append;
        
        public UpdateDataSetExRequest() {
        }
        
        /// <summary>
        /// The argument order matches the body Order values, 0 through 2, with the header first.
        /// </summary>
        public UpdateDataSetExRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet, bool append) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.compressedDataSet = compressedDataSet;
            this.append = append;
        }
    }
    
    /// <summary>
    /// Has the same shape as UpdateDataSetResponse: one string result, under the Ex wrapper name.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateDataSetExResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class UpdateDataSetExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string result;
        
        public UpdateDataSetExResponse() {
        }
        
        public UpdateDataSetExResponse(string result) {
            this.result = result;
        }
    }
    
    /// <summary>
    /// This class carries no EditorBrowsable attribute, unlike its neighbours, so IntelliSense
    /// lists it under default settings.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomersEmails", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetCustomersEmailsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// eTable takes the same Order=0 slot here as in the UpdateDataSet requests.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eTable;
        
        /// <summary>
        /// filter is sent second and is passed through exactly as given. Nothing here checks or
        /// escapes it, and a null value is serialized by the message formatter's own rules.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string filter;
        
        public GetCustomersEmailsRequest() {
        }
        
        public GetCustomersEmailsRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTable, string filter) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTable = eTable;
            this.filter = filter;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomersEmailsResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetCustomersEmailsResponse {
        
        /// <summary>
        /// The reply has two body members. dataSet comes first and result second, and both are
        /// strings. This differs from UpdateDataSet, which sends its data as a base64 byte array
        /// rather than as text.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetCustomersEmailsResponse() {
        }
        
        /// <summary>
        /// The parameters follow the body Order, dataSet then result, so swapping the arguments
        /// would swap the fields silently because both are strings.
        /// </summary>
        public GetCustomersEmailsResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
    
    /// <summary>
    /// The wrapper element GetDashboardInfo, not the class name, identifies the operation in the
    /// SOAP body.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDashboardInfo", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetDashboardInfoRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// eCustomSearch is the first body element and is sent as given.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eCustomSearch;
        
        /// <summary>
        /// An int period with no range check in this class. The parameterless constructor leaves it
        /// at 0, and 0 is sent rather than omitted.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public int recentOrdersPeriod;
        
        /// <summary>
        /// upcomingRenewalsPeriod follows recentOrdersPeriod at Order=2. Since both are ints,
        /// passing them to the constructor in the wrong order compiles without error.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public int upcomingRenewalsPeriod;
        
        public GetDashboardInfoRequest() {
        }
        
        /// <summary>
        /// Copies the four values in header-then-body order. Nothing here validates the two
        /// periods.
        /// </summary>
        public GetDashboardInfoRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eCustomSearch = eCustomSearch;
            this.recentOrdersPeriod = recentOrdersPeriod;
            this.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
        }
    }
    
    /// <summary>
    /// Holds the single string result from the service, read as-is.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDashboardInfoResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetDashboardInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string result;
        
        public GetDashboardInfoResponse() {
        }
        
        public GetDashboardInfoResponse(string result) {
            this.result = result;
        }
    }
    
    /// <summary>
    /// Repeats GetDashboardInfoRequest and adds affiliateID at the next slot. The first three body
    /// members therefore keep the same Order values in both contracts.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDashboardInfoEx", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetDashboardInfoExRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eCustomSearch;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public int recentOrdersPeriod;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public int upcomingRenewalsPeriod;
        
        /// <summary>
        /// affiliateID is appended at Order=3, after both periods. A null value here is handed to
        /// the serializer unchanged.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public string affiliateID;
        
        public GetDashboardInfoExRequest() {
        }
        
        /// <summary>
        /// The constructor takes the same first four arguments as the GetDashboardInfoRequest
        /// constructor, followed by affiliateID.
        /// </summary>
        public GetDashboardInfoExRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eCustomSearch = eCustomSearch;
            this.recentOrdersPeriod = recentOrdersPeriod;
            this.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            this.affiliateID = affiliateID;
        }
    }
    
    /// <summary>
    /// Has the same single-result shape as GetDashboardInfoResponse, under the Ex wrapper name.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDashboardInfoExResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetDashboardInfoExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string result;
        
        public GetDashboardInfoExResponse() {
        }
        
        public GetDashboardInfoExResponse(string result) {
            this.result = result;
        }
    }
    
    /// <summary>
    /// The request sends three strings in the body. Their order is eActivationKey, then
    /// computerKey, then computerID.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDashboardLicenseInfo", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetDashboardLicenseInfoRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        /// <summary>
        /// computerKey and computerID are both strings in adjacent slots. Mixing them up in a
        /// constructor call compiles and sends the values in swapped elements.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string computerKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public string computerID;
        
        public GetDashboardLicenseInfoRequest() {
        }
        
        /// <summary>
        /// Stores each reference unchanged. Null arguments stay null and are left to the
        /// serializer.
        /// </summary>
        public GetDashboardLicenseInfoRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerKey = computerKey;
            this.computerID = computerID;
        }
    }
    
    /// <summary>
    /// Returns one string result. Any structure inside it must be parsed by the caller.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDashboardLicenseInfoResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetDashboardLicenseInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string result;
        
        public GetDashboardLicenseInfoResponse() {
        }
        
        public GetDashboardLicenseInfoResponse(string result) {
            this.result = result;
        }
    }
    
    /// <summary>
    /// Adds affiliateID at Order=3 to the three GetDashboardLicenseInfo body members. The first
    /// three slots stay the same as in GetDashboardLicenseInfoRequest.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDashboardLicenseInfoEx", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetDashboardLicenseInfoExRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string computerKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=2)]
        public string computerID;
        
        /// <summary>
        /// This is the only member the Ex request adds. It is placed after computerID.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=3)]
        public string affiliateID;
        
        public GetDashboardLicenseInfoExRequest() {
        }
        
        /// <summary>
        /// The arguments follow the body Order: activation key, computer key, computer ID, then
        /// affiliate ID.
        /// </summary>
        public GetDashboardLicenseInfoExRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string affiliateID) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerKey = computerKey;
            this.computerID = computerID;
            this.affiliateID = affiliateID;
        }
    }
    
    /// <summary>
    /// Has the same single string result as the non-Ex license response.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDashboardLicenseInfoExResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetDashboardLicenseInfoExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string result;
        
        public GetDashboardLicenseInfoExResponse() {
        }
        
        public GetDashboardLicenseInfoExResponse(string result) {
            this.result = result;
        }
    }
    
    /// <summary>
    /// Both this request and its response carry a string named dataSet. The request sends one, and
    /// the reply returns a dataSet alongside result.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseInfoSchema", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetLicenseInfoSchemaRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// dataSet is the only body member of the request, at Order=0, and is sent as text.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        public GetLicenseInfoSchemaRequest() {
        }
        
        public GetLicenseInfoSchemaRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLicenseInfoSchemaResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetLicenseInfoSchemaResponse {
        
        /// <summary>
        /// The reply dataSet is a separate field from the request's dataSet. The caller must read
        /// it from this response object; the request object is not updated.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        /// <summary>
        /// result follows dataSet at Order=1, in the same layout as GetCustomersEmailsResponse.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetLicenseInfoSchemaResponse() {
        }
        
        /// <summary>
        /// The parameters follow the body Order, dataSet then result.
        /// </summary>
        public GetLicenseInfoSchemaResponse(string dataSet, string result) {
            this.dataSet = dataSet;
            this.result = result;
        }
    }
    
    /// <summary>
    /// Has the same fields as GetLicenseInfoSchemaRequest. Only the wrapper name GetCustomersSchema
    /// differs, so that element name alone tells the service which operation is being called.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCustomersSchema", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class GetCustomersSchemaRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string dataSet;
        
        public GetCustomersSchemaRequest() {
        }
        
        /// <summary>
        /// Like the other constructors, it stores the header and dataSet references without copying
        /// or checking them.
        /// </summary>
        public GetCustomersSchemaRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string dataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }
}
