/*
 * Wraps the licensing service's SOAP operations as client-side calls, each offered in three forms:
 * a blocking call, a Begin/End pair for the IAsyncResult pattern, and an event-based Async call.
 * Each form sends its arguments as an object array whose order matches the operation's parameters,
 * and reads the reply back as an object array. In that reply, index 0 is the return element and
 * index 1, where there is one, is the out value. The Async form lazily creates one
 * SendOrPostCallback per operation, stored in a field, and reuses it on every call. When the call
 * finishes, the private completion method turns the framework's InvokeCompletedEventArgs into the
 * operation's own event-args type and raises the stored handler only if one is attached.
 */
namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Finishes a call started through the Begin pattern for AnalyticsGetAllInstalls and
        /// unpacks the reply array in the same way as the blocking form. The out value is written
        /// before the return, so a caller gets both strings from one completed call.
        /// </summary>
        public string EndAnalyticsGetAllInstalls(System.IAsyncResult asyncResult, out string response) {
            // EndInvoke blocks until the reply has arrived if the call is still running. It
            // rethrows any transport or SOAP fault raised during the call, so errors surface here
            // rather than in the Begin call.
            object[] results = this.EndInvoke(asyncResult);
            // Position 1 holds the second output element of the reply. A missing element
            // deserializes to null, and the string cast then yields null rather than throwing.
            response = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Convenience overload that passes a null user state, so the completion event's UserState
        /// will be null and callers cannot tell overlapping calls apart by state.
        /// </summary>
        public void AnalyticsGetAllInstallsAsync(string eFilter) {
            this.AnalyticsGetAllInstallsAsync(eFilter, null);
        }
        
        /// <summary>
        /// Event-based start of AnalyticsGetAllInstalls. It returns at once, and the result arrives
        /// later through the completion handler on the context that was current when this method
        /// was called.
        /// </summary>
        public void AnalyticsGetAllInstallsAsync(string eFilter, object userState) {
            // Creates the completion delegate only on the first call; later calls reuse the same
            // instance stored in the field.
            if ((this.analyticsGetAllInstallsOperationCompleted == null)) {
                this.analyticsGetAllInstallsOperationCompleted = new System.Threading.SendOrPostCallback(this.onAnalyticsGetAllInstallsCompleted);
            }
            // InvokeAsync sends the request in the background and, when it ends, posts the stored
            // callback with the user state attached. The operation name must match the blocking
            // method's name, because the framework finds the SOAP metadata by that name.
            this.InvokeAsync("AnalyticsGetAllInstalls", new object[] {
                        eFilter}, this.analyticsGetAllInstallsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs after an AnalyticsGetAllInstalls call completes. The argument is always the
        /// framework's InvokeCompletedEventArgs, so the cast holds as long as this method is only
        /// registered through InvokeAsync.
        /// </summary>
        private void onAnalyticsGetAllInstallsCompleted(object arg) {
            // With no subscriber the result is dropped silently, and no event-args object is
            // built.
            if ((this.analyticsGetAllInstallsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the raw Results array unchanged, so the typed event args must read index
                // 0 and index 1 in the same layout the End method uses. Error and Cancelled are
                // forwarded so subscribers can check them before touching the results.
                this.analyticsGetAllInstallsCompleted(this, new AnalyticsGetAllInstallsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The header attribute makes the proxy send the value held in the member named
        /// QlmSoapHeaderValue with this request. Literal use with wrapped parameters puts every
        /// argument inside one element named after the operation, and each child element takes its
        /// parameter's name. Renaming a parameter therefore changes what goes over the wire.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/AnalyticsGetInstallsByDay", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("dataSet")]
        public string AnalyticsGetInstallsByDay(string eFilter, string dateField, out string response) {
            // Blocking call: the object array must list the arguments in declaration order. Here
            // eFilter is sent first, then dateField, so a call with ("a", "b") produces child
            // elements eFilter=a and dateField=b.
            object[] results = this.Invoke("AnalyticsGetInstallsByDay", new object[] {
                        eFilter,
                        dateField});
            // The out parameter is filled from the second reply element. The method's own return
            // value comes from the element named dataSet in the attribute above.
            response = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the same request without blocking. The returned IAsyncResult must be handed to
        /// EndAnalyticsGetInstallsByDay to obtain the strings, and the callback, if given, runs
        /// when the reply is ready.
        /// </summary>
        public System.IAsyncResult BeginAnalyticsGetInstallsByDay(string eFilter, string dateField, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AnalyticsGetInstallsByDay", new object[] {
                        eFilter,
                        dateField}, callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult from the matching Begin call, because EndInvoke unpacks
        /// the reply according to the operation that produced it.
        /// </summary>
        public string EndAnalyticsGetInstallsByDay(System.IAsyncResult asyncResult, out string response) {
            // Any fault recorded during the call is thrown here, so the indexing below runs only
            // on a successful reply.
            object[] results = this.EndInvoke(asyncResult);
            response = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Shorthand that starts the event-based call with no user state.
        /// </summary>
        public void AnalyticsGetInstallsByDayAsync(string eFilter, string dateField) {
            this.AnalyticsGetInstallsByDayAsync(eFilter, dateField, null);
        }
        
        /// <summary>
        /// Both filter arguments travel into InvokeAsync in the same positions as in the blocking
        /// call. The result is delivered only through the completion handler, not returned.
        /// </summary>
        public void AnalyticsGetInstallsByDayAsync(string eFilter, string dateField, object userState) {
            // Lazy one-time creation means no delegate is allocated until this operation is first
            // used asynchronously.
            if ((this.analyticsGetInstallsByDayOperationCompleted == null)) {
                this.analyticsGetInstallsByDayOperationCompleted = new System.Threading.SendOrPostCallback(this.onAnalyticsGetInstallsByDayCompleted);
            }
            // The operation name string ties this background call to the SOAP metadata of the
            // blocking AnalyticsGetInstallsByDay method above.
            this.InvokeAsync("AnalyticsGetInstallsByDay", new object[] {
                        eFilter,
                        dateField}, this.analyticsGetInstallsByDayOperationCompleted, userState);
        }
        
        /// <summary>
        /// Wraps the framework result in the operation's own event-args type so subscribers can
        /// read typed values instead of the raw array.
        /// </summary>
        private void onAnalyticsGetInstallsByDayCompleted(object arg) {
            if ((this.analyticsGetInstallsByDayCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The user state given to the Async call returns here unchanged, which lets a
                // caller match a completion to the request that caused it.
                this.analyticsGetInstallsByDayCompleted(this, new AnalyticsGetInstallsByDayCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same wire shape as AnalyticsGetInstallsByDay: two wrapped string parameters, a dataSet
        /// return element and a second output element for the out value. Only the operation name
        /// and SOAP action differ.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/AnalyticsGetUsersPerDay", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("dataSet")]
        public string AnalyticsGetUsersPerDay(string eFilter, string dateField, out string response) {
            // Arguments are sent in the order eFilter, dateField. Swapping them in this array
            // would send each value under the other parameter's element.
            object[] results = this.Invoke("AnalyticsGetUsersPerDay", new object[] {
                        eFilter,
                        dateField});
            // Reads the out value from the second reply element before returning the first one.
            response = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking start. Pair it with EndAnalyticsGetUsersPerDay, which unpacks the
        /// two-element reply.
        /// </summary>
        public System.IAsyncResult BeginAnalyticsGetUsersPerDay(string eFilter, string dateField, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AnalyticsGetUsersPerDay", new object[] {
                        eFilter,
                        dateField}, callback, asyncState);
        }
        
        /// <summary>
        /// Mirrors the blocking method's unpacking. The index layout must stay in step with it and
        /// with the completion event args.
        /// </summary>
        public string EndAnalyticsGetUsersPerDay(System.IAsyncResult asyncResult, out string response) {
            object[] results = this.EndInvoke(asyncResult);
            response = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the call with a null user state.
        /// </summary>
        public void AnalyticsGetUsersPerDayAsync(string eFilter, string dateField) {
            this.AnalyticsGetUsersPerDayAsync(eFilter, dateField, null);
        }
        
        /// <summary>
        /// Event-based start. Results come back only through the completion handler field that
        /// onAnalyticsGetUsersPerDayCompleted checks.
        /// </summary>
        public void AnalyticsGetUsersPerDayAsync(string eFilter, string dateField, object userState) {
            // The delegate is built once and cached, so repeated async calls do not allocate a new
            // callback each time.
            if ((this.analyticsGetUsersPerDayOperationCompleted == null)) {
                this.analyticsGetUsersPerDayOperationCompleted = new System.Threading.SendOrPostCallback(this.onAnalyticsGetUsersPerDayCompleted);
            }
            this.InvokeAsync("AnalyticsGetUsersPerDay", new object[] {
                        eFilter,
                        dateField}, this.analyticsGetUsersPerDayOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion relay for AnalyticsGetUsersPerDay. It does nothing when no handler is
        /// attached.
        /// </summary>
        private void onAnalyticsGetUsersPerDayCompleted(object arg) {
            if ((this.analyticsGetUsersPerDayCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error, Cancelled and UserState are copied as they are. The typed args carry the
                // whole Results array for both strings.
                this.analyticsGetUsersPerDayCompleted(this, new AnalyticsGetUsersPerDayCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Single-parameter operation with no out value. Its only return element is named response,
        /// so the reply array has just one entry.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/AnalyticsDeleteInstall", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AnalyticsDeleteInstall(string eInstallID) {
            // Sends one wrapped child element, eInstallID, carrying the given string.
            object[] results = this.Invoke("AnalyticsDeleteInstall", new object[] {
                        eInstallID});
            // Index 0 is the only entry in the reply. Reading index 1 here would be out of range
            // because this operation declares no out parameter.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begins the delete request in the background. The returned handle must go to
        /// EndAnalyticsDeleteInstall.
        /// </summary>
        public System.IAsyncResult BeginAnalyticsDeleteInstall(string eInstallID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AnalyticsDeleteInstall", new object[] {
                        eInstallID}, callback, asyncState);
        }
        
        /// <summary>
        /// Unlike the analytics queries above, this End method returns a single string and has no
        /// out parameter.
        /// </summary>
        public string EndAnalyticsDeleteInstall(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the delete with no user state attached.
        /// </summary>
        public void AnalyticsDeleteInstallAsync(string eInstallID) {
            this.AnalyticsDeleteInstallAsync(eInstallID, null);
        }
        
        /// <summary>
        /// The single argument is wrapped in a one-element array, and the cached callback receives
        /// the result.
        /// </summary>
        public void AnalyticsDeleteInstallAsync(string eInstallID, object userState) {
            if ((this.analyticsDeleteInstallOperationCompleted == null)) {
                this.analyticsDeleteInstallOperationCompleted = new System.Threading.SendOrPostCallback(this.onAnalyticsDeleteInstallCompleted);
            }
            this.InvokeAsync("AnalyticsDeleteInstall", new object[] {
                        eInstallID}, this.analyticsDeleteInstallOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the delete-completed handler with the raw one-element Results array.
        /// </summary>
        private void onAnalyticsDeleteInstallCompleted(object arg) {
            if ((this.analyticsDeleteInstallCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.analyticsDeleteInstallCompleted(this, new AnalyticsDeleteInstallCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Operation that takes a filter string instead of a single id. It returns one response
        /// element and sends the same SOAP header as the other header-bearing calls.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/AnalyticsDeleteInstalls", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AnalyticsDeleteInstalls(string eFilter) {
            // One argument, eFilter, is sent as the only child of the wrapper element.
            object[] results = this.Invoke("AnalyticsDeleteInstalls", new object[] {
                        eFilter});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Background start of the filter-based delete; finish it with EndAnalyticsDeleteInstalls.
        /// </summary>
        public System.IAsyncResult BeginAnalyticsDeleteInstalls(string eFilter, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AnalyticsDeleteInstalls", new object[] {
                        eFilter}, callback, asyncState);
        }
        
        /// <summary>
        /// Reads the single response string; faults from the call are rethrown by EndInvoke first.
        /// </summary>
        public string EndAnalyticsDeleteInstalls(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Overload passing a null user state.
        /// </summary>
        public void AnalyticsDeleteInstallsAsync(string eFilter) {
            this.AnalyticsDeleteInstallsAsync(eFilter, null);
        }
        
        /// <summary>
        /// Event-based form: the result appears later through onAnalyticsDeleteInstallsCompleted.
        /// </summary>
        public void AnalyticsDeleteInstallsAsync(string eFilter, object userState) {
            if ((this.analyticsDeleteInstallsOperationCompleted == null)) {
                this.analyticsDeleteInstallsOperationCompleted = new System.Threading.SendOrPostCallback(this.onAnalyticsDeleteInstallsCompleted);
            }
            this.InvokeAsync("AnalyticsDeleteInstalls", new object[] {
                        eFilter}, this.analyticsDeleteInstallsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Relays the completion to the handler for the filter-based delete, if any is attached.
        /// </summary>
        private void onAnalyticsDeleteInstallsCompleted(object arg) {
            if ((this.analyticsDeleteInstallsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.analyticsDeleteInstallsCompleted(this, new AnalyticsDeleteInstallsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Void operation: no return attribute and no reply values are used. The enum argument is
        /// serialized by the XML serializer under its member name, not its numeric value.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/RemoteLogEvent", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RemoteLogEvent(string eSource, int eventID, QlmEventType type, string category, string details) {
            // The results of Invoke are discarded. The call still blocks until the server replies,
            // and a SOAP fault is still thrown to the caller.
            this.Invoke("RemoteLogEvent", new object[] {
                        eSource,
                        eventID,
                        type,
                        category,
                        details});
        }
        
        /// <summary>
        /// Begins the log call with the five arguments in the same order as the blocking form.
        /// </summary>
        public System.IAsyncResult BeginRemoteLogEvent(string eSource, int eventID, QlmEventType type, string category, string details, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RemoteLogEvent", new object[] {
                        eSource,
                        eventID,
                        type,
                        category,
                        details}, callback, asyncState);
        }
        
        /// <summary>
        /// Has nothing to return, but still needs calling with the Begin handle so that any fault
        /// from the call is raised.
        /// </summary>
        public void EndRemoteLogEvent(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// Overload with a null user state.
        /// </summary>
        public void RemoteLogEventAsync(string eSource, int eventID, QlmEventType type, string category, string details) {
            this.RemoteLogEventAsync(eSource, eventID, type, category, details, null);
        }
        
        /// <summary>
        /// Event-based log call. The callback is cached in the field operationCallback228 rather
        /// than in a field named after the operation.
        /// </summary>
        public void RemoteLogEventAsync(string eSource, int eventID, QlmEventType type, string category, string details, object userState) {
            // Same lazy one-time setup as the other operations, using operationCallback228 as the
            // store.
            if ((this.operationCallback228 == null)) {
                this.operationCallback228 = new System.Threading.SendOrPostCallback(this.onRemoteLogEventCompleted);
            }
            this.InvokeAsync("RemoteLogEvent", new object[] {
                        eSource,
                        eventID,
                        type,
                        category,
                        details}, this.operationCallback228, userState);
        }
        
        /// <summary>
        /// Completion relay for the void log operation.
        /// </summary>
        private void onRemoteLogEventCompleted(object arg) {
            if ((this.remoteLogEventCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Uses the plain AsyncCompletedEventArgs because there is no result to carry; only
                // Error, Cancelled and UserState reach the subscriber.
                this.remoteLogEventCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Only operation in this group without the header attribute, so QlmSoapHeaderValue is not
        /// sent with it. It takes no arguments and returns one element named result.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/TestUrl", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string TestUrl() {
            // An empty argument array yields an empty wrapper element. The reply's single value
            // sits at index 0.
            object[] results = this.Invoke("TestUrl", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Background form of the parameterless call; finish it with EndTestUrl.
        /// </summary>
        public System.IAsyncResult BeginTestUrl(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("TestUrl", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Returns the single result string, or throws the fault raised by the call.
        /// </summary>
        public string EndTestUrl(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the parameterless async call with a null user state.
        /// </summary>
        public void TestUrlAsync() {
            this.TestUrlAsync(null);
        }
        
        /// <summary>
        /// Caches its completion delegate in operationCallback229 and passes an empty argument
        /// array.
        /// </summary>
        public void TestUrlAsync(object userState) {
            if ((this.operationCallback229 == null)) {
                this.operationCallback229 = new System.Threading.SendOrPostCallback(this.onTestUrlCompleted);
            }
            this.InvokeAsync("TestUrl", new object[0], this.operationCallback229, userState);
        }
        
        /// <summary>
        /// Raises testUrlCompletedHandler, if set, with typed args built from the reply.
        /// </summary>
        private void onTestUrlCompleted(object arg) {
            if ((this.testUrlCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.testUrlCompletedHandler(this, new TestUrlCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Creates an activation key through the service. It sends eleven wrapped arguments;
        /// features is an int array, so it is serialized as a nested list of integer elements. The
        /// single response string is returned.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/CreateActivationKey", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string CreateActivationKey(string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID) {
            // Argument order must match the declared parameter order exactly. The ints and the
            // bool are boxed into the object array and converted back to XML by the serializer.
            object[] results = this.Invoke("CreateActivationKey", new object[] {
                        eEmail,
                        productID,
                        majorVersion,
                        minorVersion,
                        features,
                        quantity,
                        useMultipleActivationsKey,
                        qlmVersion,
                        vendor,
                        userData1,
                        affiliateID});
            // The key-creation reply carries only the response element, read from index 0.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Background form taking the same eleven values plus the callback and state; finish it
        /// with EndCreateActivationKey.
        /// </summary>
        public System.IAsyncResult BeginCreateActivationKey(string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateActivationKey", new object[] {
                        eEmail,
                        productID,
                        majorVersion,
                        minorVersion,
                        features,
                        quantity,
                        useMultipleActivationsKey,
                        qlmVersion,
                        vendor,
                        userData1,
                        affiliateID}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the response string from the completed key request.
        /// </summary>
        public string EndCreateActivationKey(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards all eleven values with a null user state to the full Async overload.
        /// </summary>
        public void CreateActivationKeyAsync(string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID) {
            this.CreateActivationKeyAsync(eEmail, productID, majorVersion, minorVersion, features, quantity, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, null);
        }

        /// <summary>
        /// Full event-based form of CreateActivationKey. The result is reported only through
        /// onCreateActivationKeyCompleted.
        /// </summary>
        public void CreateActivationKeyAsync(
            string eEmail,
            int productID, 
            int majorVersion, 
            int minorVersion,
            int[] features,
            int quantity, 
            bool useMultipleActivationsKey, 
            string qlmVersion, 
            string vendor,
            string userData1,
            string affiliateID,
            object userState) {
            // Delegate created once and kept for later key requests.
            if ((this.createActivationKeyOperationCompleted == null)) {
                this.createActivationKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.onCreateActivationKeyCompleted);
            }
            // Same eleven-value array as the blocking call, in the same order, so all three call
            // forms put identical requests on the wire.
            this.InvokeAsync("CreateActivationKey", new object[] {
                        eEmail,
                        productID,
                        majorVersion,
                        minorVersion,
                        features,
                        quantity,
                        useMultipleActivationsKey,
                        qlmVersion,
                        vendor,
                        userData1,
                        affiliateID}, this.createActivationKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises createActivationKeyCompletedHandler, if set, passing the framework's Results,
        /// Error, Cancelled and UserState.
        /// </summary>
        private void onCreateActivationKeyCompleted(object arg) {
            if ((this.createActivationKeyCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createActivationKeyCompletedHandler(this, new CreateActivationKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes the same first eleven parameters as CreateActivationKey, followed by expiryDate,
        /// expiryDuration, orderID and orderStatus, for fifteen in all. DateTime is a value type,
        /// so an expiry date is always sent, even when the caller passes its default.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/CreateOrder", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string CreateOrder(string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus) {
            // The fifteen arguments go out in declaration order; the last four follow affiliateID.
            object[] results = this.Invoke("CreateOrder", new object[] {
                        eEmail,
                        productID,
                        majorVersion,
                        minorVersion,
                        features,
                        quantity,
                        useMultipleActivationsKey,
                        qlmVersion,
                        vendor,
                        userData1,
                        affiliateID,
                        expiryDate,
                        expiryDuration,
                        orderID,
                        orderStatus});
            // Returns the single response element of the order call.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Background form of CreateOrder with the fifteen values, a callback and a state object.
        /// </summary>
        public System.IAsyncResult BeginCreateOrder(string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateOrder", new object[] {
                        eEmail,
                        productID,
                        majorVersion,
                        minorVersion,
                        features,
                        quantity,
                        useMultipleActivationsKey,
                        qlmVersion,
                        vendor,
                        userData1,
                        affiliateID,
                        expiryDate,
                        expiryDuration,
                        orderID,
                        orderStatus}, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes the order call and returns its response string.
        /// </summary>
        public string EndCreateOrder(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes all fifteen values on with a null user state.
        /// </summary>
        public void CreateOrderAsync(string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus) {
            this.CreateOrderAsync(eEmail, productID, majorVersion, minorVersion, features, quantity, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, null);
        }

        /// <summary>
        /// Full event-based form. Its argument list must keep the same order as the blocking
        /// CreateOrder for the request to match.
        /// </summary>
        public void CreateOrderAsync(
            string eEmail,
            int productID, 
            int majorVersion, 
            int minorVersion,
            int[] features,
            int quantity, 
            bool useMultipleActivationsKey, 
            string qlmVersion, 
            string vendor,
            string userData1,
            string affiliateID,
            System.DateTime expiryDate, 
            int expiryDuration,
            string orderID,
            int orderStatus,
            object userState) {
            // Lazy setup of the order-completion delegate, reused on later calls.
            if ((this.createOrderOperationCompleted == null)) {
                this.createOrderOperationCompleted = new System.Threading.SendOrPostCallback(this.onCreateOrderCompleted);
            }
            // Builds the same fifteen-element array as the blocking and Begin forms.
            this.InvokeAsync("CreateOrder", new object[] {
                        eEmail,
                        productID,
                        majorVersion,
                        minorVersion,
                        features,
                        quantity,
                        useMultipleActivationsKey,
                        qlmVersion,
                        vendor,
                        userData1,
                        affiliateID,
                        expiryDate,
                        expiryDuration,
                        orderID,
                        orderStatus}, this.createOrderOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises createOrderCompletedHandler, if set, with typed args built from the reply.
        /// </summary>
        private void onCreateOrderCompleted(object arg) {
            if ((this.createOrderCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createOrderCompletedHandler(this, new CreateOrderCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes nine arguments: a computer id and name, product and version numbers, email,
        /// features, affiliateID and userData1. Here features is a single string rather than the
        /// int array used by CreateActivationKey, so it travels as one text element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/CreateComputerBoundTrialKey", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string CreateComputerBoundTrialKey(string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1) {
            // Nine-element argument array in declaration order; eComputerid is first and userData1
            // last.
            object[] results = this.Invoke("CreateComputerBoundTrialKey", new object[] {
                        eComputerid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        email,
                        features,
                        affiliateID,
                        userData1});
            // Index 0 is the response string, the only reply element.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begins the trial-key request; pair it with EndCreateComputerBoundTrialKey.
        /// </summary>
        public System.IAsyncResult BeginCreateComputerBoundTrialKey(string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateComputerBoundTrialKey", new object[] {
                        eComputerid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        email,
                        features,
                        affiliateID,
                        userData1}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the response of the finished trial-key call.
        /// </summary>
        public string EndCreateComputerBoundTrialKey(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards the nine values with a null user state.
        /// </summary>
        public void CreateComputerBoundTrialKeyAsync(
            string eComputerid,
            string computerName,
            int productID, 
            int majorVersion, 
            int minorVersion, 
            string email,
            string features,
            string affiliateID,
            string userData1) {
            this.CreateComputerBoundTrialKeyAsync(eComputerid, computerName, productID, majorVersion, minorVersion, email, features, affiliateID, userData1, null);
        }
        
        /// <summary>
        /// Full event-based form; the result arrives through
        /// onCreateComputerBoundTrialKeyCompleted.
        /// </summary>
        public void CreateComputerBoundTrialKeyAsync(
            string eComputerid, 
            string computerName, 
            int productID, 
            int majorVersion, 
            int minorVersion, 
            string email,
            string features, 
            string affiliateID,
            string userData1,
            object userState) {
            // Creates and caches the trial-key completion delegate on first use.
            if ((this.createComputerBoundTrialKeyOperationCompleted == null)) {
                this.createComputerBoundTrialKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.onCreateComputerBoundTrialKeyCompleted);
            }
            // Same nine arguments, in the same order, as the blocking form.
            this.InvokeAsync("CreateComputerBoundTrialKey", new object[] {
                        eComputerid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        email,
                        features,
                        affiliateID,
                        userData1}, this.createComputerBoundTrialKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises createComputerBoundTrialKeyCompletedHandler, if set, with typed args built from
        /// the reply.
        /// </summary>
        private void onCreateComputerBoundTrialKeyCompleted(object arg) {
            if ((this.createComputerBoundTrialKeyCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createComputerBoundTrialKeyCompletedHandler(this, new CreateComputerBoundTrialKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same as CreateComputerBoundTrialKey with qlmVersion added as a tenth and final
        /// parameter, sent under its own SOAP action.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/CreateComputerBoundTrialKeyEx", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string CreateComputerBoundTrialKeyEx(string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion) {
            // qlmVersion is appended after userData1, so the first nine positions match the non-Ex
            // operation.
            object[] results = this.Invoke("CreateComputerBoundTrialKeyEx", new object[] {
                        eComputerid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        email,
                        features,
                        affiliateID,
                        userData1,
                        qlmVersion});
            // Returns the single response element.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Background form with the ten values plus the callback and state.
        /// </summary>
        public System.IAsyncResult BeginCreateComputerBoundTrialKeyEx(string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateComputerBoundTrialKeyEx", new object[] {
                        eComputerid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        email,
                        features,
                        affiliateID,
                        userData1,
                        qlmVersion}, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes the Ex trial-key call and returns its response.
        /// </summary>
        public string EndCreateComputerBoundTrialKeyEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes the ten values on with a null user state.
        /// </summary>
        public void CreateComputerBoundTrialKeyExAsync(
            string eComputerid, 
            string computerName, 
            int productID, 
            int majorVersion, 
            int minorVersion, 
            string email, 
            string features, 
            string affiliateID,
            string userData1, 
            string qlmVersion) {
            this.CreateComputerBoundTrialKeyExAsync(eComputerid, computerName, productID, majorVersion, minorVersion, email, features, affiliateID, userData1, qlmVersion, null);
        }
        
        /// <summary>
        /// Full event-based Ex form, reporting through onCreateComputerBoundTrialKeyExCompleted.
        /// </summary>
        public void CreateComputerBoundTrialKeyExAsync(
            string eComputerid,
            string computerName,
            int productID,
            int majorVersion,
            int minorVersion,
            string email,
            string features,
            string affiliateID,
            string userData1,
            string qlmVersion,
            object userState) {
            // One-time creation of the Ex completion delegate.
            if ((this.createComputerBoundTrialKeyExOperationCompleted == null)) {
                this.createComputerBoundTrialKeyExOperationCompleted = new System.Threading.SendOrPostCallback(this.onCreateComputerBoundTrialKeyExCompleted);
            }
            // Ten-element array that mirrors the blocking Ex call.
            this.InvokeAsync("CreateComputerBoundTrialKeyEx", new object[] {
                        eComputerid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        email,
                        features,
                        affiliateID,
                        userData1,
                        qlmVersion}, this.createComputerBoundTrialKeyExOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises createComputerBoundTrialKeyExCompletedHandler, if set, with typed args built from
        /// the reply.
        /// </summary>
        private void onCreateComputerBoundTrialKeyExCompleted(object arg) {
            if ((this.createComputerBoundTrialKeyExCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createComputerBoundTrialKeyExCompletedHandler(this, new CreateComputerBoundTrialKeyExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// The widest call in the group, with eighteen parameters. Beyond the base key fields it
        /// adds the number of keys to create, floating seats, expiry date and duration, two flags
        /// and an integer license model. Here features is a string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/CreateActivationKeyWithExpiryDateEx4", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string CreateActivationKeyWithExpiryDateEx4(string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel) {
            // Eighteen arguments in declaration order. numKeysToCreate comes before quantity and
            // numFloatingSeats, and licenseModel is last; shifting any of them would send values
            // under the wrong element names.
            object[] results = this.Invoke("CreateActivationKeyWithExpiryDateEx4", new object[] {
                        eEmail,
                        productID,
                        majorVersion,
                        minorVersion,
                        features,
                        numKeysToCreate,
                        quantity,
                        numFloatingSeats,
                        useMultipleActivationsKey,
                        qlmVersion,
                        vendor,
                        userData1,
                        affiliateID,
                        expiryDate,
                        expiryDuration,
                        maintenance,
                        generic,
                        licenseModel});
            // Returns the single response element.
            return ((string)(results[0]));
        }

        /// <summary>
        /// Background form carrying the eighteen values plus the callback and state.
        /// </summary>
        public System.IAsyncResult BeginCreateActivationKeyWithExpiryDateEx4(string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateActivationKeyWithExpiryDateEx4", new object[] {
                        eEmail,
                        productID,
                        majorVersion,
                        minorVersion,
                        features,
                        numKeysToCreate,
                        quantity,
                        numFloatingSeats,
                        useMultipleActivationsKey,
                        qlmVersion,
                        vendor,
                        userData1,
                        affiliateID,
                        expiryDate,
                        expiryDuration,
                        maintenance,
                        generic,
                        licenseModel}, callback, asyncState);
        }

        /// <summary>
        /// Finishes the call and returns the response string.
        /// </summary>
        public string EndCreateActivationKeyWithExpiryDateEx4(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        /// <summary>
        /// Forwards the eighteen values with a null user state.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx4Async(string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel) {
            this.CreateActivationKeyWithExpiryDateEx4Async(eEmail, productID, majorVersion, minorVersion, features, numKeysToCreate, quantity, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, generic, licenseModel, null);
        }

        /// <summary>
        /// Full event-based form; the result is delivered through
        /// onCreateActivationKeyWithExpiryDateEx4Completed.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx4Async(string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel, object userState) {
            // Delegate created on first use and reused afterwards.
            if ((this.createActivationKeyWithExpiryDateEx4OperationCompleted == null)) {
                this.createActivationKeyWithExpiryDateEx4OperationCompleted = new System.Threading.SendOrPostCallback(this.onCreateActivationKeyWithExpiryDateEx4Completed);
            }
            // Eighteen-element array identical in order to the blocking and Begin forms.
            this.InvokeAsync("CreateActivationKeyWithExpiryDateEx4", new object[] {
                        eEmail,
                        productID,
                        majorVersion,
                        minorVersion,
                        features,
                        numKeysToCreate,
                        quantity,
                        numFloatingSeats,
                        useMultipleActivationsKey,
                        qlmVersion,
                        vendor,
                        userData1,
                        affiliateID,
                        expiryDate,
                        expiryDuration,
                        maintenance,
                        generic,
                        licenseModel}, this.createActivationKeyWithExpiryDateEx4OperationCompleted, userState);
        }

        /// <summary>
        /// Raises createActivationKeyWithExpiryDateEx4CompletedHandler, if set, with typed args
        /// built from the reply.
        /// </summary>
        private void onCreateActivationKeyWithExpiryDateEx4Completed(object arg) {
            if ((this.createActivationKeyWithExpiryDateEx4CompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createActivationKeyWithExpiryDateEx4CompletedHandler(this, new CreateActivationKeyWithExpiryDateEx4CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Sends an email string and a QlmArguments object, which the XML serializer writes as a
        /// nested element built from its serializable members. The response string is returned.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/CreateActivationKeyFromArgs", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string CreateActivationKeyFromArgs(string eEmail, QlmArguments qlmArguments) {
            // Two-element argument array: eEmail first, then qlmArguments.
            object[] results = this.Invoke("CreateActivationKeyFromArgs", new object[] {
                        eEmail,
                        qlmArguments});
            // Index 0 holds the single response element.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Background form of the arguments-object call; finish it with
        /// EndCreateActivationKeyFromArgs.
        /// </summary>
        public System.IAsyncResult BeginCreateActivationKeyFromArgs(string eEmail, QlmArguments qlmArguments, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateActivationKeyFromArgs", new object[] {
                        eEmail,
                        qlmArguments}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the response string, or rethrows the fault raised by the call.
        /// </summary>
        public string EndCreateActivationKeyFromArgs(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the arguments-object call with a null user state by delegating to the
        /// three-parameter overload.
        /// </summary>
        public void CreateActivationKeyFromArgsAsync(string eEmail, QlmArguments qlmArguments) {
            this.CreateActivationKeyFromArgsAsync(eEmail, qlmArguments, null);
        }
    }
}
