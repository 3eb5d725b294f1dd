/*
 * Defines the SOAP message shapes for calls to a licensing web service: downloading user accounts
 * and queries, reading the vendor ID, and reading server properties. Every request class sends a
 * QlmSoapHeader as a SOAP header and its arguments as body elements in a fixed order. Every
 * response class returns a result string, together with any values the call sends back. The paired
 * Download requests and responses both carry eDataSet, so that value goes out with the request and
 * comes back with the reply. Each body is wrapped in one element named after the operation, in a
 * shared XML namespace.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System;

namespace QlmAspService
{
    /// <summary>
    /// Because IsWrapped is true, the body is a single DownloadUserAccounts element that holds the
    /// body members. Renaming the wrapper or its namespace changes the XML on the wire, so the
    /// message would no longer match what the service expects.
    /// </summary>
    [DebuggerStepThrough, GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContract(WrapperName = "DownloadUserAccounts", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class DownloadUserAccountsRequest
    {
        /// <summary>
        /// Goes in the SOAP header, not the body, so it travels apart from the wrapped arguments.
        /// </summary>
        [MessageHeader(Namespace = "http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        /// <summary>
        /// Order sets this member's position inside the wrapper element. Order 0 puts it first.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eDataSet;

        /// <summary>
        /// Leaves both fields null. Set them before sending, or use the other constructor.
        /// </summary>
        public DownloadUserAccountsRequest()
        {
        }

        /// <summary>
        /// Only copies the arguments into the fields. Nothing here checks them, so null values pass
        /// through as they are.
        /// </summary>
        public DownloadUserAccountsRequest(QlmSoapHeader QlmSoapHeader, string eDataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eDataSet = eDataSet;
        }
    }

    /// <summary>
    /// Holds the reply's body. eDataSet comes first, then result, as their Order values set.
    /// </summary>
    [DebuggerStepThrough, GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContractAttribute(WrapperName = "DownloadUserAccountsResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class DownloadUserAccountsResponse
    {
        /// <summary>
        /// Comes back in the reply, alongside the eDataSet the request sent.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eDataSet;

        /// <summary>
        /// The call's outcome, as a string. The code here does not parse it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string result;

        public DownloadUserAccountsResponse()
        {
        }

        public DownloadUserAccountsResponse(string eDataSet, string result)
        {
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }

    /// <summary>
    /// Same header and wrapping as DownloadUserAccounts, but the body has two members.
    /// </summary>
    [DebuggerStepThrough, GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContractAttribute(WrapperName = "DownloadQueries", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class DownloadQueriesRequest
    {
        [MessageHeader(Namespace = "http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        /// <summary>
        /// Order 0 sends eRequest before eDataSet (Order 1). Swapping these Order values changes
        /// the element order in the message.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eRequest;

        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string eDataSet;

        public DownloadQueriesRequest()
        {
        }

        public DownloadQueriesRequest(QlmSoapHeader QlmSoapHeader, string eRequest, string eDataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.eDataSet = eDataSet;
        }
    }

    /// <summary>
    /// The reply matches DownloadUserAccountsResponse in layout: eDataSet, then result.
    /// </summary>
    [DebuggerStepThrough, GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContractAttribute(WrapperName = "DownloadQueriesResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class DownloadQueriesResponse
    {
        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eDataSet;

        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string result;

        public DownloadQueriesResponse()
        {
        }

        public DownloadQueriesResponse(string eDataSet, string result)
        {
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }

    /// <summary>
    /// The extended query download adds a timestamp between eRequest and eDataSet, so the body runs
    /// eRequest (0), lastQueriesUpdate (1), eDataSet (2).
    /// </summary>
    [DebuggerStepThrough, GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContractAttribute(WrapperName = "DownloadQueriesEx", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class DownloadQueriesExRequest
    {
        [MessageHeader(Namespace = "http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eRequest;

        /// <summary>
        /// A DateTime is a value type, so it is never null. After the parameterless constructor it
        /// holds DateTime.MinValue, and that value is sent unless the field is set.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public DateTime lastQueriesUpdate;

        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
        public string eDataSet;

        public DownloadQueriesExRequest()
        {
        }

        public DownloadQueriesExRequest(QlmSoapHeader QlmSoapHeader, string eRequest, DateTime lastQueriesUpdate, string eDataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.lastQueriesUpdate = lastQueriesUpdate;
            this.eDataSet = eDataSet;
        }
    }

    /// <summary>
    /// The reply lists lastQueriesUpdate first (Order 0), which is not where the request puts it.
    /// Each message keeps its own ordering.
    /// </summary>
    [DebuggerStepThrough, GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContractAttribute(WrapperName = "DownloadQueriesExResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class DownloadQueriesExResponse
    {
        /// <summary>
        /// The timestamp the reply returns, set apart from the one sent in the request.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public DateTime lastQueriesUpdate;

        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string eDataSet;

        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
        public string result;

        public DownloadQueriesExResponse()
        {
        }

        public DownloadQueriesExResponse(DateTime lastQueriesUpdate, string eDataSet, string result)
        {
            this.lastQueriesUpdate = lastQueriesUpdate;
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }

    /// <summary>
    /// EditorBrowsable(Advanced) lets editors hide this type from completion lists. Serialization
    /// is not affected.
    /// </summary>
    [DebuggerStepThrough, GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), EditorBrowsable(EditorBrowsableState.Advanced), MessageContractAttribute(WrapperName = "GetVendorID", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class GetVendorIDRequest
    {
        [MessageHeader(Namespace = "http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        /// <summary>
        /// Order 0, and the only body member in this message.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string user;

        public GetVendorIDRequest()
        {
        }

        public GetVendorIDRequest(QlmSoapHeader QlmSoapHeader, string user)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.user = user;
        }
    }

    /// <summary>
    /// The reply carries only a result string, with no other data.
    /// </summary>
    [DebuggerStepThrough, GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), EditorBrowsable(EditorBrowsableState.Advanced), MessageContractAttribute(WrapperName = "GetVendorIDResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class GetVendorIDResponse
    {
        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string result;

        public GetVendorIDResponse()
        {
        }

        public GetVendorIDResponse(string result)
        {
            this.result = result;
        }
    }

    /// <summary>
    /// Asks for one named server property. eProperty is the only body member.
    /// </summary>
    [DebuggerStepThrough, GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContractAttribute(WrapperName = "GetServerProperty", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class GetServerPropertyRequest
    {
        [MessageHeader(Namespace = "http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eProperty;

        public GetServerPropertyRequest()
        {
        }

        public GetServerPropertyRequest(QlmSoapHeader QlmSoapHeader, string eProperty)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eProperty = eProperty;
        }
    }

    /// <summary>
    /// The reply gives the property's value first (Order 0), then the result string (Order 1).
    /// </summary>
    [DebuggerStepThrough, GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContractAttribute(WrapperName = "GetServerPropertyResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class GetServerPropertyResponse
    {
        /// <summary>
        /// The value of the property that was asked for, as a string.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string value;

        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string result;

        public GetServerPropertyResponse()
        {
        }

        public GetServerPropertyResponse(string value, string result)
        {
            this.value = value;
            this.result = result;
        }
    }

    /// <summary>
    /// Like GetServerPropertyRequest, but it adds a category after the property name.
    /// </summary>
    [DebuggerStepThrough, GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContractAttribute(WrapperName = "GetServerPropertyEx", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
    public class GetServerPropertyExRequest
    {
        [MessageHeader(Namespace = "http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
        public string eProperty;

        /// <summary>
        /// Order 1 places category after eProperty inside the GetServerPropertyEx wrapper.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
        public string category;

        public GetServerPropertyExRequest()
        {
        }

        /// <summary>
        /// Assigns the header and both body members. No argument is validated or defaulted.
        /// </summary>
        public GetServerPropertyExRequest(QlmSoapHeader QlmSoapHeader, string eProperty, string category)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eProperty = eProperty;
            this.category = category;
        }
    }
}
