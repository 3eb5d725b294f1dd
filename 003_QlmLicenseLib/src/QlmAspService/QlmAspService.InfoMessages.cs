using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace QlmAspService;

/// <remarks/>
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName = "GetAnalyticsInfo", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class GetAnalyticsInfoRequest
{

    /// <remarks/>
    [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb")]
    public QlmSoapHeader QlmSoapHeader;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
    public string eActivationKey;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
    public string computerID;

    public GetAnalyticsInfoRequest()
    {
    }

    public GetAnalyticsInfoRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID)
    {
        this.QlmSoapHeader = QlmSoapHeader;
        this.eActivationKey = eActivationKey;
        this.computerID = computerID;
    }
}

/// <remarks/>
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName = "GetAnalyticsInfoResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class GetAnalyticsInfoResponse
{

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
    public AnalyticsInfo ai;

    public GetAnalyticsInfoResponse()
    {
    }

    public GetAnalyticsInfoResponse(AnalyticsInfo ai)
    {
        this.ai = ai;
    }
}

/// <remarks/>
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "GetCustomerInfo", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class GetCustomerInfoRequest
{

    /// <remarks/>
    [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb")]
    public QlmSoapHeader QlmSoapHeader;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
    public string eFieldName;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
    public string fieldOperator;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
    public string fieldValue;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 3)]
    public string dataSet;

    public GetCustomerInfoRequest()
    {
    }

    public GetCustomerInfoRequest(QlmSoapHeader QlmSoapHeader, string eFieldName, string fieldOperator, string fieldValue, string dataSet)
    {
        this.QlmSoapHeader = QlmSoapHeader;
        this.eFieldName = eFieldName;
        this.fieldOperator = fieldOperator;
        this.fieldValue = fieldValue;
        this.dataSet = dataSet;
    }
}

/// <remarks/>
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "GetCustomerInfoResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class GetCustomerInfoResponse
{

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
    public string dataSet;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
    public string result;

    public GetCustomerInfoResponse()
    {
    }

    public GetCustomerInfoResponse(string dataSet, string result)
    {
        this.dataSet = dataSet;
        this.result = result;
    }
}

/// <remarks/>
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "GetCustomersInfo", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class GetCustomersInfoRequest
{

    /// <remarks/>
    [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb")]
    public QlmSoapHeader QlmSoapHeader;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
    public string eFieldName;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
    public string fieldOperator;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
    public string fieldValue;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 3)]
    public string dataSet;

    public GetCustomersInfoRequest()
    {
    }

    public GetCustomersInfoRequest(QlmSoapHeader QlmSoapHeader, string eFieldName, string fieldOperator, string fieldValue, string dataSet)
    {
        this.QlmSoapHeader = QlmSoapHeader;
        this.eFieldName = eFieldName;
        this.fieldOperator = fieldOperator;
        this.fieldValue = fieldValue;
        this.dataSet = dataSet;
    }
}

/// <remarks/>
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "GetCustomersInfoResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class GetCustomersInfoResponse
{

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
    public string dataSet;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
    public string result;

    public GetCustomersInfoResponse()
    {
    }

    public GetCustomersInfoResponse(string dataSet, string result)
    {
        this.dataSet = dataSet;
        this.result = result;
    }
}

/// <remarks/>
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseInfo", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class GetLicenseInfoRequest
{

    /// <remarks/>
    [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb")]
    public QlmSoapHeader QlmSoapHeader;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
    public string fieldName;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
    public string fieldOperator;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
    public string fieldValue;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 3)]
    public bool historyTable;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 4)]
    public string dataSet;

    public GetLicenseInfoRequest()
    {
    }

    public GetLicenseInfoRequest(QlmSoapHeader QlmSoapHeader, string fieldName, string fieldOperator, string fieldValue, bool historyTable, string dataSet)
    {
        this.QlmSoapHeader = QlmSoapHeader;
        this.fieldName = fieldName;
        this.fieldOperator = fieldOperator;
        this.fieldValue = fieldValue;
        this.historyTable = historyTable;
        this.dataSet = dataSet;
    }
}

/// <remarks/>
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "GetLicenseInfoResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class GetLicenseInfoResponse
{

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
    public string dataSet;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
    public string result;

    public GetLicenseInfoResponse()
    {
    }

    public GetLicenseInfoResponse(string dataSet, string result)
    {
        this.dataSet = dataSet;
        this.result = result;
    }
}

/// <remarks/>
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "GetActivationLogLicenseInfo", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class GetActivationLogLicenseInfoRequest
{

    /// <remarks/>
    [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb")]
    public QlmSoapHeader QlmSoapHeader;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
    public string eActivationKey;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
    public string computerID;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 2)]
    public string dataSet;

    public GetActivationLogLicenseInfoRequest()
    {
    }

    public GetActivationLogLicenseInfoRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, string dataSet)
    {
        this.QlmSoapHeader = QlmSoapHeader;
        this.eActivationKey = eActivationKey;
        this.computerID = computerID;
        this.dataSet = dataSet;
    }
}

/// <remarks/>
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[System.ServiceModel.MessageContractAttribute(WrapperName = "GetActivationLogLicenseInfoResponse", WrapperNamespace = "http://www.licensing-vendor.example/qlmweb", IsWrapped = true)]
public class GetActivationLogLicenseInfoResponse
{

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 0)]
    public string dataSet;

    /// <remarks/>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb", Order = 1)]
    public string result;

    public GetActivationLogLicenseInfoResponse()
    {
    }

    public GetActivationLogLicenseInfoResponse(string dataSet, string result)
    {
        this.dataSet = dataSet;
        this.result = result;
    }
}
