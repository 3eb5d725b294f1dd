using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService
{
    // ------------------------------------------------------------------
    // Wrapper request / response types
    // ------------------------------------------------------------------

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "ActivatePortalCALsResponse",
                     WrapperNamespace = "http://www.interactive-studios.net/qlmweb",
                     IsWrapped = true)]
    public class ActivatePortalCALsResponse
    {
        [MessageBodyMember(Order = 0, Namespace = "http://www.interactive-studios.net/qlmweb")] public string result;

        public ActivatePortalCALsResponse()
        {
        }

        public ActivatePortalCALsResponse(string result)
        {
            this.result = result;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "ReleasePortalCAL",
                     WrapperNamespace = "http://www.interactive-studios.net/qlmweb",
                     IsWrapped = true)]
    public class ReleasePortalCALRequest
    {
        [MessageHeader(Namespace = "http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Order = 0, Namespace = "http://www.interactive-studios.net/qlmweb")] public string ePortalLicenseKey;

        public ReleasePortalCALRequest()
        {
        }

        public ReleasePortalCALRequest(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.ePortalLicenseKey = ePortalLicenseKey;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "ReleasePortalCALResponse",
                     WrapperNamespace = "http://www.interactive-studios.net/qlmweb",
                     IsWrapped = true)]
    public class ReleasePortalCALResponse
    {
        [MessageBodyMember(Order = 0, Namespace = "http://www.interactive-studios.net/qlmweb")] public string result;

        public ReleasePortalCALResponse()
        {
        }

        public ReleasePortalCALResponse(string result)
        {
            this.result = result;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "UpdateLoggingLevel",
                     WrapperNamespace = "http://www.interactive-studios.net/qlmweb",
                     IsWrapped = true)]
    public class UpdateLoggingLevelRequest
    {
        [MessageHeader(Namespace = "http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Order = 0, Namespace = "http://www.interactive-studios.net/qlmweb")] public int loggingLevel;

        public UpdateLoggingLevelRequest()
        {
        }

        public UpdateLoggingLevelRequest(QlmSoapHeader QlmSoapHeader, int loggingLevel)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.loggingLevel = loggingLevel;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "UpdateLoggingLevelResponse",
                     WrapperNamespace = "http://www.interactive-studios.net/qlmweb",
                     IsWrapped = true)]
    public class UpdateLoggingLevelResponse
    {
        [MessageBodyMember(Order = 0, Namespace = "http://www.interactive-studios.net/qlmweb")] public string result;

        public UpdateLoggingLevelResponse()
        {
        }

        public UpdateLoggingLevelResponse(string result)
        {
            this.result = result;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "DeleteEvents",
                     WrapperNamespace = "http://www.interactive-studios.net/qlmweb",
                     IsWrapped = true)]
    public class DeleteEventsRequest
    {
        [MessageHeader(Namespace = "http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Order = 0, Namespace = "http://www.interactive-studios.net/qlmweb")] public string eFilter;

        public DeleteEventsRequest()
        {
        }

        public DeleteEventsRequest(QlmSoapHeader QlmSoapHeader, string eFilter)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "DeleteEventsResponse",
                     WrapperNamespace = "http://www.interactive-studios.net/qlmweb",
                     IsWrapped = true)]
    public class DeleteEventsResponse
    {
        [MessageBodyMember(Order = 0, Namespace = "http://www.interactive-studios.net/qlmweb")] public string response;

        public DeleteEventsResponse()
        {
        }

        public DeleteEventsResponse(string response)
        {
            this.response = response;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "DeleteAuditTrail",
                     WrapperNamespace = "http://www.interactive-studios.net/qlmweb",
                     IsWrapped = true)]
    public class DeleteAuditTrailRequest
    {
        [MessageHeader(Namespace = "http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Order = 0, Namespace = "http://www.interactive-studios.net/qlmweb")] public string eFilter;

        public DeleteAuditTrailRequest()
        {
        }

        public DeleteAuditTrailRequest(QlmSoapHeader QlmSoapHeader, string eFilter)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "DeleteAuditTrailResponse",
                     WrapperNamespace = "http://www.interactive-studios.net/qlmweb",
                     IsWrapped = true)]
    public class DeleteAuditTrailResponse
    {
        [MessageBodyMember(Order = 0, Namespace = "http://www.interactive-studios.net/qlmweb")] public string response;

        public DeleteAuditTrailResponse()
        {
        }

        public DeleteAuditTrailResponse(string response)
        {
            this.response = response;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "DeleteActivationAttempts",
                     WrapperNamespace = "http://www.interactive-studios.net/qlmweb",
                     IsWrapped = true)]
    public class DeleteActivationAttemptsRequest
    {
        [MessageHeader(Namespace = "http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Order = 0, Namespace = "http://www.interactive-studios.net/qlmweb")] public string eFilter;

        public DeleteActivationAttemptsRequest()
        {
        }

        public DeleteActivationAttemptsRequest(QlmSoapHeader QlmSoapHeader, string eFilter)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "DeleteActivationAttemptsResponse",
                     WrapperNamespace = "http://www.interactive-studios.net/qlmweb",
                     IsWrapped = true)]
    public class DeleteActivationAttemptsResponse
    {
        [MessageBodyMember(Order = 0, Namespace = "http://www.interactive-studios.net/qlmweb")] public string response;

        public DeleteActivationAttemptsResponse()
        {
        }

        public DeleteActivationAttemptsResponse(string response)
        {
            this.response = response;
        }
    }
}
