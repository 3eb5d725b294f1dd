/*
 * Client-side calls to the licensing web service for user accounts, uploads of partner lists, and
 * deletion of licenses and activations, all routed through the SoapHttpClientProtocol base. Each
 * of the fourteen operations here comes in three styles. The blocking form packs its arguments
 * into an object array in parameter order, sends a document/literal wrapped SOAP request carrying
 * the QlmSoapHeaderValue header through Invoke, and casts the single reply element to string. The
 * Begin/End pair does the same through BeginInvoke and EndInvoke. The event-based Async form
 * lazily stores a SendOrPostCallback in a per-operation field; when the call finishes, that
 * callback routes to an On...Completed handler that raises the matching event. Every style finds
 * the SOAP metadata by the operation name string, so that literal must stay equal to the blocking
 * method's name.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Completion handler for the asynchronous user-accounts upload. The framework calls it
        /// with an InvokeCompletedEventArgs, and it repackages the results, error, cancellation
        /// flag and user state into the typed event args that subscribers receive.
        /// </summary>
        private void OnUploadUserAccountsCompleted(object arg) {
            // When nobody has subscribed, the outcome of the call, including any error it
            // produced, is simply discarded and nothing is thrown.
            if ((this.uploadUserAccountsCompleted != null)) {
                // The cast relies on the argument having come from InvokeAsync, which always
                // supplies an InvokeCompletedEventArgs; any other object would fail with
                // InvalidCastException.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The event is raised through the synchronization context captured when the call
                // started, so a UI subscriber runs on its own thread and may touch controls.
                this.uploadUserAccountsCompleted(this, new UploadUserAccountsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Completion handler for UnlockUserAccountAsync, reached through operationCallback060. It
        /// turns the generic completion data into UnlockUserAccountCompletedEventArgs for the
        /// event's subscribers.
        /// </summary>
        private void OnUnlockUserAccountCompleted(object arg) {
            // No subscriber means the result and any error are dropped silently.
            if ((this.unlockUserAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are passed through unchanged, so a
                // subscriber must check Error and Cancelled itself before using the reply.
                this.unlockUserAccountCompleted(this, new UnlockUserAccountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking unlock call. The SoapHeader attribute makes the proxy attach the value held in
        /// the QlmSoapHeaderValue member as a SOAP header on this request, so that member should be
        /// set before the call. The wrapped style places userAccount inside an element named after
        /// the operation, and the reply's result element becomes the return value.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/UnlockUserAccount", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UnlockUserAccount(string userAccount) {
            // Invoke matches the array to the method's parameters by position, so the order must
            // follow the signature. A SOAP fault from the server surfaces here as a SoapException.
            object[] results = this.Invoke("UnlockUserAccount", new object[] {
                        userAccount});
            // With no out or ref parameters, the results array holds only the return value, so
            // element zero is the string the server sent.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the same unlock request without blocking. The callback runs when it finishes, and
        /// asyncState is exposed on the returned IAsyncResult for the caller's own bookkeeping.
        /// </summary>
        public System.IAsyncResult BeginUnlockUserAccount(string userAccount, System.AsyncCallback callback, object asyncState) {
            // The name string must match the blocking method so that BeginInvoke finds the same
            // SOAP attributes and parameter layout.
            return this.BeginInvoke("UnlockUserAccount", new object[] {
                        userAccount}, callback, asyncState);
        }
        
        /// <summary>
        /// Takes the IAsyncResult returned by BeginUnlockUserAccount. It waits if the request is
        /// still running and rethrows any exception the request raised.
        /// </summary>
        public string EndUnlockUserAccount(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Overload that starts the event-based call with a null user state.
        /// </summary>
        public void UnlockUserAccountAsync(string userAccount) {
            this.UnlockUserAccountAsync(userAccount, null);
        }
        
        /// <summary>
        /// Event-based start that returns at once and reports through the unlock completion event.
        /// userState is handed back in the event args and is also the token that CancelAsync
        /// accepts to cancel this call.
        /// </summary>
        public void UnlockUserAccountAsync(string userAccount, object userState) {
            // The delegate is built on first use and kept in operationCallback060, so later calls
            // reuse it instead of allocating a new one each time.
            if ((this.operationCallback060 == null)) {
                this.operationCallback060 = new System.Threading.SendOrPostCallback(this.OnUnlockUserAccountCompleted);
            }
            // When the response, fault or cancellation arrives, InvokeAsync calls the stored
            // delegate with an InvokeCompletedEventArgs, which leads into
            // OnUnlockUserAccountCompleted.
            this.InvokeAsync("UnlockUserAccount", new object[] {
                        userAccount}, this.operationCallback060, userState);
        }

        /// <summary>
        /// Completion handler for CreateUserAccountAsync. It wraps the generic completion data in
        /// CreateUserAccountCompletedEventArgs for the create event.
        /// </summary>
        private void OnCreateUserAccountCompleted(object arg) {
            // If the create event has no handlers, the completion is ignored.
            if ((this.createUserAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createUserAccountCompleted(this, new CreateUserAccountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking create call that sends two values, eUserAccount and the ua object, in the
        /// QlmSoapHeaderValue-headed wrapped request, and returns the server's result string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/CreateUserAccount", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string CreateUserAccount(string eUserAccount, QlmUserAccount ua) {
            // XmlSerializer serializes ua into the request, so only what that serializer writes
            // reaches the server: public fields and read/write properties.
            object[] results = this.Invoke("CreateUserAccount", new object[] {
                        eUserAccount,
                        ua});
            // The single return element becomes the string result; a server fault throws before
            // this line is reached.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking create. The two payload values must stay in the same order as in the
        /// blocking method so that they map onto the same SOAP parameters.
        /// </summary>
        public System.IAsyncResult BeginCreateUserAccount(string eUserAccount, QlmUserAccount ua, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateUserAccount", new object[] {
                        eUserAccount,
                        ua}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a create started with BeginCreateUserAccount and rethrows any error from the
        /// request.
        /// </summary>
        public string EndCreateUserAccount(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the event-based create with a null user state.
        /// </summary>
        public void CreateUserAccountAsync(string eUserAccount, QlmUserAccount ua) {
            this.CreateUserAccountAsync(eUserAccount, ua, null);
        }
        
        /// <summary>
        /// Event-based create. The result arrives through the create completion event together with
        /// userState.
        /// </summary>
        public void CreateUserAccountAsync(string eUserAccount, QlmUserAccount ua, object userState) {
            // This operation keeps its delegate in createUserAccountOperationCallback; it is
            // created on the first call and reused afterwards.
            if ((this.createUserAccountOperationCallback == null)) {
                this.createUserAccountOperationCallback = new System.Threading.SendOrPostCallback(this.OnCreateUserAccountCompleted);
            }
            // The arguments are boxed into the array in signature order, and the stored callback
            // is invoked once the call completes, fails or is cancelled.
            this.InvokeAsync("CreateUserAccount", new object[] {
                        eUserAccount,
                        ua}, this.createUserAccountOperationCallback, userState);
        }

        /// <summary>
        /// Completion handler for UpdateUserAccountAsync, invoked through operationCallback062. It
        /// builds UpdateUserAccountCompletedEventArgs for the update event.
        /// </summary>
        private void OnUpdateUserAccountCompleted(object arg) {
            // No handlers registered means the update outcome is discarded.
            if ((this.updateUserAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateUserAccountCompleted(this, new UpdateUserAccountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking update call. It has the same shape as the create call, eUserAccount followed by
        /// a serialized QlmUserAccount, but targets the UpdateUserAccount operation and returns its
        /// result string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/UpdateUserAccount", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UpdateUserAccount(string eUserAccount, QlmUserAccount ua) {
            // The order eUserAccount then ua must match the parameter order of UpdateUserAccount,
            // because Invoke pairs the values by position.
            object[] results = this.Invoke("UpdateUserAccount", new object[] {
                        eUserAccount,
                        ua});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begins an update without blocking; pair it with EndUpdateUserAccount to obtain the
        /// result or the exception.
        /// </summary>
        public System.IAsyncResult BeginUpdateUserAccount(string eUserAccount, QlmUserAccount ua, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateUserAccount", new object[] {
                        eUserAccount,
                        ua}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the update finishes if needed, then returns the result element as a string.
        /// </summary>
        public string EndUpdateUserAccount(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload of the event-based update.
        /// </summary>
        public void UpdateUserAccountAsync(string eUserAccount, QlmUserAccount ua) {
            this.UpdateUserAccountAsync(eUserAccount, ua, null);
        }
        
        /// <summary>
        /// Event-based update that reports through the update completion event.
        /// </summary>
        public void UpdateUserAccountAsync(string eUserAccount, QlmUserAccount ua, object userState) {
            // The callback is cached in operationCallback062 on first use.
            if ((this.operationCallback062 == null)) {
                this.operationCallback062 = new System.Threading.SendOrPostCallback(this.OnUpdateUserAccountCompleted);
            }
            // Completion, error or cancellation is delivered through the cached callback to
            // OnUpdateUserAccountCompleted.
            this.InvokeAsync("UpdateUserAccount", new object[] {
                        eUserAccount,
                        ua}, this.operationCallback062, userState);
        }

        /// <summary>
        /// Completion handler for DeleteUserAccountAsync, reached through
        /// deleteUserAccountOperationCallback.
        /// </summary>
        private void OnDeleteUserAccountCompleted(object arg) {
            // Without subscribers, the delete outcome is not reported anywhere.
            if ((this.deleteUserAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteUserAccountCompleted(this, new DeleteUserAccountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking account deletion that takes a single value, eUserAccount, sends it with the
        /// QlmSoapHeaderValue header and returns the server's result string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/DeleteUserAccount", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DeleteUserAccount(string eUserAccount) {
            // The one-element array carries eUserAccount; the proxy does no checking on it, so an
            // empty string is sent as is.
            object[] results = this.Invoke("DeleteUserAccount", new object[] {
                        eUserAccount});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking account deletion; the callback and asyncState behave as in the other Begin
        /// methods.
        /// </summary>
        public System.IAsyncResult BeginDeleteUserAccount(string eUserAccount, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteUserAccount", new object[] {
                        eUserAccount}, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes the deletion begun by BeginDeleteUserAccount and rethrows any failure from the
        /// request.
        /// </summary>
        public string EndDeleteUserAccount(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Event-based deletion with a null user state.
        /// </summary>
        public void DeleteUserAccountAsync(string eUserAccount) {
            this.DeleteUserAccountAsync(eUserAccount, null);
        }
        
        /// <summary>
        /// Event-based deletion whose result comes back through the delete-account completion
        /// event.
        /// </summary>
        public void DeleteUserAccountAsync(string eUserAccount, object userState) {
            // The delegate is stored in deleteUserAccountOperationCallback the first time and
            // reused later.
            if ((this.deleteUserAccountOperationCallback == null)) {
                this.deleteUserAccountOperationCallback = new System.Threading.SendOrPostCallback(this.OnDeleteUserAccountCompleted);
            }
            this.InvokeAsync("DeleteUserAccount", new object[] {
                        eUserAccount}, this.deleteUserAccountOperationCallback, userState);
        }

        /// <summary>
        /// Completion handler for UploadAffiliatesAsync, reached through operationCallback064. It
        /// produces UploadAffiliatesCompletedEventArgs.
        /// </summary>
        private void OnUploadAffiliatesCompleted(object arg) {
            // An unsubscribed event means the upload result is dropped.
            if ((this.uploadAffiliatesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.uploadAffiliatesCompleted(this, new UploadAffiliatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking affiliates upload. eAffiliatesXml travels as a string element, and
        /// updatedUtcDate is written as an XML date-time value. Being a value type, the date is
        /// always included in the request.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/UploadAffiliates", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UploadAffiliates(string eAffiliatesXml, System.DateTime updatedUtcDate) {
            // The array order of the XML text first and the date second must follow the method
            // signature.
            object[] results = this.Invoke("UploadAffiliates", new object[] {
                        eAffiliatesXml,
                        updatedUtcDate});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking affiliates upload with the same two payload values in the same order.
        /// </summary>
        public System.IAsyncResult BeginUploadAffiliates(string eAffiliatesXml, System.DateTime updatedUtcDate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadAffiliates", new object[] {
                        eAffiliatesXml,
                        updatedUtcDate}, callback, asyncState);
        }
        
        /// <summary>
        /// Collects the upload result and rethrows any exception from the request.
        /// </summary>
        public string EndUploadAffiliates(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the event-based affiliates upload with no user state.
        /// </summary>
        public void UploadAffiliatesAsync(string eAffiliatesXml, System.DateTime updatedUtcDate) {
            this.UploadAffiliatesAsync(eAffiliatesXml, updatedUtcDate, null);
        }
        
        /// <summary>
        /// Event-based affiliates upload that completes through the affiliates completion event.
        /// </summary>
        public void UploadAffiliatesAsync(string eAffiliatesXml, System.DateTime updatedUtcDate, object userState) {
            // The delegate is kept in operationCallback064 after the first call.
            if ((this.operationCallback064 == null)) {
                this.operationCallback064 = new System.Threading.SendOrPostCallback(this.OnUploadAffiliatesCompleted);
            }
            this.InvokeAsync("UploadAffiliates", new object[] {
                        eAffiliatesXml,
                        updatedUtcDate}, this.operationCallback064, userState);
        }

        /// <summary>
        /// Completion handler for UploadOrganizationsAsync, reached through operationCallback065.
        /// </summary>
        private void OnUploadOrganizationsCompleted(object arg) {
            // If nobody listens, the organizations upload result is discarded.
            if ((this.uploadOrganizationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.uploadOrganizationsCompleted(this, new UploadOrganizationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking organizations upload, parallel to the affiliates upload. It sends
        /// eOrganizationsXml and updatedUtcDate to the UploadOrganizations operation and returns
        /// its result string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/UploadOrganizations", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UploadOrganizations(string eOrganizationsXml, System.DateTime updatedUtcDate) {
            // Positional packing: the XML string first and the date second, matching the SOAP
            // parameter order.
            object[] results = this.Invoke("UploadOrganizations", new object[] {
                        eOrganizationsXml,
                        updatedUtcDate});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begins the organizations upload without blocking the caller.
        /// </summary>
        public System.IAsyncResult BeginUploadOrganizations(string eOrganizationsXml, System.DateTime updatedUtcDate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadOrganizations", new object[] {
                        eOrganizationsXml,
                        updatedUtcDate}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the organizations upload result once the request is done, or rethrows its error.
        /// </summary>
        public string EndUploadOrganizations(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload for the event-based organizations upload.
        /// </summary>
        public void UploadOrganizationsAsync(string eOrganizationsXml, System.DateTime updatedUtcDate) {
            this.UploadOrganizationsAsync(eOrganizationsXml, updatedUtcDate, null);
        }
        
        /// <summary>
        /// Event-based organizations upload that reports through its completion event.
        /// </summary>
        public void UploadOrganizationsAsync(string eOrganizationsXml, System.DateTime updatedUtcDate, object userState) {
            // The callback is cached in operationCallback065.
            if ((this.operationCallback065 == null)) {
                this.operationCallback065 = new System.Threading.SendOrPostCallback(this.OnUploadOrganizationsCompleted);
            }
            this.InvokeAsync("UploadOrganizations", new object[] {
                        eOrganizationsXml,
                        updatedUtcDate}, this.operationCallback065, userState);
        }

        /// <summary>
        /// Completion handler for UploadVendorsAsync, reached through operationCallback066.
        /// </summary>
        private void OnUploadVendorsCompleted(object arg) {
            // A vendors upload with no subscribers has its result ignored.
            if ((this.uploadVendorsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.uploadVendorsCompleted(this, new UploadVendorsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking vendors upload that sends eVendorsXml and updatedUtcDate to the UploadVendors
        /// operation and returns the result element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/UploadVendors", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UploadVendors(string eVendorsXml, System.DateTime updatedUtcDate) {
            // The two values are packed in signature order for positional matching by Invoke.
            object[] results = this.Invoke("UploadVendors", new object[] {
                        eVendorsXml,
                        updatedUtcDate});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking vendors upload.
        /// </summary>
        public System.IAsyncResult BeginUploadVendors(string eVendorsXml, System.DateTime updatedUtcDate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadVendors", new object[] {
                        eVendorsXml,
                        updatedUtcDate}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends the vendors upload and rethrows any request exception.
        /// </summary>
        public string EndUploadVendors(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the event-based vendors upload with a null user state.
        /// </summary>
        public void UploadVendorsAsync(string eVendorsXml, System.DateTime updatedUtcDate) {
            this.UploadVendorsAsync(eVendorsXml, updatedUtcDate, null);
        }
        
        /// <summary>
        /// Event-based vendors upload that completes through the vendors completion event.
        /// </summary>
        public void UploadVendorsAsync(string eVendorsXml, System.DateTime updatedUtcDate, object userState) {
            // The delegate is created once needed and stored in operationCallback066.
            if ((this.operationCallback066 == null)) {
                this.operationCallback066 = new System.Threading.SendOrPostCallback(this.OnUploadVendorsCompleted);
            }
            this.InvokeAsync("UploadVendors", new object[] {
                        eVendorsXml,
                        updatedUtcDate}, this.operationCallback066, userState);
        }

        /// <summary>
        /// Completion handler for UploadECommerceProvidersAsync, reached through
        /// operationCallback067.
        /// </summary>
        private void OnUploadECommerceProvidersCompleted(object arg) {
            // Without a subscriber the providers upload outcome is lost.
            if ((this.uploadECommerceProvidersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.uploadECommerceProvidersCompleted(this, new UploadECommerceProvidersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking providers upload. Unlike the other uploads it takes no date, only
        /// eProvidersXml, and it returns the result string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/UploadECommerceProviders", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UploadECommerceProviders(string eProvidersXml) {
            // A single-element array, since UploadECommerceProviders has one parameter.
            object[] results = this.Invoke("UploadECommerceProviders", new object[] {
                        eProvidersXml});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking providers upload.
        /// </summary>
        public System.IAsyncResult BeginUploadECommerceProviders(string eProvidersXml, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadECommerceProviders", new object[] {
                        eProvidersXml}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the providers upload result or rethrows its error.
        /// </summary>
        public string EndUploadECommerceProviders(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Event-based providers upload with no user state.
        /// </summary>
        public void UploadECommerceProvidersAsync(string eProvidersXml) {
            this.UploadECommerceProvidersAsync(eProvidersXml, null);
        }
        
        /// <summary>
        /// Event-based providers upload that reports through its completion event.
        /// </summary>
        public void UploadECommerceProvidersAsync(string eProvidersXml, object userState) {
            // The callback is stored in operationCallback067 on first use.
            if ((this.operationCallback067 == null)) {
                this.operationCallback067 = new System.Threading.SendOrPostCallback(this.OnUploadECommerceProvidersCompleted);
            }
            this.InvokeAsync("UploadECommerceProviders", new object[] {
                        eProvidersXml}, this.operationCallback067, userState);
        }

        /// <summary>
        /// Completion handler for DeleteLicenseAsync, reached through
        /// deleteLicenseOperationCallback. It produces DeleteLicenseCompletedEventArgs.
        /// </summary>
        private void OnDeleteLicenseCompleted(object arg) {
            // If there are no subscribers, the license deletion result is dropped.
            if ((this.deleteLicenseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteLicenseCompleted(this, new DeleteLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking license deletion. fieldName and eFieldValue travel as separate elements
        /// alongside the historyTable flag. The proxy does not check fieldName against any list, so
        /// whatever string is passed goes to the server unchanged.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/DeleteLicense", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DeleteLicense(string fieldName, string eFieldValue, bool historyTable) {
            // Three values, packed in signature order: fieldName, eFieldValue, then historyTable
            // as an XML boolean.
            object[] results = this.Invoke("DeleteLicense", new object[] {
                        fieldName,
                        eFieldValue,
                        historyTable});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking license deletion with the same three values in the same order.
        /// </summary>
        public System.IAsyncResult BeginDeleteLicense(string fieldName, string eFieldValue, bool historyTable, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteLicense", new object[] {
                        fieldName,
                        eFieldValue,
                        historyTable}, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes the license deletion and rethrows any failure.
        /// </summary>
        public string EndDeleteLicense(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Event-based license deletion with a null user state.
        /// </summary>
        public void DeleteLicenseAsync(string fieldName, string eFieldValue, bool historyTable) {
            this.DeleteLicenseAsync(fieldName, eFieldValue, historyTable, null);
        }
        
        /// <summary>
        /// Event-based license deletion whose outcome arrives through the delete-license event.
        /// </summary>
        public void DeleteLicenseAsync(string fieldName, string eFieldValue, bool historyTable, object userState) {
            // The delegate is cached in deleteLicenseOperationCallback.
            if ((this.deleteLicenseOperationCallback == null)) {
                this.deleteLicenseOperationCallback = new System.Threading.SendOrPostCallback(this.OnDeleteLicenseCompleted);
            }
            this.InvokeAsync("DeleteLicense", new object[] {
                        fieldName,
                        eFieldValue,
                        historyTable}, this.deleteLicenseOperationCallback, userState);
        }

        /// <summary>
        /// Completion handler for DeleteLicenseFromHistoryTableAsync, producing
        /// DeleteLicenseFromHistoryTableCompletedEventArgs.
        /// </summary>
        private void OnDeleteLicenseFromHistoryTableCompleted(object arg) {
            // No subscriber means the history deletion result is not reported.
            if ((this.deleteLicenseFromHistoryTableCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteLicenseFromHistoryTableCompleted(this, new DeleteLicenseFromHistoryTableCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking history-table deletion that sends eActivationKey and computerID to the
        /// DeleteLicenseFromHistoryTable operation and returns its result string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/DeleteLicenseFromHistoryTable", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DeleteLicenseFromHistoryTable(string eActivationKey, string computerID) {
            // The key comes first and the computer identifier second, matching the operation's
            // parameter order.
            object[] results = this.Invoke("DeleteLicenseFromHistoryTable", new object[] {
                        eActivationKey,
                        computerID});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking history-table deletion.
        /// </summary>
        public System.IAsyncResult BeginDeleteLicenseFromHistoryTable(string eActivationKey, string computerID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteLicenseFromHistoryTable", new object[] {
                        eActivationKey,
                        computerID}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the history-table deletion result or rethrows its error.
        /// </summary>
        public string EndDeleteLicenseFromHistoryTable(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Event-based history-table deletion with no user state.
        /// </summary>
        public void DeleteLicenseFromHistoryTableAsync(string eActivationKey, string computerID) {
            this.DeleteLicenseFromHistoryTableAsync(eActivationKey, computerID, null);
        }
        
        /// <summary>
        /// Event-based history-table deletion that reports through its completion event.
        /// </summary>
        public void DeleteLicenseFromHistoryTableAsync(string eActivationKey, string computerID, object userState) {
            // The callback is stored in deleteLicenseFromHistoryTableOperationCallback on first
            // use.
            if ((this.deleteLicenseFromHistoryTableOperationCallback == null)) {
                this.deleteLicenseFromHistoryTableOperationCallback = new System.Threading.SendOrPostCallback(this.OnDeleteLicenseFromHistoryTableCompleted);
            }
            this.InvokeAsync("DeleteLicenseFromHistoryTable", new object[] {
                        eActivationKey,
                        computerID}, this.deleteLicenseFromHistoryTableOperationCallback, userState);
        }

        /// <summary>
        /// Completion handler for DeleteLicenseFromHistoryTableExAsync, producing the Ex event
        /// args.
        /// </summary>
        private void OnDeleteLicenseFromHistoryTableExCompleted(object arg) {
            // Ignored when no handler is attached.
            if ((this.deleteLicenseFromHistoryTableExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteLicenseFromHistoryTableExCompleted(this, new DeleteLicenseFromHistoryTableExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking variant of the history-table deletion that also sends licenseID as an integer
        /// element. The proxy passes zero or negative IDs through without checking.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/DeleteLicenseFromHistoryTableEx", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DeleteLicenseFromHistoryTableEx(string eActivationKey, string computerID, int licenseID) {
            // The int is boxed into the array as the third value, after the key and the computer
            // identifier.
            object[] results = this.Invoke("DeleteLicenseFromHistoryTableEx", new object[] {
                        eActivationKey,
                        computerID,
                        licenseID});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking variant that carries the same three values.
        /// </summary>
        public System.IAsyncResult BeginDeleteLicenseFromHistoryTableEx(string eActivationKey, string computerID, int licenseID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteLicenseFromHistoryTableEx", new object[] {
                        eActivationKey,
                        computerID,
                        licenseID}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends the Ex history deletion and rethrows any failure.
        /// </summary>
        public string EndDeleteLicenseFromHistoryTableEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Event-based Ex history deletion with a null user state.
        /// </summary>
        public void DeleteLicenseFromHistoryTableExAsync(string eActivationKey, string computerID, int licenseID) {
            this.DeleteLicenseFromHistoryTableExAsync(eActivationKey, computerID, licenseID, null);
        }
        
        /// <summary>
        /// Event-based Ex history deletion that reports through its own completion event.
        /// </summary>
        public void DeleteLicenseFromHistoryTableExAsync(string eActivationKey, string computerID, int licenseID, object userState) {
            // The delegate is cached in deleteLicenseFromHistoryTableExOperationCallback.
            if ((this.deleteLicenseFromHistoryTableExOperationCallback == null)) {
                this.deleteLicenseFromHistoryTableExOperationCallback = new System.Threading.SendOrPostCallback(this.OnDeleteLicenseFromHistoryTableExCompleted);
            }
            this.InvokeAsync("DeleteLicenseFromHistoryTableEx", new object[] {
                        eActivationKey,
                        computerID,
                        licenseID}, this.deleteLicenseFromHistoryTableExOperationCallback, userState);
        }

        /// <summary>
        /// Completion handler for DeleteMultipleActivationsKeyLicenseAsync, reached through its
        /// cached callback.
        /// </summary>
        private void OnDeleteMultipleActivationsKeyLicenseCompleted(object arg) {
            // No subscribers means the outcome is discarded.
            if ((this.deleteMultipleActivationsKeyLicenseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteMultipleActivationsKeyLicenseCompleted(this, new DeleteMultipleActivationsKeyLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking deletion with four parameters: fieldName, eFieldValue, computerId and the
        /// historyTable flag, sent to DeleteMultipleActivationsKeyLicense and returning the result
        /// string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/DeleteMultipleActivationsKeyLicense", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DeleteMultipleActivationsKeyLicense(string fieldName, string eFieldValue, string computerId, bool historyTable) {
            // The four values are packed positionally; swapping fieldName and eFieldValue would
            // compile but send each in the other's element.
            object[] results = this.Invoke("DeleteMultipleActivationsKeyLicense", new object[] {
                        fieldName,
                        eFieldValue,
                        computerId,
                        historyTable});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form with the four values in the same order.
        /// </summary>
        public System.IAsyncResult BeginDeleteMultipleActivationsKeyLicense(string fieldName, string eFieldValue, string computerId, bool historyTable, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteMultipleActivationsKeyLicense", new object[] {
                        fieldName,
                        eFieldValue,
                        computerId,
                        historyTable}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the result of the multiple-activations deletion or rethrows its error.
        /// </summary>
        public string EndDeleteMultipleActivationsKeyLicense(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Event-based multiple-activations deletion with no user state.
        /// </summary>
        public void DeleteMultipleActivationsKeyLicenseAsync(string fieldName, string eFieldValue, string computerId, bool historyTable) {
            this.DeleteMultipleActivationsKeyLicenseAsync(fieldName, eFieldValue, computerId, historyTable, null);
        }
        
        /// <summary>
        /// Event-based multiple-activations deletion that reports through its completion event.
        /// </summary>
        public void DeleteMultipleActivationsKeyLicenseAsync(string fieldName, string eFieldValue, string computerId, bool historyTable, object userState) {
            // The callback is stored in deleteMultipleActivationsKeyLicenseOperationCallback on
            // first use.
            if ((this.deleteMultipleActivationsKeyLicenseOperationCallback == null)) {
                this.deleteMultipleActivationsKeyLicenseOperationCallback = new System.Threading.SendOrPostCallback(this.OnDeleteMultipleActivationsKeyLicenseCompleted);
            }
            this.InvokeAsync("DeleteMultipleActivationsKeyLicense", new object[] {
                        fieldName,
                        eFieldValue,
                        computerId,
                        historyTable}, this.deleteMultipleActivationsKeyLicenseOperationCallback, userState);
        }

        /// <summary>
        /// Completion handler for DeleteSingleActivationKeyLicenseAsync.
        /// </summary>
        private void OnDeleteSingleActivationKeyLicenseCompleted(object arg) {
            // The result is dropped when nobody subscribes.
            if ((this.deleteSingleActivationKeyLicenseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteSingleActivationKeyLicenseCompleted(this, new DeleteSingleActivationKeyLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking deletion with the same four parameters as the multiple-activations call but
        /// targeting the DeleteSingleActivationKeyLicense operation. Only the operation name and
        /// attributes differ between the two.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/DeleteSingleActivationKeyLicense", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DeleteSingleActivationKeyLicense(string fieldName, string eFieldValue, string computerId, bool historyTable) {
            // Same positional order as the multiple-activations call: fieldName, eFieldValue,
            // computerId, historyTable.
            object[] results = this.Invoke("DeleteSingleActivationKeyLicense", new object[] {
                        fieldName,
                        eFieldValue,
                        computerId,
                        historyTable});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking single-activation deletion.
        /// </summary>
        public System.IAsyncResult BeginDeleteSingleActivationKeyLicense(string fieldName, string eFieldValue, string computerId, bool historyTable, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteSingleActivationKeyLicense", new object[] {
                        fieldName,
                        eFieldValue,
                        computerId,
                        historyTable}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends the single-activation deletion and rethrows any failure.
        /// </summary>
        public string EndDeleteSingleActivationKeyLicense(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Event-based single-activation deletion with a null user state.
        /// </summary>
        public void DeleteSingleActivationKeyLicenseAsync(string fieldName, string eFieldValue, string computerId, bool historyTable) {
            this.DeleteSingleActivationKeyLicenseAsync(fieldName, eFieldValue, computerId, historyTable, null);
        }
        
        /// <summary>
        /// Event-based single-activation deletion that reports through its completion event.
        /// </summary>
        public void DeleteSingleActivationKeyLicenseAsync(string fieldName, string eFieldValue, string computerId, bool historyTable, object userState) {
            // The delegate is cached in deleteSingleActivationKeyLicenseOperationCallback.
            if ((this.deleteSingleActivationKeyLicenseOperationCallback == null)) {
                this.deleteSingleActivationKeyLicenseOperationCallback = new System.Threading.SendOrPostCallback(this.OnDeleteSingleActivationKeyLicenseCompleted);
            }
            this.InvokeAsync("DeleteSingleActivationKeyLicense", new object[] {
                        fieldName,
                        eFieldValue,
                        computerId,
                        historyTable}, this.deleteSingleActivationKeyLicenseOperationCallback, userState);
        }

        /// <summary>
        /// Completion handler for DeleteMultipleActivationsKeyLicenseExAsync.
        /// </summary>
        private void OnDeleteMultipleActivationsKeyLicenseExCompleted(object arg) {
            // Ignored when the Ex event has no handlers.
            if ((this.deleteMultipleActivationsKeyLicenseExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteMultipleActivationsKeyLicenseExCompleted(this, new DeleteMultipleActivationsKeyLicenseExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking Ex deletion that adds computerKey to the multiple-activations parameters,
        /// making five values in all, and returns the result string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/DeleteMultipleActivationsKeyLicenseEx", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DeleteMultipleActivationsKeyLicenseEx(string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable) {
            // computerKey sits fourth, between computerId and historyTable; both string parameters
            // next to it would still compile if swapped, so the order must be kept by hand.
            object[] results = this.Invoke("DeleteMultipleActivationsKeyLicenseEx", new object[] {
                        fieldName,
                        eFieldValue,
                        computerId,
                        computerKey,
                        historyTable});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking Ex deletion with the five values in signature order.
        /// </summary>
        public System.IAsyncResult BeginDeleteMultipleActivationsKeyLicenseEx(string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteMultipleActivationsKeyLicenseEx", new object[] {
                        fieldName,
                        eFieldValue,
                        computerId,
                        computerKey,
                        historyTable}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the Ex deletion result or rethrows its error.
        /// </summary>
        public string EndDeleteMultipleActivationsKeyLicenseEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Event-based Ex deletion with no user state.
        /// </summary>
        public void DeleteMultipleActivationsKeyLicenseExAsync(string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable) {
            this.DeleteMultipleActivationsKeyLicenseExAsync(fieldName, eFieldValue, computerId, computerKey, historyTable, null);
        }
        
        /// <summary>
        /// Event-based Ex deletion that reports through its own completion event, with userState
        /// handed back.
        /// </summary>
        public void DeleteMultipleActivationsKeyLicenseExAsync(string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable, object userState) {
            // The callback is built on first use and kept in
            // deleteMultipleActivationsKeyLicenseExOperationCallback.
            if ((this.deleteMultipleActivationsKeyLicenseExOperationCallback == null)) {
                this.deleteMultipleActivationsKeyLicenseExOperationCallback = new System.Threading.SendOrPostCallback(this.OnDeleteMultipleActivationsKeyLicenseExCompleted);
            }
            // The stored delegate leads into OnDeleteMultipleActivationsKeyLicenseExCompleted once
            // the request finishes, fails or is cancelled.
            this.InvokeAsync("DeleteMultipleActivationsKeyLicenseEx", new object[] {
                        fieldName,
                        eFieldValue,
                        computerId,
                        computerKey,
                        historyTable}, this.deleteMultipleActivationsKeyLicenseExOperationCallback, userState);
        }
    }
}
