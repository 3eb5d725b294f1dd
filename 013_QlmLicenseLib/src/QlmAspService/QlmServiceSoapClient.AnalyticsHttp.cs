/*
 * Exposes asynchronous calls for mail-list subscription, install registration and install
 * analytics on a WCF client over the QlmServiceSoap contract. Each operation comes as a pair of
 * members. A public overload takes the SOAP header and plain arguments and packs them into a
 * request message object. It then passes that object to an explicit interface implementation,
 * which hands it unchanged to the channel held by ClientBase. These methods keep no state of their
 * own, and each returns the channel's Task directly without awaiting it.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        
        public System.Threading.Tasks.Task<SubscribeToMailListResponse> SubscribeToMailListAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool includeInMailList)
        {
            // Fields are copied one to one with no checks, so a null header or email reaches the
            // service exactly as passed.
            SubscribeToMailListRequest request = new SubscribeToMailListRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eCustomerEmail = eCustomerEmail;
            request.includeInMailList = includeInMailList;
            // The cast is required because an explicit interface member can only be called through
            // the interface type; without it, the name would resolve to the public overloads here,
            // and none of them takes a request object.
            return ((QlmServiceSoap)this).SubscribeToMailListAsync(request);
        }
        
        /// <summary>
        /// Advanced browsability only hides this member from default IntelliSense listings; it has
        /// no effect at runtime.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsAddInstallHttpResponse> QlmServiceSoap.AnalyticsAddInstallHttpAsync(AnalyticsAddInstallHttpRequest request)
        {
            // The request is forwarded untouched, so anything set on it by the public overload is
            // exactly what goes over the wire.
            return base.Channel.AnalyticsAddInstallHttpAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsAddInstallHttpResponse> AnalyticsAddInstallHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            // Only the header is set; every other member of the request keeps its default value.
            AnalyticsAddInstallHttpRequest request = new AnalyticsAddInstallHttpRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)this).AnalyticsAddInstallHttpAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsUpdateInstallHttpResponse> QlmServiceSoap.AnalyticsUpdateInstallHttpAsync(AnalyticsUpdateInstallHttpRequest request)
        {
            // Same forwarding pattern as the other explicit members: no wrapping, retry or error
            // handling happens at this level.
            return base.Channel.AnalyticsUpdateInstallHttpAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsUpdateInstallHttpResponse> AnalyticsUpdateInstallHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            // Like the other Http variants, this overload carries nothing but the header.
            AnalyticsUpdateInstallHttpRequest request = new AnalyticsUpdateInstallHttpRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)this).AnalyticsUpdateInstallHttpAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateHttpResponse> QlmServiceSoap.AnalyticsUpdateLastAccessedDateHttpAsync(AnalyticsUpdateLastAccessedDateHttpRequest request)
        {
            return base.Channel.AnalyticsUpdateLastAccessedDateHttpAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateHttpResponse> AnalyticsUpdateLastAccessedDateHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            // Each call builds a fresh request object, so concurrent calls share no request state.
            AnalyticsUpdateLastAccessedDateHttpRequest request = new AnalyticsUpdateLastAccessedDateHttpRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)this).AnalyticsUpdateLastAccessedDateHttpAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsRemoveInstallHttpResponse> QlmServiceSoap.AnalyticsRemoveInstallHttpAsync(AnalyticsRemoveInstallHttpRequest request)
        {
            return base.Channel.AnalyticsRemoveInstallHttpAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsRemoveInstallHttpResponse> AnalyticsRemoveInstallHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            // Built the same way as the add and update variants; only the request type differs,
            // and that type selects the service operation.
            AnalyticsRemoveInstallHttpRequest request = new AnalyticsRemoveInstallHttpRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)this).AnalyticsRemoveInstallHttpAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddInstallResponse> QlmServiceSoap.AddInstallAsync(AddInstallRequest request)
        {
            return base.Channel.AddInstallAsync(request);
        }
        
        public System.Threading.Tasks.Task<AddInstallResponse> AddInstallAsync(QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion)
        {
            // All ten arguments are copied in order, including the two integer version parts; for
            // example, majorVersion 5 and minorVersion 1 are sent as the separate numbers 5 and 1.
            AddInstallRequest request = new AddInstallRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eSoftwareVersion = eSoftwareVersion;
            request.osVersion = osVersion;
            request.computerName = computerName;
            request.computerID = computerID;
            request.activationKey = activationKey;
            request.computerKey = computerKey;
            request.trial = trial;
            request.productName = productName;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            return ((QlmServiceSoap)this).AddInstallAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsAddInstallResponse> QlmServiceSoap.AnalyticsAddInstallAsync(AnalyticsAddInstallRequest request)
        {
            return base.Channel.AnalyticsAddInstallAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsAddInstallResponse> AnalyticsAddInstallAsync(QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion)
        {
            // Takes the same ten values as AddInstallAsync but builds an
            // AnalyticsAddInstallRequest. Switching between the two methods changes which service
            // operation runs, not the data that is sent.
            AnalyticsAddInstallRequest request = new AnalyticsAddInstallRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eSoftwareVersion = eSoftwareVersion;
            request.osVersion = osVersion;
            request.computerName = computerName;
            request.computerID = computerID;
            request.activationKey = activationKey;
            request.computerKey = computerKey;
            request.trial = trial;
            request.productName = productName;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            // The Task comes straight from the channel, so callers must await it to observe the
            // response or any failure.
            return ((QlmServiceSoap)this).AnalyticsAddInstallAsync(request);
        }
    }
}
