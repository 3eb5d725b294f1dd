using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Versioning;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Security;
namespace QlmAspService
{
    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "DeleteLicenseSettingsTemplate", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class DeleteLicenseSettingsTemplateRequest
    {

        [MessageHeader(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string eTemplateName;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 1)]
        public int templateID;

        public DeleteLicenseSettingsTemplateRequest()
        {
        }

        public DeleteLicenseSettingsTemplateRequest(QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTemplateName = eTemplateName;
            this.templateID = templateID;
        }
    }

    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "DeleteLicenseSettingsTemplateResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class DeleteLicenseSettingsTemplateResponse
    {

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string response;

        public DeleteLicenseSettingsTemplateResponse()
        {
        }

        public DeleteLicenseSettingsTemplateResponse(string response)
        {
            this.response = response;
        }
    }

    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "UpdateLicenseSettingsTemplate", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class UpdateLicenseSettingsTemplateRequest
    {

        [MessageHeader(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string eTemplateName;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 1)]
        public int templateID;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 2)]
        public string templateCategory;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 3)]
        public string licenseInfoXml;

        public UpdateLicenseSettingsTemplateRequest()
        {
        }

        public UpdateLicenseSettingsTemplateRequest(QlmSoapHeader QlmSoapHeader, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eTemplateName = eTemplateName;
            this.templateID = templateID;
            this.templateCategory = templateCategory;
            this.licenseInfoXml = licenseInfoXml;
        }
    }

    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "UpdateLicenseSettingsTemplateResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class UpdateLicenseSettingsTemplateResponse
    {

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string response;

        public UpdateLicenseSettingsTemplateResponse()
        {
        }

        public UpdateLicenseSettingsTemplateResponse(string response)
        {
            this.response = response;
        }
    }

    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "IsOperationEnabled", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class IsOperationEnabledRequest
    {

        [MessageHeader(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string eFeature;

        public IsOperationEnabledRequest()
        {
        }

        public IsOperationEnabledRequest(QlmSoapHeader QlmSoapHeader, string eFeature)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFeature = eFeature;
        }
    }

    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "IsOperationEnabledResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class IsOperationEnabledResponse
    {

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string response;

        public IsOperationEnabledResponse()
        {
        }

        public IsOperationEnabledResponse(string response)
        {
            this.response = response;
        }
    }

    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "UpdateLicenseInfo", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class UpdateLicenseInfoRequest
    {

        [MessageHeader(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 1)]
        public string xmlData;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 2)]
        public string tableName;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 3)]
        public string filter;

        public UpdateLicenseInfoRequest()
        {
        }

        public UpdateLicenseInfoRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string xmlData, string tableName, string filter)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.xmlData = xmlData;
            this.tableName = tableName;
            this.filter = filter;
        }
    }

    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "UpdateLicenseInfoResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class UpdateLicenseInfoResponse
    {

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string response;

        public UpdateLicenseInfoResponse()
        {
        }

        public UpdateLicenseInfoResponse(string response)
        {
            this.response = response;
        }
    }

    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "UpdateLicenseInfoEx", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class UpdateLicenseInfoExRequest
    {

        [MessageHeader(Namespace = "http://www.vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 1)]
        public string xmlData;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 2)]
        public string tableName;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 3)]
        public string filter;

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 4)]
        public string qlmVersion;

        public UpdateLicenseInfoExRequest()
        {
        }

        public UpdateLicenseInfoExRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.xmlData = xmlData;
            this.tableName = tableName;
            this.filter = filter;
            this.qlmVersion = qlmVersion;
        }
    }

    [DebuggerStepThrough()]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "UpdateLicenseInfoExResponse", WrapperNamespace = "http://www.vendor.example/qlmweb", IsWrapped = true)]
    public class UpdateLicenseInfoExResponse
    {

        [MessageBodyMember(Namespace = "http://www.vendor.example/qlmweb", Order = 0)]
        public string response;

        public UpdateLicenseInfoExResponse()
        {
        }

        public UpdateLicenseInfoExResponse(string response)
        {
            this.response = response;
        }
    }
}
