#pragma warning disable 1591

namespace QlmAspService {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:QlmService", ConfigurationName="QlmAspService.QlmServiceSoap")]
    public interface QlmServiceSoap {
        
        // CODEGEN: Generating message contract since the operation RenewSubscription is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:QlmService/RenewSubscription", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<RenewSubscriptionResponse> RenewSubscriptionAsync(RenewSubscriptionRequest request);

        // CODEGEN: Generating message contract since the operation RenewSubscriptionEx is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:QlmService/RenewSubscriptionEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionExResponse> RenewSubscriptionExAsync(RenewSubscriptionExRequest request);

        // CODEGEN: Generating message contract since the operation RenewSubscriptionEx2 is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="urn:QlmService/RenewSubscriptionEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionEx2Response> RenewSubscriptionEx2Async(RenewSubscriptionEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="urn:QlmService/RenewSubscriptionHttp", ReplyAction="*")]
        System.Threading.Tasks.Task RenewSubscriptionHttpAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:QlmService/RenewMaintenancePlan", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task RenewMaintenancePlanAsync();

        [System.ServiceModel.OperationContractAttribute(Action="urn:QlmService/QlmWebHookHandler", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task QlmWebHookHandlerAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:QlmService/EnableMaintenancePlan", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task EnableMaintenancePlanAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:QlmService/ReleaseLicenseHttp", ReplyAction="*")]
        System.Threading.Tasks.Task ReleaseLicenseHttpAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:QlmService/RevokeLicenseHttp", ReplyAction="*")]
        System.Threading.Tasks.Task RevokeLicenseHttpAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:QlmService/GetLatestVersionHttp", ReplyAction="*")]
        System.Threading.Tasks.Task GetLatestVersionHttpAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:QlmService/GetRecentOrdersHttp", ReplyAction="*")]
        System.Threading.Tasks.Task GetRecentOrdersHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="urn:QlmService/GetLicensesHttp", ReplyAction="*")]
        System.Threading.Tasks.Task GetLicensesHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="urn:QlmService/GetActivationLogHttp", ReplyAction="*")]
        System.Threading.Tasks.Task GetActivationLogHttpAsync();
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "8.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class QlmSoapHeader : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool executedField;

        private bool validField;

        private int requestCodeField;

        private string requestCodesField;

        private QlmLicenseLib.ProcessRequest processRequestField;

        private bool processRequestFieldSpecified;

        private bool floatingField;

        private bool floatingFieldSpecified;

        private int daysLeftField;

        private bool daysLeftFieldSpecified;

        private int daysFromLastActivationField;

        private bool daysFromLastActivationFieldSpecified;

        private string assemblyGuidField;

        private string qlmVersionField;

        private string globalMessageField;
        
        /// <remarks/>
        public bool executed {
            get {
                return this.executedField;
            }
            set {
                this.executedField = value;
                this.RaisePropertyChanged("executed");
            }
        }

        /// <remarks/>
        public bool valid {
            get {
                return this.validField;
            }
            set {
                this.validField = value;
                this.RaisePropertyChanged("valid");
            }
        }

        /// <remarks/>
        public int requestCode {
            get {
                return this.requestCodeField;
            }
            set {
                this.requestCodeField = value;
                this.RaisePropertyChanged("requestCode");
            }
        }

        /// <remarks/>
        public string requestCodes {
            get {
                return this.requestCodesField;
            }
            set {
                this.requestCodesField = value;
                this.RaisePropertyChanged("requestCodes");
            }
        }

        /// <remarks/>
        public QlmLicenseLib.ProcessRequest processRequest {
            get {
                return this.processRequestField;
            }
            set {
                this.processRequestField = value;
                this.RaisePropertyChanged("processRequest");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool processRequestSpecified {
            get {
                return this.processRequestFieldSpecified;
            }
            set {
                this.processRequestFieldSpecified = value;
                this.RaisePropertyChanged("processRequestSpecified");
            }
        }

        /// <remarks/>
        public bool floating {
            get {
                return this.floatingField;
            }
            set {
                this.floatingField = value;
                this.RaisePropertyChanged("floating");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool floatingSpecified {
            get {
                return this.floatingFieldSpecified;
            }
            set {
                this.floatingFieldSpecified = value;
                this.RaisePropertyChanged("floatingSpecified");
            }
        }

        /// <remarks/>
        public int daysLeft {
            get {
                return this.daysLeftField;
            }
            set {
                this.daysLeftField = value;
                this.RaisePropertyChanged("daysLeft");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool daysLeftSpecified {
            get {
                return this.daysLeftFieldSpecified;
            }
            set {
                this.daysLeftFieldSpecified = value;
                this.RaisePropertyChanged("daysLeftSpecified");
            }
        }

        /// <remarks/>
        public int daysFromLastActivation {
            get {
                return this.daysFromLastActivationField;
            }
            set {
                this.daysFromLastActivationField = value;
                this.RaisePropertyChanged("daysFromLastActivation");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool daysFromLastActivationSpecified {
            get {
                return this.daysFromLastActivationFieldSpecified;
            }
            set {
                this.daysFromLastActivationFieldSpecified = value;
                this.RaisePropertyChanged("daysFromLastActivationSpecified");
            }
        }

        /// <remarks/>
        public string assemblyGuid {
            get {
                return this.assemblyGuidField;
            }
            set {
                this.assemblyGuidField = value;
                this.RaisePropertyChanged("assemblyGuid");
            }
        }

        /// <remarks/>
        public string qlmVersion {
            get {
                return this.qlmVersionField;
            }
            set {
                this.qlmVersionField = value;
                this.RaisePropertyChanged("qlmVersion");
            }
        }

        /// <remarks/>
        public string globalMessage {
            get {
                return this.globalMessageField;
            }
            set {
                this.globalMessageField = value;
                this.RaisePropertyChanged("globalMessage");
            }
        }
    }


}

#pragma warning restore 1591
