namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AddLicenseSettingsTemplateResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class AddLicenseSettingsTemplateResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string response;

        public AddLicenseSettingsTemplateResponse()
        {
        }

        public AddLicenseSettingsTemplateResponse(string response)
        {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "DeleteLicenseSettingsTemplate", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class DeleteLicenseSettingsTemplateRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eTemplateName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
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

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "DeleteLicenseSettingsTemplateResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class DeleteLicenseSettingsTemplateResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string response;

        public DeleteLicenseSettingsTemplateResponse()
        {
        }

        public DeleteLicenseSettingsTemplateResponse(string response)
        {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateLicenseSettingsTemplate", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class UpdateLicenseSettingsTemplateRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eTemplateName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public int templateID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 2)]
        public string templateCategory;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 3)]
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

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateLicenseSettingsTemplateResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class UpdateLicenseSettingsTemplateResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string response;

        public UpdateLicenseSettingsTemplateResponse()
        {
        }

        public UpdateLicenseSettingsTemplateResponse(string response)
        {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "IsOperationEnabled", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class IsOperationEnabledRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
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

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "IsOperationEnabledResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class IsOperationEnabledResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string response;

        public IsOperationEnabledResponse()
        {
        }

        public IsOperationEnabledResponse(string response)
        {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateLicenseInfo", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class UpdateLicenseInfoRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string xmlData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 2)]
        public string tableName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 3)]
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

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateLicenseInfoResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class UpdateLicenseInfoResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string response;

        public UpdateLicenseInfoResponse()
        {
        }

        public UpdateLicenseInfoResponse(string response)
        {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateLicenseInfoEx", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class UpdateLicenseInfoExRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string xmlData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 2)]
        public string tableName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 3)]
        public string filter;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 4)]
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
}
