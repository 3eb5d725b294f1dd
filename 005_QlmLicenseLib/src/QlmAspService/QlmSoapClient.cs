namespace QlmAspService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFloatingLicenseLocationResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class GetFloatingLicenseLocationResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string result;
        
        /// <remarks/>
        public GetFloatingLicenseLocationResponse() {
        }
        
        /// <remarks/>
        public GetFloatingLicenseLocationResponse(string result) {
            this.result = result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetFloatingLicenseLocation", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class SetFloatingLicenseLocationRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eActivationKey;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string location;
        
        /// <remarks/>
        public SetFloatingLicenseLocationRequest() {
        }
        
        /// <remarks/>
        public SetFloatingLicenseLocationRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string location) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.location = location;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetFloatingLicenseLocationResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class SetFloatingLicenseLocationResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string result;
        
        /// <remarks/>
        public SetFloatingLicenseLocationResponse() {
        }
        
        /// <remarks/>
        public SetFloatingLicenseLocationResponse(string result) {
            this.result = result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ArchiveLicenses", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class ArchiveLicensesRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eActivationKeys;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public bool revoked;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public bool expiredTrials;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=3)]
        public int expiredDays;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=4)]
        public System.DateTime from;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=5)]
        public System.DateTime to;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=6)]
        public bool simulate;
        
        /// <remarks/>
        public ArchiveLicensesRequest() {
        }
        
        /// <remarks/>
        public ArchiveLicensesRequest(QlmSoapHeader QlmSoapHeader, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, System.DateTime from, System.DateTime to, bool simulate) {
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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ArchiveLicensesResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class ArchiveLicensesResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string result;
        
        /// <remarks/>
        public ArchiveLicensesResponse() {
        }
        
        /// <remarks/>
        public ArchiveLicensesResponse(string result) {
            this.result = result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UnacrhiveLicenses", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class UnacrhiveLicensesRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eActivationKeys;
        
        /// <remarks/>
        public UnacrhiveLicensesRequest() {
        }
        
        /// <remarks/>
        public UnacrhiveLicensesRequest(QlmSoapHeader QlmSoapHeader, string eActivationKeys) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKeys = eActivationKeys;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UnacrhiveLicensesResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class UnacrhiveLicensesResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string result;
        
        /// <remarks/>
        public UnacrhiveLicensesResponse() {
        }
        
        /// <remarks/>
        public UnacrhiveLicensesResponse(string result) {
            this.result = result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadComputerProperties", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class DownloadComputerPropertiesRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eActivationKey;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string eDataSet;
        
        /// <remarks/>
        public DownloadComputerPropertiesRequest() {
        }
        
        /// <remarks/>
        public DownloadComputerPropertiesRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string eDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.eDataSet = eDataSet;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadComputerPropertiesResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class DownloadComputerPropertiesResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eDataSet;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string result;
        
        /// <remarks/>
        public DownloadComputerPropertiesResponse() {
        }
        
        /// <remarks/>
        public DownloadComputerPropertiesResponse(string eDataSet, string result) {
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadComputerProperties", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class UploadComputerPropertiesRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string ePropertiesXml;
        
        /// <remarks/>
        public UploadComputerPropertiesRequest() {
        }
        
        /// <remarks/>
        public UploadComputerPropertiesRequest(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.ePropertiesXml = ePropertiesXml;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadComputerPropertiesResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    [DebuggerStepThrough()]
    public class UploadComputerPropertiesResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string result;
        
        /// <remarks/>
        public UploadComputerPropertiesResponse() {
        }
        
        /// <remarks/>
        public UploadComputerPropertiesResponse(string result) {
            this.result = result;
        }
    }
}
