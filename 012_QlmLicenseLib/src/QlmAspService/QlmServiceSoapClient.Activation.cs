/*
 * Sends license-key activation calls to a SOAP service as asynchronous WCF operations, in several
 * variants that each take one more argument than the one before. Each public overload copies its
 * flat argument list into a request message object, then casts the client to the QlmServiceSoap
 * interface and calls that interface's request-taking method. That explicit interface
 * implementation forwards the request to the channel of ClientBase, which does the actual send. No
 * argument is checked or changed along the way, so nulls and out-of-range values reach the service
 * as given.
 */
namespace QlmAspService
{
   public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
      /// <summary>
      /// Takes the key, machine data, product and version numbers and returns the pending task,
      /// which is not awaited here. Any fault from the service surfaces only when the caller awaits
      /// it.
      /// </summary>
      public System.Threading.Tasks.Task<ActivateKeyExResponse> ActivateKeyExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
         // The header object is put into the request by reference, so one QlmSoapHeader instance
         // can be shared across calls.
         var inValue = new ActivateKeyExRequest();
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
         // The cast is needed because the request-taking method exists only as an explicit
         // interface member. Calling it on this without the cast would not bind to that member.
         return ((QlmServiceSoap)(this)).ActivateKeyExAsync(inValue);
      }

      /// <summary>
      /// Advanced browsability hides this request-level member from default IntelliSense lists, so
      /// callers are steered to the flat overloads.
      /// </summary>
      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<ActivateKeyForUserResponse> QlmServiceSoap.ActivateKeyForUserAsync(ActivateKeyForUserRequest request) {
         // Returns the channel's task directly, so the send and any fault from it belong to that
         // task.
         return base.Channel.ActivateKeyForUserAsync(request);
      }

      /// <summary>
      /// Same flow as ActivateKeyExAsync, with an extra email field placed between the key and pcid
      /// in the request.
      /// </summary>
      public System.Threading.Tasks.Task<ActivateKeyForUserResponse> ActivateKeyForUserAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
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
         return ((QlmServiceSoap)(this)).ActivateKeyForUserAsync(inValue);
      }

      /// <summary>
      /// The Ex, Ex2, Ex3 and Ex4 explicit members all have this same one-line shape: each hands
      /// its request unchanged to the matching channel operation.
      /// </summary>
      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<ActivateKeyForUserExResponse> QlmServiceSoap.ActivateKeyForUserExAsync(ActivateKeyForUserExRequest request) {
         return base.Channel.ActivateKeyForUserExAsync(request);
      }

      /// <summary>
      /// Extends ActivateKeyForUserAsync by one trailing computerType argument. All earlier
      /// arguments keep their order, so code moving between variants only appends parameters.
      /// </summary>
      public System.Threading.Tasks.Task<ActivateKeyForUserExResponse> ActivateKeyForUserExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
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
         // computerType is an int copied as given. Nothing here limits its range or maps it to
         // named values.
         inValue.computerType = computerType;
         return ((QlmServiceSoap)(this)).ActivateKeyForUserExAsync(inValue);
      }

      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<ActivateKeyForUserEx2Response> QlmServiceSoap.ActivateKeyForUserEx2Async(ActivateKeyForUserEx2Request request) {
         return base.Channel.ActivateKeyForUserEx2Async(request);
      }

      /// <summary>
      /// Adds privacyConsent after computerType. A bool in a request class defaults to false, so
      /// only this overload can send the value true.
      /// </summary>
      public System.Threading.Tasks.Task<ActivateKeyForUserEx2Response> ActivateKeyForUserEx2Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent) {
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
         // Each Ex level sets every field of the level before it, plus one more. Ex2 therefore
         // sends all eleven ForUserEx arguments along with privacyConsent.
         inValue.privacyConsent = privacyConsent;
         return ((QlmServiceSoap)(this)).ActivateKeyForUserEx2Async(inValue);
      }

      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<ActivateKeyForUserEx3Response> QlmServiceSoap.ActivateKeyForUserEx3Async(ActivateKeyForUserEx3Request request) {
         return base.Channel.ActivateKeyForUserEx3Async(request);
      }

      /// <summary>
      /// Adds clientVersion as a trailing string. It is separate from qlmVersion, and both are sent
      /// exactly as passed in.
      /// </summary>
      public System.Threading.Tasks.Task<ActivateKeyForUserEx3Response> ActivateKeyForUserEx3Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion) {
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
         // clientVersion is the fourteenth and last field set before the request is dispatched.
         inValue.clientVersion = clientVersion;
         return ((QlmServiceSoap)(this)).ActivateKeyForUserEx3Async(inValue);
      }

      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<ActivateKeyForUserEx4Response> QlmServiceSoap.ActivateKeyForUserEx4Async(ActivateKeyForUserEx4Request request) {
         return base.Channel.ActivateKeyForUserEx4Async(request);
      }

      /// <summary>
      /// The widest variant at fifteen arguments. It adds incrementActivationCount to everything
      /// Ex3 sends.
      /// </summary>
      public System.Threading.Tasks.Task<ActivateKeyForUserEx4Response> ActivateKeyForUserEx4Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount) {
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
         // Only this variant carries incrementActivationCount. The lower variants have no way to
         // set it at all.
         inValue.incrementActivationCount = incrementActivationCount;
         // Dispatches through the interface exactly as the other overloads do, and returns the
         // channel task unawaited.
         return ((QlmServiceSoap)(this)).ActivateKeyForUserEx4Async(inValue);
      }
   }
}
