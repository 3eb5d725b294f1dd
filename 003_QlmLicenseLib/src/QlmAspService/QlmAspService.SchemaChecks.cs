#pragma warning disable 1591

namespace QlmAspService
{
    /// <summary>
    /// Request for the analytics installs schema: one header field and one body string, wrapped in
    /// a GetAnalyticsInstallsSchema element.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetAnalyticsInstallsSchema", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetAnalyticsInstallsSchemaRequest
    {
        /// <summary>
        /// MessageHeader places this object in the SOAP header rather than the body, so it sits
        /// outside the wrapper element. The same header field appears on every request class here.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        /// <summary>
        /// Order=0 makes dataSet the first and only element inside the wrapper.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;

        /// <summary>
        /// The empty constructor leaves both fields null, so callers can assign them one at a time
        /// before sending.
        /// </summary>
        public GetAnalyticsInstallsSchemaRequest()
        {
        }

        /// <summary>
        /// Copies both arguments into the fields unchanged; it performs no null check and no
        /// validation.
        /// </summary>
        public GetAnalyticsInstallsSchemaRequest(QlmSoapHeader QlmSoapHeader, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.dataSet = dataSet;
        }
    }

    /// <summary>
    /// Reply for the analytics installs schema call, read from a GetAnalyticsInstallsSchemaResponse
    /// wrapper element.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetAnalyticsInstallsSchemaResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetAnalyticsInstallsSchemaResponse
    {
        /// <summary>
        /// dataSet appears in the request body and again here, so the service can send a value for
        /// it back alongside result.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;

        /// <summary>
        /// Order=1 means result is expected after dataSet. For example, a body containing dataSet
        /// then result maps to fields 0 and 1 in that sequence.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;

        public GetAnalyticsInstallsSchemaResponse()
        {
        }

        public GetAnalyticsInstallsSchemaResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    /// <summary>
    /// Request for a data set schema, carrying two body strings: eSql and dataSet.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSetSchema", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetDataSetSchemaRequest
    {
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        /// <summary>
        /// eSql has Order=0, so it is written before dataSet, which has Order=1. Changing either
        /// Order value changes the element sequence on the wire.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eSql;

        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string dataSet;

        public GetDataSetSchemaRequest()
        {
        }

        /// <summary>
        /// Parameter order matches the field order: header first, then the body members in their
        /// Order sequence.
        /// </summary>
        public GetDataSetSchemaRequest(QlmSoapHeader QlmSoapHeader, string eSql, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eSql = eSql;
            this.dataSet = dataSet;
        }
    }

    /// <summary>
    /// Reply for the data set schema call, with the same dataSet and result pair as the analytics
    /// installs schema reply.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSetSchemaResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetDataSetSchemaResponse
    {
        /// <summary>
        /// dataSet is echoed back the same way as in the analytics reply, at position 0.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string dataSet;

        /// <summary>
        /// result follows dataSet at position 1.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string result;

        public GetDataSetSchemaResponse()
        {
        }

        public GetDataSetSchemaResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    /// <summary>
    /// Request with only a header and no body members, so the ValidateDbConnection wrapper element
    /// is sent empty. EditorBrowsable Advanced lets editors hide the class from default completion
    /// lists.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="ValidateDbConnection", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public class ValidateDbConnectionRequest
    {
        /// <summary>
        /// The header is the only data this request sends.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        public ValidateDbConnectionRequest()
        {
        }

        /// <summary>
        /// Sets only the header, since the contract has no other fields.
        /// </summary>
        public ValidateDbConnectionRequest(QlmSoapHeader QlmSoapHeader)
        {
            this.QlmSoapHeader = QlmSoapHeader;
        }
    }

    /// <summary>
    /// Reply to ValidateDbConnection, holding a single body string.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="ValidateDbConnectionResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public class ValidateDbConnectionResponse
    {
        /// <summary>
        /// This field is named results, plural, unlike the result field in the schema replies. The
        /// wire element name follows the field name, so the two spellings must stay as they are.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string results;

        public ValidateDbConnectionResponse()
        {
        }

        public ValidateDbConnectionResponse(string results)
        {
            this.results = results;
        }
    }

    /// <summary>
    /// Header-only request for ValidateQlmDll; like ValidateDbConnectionRequest, its wrapper
    /// element has no child elements.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="ValidateQlmDll", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public class ValidateQlmDllRequest
    {
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        public ValidateQlmDllRequest()
        {
        }

        public ValidateQlmDllRequest(QlmSoapHeader QlmSoapHeader)
        {
            this.QlmSoapHeader = QlmSoapHeader;
        }
    }

    /// <summary>
    /// Reply to ValidateQlmDll, carrying one results string at position 0.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="ValidateQlmDllResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public class ValidateQlmDllResponse
    {
        /// <summary>
        /// Holds the single results string returned by the service.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string results;

        public ValidateQlmDllResponse()
        {
        }

        public ValidateQlmDllResponse(string results)
        {
            this.results = results;
        }
    }

    /// <summary>
    /// Header-only request for ValidateProductsXml, following the same pattern as the other
    /// validation requests.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="ValidateProductsXml", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public class ValidateProductsXmlRequest
    {
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        public ValidateProductsXmlRequest()
        {
        }

        public ValidateProductsXmlRequest(QlmSoapHeader QlmSoapHeader)
        {
            this.QlmSoapHeader = QlmSoapHeader;
        }
    }

    /// <summary>
    /// Reply to ValidateProductsXml, with the same single results field as the other validation
    /// replies.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="ValidateProductsXmlResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public class ValidateProductsXmlResponse
    {
        /// <summary>
        /// As in the other validation replies, the element name is results, so the field's spelling
        /// must match what the service sends.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string results;

        public ValidateProductsXmlResponse()
        {
        }

        public ValidateProductsXmlResponse(string results)
        {
            this.results = results;
        }
    }

    /// <summary>
    /// Header-only request for ValidateQlmProviders, wrapped in a ValidateQlmProviders element.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="ValidateQlmProviders", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public class ValidateQlmProvidersRequest
    {
        /// <summary>
        /// The header is this request's only content, placed outside the empty wrapper body.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        public ValidateQlmProvidersRequest()
        {
        }

        public ValidateQlmProvidersRequest(QlmSoapHeader QlmSoapHeader)
        {
            this.QlmSoapHeader = QlmSoapHeader;
        }
    }
}

#pragma warning restore 1591
