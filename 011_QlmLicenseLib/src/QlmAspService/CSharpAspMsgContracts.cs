/*
 * Defines the SOAP message shapes for the user-deletion and organization operations of a licensing
 * web service, as Windows Communication Foundation message contracts. Each operation has a request
 * class and a response class. Requests carry a QlmSoapHeader in the SOAP header and their
 * arguments as body elements. Responses carry a string outcome, plus an organization object for
 * GetOrganization. Each class wraps its body members in one element named after the operation, in
 * a single shared namespace, so these names and namespaces must match the service description
 * exactly or the fields will not bind.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService
{
    /// <summary>
    /// Response for DeleteUser: IsWrapped=true nests the result element inside a DeleteUserResponse
    /// wrapper element. DebuggerStepThrough makes the debugger step over these members, and
    /// EditorBrowsable Advanced keeps the class out of default IntelliSense lists.
    /// </summary>
    [DebuggerStepThrough, EditorBrowsable(EditorBrowsableState.Advanced), GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContract(WrapperName="DeleteUserResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteUserResponse
    {
        /// <summary>
        /// Order=0 places this element first inside the wrapper. Its text is passed back as the
        /// service returns it, with no parsing here.
        /// </summary>
        [MessageBodyMember(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string result;
        /// <summary>
        /// The parameterless constructor leaves result null; the other constructor fills it in one
        /// step.
        /// </summary>
        public DeleteUserResponse() {}
        public DeleteUserResponse(string result) : base() { this.result = result; }
    }

    /// <summary>
    /// Request for DeleteUserEx: the class is named ...Request, but the wire wrapper is named
    /// DeleteUserEx, so renaming the class does not change the message.
    /// </summary>
    [DebuggerStepThrough, EditorBrowsable(EditorBrowsableState.Advanced), GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContract(WrapperName="DeleteUserEx", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteUserExRequest
    {
        /// <summary>
        /// Serialized as a SOAP header element, outside the DeleteUserEx body wrapper, so it is not
        /// affected by the body Order values.
        /// </summary>
        [MessageHeader(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        /// <summary>
        /// Order=0 and Order=1 fix the element sequence in the body, email first and then the flag;
        /// swapping them changes the message the service receives.
        /// </summary>
        [MessageBodyMember(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eCustomerEmail;
        /// <summary>
        /// A bool body member defaults to false when the parameterless constructor is used.
        /// </summary>
        [MessageBodyMember(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public bool deleteUserAccount;
        public DeleteUserExRequest() {}
        /// <summary>
        /// Copies the header and both arguments straight into the fields, with no null or format
        /// checks.
        /// </summary>
        public DeleteUserExRequest(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool deleteUserAccount) : base()
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eCustomerEmail = eCustomerEmail;
            this.deleteUserAccount = deleteUserAccount;
        }
    }

    [DebuggerStepThrough, EditorBrowsable(EditorBrowsableState.Advanced), GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContract(WrapperName="DeleteUserExResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteUserExResponse
    {
        [MessageBodyMember(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string result;
        public DeleteUserExResponse() {}
        public DeleteUserExResponse(string result) : base() { this.result = result; }
    }

    /// <summary>
    /// The Add, Update and Delete organization requests share one layout: a QlmSoapHeader in the
    /// header plus a single QlmOrganizationInfo body element. Only the wrapper name decides which
    /// operation a message belongs to.
    /// </summary>
    [DebuggerStepThrough, EditorBrowsable(EditorBrowsableState.Advanced), GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContract(WrapperName="AddOrganization", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class AddOrganizationRequest
    {
        [MessageHeader(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        /// <summary>
        /// The whole organization object travels as one body element; its inner fields are
        /// serialized by the QlmOrganizationInfo type, not by this class.
        /// </summary>
        [MessageBodyMember(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public QlmOrganizationInfo organizationInfo;
        public AddOrganizationRequest() {}
        public AddOrganizationRequest(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) : base()
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.organizationInfo = organizationInfo;
        }
    }

    /// <summary>
    /// The organization responses use a body element named response rather than result, unlike the
    /// DeleteUser responses above, because each element name must match its own operation.
    /// </summary>
    [DebuggerStepThrough, EditorBrowsable(EditorBrowsableState.Advanced), GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContract(WrapperName="AddOrganizationResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class AddOrganizationResponse
    {
        /// <summary>
        /// Only element in the body, so Order=0 places it first and alone inside the wrapper.
        /// </summary>
        [MessageBodyMember(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string response;
        public AddOrganizationResponse() {}
        public AddOrganizationResponse(string response) : base() { this.response = response; }
    }

    /// <summary>
    /// Same shape as AddOrganizationRequest, but under the UpdateOrganization wrapper name.
    /// </summary>
    [DebuggerStepThrough, EditorBrowsable(EditorBrowsableState.Advanced), GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContract(WrapperName="UpdateOrganization", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class UpdateOrganizationRequest
    {
        [MessageHeader(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        [MessageBodyMember(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public QlmOrganizationInfo organizationInfo;
        public UpdateOrganizationRequest() {}
        public UpdateOrganizationRequest(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) : base()
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.organizationInfo = organizationInfo;
        }
    }

    [DebuggerStepThrough, EditorBrowsable(EditorBrowsableState.Advanced), GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContract(WrapperName="UpdateOrganizationResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class UpdateOrganizationResponse
    {
        [MessageBodyMember(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string response;
        public UpdateOrganizationResponse() {}
        public UpdateOrganizationResponse(string response) : base() { this.response = response; }
    }

    /// <summary>
    /// DeleteOrganization sends a full QlmOrganizationInfo, not just an identifier, so callers must
    /// build the object to delete one.
    /// </summary>
    [DebuggerStepThrough, EditorBrowsable(EditorBrowsableState.Advanced), GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContract(WrapperName="DeleteOrganization", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteOrganizationRequest
    {
        [MessageHeader(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        /// <summary>
        /// Order=0 makes this the first and only body element.
        /// </summary>
        [MessageBodyMember(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public QlmOrganizationInfo organizationInfo;
        public DeleteOrganizationRequest() {}
        public DeleteOrganizationRequest(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) : base()
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.organizationInfo = organizationInfo;
        }
    }

    [DebuggerStepThrough, EditorBrowsable(EditorBrowsableState.Advanced), GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContract(WrapperName="DeleteOrganizationResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DeleteOrganizationResponse
    {
        [MessageBodyMember(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string response;
        public DeleteOrganizationResponse() {}
        public DeleteOrganizationResponse(string response) : base() { this.response = response; }
    }

    /// <summary>
    /// Unlike the classes above, this one has no EditorBrowsable attribute, so it appears in
    /// default IntelliSense lists.
    /// </summary>
    [DebuggerStepThrough, GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContract(WrapperName="GetOrganization", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetOrganizationRequest
    {
        [MessageHeader(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        /// <summary>
        /// An int body member defaults to 0 with the parameterless constructor; both the ID and the
        /// name are always sent, in this order.
        /// </summary>
        [MessageBodyMember(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public int organizationID;
        /// <summary>
        /// A null name serialized by the parameterless constructor still sits after organizationID,
        /// because the order is fixed by Order=1.
        /// </summary>
        [MessageBodyMember(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string organizationName;
        public GetOrganizationRequest() {}
        public GetOrganizationRequest(QlmSoapHeader QlmSoapHeader, int organizationID, string organizationName) : base()
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.organizationID = organizationID;
            this.organizationName = organizationName;
        }
    }

    /// <summary>
    /// The only response here with two body elements: the organization object first, then the
    /// response string.
    /// </summary>
    [DebuggerStepThrough, GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), MessageContract(WrapperName="GetOrganizationResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetOrganizationResponse
    {
        /// <summary>
        /// Order=0 places the organization element before the response string, which has Order=1; a
        /// response with only one of them set still keeps this order.
        /// </summary>
        [MessageBodyMember(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public QlmOrganizationInfo organizationInfo;
        [MessageBodyMember(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string response;
        public GetOrganizationResponse() {}
        public GetOrganizationResponse(QlmOrganizationInfo organizationInfo, string response) : base()
        {
            this.organizationInfo = organizationInfo;
            this.response = response;
        }
    }
}
