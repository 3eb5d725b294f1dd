/*
 * Exposes operations of a SOAP web service as C# methods that send their arguments over HTTP
 * through the SoapHttpClientProtocol base class. An operation appears here in up to four shapes: a
 * blocking call through Invoke, a Begin/End pair through BeginInvoke and EndInvoke, and two
 * ...Async overloads through InvokeAsync that report back by raising a completion handler. Calls
 * that start a request pass the operation name and a positional object array of arguments. Replies
 * come back as an object array whose slot 0 is the return value and whose later slots hold out or
 * ref values. The ...Async path uses two fields per operation: a SendOrPostCallback created on
 * first use, and a handler field that, when null, means the completion is not reported.
 */
namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Completes a request started with BeginInvoke for this operation on the same instance,
        /// and asyncResult must be the value that call returned. EndInvoke waits if the reply has
        /// not arrived yet and throws if the request failed, so on failure neither the return value
        /// nor the out array is produced.
        /// </summary>
        public string EndGetGenericEmailProviders(System.IAsyncResult asyncResult, out string[] genericEmailProviders) {
            object[] results = this.EndInvoke(asyncResult);
            // The reply array keeps the return value at index 0 and the returned provider list at
            // index 1. For a reply { r, p }, this method sets genericEmailProviders to p and
            // returns r.
            genericEmailProviders = ((string[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the request with a null user state, so the completion args report null in
        /// UserState and a handler cannot use it to tell concurrent calls apart.
        /// </summary>
        public void GetGenericEmailProvidersAsync(string[] genericEmailProviders) {
            this.GetGenericEmailProvidersAsync(genericEmailProviders, null);
        }
        
        /// <summary>
        /// Returns without waiting for the reply. InvokeAsync captures the synchronization context
        /// that is current at this call and posts the outcome through the callback when the reply
        /// arrives. RaiseGenericEmailProvidersCompleted therefore runs on that context, for example
        /// the UI thread of a forms app, and not on a network thread.
        /// </summary>
        public void GetGenericEmailProvidersAsync(string[] genericEmailProviders, object userState) {
            // The callback delegate is created on the first async call and kept in the field, so
            // later calls reuse the same instance instead of allocating a new one each time.
            if ((this.genericEmailProvidersCallback == null)) {
                this.genericEmailProvidersCallback = new System.Threading.SendOrPostCallback(this.RaiseGenericEmailProvidersCompleted);
            }
            // Only the input array is sent from here. Any array the server returns reaches the
            // caller through the Results carried in the completion args, not through this
            // argument.
            this.InvokeAsync("GetGenericEmailProviders", new object[] {
                        genericEmailProviders}, this.genericEmailProvidersCallback, userState);
        }
        
        /// <summary>
        /// Target of the SendOrPostCallback; arg is the InvokeCompletedEventArgs that InvokeAsync
        /// built from the finished request.
        /// </summary>
        private void RaiseGenericEmailProvidersCompleted(object arg) {
            // When no handler is attached, the completion is not reported anywhere, and neither is
            // any error it carries.
            if ((this.genericEmailProvidersCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed args receive the raw Results plus Error, Cancelled and UserState. When
                // Error is set or Cancelled is true, Results may be null, so a handler needs to
                // check those two before reading values.
                this.genericEmailProvidersCompletedHandler(this, new GetGenericEmailProvidersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking call. The SoapHeader attribute sends the value of the class member named
        /// QlmSoapHeaderValue as a SOAP header with this request, so that member has to be set
        /// beforehand when the service expects it. With Literal use and Wrapped style, the
        /// arguments travel inside one element named after the operation, and the return comes back
        /// in an element named result. The array is passed by ref: it is sent, then replaced by the
        /// array in the reply.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-service.example/qlmweb/GetBannedEmailProviders", RequestNamespace="http://www.license-service.example/qlmweb", ResponseNamespace="http://www.license-service.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetBannedEmailProviders(ref string[] bannedEmailProviders) {
            // The string must equal the name of a method on this class that carries the
            // SoapDocumentMethod attribute, because Invoke looks up the serialization metadata by
            // that name. Renaming the method or the string on its own makes the call fail.
            object[] results = this.Invoke("GetBannedEmailProviders", new object[] {
                        bannedEmailProviders});
            // Worked case: the caller passes array A and the reply is { r, B }. After this line
            // the caller's variable refers to B, A is left as it was, and r is returned.
            bannedEmailProviders = ((string[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the same request without blocking. The callback runs when the request finishes
        /// and is not marshalled to the caller's synchronization context; asyncState is handed back
        /// as IAsyncResult.AsyncState.
        /// </summary>
        public System.IAsyncResult BeginGetBannedEmailProviders(string[] bannedEmailProviders, System.AsyncCallback callback, object asyncState) {
            // Here the array is only sent. The server's array is read back by
            // EndGetBannedEmailProviders through its out parameter.
            return this.BeginInvoke("GetBannedEmailProviders", new object[] {
                        bannedEmailProviders}, callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult returned by BeginGetBannedEmailProviders on this instance.
        /// It waits for the reply and rethrows any failure. It then splits the reply array into the
        /// result string at index 0 and the returned list at index 1.
        /// </summary>
        public string EndGetBannedEmailProviders(System.IAsyncResult asyncResult, out string[] bannedEmailProviders) {
            object[] results = this.EndInvoke(asyncResult);
            bannedEmailProviders = ((string[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state form of the overload below, so UserState in the completion args will be
        /// null.
        /// </summary>
        public void GetBannedEmailProvidersAsync(string[] bannedEmailProviders) {
            this.GetBannedEmailProvidersAsync(bannedEmailProviders, null);
        }
        
        /// <summary>
        /// Same sequence as each Async starter here: build the callback once, then pass InvokeAsync
        /// the operation name, the argument array and the userState that comes back in the
        /// completion args.
        /// </summary>
        public void GetBannedEmailProvidersAsync(string[] bannedEmailProviders, object userState) {
            if ((this.bannedEmailProvidersCallback == null)) {
                this.bannedEmailProvidersCallback = new System.Threading.SendOrPostCallback(this.RaiseBannedEmailProvidersCompleted);
            }
            this.InvokeAsync("GetBannedEmailProviders", new object[] {
                        bannedEmailProviders}, this.bannedEmailProvidersCallback, userState);
        }
        
        /// <summary>
        /// Runs on the context captured at the start. When the call succeeded, the raw Results
        /// passed on hold the result string at index 0 and the returned array at index 1.
        /// </summary>
        private void RaiseBannedEmailProvidersCompleted(object arg) {
            if ((this.bannedEmailProvidersCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.bannedEmailProvidersCompletedHandler(this, new GetBannedEmailProvidersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking call with one string argument, replied to in an element named response. There
        /// are no out or ref values, so only index 0 of the reply array is used. A fault from the
        /// service surfaces as an exception thrown by Invoke, before anything is read.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-service.example/qlmweb/GetActivationKeyFromOrder", RequestNamespace="http://www.license-service.example/qlmweb", ResponseNamespace="http://www.license-service.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string GetActivationKeyFromOrder(string eOrder) {
            object[] results = this.Invoke("GetActivationKeyFromOrder", new object[] {
                        eOrder});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous start for the same operation. Pair it with EndGetActivationKeyFromOrder,
        /// passing the IAsyncResult returned here.
        /// </summary>
        public System.IAsyncResult BeginGetActivationKeyFromOrder(string eOrder, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetActivationKeyFromOrder", new object[] {
                        eOrder}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits if needed, rethrows any failure, then returns the response string at index 0.
        /// </summary>
        public string EndGetActivationKeyFromOrder(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload of the method below.
        /// </summary>
        public void GetActivationKeyFromOrderAsync(string eOrder) {
            this.GetActivationKeyFromOrderAsync(eOrder, null);
        }
        
        /// <summary>
        /// Starts the event-based call and returns at once. The outcome arrives through
        /// RaiseActivationKeyFromOrderCompleted on the context captured now.
        /// </summary>
        public void GetActivationKeyFromOrderAsync(string eOrder, object userState) {
            if ((this.activationKeyFromOrderCallback == null)) {
                this.activationKeyFromOrderCallback = new System.Threading.SendOrPostCallback(this.RaiseActivationKeyFromOrderCompleted);
            }
            this.InvokeAsync("GetActivationKeyFromOrder", new object[] {
                        eOrder}, this.activationKeyFromOrderCallback, userState);
        }
        
        /// <summary>
        /// Forwards the outcome to activationKeyFromOrderCompletedHandler only when it is set;
        /// otherwise nothing is raised.
        /// </summary>
        private void RaiseActivationKeyFromOrderCompleted(object arg) {
            if ((this.activationKeyFromOrderCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activationKeyFromOrderCompletedHandler(this, new GetActivationKeyFromOrderCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same flow as GetActivationKeyFromOrder, with eUserData as the single argument and the
        /// reply read from the element named response.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-service.example/qlmweb/GetActivationKeyFromUserData", RequestNamespace="http://www.license-service.example/qlmweb", ResponseNamespace="http://www.license-service.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string GetActivationKeyFromUserData(string eUserData) {
            object[] results = this.Invoke("GetActivationKeyFromUserData", new object[] {
                        eUserData});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of the asynchronous pair. EndGetActivationKeyFromUserData must receive the
        /// IAsyncResult returned here.
        /// </summary>
        public System.IAsyncResult BeginGetActivationKeyFromUserData(string eUserData, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetActivationKeyFromUserData", new object[] {
                        eUserData}, callback, asyncState);
        }
        
        /// <summary>
        /// Throws the stored failure, if any, before the response string is read from index 0.
        /// </summary>
        public string EndGetActivationKeyFromUserData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload of the method below.
        /// </summary>
        public void GetActivationKeyFromUserDataAsync(string eUserData) {
            this.GetActivationKeyFromUserDataAsync(eUserData, null);
        }
        
        /// <summary>
        /// Lazily creates activationKeyFromUserDataCallback, then starts the call. The method
        /// returns before the reply is received.
        /// </summary>
        public void GetActivationKeyFromUserDataAsync(string eUserData, object userState) {
            if ((this.activationKeyFromUserDataCallback == null)) {
                this.activationKeyFromUserDataCallback = new System.Threading.SendOrPostCallback(this.RaiseActivationKeyFromUserDataCompleted);
            }
            this.InvokeAsync("GetActivationKeyFromUserData", new object[] {
                        eUserData}, this.activationKeyFromUserDataCallback, userState);
        }
        
        /// <summary>
        /// Passes Results, Error, Cancelled and UserState on to the handler when one is attached.
        /// </summary>
        private void RaiseActivationKeyFromUserDataCompleted(object arg) {
            if ((this.activationKeyFromUserDataCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activationKeyFromUserDataCompletedHandler(this, new GetActivationKeyFromUserDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same single-string flow as the other activation key lookups: it sends eLegacyKey and
        /// returns the element named response.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-service.example/qlmweb/GetActivationKeyFromLegacyKey", RequestNamespace="http://www.license-service.example/qlmweb", ResponseNamespace="http://www.license-service.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string GetActivationKeyFromLegacyKey(string eLegacyKey) {
            object[] results = this.Invoke("GetActivationKeyFromLegacyKey", new object[] {
                        eLegacyKey});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of the pair. The IAsyncResult it returns is the only valid input for
        /// EndGetActivationKeyFromLegacyKey.
        /// </summary>
        public System.IAsyncResult BeginGetActivationKeyFromLegacyKey(string eLegacyKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetActivationKeyFromLegacyKey", new object[] {
                        eLegacyKey}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any failure, otherwise returns the response string at index 0.
        /// </summary>
        public string EndGetActivationKeyFromLegacyKey(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload of the method below.
        /// </summary>
        public void GetActivationKeyFromLegacyKeyAsync(string eLegacyKey) {
            this.GetActivationKeyFromLegacyKeyAsync(eLegacyKey, null);
        }
        
        /// <summary>
        /// Builds activationKeyFromLegacyKeyCallback on first use and hands the single argument to
        /// InvokeAsync.
        /// </summary>
        public void GetActivationKeyFromLegacyKeyAsync(string eLegacyKey, object userState) {
            if ((this.activationKeyFromLegacyKeyCallback == null)) {
                this.activationKeyFromLegacyKeyCallback = new System.Threading.SendOrPostCallback(this.RaiseActivationKeyFromLegacyKeyCompleted);
            }
            this.InvokeAsync("GetActivationKeyFromLegacyKey", new object[] {
                        eLegacyKey}, this.activationKeyFromLegacyKeyCallback, userState);
        }
        
        private void RaiseActivationKeyFromLegacyKeyCompleted(object arg) {
            // The handler read here is the field activationKeyFromLegacyHandler. A subscriber has
            // to be attached to that field for this completion to be raised.
            if ((this.activationKeyFromLegacyHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activationKeyFromLegacyHandler(this, new GetActivationKeyFromLegacyKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends five values. Their order in the array must follow this method's parameter order,
        /// because Invoke matches array entries to the wrapped request elements by position. For
        /// example, activationKey k, computerKey c, productID 7, majorVersion 3 and minorVersion 1
        /// become { k, c, 7, 3, 1 }. Swapping majorVersion and minorVersion in the array would send
        /// version 1.3 without any error.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-service.example/qlmweb/GetLatestEligibleVersion", RequestNamespace="http://www.license-service.example/qlmweb", ResponseNamespace="http://www.license-service.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetLatestEligibleVersion(string activationKey, string computerKey, int productID, int majorVersion, int minorVersion) {
            // The ints are boxed into the object array and written as their decimal text in the
            // request.
            object[] results = this.Invoke("GetLatestEligibleVersion", new object[] {
                        activationKey,
                        computerKey,
                        productID,
                        majorVersion,
                        minorVersion});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Takes the same five values followed by callback and asyncState. The array order matches
        /// the blocking call, so both paths send identical requests.
        /// </summary>
        public System.IAsyncResult BeginGetLatestEligibleVersion(string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLatestEligibleVersion", new object[] {
                        activationKey,
                        computerKey,
                        productID,
                        majorVersion,
                        minorVersion}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the result string at index 0, after any failure has been rethrown.
        /// </summary>
        public string EndGetLatestEligibleVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload of the method below.
        /// </summary>
        public void GetLatestEligibleVersionAsync(string activationKey, string computerKey, int productID, int majorVersion, int minorVersion) {
            this.GetLatestEligibleVersionAsync(activationKey, computerKey, productID, majorVersion, minorVersion, null);
        }
        
        /// <summary>
        /// Uses latestEligibleVersionCallback, created on first use, to route the reply to
        /// RaiseLatestEligibleVersionCompleted.
        /// </summary>
        public void GetLatestEligibleVersionAsync(string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, object userState) {
            if ((this.latestEligibleVersionCallback == null)) {
                this.latestEligibleVersionCallback = new System.Threading.SendOrPostCallback(this.RaiseLatestEligibleVersionCompleted);
            }
            this.InvokeAsync("GetLatestEligibleVersion", new object[] {
                        activationKey,
                        computerKey,
                        productID,
                        majorVersion,
                        minorVersion}, this.latestEligibleVersionCallback, userState);
        }
        
        /// <summary>
        /// Raises getLatestEligibleVersionCompleted when it is set, wrapping the raw completion
        /// data in typed args.
        /// </summary>
        private void RaiseLatestEligibleVersionCompleted(object arg) {
            if ((this.getLatestEligibleVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getLatestEligibleVersionCompleted(this, new GetLatestEligibleVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Three-int variant without the key pair. productID, majorVersion and minorVersion are
        /// sent in that order, so 7, 3, 1 becomes { 7, 3, 1 } and arrives as request elements in
        /// the same order. The return is the element named result.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-service.example/qlmweb/GetLatestVersion", RequestNamespace="http://www.license-service.example/qlmweb", ResponseNamespace="http://www.license-service.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetLatestVersion(int productID, int majorVersion, int minorVersion) {
            object[] results = this.Invoke("GetLatestVersion", new object[] {
                        productID,
                        majorVersion,
                        minorVersion});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous start with the same three ints; EndGetLatestVersion completes it.
        /// </summary>
        public System.IAsyncResult BeginGetLatestVersion(int productID, int majorVersion, int minorVersion, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLatestVersion", new object[] {
                        productID,
                        majorVersion,
                        minorVersion}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for the reply, rethrows any failure, and returns index 0.
        /// </summary>
        public string EndGetLatestVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload of the method below.
        /// </summary>
        public void GetLatestVersionAsync(int productID, int majorVersion, int minorVersion) {
            this.GetLatestVersionAsync(productID, majorVersion, minorVersion, null);
        }
        
        /// <summary>
        /// latestVersionCallback is created once and then reused for every later call on this
        /// instance.
        /// </summary>
        public void GetLatestVersionAsync(int productID, int majorVersion, int minorVersion, object userState) {
            if ((this.latestVersionCallback == null)) {
                this.latestVersionCallback = new System.Threading.SendOrPostCallback(this.RaiseLatestVersionCompleted);
            }
            this.InvokeAsync("GetLatestVersion", new object[] {
                        productID,
                        majorVersion,
                        minorVersion}, this.latestVersionCallback, userState);
        }
        
        /// <summary>
        /// Raises getLatestVersionCompleted if attached; without a subscriber the outcome is
        /// discarded.
        /// </summary>
        private void RaiseLatestVersionCompleted(object arg) {
            if ((this.getLatestVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getLatestVersionCompleted(this, new GetLatestVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends eProductName and then the three version ints, string first. The array order must
        /// stay in step with the parameter list, since Invoke maps entries to request elements by
        /// position.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-service.example/qlmweb/GetProductFeatures", RequestNamespace="http://www.license-service.example/qlmweb", ResponseNamespace="http://www.license-service.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetProductFeatures(string eProductName, int productID, int majorVersion, int minorVersion) {
            object[] results = this.Invoke("GetProductFeatures", new object[] {
                        eProductName,
                        productID,
                        majorVersion,
                        minorVersion});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of the pair. EndGetProductFeatures must receive the IAsyncResult returned
        /// here.
        /// </summary>
        public System.IAsyncResult BeginGetProductFeatures(string eProductName, int productID, int majorVersion, int minorVersion, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProductFeatures", new object[] {
                        eProductName,
                        productID,
                        majorVersion,
                        minorVersion}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any stored failure, otherwise returns the result string at index 0.
        /// </summary>
        public string EndGetProductFeatures(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload of the method below.
        /// </summary>
        public void GetProductFeaturesAsync(string eProductName, int productID, int majorVersion, int minorVersion) {
            this.GetProductFeaturesAsync(eProductName, productID, majorVersion, minorVersion, null);
        }
        
        /// <summary>
        /// The callback for this operation lives in operationCallback203 and follows the same
        /// create-once rule as the others.
        /// </summary>
        public void GetProductFeaturesAsync(string eProductName, int productID, int majorVersion, int minorVersion, object userState) {
            if ((this.operationCallback203 == null)) {
                this.operationCallback203 = new System.Threading.SendOrPostCallback(this.RaiseProductFeaturesCompleted);
            }
            this.InvokeAsync("GetProductFeatures", new object[] {
                        eProductName,
                        productID,
                        majorVersion,
                        minorVersion}, this.operationCallback203, userState);
        }
        
        /// <summary>
        /// Raises getProductFeaturesCompleted when set, passing the raw Results, Error, Cancelled
        /// and UserState.
        /// </summary>
        private void RaiseProductFeaturesCompleted(object arg) {
            if ((this.getProductFeaturesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getProductFeaturesCompleted(this, new GetProductFeaturesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends fieldName, eFieldValue and computerID, in that order, and returns the element
        /// named result. ReleaseKey and its Ex, Ex2, Ex3 and Ex4 forms are separate service
        /// operations. Each later form sends the earlier form's arguments followed by one more:
        /// computerKey, then logRelease, then useActivationCount, then adminMode.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-service.example/qlmweb/ReleaseKey", RequestNamespace="http://www.license-service.example/qlmweb", ResponseNamespace="http://www.license-service.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string ReleaseKey(string fieldName, string eFieldValue, string computerID) {
            object[] results = this.Invoke("ReleaseKey", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of the pair, with the same three arguments in the same order as the blocking
        /// call.
        /// </summary>
        public System.IAsyncResult BeginReleaseKey(string fieldName, string eFieldValue, string computerID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReleaseKey", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID}, callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult from BeginReleaseKey. It rethrows any failure, otherwise
        /// returns index 0.
        /// </summary>
        public string EndReleaseKey(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload of the method below.
        /// </summary>
        public void ReleaseKeyAsync(string fieldName, string eFieldValue, string computerID) {
            this.ReleaseKeyAsync(fieldName, eFieldValue, computerID, null);
        }
        
        /// <summary>
        /// Creates operationCallback204 on first use and starts the call without waiting.
        /// </summary>
        public void ReleaseKeyAsync(string fieldName, string eFieldValue, string computerID, object userState) {
            if ((this.operationCallback204 == null)) {
                this.operationCallback204 = new System.Threading.SendOrPostCallback(this.RaiseReleaseKeyCompleted);
            }
            this.InvokeAsync("ReleaseKey", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID}, this.operationCallback204, userState);
        }
        
        /// <summary>
        /// Raises releaseKeyCompleted only when it is set.
        /// </summary>
        private void RaiseReleaseKeyCompleted(object arg) {
            if ((this.releaseKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.releaseKeyCompleted(this, new ReleaseKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Four-argument form in which computerKey is appended after computerID. The name
        /// ReleaseKeyEx selects a different service method from ReleaseKey, even though the first
        /// three arguments are the same.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-service.example/qlmweb/ReleaseKeyEx", RequestNamespace="http://www.license-service.example/qlmweb", ResponseNamespace="http://www.license-service.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string ReleaseKeyEx(string fieldName, string eFieldValue, string computerID, string computerKey) {
            object[] results = this.Invoke("ReleaseKeyEx", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID,
                        computerKey});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of the pair. The argument order mirrors the blocking ReleaseKeyEx.
        /// </summary>
        public System.IAsyncResult BeginReleaseKeyEx(string fieldName, string eFieldValue, string computerID, string computerKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReleaseKeyEx", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID,
                        computerKey}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any failure, otherwise returns the result string at index 0.
        /// </summary>
        public string EndReleaseKeyEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload of the method below.
        /// </summary>
        public void ReleaseKeyExAsync(string fieldName, string eFieldValue, string computerID, string computerKey) {
            this.ReleaseKeyExAsync(fieldName, eFieldValue, computerID, computerKey, null);
        }
        
        /// <summary>
        /// The callback for this operation is stored in operationCallback205 and built once.
        /// </summary>
        public void ReleaseKeyExAsync(string fieldName, string eFieldValue, string computerID, string computerKey, object userState) {
            if ((this.operationCallback205 == null)) {
                this.operationCallback205 = new System.Threading.SendOrPostCallback(this.RaiseReleaseKeyExCompleted);
            }
            this.InvokeAsync("ReleaseKeyEx", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID,
                        computerKey}, this.operationCallback205, userState);
        }
        
        /// <summary>
        /// Forwards the outcome to releaseKeyExCompletedHandler when one is attached.
        /// </summary>
        private void RaiseReleaseKeyExCompleted(object arg) {
            if ((this.releaseKeyExCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.releaseKeyExCompletedHandler(this, new ReleaseKeyExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Adds logRelease as the fifth argument. A bool is written as the XML text true or false.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-service.example/qlmweb/ReleaseKeyEx2", RequestNamespace="http://www.license-service.example/qlmweb", ResponseNamespace="http://www.license-service.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string ReleaseKeyEx2(string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease) {
            object[] results = this.Invoke("ReleaseKeyEx2", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID,
                        computerKey,
                        logRelease});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of the pair with the same five arguments.
        /// </summary>
        public System.IAsyncResult BeginReleaseKeyEx2(string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReleaseKeyEx2", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID,
                        computerKey,
                        logRelease}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any failure, otherwise returns index 0.
        /// </summary>
        public string EndReleaseKeyEx2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload of the method below.
        /// </summary>
        public void ReleaseKeyEx2Async(string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease) {
            this.ReleaseKeyEx2Async(fieldName, eFieldValue, computerID, computerKey, logRelease, null);
        }
        
        /// <summary>
        /// Uses operationCallback206, created on the first call, to reach
        /// RaiseReleaseKeyEx2Completed.
        /// </summary>
        public void ReleaseKeyEx2Async(string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, object userState) {
            if ((this.operationCallback206 == null)) {
                this.operationCallback206 = new System.Threading.SendOrPostCallback(this.RaiseReleaseKeyEx2Completed);
            }
            this.InvokeAsync("ReleaseKeyEx2", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID,
                        computerKey,
                        logRelease}, this.operationCallback206, userState);
        }
        
        /// <summary>
        /// Raises releaseKeyEx2CompletedHandler when set.
        /// </summary>
        private void RaiseReleaseKeyEx2Completed(object arg) {
            if ((this.releaseKeyEx2CompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.releaseKeyEx2CompletedHandler(this, new ReleaseKeyEx2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Adds useActivationCount as the sixth argument, after logRelease. Because both are bool,
        /// swapping them in the array would send each value under the other's element with no
        /// error.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-service.example/qlmweb/ReleaseKeyEx3", RequestNamespace="http://www.license-service.example/qlmweb", ResponseNamespace="http://www.license-service.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string ReleaseKeyEx3(string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount) {
            object[] results = this.Invoke("ReleaseKeyEx3", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID,
                        computerKey,
                        logRelease,
                        useActivationCount});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of the pair with the same six arguments in the same order.
        /// </summary>
        public System.IAsyncResult BeginReleaseKeyEx3(string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReleaseKeyEx3", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID,
                        computerKey,
                        logRelease,
                        useActivationCount}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any failure, otherwise returns index 0.
        /// </summary>
        public string EndReleaseKeyEx3(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload of the method below.
        /// </summary>
        public void ReleaseKeyEx3Async(string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount) {
            this.ReleaseKeyEx3Async(fieldName, eFieldValue, computerID, computerKey, logRelease, useActivationCount, null);
        }
        
        /// <summary>
        /// operationCallback207 holds this operation's callback and is created on first use.
        /// </summary>
        public void ReleaseKeyEx3Async(string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, object userState) {
            if ((this.operationCallback207 == null)) {
                this.operationCallback207 = new System.Threading.SendOrPostCallback(this.RaiseReleaseKeyEx3Completed);
            }
            this.InvokeAsync("ReleaseKeyEx3", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID,
                        computerKey,
                        logRelease,
                        useActivationCount}, this.operationCallback207, userState);
        }
        
        /// <summary>
        /// Raises releaseKeyEx3CompletedHandler when one is attached.
        /// </summary>
        private void RaiseReleaseKeyEx3Completed(object arg) {
            if ((this.releaseKeyEx3CompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.releaseKeyEx3CompletedHandler(this, new ReleaseKeyEx3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Seven-argument form ending with adminMode. The same positional rule applies as for the
        /// shorter release calls, so the three bools must stay in this order.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-service.example/qlmweb/ReleaseKeyEx4", RequestNamespace="http://www.license-service.example/qlmweb", ResponseNamespace="http://www.license-service.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string ReleaseKeyEx4(string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode) {
            object[] results = this.Invoke("ReleaseKeyEx4", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID,
                        computerKey,
                        logRelease,
                        useActivationCount,
                        adminMode});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of the pair with the same seven arguments.
        /// </summary>
        public System.IAsyncResult BeginReleaseKeyEx4(string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReleaseKeyEx4", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID,
                        computerKey,
                        logRelease,
                        useActivationCount,
                        adminMode}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any failure, otherwise returns the result string at index 0.
        /// </summary>
        public string EndReleaseKeyEx4(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload of the method below.
        /// </summary>
        public void ReleaseKeyEx4Async(string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode) {
            this.ReleaseKeyEx4Async(fieldName, eFieldValue, computerID, computerKey, logRelease, useActivationCount, adminMode, null);
        }
        
        /// <summary>
        /// operationCallback208 is built once and then reused for later calls.
        /// </summary>
        public void ReleaseKeyEx4Async(string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode, object userState) {
            if ((this.operationCallback208 == null)) {
                this.operationCallback208 = new System.Threading.SendOrPostCallback(this.RaiseReleaseKeyEx4Completed);
            }
            this.InvokeAsync("ReleaseKeyEx4", new object[] {
                        fieldName,
                        eFieldValue,
                        computerID,
                        computerKey,
                        logRelease,
                        useActivationCount,
                        adminMode}, this.operationCallback208, userState);
        }
        
        /// <summary>
        /// Raises releaseKeyEx4CompletedHandler when set.
        /// </summary>
        private void RaiseReleaseKeyEx4Completed(object arg) {
            if ((this.releaseKeyEx4CompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.releaseKeyEx4CompletedHandler(this, new ReleaseKeyEx4CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends the key and a DateTime, and returns the element named response. The serializer
        /// writes renewalDate as an xs:dateTime whose offset depends on its Kind: Utc ends in Z,
        /// Local carries the machine's current offset, and Unspecified carries none. The same clock
        /// value can therefore mean different instants to the service.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-service.example/qlmweb/RenewMaintenancePlanEx", RequestNamespace="http://www.license-service.example/qlmweb", ResponseNamespace="http://www.license-service.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string RenewMaintenancePlanEx(string eActivationKey, System.DateTime renewalDate) {
            object[] results = this.Invoke("RenewMaintenancePlanEx", new object[] {
                        eActivationKey,
                        renewalDate});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of the pair. The renewalDate Kind rule applies here too.
        /// </summary>
        public System.IAsyncResult BeginRenewMaintenancePlanEx(string eActivationKey, System.DateTime renewalDate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RenewMaintenancePlanEx", new object[] {
                        eActivationKey,
                        renewalDate}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any failure, otherwise returns index 0.
        /// </summary>
        public string EndRenewMaintenancePlanEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload of the method below.
        /// </summary>
        public void RenewMaintenancePlanExAsync(string eActivationKey, System.DateTime renewalDate) {
            this.RenewMaintenancePlanExAsync(eActivationKey, renewalDate, null);
        }
        
        /// <summary>
        /// operationCallback209 is created on first use and routes the reply to
        /// RaiseRenewMaintenancePlanExCompleted.
        /// </summary>
        public void RenewMaintenancePlanExAsync(string eActivationKey, System.DateTime renewalDate, object userState) {
            if ((this.operationCallback209 == null)) {
                this.operationCallback209 = new System.Threading.SendOrPostCallback(this.RaiseRenewMaintenancePlanExCompleted);
            }
            this.InvokeAsync("RenewMaintenancePlanEx", new object[] {
                        eActivationKey,
                        renewalDate}, this.operationCallback209, userState);
        }
        
        /// <summary>
        /// Raises renewMaintenancePlanExCompletedHandler only when it is attached.
        /// </summary>
        private void RaiseRenewMaintenancePlanExCompleted(object arg) {
            if ((this.renewMaintenancePlanExCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.renewMaintenancePlanExCompletedHandler(this, new RenewMaintenancePlanExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking call that sends the email string and the includeInMailList flag, as true or
        /// false text, and returns the element named response. Like the other calls, it carries the
        /// QlmSoapHeaderValue header and surfaces a fault as an exception from Invoke.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-service.example/qlmweb/SubscribeToMailList", RequestNamespace="http://www.license-service.example/qlmweb", ResponseNamespace="http://www.license-service.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string SubscribeToMailList(string eCustomerEmail, bool includeInMailList) {
            object[] results = this.Invoke("SubscribeToMailList", new object[] {
                        eCustomerEmail,
                        includeInMailList});
            return ((string)(results[0]));
        }
    }
}
