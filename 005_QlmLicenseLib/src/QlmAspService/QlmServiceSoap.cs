namespace QlmAspService {
    
    
    /// <summary>
    /// To learn more about WCF, please visit http://go.microsoft.com/fwlink/?LinkID=166160.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="QlmAspService.QlmServiceSoap")]
    public interface QlmServiceSoap {
        
        // CODEGEN: Generating message contract since the wrapper name (ActivateKeyForUserEx5Request) of message ActivateKeyForUserEx5Request does not match the default value (ActivateKeyForUserEx5)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.fenletro.com/services/QlmService/ActivateKeyForUserEx5", ReplyAction="http://www.fenletro.com/services/QlmService/ActivateKeyForUserEx5Response")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<ActivateKeyForUserEx5Response> ActivateKeyForUserEx5Async(ActivateKeyForUserEx5Request request);

        // CODEGEN: Generating message contract since the wrapper name (ActivateKeyForUserEx5Request) of message ActivateKeyForUserEx5Request does not match the default value (ActivateKeyForUserEx5)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.fenletro.com/services/QlmService/ActivateKeyForUserEx5", ReplyAction="http://www.fenletro.com/services/QlmService/ActivateKeyForUserEx5Response")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<ActivateKeyForUserEx5Response> ActivateKeyForUserEx5Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.fenletro.com/services/QlmService/ActivateLicenseKeyFromArgs", ReplyAction="http://www.fenletro.com/services/QlmService/ActivateLicenseKeyFromArgsRespons" +
            "e")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> ActivateLicenseKeyFromArgsAsync(ActivateLicenseKeyFromArgsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.fenletro.com/services/QlmService/ActivateLicenseKeyFromArgs", ReplyAction="http://www.fenletro.com/services/QlmService/ActivateLicenseKeyFromArgsRespons" +
            "e")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> ActivateLicenseKeyFromArgsAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, QlmArguments qlmArguments);
        
        // CODEGEN: Generating message contract since the wrapper name (ReactivateLicenseRequest) of message ReactivateLicenseRequest does not match the default value (ReactivateLicense)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.fenletro.com/services/QlmService/ReactivateLicense", ReplyAction="http://www.fenletro.com/services/QlmService/ReactivateLicenseResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<ReactivateLicenseResponse> ReactivateLicenseAsync(ReactivateLicenseRequest request);

        // CODEGEN: Generating message contract since the wrapper name (ReactivateLicenseRequest) of message ReactivateLicenseRequest does not match the default value (ReactivateLicense)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.fenletro.com/services/QlmService/ReactivateLicense", ReplyAction="http://www.fenletro.com/services/QlmService/ReactivateLicenseResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<ReactivateLicenseResponse> ReactivateLicenseAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion);
        
        // CODEGEN: Generating message contract since the wrapper name (ReactivateLicenseExRequest) of message ReactivateLicenseExRequest does not match the default value (ReactivateLicenseEx)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.fenletro.com/services/QlmService/ReactivateLicenseEx", ReplyAction="http://www.fenletro.com/services/QlmService/ReactivateLicenseExResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<ReactivateLicenseExResponse> ReactivateLicenseExAsync(ReactivateLicenseExRequest request);

        // CODEGEN: Generating message contract since the wrapper name (ReactivateLicenseExRequest) of message ReactivateLicenseExRequest does not match the default value (ReactivateLicenseEx)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.fenletro.com/services/QlmService/ReactivateLicenseEx", ReplyAction="http://www.fenletro.com/services/QlmService/ReactivateLicenseExResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<ReactivateLicenseExResponse> ReactivateLicenseExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion, string clientVersion);
        
        // CODEGEN: Generating message contract since the wrapper name (ReactivateLicenseEx2Request) of message ReactivateLicenseEx2Request does not match the default value (ReactivateLicenseEx2)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.fenletro.com/services/QlmService/ReactivateLicenseEx2", ReplyAction="http://www.fenletro.com/services/QlmService/ReactivateLicenseEx2Response")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<ReactivateLicenseEx2Response> ReactivateLicenseEx2Async(ReactivateLicenseEx2Request request);

        // CODEGEN: Generating message contract since the wrapper name (ReactivateLicenseEx2Request) of message ReactivateLicenseEx2Request does not match the default value (ReactivateLicenseEx2)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.fenletro.com/services/QlmService/ReactivateLicenseEx2", ReplyAction="http://www.fenletro.com/services/QlmService/ReactivateLicenseEx2Response")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<ReactivateLicenseEx2Response> ReactivateLicenseEx2Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion);
        
        // CODEGEN: Generating message contract since the wrapper name (ActivateKeyByField8Request) of message ActivateKeyByField8Request does not match the default value (ActivateKeyByField8)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.fenletro.com/services/QlmService/ActivateKeyByField8", ReplyAction="http://www.fenletro.com/services/QlmService/ActivateKeyByField8Response")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<ActivateKeyByFieldResponse> ActivateKeyByFieldAsync(ActivateKeyByFieldRequest request);

        // CODEGEN: Generating message contract since the wrapper name (ActivateKeyByField8Request) of message ActivateKeyByField8Request does not match the default value (ActivateKeyByField8)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.fenletro.com/services/QlmService/ActivateKeyByField8", ReplyAction="http://www.fenletro.com/services/QlmService/ActivateKeyByField8Response")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<ActivateKeyByFieldResponse> ActivateKeyByFieldAsync(QlmSoapHeader QlmSoapHeader, string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType);
    }
}
