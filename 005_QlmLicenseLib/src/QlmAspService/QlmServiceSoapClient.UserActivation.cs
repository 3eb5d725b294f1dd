/*
 * Sends licence-activation requests to the SOAP service without blocking the caller. Each public
 * method copies its flat argument list, field by field, into a new request object. It then casts
 * this instance to QlmServiceSoap, so the call lands on the explicit interface member, which hands
 * the request to the channel that ClientBase holds. The ForUser variants form a ladder: each takes
 * every argument of the one before and appends one more (computerType, privacyConsent,
 * clientVersion, incrementActivationCount). No state is kept between calls apart from the channel
 * inside ClientBase.
 */
#pragma warning disable
namespace QlmAspService
{
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Threading.Tasks;
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        /// <summary>
        /// Unlike the ForUser variants below, this request carries no email. The cast on the last
        /// line does not recurse into this overload, because the interface method takes a single
        /// request object rather than this parameter list.
        /// </summary>
        public Task<ActivateKeyExResponse> ActivateKeyExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID)
        {
            var inValue = new ActivateKeyExRequest();
            // The header travels inside the request object, so each call carries exactly the
            // header value passed to it; nothing is cached on the client between calls.
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyExAsync(inValue);
        }
        
        /// <summary>
        /// The Advanced editor-browsable state keeps this member out of default IntelliSense
        /// listings. Callers therefore see the flat-parameter overload, which reaches the channel
        /// through this member.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Task<ActivateKeyForUserResponse> QlmServiceSoap.ActivateKeyForUserAsync(ActivateKeyForUserRequest request)
        {
            // Channel is the QlmServiceSoap proxy that ClientBase exposes. The request is
            // forwarded unchanged, so the header and every field must already be filled in before
            // this point.
            return base.Channel.ActivateKeyForUserAsync(request);
        }
        
        /// <summary>
        /// Takes the Ex argument set plus email. Values are copied as given, with no null, empty or
        /// range checks here, so for example a productID of 0 or a null pcid is sent along as is.
        /// </summary>
        public Task<ActivateKeyForUserResponse> ActivateKeyForUserAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID)
        {
            var inValue = new ActivateKeyForUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyForUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Task<ActivateKeyForUserExResponse> QlmServiceSoap.ActivateKeyForUserExAsync(ActivateKeyForUserExRequest request)
        {
            // Forwards unchanged to the channel, like the other explicit members. Any failure from
            // the service or the transport comes back through this call or its returned task.
            return base.Channel.ActivateKeyForUserExAsync(request);
        }
        
        /// <summary>
        /// Identical to the ForUser overload, with computerType added as the last argument. Every
        /// earlier field is still set, so a caller moving up to this variant only supplies the
        /// extra integer.
        /// </summary>
        public Task<ActivateKeyForUserExResponse> ActivateKeyForUserExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType)
        {
            var inValue = new ActivateKeyForUserExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyForUserExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Task<ActivateKeyForUserEx2Response> QlmServiceSoap.ActivateKeyForUserEx2Async(ActivateKeyForUserEx2Request request)
        {
            // This is where ActivateKeyForUserEx2Async calls from the public overload reach the
            // channel.
            return base.Channel.ActivateKeyForUserEx2Async(request);
        }
        
        /// <summary>
        /// Extends ForUserEx with the privacyConsent flag. A bool cannot be null, so the request
        /// always carries an explicit true or false.
        /// </summary>
        public Task<ActivateKeyForUserEx2Response> ActivateKeyForUserEx2Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent)
        {
            var inValue = new ActivateKeyForUserEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            inValue.privacyConsent = privacyConsent;
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyForUserEx2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Task<ActivateKeyForUserEx3Response> QlmServiceSoap.ActivateKeyForUserEx3Async(ActivateKeyForUserEx3Request request)
        {
            // Forwards the Ex3 request unchanged to the channel.
            return base.Channel.ActivateKeyForUserEx3Async(request);
        }
        
        /// <summary>
        /// Adds clientVersion on top of Ex2. It is a separate string from qlmVersion, and both are
        /// copied independently, so they may hold different values.
        /// </summary>
        public Task<ActivateKeyForUserEx3Response> ActivateKeyForUserEx3Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion)
        {
            var inValue = new ActivateKeyForUserEx3Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            inValue.privacyConsent = privacyConsent;
            inValue.clientVersion = clientVersion;
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyForUserEx3Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Task<ActivateKeyForUserEx4Response> QlmServiceSoap.ActivateKeyForUserEx4Async(ActivateKeyForUserEx4Request request)
        {
            // Forwards the Ex4 request unchanged to the channel.
            return base.Channel.ActivateKeyForUserEx4Async(request);
        }
        
        /// <summary>
        /// Widest variant so far: every Ex3 argument plus incrementActivationCount. The flag is
        /// only copied into the request; this client does nothing else with it.
        /// </summary>
        public Task<ActivateKeyForUserEx4Response> ActivateKeyForUserEx4Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount)
        {
            var inValue = new ActivateKeyForUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            inValue.privacyConsent = privacyConsent;
            inValue.clientVersion = clientVersion;
            inValue.incrementActivationCount = incrementActivationCount;
            // The returned task is not awaited here. Completion, results and faults all belong to
            // the caller's await on this task.
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyForUserEx4Async(inValue);
        }
    }
}
#pragma warning restore
