/*
 * Asynchronous client calls for a licensing SOAP service, built on WCF's ClientBase over the
 * QlmServiceSoap contract. Each of the six operations comes as a pair. A hidden explicit interface
 * method takes a ready-made request object and passes it, along with the value
 * ChannelAccessor.acfv returns for this client, to a static helper. A public overload takes loose
 * arguments, gets a fresh request from a holder, copies every argument into it and passes the
 * client itself and that request to the same helper. These methods keep no state of their own, and
 * each returns the helper's Task for the matching response type.
 */
namespace QlmAspService
{
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        
        /// <summary>
        /// The Advanced setting hides this member from IntelliSense by default. Being an explicit
        /// interface implementation, it can only be called through a QlmServiceSoap reference, not
        /// on the client type directly.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByEmailResponse> QlmServiceSoap.ActivateKeyByEmailAsync(ActivateKeyByEmailRequest request)
        {
            // The request is forwarded exactly as received, with no copying or checks, so the
            // caller must fill in the header and all fields first.
            return InstanceHolder289.adnd(ChannelAccessor.acfv(this), request);
        }
        
        public System.Threading.Tasks.Task<ActivateKeyByEmailResponse> ActivateKeyByEmailAsync(QlmSoapHeader QlmSoapHeader, string eEmail, string pcid, int productID, int majorVersion, int minorVersion)
        {
            // The request comes from InstanceHolder290.adnf instead of a constructor. Every
            // argument is then assigned as given: null strings and zero numbers are not checked
            // here and travel to the helper unchanged.
            ActivateKeyByEmailRequest request = InstanceHolder290.adnf();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eEmail = eEmail;
            request.pcid = pcid;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            // Unlike the explicit method above, this passes the client itself rather than the
            // ChannelAccessor.acfv result, but it uses the same helper, InstanceHolder289.adnd.
            return InstanceHolder289.adnd(this, request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationResponse> QlmServiceSoap.RequestAuthorizationCodeForActivationAsync(RequestAuthorizationCodeForActivationRequest request)
        {
            // This goes through its own helper pair, InstanceHolder291.adnh, which the public
            // overload below also uses, so the two paths cannot drift apart.
            return InstanceHolder291.adnh(ChannelAccessor.acfv(this), request);
        }
        
        /// <summary>
        /// This matches the email activation overload but adds a mobile string, which is copied
        /// into the request after eEmail.
        /// </summary>
        public System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationResponse> RequestAuthorizationCodeForActivationAsync(QlmSoapHeader QlmSoapHeader, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion)
        {
            RequestAuthorizationCodeForActivationRequest request = InstanceHolder292.adnj();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eEmail = eEmail;
            request.mobile = mobile;
            request.pcid = pcid;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            return InstanceHolder291.adnh(this, request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationExResponse> QlmServiceSoap.RequestAuthorizationCodeForActivationExAsync(RequestAuthorizationCodeForActivationExRequest request)
        {
            // The Ex operation has its own request and response types and its own helper,
            // InstanceHolder293.adnl.
            return InstanceHolder293.adnl(ChannelAccessor.acfv(this), request);
        }
        
        /// <summary>
        /// This extends the plain authorization code request with authProvider and accessToken.
        /// Both are copied without interpretation, so whatever integer and token the caller
        /// supplies reaches the service.
        /// </summary>
        public System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationExResponse> RequestAuthorizationCodeForActivationExAsync(QlmSoapHeader QlmSoapHeader, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken)
        {
            RequestAuthorizationCodeForActivationExRequest request = InstanceHolder294.adnn();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eEmail = eEmail;
            request.mobile = mobile;
            request.pcid = pcid;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            request.authProvider = authProvider;
            request.accessToken = accessToken;
            return InstanceHolder293.adnl(this, request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeResponse> QlmServiceSoap.ActivateKeyByAuthorizationCodeAsync(ActivateKeyByAuthorizationCodeRequest request)
        {
            // This forwards the caller's request to InstanceHolder295.adnp unchanged.
            return InstanceHolder295.adnp(ChannelAccessor.acfv(this), request);
        }
        
        /// <summary>
        /// This builds the request with eleven arguments, from the SOAP header through
        /// computerType, each assigned one for one to the field of the same name.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeResponse> ActivateKeyByAuthorizationCodeAsync(QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType)
        {
            ActivateKeyByAuthorizationCodeRequest request = InstanceHolder296.adnr();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eAuthCode = eAuthCode;
            request.pcid = pcid;
            request.computerName = computerName;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            request.qlmVersion = qlmVersion;
            request.userData1 = userData1;
            request.affiliateID = affiliateID;
            request.computerType = computerType;
            return InstanceHolder295.adnp(this, request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeExResponse> QlmServiceSoap.ActivateKeyByAuthorizationCodeExAsync(ActivateKeyByAuthorizationCodeExRequest request)
        {
            // The Ex activation keeps a separate helper, InstanceHolder297.adnt, shared with the
            // overload below.
            return InstanceHolder297.adnt(ChannelAccessor.acfv(this), request);
        }
        
        /// <summary>
        /// This adds email and appVersion to the plain authorization code activation's eleven
        /// fields, giving thirteen assignments before the call.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeExResponse> ActivateKeyByAuthorizationCodeExAsync(QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion)
        {
            ActivateKeyByAuthorizationCodeExRequest request = InstanceHolder298.adnv();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eAuthCode = eAuthCode;
            request.pcid = pcid;
            request.computerName = computerName;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            request.qlmVersion = qlmVersion;
            request.userData1 = userData1;
            request.affiliateID = affiliateID;
            request.computerType = computerType;
            request.email = email;
            request.appVersion = appVersion;
            return InstanceHolder297.adnt(this, request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeEx2Response> QlmServiceSoap.ActivateKeyByAuthorizationCodeEx2Async(ActivateKeyByAuthorizationCodeEx2Request request)
        {
            // This forwards the Ex2 request to InstanceHolder299.adnx as received.
            return InstanceHolder299.adnx(ChannelAccessor.acfv(this), request);
        }
        
        /// <summary>
        /// This adds incrementActivationCount to the Ex fields. A caller who passes false sends
        /// false explicitly, because every field, this one included, is always assigned before the
        /// request is sent.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeEx2Response> ActivateKeyByAuthorizationCodeEx2Async(QlmSoapHeader QlmSoapHeader, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount)
        {
            ActivateKeyByAuthorizationCodeEx2Request request = InstanceHolder300.adnz();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eAuthCode = eAuthCode;
            request.pcid = pcid;
            request.computerName = computerName;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            request.qlmVersion = qlmVersion;
            request.userData1 = userData1;
            request.affiliateID = affiliateID;
            request.computerType = computerType;
            request.email = email;
            request.appVersion = appVersion;
            request.incrementActivationCount = incrementActivationCount;
            // The same helper as the explicit Ex2 method is used, here receiving the client itself
            // and the request built above.
            return InstanceHolder299.adnx(this, request);
        }
    }
}
