#pragma warning disable 1591

namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Starts SubscribeToMailList without blocking. The email and the flag go into the request
        /// in this array order, which must match the parameter order the base class reads from the
        /// operation's method. The callback runs when the call finishes, and asyncState returns as
        /// the AsyncState of the IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginSubscribeToMailList(string eCustomerEmail, bool includeInMailList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubscribeToMailList", new object[] {
                        eCustomerEmail,
                        includeInMailList}, callback, asyncState);
        }
        
        /// <summary>
        /// Must be given the IAsyncResult from BeginSubscribeToMailList. EndInvoke waits for the
        /// reply and rethrows any SOAP fault or transport error the call produced.
        /// </summary>
        public string EndSubscribeToMailList(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Index 0 of the result array holds the return value. The cast yields null when the
            // reply carries no value.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Shorthand for the overload below with a null userState, so the completion arguments
        /// carry a null UserState and cannot tell overlapping calls apart.
        /// </summary>
        public void SubscribeToMailListAsync(string eCustomerEmail, bool includeInMailList) {
            this.SubscribeToMailListAsync(eCustomerEmail, includeInMailList, null);
        }
        
        public void SubscribeToMailListAsync(string eCustomerEmail, bool includeInMailList, object userState) {
            // The delegate is created once per instance and reused by every later call. The field
            // operationCallback210 is shared only by this operation's async path.
            if ((this.operationCallback210 == null)) {
                this.operationCallback210 = new System.Threading.SendOrPostCallback(this.OnSubscribeToMailListCompleted);
            }
            // InvokeAsync captures the caller's synchronization context and later posts
            // operationCallback210 there with the outcome, so the handler runs on that context,
            // for example the UI thread, rather than on a network thread.
            this.InvokeAsync("SubscribeToMailList", new object[] {
                        eCustomerEmail,
                        includeInMailList}, this.operationCallback210, userState);
        }
        
        /// <summary>
        /// Runs on the context captured by InvokeAsync. If no handler is attached, the outcome is
        /// dropped, including any error it holds.
        /// </summary>
        private void OnSubscribeToMailListCompleted(object arg) {
            if ((this.subscribeToMailListCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // All four parts of the base-class arguments are passed on unchanged, so the
                // handler sees the same results array, error, cancel flag and user state the call
                // produced.
                this.subscribeToMailListCompletedHandler(this, new SubscribeToMailListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// SoapHeader makes the current value of QlmSoapHeaderValue travel as a SOAP header with
        /// this request. SoapDocumentMethod sets the SOAP action and the request and response
        /// namespaces, uses literal encoding, and wraps the parameters in an element named after
        /// the operation.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/AnalyticsAddInstallHttp", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AnalyticsAddInstallHttp() {
            // The operation takes no parameters and returns nothing, so the returned array is not
            // read. Failures still arrive as exceptions thrown by Invoke.
            object[] results = this.Invoke("AnalyticsAddInstallHttp", new object[0]);
        }
        
        /// <summary>
        /// Non-blocking start of the same parameterless operation, resolved through the same
        /// operation name and so through the same attributes.
        /// </summary>
        public System.IAsyncResult BeginAnalyticsAddInstallHttp(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AnalyticsAddInstallHttp", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Even though there is no result, this call is what waits for completion and rethrows any
        /// error. Without it, a failed request would go unnoticed.
        /// </summary>
        public void EndAnalyticsAddInstallHttp(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void AnalyticsAddInstallHttpAsync() {
            // A null userState is passed, so handlers receive a null UserState.
            this.AnalyticsAddInstallHttpAsync(null);
        }
        
        public void AnalyticsAddInstallHttpAsync(object userState) {
            // Lazily creates the shared completion delegate, so repeated calls reuse one instance
            // held in analyticsAddInstallHttpCallback.
            if ((this.analyticsAddInstallHttpCallback == null)) {
                this.analyticsAddInstallHttpCallback = new System.Threading.SendOrPostCallback(this.OnAnalyticsAddInstallHttpCompleted);
            }
            // Posts OnAnalyticsAddInstallHttpCompleted back on the caller's captured
            // synchronization context once the reply or an error arrives.
            this.InvokeAsync("AnalyticsAddInstallHttp", new object[0], this.analyticsAddInstallHttpCallback, userState);
        }
        
        private void OnAnalyticsAddInstallHttpCompleted(object arg) {
            // With no handler attached, completion is silent and any error is lost.
            if ((this.analyticsAddInstallHttpCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Plain AsyncCompletedEventArgs are used because a void operation has no results.
                // Only the error, the cancel flag and the user state reach the handler.
                this.analyticsAddInstallHttpCompletedHandler(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same header and binding rules as AnalyticsAddInstallHttp, with a different SOAP action.
        /// No parameters go out and no value comes back.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/AnalyticsUpdateInstallHttp", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AnalyticsUpdateInstallHttp() {
            // The result array is not read because the operation is void. Errors surface as
            // exceptions from Invoke.
            object[] results = this.Invoke("AnalyticsUpdateInstallHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginAnalyticsUpdateInstallHttp(System.AsyncCallback callback, object asyncState) {
            // Starts the parameterless update without blocking. The outcome is only observed
            // through EndAnalyticsUpdateInstallHttp.
            return this.BeginInvoke("AnalyticsUpdateInstallHttp", new object[0], callback, asyncState);
        }
        
        public void EndAnalyticsUpdateInstallHttp(System.IAsyncResult asyncResult) {
            // Waits for completion and rethrows any failure; there is nothing to return.
            this.EndInvoke(asyncResult);
        }
        
        public void AnalyticsUpdateInstallHttpAsync() {
            // Delegates with a null userState.
            this.AnalyticsUpdateInstallHttpAsync(null);
        }
        
        public void AnalyticsUpdateInstallHttpAsync(object userState) {
            // Creates analyticsUpdateInstallHttpCallback once and reuses it for every later async
            // call on this instance.
            if ((this.analyticsUpdateInstallHttpCallback == null)) {
                this.analyticsUpdateInstallHttpCallback = new System.Threading.SendOrPostCallback(this.OnAnalyticsUpdateInstallHttpCompleted);
            }
            // The empty argument array matches the operation's empty parameter list.
            this.InvokeAsync("AnalyticsUpdateInstallHttp", new object[0], this.analyticsUpdateInstallHttpCallback, userState);
        }
        
        private void OnAnalyticsUpdateInstallHttpCompleted(object arg) {
            // Skips everything when no handler is attached.
            if ((this.analyticsUpdateInstallHttpCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Only the error, the cancel flag and the user state are forwarded, since there is
                // no result for this operation.
                this.analyticsUpdateInstallHttpCompletedHandler(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The SOAP action string is split over two literals, and the empty second literal joins to
        /// the same text. The header and binding rules match the other parameterless calls.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/AnalyticsUpdateLastAccessedDateHttp" +
            "", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AnalyticsUpdateLastAccessedDateHttp() {
            // A void, parameterless call; Invoke blocks until the reply arrives or throws on
            // failure.
            object[] results = this.Invoke("AnalyticsUpdateLastAccessedDateHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginAnalyticsUpdateLastAccessedDateHttp(System.AsyncCallback callback, object asyncState) {
            // Non-blocking start. The caller's callback and state are handed to the base class
            // unchanged.
            return this.BeginInvoke("AnalyticsUpdateLastAccessedDateHttp", new object[0], callback, asyncState);
        }
        
        public void EndAnalyticsUpdateLastAccessedDateHttp(System.IAsyncResult asyncResult) {
            // Completes the call and rethrows any error. It must follow the matching Begin call.
            this.EndInvoke(asyncResult);
        }
        
        public void AnalyticsUpdateLastAccessedDateHttpAsync() {
            // Forwards with a null userState.
            this.AnalyticsUpdateLastAccessedDateHttpAsync(null);
        }
        
        public void AnalyticsUpdateLastAccessedDateHttpAsync(object userState) {
            // The delegate held in analyticsUpdateLastAccessedDateHttpCallback is built on first
            // use and kept for the life of the instance.
            if ((this.analyticsUpdateLastAccessedDateHttpCallback == null)) {
                this.analyticsUpdateLastAccessedDateHttpCallback = new System.Threading.SendOrPostCallback(this.OnAnalyticsUpdateLastAccessedDateHttpCompleted);
            }
            // Starts the request and arranges for OnAnalyticsUpdateLastAccessedDateHttpCompleted
            // to be posted on the captured context.
            this.InvokeAsync("AnalyticsUpdateLastAccessedDateHttp", new object[0], this.analyticsUpdateLastAccessedDateHttpCallback, userState);
        }
        
        private void OnAnalyticsUpdateLastAccessedDateHttpCompleted(object arg) {
            // When no handler is attached, the completion, including any error, is discarded.
            if ((this.analyticsUpdateLastAccessedDateHttpCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Uses the base AsyncCompletedEventArgs because the operation returns nothing.
                this.analyticsUpdateLastAccessedDateHttpCompletedHandler(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Parameterless, void removal call with the same SOAP header and literal, wrapped binding
        /// as the other operations.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/AnalyticsRemoveInstallHttp", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AnalyticsRemoveInstallHttp() {
            // Blocks until the service answers. The unused result array is empty of meaning here
            // because the operation returns nothing.
            object[] results = this.Invoke("AnalyticsRemoveInstallHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginAnalyticsRemoveInstallHttp(System.AsyncCallback callback, object asyncState) {
            // Asynchronous start of the same operation; it pairs with
            // EndAnalyticsRemoveInstallHttp.
            return this.BeginInvoke("AnalyticsRemoveInstallHttp", new object[0], callback, asyncState);
        }
        
        public void EndAnalyticsRemoveInstallHttp(System.IAsyncResult asyncResult) {
            // Rethrows any SOAP fault or transport error from the call started by
            // BeginAnalyticsRemoveInstallHttp.
            this.EndInvoke(asyncResult);
        }
        
        public void AnalyticsRemoveInstallHttpAsync() {
            // Null userState shorthand.
            this.AnalyticsRemoveInstallHttpAsync(null);
        }
        
        public void AnalyticsRemoveInstallHttpAsync(object userState) {
            // Creates analyticsRemoveInstallHttpCallback on first use and reuses it afterwards.
            if ((this.analyticsRemoveInstallHttpCallback == null)) {
                this.analyticsRemoveInstallHttpCallback = new System.Threading.SendOrPostCallback(this.OnAnalyticsRemoveInstallHttpCompleted);
            }
            // The result is delivered to OnAnalyticsRemoveInstallHttpCompleted on the context
            // captured here.
            this.InvokeAsync("AnalyticsRemoveInstallHttp", new object[0], this.analyticsRemoveInstallHttpCallback, userState);
        }
        
        private void OnAnalyticsRemoveInstallHttpCompleted(object arg) {
            // No handler means no notification, and errors go unseen.
            if ((this.analyticsRemoveInstallHttpCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards only the error, the cancel flag and the user state, because there is no
                // return value.
                this.analyticsRemoveInstallHttpCompletedHandler(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Returns the service's reply as a string read from an element named response. Ten
        /// arguments are sent inside an element named after the operation.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/AddInstall", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AddInstall(string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            // The base class pairs array positions with this method's parameter names to build the
            // request elements. Swapping two string entries would still compile, but would send
            // each value under the other's element name. The bool and int values are boxed into
            // the array.
            object[] results = this.Invoke("AddInstall", new object[] {
                        eSoftwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion});
            // Index 0 holds the deserialized response element. The cast gives null if the service
            // omits it.
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginAddInstall(string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, System.AsyncCallback callback, object asyncState) {
            // Same ten values in the same order as the blocking call. Any change to the parameter
            // list must be made in all three call styles.
            return this.BeginInvoke("AddInstall", new object[] {
                        eSoftwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion}, callback, asyncState);
        }
        
        public string EndAddInstall(System.IAsyncResult asyncResult) {
            // Waits for the call started by BeginAddInstall and rethrows any failure before the
            // result is read.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void AddInstallAsync(string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            // Passes a null userState, so the completion arguments carry no caller state.
            this.AddInstallAsync(eSoftwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null);
        }
        
        public void AddInstallAsync(string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, object userState) {
            // Creates addInstallCallback once per instance. Later calls reuse it, and all of them
            // complete through OnAddInstallCompleted.
            if ((this.addInstallCallback == null)) {
                this.addInstallCallback = new System.Threading.SendOrPostCallback(this.OnAddInstallCompleted);
            }
            // The argument order here must match the blocking AddInstall, because the base class
            // builds the request from this array against that method's parameter list.
            this.InvokeAsync("AddInstall", new object[] {
                        eSoftwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion}, this.addInstallCallback, userState);
        }
        
        private void OnAddInstallCompleted(object arg) {
            // Nothing is raised when no handler is attached, so an error from the call is then
            // silently dropped.
            if ((this.addInstallCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // AddInstallCompletedEventArgs receives the whole results array together with the
                // error, the cancel flag and the user state.
                this.addInstallCompletedHandler(this, new AddInstallCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes the same ten arguments as AddInstall but uses its own SOAP action. The reply is
        /// read from an element named response.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/AnalyticsAddInstall", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AnalyticsAddInstall(string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            // Array order must follow the declared parameters, because positions are matched to
            // parameter names when the request is written.
            object[] results = this.Invoke("AnalyticsAddInstall", new object[] {
                        eSoftwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion});
            // Returns the response text, or null when the reply has no value for it.
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginAnalyticsAddInstall(string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, System.AsyncCallback callback, object asyncState) {
            // Asynchronous start with the same ten arguments. The callback and state pass straight
            // to BeginInvoke.
            return this.BeginInvoke("AnalyticsAddInstall", new object[] {
                        eSoftwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion}, callback, asyncState);
        }
        
        public string EndAnalyticsAddInstall(System.IAsyncResult asyncResult) {
            // Rethrows any error from the call before the string at index 0 is returned.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void AnalyticsAddInstallAsync(string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            // Null userState shorthand.
            this.AnalyticsAddInstallAsync(eSoftwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null);
        }
        
        public void AnalyticsAddInstallAsync(string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, object userState) {
            // The callback held in analyticsAddInstallCallback is created only when first needed.
            if ((this.analyticsAddInstallCallback == null)) {
                this.analyticsAddInstallCallback = new System.Threading.SendOrPostCallback(this.OnAnalyticsAddInstallCompleted);
            }
            // Arguments follow the blocking method's parameter order. Completion is posted back on
            // the caller's captured context.
            this.InvokeAsync("AnalyticsAddInstall", new object[] {
                        eSoftwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion}, this.analyticsAddInstallCallback, userState);
        }
        
        private void OnAnalyticsAddInstallCompleted(object arg) {
            // Without a handler, the reply and any error are discarded.
            if ((this.analyticsAddInstallCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the full results array and the call's status in
                // AnalyticsAddInstallCompletedEventArgs for the handler.
                this.analyticsAddInstallCompletedHandler(this, new AnalyticsAddInstallCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Extends the AnalyticsAddInstall argument list with three custom data strings placed
        /// after minorVersion, making thirteen values. The reply is read from an element named
        /// response.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/AnalyticsAddInstallEx", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AnalyticsAddInstallEx(string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3) {
            // Thirteen values in declared order; the three custom data strings come last, after
            // the two version numbers.
            object[] results = this.Invoke("AnalyticsAddInstallEx", new object[] {
                        eSoftwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion,
                        customData1,
                        customData2,
                        customData3});
            // The string at index 0 is the service reply; a missing value yields null.
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginAnalyticsAddInstallEx(string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3, System.AsyncCallback callback, object asyncState) {
            // Same thirteen-value array as the blocking call, then the callback and state.
            return this.BeginInvoke("AnalyticsAddInstallEx", new object[] {
                        eSoftwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion,
                        customData1,
                        customData2,
                        customData3}, callback, asyncState);
        }
        
        public string EndAnalyticsAddInstallEx(System.IAsyncResult asyncResult) {
            // Waits for and completes the call from BeginAnalyticsAddInstallEx, rethrowing any
            // failure.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void AnalyticsAddInstallExAsync(string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3) {
            // Forwards all thirteen values with a null userState.
            this.AnalyticsAddInstallExAsync(eSoftwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3, null);
        }
        
        public void AnalyticsAddInstallExAsync(string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3, object userState) {
            // Creates analyticsAddInstallExCallback on first use and reuses it afterwards.
            if ((this.analyticsAddInstallExCallback == null)) {
                this.analyticsAddInstallExCallback = new System.Threading.SendOrPostCallback(this.OnAnalyticsAddInstallExCompleted);
            }
            // The array order must match the blocking method's thirteen parameters.
            this.InvokeAsync("AnalyticsAddInstallEx", new object[] {
                        eSoftwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion,
                        customData1,
                        customData2,
                        customData3}, this.analyticsAddInstallExCallback, userState);
        }
        
        private void OnAnalyticsAddInstallExCompleted(object arg) {
            // The handler field here is analyticsAddInstallExCompleted. With none attached, the
            // completion is dropped.
            if ((this.analyticsAddInstallExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the results array, error, cancel flag and user state into
                // AnalyticsAddInstallExCompletedEventArgs.
                this.analyticsAddInstallExCompleted(this, new AnalyticsAddInstallExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Unlike the add calls, this operation takes eInstallID first, followed by softwareVersion
        /// and the same nine values as AnalyticsAddInstall, making eleven arguments.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/AnalyticsUpdateInstall", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AnalyticsUpdateInstall(string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            // eInstallID leads the array. Positions are paired with this method's parameter names,
            // so the order must stay in step with the signature.
            object[] results = this.Invoke("AnalyticsUpdateInstall", new object[] {
                        eInstallID,
                        softwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion});
            // Returns the response element's text, or null if it is absent.
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginAnalyticsUpdateInstall(string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, System.AsyncCallback callback, object asyncState) {
            // Non-blocking start with the same eleven values in the same order.
            return this.BeginInvoke("AnalyticsUpdateInstall", new object[] {
                        eInstallID,
                        softwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion}, callback, asyncState);
        }
        
        public string EndAnalyticsUpdateInstall(System.IAsyncResult asyncResult) {
            // Rethrows any error from the call before reading index 0.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void AnalyticsUpdateInstallAsync(string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            // Null userState shorthand over the full argument list.
            this.AnalyticsUpdateInstallAsync(eInstallID, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null);
        }
        
        public void AnalyticsUpdateInstallAsync(string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, object userState) {
            // Creates the delegate in analyticsUpdateInstallCallback once per instance.
            if ((this.analyticsUpdateInstallCallback == null)) {
                this.analyticsUpdateInstallCallback = new System.Threading.SendOrPostCallback(this.OnAnalyticsUpdateInstallCompleted);
            }
            // Eleven values in the blocking method's order. The outcome is posted to
            // OnAnalyticsUpdateInstallCompleted.
            this.InvokeAsync("AnalyticsUpdateInstall", new object[] {
                        eInstallID,
                        softwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion}, this.analyticsUpdateInstallCallback, userState);
        }
        
        private void OnAnalyticsUpdateInstallCompleted(object arg) {
            // No handler attached means the outcome is ignored.
            if ((this.analyticsUpdateInstallCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Hands the results and the call's status to
                // AnalyticsUpdateInstallCompletedEventArgs.
                this.analyticsUpdateInstallCompleted(this, new AnalyticsUpdateInstallCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// AnalyticsUpdateInstall plus three trailing custom data strings, fourteen arguments in
        /// all, with eInstallID first.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/AnalyticsUpdateInstallEx", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AnalyticsUpdateInstallEx(string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3) {
            // Fourteen values in declared order: eInstallID, the eleven-argument update fields
            // after it, then the three custom data strings.
            object[] results = this.Invoke("AnalyticsUpdateInstallEx", new object[] {
                        eInstallID,
                        softwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion,
                        customData1,
                        customData2,
                        customData3});
            // The string at index 0 is the reply; null when the service sends none.
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginAnalyticsUpdateInstallEx(string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3, System.AsyncCallback callback, object asyncState) {
            // Same fourteen values, then the callback and state for the asynchronous start.
            return this.BeginInvoke("AnalyticsUpdateInstallEx", new object[] {
                        eInstallID,
                        softwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion,
                        customData1,
                        customData2,
                        customData3}, callback, asyncState);
        }
        
        public string EndAnalyticsUpdateInstallEx(System.IAsyncResult asyncResult) {
            // Completes the call from BeginAnalyticsUpdateInstallEx and rethrows any failure.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void AnalyticsUpdateInstallExAsync(string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3) {
            // Forwards with a null userState.
            this.AnalyticsUpdateInstallExAsync(eInstallID, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3, null);
        }
        
        public void AnalyticsUpdateInstallExAsync(string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3, object userState) {
            // Creates analyticsUpdateInstallExCallback on first use and shares it across calls.
            if ((this.analyticsUpdateInstallExCallback == null)) {
                this.analyticsUpdateInstallExCallback = new System.Threading.SendOrPostCallback(this.OnAnalyticsUpdateInstallExCompleted);
            }
            // The argument order must match the blocking method's fourteen parameters.
            this.InvokeAsync("AnalyticsUpdateInstallEx", new object[] {
                        eInstallID,
                        softwareVersion,
                        osVersion,
                        computerName,
                        computerID,
                        activationKey,
                        computerKey,
                        trial,
                        productName,
                        majorVersion,
                        minorVersion,
                        customData1,
                        customData2,
                        customData3}, this.analyticsUpdateInstallExCallback, userState);
        }
        
        private void OnAnalyticsUpdateInstallExCompleted(object arg) {
            // The handler field is analyticsUpdateInstallExCompleted. Nothing happens if it is
            // null.
            if ((this.analyticsUpdateInstallExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Builds AnalyticsUpdateInstallExCompletedEventArgs from the posted results and
                // status.
                this.analyticsUpdateInstallExCompleted(this, new AnalyticsUpdateInstallExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Removes an install identified only by eInstallID and returns the reply from an element
        /// named response.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/RemoveInstall", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string RemoveInstall(string eInstallID) {
            // A single-element array; its one value fills the only request parameter.
            object[] results = this.Invoke("RemoveInstall", new object[] {
                        eInstallID});
            // Returns the reply string, or null when the service gives no value.
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginRemoveInstall(string eInstallID, System.AsyncCallback callback, object asyncState) {
            // Asynchronous start with the same single argument.
            return this.BeginInvoke("RemoveInstall", new object[] {
                        eInstallID}, callback, asyncState);
        }
        
        public string EndRemoveInstall(System.IAsyncResult asyncResult) {
            // Waits for completion and rethrows any error before reading index 0.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void RemoveInstallAsync(string eInstallID) {
            // Null userState shorthand.
            this.RemoveInstallAsync(eInstallID, null);
        }
        
        public void RemoveInstallAsync(string eInstallID, object userState) {
            // The delegate for this operation lives in operationCallback220 and is created only on
            // the first async call.
            if ((this.operationCallback220 == null)) {
                this.operationCallback220 = new System.Threading.SendOrPostCallback(this.OnRemoveInstallCompleted);
            }
            // The outcome is posted to OnRemoveInstallCompleted on the caller's captured context.
            this.InvokeAsync("RemoveInstall", new object[] {
                        eInstallID}, this.operationCallback220, userState);
        }
        
        private void OnRemoveInstallCompleted(object arg) {
            // The handler field is removeInstallCompleted. With none attached, the completion is
            // dropped.
            if ((this.removeInstallCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the results and the call's status into RemoveInstallCompletedEventArgs.
                this.removeInstallCompleted(this, new RemoveInstallCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Single-argument operation keyed by eInstallID. Unlike the parameterless Http variant, it
        /// returns a response string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/AnalyticsUpdateLastAccessedDate", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AnalyticsUpdateLastAccessedDate(string eInstallID) {
            // One value in, matched to the eInstallID parameter.
            object[] results = this.Invoke("AnalyticsUpdateLastAccessedDate", new object[] {
                        eInstallID});
            // Index 0 is the reply; the cast yields null if it is absent.
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginAnalyticsUpdateLastAccessedDate(string eInstallID, System.AsyncCallback callback, object asyncState) {
            // Starts the single-argument call without blocking.
            return this.BeginInvoke("AnalyticsUpdateLastAccessedDate", new object[] {
                        eInstallID}, callback, asyncState);
        }
        
        public string EndAnalyticsUpdateLastAccessedDate(System.IAsyncResult asyncResult) {
            // Completes the call and rethrows any failure before returning the reply.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void AnalyticsUpdateLastAccessedDateAsync(string eInstallID) {
            // Null userState shorthand.
            this.AnalyticsUpdateLastAccessedDateAsync(eInstallID, null);
        }
        
        public void AnalyticsUpdateLastAccessedDateAsync(string eInstallID, object userState) {
            // Creates analyticsUpdateLastAccessedDateCallback once and reuses it.
            if ((this.analyticsUpdateLastAccessedDateCallback == null)) {
                this.analyticsUpdateLastAccessedDateCallback = new System.Threading.SendOrPostCallback(this.OnAnalyticsUpdateLastAccessedDateCompleted);
            }
            // Completion is posted to OnAnalyticsUpdateLastAccessedDateCompleted on the captured
            // context.
            this.InvokeAsync("AnalyticsUpdateLastAccessedDate", new object[] {
                        eInstallID}, this.analyticsUpdateLastAccessedDateCallback, userState);
        }
        
        private void OnAnalyticsUpdateLastAccessedDateCompleted(object arg) {
            // Skips notification when no handler is attached.
            if ((this.analyticsUpdateLastAccessedDateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the results and status in
                // AnalyticsUpdateLastAccessedDateCompletedEventArgs.
                this.analyticsUpdateLastAccessedDateCompleted(this, new AnalyticsUpdateLastAccessedDateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Removal keyed by eInstallID that returns a response string, unlike the void,
        /// parameterless Http variant.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/AnalyticsRemoveInstall", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AnalyticsRemoveInstall(string eInstallID) {
            // The single array value fills the eInstallID parameter.
            object[] results = this.Invoke("AnalyticsRemoveInstall", new object[] {
                        eInstallID});
            // Returns the reply string, or null if none was sent.
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginAnalyticsRemoveInstall(string eInstallID, System.AsyncCallback callback, object asyncState) {
            // Asynchronous start with the one argument.
            return this.BeginInvoke("AnalyticsRemoveInstall", new object[] {
                        eInstallID}, callback, asyncState);
        }
        
        public string EndAnalyticsRemoveInstall(System.IAsyncResult asyncResult) {
            // Rethrows any error from the call before reading index 0.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void AnalyticsRemoveInstallAsync(string eInstallID) {
            // Forwards with a null userState.
            this.AnalyticsRemoveInstallAsync(eInstallID, null);
        }
        
        public void AnalyticsRemoveInstallAsync(string eInstallID, object userState) {
            // Creates analyticsRemoveInstallCallback on first use only.
            if ((this.analyticsRemoveInstallCallback == null)) {
                this.analyticsRemoveInstallCallback = new System.Threading.SendOrPostCallback(this.OnAnalyticsRemoveInstallCompleted);
            }
            // The outcome is posted to OnAnalyticsRemoveInstallCompleted on the captured context.
            this.InvokeAsync("AnalyticsRemoveInstall", new object[] {
                        eInstallID}, this.analyticsRemoveInstallCallback, userState);
        }
        
        private void OnAnalyticsRemoveInstallCompleted(object arg) {
            // With no handler, the outcome and any error are discarded.
            if ((this.analyticsRemoveInstallCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the results array and status into
                // AnalyticsRemoveInstallCompletedEventArgs.
                this.analyticsRemoveInstallCompleted(this, new AnalyticsRemoveInstallCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends one filter string and gets two values back: the return value is read from an
        /// element named dataSet, and the out parameter from an element named response.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/qlmweb/AnalyticsGetAllInstalls", RequestNamespace="http://www.vendor.example/qlmweb", ResponseNamespace="http://www.vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("dataSet")]
        public string AnalyticsGetAllInstalls(string eFilter, out string response) {
            // Only eFilter is sent, because out parameters are not part of the request.
            object[] results = this.Invoke("AnalyticsGetAllInstalls", new object[] {
                        eFilter});
            // The base class places the return value first and out parameters after it, so index 1
            // is response. Both casts give null for a missing value.
            response = ((string)(results[1]));
            // Index 0 is the dataSet element, returned as a string.
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginAnalyticsGetAllInstalls(string eFilter, System.AsyncCallback callback, object asyncState) {
            // Asynchronous start that sends only the filter. EndInvoke on the returned
            // IAsyncResult yields the same two-part array as the blocking call, with dataSet at
            // index 0 and response at index 1.
            return this.BeginInvoke("AnalyticsGetAllInstalls", new object[] {
                        eFilter}, callback, asyncState);
        }
    }
}

#pragma warning restore 1591
