using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService
{
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName = nameof(GetFloatingLicenseLocationResponse), WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class GetFloatingLicenseLocationResponse
    {
        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string result;

        public GetFloatingLicenseLocationResponse()
        {
        }

        public GetFloatingLicenseLocationResponse(string result)
        {
            this.result = result;
        }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName = "SetFloatingLicenseLocation", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class SetFloatingLicenseLocationRequest
    {
        [MessageHeader(Namespace = "http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string eActivationKey;

        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 1)]
        public string location;

        public SetFloatingLicenseLocationRequest()
        {
        }

        public SetFloatingLicenseLocationRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string location)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.location = location;
        }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName = nameof(SetFloatingLicenseLocationResponse), WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class SetFloatingLicenseLocationResponse
    {
        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string result;

        public SetFloatingLicenseLocationResponse()
        {
        }

        public SetFloatingLicenseLocationResponse(string result)
        {
            this.result = result;
        }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName = "ArchiveLicenses", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class ArchiveLicensesRequest
    {
        [MessageHeader(Namespace = "http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string eActivationKeys;

        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 1)]
        public bool revoked;

        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 2)]
        public bool expiredTrials;

        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 3)]
        public int expiredDays;

        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 4)]
        public DateTime from;

        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 5)]
        public DateTime to;

        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 6)]
        public bool simulate;

        public ArchiveLicensesRequest()
        {
        }

        public ArchiveLicensesRequest(QlmSoapHeader QlmSoapHeader, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate)
        {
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

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName = nameof(ArchiveLicensesResponse), WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class ArchiveLicensesResponse
    {
        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string result;

        public ArchiveLicensesResponse()
        {
        }

        public ArchiveLicensesResponse(string result)
        {
            this.result = result;
        }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName = "UnacrhiveLicenses", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class UnacrhiveLicensesRequest
    {
        [MessageHeader(Namespace = "http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string eActivationKeys;

        public UnacrhiveLicensesRequest()
        {
        }

        public UnacrhiveLicensesRequest(QlmSoapHeader QlmSoapHeader, string eActivationKeys)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKeys = eActivationKeys;
        }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName = nameof(UnacrhiveLicensesResponse), WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class UnacrhiveLicensesResponse
    {
        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string result;

        public UnacrhiveLicensesResponse()
        {
        }

        public UnacrhiveLicensesResponse(string result)
        {
            this.result = result;
        }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName = "DownloadComputerProperties", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    public class DownloadComputerPropertiesRequest
    {
        [MessageHeader(Namespace = "http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string eActivationKey;

        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 1)]
        public string eDataSet;

        public DownloadComputerPropertiesRequest()
        {
        }

        public DownloadComputerPropertiesRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string eDataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.eDataSet = eDataSet;
        }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName = "DownloadComputerPropertiesResponse", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    public class DownloadComputerPropertiesResponse
    {
        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string eDataSet;

        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 1)]
        public string result;

        public DownloadComputerPropertiesResponse()
        {
        }

        public DownloadComputerPropertiesResponse(string eDataSet, string result)
        {
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [MessageContract(WrapperName = "UploadComputerProperties", WrapperNamespace = "http://www.bramenex.net/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class UploadComputerPropertiesRequest
    {
        [MessageHeader(Namespace = "http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.bramenex.net/qlmweb", Order = 0)]
        public string ePropertiesXml;

        public UploadComputerPropertiesRequest()
        {
        }

        public UploadComputerPropertiesRequest(QlmSoapHeader QlmSoapHeader, string ePropertiesXml)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.ePropertiesXml = ePropertiesXml;
        }
    }
}
