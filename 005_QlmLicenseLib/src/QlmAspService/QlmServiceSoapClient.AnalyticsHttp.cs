#pragma warning disable CS1591
#pragma warning disable CS0612
#pragma warning disable CS0618
#pragma warning disable CS0108
#pragma warning disable CS3016
#pragma warning disable CS1591

namespace QlmAspService
{
    /// <summary>
    /// QLM web service API
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1506:AvoidExcessiveClassCoupling")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewMaintenancePlanExResponse> QlmServiceSoap.RenewMaintenancePlanExAsync(RenewMaintenancePlanExRequest request) {
            return base.Channel.RenewMaintenancePlanExAsync(request);
        }
        
        public System.Threading.Tasks.Task<RenewMaintenancePlanExResponse> RenewMaintenancePlanExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime renewalDate) {
            RenewMaintenancePlanExRequest inValue = new RenewMaintenancePlanExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.renewalDate = renewalDate;
            return ((QlmServiceSoap)(this)).RenewMaintenancePlanExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SubscribeToMailListResponse> QlmServiceSoap.SubscribeToMailListAsync(SubscribeToMailListRequest request) {
            return base.Channel.SubscribeToMailListAsync(request);
        }
        
        public System.Threading.Tasks.Task<SubscribeToMailListResponse> SubscribeToMailListAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool includeInMailList) {
            SubscribeToMailListRequest inValue = new SubscribeToMailListRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.includeInMailList = includeInMailList;
            return ((QlmServiceSoap)(this)).SubscribeToMailListAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsAddInstallHttpResponse> QlmServiceSoap.AnalyticsAddInstallHttpAsync(AnalyticsAddInstallHttpRequest request) {
            return base.Channel.AnalyticsAddInstallHttpAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsAddInstallHttpResponse> AnalyticsAddInstallHttpAsync(QlmSoapHeader QlmSoapHeader) {
            AnalyticsAddInstallHttpRequest inValue = new AnalyticsAddInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsAddInstallHttpAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsUpdateInstallHttpResponse> QlmServiceSoap.AnalyticsUpdateInstallHttpAsync(AnalyticsUpdateInstallHttpRequest request) {
            return base.Channel.AnalyticsUpdateInstallHttpAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsUpdateInstallHttpResponse> AnalyticsUpdateInstallHttpAsync(QlmSoapHeader QlmSoapHeader) {
            AnalyticsUpdateInstallHttpRequest inValue = new AnalyticsUpdateInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsUpdateInstallHttpAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateHttpResponse> QlmServiceSoap.AnalyticsUpdateLastAccessedDateHttpAsync(AnalyticsUpdateLastAccessedDateHttpRequest request) {
            return base.Channel.AnalyticsUpdateLastAccessedDateHttpAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateHttpResponse> AnalyticsUpdateLastAccessedDateHttpAsync(QlmSoapHeader QlmSoapHeader) {
            AnalyticsUpdateLastAccessedDateHttpRequest inValue = new AnalyticsUpdateLastAccessedDateHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsUpdateLastAccessedDateHttpAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsRemoveInstallHttpResponse> QlmServiceSoap.AnalyticsRemoveInstallHttpAsync(AnalyticsRemoveInstallHttpRequest request) {
            return base.Channel.AnalyticsRemoveInstallHttpAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsRemoveInstallHttpResponse> AnalyticsRemoveInstallHttpAsync(QlmSoapHeader QlmSoapHeader) {
            AnalyticsRemoveInstallHttpRequest inValue = new AnalyticsRemoveInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsRemoveInstallHttpAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddInstallResponse> QlmServiceSoap.AddInstallAsync(AddInstallRequest request) {
            return base.Channel.AddInstallAsync(request);
        }
        
        public System.Threading.Tasks.Task<AddInstallResponse> AddInstallAsync(QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            AddInstallRequest inValue = new AddInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eSoftwareVersion = eSoftwareVersion;
            inValue.osVersion = osVersion;
            inValue.computerName = computerName;
            inValue.computerID = computerID;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            inValue.trial = trial;
            inValue.productName = productName;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).AddInstallAsync(inValue);
        }
    }
}
