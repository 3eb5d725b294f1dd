/*
 * Wraps the GetServerInfo SOAP operation and its Ex, Ex2 and Ex3 variants for a client proxy, and
 * adds the completion dispatcher for UpgradeDatabaseEx. Each operation is offered three ways: a
 * blocking call that sends its ref arguments and overwrites them with the reply, a Begin/End pair
 * around an IAsyncResult, and an event-style Async method. The Async method's completion passes
 * through a private On...Completed method to a handler field. Replies arrive as an object array,
 * so an operation's blocking and End methods must read the same index layout. The cached callback
 * and handler fields are per-instance state shared by repeated calls.
 */
namespace QlmLicenseLib.QlmAspService {
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Serves as the SendOrPostCallback for the UpgradeDatabaseEx async call. The base class
        /// passes an InvokeCompletedEventArgs as arg, and this method repackages it into the
        /// operation's own event args so subscribers get typed results.
        /// </summary>
        private void OnUpgradeDatabaseExCompleted(object arg) {
            // With no subscriber nothing is built or raised, so the outcome of the call, including
            // any error, is not delivered anywhere.
            if ((this.upgradeDatabaseExCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.upgradeDatabaseExCompletedHandler(this, new UpgradeDatabaseExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// The header attribute makes the proxy send the member named QlmSoapHeaderValue as a SOAP
        /// header on each call of this method. The literal, wrapped binding puts the arguments
        /// inside one element named after the operation.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensevendor.example/qlmweb/GetServerInfo", RequestNamespace="http://www.licensevendor.example/qlmweb", ResponseNamespace="http://www.licensevendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetServerInfo(ref string dbVersion, ref System.DateTime dateLastProductUpdate, ref System.DateTime dateLastAffiliatesUpdate) {
            // Invoke blocks until the reply arrives and throws if the transport or the server
            // reports an error, so the ref arguments keep their incoming values on failure. The
            // array order is the order of the request elements.
            object[] results = this.Invoke("GetServerInfo", new object[] {
                        dbVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate});
            // Results follow the response element order: slot 0 is the database version, and slots
            // 1 and 2 are the two dates. A null in slot 1 or 2 would throw here, since null cannot
            // be unboxed to DateTime.
            dbVersion = ((string)(results[0]));
            dateLastProductUpdate = ((System.DateTime)(results[1]));
            dateLastAffiliatesUpdate = ((System.DateTime)(results[2]));
        }

        /// <summary>
        /// Starts the same request without blocking. The inputs are passed by value because nothing
        /// can be written back until EndGetServerInfo receives the returned IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginGetServerInfo(string dbVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetServerInfo", new object[] {
                        dbVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate}, callback, asyncState);
        }

        /// <summary>
        /// Needs the IAsyncResult from BeginGetServerInfo. EndInvoke waits if the call is still
        /// running and rethrows its exception, then the values are unpacked with the same
        /// three-slot layout as the blocking call.
        /// </summary>
        public void EndGetServerInfo(System.IAsyncResult asyncResult, out string dbVersion, out System.DateTime dateLastProductUpdate, out System.DateTime dateLastAffiliatesUpdate) {
            object[] results = this.EndInvoke(asyncResult);
            dbVersion = ((string)(results[0]));
            dateLastProductUpdate = ((System.DateTime)(results[1]));
            dateLastAffiliatesUpdate = ((System.DateTime)(results[2]));
        }

        /// <summary>
        /// Forwards with a null user state, so the completed event cannot tell overlapping calls
        /// made through this overload apart.
        /// </summary>
        public void GetServerInfoAsync(string dbVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate) {
            this.GetServerInfoAsync(dbVersion, dateLastProductUpdate, dateLastAffiliatesUpdate, null);
        }

        public void GetServerInfoAsync(string dbVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, object userState) {
            // Creates the delegate on first use and caches it in the field, so later calls reuse
            // the one instance bound to OnGetServerInfoCompleted.
            if ((this.getServerInfoCallback == null)) {
                this.getServerInfoCallback = new System.Threading.SendOrPostCallback(this.OnGetServerInfoCompleted);
            }
            // In the event-based pattern, InvokeAsync posts the completion callback back to the
            // synchronization context that was current when this method was called.
            this.InvokeAsync("GetServerInfo", new object[] {
                        dbVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate}, this.getServerInfoCallback, userState);
        }

