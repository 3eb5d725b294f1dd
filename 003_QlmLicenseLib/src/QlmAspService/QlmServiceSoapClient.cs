namespace QlmAspService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        public QlmServiceSoapClient(EndpointConfiguration endpointConfiguration) : 
                base(QlmServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), QlmServiceSoapClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public QlmServiceSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(QlmServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public QlmServiceSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(QlmServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public QlmServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Threading.Tasks.Task<string> MobileAppLogoutAsync(string eUserName, string deviceId, string sessionToken) {
            return base.Channel.MobileAppLogoutAsync(eUserName, deviceId, sessionToken);
        }
        
        public System.Threading.Tasks.Task<string> MobileAppResetSessionsAsync(string eUserName) {
            return base.Channel.MobileAppResetSessionsAsync(eUserName);
        }
        
        public System.Threading.Tasks.Task PingHttpAsync() {
            return base.Channel.PingHttpAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PingResponse> QlmAspService.QlmServiceSoap.PingAsync(PingRequest request) {
            return base.Channel.PingAsync(request);
        }
        
        public System.Threading.Tasks.Task<PingResponse> PingAsync(QlmSoapHeader QlmSoapHeader) {
            PingRequest inValue = new PingRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).PingAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsIllegalComputerResponse> QlmAspService.QlmServiceSoap.IsIllegalComputerAsync(IsIllegalComputerRequest request) {
            return base.Channel.IsIllegalComputerAsync(request);
        }
        
        public System.Threading.Tasks.Task<IsIllegalComputerResponse> IsIllegalComputerAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion) {
            IsIllegalComputerRequest inValue = new IsIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            inValue.computerName = computerName;
            inValue.qlmVersion = qlmVersion;
            return ((QlmServiceSoap)(this)).IsIllegalComputerAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsIllegalComputerExResponse> QlmAspService.QlmServiceSoap.IsIllegalComputerExAsync(IsIllegalComputerExRequest request) {
            return base.Channel.IsIllegalComputerExAsync(request);
        }
        
        public System.Threading.Tasks.Task<IsIllegalComputerExResponse> IsIllegalComputerExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate) {
            IsIllegalComputerExRequest inValue = new IsIllegalComputerExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            inValue.computerName = computerName;
            inValue.qlmVersion = qlmVersion;
            inValue.autoActivate = autoActivate;
            return ((QlmServiceSoap)(this)).IsIllegalComputerExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsIllegalComputerEx2Response> QlmAspService.QlmServiceSoap.IsIllegalComputerEx2Async(IsIllegalComputerEx2Request request) {
            return base.Channel.IsIllegalComputerEx2Async(request);
        }
        
        public System.Threading.Tasks.Task<IsIllegalComputerEx2Response> IsIllegalComputerEx2Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType) {
            IsIllegalComputerEx2Request inValue = new IsIllegalComputerEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            inValue.computerName = computerName;
            inValue.qlmVersion = qlmVersion;
            inValue.autoActivate = autoActivate;
            inValue.computerType = computerType;
            return ((QlmServiceSoap)(this)).IsIllegalComputerEx2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IsIllegalComputerEx3Response> QlmAspService.QlmServiceSoap.IsIllegalComputerEx3Async(IsIllegalComputerEx3Request request) {
            return base.Channel.IsIllegalComputerEx3Async(request);
        }
        
        public System.Threading.Tasks.Task<IsIllegalComputerEx3Response> IsIllegalComputerEx3Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, string applicationVersion) {
            IsIllegalComputerEx3Request inValue = new IsIllegalComputerEx3Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            inValue.computerName = computerName;
            inValue.qlmVersion = qlmVersion;
            inValue.autoActivate = autoActivate;
            inValue.computerType = computerType;
            inValue.applicationVersion = applicationVersion;
            return ((QlmServiceSoap)(this)).IsIllegalComputerEx3Async(inValue);
        }
    }
}
