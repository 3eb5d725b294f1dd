namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContract(WrapperName = "GetAnalyticsInfo", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetAnalyticsInfoRequest
    {
        [System.ServiceModel.MessageHeader(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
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

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContract(WrapperName = "GetAnalyticsInfoResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetAnalyticsInfoResponse
    {
        [System.ServiceModel.MessageBodyMember(Name = "ai", Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public AnalyticsInfo Analytics;

        public GetAnalyticsInfoResponse()
        {
        }

        public GetAnalyticsInfoResponse(AnalyticsInfo analytics)
        {
            this.Analytics = analytics;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContract(WrapperName = "GetCustomersInfo", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetCustomersInfoRequest
    {
        [System.ServiceModel.MessageHeader(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eFieldName;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string fieldOperator;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 2)]
        public string fieldValue;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 3)]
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

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContract(WrapperName = "GetCustomersInfoResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetCustomersInfoResponse
    {
        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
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

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContract(WrapperName = "GetCustomerInfo", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetCustomerInfoRequest
    {
        [System.ServiceModel.MessageHeader(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eFieldName;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string fieldOperator;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 2)]
        public string fieldValue;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 3)]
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

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContract(WrapperName = "GetCustomerInfoResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetCustomerInfoResponse
    {
        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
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

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContract(WrapperName = "GetCustomerInfoFromActivationKey", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetCustomerInfoFromActivationKeyRequest
    {
        [System.ServiceModel.MessageHeader(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string dataSet;

        public GetCustomerInfoFromActivationKeyRequest()
        {
        }

        public GetCustomerInfoFromActivationKeyRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.dataSet = dataSet;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContract(WrapperName = "GetCustomerInfoFromActivationKeyResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetCustomerInfoFromActivationKeyResponse
    {
        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string result;

        public GetCustomerInfoFromActivationKeyResponse()
        {
        }

        public GetCustomerInfoFromActivationKeyResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContract(WrapperName = "GetUserData", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetUserDataRequest
    {
        [System.ServiceModel.MessageHeader(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eFilter;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string dataSet;

        public GetUserDataRequest()
        {
        }

        public GetUserDataRequest(QlmSoapHeader QlmSoapHeader, string eFilter, string dataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
            this.dataSet = dataSet;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContract(WrapperName = "GetUserDataResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetUserDataResponse
    {
        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string result;

        public GetUserDataResponse()
        {
        }

        public GetUserDataResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContract(WrapperName = "GetUserDataFromActivationLog", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetUserDataFromActivationLogRequest
    {
        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eFilter;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string dataSet;

        public GetUserDataFromActivationLogRequest()
        {
        }

        public GetUserDataFromActivationLogRequest(string eFilter, string dataSet)
        {
            this.eFilter = eFilter;
            this.dataSet = dataSet;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContract(WrapperName = "GetUserDataFromActivationLogResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetUserDataFromActivationLogResponse
    {
        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string dataSet;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string result;

        public GetUserDataFromActivationLogResponse()
        {
        }

        public GetUserDataFromActivationLogResponse(string dataSet, string result)
        {
            this.dataSet = dataSet;
            this.result = result;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContract(WrapperName = "SetUserData", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class SetUserDataRequest
    {
        [System.ServiceModel.MessageHeader(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string userData;

        public SetUserDataRequest()
        {
        }

        public SetUserDataRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string userData)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.userData = userData;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContract(WrapperName = "SetUserDataResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class SetUserDataResponse
    {
        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string response;

        public SetUserDataResponse()
        {
        }

        public SetUserDataResponse(string response)
        {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContract(WrapperName = "SetUserDataInActivationLog", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class SetUserDataInActivationLogRequest
    {
        [System.ServiceModel.MessageHeader(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string computerID;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 2)]
        public string userData;

        public SetUserDataInActivationLogRequest()
        {
        }

        public SetUserDataInActivationLogRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, string userData)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.computerID = computerID;
            this.userData = userData;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContract(WrapperName = "SetUserDataInActivationLogResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class SetUserDataInActivationLogResponse
    {
        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string response;

        public SetUserDataInActivationLogResponse()
        {
        }

        public SetUserDataInActivationLogResponse(string response)
        {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContract(WrapperName = "GetProductProperties", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetProductPropertiesRequest
    {
        [System.ServiceModel.MessageHeader(Namespace = "http://www.qlm-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string eActivationKey;

        public GetProductPropertiesRequest()
        {
        }

        public GetProductPropertiesRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContract(WrapperName = "GetProductPropertiesResponse", WrapperNamespace = "http://www.qlm-vendor.example/qlmweb", IsWrapped = true)]
    public class GetProductPropertiesResponse
    {
        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 0)]
        public string productProperties;

        [System.ServiceModel.MessageBodyMember(Namespace = "http://www.qlm-vendor.example/qlmweb", Order = 1)]
        public string response;

        public GetProductPropertiesResponse()
        {
        }

        public GetProductPropertiesResponse(string productProperties, string response)
        {
            this.productProperties = productProperties;
            this.response = response;
        }
    }
}