        /// <summary>
        /// Turns the untyped completion args into GetServerInfoCompletedEventArgs carrying Results,
        /// Error, Cancelled and the caller's state, then raises the handler. It does nothing when
        /// nobody is subscribed.
        /// </summary>
        private void OnGetServerInfoCompleted(object arg) {
            if ((this.getServerInfoCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getServerInfoCompletedHandler(this, new GetServerInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Uses the same header and binding as GetServerInfo but is a separate operation. Its reply
        /// inserts the product version after the database version, which moves both dates up one
        /// slot.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensevendor.example/qlmweb/GetServerInfoEx", RequestNamespace="http://www.licensevendor.example/qlmweb", ResponseNamespace="http://www.licensevendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal ,ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped )]
        public void GetServerInfoEx(ref string dbVersion, ref string productVersion, ref System.DateTime dateLastProductUpdate, ref System.DateTime dateLastAffiliatesUpdate) {
            object[] results = this.Invoke("GetServerInfoEx", new object[] {
                        dbVersion,
                        productVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate});
            // Four values come back: 0 is the database version, 1 the product version, and 2 and 3
            // the dates. The DateTime casts therefore use indices 2 and 3 here, not 1 and 2.
            dbVersion = ((string)(results[0]));
            productVersion = ((string)(results[1]));
            dateLastProductUpdate = ((System.DateTime)(results[2]));
            dateLastAffiliatesUpdate = ((System.DateTime)(results[3]));
        }

        /// <summary>
        /// Sends the current values by value. Results can only be read back through
        /// EndGetServerInfoEx.
        /// </summary>
        public System.IAsyncResult BeginGetServerInfoEx(string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetServerInfoEx", new object[] {
                        dbVersion,
                        productVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate}, callback, asyncState);
        }

        /// <summary>
        /// Unpacks with the same four-slot layout as GetServerInfoEx. If the two layouts differed,
        /// a string slot would be cast to DateTime and throw InvalidCastException.
        /// </summary>
        public void EndGetServerInfoEx(System.IAsyncResult asyncResult, out string dbVersion, out string productVersion, out System.DateTime dateLastProductUpdate, out System.DateTime dateLastAffiliatesUpdate) {
            object[] results = this.EndInvoke(asyncResult);
            dbVersion = ((string)(results[0]));
            productVersion = ((string)(results[1]));
            dateLastProductUpdate = ((System.DateTime)(results[2]));
            dateLastAffiliatesUpdate = ((System.DateTime)(results[3]));
        }

        /// <summary>
        /// Forwards with a null user state to the full overload.
        /// </summary>
        public void GetServerInfoExAsync(string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate) {
            this.GetServerInfoExAsync(dbVersion, productVersion, dateLastProductUpdate, dateLastAffiliatesUpdate, null);
        }

        public void GetServerInfoExAsync(string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, object userState) {
            // Each operation keeps its own cached callback field, so a completion is never routed
            // to another operation's handler.
            if ((this.getServerInfoExCallback == null)) {
                this.getServerInfoExCallback = new System.Threading.SendOrPostCallback(this.OnGetServerInfoExCompleted);
            }
            this.InvokeAsync("GetServerInfoEx", new object[] {
                        dbVersion,
                        productVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate}, this.getServerInfoExCallback, userState);
        }

        /// <summary>
        /// Raises the Ex completed handler with typed args, or returns silently when none is
        /// registered.
        /// </summary>
        private void OnGetServerInfoExCompleted(object arg) {
            if ((this.getServerInfoExCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getServerInfoExCompletedHandler(this, new GetServerInfoExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Adds eClientLicenseKey, a plain by-value input that is sent to the server but never
        /// written back.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensevendor.example/qlmweb/GetServerInfoEx2", RequestNamespace="http://www.licensevendor.example/qlmweb", ResponseNamespace="http://www.licensevendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal ,ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped )]
        public void GetServerInfoEx2(string eClientLicenseKey, ref string dbVersion, ref string productVersion, ref System.DateTime dateLastProductUpdate, ref System.DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion) {
            // Eight values go out with the key first. The reply carries only the seven ref values.
            object[] results = this.Invoke("GetServerInfoEx2", new object[] {
                        eClientLicenseKey,
                        dbVersion,
                        productVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate,
                        serverLicenseKey,
                        portalLicenseKey,
                        webServiceVersion});
            // The input-only key fills request slot 0 but has no reply slot, so each reply index
            // is one lower than its request index. For example, results[4] is serverLicenseKey
            // from request slot 5, and results[6] is webServiceVersion from request slot 7.
            dbVersion = ((string)(results[0]));
            productVersion = ((string)(results[1]));
            dateLastProductUpdate = ((System.DateTime)(results[2]));
            dateLastAffiliatesUpdate = ((System.DateTime)(results[3]));
            serverLicenseKey = ((string)(results[4]));
            portalLicenseKey = ((string)(results[5]));
            webServiceVersion = ((string)(results[6]));
        }

        /// <summary>
        /// Takes all eight request values, including the input-only key, ahead of the callback and
        /// state arguments.
        /// </summary>
        public System.IAsyncResult BeginGetServerInfoEx2(string eClientLicenseKey, string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetServerInfoEx2", new object[] {
                        eClientLicenseKey,
                        dbVersion,
                        productVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate,
                        serverLicenseKey,
                        portalLicenseKey,
                        webServiceVersion}, callback, asyncState);
        }

        /// <summary>
        /// Reads the same seven-slot reply as GetServerInfoEx2. The key has no out parameter
        /// because the reply has no slot for it.
        /// </summary>
        public void EndGetServerInfoEx2(System.IAsyncResult asyncResult, out string dbVersion, out string productVersion, out System.DateTime dateLastProductUpdate, out System.DateTime dateLastAffiliatesUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion) {
            object[] results = this.EndInvoke(asyncResult);
            dbVersion = ((string)(results[0]));
            productVersion = ((string)(results[1]));
            dateLastProductUpdate = ((System.DateTime)(results[2]));
            dateLastAffiliatesUpdate = ((System.DateTime)(results[3]));
            serverLicenseKey = ((string)(results[4]));
            portalLicenseKey = ((string)(results[5]));
            webServiceVersion = ((string)(results[6]));
        }

        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void GetServerInfoEx2Async(string eClientLicenseKey, string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion) {
            this.GetServerInfoEx2Async(eClientLicenseKey, dbVersion, productVersion, dateLastProductUpdate, dateLastAffiliatesUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion, null);
        }

        public void GetServerInfoEx2Async(string eClientLicenseKey, string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion, object userState) {
            // Builds and caches the Ex2 completion delegate on the first call only.
            if ((this.getServerInfoEx2Callback == null)) {
                this.getServerInfoEx2Callback = new System.Threading.SendOrPostCallback(this.OnGetServerInfoEx2Completed);
            }
            // Uses the same eight-value order as GetServerInfoEx2 and BeginGetServerInfoEx2.
            this.InvokeAsync("GetServerInfoEx2", new object[] {
                        eClientLicenseKey,
                        dbVersion,
                        productVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate,
                        serverLicenseKey,
                        portalLicenseKey,
                        webServiceVersion}, this.getServerInfoEx2Callback, userState);
        }

        /// <summary>
        /// Wraps the base completion args in GetServerInfoEx2CompletedEventArgs and raises the Ex2
        /// handler if one is set.
        /// </summary>
        private void OnGetServerInfoEx2Completed(object arg) {
            if ((this.getServerInfoEx2CompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getServerInfoEx2CompletedHandler(this, new GetServerInfoEx2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Extends Ex2 with portalLicenseKeys, a single string placed after webServiceVersion in
        /// both request and reply.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensevendor.example/qlmweb/GetServerInfoEx3", RequestNamespace="http://www.licensevendor.example/qlmweb", ResponseNamespace="http://www.licensevendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal ,ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped )]
        public void GetServerInfoEx3(string eClientLicenseKey, ref string dbVersion, ref string productVersion, ref System.DateTime dateLastProductUpdate, ref System.DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion, ref string portalLicenseKeys) {
            // Nine values are sent and eight come back, because the key again has no reply slot.
            object[] results = this.Invoke("GetServerInfoEx3", new object[] {
                        eClientLicenseKey,
                        dbVersion,
                        productVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate,
                        serverLicenseKey,
                        portalLicenseKey,
                        webServiceVersion,
                        portalLicenseKeys});
            // Keeps the same one-lower shift as Ex2, so reply slots 0 to 6 match Ex2's layout
            // exactly.
            dbVersion = ((string)(results[0]));
            productVersion = ((string)(results[1]));
            dateLastProductUpdate = ((System.DateTime)(results[2]));
            dateLastAffiliatesUpdate = ((System.DateTime)(results[3]));
            serverLicenseKey = ((string)(results[4]));
            portalLicenseKey = ((string)(results[5]));
            webServiceVersion = ((string)(results[6]));
            // The added value takes the last reply slot, 7, which was request slot 8. It is read
            // as one string rather than a collection.
            portalLicenseKeys = ((string)(results[7]));
        }

        /// <summary>
        /// Takes all nine request values in the blocking call's order. Results come back only
        /// through EndGetServerInfoEx3.
        /// </summary>
        public System.IAsyncResult BeginGetServerInfoEx3(string eClientLicenseKey, string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion, string portalLicenseKeys, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetServerInfoEx3", new object[] {
                        eClientLicenseKey,
                        dbVersion,
                        productVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate,
                        serverLicenseKey,
                        portalLicenseKey,
                        webServiceVersion,
                        portalLicenseKeys}, callback, asyncState);
        }

        /// <summary>
        /// Requires the IAsyncResult from BeginGetServerInfoEx3 and reads the same eight-slot
        /// layout as GetServerInfoEx3. Any exception from the call is rethrown by EndInvoke before
        /// any out value is assigned.
        /// </summary>
        public void EndGetServerInfoEx3(System.IAsyncResult asyncResult, out string dbVersion, out string productVersion, out System.DateTime dateLastProductUpdate, out System.DateTime dateLastAffiliatesUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys) {
            object[] results = this.EndInvoke(asyncResult);
            dbVersion = ((string)(results[0]));
            productVersion = ((string)(results[1]));
            dateLastProductUpdate = ((System.DateTime)(results[2]));
            dateLastAffiliatesUpdate = ((System.DateTime)(results[3]));
            serverLicenseKey = ((string)(results[4]));
            portalLicenseKey = ((string)(results[5]));
            webServiceVersion = ((string)(results[6]));
            portalLicenseKeys = ((string)(results[7]));
        }

        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void GetServerInfoEx3Async(string eClientLicenseKey, string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion, string portalLicenseKeys) {
            this.GetServerInfoEx3Async(eClientLicenseKey, dbVersion, productVersion, dateLastProductUpdate, dateLastAffiliatesUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion, portalLicenseKeys, null);
        }

        public void GetServerInfoEx3Async(string eClientLicenseKey, string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion, string portalLicenseKeys, object userState) {
            // Caches the Ex3 completion delegate, bound to OnGetServerInfoEx3Completed, after the
            // first call.
            if ((this.getServerInfoEx3Callback == null)) {
                this.getServerInfoEx3Callback = new System.Threading.SendOrPostCallback(this.OnGetServerInfoEx3Completed);
            }
            this.InvokeAsync("GetServerInfoEx3", new object[] {
                        eClientLicenseKey,
                        dbVersion,
                        productVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate,
                        serverLicenseKey,
                        portalLicenseKey,
                        webServiceVersion,
                        portalLicenseKeys}, this.getServerInfoEx3Callback, userState);
        }

        /// <summary>
        /// Raises the Ex3 handler with typed args built from the base completion args. It skips all
        /// work when nothing is subscribed.
        /// </summary>
        private void OnGetServerInfoEx3Completed(object arg) {
            if ((this.getServerInfoEx3CompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getServerInfoEx3CompletedHandler(this, new GetServerInfoEx3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
