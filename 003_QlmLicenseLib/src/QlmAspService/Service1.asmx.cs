/*
 * Defines the wrapped SOAP message contracts used to call the licensing web service: the request
 * and response bodies for setting a floating license location, archiving and unarchiving licenses,
 * and uploading and downloading computer properties, plus the response for reading a floating
 * license location. Each request class carries a QlmSoapHeader in the SOAP header and its
 * arguments as body elements inside a wrapper element named after the operation. Each response
 * class wraps a string result, and the properties download also returns a dataset string. The
 * classes hold no logic: their constructors only copy arguments into public fields, and the
 * attributes alone decide the XML shape on the wire.
 */
namespace QlmAspService
{
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName = "GetFloatingLicenseLocationResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public partial class GetFloatingLicenseLocationResponse
    {
        /// <summary>
        /// The only body element. It is read from inside the GetFloatingLicenseLocationResponse
        /// wrapper, and Order 0 fixes its position there.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string result;

        /// <summary>
        /// Leaves result null, so a response can be created first and its field assigned
        /// afterwards.
        /// </summary>
        public GetFloatingLicenseLocationResponse()
        {
        }

        public GetFloatingLicenseLocationResponse(string result)
        {
            this.result = result;
        }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute()] [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")] [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)] [global::System.ServiceModel.MessageContractAttribute(WrapperName="SetFloatingLicenseLocation", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)] 
    public partial class SetFloatingLicenseLocationRequest {
        
        /// <summary>
        /// Marked as a message header, so it is written into the SOAP header outside the
        /// SetFloatingLicenseLocation wrapper element rather than among the body arguments.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")] 
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Order 0 and Order 1 fix the sequence inside the wrapper: eActivationKey is written
        /// before location, and the other side expects the elements in that sequence.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)] 
        public string eActivationKey;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)] 
        public string location;
        
        public SetFloatingLicenseLocationRequest() {
        }
        
