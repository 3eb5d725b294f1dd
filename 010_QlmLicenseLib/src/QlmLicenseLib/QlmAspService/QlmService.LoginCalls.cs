/*
 * Wraps remote SOAP operations for deleting event, audit-trail and activation-attempt records,
 * logging in from desktop or mobile clients, checking mobile sessions, and fetching or issuing
 * activation keys, with every request going through the SoapHttpClientProtocol base class. Each
 * operation is offered as a blocking call through Invoke, a Begin/End pair through BeginInvoke and
 * EndInvoke, and an event-based Async call through InvokeAsync. All three shapes name the same
 * operation string. The attributes on the blocking method fix the SOAP action, namespaces, wrapped
 * literal layout and return element, and the other two shapes reuse that metadata through the
 * shared name. Operations marked with SoapHeader also send the QlmSoapHeaderValue member as a
 * header; the login, session and key-retrieval calls do not. Each Async operation creates its
 * SendOrPostCallback on first use, and its private Raise method turns the base class result into
 * the matching completed event.
 */
#pragma warning disable 1591

namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Starts the DeleteEvents call without blocking and returns the IAsyncResult that must
        /// later be passed to EndDeleteEvents. The string is the C# method name, not the SOAP
        /// action: the base class looks up the method of that name on this class and serializes
        /// eFilter using that method's attributes, so renaming one without the other breaks the
        /// call.
        /// </summary>
        public System.IAsyncResult BeginDeleteEvents(string eFilter, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("DeleteEvents", new object[] {
                        eFilter}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits on the IAsyncResult from BeginDeleteEvents until the call finishes. A SOAP fault
        /// or transport error that happened during the call is thrown here, not from
        /// BeginDeleteEvents, so callers that skip End never see such failures.
        /// </summary>
        public string EndDeleteEvents(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // The wrapped response carries only a return value, so it arrives at index 0 of the
            // results array; the cast matches the string return type the serializer was told to
            // read.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null user state. Every call made through this overload therefore reports a
        /// null UserState, and a completion handler cannot tell overlapping calls apart.
        /// </summary>
        public void DeleteEventsAsync(string eFilter) {
            this.DeleteEventsAsync(eFilter, null);
        }
        
        public void DeleteEventsAsync(string eFilter, object userState) {
            // The delegate is built on the first Async call and stored in deleteEventsCallback,
            // and every later call reuses it. Because the check takes no lock, two threads
            // arriving together may each build a delegate; both target RaiseDeleteEventsCompleted.
            if ((this.deleteEventsCallback == null)) {
                this.deleteEventsCallback = new System.Threading.SendOrPostCallback(this.RaiseDeleteEventsCompleted);
            }
            // InvokeAsync returns at once. When the call ends, the base class posts the callback
            // through the synchronization context captured here, so a call started on a UI thread
            // completes on that thread. userState is the key that CancelAsync takes to cancel this
            // pending call.
            this.InvokeAsync("DeleteEvents", new object[] {
                        eFilter}, this.deleteEventsCallback, userState);
        }
        
        /// <summary>
        /// Receives the base class completion object and republishes it as a typed
        /// DeleteEventsCompletedEventArgs. If no handler is attached, nothing is raised, and the
        /// result and any Error are not reported anywhere.
        /// </summary>
        private void RaiseDeleteEventsCompleted(object arg) {
            if ((this.deleteEventsCompleted != null)) {
                // InvokeAsync passes an InvokeCompletedEventArgs to its callback, which is what
                // this cast expects.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState pass through unchanged. The handler
                // receives this client as the sender, so one handler can serve several client
                // instances.
                this.deleteEventsCompleted(this, new DeleteEventsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Adds the QlmSoapHeaderValue member as a SOAP header and posts a document/literal wrapped
        /// request to the DeleteAuditTrail action. The reply's response element becomes the return
        /// value. BeginDeleteAuditTrail and DeleteAuditTrailAsync name this method and so inherit
        /// all of these settings.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/DeleteAuditTrail", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string DeleteAuditTrail(string eFilter) {
            // Blocks the calling thread until the server answers or the client Timeout runs out. A
            // server fault surfaces as a SoapException thrown from here.
            object[] results = this.Invoke("DeleteAuditTrail", new object[] {
                        eFilter});
            // Index 0 holds the value read from the response element named in the return
            // attribute.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Queues the same request as DeleteAuditTrail with eFilter as the only body element.
        /// callback runs when the call ends, and asyncState comes back on the IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginDeleteAuditTrail(string eFilter, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("DeleteAuditTrail", new object[] {
                        eFilter}, callback, asyncState);
        }
        
        /// <summary>
        /// Must be called with the IAsyncResult that BeginDeleteAuditTrail returned. A result from
        /// another operation's Begin method does not belong here.
        /// </summary>
        public string EndDeleteAuditTrail(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Convenience overload that passes a null state, so any DeleteAuditTrailCompleted handler
        /// sees UserState as null.
        /// </summary>
        public void DeleteAuditTrailAsync(string eFilter) {
            this.DeleteAuditTrailAsync(eFilter, null);
        }
        
        /// <summary>
        /// Follows the event-based pattern. Subscribe to the completion event before calling,
        /// because the callback only raises the event if a handler is attached when the call
        /// completes.
        /// </summary>
        public void DeleteAuditTrailAsync(string eFilter, object userState) {
            // Created lazily so clients that never use the Async form never build this delegate.
            // Once set, the field is not cleared.
            if ((this.deleteAuditTrailCallback == null)) {
                this.deleteAuditTrailCallback = new System.Threading.SendOrPostCallback(this.RaiseDeleteAuditTrailCompleted);
            }
            // The single-element array must line up with the one parameter of DeleteAuditTrail,
            // because the serializer maps array entries to parameters by position.
            this.InvokeAsync("DeleteAuditTrail", new object[] {
                        eFilter}, this.deleteAuditTrailCallback, userState);
        }
        
        /// <summary>
        /// Runs on the captured synchronization context and converts the untyped completion object
        /// into DeleteAuditTrailCompletedEventArgs for subscribers.
        /// </summary>
        private void RaiseDeleteAuditTrailCompleted(object arg) {
            if ((this.deleteAuditTrailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteAuditTrailCompleted(this, new DeleteAuditTrailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends the SOAP header, like the other delete operations. This call takes a filter
        /// string, whereas DeleteActivationAttempt below takes a single eID, and both return the
        /// server's response string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/DeleteActivationAttempts", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string DeleteActivationAttempts(string eFilter) {
            // The eFilter value is placed in the request body exactly as given. Nothing is checked
            // or escaped here beyond XML serialization.
            object[] results = this.Invoke("DeleteActivationAttempts", new object[] {
                        eFilter});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form of DeleteActivationAttempts. It is paired with
        /// EndDeleteActivationAttempts, which returns the string and rethrows any failure.
        /// </summary>
        public System.IAsyncResult BeginDeleteActivationAttempts(string eFilter, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("DeleteActivationAttempts", new object[] {
                        eFilter}, callback, asyncState);
        }
        
        public string EndDeleteActivationAttempts(System.IAsyncResult asyncResult) {
            // EndInvoke waits if the call is still running, so calling End straight after Begin
            // behaves like the blocking method.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void DeleteActivationAttemptsAsync(string eFilter) {
            this.DeleteActivationAttemptsAsync(eFilter, null);
        }
        
        /// <summary>
        /// userState travels with the request and returns in the completion args. With a non-null
        /// value, a handler can match each completion to the call that started it.
        /// </summary>
        public void DeleteActivationAttemptsAsync(string eFilter, object userState) {
            if ((this.deleteActivationAttemptsCallback == null)) {
                this.deleteActivationAttemptsCallback = new System.Threading.SendOrPostCallback(this.RaiseDeleteActivationAttemptsCompleted);
            }
            // Uses the cached deleteActivationAttemptsCallback. The base class owns the
            // pending-operation bookkeeping until it posts that callback.
            this.InvokeAsync("DeleteActivationAttempts", new object[] {
                        eFilter}, this.deleteActivationAttemptsCallback, userState);
        }
        
        /// <summary>
        /// Builds DeleteActivationAttemptsCompletedEventArgs only when someone is listening. With
        /// no subscriber, the completion is consumed silently.
        /// </summary>
        private void RaiseDeleteActivationAttemptsCompleted(object arg) {
            if ((this.deleteActivationAttemptsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteActivationAttemptsCompleted(this, new DeleteActivationAttemptsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Deletes by identifier rather than filter. It carries the same SOAP header and response
        /// element as the other delete calls.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/DeleteActivationAttempt", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string DeleteActivationAttempt(string eID) {
            // eID is the only body element. Its text form is the caller's responsibility, because
            // it is passed as a plain string.
            object[] results = this.Invoke("DeleteActivationAttempt", new object[] {
                        eID});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts DeleteActivationAttempt asynchronously. The name string must stay identical to
        /// the blocking method's name for the base class to find its attributes.
        /// </summary>
        public System.IAsyncResult BeginDeleteActivationAttempt(string eID, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("DeleteActivationAttempt", new object[] {
                        eID}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the same string the blocking DeleteActivationAttempt would have returned, or
        /// throws what it would have thrown.
        /// </summary>
        public string EndDeleteActivationAttempt(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void DeleteActivationAttemptAsync(string eID) {
            this.DeleteActivationAttemptAsync(eID, null);
        }
        
        /// <summary>
        /// Same lazy callback setup as the other operations, stored in
        /// deleteActivationAttemptCallback. This field is distinct from the plural operation's
        /// field, so the two completion paths never mix.
        /// </summary>
        public void DeleteActivationAttemptAsync(string eID, object userState) {
            if ((this.deleteActivationAttemptCallback == null)) {
                this.deleteActivationAttemptCallback = new System.Threading.SendOrPostCallback(this.RaiseDeleteActivationAttemptCompleted);
            }
            this.InvokeAsync("DeleteActivationAttempt", new object[] {
                        eID}, this.deleteActivationAttemptCallback, userState);
        }
        
        /// <summary>
        /// Routes the outcome to deleteActivationAttemptCompleted with typed event args that wrap
        /// the raw results array.
        /// </summary>
        private void RaiseDeleteActivationAttemptCompleted(object arg) {
            if ((this.deleteActivationAttemptCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteActivationAttemptCompleted(this, new DeleteActivationAttemptCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Has no SoapHeader attribute, so unlike the delete and issue operations no
        /// QlmSoapHeaderValue header goes out. The credentials travel only as the userName and
        /// ePassword body elements.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/LogIn", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string LogIn(string userName, string ePassword) {
            // The array order userName, ePassword must match the parameter order of LogIn, because
            // entries are bound to parameters by position, not by name.
            object[] results = this.Invoke("LogIn", new object[] {
                        userName,
                        ePassword});
            // The server's answer arrives as one string in the response element. Any status or
            // token inside it is left for the caller to interpret.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking login. The two credential strings precede the standard callback and state
        /// arguments, the same layout used by every Begin method here.
        /// </summary>
        public System.IAsyncResult BeginLogIn(string userName, string ePassword, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("LogIn", new object[] {
                        userName,
                        ePassword}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a BeginLogIn call. Network or fault errors from the login attempt are raised
        /// here.
        /// </summary>
        public string EndLogIn(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void LogInAsync(string userName, string ePassword) {
            this.LogInAsync(userName, ePassword, null);
        }
        
        /// <summary>
        /// Event-based login. The result reaches subscribers of logInCompleted through
        /// LogInCompletedEventArgs on the context captured by this call.
        /// </summary>
        public void LogInAsync(string userName, string ePassword, object userState) {
            if ((this.logInCallback == null)) {
                this.logInCallback = new System.Threading.SendOrPostCallback(this.RaiseLogInCompleted);
            }
            this.InvokeAsync("LogIn", new object[] {
                        userName,
                        ePassword}, this.logInCallback, userState);
        }
        
        /// <summary>
        /// If logInCompleted has no handlers when the call completes, the login outcome is not
        /// delivered anywhere.
        /// </summary>
        private void RaiseLogInCompleted(object arg) {
            if ((this.logInCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.logInCompleted(this, new LogInCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends five body elements and no SOAP header. forceLogin is serialized as an XML boolean,
        /// and deviceId and deviceName are sent as given, so a null string becomes an absent or nil
        /// element rather than an error here.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/MobileAppLogin", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string MobileAppLogin(string userName, string ePassword, string deviceId, string deviceName, bool forceLogin) {
            // Five entries in declared order. Inserting a parameter means updating this array, the
            // Begin array and the Async array identically.
            object[] results = this.Invoke("MobileAppLogin", new object[] {
                        userName,
                        ePassword,
                        deviceId,
                        deviceName,
                        forceLogin});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Same five values as MobileAppLogin followed by callback and asyncState; the request is
        /// identical to the blocking form.
        /// </summary>
        public System.IAsyncResult BeginMobileAppLogin(string userName, string ePassword, string deviceId, string deviceName, bool forceLogin, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("MobileAppLogin", new object[] {
                        userName,
                        ePassword,
                        deviceId,
                        deviceName,
                        forceLogin}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the response string of a mobile login started with BeginMobileAppLogin.
        /// </summary>
        public string EndMobileAppLogin(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void MobileAppLoginAsync(string userName, string ePassword, string deviceId, string deviceName, bool forceLogin) {
            this.MobileAppLoginAsync(userName, ePassword, deviceId, deviceName, forceLogin, null);
        }
        
        /// <summary>
        /// The callback delegate for this operation is cached in mobileAppLoginCallback on first
        /// use.
        /// </summary>
        public void MobileAppLoginAsync(string userName, string ePassword, string deviceId, string deviceName, bool forceLogin, object userState) {
            if ((this.mobileAppLoginCallback == null)) {
                this.mobileAppLoginCallback = new System.Threading.SendOrPostCallback(this.RaiseMobileAppLoginCompleted);
            }
            this.InvokeAsync("MobileAppLogin", new object[] {
                        userName,
                        ePassword,
                        deviceId,
                        deviceName,
                        forceLogin}, this.mobileAppLoginCallback, userState);
        }
        
        /// <summary>
        /// Wraps the result in MobileAppLoginCompletedEventArgs and raises mobileAppLoginCompleted
        /// with this client as sender.
        /// </summary>
        private void RaiseMobileAppLoginCompleted(object arg) {
            if ((this.mobileAppLoginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.mobileAppLoginCompleted(this, new MobileAppLoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Three-argument session check with no SOAP header. MobileAppVerifySessionEx below sends
        /// the same values plus deviceName.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/MobileAppVerifySession", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string MobileAppVerifySession(string userName, string ePassword, string deviceId) {
            // userName, ePassword and deviceId fill positions 0, 1 and 2, matching the method
            // signature.
            object[] results = this.Invoke("MobileAppVerifySession", new object[] {
                        userName,
                        ePassword,
                        deviceId});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begins the session check without blocking. The result must be collected through
        /// EndMobileAppVerifySession.
        /// </summary>
        public System.IAsyncResult BeginMobileAppVerifySession(string userName, string ePassword, string deviceId, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("MobileAppVerifySession", new object[] {
                        userName,
                        ePassword,
                        deviceId}, callback, asyncState);
        }
        
        /// <summary>
        /// Errors from the remote check are thrown here, so a failed session check and a transport
        /// failure both surface as exceptions rather than a returned string.
        /// </summary>
        public string EndMobileAppVerifySession(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void MobileAppVerifySessionAsync(string userName, string ePassword, string deviceId) {
            this.MobileAppVerifySessionAsync(userName, ePassword, deviceId, null);
        }
        
        /// <summary>
        /// Lazily creates mobileAppVerifySessionCallback and starts the session check; userState
        /// identifies this call to handlers and CancelAsync.
        /// </summary>
        public void MobileAppVerifySessionAsync(string userName, string ePassword, string deviceId, object userState) {
            if ((this.mobileAppVerifySessionCallback == null)) {
                this.mobileAppVerifySessionCallback = new System.Threading.SendOrPostCallback(this.RaiseMobileAppVerifySessionCompleted);
            }
            this.InvokeAsync("MobileAppVerifySession", new object[] {
                        userName,
                        ePassword,
                        deviceId}, this.mobileAppVerifySessionCallback, userState);
        }
        
        /// <summary>
        /// Raises mobileAppVerifySessionCompleted with a typed wrapper around Results, Error,
        /// Cancelled and UserState.
        /// </summary>
        private void RaiseMobileAppVerifySessionCompleted(object arg) {
            if ((this.mobileAppVerifySessionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.mobileAppVerifySessionCompleted(this, new MobileAppVerifySessionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Extended session check with four body elements. Both variants read their answer from the
        /// response element.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/MobileAppVerifySessionEx", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string MobileAppVerifySessionEx(string userName, string ePassword, string deviceId, string deviceName) {
            // deviceName sits at index 3 after deviceId, the same relative order as in
            // MobileAppLogin.
            object[] results = this.Invoke("MobileAppVerifySessionEx", new object[] {
                        userName,
                        ePassword,
                        deviceId,
                        deviceName});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous start of the extended check. It passes four values, so it can be told apart
        /// from BeginMobileAppVerifySession by arity.
        /// </summary>
        public System.IAsyncResult BeginMobileAppVerifySessionEx(string userName, string ePassword, string deviceId, string deviceName, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("MobileAppVerifySessionEx", new object[] {
                        userName,
                        ePassword,
                        deviceId,
                        deviceName}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the extended check and returns index 0 of the results.
        /// </summary>
        public string EndMobileAppVerifySessionEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void MobileAppVerifySessionExAsync(string userName, string ePassword, string deviceId, string deviceName) {
            this.MobileAppVerifySessionExAsync(userName, ePassword, deviceId, deviceName, null);
        }
        
        /// <summary>
        /// Uses its own cached delegate, mobileAppVerifySessionExCallback, separate from the
        /// three-argument variant's field.
        /// </summary>
        public void MobileAppVerifySessionExAsync(string userName, string ePassword, string deviceId, string deviceName, object userState) {
            if ((this.mobileAppVerifySessionExCallback == null)) {
                this.mobileAppVerifySessionExCallback = new System.Threading.SendOrPostCallback(this.RaiseMobileAppVerifySessionExCompleted);
            }
            this.InvokeAsync("MobileAppVerifySessionEx", new object[] {
                        userName,
                        ePassword,
                        deviceId,
                        deviceName}, this.mobileAppVerifySessionExCallback, userState);
        }
        
        /// <summary>
        /// Raises mobileAppVerifySessionExCompleted. Its handler is independent of the
        /// three-argument variant's event.
        /// </summary>
        private void RaiseMobileAppVerifySessionExCompleted(object arg) {
            if ((this.mobileAppVerifySessionExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.mobileAppVerifySessionExCompleted(this, new MobileAppVerifySessionExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes no parameters and declares no return value. The request is an empty wrapped
        /// element, nothing is handed back, and a SOAP fault still throws.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/GetActivationKey", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetActivationKey() {
            // The empty array matches the zero parameters, and the results the base class returns
            // are ignored.
            this.Invoke("GetActivationKey", new object[0]);
        }
        
        /// <summary>
        /// Begins the parameterless call. Only callback and asyncState are supplied.
        /// </summary>
        public System.IAsyncResult BeginGetActivationKey(System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("GetActivationKey", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Has nothing to return but must still be called to finish the operation and to receive
        /// any exception it raised.
        /// </summary>
        public void EndGetActivationKey(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void GetActivationKeyAsync() {
            this.GetActivationKeyAsync(null);
        }
        
        /// <summary>
        /// Event-based form. Completion carries only Error, Cancelled and UserState.
        /// </summary>
        public void GetActivationKeyAsync(object userState) {
            if ((this.getActivationKeyCallback == null)) {
                this.getActivationKeyCallback = new System.Threading.SendOrPostCallback(this.RaiseGetActivationKeyCompleted);
            }
            this.InvokeAsync("GetActivationKey", new object[0], this.getActivationKeyCallback, userState);
        }
        
        private void RaiseGetActivationKeyCompleted(object arg) {
            if ((this.getActivationKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Uses plain AsyncCompletedEventArgs because the operation yields no value, so
                // invokeArgs.Results is not passed on.
                this.getActivationKeyCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Parameterless call with no return value and no SOAP header, shaped like GetActivationKey
        /// but aimed at its own SOAP action.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/GetActivationKeyWithExpiryDate", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetActivationKeyWithExpiryDate() {
            // Any response content is discarded. Only a fault or transport error reaches the
            // caller, as an exception.
            this.Invoke("GetActivationKeyWithExpiryDate", new object[0]);
        }
        
        public System.IAsyncResult BeginGetActivationKeyWithExpiryDate(System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("GetActivationKeyWithExpiryDate", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Ends the call started by BeginGetActivationKeyWithExpiryDate and rethrows its failure,
        /// if any.
        /// </summary>
        public void EndGetActivationKeyWithExpiryDate(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void GetActivationKeyWithExpiryDateAsync() {
            this.GetActivationKeyWithExpiryDateAsync(null);
        }
        
        /// <summary>
        /// Caches getActivationKeyWithExpiryDateCallback on first use, then starts the call with no
        /// body values.
        /// </summary>
        public void GetActivationKeyWithExpiryDateAsync(object userState) {
            if ((this.getActivationKeyWithExpiryDateCallback == null)) {
                this.getActivationKeyWithExpiryDateCallback = new System.Threading.SendOrPostCallback(this.RaiseGetActivationKeyWithExpiryDateCompleted);
            }
            this.InvokeAsync("GetActivationKeyWithExpiryDate", new object[0], this.getActivationKeyWithExpiryDateCallback, userState);
        }
        
        private void RaiseGetActivationKeyWithExpiryDateCompleted(object arg) {
            if ((this.getActivationKeyWithExpiryDateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Completion reports only success, error or cancellation, since the operation has
                // no result to expose.
                this.getActivationKeyWithExpiryDateCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Another parameterless, no-result operation without a SOAP header. The signature carries
        /// no argument for the request.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/RequestAuthorizationCodeForActivationHttp", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RequestAuthorizationCodeForActivationHttp() {
            this.Invoke("RequestAuthorizationCodeForActivationHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginRequestAuthorizationCodeForActivationHttp(System.AsyncCallback callback, object asyncState) {
            // Begins the call; the IAsyncResult must go to
            // EndRequestAuthorizationCodeForActivationHttp.
            return base.BeginInvoke("RequestAuthorizationCodeForActivationHttp", new object[0], callback, asyncState);
        }
        
        public void EndRequestAuthorizationCodeForActivationHttp(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void RequestAuthorizationCodeForActivationHttpAsync() {
            this.RequestAuthorizationCodeForActivationHttpAsync(null);
        }
        
        /// <summary>
        /// Follows the same lazy delegate setup as the other Async methods.
        /// </summary>
        public void RequestAuthorizationCodeForActivationHttpAsync(object userState) {
            // This operation's delegate is cached in operationCallback153. Any code that reads or
            // clears that field affects only this operation.
            if ((this.operationCallback153 == null)) {
                this.operationCallback153 = new System.Threading.SendOrPostCallback(this.RaiseRequestAuthorizationCodeForActivationHttpCompleted);
            }
            this.InvokeAsync("RequestAuthorizationCodeForActivationHttp", new object[0], this.operationCallback153, userState);
        }
        
        /// <summary>
        /// Raises requestAuthorizationCodeForActivationHttpCompleted with plain
        /// AsyncCompletedEventArgs.
        /// </summary>
        private void RaiseRequestAuthorizationCodeForActivationHttpCompleted(object arg) {
            if ((this.requestAuthorizationCodeForActivationHttpCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.requestAuthorizationCodeForActivationHttpCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Parameterless, no-result call without a header. Like the other void operations, a fault
        /// surfaces only as an exception.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/ActivateKeyByAuthorizationCodeHttp", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ActivateKeyByAuthorizationCodeHttp() {
            this.Invoke("ActivateKeyByAuthorizationCodeHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginActivateKeyByAuthorizationCodeHttp(System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("ActivateKeyByAuthorizationCodeHttp", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Completes the call and rethrows any error. There is no value to return.
        /// </summary>
        public void EndActivateKeyByAuthorizationCodeHttp(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void ActivateKeyByAuthorizationCodeHttpAsync() {
            this.ActivateKeyByAuthorizationCodeHttpAsync(null);
        }
        
        /// <summary>
        /// Lazily caches activateKeyByAuthorizationCodeHttpCallback and starts the call with an
        /// empty parameter array.
        /// </summary>
        public void ActivateKeyByAuthorizationCodeHttpAsync(object userState) {
            if ((this.activateKeyByAuthorizationCodeHttpCallback == null)) {
                this.activateKeyByAuthorizationCodeHttpCallback = new System.Threading.SendOrPostCallback(this.RaiseActivateKeyByAuthorizationCodeHttpCompleted);
            }
            this.InvokeAsync("ActivateKeyByAuthorizationCodeHttp", new object[0], this.activateKeyByAuthorizationCodeHttpCallback, userState);
        }
        
        /// <summary>
        /// Reports completion status only; no result data exists for this operation.
        /// </summary>
        private void RaiseActivateKeyByAuthorizationCodeHttpCompleted(object arg) {
            if ((this.activateKeyByAuthorizationCodeHttpCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activateKeyByAuthorizationCodeHttpCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends the SOAP header and reads the return value from an element named results rather
        /// than response, unlike the login and delete calls. The 14 values are written in signature
        /// order; for example productId 5, majorVersion 2 and minorVersion 0 land at indexes 1, 2
        /// and 3.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/IssueActivationKey", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string IssueActivationKey(string eEmail, int productId, int majorVersion, int minorVersion, int quantity, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            // features is sent as an XML array of ints and expiryDate as an XML dateTime. Because
            // DateTime is a value type, a date is always present in the request.
            object[] results = this.Invoke("IssueActivationKey", new object[] {
                        eEmail,
                        productId,
                        majorVersion,
                        minorVersion,
                        quantity,
                        maintenance,
                        generic,
                        multipleActivationsKey,
                        qlmVersion,
                        features,
                        userData1,
                        affiliateID,
                        expiryDate,
                        expiryDuration});
            // Reads the string from the results element.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Takes the same 14 values as IssueActivationKey, then callback and asyncState. The
        /// request body is built exactly as in the blocking call.
        /// </summary>
        public System.IAsyncResult BeginIssueActivationKey(string eEmail, int productId, int majorVersion, int minorVersion, int quantity, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("IssueActivationKey", new object[] {
                        eEmail,
                        productId,
                        majorVersion,
                        minorVersion,
                        quantity,
                        maintenance,
                        generic,
                        multipleActivationsKey,
                        qlmVersion,
                        features,
                        userData1,
                        affiliateID,
                        expiryDate,
                        expiryDuration}, callback, asyncState);
        }
        
        /// <summary>
        /// Collects the issued-key response string once the asynchronous call finishes.
        /// </summary>
        public string EndIssueActivationKey(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void IssueActivationKeyAsync(string eEmail, int productId, int majorVersion, int minorVersion, int quantity, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            // Passes a null state after all 14 values. Overlapping calls made this way report the
            // same null UserState.
            this.IssueActivationKeyAsync(eEmail, productId, majorVersion, minorVersion, quantity, maintenance, generic, multipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, null);
        }
        
        /// <summary>
        /// Completion is reported through issueActivationKeyCompleted with
        /// IssueActivationKeyCompletedEventArgs.
        /// </summary>
        public void IssueActivationKeyAsync(string eEmail, int productId, int majorVersion, int minorVersion, int quantity, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, object userState) {
            if ((this.issueActivationKeyCallback == null)) {
                this.issueActivationKeyCallback = new System.Threading.SendOrPostCallback(this.RaiseIssueActivationKeyCompleted);
            }
            this.InvokeAsync("IssueActivationKey", new object[] {
                        eEmail,
                        productId,
                        majorVersion,
                        minorVersion,
                        quantity,
                        maintenance,
                        generic,
                        multipleActivationsKey,
                        qlmVersion,
                        features,
                        userData1,
                        affiliateID,
                        expiryDate,
                        expiryDuration}, this.issueActivationKeyCallback, userState);
        }
        
        /// <summary>
        /// Converts the base class result into the typed issue-key args; with no subscriber, the
        /// issued-key response is dropped.
        /// </summary>
        private void RaiseIssueActivationKeyCompleted(object arg) {
            if ((this.issueActivationKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.issueActivationKeyCompleted(this, new IssueActivationKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Widens IssueActivationKey to 18 parameters by sending numKeysToIssue, numSeats and
        /// numFloatingSeats where the shorter call sends quantity, and by appending orderID and
        /// orderStatus. The later fields shift accordingly: features moves from index 9 to 11, and
        /// expiryDuration from 13 to 15.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/IssueActivationKeyEx", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string IssueActivationKeyEx(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus) {
            // The 18 entries must follow the signature exactly; swapping the adjacent int counts
            // would not be caught, since all three are ints.
            object[] results = this.Invoke("IssueActivationKeyEx", new object[] {
                        eEmail,
                        productId,
                        majorVersion,
                        minorVersion,
                        numKeysToIssue,
                        numSeats,
                        numFloatingSeats,
                        maintenance,
                        generic,
                        multipleActivationsKey,
                        qlmVersion,
                        features,
                        userData1,
                        affiliateID,
                        expiryDate,
                        expiryDuration,
                        orderID,
                        orderStatus});
            // Returns the string found in the results element of the reply.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous start with the same 18 values, followed by callback and asyncState.
        /// </summary>
        public System.IAsyncResult BeginIssueActivationKeyEx(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, System.AsyncCallback callback, object asyncState) {
            return base.BeginInvoke("IssueActivationKeyEx", new object[] {
                        eEmail,
                        productId,
                        majorVersion,
                        minorVersion,
                        numKeysToIssue,
                        numSeats,
                        numFloatingSeats,
                        maintenance,
                        generic,
                        multipleActivationsKey,
                        qlmVersion,
                        features,
                        userData1,
                        affiliateID,
                        expiryDate,
                        expiryDuration,
                        orderID,
                        orderStatus}, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes a BeginIssueActivationKeyEx call and returns its results string.
        /// </summary>
        public string EndIssueActivationKeyEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void IssueActivationKeyExAsync(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus) {
            this.IssueActivationKeyExAsync(eEmail, productId, majorVersion, minorVersion, numKeysToIssue, numSeats, numFloatingSeats, maintenance, generic, multipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, null);
        }
        
        /// <summary>
        /// Lazily creates issueActivationKeyExCallback and queues the 18-value request, with
        /// userState travelling to the completion event.
        /// </summary>
        public void IssueActivationKeyExAsync(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, object userState) {
            if ((this.issueActivationKeyExCallback == null)) {
                this.issueActivationKeyExCallback = new System.Threading.SendOrPostCallback(this.RaiseIssueActivationKeyExCompleted);
            }
            this.InvokeAsync("IssueActivationKeyEx", new object[] {
                        eEmail,
                        productId,
                        majorVersion,
                        minorVersion,
                        numKeysToIssue,
                        numSeats,
                        numFloatingSeats,
                        maintenance,
                        generic,
                        multipleActivationsKey,
                        qlmVersion,
                        features,
                        userData1,
                        affiliateID,
                        expiryDate,
                        expiryDuration,
                        orderID,
                        orderStatus}, this.issueActivationKeyExCallback, userState);
        }
        
        /// <summary>
        /// Raises issueActivationKeyExCompleted with IssueActivationKeyExCompletedEventArgs, or
        /// nothing if no handler is attached.
        /// </summary>
        private void RaiseIssueActivationKeyExCompleted(object arg) {
            if ((this.issueActivationKeyExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.issueActivationKeyExCompleted(this, new IssueActivationKeyExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Same 18 values as IssueActivationKeyEx plus a comment string appended as the 19th, at
        /// index 18. It uses the same header, action layout and results element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/IssueActivationKeyEx2", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string IssueActivationKeyEx2(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment) {
            // Arguments before comment keep the positions they have in IssueActivationKeyEx, so
            // only the final entry differs.
            object[] results = this.Invoke("IssueActivationKeyEx2", new object[] {
                        eEmail,
                        productId,
                        majorVersion,
                        minorVersion,
                        numKeysToIssue,
                        numSeats,
                        numFloatingSeats,
                        maintenance,
                        generic,
                        multipleActivationsKey,
                        qlmVersion,
                        features,
                        userData1,
                        affiliateID,
                        expiryDate,
                        expiryDuration,
                        orderID,
                        orderStatus,
                        comment});
            // Index 0 again holds the results element text as a string.
            return ((string)(results[0]));
        }
    }
}

#pragma warning restore 1591
