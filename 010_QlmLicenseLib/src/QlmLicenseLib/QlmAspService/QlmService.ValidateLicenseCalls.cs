/*
 * Client-side calls for SOAP operations of a licensing web service, built on
 * SoapHttpClientProtocol. Each operation is offered in up to three forms: a blocking call through
 * Invoke, a Begin/End pair through BeginInvoke and EndInvoke, and an event-based form through
 * InvokeAsync that reports back via a completion event. The operation name for each base call
 * comes from StringResources.GetString, and the argument array is filled in the same order as the
 * method's parameters, because the base class maps values to request elements by position.
 * Event-based calls create one SendOrPostCallback per operation on first use and keep it in a
 * field. That callback routes completion into a private handler, which wraps the base-class result
 * into event arguments and raises the operation's event only if someone subscribed.
 */
namespace QlmLicenseLib.QlmAspService {
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Starts UpdateUserEx3 without blocking the caller. userState travels unchanged to the
        /// completion event, so a subscriber can tell overlapping requests apart by it.
        /// </summary>
        public void UpdateUserEx3Async(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID, object userState) {
            // The delegate is built only on the first event-based call and reused afterwards, so
            // later calls allocate no new callback; operationCallback164 serves this operation
            // alone.
            if ((this.operationCallback164 == null)) {
                this.operationCallback164 = new System.Threading.SendOrPostCallback(this.OnUpdateUserEx3OperationCompleted);
            }
            // Nineteen values go in the exact order of the parameters. includeInMailList,
            // privacyConsent and organizationID are boxed value types that the serializer writes
            // in their XML schema forms.
            this.InvokeAsync(StringResources.GetString(127974), new object[] {
                        ePreviousEmail,
                        customerName,
                        customerEmail,
                        customerPhone,
                        customerFax,
                        customerMobile,
                        customerCompany,
                        customerAddress1,
                        customerAddress2,
                        customerCity,
                        customerState,
                        customerZip,
                        customerCountry,
                        customerIP,
                        customerNotes,
                        includeInMailList,
                        affiliateID,
                        privacyConsent,
                        organizationID}, this.operationCallback164, userState);
        }
        
