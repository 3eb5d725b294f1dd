/*
 * SOAP client calls for session logout and reset, reachability pings, computer legality checks, an
 * encryption-mode query and a floating-license lookup, plus two thread-safe completion events.
 * Each operation comes in three forms on the inherited SoapHttpClientProtocol: a blocking call
 * through Invoke, a Begin/End pair over BeginInvoke and EndInvoke, and an event-based Async form
 * through InvokeAsync. The Async form creates a SendOrPostCallback once, keeps it in an instance
 * field and reuses it on later calls. That callback, an On...Completed method, turns the library's
 * InvokeCompletedEventArgs into an operation-specific event-args object and raises the matching
 * handler field. Callers must pair every Begin call with its End call.
 */
namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Subscription is lock-free: the handler list is swapped with Interlocked.CompareExchange
        /// instead of a lock, so concurrent add and remove calls from different threads lose no
        /// subscriber.
        /// </summary>
        public event GetRemainingActivationsCompletedEventHandler GetRemainingActivationsCompleted {
            add {
                GetRemainingActivationsCompletedEventHandler current = this.getRemainingActivationsCompleted;
                GetRemainingActivationsCompletedEventHandler previous;
                // Retry loop: CompareExchange stores the combined delegate only if the field still
                // holds the value read into previous. It returns what the field held, so a
                // mismatch means another thread changed it. Example: this thread reads H1 and
                // builds H1+V, but another thread has stored H2; the exchange returns H2, which is
                // not H1, so the loop retries with previous = H2 and stores H2+V.
                do {
                    previous = current;
                    // Delegate.Combine returns previous unchanged when value is null, and returns
                    // value alone when previous is null, so the first subscriber needs no special
                    // case.
                    GetRemainingActivationsCompletedEventHandler combined = ((GetRemainingActivationsCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange<GetRemainingActivationsCompletedEventHandler>(ref this.getRemainingActivationsCompleted, combined, previous);
                } while (((object)(current) != (object)(previous)));
            }
            // Mirrors the add accessor, using Delegate.Remove. Removing a handler that was never
            // added returns the list unchanged, and removing the last one leaves the field null.
            remove {
                GetRemainingActivationsCompletedEventHandler current = this.getRemainingActivationsCompleted;
                GetRemainingActivationsCompletedEventHandler previous;
                do {
                    previous = current;
                    GetRemainingActivationsCompletedEventHandler reduced = ((GetRemainingActivationsCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange<GetRemainingActivationsCompletedEventHandler>(ref this.getRemainingActivationsCompleted, reduced, previous);
                } while (((object)(current) != (object)(previous)));
            }
        }
        
        /// <summary>
        /// Same compare-and-swap add and remove pattern as the event above, applied to its own
        /// backing field.
        /// </summary>
        public event GetOrderStatusCompletedEventHandler GetOrderStatusCompleted {
            add {
                GetOrderStatusCompletedEventHandler current = this.getOrderStatusCompleted;
                GetOrderStatusCompletedEventHandler previous;
                do {
                    previous = current;
                    GetOrderStatusCompletedEventHandler combined = ((GetOrderStatusCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange<GetOrderStatusCompletedEventHandler>(ref this.getOrderStatusCompleted, combined, previous);
                } while (((object)(current) != (object)(previous)));
            }
            remove {
                GetOrderStatusCompletedEventHandler current = this.getOrderStatusCompleted;
                GetOrderStatusCompletedEventHandler previous;
                do {
                    previous = current;
                    GetOrderStatusCompletedEventHandler reduced = ((GetOrderStatusCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange<GetOrderStatusCompletedEventHandler>(ref this.getOrderStatusCompleted, reduced, previous);
                } while (((object)(current) != (object)(previous)));
            }
        }
        
        /// <summary>
        /// The SoapDocumentMethod attribute fixes the SOAPAction and namespaces. With Wrapped style
        /// the three arguments travel as child elements of one request element named after the
        /// operation, and Literal use means they are serialized as plain XML without SOAP encoding.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/MobileAppLogout", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string MobileAppLogout(string eUserName, string deviceId, string sessionToken) {
            // Invoke blocks until the reply arrives and throws if the call or the server fails.
            // The argument array order must match the method's parameter order, because the
            // serializer maps arguments by position.
            object[] results = this.Invoke("MobileAppLogout", new object[] {
                        eUserName,
                        deviceId,
                        sessionToken});
            // For this operation the reply value is read from the "response" element, declared by
            // the return attribute, and Invoke places it first in the results array. The cast
            // yields null if the element is absent or nil.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the same request without blocking and returns the IAsyncResult that
        /// EndMobileAppLogout needs. callback runs on completion, and asyncState is handed back
        /// through the IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginMobileAppLogout(string eUserName, string deviceId, string sessionToken, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MobileAppLogout", new object[] {
                        eUserName,
                        deviceId,
                        sessionToken}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke waits if the call is still running and rethrows any failure from it. It must
        /// receive the IAsyncResult returned by the matching Begin call.
        /// </summary>
        public string EndMobileAppLogout(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Convenience overload that starts the call with a null userState.
        /// </summary>
        public void MobileAppLogoutAsync(string eUserName, string deviceId, string sessionToken) {
            this.MobileAppLogoutAsync(eUserName, deviceId, sessionToken, null);
        }
        
        /// <summary>
        /// Event-based form: the result comes back through OnLogoutCompleted, which InvokeAsync
        /// posts through the synchronization context captured when the call starts. userState
        /// travels unchanged to the completion arguments.
        /// </summary>
        public void MobileAppLogoutAsync(string eUserName, string deviceId, string sessionToken, object userState) {
            // The callback delegate is built on the first call only and cached in the field, so
            // later calls reuse the same instance.
            if ((this.logoutCompletedCallback == null)) {
                this.logoutCompletedCallback = new System.Threading.SendOrPostCallback(this.OnLogoutCompleted);
            }
            this.InvokeAsync("MobileAppLogout", new object[] {
                        eUserName,
                        deviceId,
                        sessionToken}, this.logoutCompletedCallback, userState);
        }
        
        /// <summary>
        /// Runs when the MobileAppLogout call ends. If no handler is attached the result is
        /// dropped.
        /// </summary>
        private void OnLogoutCompleted(object arg) {
            if ((this.logoutCompletedHandler != null)) {
                // The library always passes InvokeCompletedEventArgs here. Its Results, Error,
                // Cancelled and UserState are copied into the operation-specific args, so a
                // handler must check Error before using the result.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.logoutCompletedHandler(this, new MobileAppLogoutCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes only the user name argument, and, like MobileAppLogout, no SOAP header is attached
        /// to this request.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/MobileAppResetSessions", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string MobileAppResetSessions(string eUserName) {
            // Single-argument request; the string result is taken from results[0], matching the
            // "response" element declared below the attribute.
            object[] results = this.Invoke("MobileAppResetSessions", new object[] {
                        eUserName});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous start of MobileAppResetSessions; complete it with EndMobileAppResetSessions
        /// using the returned IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginMobileAppResetSessions(string eUserName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MobileAppResetSessions", new object[] {
                        eUserName}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the reset call finishes and rethrows any failure from it.
        /// </summary>
        public string EndMobileAppResetSessions(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void MobileAppResetSessionsAsync(string eUserName) {
            this.MobileAppResetSessionsAsync(eUserName, null);
        }
        
        /// <summary>
        /// Routes completion through the cached operationCallback002 delegate, which is created on
        /// the first call.
        /// </summary>
        public void MobileAppResetSessionsAsync(string eUserName, object userState) {
            if ((this.operationCallback002 == null)) {
                this.operationCallback002 = new System.Threading.SendOrPostCallback(this.OnResetSessionsCompleted);
            }
            this.InvokeAsync("MobileAppResetSessions", new object[] {
                        eUserName}, this.operationCallback002, userState);
        }
        
        /// <summary>
        /// Raises the reset-sessions handler, if one is attached, with the result, error,
        /// cancellation flag and caller state.
        /// </summary>
        private void OnResetSessionsCompleted(object arg) {
            if ((this.mobileAppResetSessionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.mobileAppResetSessionsCompleted(this, new MobileAppResetSessionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// This operation declares no return value, so the reply carries no data the client reads.
        /// A successful return only shows that the request round-trip completed.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/PingHttp", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PingHttp() {
            // An empty argument array is passed because the operation takes no parameters. The
            // results Invoke returns are ignored.
            this.Invoke("PingHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginPingHttp(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PingHttp", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Still needed after BeginPingHttp even though nothing is returned, because EndInvoke is
        /// where a failed call surfaces as an exception.
        /// </summary>
        public void EndPingHttp(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void PingHttpAsync() {
            this.PingHttpAsync(null);
        }
        
        /// <summary>
        /// Uses the cached operationCallback003, which is created on the first call, for
        /// completion.
        /// </summary>
        public void PingHttpAsync(object userState) {
            if ((this.operationCallback003 == null)) {
                this.operationCallback003 = new System.Threading.SendOrPostCallback(this.OnPingHttpCompleted);
            }
            this.InvokeAsync("PingHttp", new object[0], this.operationCallback003, userState);
        }
        
        /// <summary>
        /// No operation-specific args type is used, since there is no result to carry.
        /// </summary>
        private void OnPingHttpCompleted(object arg) {
            if ((this.pingHttpCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Plain AsyncCompletedEventArgs carries only the error, the cancellation flag and
                // the user state; invokeArgs.Results is not used.
                this.pingHttpCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The SoapHeader attribute makes the proxy send the value of the member named
        /// QlmSoapHeaderValue as a SOAP header on this request. Unlike PingHttp, this ping returns
        /// a string, read from the "results" element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/Ping", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string Ping() {
            // No parameters are sent, and the returned string is the first entry of results.
            object[] results = this.Invoke("Ping", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form of Ping; pass the returned IAsyncResult to EndPing.
        /// </summary>
        public System.IAsyncResult BeginPing(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Ping", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until Ping completes, rethrows any failure and returns the string result.
        /// </summary>
        public string EndPing(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void PingAsync() {
            this.PingAsync(null);
        }
        
        /// <summary>
        /// Caches OnPingCompleted in operationCallback004 on the first call, then starts the
        /// request with the caller's userState.
        /// </summary>
        public void PingAsync(object userState) {
            if ((this.operationCallback004 == null)) {
                this.operationCallback004 = new System.Threading.SendOrPostCallback(this.OnPingCompleted);
            }
            this.InvokeAsync("Ping", new object[0], this.operationCallback004, userState);
        }
        
        /// <summary>
        /// If no handler is attached to the ping completion, the result is dropped.
        /// </summary>
        private void OnPingCompleted(object arg) {
            if ((this.pingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results are passed whole; PingCompletedEventArgs is the type that exposes them
                // to the handler.
                this.pingCompleted(this, new PingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends five strings, the activation key, computer key, computer ID, computer name and
        /// library version, along with the QlmSoapHeaderValue header. The verdict comes back as a
        /// string in the "results" element, and this client does not interpret it.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/IsIllegalComputer", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string IsIllegalComputer(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion) {
            // Argument order here fixes the order of the wrapped request elements and must stay
            // aligned with the parameter list.
            object[] results = this.Invoke("IsIllegalComputer", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Same five arguments as the blocking form, followed by the standard callback and state
        /// pair.
        /// </summary>
        public System.IAsyncResult BeginIsIllegalComputer(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("IsIllegalComputer", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the string verdict of the matching BeginIsIllegalComputer call, or rethrows the
        /// failure from it.
        /// </summary>
        public string EndIsIllegalComputer(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void IsIllegalComputerAsync(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion) {
            this.IsIllegalComputerAsync(eActivationKey, computerKey, computerID, computerName, qlmVersion, null);
        }
        
        /// <summary>
        /// Completion goes through isIllegalComputerCompletedCallback, which is created on the
        /// first use and reused afterward.
        /// </summary>
        public void IsIllegalComputerAsync(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, object userState) {
            if ((this.isIllegalComputerCompletedCallback == null)) {
                this.isIllegalComputerCompletedCallback = new System.Threading.SendOrPostCallback(this.OnIsIllegalComputerCompleted);
            }
            this.InvokeAsync("IsIllegalComputer", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion}, this.isIllegalComputerCompletedCallback, userState);
        }
        
        /// <summary>
        /// Wraps the outcome in IsIllegalComputerCompletedEventArgs for the handler; this is
        /// skipped when no handler is attached.
        /// </summary>
        private void OnIsIllegalComputerCompleted(object arg) {
            if ((this.isIllegalComputerCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.isIllegalComputerCompleted(this, new IsIllegalComputerCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same request as IsIllegalComputer with one added bool, autoActivate, sent as the last
        /// wrapped element under a separate SOAPAction.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/IsIllegalComputerEx", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string IsIllegalComputerEx(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate) {
            // The bool is boxed into the argument array, and the serializer writes it as an XML
            // boolean.
            object[] results = this.Invoke("IsIllegalComputerEx", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        autoActivate});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form carrying the same six arguments; end it with EndIsIllegalComputerEx.
        /// </summary>
        public System.IAsyncResult BeginIsIllegalComputerEx(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("IsIllegalComputerEx", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        autoActivate}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the Ex call finishes, rethrows any failure and returns its string result.
        /// </summary>
        public string EndIsIllegalComputerEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void IsIllegalComputerExAsync(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate) {
            this.IsIllegalComputerExAsync(eActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, null);
        }
        
        /// <summary>
        /// Uses its own cached callback field, so completions of this operation are never routed to
        /// the IsIllegalComputer handler.
        /// </summary>
        public void IsIllegalComputerExAsync(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, object userState) {
            if ((this.isIllegalComputerExCompletedCallback == null)) {
                this.isIllegalComputerExCompletedCallback = new System.Threading.SendOrPostCallback(this.OnIsIllegalComputerExCompleted);
            }
            this.InvokeAsync("IsIllegalComputerEx", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        autoActivate}, this.isIllegalComputerExCompletedCallback, userState);
        }
        
        /// <summary>
        /// Raises the Ex completion handler with IsIllegalComputerExCompletedEventArgs.
        /// </summary>
        private void OnIsIllegalComputerExCompleted(object arg) {
            if ((this.isIllegalComputerExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.isIllegalComputerExCompleted(this, new IsIllegalComputerExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Extends the Ex request with an int computerType after autoActivate. No range is checked
        /// on the client, so any int value is sent as is.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/IsIllegalComputerEx2", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string IsIllegalComputerEx2(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType) {
            // Seven arguments in parameter order; computerType is boxed and serialized as an XML
            // int.
            object[] results = this.Invoke("IsIllegalComputerEx2", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        autoActivate,
                        computerType});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form of the seven-argument call; end it with EndIsIllegalComputerEx2.
        /// </summary>
        public System.IAsyncResult BeginIsIllegalComputerEx2(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("IsIllegalComputerEx2", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        autoActivate,
                        computerType}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for the Ex2 call, rethrows any failure and returns the string from results[0].
        /// </summary>
        public string EndIsIllegalComputerEx2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void IsIllegalComputerEx2Async(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType) {
            this.IsIllegalComputerEx2Async(eActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, computerType, null);
        }
        
        /// <summary>
        /// Creates and caches isIllegalComputerEx2CompletedCallback on the first call, then starts
        /// the request.
        /// </summary>
        public void IsIllegalComputerEx2Async(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, object userState) {
            if ((this.isIllegalComputerEx2CompletedCallback == null)) {
                this.isIllegalComputerEx2CompletedCallback = new System.Threading.SendOrPostCallback(this.OnIsIllegalComputerEx2Completed);
            }
            this.InvokeAsync("IsIllegalComputerEx2", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        autoActivate,
                        computerType}, this.isIllegalComputerEx2CompletedCallback, userState);
        }
        
        /// <summary>
        /// Raises the Ex2 handler, when one is attached, with
        /// IsIllegalComputerEx2CompletedEventArgs.
        /// </summary>
        private void OnIsIllegalComputerEx2Completed(object arg) {
            if ((this.isIllegalComputerEx2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.isIllegalComputerEx2Completed(this, new IsIllegalComputerEx2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Adds applicationVersion as an eighth element after computerType. It is separate from
        /// qlmVersion, which stays in fifth position.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/IsIllegalComputerEx3", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string IsIllegalComputerEx3(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, string applicationVersion) {
            // Eight arguments in the exact order of the method signature; reordering them would
            // change which element carries which value.
            object[] results = this.Invoke("IsIllegalComputerEx3", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        autoActivate,
                        computerType,
                        applicationVersion});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form of the eight-argument call; end it with EndIsIllegalComputerEx3.
        /// </summary>
        public System.IAsyncResult BeginIsIllegalComputerEx3(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, string applicationVersion, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("IsIllegalComputerEx3", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        autoActivate,
                        computerType,
                        applicationVersion}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for the Ex3 call, rethrows any failure and returns its string result.
        /// </summary>
        public string EndIsIllegalComputerEx3(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void IsIllegalComputerEx3Async(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, string applicationVersion) {
            this.IsIllegalComputerEx3Async(eActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, computerType, applicationVersion, null);
        }
        
        /// <summary>
        /// Uses the cached isIllegalComputerEx3CompletedCallback, created on the first call, for
        /// completion.
        /// </summary>
        public void IsIllegalComputerEx3Async(string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, string applicationVersion, object userState) {
            if ((this.isIllegalComputerEx3CompletedCallback == null)) {
                this.isIllegalComputerEx3CompletedCallback = new System.Threading.SendOrPostCallback(this.OnIsIllegalComputerEx3Completed);
            }
            this.InvokeAsync("IsIllegalComputerEx3", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        autoActivate,
                        computerType,
                        applicationVersion}, this.isIllegalComputerEx3CompletedCallback, userState);
        }
        
        /// <summary>
        /// Raises the Ex3 handler with IsIllegalComputerEx3CompletedEventArgs; nothing happens when
        /// no handler is attached.
        /// </summary>
        private void OnIsIllegalComputerEx3Completed(object arg) {
            if ((this.isIllegalComputerEx3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.isIllegalComputerEx3Completed(this, new IsIllegalComputerEx3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a single string, eMethodName, with the QlmSoapHeaderValue header and returns the
        /// service's string answer from the "results" element unparsed.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/UsesAdminEncryption", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string UsesAdminEncryption(string eMethodName) {
            // Sends one wrapped element and takes the first result entry as the string answer.
            object[] results = this.Invoke("UsesAdminEncryption", new object[] {
                        eMethodName});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form; pair it with EndUsesAdminEncryption.
        /// </summary>
        public System.IAsyncResult BeginUsesAdminEncryption(string eMethodName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UsesAdminEncryption", new object[] {
                        eMethodName}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the call finishes, rethrows any failure and returns the string answer.
        /// </summary>
        public string EndUsesAdminEncryption(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void UsesAdminEncryptionAsync(string eMethodName) {
            this.UsesAdminEncryptionAsync(eMethodName, null);
        }
        
        /// <summary>
        /// Completion goes through operationCallback009, which is created on the first call.
        /// </summary>
        public void UsesAdminEncryptionAsync(string eMethodName, object userState) {
            if ((this.operationCallback009 == null)) {
                this.operationCallback009 = new System.Threading.SendOrPostCallback(this.OnUsesAdminEncryptionCompleted);
            }
            this.InvokeAsync("UsesAdminEncryption", new object[] {
                        eMethodName}, this.operationCallback009, userState);
        }
        
        /// <summary>
        /// Raises the handler with UsesAdminEncryptionCompletedEventArgs when one is attached.
        /// </summary>
        private void OnUsesAdminEncryptionCompleted(object arg) {
            if ((this.usesAdminEncryptionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.usesAdminEncryptionCompleted(this, new UsesAdminEncryptionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The reply element for this call is named "result" in the singular, unlike the "results"
        /// used by the header-carrying calls above. The serializer looks for exactly this name.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/GetFloatingLicenseLocation", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetFloatingLicenseLocation(string eActivationKey) {
            // The activation key is the only argument, and the string location comes back as the
            // first result entry.
            object[] results = this.Invoke("GetFloatingLicenseLocation", new object[] {
                        eActivationKey});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form of the floating-license lookup; end it with EndGetFloatingLicenseLocation.
        /// </summary>
        public System.IAsyncResult BeginGetFloatingLicenseLocation(string eActivationKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetFloatingLicenseLocation", new object[] {
                        eActivationKey}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for the lookup, rethrows any failure and returns the location string.
        /// </summary>
        public string EndGetFloatingLicenseLocation(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void GetFloatingLicenseLocationAsync(string eActivationKey) {
            this.GetFloatingLicenseLocationAsync(eActivationKey, null);
        }
        
        /// <summary>
        /// Completion goes through floatingLicenseLocationCompletedCallback, which is created on
        /// the first call and then reused.
        /// </summary>
        public void GetFloatingLicenseLocationAsync(string eActivationKey, object userState) {
            if ((this.floatingLicenseLocationCompletedCallback == null)) {
                this.floatingLicenseLocationCompletedCallback = new System.Threading.SendOrPostCallback(this.OnFloatingLicenseLocationCompleted);
            }
            this.InvokeAsync("GetFloatingLicenseLocation", new object[] {
                        eActivationKey}, this.floatingLicenseLocationCompletedCallback, userState);
        }
        
        /// <summary>
        /// Raises floatingLicenseLocationCompletedHandler with
        /// GetFloatingLicenseLocationCompletedEventArgs; the result is dropped when no handler is
        /// set.
        /// </summary>
        private void OnFloatingLicenseLocationCompleted(object arg) {
            if ((this.floatingLicenseLocationCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.floatingLicenseLocationCompletedHandler(this, new GetFloatingLicenseLocationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
