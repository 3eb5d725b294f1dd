using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService
{
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "IsIllegalComputerResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class IsIllegalComputerResponse
    {
        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string results;

        public IsIllegalComputerResponse()
        {
        }

        public IsIllegalComputerResponse(string results)
        {
            this.results = results;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "IsIllegalComputerEx", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class IsIllegalComputerExRequest
    {
        [MessageHeader(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string computerKey;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 2)]
        public string computerID;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 3)]
        public string computerName;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 4)]
        public string qlmVersion;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 5)]
        public bool autoActivate;

        public IsIllegalComputerExRequest()
        {
        }

        public IsIllegalComputerExRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerKey = computerKey;
            this.computerID = computerID;
            this.computerName = computerName;
            this.qlmVersion = qlmVersion;
            this.autoActivate = autoActivate;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "IsIllegalComputerExResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class IsIllegalComputerExResponse
    {
        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string results;

        public IsIllegalComputerExResponse()
        {
        }

        public IsIllegalComputerExResponse(string results)
        {
            this.results = results;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "IsIllegalComputerEx2", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class IsIllegalComputerEx2Request
    {
        [MessageHeader(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string computerKey;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 2)]
        public string computerID;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 3)]
        public string computerName;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 4)]
        public string qlmVersion;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 5)]
        public bool autoActivate;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 6)]
        public int computerType;

        public IsIllegalComputerEx2Request()
        {
        }

        public IsIllegalComputerEx2Request(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerKey = computerKey;
            this.computerID = computerID;
            this.computerName = computerName;
            this.qlmVersion = qlmVersion;
            this.autoActivate = autoActivate;
            this.computerType = computerType;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "IsIllegalComputerEx2Response", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class IsIllegalComputerEx2Response
    {
        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string results;

        public IsIllegalComputerEx2Response()
        {
        }

        public IsIllegalComputerEx2Response(string results)
        {
            this.results = results;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "IsIllegalComputerEx3", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class IsIllegalComputerEx3Request
    {
        [MessageHeader(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string computerKey;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 2)]
        public string computerID;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 3)]
        public string computerName;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 4)]
        public string qlmVersion;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 5)]
        public bool autoActivate;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 6)]
        public int computerType;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 7)]
        public string applicationVersion;

        public IsIllegalComputerEx3Request()
        {
        }

        public IsIllegalComputerEx3Request(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, string applicationVersion)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerKey = computerKey;
            this.computerID = computerID;
            this.computerName = computerName;
            this.qlmVersion = qlmVersion;
            this.autoActivate = autoActivate;
            this.computerType = computerType;
            this.applicationVersion = applicationVersion;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "IsIllegalComputerEx3Response", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class IsIllegalComputerEx3Response
    {
        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string results;

        public IsIllegalComputerEx3Response()
        {
        }

        public IsIllegalComputerEx3Response(string results)
        {
            this.results = results;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "UsesAdminEncryption", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class UsesAdminEncryptionRequest
    {
        [MessageHeader(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eMethodName;

        public UsesAdminEncryptionRequest()
        {
        }

        public UsesAdminEncryptionRequest(QlmSoapHeader QlmSoapHeader, string eMethodName)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eMethodName = eMethodName;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "UsesAdminEncryptionResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class UsesAdminEncryptionResponse
    {
        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string results;

        public UsesAdminEncryptionResponse()
        {
        }

        public UsesAdminEncryptionResponse(string results)
        {
            this.results = results;
        }
    }

    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "GetFloatingLicenseLocation", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetFloatingLicenseLocationRequest
    {
        [MessageHeader(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        public GetFloatingLicenseLocationRequest()
        {
        }

        public GetFloatingLicenseLocationRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
        }
    }
}
