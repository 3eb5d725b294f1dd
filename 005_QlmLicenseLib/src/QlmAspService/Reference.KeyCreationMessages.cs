namespace QlmAspService
{
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "CreateActivationKeyWithExpiryDateEx3Response", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class CreateActivationKeyWithExpiryDateEx3Response
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string response;

        public CreateActivationKeyWithExpiryDateEx3Response()
        {
        }

        public CreateActivationKeyWithExpiryDateEx3Response(string response)
        {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "CreateActivationKeyWithExpiryDateEx2", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class CreateActivationKeyWithExpiryDateEx2Request
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string eEmail;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 1)]
        public int productID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 2)]
        public int majorVersion;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 3)]
        public int minorVersion;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 4)]
        public string features;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 5)]
        public int quantity;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 6)]
        public bool useMultipleActivationsKey;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 7)]
        public string qlmVersion;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 8)]
        public string vendor;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 9)]
        public string userData1;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 10)]
        public string affiliateID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 11)]
        public System.DateTime expiryDate;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 12)]
        public int expiryDuration;

        public CreateActivationKeyWithExpiryDateEx2Request()
        {
        }

        public CreateActivationKeyWithExpiryDateEx2Request(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eEmail = eEmail;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.features = features;
            this.quantity = quantity;
            this.useMultipleActivationsKey = useMultipleActivationsKey;
            this.qlmVersion = qlmVersion;
            this.vendor = vendor;
            this.userData1 = userData1;
            this.affiliateID = affiliateID;
            this.expiryDate = expiryDate;
            this.expiryDuration = expiryDuration;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "CreateActivationKeyWithExpiryDateEx2Response", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class CreateActivationKeyWithExpiryDateEx2Response
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string response;

        public CreateActivationKeyWithExpiryDateEx2Response()
        {
        }

        public CreateActivationKeyWithExpiryDateEx2Response(string response)
        {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "CreateActivationKeyWithExpiryDate", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class CreateActivationKeyWithExpiryDateRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string eEmail;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 1)]
        public int productID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 2)]
        public int majorVersion;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 3)]
        public int minorVersion;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 4)]
        public int[] features;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 5)]
        public int quantity;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 6)]
        public bool useMultipleActivationsKey;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 7)]
        public string qlmVersion;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 8)]
        public string vendor;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 9)]
        public string userData1;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 10)]
        public string affiliateID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 11)]
        public System.DateTime expiryDate;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 12)]
        public int expiryDuration;

        public CreateActivationKeyWithExpiryDateRequest()
        {
        }

        public CreateActivationKeyWithExpiryDateRequest(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eEmail = eEmail;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.features = features;
            this.quantity = quantity;
            this.useMultipleActivationsKey = useMultipleActivationsKey;
            this.qlmVersion = qlmVersion;
            this.vendor = vendor;
            this.userData1 = userData1;
            this.affiliateID = affiliateID;
            this.expiryDate = expiryDate;
            this.expiryDuration = expiryDuration;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "CreateActivationKeyWithExpiryDateResponse", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class CreateActivationKeyWithExpiryDateResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string response;

        public CreateActivationKeyWithExpiryDateResponse()
        {
        }

        public CreateActivationKeyWithExpiryDateResponse(string response)
        {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateOrderStatus", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class UpdateOrderStatusRequest
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string eOrderID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 1)]
        public int orderStatus;

        public UpdateOrderStatusRequest()
        {
        }

        public UpdateOrderStatusRequest(QlmSoapHeader QlmSoapHeader, string eOrderID, int orderStatus)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eOrderID = eOrderID;
            this.orderStatus = orderStatus;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "UpdateOrderStatusResponse", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class UpdateOrderStatusResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string response;

        public UpdateOrderStatusResponse()
        {
        }

        public UpdateOrderStatusResponse(string response)
        {
            this.response = response;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AddUserEx5", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class AddUserEx5Request
    {
        [System.ServiceModel.MessageHeaderAttribute(Namespace = "http://www.interactive-studios.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public QlmCustomerInfo customerInfo;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 1)]
        public bool updateIfExists;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 2)]
        public bool createUserAccount;

        public AddUserEx5Request()
        {
        }

        public AddUserEx5Request(QlmSoapHeader QlmSoapHeader, QlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.customerInfo = customerInfo;
            this.updateIfExists = updateIfExists;
            this.createUserAccount = createUserAccount;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AddUserEx5Response", WrapperNamespace = "http://www.interactive-studios.net/qlmweb", IsWrapped = true)]
    public class AddUserEx5Response
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.interactive-studios.net/qlmweb", Order = 0)]
        public string response;

        public AddUserEx5Response()
        {
        }

        public AddUserEx5Response(string response)
        {
            this.response = response;
        }
    }
}