        /// <summary>
        /// Invoked through the synchronization context captured when InvokeAsync started, so a
        /// caller on a UI thread gets the event back on that thread. With no subscriber attached,
        /// the outcome of the call, including any error, is silently dropped.
        /// </summary>
        private void OnUpdateUserEx3OperationCompleted(object arg) {
            if ((this.updateUserEx3Completed != null)) {
                // The base class always hands over an InvokeCompletedEventArgs here, so the cast
                // holds for every call routed through operationCallback164.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results is passed on unread so the typed event arguments can expose the reply.
                // Error and Cancelled pass through as well, and a subscriber should check them
                // before reading the result.
                this.updateUserEx3Completed(this, new UpdateUserEx3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Document/literal wrapped binding: both parameters become child elements of a wrapper
        /// element in the request namespace, and the reply wrapper is read from the response
        /// namespace; the first string is the SOAPAction sent with the request.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/UpdateUserEx4", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpdateUserEx4(string ePreviousEmail, QlmCustomerInfo customerInfo) {
            // Blocks the calling thread until the reply arrives. A SOAP fault or transport failure
            // surfaces as an exception from Invoke, so the return below runs only on success. The
            // string passed must name the proxy method whose attributes describe this operation.
            object[] results = this.Invoke(StringResources.GetString(127892), new object[] {
                        ePreviousEmail,
                        customerInfo});
            // The return element is named response by the attribute above; its deserialized value
            // lands in slot 0 and is cast back to string.
            return ((string)(results[0]));
        }

        /// <summary>
        /// Returns at once with an IAsyncResult. The callback runs when the request finishes,
        /// possibly on a thread other than the caller's, and asyncState is carried back on the
        /// IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginUpdateUserEx4(string ePreviousEmail, QlmCustomerInfo customerInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(127877), new object[] {
                        ePreviousEmail,
                        customerInfo}, callback, asyncState);
        }

        /// <summary>
        /// Waits if the request is still pending, then returns the response string or rethrows the
        /// failure the request met. asyncResult must come from BeginUpdateUserEx4 on this same
        /// proxy, and each one should be ended once.
        /// </summary>
        public string EndUpdateUserEx4(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        /// <summary>
        /// Uses a null userState, so completion events from several calls started through this
        /// overload carry no state that tells them apart.
        /// </summary>
        public void UpdateUserEx4Async(string ePreviousEmail, QlmCustomerInfo customerInfo) {
            this.UpdateUserEx4Async(ePreviousEmail, customerInfo, null);
        }
        
        public void UpdateUserEx4Async(string ePreviousEmail, QlmCustomerInfo customerInfo, object userState) {
            // operationCallback165 belongs to UpdateUserEx4 only; reusing another operation's
            // field here would send the reply to the wrong event.
            if ((this.operationCallback165 == null)) {
                this.operationCallback165 = new System.Threading.SendOrPostCallback(this.OnUpdateUserEx4OperationCompleted);
            }
            // customerInfo is handed over as one object and serialized as a single structured
            // element, so all of its serializable members travel in the request.
            this.InvokeAsync(StringResources.GetString(127756), new object[] {
                        ePreviousEmail,
                        customerInfo}, this.operationCallback165, userState);
        }
        
        private void OnUpdateUserEx4OperationCompleted(object arg) {
            // Raises updateUserEx4Completed only if a handler is attached; otherwise the result is
            // discarded.
            if ((this.updateUserEx4Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed event arguments keep Results so a subscriber can read the response
                // string after checking Error and Cancelled.
                this.updateUserEx4Completed(this, new UpdateUserEx4CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// No parameters and no return value: the request carries only an empty wrapper element. A
        /// fault from the service still throws from the blocking form.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/UpdateUserInformation", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateUserInformation() {
            // An empty array, not null, tells the base class this operation sends zero arguments;
            // the returned array is ignored because nothing is expected back.
            this.Invoke(StringResources.GetString(127802), new object[0]);
        }

        public System.IAsyncResult BeginUpdateUserInformation(System.AsyncCallback callback, object asyncState) {
            // Same empty argument list as the blocking form; the callback and asyncState reach the
            // caller through the IAsyncResult.
            return this.BeginInvoke(StringResources.GetString(127776), new object[0], callback, asyncState);
        }

        public void EndUpdateUserInformation(System.IAsyncResult asyncResult) {
            // Only completes the call; there is no value to return, but any failure from the
            // request is rethrown here.
            this.EndInvoke(asyncResult);
        }

        public void UpdateUserInformationAsync() {
            // Forwards with a null userState to the overload below.
            this.UpdateUserInformationAsync(null);
        }
        
        public void UpdateUserInformationAsync(object userState) {
            if ((this.operationCallback166 == null)) {
                // The handler for this operation raises updateUserInformationCompleted.
                this.operationCallback166 = new System.Threading.SendOrPostCallback(this.OnUpdateUserInformationOperationCompleted);
            }
            this.InvokeAsync(StringResources.GetString(125161), new object[0], this.operationCallback166, userState);
        }
        
        private void OnUpdateUserInformationOperationCompleted(object arg) {
            // With no subscriber, completion and any error from this request are ignored.
            if ((this.updateUserInformationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Plain AsyncCompletedEventArgs is used because there is no result to pass on;
                // Error still reports failures.
                this.updateUserInformationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Parameterless operation with no return value, bound with the same wrapped literal style
        /// and namespaces as the rest of this file.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/SubscribeToMailListHttp", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SubscribeToMailListHttp() {
            // Blocks until the service answers; only faults or transport errors are observable to
            // the caller.
            this.Invoke(StringResources.GetString(125087), new object[0]);
        }

        public System.IAsyncResult BeginSubscribeToMailListHttp(System.AsyncCallback callback, object asyncState) {
            // The operation name here is read from the string table the same way as for the
            // blocking call.
            return this.BeginInvoke(StringResources.GetString(125113), new object[0], callback, asyncState);
        }

        public void EndSubscribeToMailListHttp(System.IAsyncResult asyncResult) {
            // Call once per BeginSubscribeToMailListHttp result; a failed request throws here
            // rather than from the Begin call.
            this.EndInvoke(asyncResult);
        }

        public void SubscribeToMailListHttpAsync() {
            this.SubscribeToMailListHttpAsync(null);
        }
        
        public void SubscribeToMailListHttpAsync(object userState) {
            // operationCallback167 wraps OnSubscribeToMailListOperationCompleted, whose event
            // field is subscribeToMailListCompleted.
            if ((this.operationCallback167 == null)) {
                this.operationCallback167 = new System.Threading.SendOrPostCallback(this.OnSubscribeToMailListOperationCompleted);
            }
            // Queues the request and returns immediately; completion goes through
            // operationCallback167.
            this.InvokeAsync(StringResources.GetString(125089), new object[0], this.operationCallback167, userState);
        }
        
        private void OnSubscribeToMailListOperationCompleted(object arg) {
            // Raises subscribeToMailListCompleted only when a handler is attached.
            if ((this.subscribeToMailListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.subscribeToMailListCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Parameterless operation with no return value; the same void pattern as the mail-list
        /// call above.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/DisableMaintenancePlanNotificationHttp", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DisableMaintenancePlanNotificationHttp() {
            // Blocks until the service answers; nothing is read back from the reply.
            this.Invoke(StringResources.GetString(125001), new object[0]);
        }

        public System.IAsyncResult BeginDisableMaintenancePlanNotificationHttp(System.AsyncCallback callback, object asyncState) {
            // Starts the request and returns at once; the callback reports completion.
            return this.BeginInvoke(StringResources.GetString(125024), new object[0], callback, asyncState);
        }

        public void EndDisableMaintenancePlanNotificationHttp(System.IAsyncResult asyncResult) {
            // Throws here if the request failed; otherwise there is nothing to return.
            this.EndInvoke(asyncResult);
        }

        public void DisableMaintenancePlanNotificationHttpAsync() {
            this.DisableMaintenancePlanNotificationHttpAsync(null);
        }
        
        public void DisableMaintenancePlanNotificationHttpAsync(object userState) {
            // Here the cached delegate lives in disableMaintenanceCallback and, like the others,
            // is created once and then reused.
            if ((this.disableMaintenanceCallback == null)) {
                this.disableMaintenanceCallback = new System.Threading.SendOrPostCallback(this.OnDisableMaintenanceOperationCompleted);
            }
            // Returns immediately; completion is reported through disableMaintenanceCompleted.
            this.InvokeAsync(StringResources.GetString(124935), new object[0], this.disableMaintenanceCallback, userState);
        }
        
        private void OnDisableMaintenanceOperationCompleted(object arg) {
            // Only an attached disableMaintenanceCompleted handler sees the outcome of this
            // request.
            if ((this.disableMaintenanceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.disableMaintenanceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Parameterless operation with no return value, bound the same way as the other void calls
        /// here.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/UpgradeLicense", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpgradeLicense() {
            // Blocks until the service answers; faults surface as exceptions.
            this.Invoke(StringResources.GetString(125918), new object[0]);
        }

        public System.IAsyncResult BeginUpgradeLicense(System.AsyncCallback callback, object asyncState) {
            // Starts the request and returns an IAsyncResult immediately.
            return this.BeginInvoke(StringResources.GetString(125929), new object[0], callback, asyncState);
        }

        public void EndUpgradeLicense(System.IAsyncResult asyncResult) {
            // Collects completion and rethrows any failure; there is no result value.
            this.EndInvoke(asyncResult);
        }

        public void UpgradeLicenseAsync() {
            this.UpgradeLicenseAsync(null);
        }
        
        public void UpgradeLicenseAsync(object userState) {
            // operationCallback169 wraps OnUpgradeLicenseOperationCompleted and is created once
            // per proxy instance.
            if ((this.operationCallback169 == null)) {
                this.operationCallback169 = new System.Threading.SendOrPostCallback(this.OnUpgradeLicenseOperationCompleted);
            }
            // Queues the request; the outcome arrives through upgradeLicenseCompleted.
            this.InvokeAsync(StringResources.GetString(125801), new object[0], this.operationCallback169, userState);
        }
        
        private void OnUpgradeLicenseOperationCompleted(object arg) {
            // With no subscriber, completion and any error are dropped.
            if ((this.upgradeLicenseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.upgradeLicenseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Parameterless operation with no return value, using the same wrapped literal binding.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/UpdateLicenseHttp", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateLicenseHttp() {
            // Blocks until the service answers; the reply carries nothing this method reads.
            this.Invoke(StringResources.GetString(125713), new object[0]);
        }

        public System.IAsyncResult BeginUpdateLicenseHttp(System.AsyncCallback callback, object asyncState) {
            // Returns an IAsyncResult at once; pair with EndUpdateLicenseHttp.
            return this.BeginInvoke(StringResources.GetString(125688), new object[0], callback, asyncState);
        }

        public void EndUpdateLicenseHttp(System.IAsyncResult asyncResult) {
            // Rethrows any failure from the request; returns nothing otherwise.
            this.EndInvoke(asyncResult);
        }

        public void UpdateLicenseHttpAsync() {
            this.UpdateLicenseHttpAsync(null);
        }
        
        public void UpdateLicenseHttpAsync(object userState) {
            // operationCallback170 routes completion to updateLicenseHttpCompleted through
            // OnUpdateLicenseHttpOperationCompleted.
            if ((this.operationCallback170 == null)) {
                this.operationCallback170 = new System.Threading.SendOrPostCallback(this.OnUpdateLicenseHttpOperationCompleted);
            }
            // Queues the request and returns immediately.
            this.InvokeAsync(StringResources.GetString(125532), new object[0], this.operationCallback170, userState);
        }
        
        private void OnUpdateLicenseHttpOperationCompleted(object arg) {
            // The event fires only when a handler is attached; otherwise the outcome is lost.
            if ((this.updateLicenseHttpCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateLicenseHttpCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Eight string parameters, sent as child elements in parameter order, with the reply
        /// string read from the response element.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/ValidateLicenseKey", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string ValidateLicenseKey(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email) {
            // Values are placed in the same order as the parameters; swapping two here would send
            // each value under the wrong element name.
            object[] results = this.Invoke(StringResources.GetString(125510), new object[] {
                        activationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        userData1,
                        affiliateID,
                        email});
            // The reply arrives as one string in slot 0; this method does not parse it any
            // further.
            return ((string)(results[0]));
        }

        public System.IAsyncResult BeginValidateLicenseKey(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, System.AsyncCallback callback, object asyncState) {
            // Same eight values, in the same order as the blocking form, so both paths build
            // identical requests.
            return this.BeginInvoke(StringResources.GetString(125468), new object[] {
                        activationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        userData1,
                        affiliateID,
                        email}, callback, asyncState);
        }

        public string EndValidateLicenseKey(System.IAsyncResult asyncResult) {
            // Waits for completion if needed, then casts slot 0 of the results to the response
            // string; a failed request throws here.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void ValidateLicenseKeyAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email) {
            // Forwards all eight values with a null userState.
            this.ValidateLicenseKeyAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, null);
        }
        
        public void ValidateLicenseKeyAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, object userState) {
            // operationCallback171 wraps OnValidateLicenseKeyOperationCompleted and is built only
            // once.
            if ((this.operationCallback171 == null)) {
                this.operationCallback171 = new System.Threading.SendOrPostCallback(this.OnValidateLicenseKeyOperationCompleted);
            }
            // The argument order must match the blocking and Begin forms so that all three send
            // the same request.
            this.InvokeAsync(StringResources.GetString(125496), new object[] {
                        activationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        userData1,
                        affiliateID,
                        email}, this.operationCallback171, userState);
        }
        
        private void OnValidateLicenseKeyOperationCompleted(object arg) {
            // Raises validateLicenseKeyCompleted only if a handler is attached.
            if ((this.validateLicenseKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // ValidateLicenseKeyCompletedEventArgs carries Results so the subscriber can read
                // the response string after checking Error.
                this.validateLicenseKeyCompleted(this, new ValidateLicenseKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Extends the eight-string request with productID, majorVersion, minorVersion and the two
        /// flags oaep and sign, all passed through to the service unchanged.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/ValidateLicenseKeyEx", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string ValidateLicenseKeyEx(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            // Thirteen values; the integers and booleans are boxed and written as their XML schema
            // forms after the eight strings.
            object[] results = this.Invoke(StringResources.GetString(125483), new object[] {
                        activationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        userData1,
                        affiliateID,
                        email,
                        productID,
                        majorVersion,
                        minorVersion,
                        oaep,
                        sign});
            // Slot 0 holds the response string; it is returned as received.
            return ((string)(results[0]));
        }

        public System.IAsyncResult BeginValidateLicenseKeyEx(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign, System.AsyncCallback callback, object asyncState) {
            // Builds the same thirteen-value request as the blocking form.
            return this.BeginInvoke(StringResources.GetString(124353), new object[] {
                        activationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        userData1,
                        affiliateID,
                        email,
                        productID,
                        majorVersion,
                        minorVersion,
                        oaep,
                        sign}, callback, asyncState);
        }

        public string EndValidateLicenseKeyEx(System.IAsyncResult asyncResult) {
            // Casts the single result to string, or rethrows the failure the request met.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void ValidateLicenseKeyExAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            // Forwards every argument and adds a null userState.
            this.ValidateLicenseKeyExAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign, null);
        }

        public void ValidateLicenseKeyExAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign, object userState) {
            // operationCallback172 belongs to this operation and is created once.
            if ((this.operationCallback172 == null)) {
                this.operationCallback172 = new System.Threading.SendOrPostCallback(this.OnValidateLicenseKeyExOperationCompleted);
            }
            // Argument order matches the other two forms of ValidateLicenseKeyEx exactly.
            this.InvokeAsync(StringResources.GetString(124185), new object[] {
                        activationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        userData1,
                        affiliateID,
                        email,
                        productID,
                        majorVersion,
                        minorVersion,
                        oaep,
                        sign}, this.operationCallback172, userState);
        }
        
        /// <summary>
        /// Unlike the other handlers, this one raises the delegate held in the field named pay.
        /// </summary>
        private void OnValidateLicenseKeyExOperationCompleted(object arg) {
            // When pay has no subscriber, the result and any error are discarded.
            if ((this.pay != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results is kept in ValidateLicenseKeyExCompletedEventArgs so the subscriber can
                // read the response string.
                this.pay(this, new ValidateLicenseKeyExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same as ValidateLicenseKeyEx with one more string, aLogUserData1, which sits between
        /// userData1 and affiliateID.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/ValidateLicenseKeyEx2", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string ValidateLicenseKeyEx2(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            // aLogUserData1 goes seventh, right after userData1, matching its place among the
            // parameters; fourteen values in all.
            object[] results = this.Invoke(StringResources.GetString(124213), new object[] {
                        activationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        userData1,
                        aLogUserData1,
                        affiliateID,
                        email,
                        productID,
                        majorVersion,
                        minorVersion,
                        oaep,
                        sign});
            // Returns the response string from slot 0.
            return ((string)(results[0]));
        }

        public System.IAsyncResult BeginValidateLicenseKeyEx2(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign, System.AsyncCallback callback, object asyncState) {
            // Same fourteen values in the same order as the blocking form.
            return this.BeginInvoke(StringResources.GetString(124148), new object[] {
                        activationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        userData1,
                        aLogUserData1,
                        affiliateID,
                        email,
                        productID,
                        majorVersion,
                        minorVersion,
                        oaep,
                        sign}, callback, asyncState);
        }

        public string EndValidateLicenseKeyEx2(System.IAsyncResult asyncResult) {
            // Rethrows any failure; otherwise returns the response string.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void ValidateLicenseKeyEx2Async(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            // Forwards all fourteen arguments with a null userState.
            this.ValidateLicenseKeyEx2Async(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, productID, majorVersion, minorVersion, oaep, sign, null);
        }

        public void ValidateLicenseKeyEx2Async(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign, object userState) {
            // operationCallback173 is created once and routes completion to
            // validateLicenseKeyEx2Completed.
            if ((this.operationCallback173 == null)) {
                this.operationCallback173 = new System.Threading.SendOrPostCallback(this.OnValidateLicenseKeyEx2OperationCompleted);
            }
            // The fourteen values must stay in this order for the request to match the other two
            // forms.
            this.InvokeAsync(StringResources.GetString(124015), new object[] {
                        activationKey,
                        computerKey,
                        computerID,
                        computerName,
                        qlmVersion,
                        userData1,
                        aLogUserData1,
                        affiliateID,
                        email,
                        productID,
                        majorVersion,
                        minorVersion,
                        oaep,
                        sign}, this.operationCallback173, userState);
        }
        
        private void OnValidateLicenseKeyEx2OperationCompleted(object arg) {
            // Fires validateLicenseKeyEx2Completed only if a handler is attached.
            if ((this.validateLicenseKeyEx2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed event arguments expose Results so the response string reaches the
                // subscriber.
                this.validateLicenseKeyEx2Completed(this, new ValidateLicenseKeyEx2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes the key fields plus product and version numbers and the oaep and sign flags, and
        /// returns one response string.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/GetLicenseFile", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string GetLicenseFile(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            // Eight values: three strings, three integers and two booleans, in parameter order.
            object[] results = this.Invoke(StringResources.GetString(123925), new object[] {
                        activationKey,
                        computerKey,
                        computerID,
                        productID,
                        majorVersion,
                        minorVersion,
                        oaep,
                        sign});
            // The response string comes back in slot 0 and is returned unchanged.
            return ((string)(results[0]));
        }

        public System.IAsyncResult BeginGetLicenseFile(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign, System.AsyncCallback callback, object asyncState) {
            // Builds the same eight-value request as the blocking form.
            return this.BeginInvoke(StringResources.GetString(123908), new object[] {
                        activationKey,
                        computerKey,
                        computerID,
                        productID,
                        majorVersion,
                        minorVersion,
                        oaep,
                        sign}, callback, asyncState);
        }

        public string EndGetLicenseFile(System.IAsyncResult asyncResult) {
            // Waits if needed, then returns the response string or rethrows the request's failure.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void GetLicenseFileAsync(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            // Forwards every argument with a null userState.
            this.GetLicenseFileAsync(activationKey, computerKey, computerID, productID, majorVersion, minorVersion, oaep, sign, null);
        }

        public void GetLicenseFileAsync(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign, object userState) {
            // getLicenseFileCallback is built once and routes completion through
            // OnGetLicenseFileOperationCompleted.
            if ((this.getLicenseFileCallback == null)) {
                this.getLicenseFileCallback = new System.Threading.SendOrPostCallback(this.OnGetLicenseFileOperationCompleted);
            }
            // Same argument order as the blocking and Begin forms.
            this.InvokeAsync(StringResources.GetString(123955), new object[] {
                        activationKey,
                        computerKey,
                        computerID,
                        productID,
                        majorVersion,
                        minorVersion,
                        oaep,
                        sign}, this.getLicenseFileCallback, userState);
        }
        
        private void OnGetLicenseFileOperationCompleted(object arg) {
            // Raises getLicenseFileCompleted only when a handler is attached.
            if ((this.getLicenseFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // GetLicenseFileCompletedEventArgs keeps Results so the subscriber can read the
                // response string.
                this.getLicenseFileCompleted(this, new GetLicenseFileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Parameterless operation with no return value that, like UpdateUserEx4, attaches the
        /// header held in QlmSoapHeaderValue.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/ValidateLicenseHttp", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        public void ValidateLicenseHttp() {
            // Blocks until the service answers; nothing is read back from the reply.
            this.Invoke(StringResources.GetString(123938), new object[0]);
        }

        public System.IAsyncResult BeginValidateLicenseHttp(System.AsyncCallback callback, object asyncState) {
            // Starts the request, with the same header attached, and returns at once.
            return this.BeginInvoke(StringResources.GetString(124864), new object[0], callback, asyncState);
        }

        public void EndValidateLicenseHttp(System.IAsyncResult asyncResult) {
            // Rethrows any failure from the request; there is no value to return.
            this.EndInvoke(asyncResult);
        }

        public void ValidateLicenseHttpAsync() {
            this.ValidateLicenseHttpAsync(null);
        }
        
        public void ValidateLicenseHttpAsync(object userState) {
            // operationCallback175 is created once and routes completion to
            // validateLicenseHttpCompleted.
            if ((this.operationCallback175 == null)) {
                this.operationCallback175 = new System.Threading.SendOrPostCallback(this.OnValidateLicenseHttpOperationCompleted);
            }
            // Returns immediately; the header is attached here as well because it is tied to the
            // operation, not to the calling form.
            this.InvokeAsync(StringResources.GetString(124831), new object[0], this.operationCallback175, userState);
        }
        
        private void OnValidateLicenseHttpOperationCompleted(object arg) {
            // Only an attached handler learns the outcome of this request.
            if ((this.validateLicenseHttpCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.validateLicenseHttpCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Parameterless operation with no return value and no header attribute.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/ValidateLicense", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ValidateLicense() {
            // Blocks until the service answers; faults surface as exceptions.
            this.Invoke(StringResources.GetString(124803), new object[0]);
        }

        public System.IAsyncResult BeginValidateLicense(System.AsyncCallback callback, object asyncState) {
            // Returns an IAsyncResult at once; pair with EndValidateLicense.
            return this.BeginInvoke(StringResources.GetString(123535), new object[0], callback, asyncState);
        }

        public void EndValidateLicense(System.IAsyncResult asyncResult) {
            // Rethrows any failure; returns nothing otherwise.
            this.EndInvoke(asyncResult);
        }

        public void ValidateLicenseAsync() {
            this.ValidateLicenseAsync(null);
        }
        
        public void ValidateLicenseAsync(object userState) {
            // operationCallback176 wraps OnValidateLicenseOperationCompleted and is built only
            // once.
            if ((this.operationCallback176 == null)) {
                this.operationCallback176 = new System.Threading.SendOrPostCallback(this.OnValidateLicenseOperationCompleted);
            }
            // Queues the request; the outcome arrives through validateLicenseCompleted.
            this.InvokeAsync(StringResources.GetString(123558), new object[0], this.operationCallback176, userState);
        }
        
        private void OnValidateLicenseOperationCompleted(object arg) {
            // With no subscriber, completion and any error are dropped.
            if ((this.validateLicenseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.validateLicenseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Parameterless operation with no return value, bound like the other void calls here.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/GetLicenseFileHttp", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetLicenseFileHttp() {
            // Blocks until the service answers; nothing is read back from the reply.
            this.Invoke(StringResources.GetString(123518), new object[0]);
        }

        public System.IAsyncResult BeginGetLicenseFileHttp(System.AsyncCallback callback, object asyncState) {
            // Starts the request and returns at once.
            return this.BeginInvoke(StringResources.GetString(123423), new object[0], callback, asyncState);
        }

        public void EndGetLicenseFileHttp(System.IAsyncResult asyncResult) {
            // Rethrows any failure from the request.
            this.EndInvoke(asyncResult);
        }

        public void GetLicenseFileHttpAsync() {
            this.GetLicenseFileHttpAsync(null);
        }
        
        public void GetLicenseFileHttpAsync(object userState) {
            // getLicenseFileHttpCallback is built once and routes completion to
            // getLicenseFileHttpCompleted.
            if ((this.getLicenseFileHttpCallback == null)) {
                this.getLicenseFileHttpCallback = new System.Threading.SendOrPostCallback(this.OnGetLicenseFileHttpOperationCompleted);
            }
            // Returns immediately; completion is reported through the cached callback.
            this.InvokeAsync(StringResources.GetString(123455), new object[0], this.getLicenseFileHttpCallback, userState);
        }
        
        private void OnGetLicenseFileHttpOperationCompleted(object arg) {
            // Raises getLicenseFileHttpCompleted only when a handler is attached.
            if ((this.getLicenseFileHttpCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getLicenseFileHttpCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Parameterless operation with no return value and no header attribute.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/ActivateKey", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ActivateKey() {
            // Blocks until the service answers; faults surface as exceptions.
            this.Invoke(StringResources.GetString(138719), new object[0]);
        }

        public System.IAsyncResult BeginActivateKey(System.AsyncCallback callback, object asyncState) {
            // Returns an IAsyncResult at once; pair with EndActivateKey.
            return this.BeginInvoke(StringResources.GetString(138747), new object[0], callback, asyncState);
        }

        public void EndActivateKey(System.IAsyncResult asyncResult) {
            // Rethrows any failure; returns nothing otherwise.
            this.EndInvoke(asyncResult);
        }

        public void ActivateKeyAsync() {
            this.ActivateKeyAsync(null);
        }
        
        public void ActivateKeyAsync(object userState) {
            // activateKeyCallback is created once and wraps OnActivateKeyOperationCompleted.
            if ((this.activateKeyCallback == null)) {
                this.activateKeyCallback = new System.Threading.SendOrPostCallback(this.OnActivateKeyOperationCompleted);
            }
            // Queues the request and returns immediately.
            this.InvokeAsync(StringResources.GetString(138723), new object[0], this.activateKeyCallback, userState);
        }
        
        private void OnActivateKeyOperationCompleted(object arg) {
            // Only an attached activateKeyCompleted handler sees the outcome.
            if ((this.activateKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activateKeyCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a key string and a date with the QlmSoapHeaderValue header and returns the
        /// service's response string.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/RenewSubscription", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        public string RenewSubscription(string eActivationKey, System.DateTime expDate) {
            // expDate is written as an xs:dateTime; its DateTimeKind decides whether a UTC marker,
            // a local offset or no offset is sent.
            object[] results = this.Invoke(StringResources.GetString(138624), new object[] {
                        eActivationKey,
                        expDate});
            // The response string comes back in slot 0.
            return ((string)(results[0]));
        }

        public System.IAsyncResult BeginRenewSubscription(string eActivationKey, System.DateTime expDate, System.AsyncCallback callback, object asyncState) {
            // Same two values in the same order as the blocking form, so both forms send the same
            // request.
            return this.BeginInvoke(StringResources.GetString(138660), new object[] {
                        eActivationKey,
                        expDate}, callback, asyncState);
        }

        public string EndRenewSubscription(System.IAsyncResult asyncResult) {
            // Waits if needed, then returns the response string or rethrows the request's failure.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        /// <summary>
        /// Forwards both values with a null userState to the overload that takes one.
        /// </summary>
        public void RenewSubscriptionAsync(string eActivationKey, System.DateTime expDate) {
            this.RenewSubscriptionAsync(eActivationKey, expDate, null);
        }
    }
}