        /// <summary>
        /// Parameters follow the header and then the body Order values. Both body values are
        /// strings, so swapping them still compiles but sends each value under the other element
        /// name.
        /// </summary>
        public SetFloatingLicenseLocationRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string location) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.location = location;
        }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute()] [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")] [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)] [global::System.ServiceModel.MessageContractAttribute(WrapperName="SetFloatingLicenseLocationResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)] 
    public partial class SetFloatingLicenseLocationResponse {
        
        /// <summary>
        /// The only body element of the response, read from inside the
        /// SetFloatingLicenseLocationResponse wrapper.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)] 
        public string result;
        
        public SetFloatingLicenseLocationResponse() {
        }
        
        public SetFloatingLicenseLocationResponse(string result) {
            this.result = result;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")] [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)] [global::System.ServiceModel.MessageContractAttribute(WrapperName="ArchiveLicenses", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)] 
    public partial class ArchiveLicensesRequest {
        
        /// <summary>
        /// Sent in the SOAP header, separate from the seven ordered body elements below.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")] 
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Carried as one string element, not as an array, even though the operation works on
        /// licenses in the plural.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)] 
        public string eActivationKeys;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)] 
        public bool revoked;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)] 
        public bool expiredTrials;
        
        /// <summary>
        /// An int cannot be null, so a request built with the empty constructor sends zero here.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=3)] 
        public int expiredDays;
        
        /// <summary>
        /// The from and to values are DateTime structs, not nullable. Left unset, both go out as
        /// DateTime.MinValue instead of being omitted.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=4)] 
        public System.DateTime from;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=5)] 
        public System.DateTime to;
        
        /// <summary>
        /// The last body element, at Order 6. Like revoked and expiredTrials it defaults to false.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=6)] 
        public bool simulate;
        
        /// <summary>
        /// Leaves every field at its language default: a null header and keys string, false for all
        /// three bools, zero for expiredDays, and DateTime.MinValue for both dates.
        /// </summary>
        public ArchiveLicensesRequest() {
        }
        
        /// <summary>
        /// The header comes first, then the seven body fields in Order 0 to 6. Three parameters are
        /// bools (positions 3, 4 and 8) and two are DateTime (positions 6 and 7), so transposed
        /// arguments of the same type compile without warning but change the meaning of the
        /// request.
        /// </summary>
        public ArchiveLicensesRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, System.DateTime from, System.DateTime to, bool simulate) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKeys = eActivationKeys;
            this.revoked = revoked;
            this.expiredTrials = expiredTrials;
            this.expiredDays = expiredDays;
            this.from = from;
            this.to = to;
            this.simulate = simulate;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")] [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)] [global::System.ServiceModel.MessageContractAttribute(WrapperName="ArchiveLicensesResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)] 
    public partial class ArchiveLicensesResponse {
        
        /// <summary>
        /// The only body element, read from inside the ArchiveLicensesResponse wrapper.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)] 
        public string result;
        
        public ArchiveLicensesResponse() {
        }
        
        public ArchiveLicensesResponse(string result) {
            this.result = result;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")] [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)] [global::System.ServiceModel.MessageContractAttribute(WrapperName="UnacrhiveLicenses", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)] 
    public partial class UnacrhiveLicensesRequest {
        
        /// <summary>
        /// The wrapper and element names for this operation are spelled UnacrhiveLicenses. The
        /// service matches them exactly, so this spelling has to stay as it is.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")] 
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// The only body argument, again a single string holding the activation keys.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)] 
        public string eActivationKeys;
        
        public UnacrhiveLicensesRequest() {
        }
        
        /// <summary>
        /// Copies the header and the keys string and does nothing else.
        /// </summary>
        public UnacrhiveLicensesRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKeys) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKeys = eActivationKeys;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")] [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)] [global::System.ServiceModel.MessageContractAttribute(WrapperName="UnacrhiveLicensesResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)] 
    public partial class UnacrhiveLicensesResponse {
        
        /// <summary>
        /// The only body element, read from inside the UnacrhiveLicensesResponse wrapper.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)] 
        public string result;
        
        public UnacrhiveLicensesResponse() {
        }
        
        public UnacrhiveLicensesResponse(string result) {
            this.result = result;
        }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName = "DownloadComputerProperties", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public partial class DownloadComputerPropertiesRequest
    {
        /// <summary>
        /// Sent in the SOAP header of the DownloadComputerProperties call.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;

        /// <summary>
        /// The first body element. eDataSet follows at Order 1.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        /// <summary>
        /// A string named eDataSet is sent in the request. The response also carries an eDataSet
        /// element, so the value travels in both directions.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string eDataSet;

        public DownloadComputerPropertiesRequest()
        {
        }

        /// <summary>
        /// Arguments follow the header and then the body order: eActivationKey before eDataSet.
        /// </summary>
        public DownloadComputerPropertiesRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string eDataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.eDataSet = eDataSet;
        }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName = "DownloadComputerPropertiesResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public partial class DownloadComputerPropertiesResponse
    {
        /// <summary>
        /// In the response eDataSet is written first (Order 0) and result second. This is the only
        /// response in the file with more than one body element.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eDataSet;

        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string result;

        public DownloadComputerPropertiesResponse()
        {
        }

        /// <summary>
        /// Parameters follow body order, so the first string is the dataset and the second is the
        /// result. Both are strings, so reversing them compiles but stores each value in the wrong
        /// field.
        /// </summary>
        public DownloadComputerPropertiesResponse(string eDataSet, string result)
        {
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }

    [global::System.Diagnostics.DebuggerStepThroughAttribute()] [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")] [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)] [global::System.ServiceModel.MessageContractAttribute(WrapperName="UploadComputerProperties", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)] 
    public partial class UploadComputerPropertiesRequest {
        
        /// <summary>
        /// Sent in the SOAP header of the UploadComputerProperties call.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")] 
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Although the name mentions XML, the contract types it as a plain string. It is therefore
        /// serialized as escaped text content of one element, not as nested XML nodes.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)] 
        public string ePropertiesXml;
        
        public UploadComputerPropertiesRequest() {
        }
        
        /// <summary>
        /// Copies the header and the properties string. No parsing or validation of the XML text
        /// happens here.
        /// </summary>
        public UploadComputerPropertiesRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.ePropertiesXml = ePropertiesXml;
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")] [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)] [global::System.ServiceModel.MessageContractAttribute(WrapperName="UploadComputerPropertiesResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)] 
    public partial class UploadComputerPropertiesResponse {
        
        /// <summary>
        /// The only body element, read from inside the UploadComputerPropertiesResponse wrapper.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)] 
        public string result;
        
        public UploadComputerPropertiesResponse() {
        }
        
        /// <summary>
        /// Stores the string unchanged. A null argument leaves result null.
        /// </summary>
        public UploadComputerPropertiesResponse(string result) {
            this.result = result;
        }
    }
}
