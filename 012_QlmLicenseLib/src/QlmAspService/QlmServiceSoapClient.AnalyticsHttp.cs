/*
 * Exposes asynchronous service operations on a WCF ClientBase proxy in two layers per operation.
 * Each public overload copies its arguments into a newly created request message object. It then
 * casts this to the QlmServiceSoap interface to reach the matching explicit interface
 * implementation, which hands the message to base.Channel and returns its task unchanged. No state
 * is kept between calls beyond the channel owned by the base class. No argument is checked or
 * altered here, so a null header or key reaches the channel as given.
 */
namespace QlmAspService
{
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        
        /// <summary>
        /// This member is reachable only through a QlmServiceSoap reference. The EditorBrowsable
        /// Advanced attribute keeps it out of default IntelliSense listings, so callers see the
        /// parameter overload instead.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<RenewMaintenancePlanExResponse> QlmServiceSoap.RenewMaintenancePlanExAsync(RenewMaintenancePlanExRequest request)
        {
            return base.Channel.RenewMaintenancePlanExAsync(request);
        }
        
        public System.Threading.Tasks.Task<RenewMaintenancePlanExResponse> RenewMaintenancePlanExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime renewalDate)
        {
            RenewMaintenancePlanExRequest inValue = new RenewMaintenancePlanExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.renewalDate = renewalDate;
            // The cast is required because the overload taking a request object is an explicit
            // interface member, and without the cast the call would not resolve to it. The task is
            // returned unawaited, so faults raised by the channel surface only when the caller
            // awaits it.
            return ((QlmServiceSoap)(this)).RenewMaintenancePlanExAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<SubscribeToMailListResponse> QlmServiceSoap.SubscribeToMailListAsync(SubscribeToMailListRequest request)
        {
            return base.Channel.SubscribeToMailListAsync(request);
        }
        
        public System.Threading.Tasks.Task<SubscribeToMailListResponse> SubscribeToMailListAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool includeInMailList)
        {
            SubscribeToMailListRequest inValue = new SubscribeToMailListRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            // The flag is copied as given, so the service receives an explicit true or false
            // rather than a missing value.
            inValue.includeInMailList = includeInMailList;
            return ((QlmServiceSoap)(this)).SubscribeToMailListAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AnalyticsAddInstallHttpResponse> QlmServiceSoap.AnalyticsAddInstallHttpAsync(AnalyticsAddInstallHttpRequest request)
        {
            return base.Channel.AnalyticsAddInstallHttpAsync(request);
        }
        
        /// <summary>
        /// The analytics overloads take only the header, so whatever these calls send must travel
        /// inside QlmSoapHeader; no other field of the request is set here.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsAddInstallHttpResponse> AnalyticsAddInstallHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            // A fresh request object is built on every call, so concurrent calls never share
            // message instances.
            AnalyticsAddInstallHttpRequest inValue = new AnalyticsAddInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsAddInstallHttpAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AnalyticsUpdateInstallHttpResponse> QlmServiceSoap.AnalyticsUpdateInstallHttpAsync(AnalyticsUpdateInstallHttpRequest request)
        {
            return base.Channel.AnalyticsUpdateInstallHttpAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsUpdateInstallHttpResponse> AnalyticsUpdateInstallHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            AnalyticsUpdateInstallHttpRequest inValue = new AnalyticsUpdateInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsUpdateInstallHttpAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateHttpResponse> QlmServiceSoap.AnalyticsUpdateLastAccessedDateHttpAsync(AnalyticsUpdateLastAccessedDateHttpRequest request)
        {
            return base.Channel.AnalyticsUpdateLastAccessedDateHttpAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateHttpResponse> AnalyticsUpdateLastAccessedDateHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            AnalyticsUpdateLastAccessedDateHttpRequest inValue = new AnalyticsUpdateLastAccessedDateHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsUpdateLastAccessedDateHttpAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AnalyticsRemoveInstallHttpResponse> QlmServiceSoap.AnalyticsRemoveInstallHttpAsync(AnalyticsRemoveInstallHttpRequest request)
        {
            return base.Channel.AnalyticsRemoveInstallHttpAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsRemoveInstallHttpResponse> AnalyticsRemoveInstallHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            AnalyticsRemoveInstallHttpRequest inValue = new AnalyticsRemoveInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsRemoveInstallHttpAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AddInstallResponse> QlmServiceSoap.AddInstallAsync(AddInstallRequest request)
        {
            return base.Channel.AddInstallAsync(request);
        }
        
        /// <summary>
        /// Unlike the analytics calls, every value here is passed as its own parameter. Seven
        /// parameters are strings and two are ints, so swapped arguments still compile. For
        /// example, passing minorVersion 2 where majorVersion 5 belongs would send major 2 and
        /// minor 5 without any error here.
        /// </summary>
        public System.Threading.Tasks.Task<AddInstallResponse> AddInstallAsync(QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion)
        {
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
            // This call routes through the explicit AddInstallAsync member like the other
            // overloads, so any change to how messages reach the channel belongs in that member
            // rather than in this overload.
            return ((QlmServiceSoap)(this)).AddInstallAsync(inValue);
        }
    }
}
