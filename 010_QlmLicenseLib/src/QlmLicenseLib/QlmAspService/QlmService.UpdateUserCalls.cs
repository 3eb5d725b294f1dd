#pragma warning disable 1591

namespace QlmLicenseLib.QlmAspService
{
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Xml.Serialization;


    /// <remarks/>
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public System.IAsyncResult BeginIssueActivationKeyEx2(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, System.AsyncCallback callback, object asyncState) {
            // Starts IssueActivationKeyEx2 without blocking. BeginInvoke finds this class's
            // attributed IssueActivationKeyEx2 method by name and takes the SOAP action and
            // element layout from it. The 19 values must keep this order. The returned
            // IAsyncResult carries asyncState and must later go to EndIssueActivationKeyEx2.
            // callback, when not null, runs once the reply or failure arrives.
            return this.BeginInvoke("IssueActivationKeyEx2", new object[] {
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
                        comment}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndIssueActivationKeyEx2(System.IAsyncResult asyncResult) {
            // EndInvoke blocks until the call begun by BeginIssueActivationKeyEx2 has finished. It
            // rethrows any SOAP fault or transport error from that call, so failures surface here
            // and not in the Begin method.
            object[] results = this.EndInvoke(asyncResult);
            // The wrapped reply has one return element and no out parameters, so slot 0 holds the
            // whole answer. If the server sends no value, slot 0 is null and the string cast
            // yields null rather than throwing.
            return ((string)(results[0]));
        }

        /// <remarks/>
        public void IssueActivationKeyEx2Async(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment) {
            // Forwards to the overload below with a null userState, so the completed event reports
            // UserState as null and the call cannot be singled out by a state object.
            this.IssueActivationKeyEx2Async(eEmail, productId, majorVersion, minorVersion, numKeysToIssue, numSeats, numFloatingSeats, maintenance, generic, multipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, comment, null);
        }
        
        /// <remarks/>
        public void IssueActivationKeyEx2Async(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, object userState) {
            // The delegate is built on the first Ex2 async call and kept in the field, so later
            // calls reuse one delegate per client instance instead of allocating a new one each
            // time.
            if ((this.issueActivationKeyEx2Callback == null)) {
                // Binding to this instance's handler means a completion reaches only the
                // issueActivationKeyEx2Completed subscribers on this same client object.
                this.issueActivationKeyEx2Callback = new System.Threading.SendOrPostCallback(this.OnIssueActivationKeyEx2Completed);
            }
            // InvokeAsync returns immediately and later posts the outcome through the cached
            // callback on the context captured at call time, which can be a UI thread. Values are
            // matched to SOAP elements by position, so reordering this array sends data under the
            // wrong names. userState comes back on the event args and can be passed to
            // CancelAsync.
            this.InvokeAsync("IssueActivationKeyEx2", new object[] {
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
                        comment}, this.issueActivationKeyEx2Callback, userState);
        }
        
        /// <summary>
        /// Target of the cached SendOrPostCallback. The parameter is typed object because that
        /// delegate type requires it; InvokeAsync supplies an InvokeCompletedEventArgs.
        /// </summary>
        private void OnIssueActivationKeyEx2Completed(object arg) {
            // When nobody has subscribed, the reply is discarded, including any Error, with no
            // exception and no trace.
            if ((this.issueActivationKeyEx2Completed != null)) {
                // The cast holds because this method is registered only as the InvokeAsync
                // completion callback for IssueActivationKeyEx2.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are copied into the operation-specific
                // args type, so handlers can check Error and Cancelled before they use the string
                // result. The sender passed is this client.
                this.issueActivationKeyEx2Completed(this, new IssueActivationKeyEx2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/IssueActivationKeyEx3", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string IssueActivationKeyEx3(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel) {
            // Blocking call. Invoke serializes the 20 values as a document/literal wrapped request
            // and adds the current content of the QlmSoapHeaderValue member as a SOAP header. It
            // waits for the reply and throws on a fault or transport failure instead of returning.
            // The parameter list extends Ex2's by one trailing licenseModel int.
            object[] results = this.Invoke("IssueActivationKeyEx3", new object[] {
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
                        comment,
                        licenseModel});
            // Unwraps the element named "results" by the return attribute; a missing value gives
            // null, not an exception.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginIssueActivationKeyEx3(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, System.AsyncCallback callback, object asyncState) {
            // Asynchronous start of Ex3 that sends the same 20 values in the same order as the
            // blocking IssueActivationKeyEx3. Pair it with EndIssueActivationKeyEx3 to get the
            // result or the error.
            return this.BeginInvoke("IssueActivationKeyEx3", new object[] {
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
                        comment,
                        licenseModel}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndIssueActivationKeyEx3(System.IAsyncResult asyncResult) {
            // Pass only the IAsyncResult that BeginIssueActivationKeyEx3 returned. A fault raised
            // during the call is thrown from this line.
            object[] results = this.EndInvoke(asyncResult);
            // Same single-slot unwrap as the blocking form, so both paths yield the same string
            // for the same reply.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void IssueActivationKeyEx3Async(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel) {
            // Convenience overload that fills userState with null; licenseModel is still forwarded
            // in twentieth position.
            this.IssueActivationKeyEx3Async(eEmail, productId, majorVersion, minorVersion, numKeysToIssue, numSeats, numFloatingSeats, maintenance, generic, multipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, comment, licenseModel, null);
        }
        
        /// <remarks/>
        public void IssueActivationKeyEx3Async(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, object userState) {
            // The Ex3 completion delegate is cached separately from Ex2's, so each operation's
            // completions go to their own handler and event.
            if ((this.issueActivationKeyEx3Callback == null)) {
                // Created lazily on the first Ex3 async call and reused on every later one for
                // this instance.
                this.issueActivationKeyEx3Callback = new System.Threading.SendOrPostCallback(this.OnIssueActivationKeyEx3Completed);
            }
            // Non-blocking send of the same 20 values. Because the order must mirror
            // IssueActivationKeyEx3's signature, licenseModel stays last. The outcome arrives on
            // issueActivationKeyEx3Completed together with userState.
            this.InvokeAsync("IssueActivationKeyEx3", new object[] {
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
                        comment,
                        licenseModel}, this.issueActivationKeyEx3Callback, userState);
        }
        
        /// <summary>
        /// Handles the posted completion of IssueActivationKeyEx3 on the captured context.
        /// </summary>
        private void OnIssueActivationKeyEx3Completed(object arg) {
            // With no subscriber, the Ex3 result and any error are dropped.
            if ((this.issueActivationKeyEx3Completed != null)) {
                // InvokeAsync always hands this callback an InvokeCompletedEventArgs, so the cast
                // does not fail on this path.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the raw completion in IssueActivationKeyEx3CompletedEventArgs and raises
                // the event with this client as the sender.
                this.issueActivationKeyEx3Completed(this, new IssueActivationKeyEx3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/IssueActivationKeyEx4", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string IssueActivationKeyEx4(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            // Blocking Ex4 call with 21 values: Ex3's 20 plus productProperties, a string placed
            // last. A null string is serialized by the XML serializer's rules for null strings
            // rather than rejected here. The header content and the namespace come from the
            // attributes above.
            object[] results = this.Invoke("IssueActivationKeyEx4", new object[] {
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
                        comment,
                        licenseModel,
                        productProperties});
            // Returns the "results" element as a string, or null when the reply carries none.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginIssueActivationKeyEx4(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties, System.AsyncCallback callback, object asyncState) {
            // Begin form of Ex4. The array must match the blocking method's 21-parameter layout,
            // because BeginInvoke takes its serialization metadata from that attributed method.
            return this.BeginInvoke("IssueActivationKeyEx4", new object[] {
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
                        comment,
                        licenseModel,
                        productProperties}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndIssueActivationKeyEx4(System.IAsyncResult asyncResult) {
            // Completes a call begun by BeginIssueActivationKeyEx4, blocking if it is still
            // running and rethrowing any failure.
            object[] results = this.EndInvoke(asyncResult);
            // Slot 0 is the only return value of the wrapped response.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void IssueActivationKeyEx4Async(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            // Forwards with a null userState to the 22-argument overload.
            this.IssueActivationKeyEx4Async(eEmail, productId, majorVersion, minorVersion, numKeysToIssue, numSeats, numFloatingSeats, maintenance, generic, multipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, comment, licenseModel, productProperties, null);
        }
        
        /// <remarks/>
        public void IssueActivationKeyEx4Async(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties, object userState) {
            // Lazily creates the Ex4 completion delegate, once per instance, the first time the
            // event-based form is used.
            if ((this.issueActivationKeyEx4Callback == null)) {
                // Points at OnIssueActivationKeyEx4Completed so the reply is raised on
                // issueActivationKeyEx4Completed.
                this.issueActivationKeyEx4Callback = new System.Threading.SendOrPostCallback(this.OnIssueActivationKeyEx4Completed);
            }
            // Queues the Ex4 request without waiting. productProperties stays in final position
            // after licenseModel, matching the attributed signature, and userState is returned
            // with the completion.
            this.InvokeAsync("IssueActivationKeyEx4", new object[] {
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
                        comment,
                        licenseModel,
                        productProperties}, this.issueActivationKeyEx4Callback, userState);
        }
        
        /// <summary>
        /// Runs when the Ex4 request finishes, succeeds, fails or is cancelled; all three outcomes
        /// come through this one method.
        /// </summary>
        private void OnIssueActivationKeyEx4Completed(object arg) {
            // The event field is read once for the check; without a subscriber nothing happens.
            if ((this.issueActivationKeyEx4Completed != null)) {
                // The posted argument is the InvokeCompletedEventArgs built by the base class for
                // this call.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // A failed call still raises the event, with Error set, so handlers, not this
                // method, decide how to react.
                this.issueActivationKeyEx4Completed(this, new IssueActivationKeyEx4CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/IssueActivationKeyEx5", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string IssueActivationKeyEx5(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, System.DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            // Ex5 keeps Ex4's 21-value shape, but the eighth value is maintenancePlanExpiryDate, a
            // DateTime, where Ex2 to Ex4 send a bool maintenance flag. Since DateTime is a value
            // type, a date is always serialized and cannot be left out. Invoke blocks and throws
            // on failure.
            object[] results = this.Invoke("IssueActivationKeyEx5", new object[] {
                        eEmail,
                        productId,
                        majorVersion,
                        minorVersion,
                        numKeysToIssue,
                        numSeats,
                        numFloatingSeats,
                        maintenancePlanExpiryDate,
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
                        comment,
                        licenseModel,
                        productProperties});
            // Returns the reply's "results" element, null when absent.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginIssueActivationKeyEx5(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, System.DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties, System.AsyncCallback callback, object asyncState) {
            // Begin form of Ex5. The DateTime must stay in eighth position, between
            // numFloatingSeats and generic, or the server receives values under the wrong element
            // names.
            return this.BeginInvoke("IssueActivationKeyEx5", new object[] {
                        eEmail,
                        productId,
                        majorVersion,
                        minorVersion,
                        numKeysToIssue,
                        numSeats,
                        numFloatingSeats,
                        maintenancePlanExpiryDate,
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
                        comment,
                        licenseModel,
                        productProperties}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndIssueActivationKeyEx5(System.IAsyncResult asyncResult) {
            // Ends an Ex5 call and surfaces any exception it produced.
            object[] results = this.EndInvoke(asyncResult);
            // Casts the single returned value; this form and the blocking form decode the reply
            // the same way.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void IssueActivationKeyEx5Async(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, System.DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            // Null-userState shortcut for the event-based Ex5 call.
            this.IssueActivationKeyEx5Async(eEmail, productId, majorVersion, minorVersion, numKeysToIssue, numSeats, numFloatingSeats, maintenancePlanExpiryDate, generic, multipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, comment, licenseModel, productProperties, null);
        }
        
        /// <remarks/>
        public void IssueActivationKeyEx5Async(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, System.DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties, object userState) {
            // For Ex5 the cached completion delegate lives in the field opt; it follows the same
            // create-once, reuse-after pattern.
            if ((this.opt == null)) {
                // Bound to OnIssueActivationKeyEx5Completed, so Ex5 replies are raised on
                // issueActivationKeyEx5Completed.
                this.opt = new System.Threading.SendOrPostCallback(this.OnIssueActivationKeyEx5Completed);
            }
            // Sends Ex5 asynchronously with the same 21 values in blocking-method order and the
            // delegate from opt, returning before the server replies.
            this.InvokeAsync("IssueActivationKeyEx5", new object[] {
                        eEmail,
                        productId,
                        majorVersion,
                        minorVersion,
                        numKeysToIssue,
                        numSeats,
                        numFloatingSeats,
                        maintenancePlanExpiryDate,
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
                        comment,
                        licenseModel,
                        productProperties}, this.opt, userState);
        }
        
        /// <summary>
        /// Completion entry point for Ex5, invoked through the delegate stored in opt.
        /// </summary>
        private void OnIssueActivationKeyEx5Completed(object arg) {
            // Ex5 replies with no subscriber are ignored.
            if ((this.issueActivationKeyEx5Completed != null)) {
                // The base class posts an InvokeCompletedEventArgs, which this cast relies on.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Produces IssueActivationKeyEx5CompletedEventArgs from the four raw completion
                // fields and raises the event.
                this.issueActivationKeyEx5Completed(this, new IssueActivationKeyEx5CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/UpdateUser", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpdateUser(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList) {
            // Blocking customer update with 16 values: ePreviousEmail first, then the customer
            // fields, ending with the includeInMailList bool, which is always sent because it is a
            // value type. The request carries the QlmSoapHeaderValue header. The reply element
            // here is named "response", not "results", as set by the return attribute.
            object[] results = this.Invoke("UpdateUser", new object[] {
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
                        includeInMailList});
            // Returns the "response" element; null if the service sends none.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUpdateUser(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, System.AsyncCallback callback, object asyncState) {
            // Begin form of UpdateUser with the same 16-value order. ePreviousEmail and
            // customerEmail travel as separate elements, so swapping them changes what the server
            // receives.
            return this.BeginInvoke("UpdateUser", new object[] {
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
                        includeInMailList}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndUpdateUser(System.IAsyncResult asyncResult) {
            // Waits for the UpdateUser call to finish and rethrows any fault it raised.
            object[] results = this.EndInvoke(asyncResult);
            // Slot 0 is the "response" string; there are no further result slots.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateUserAsync(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList) {
            // Calls the overload below with userState set to null.
            this.UpdateUserAsync(ePreviousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, null);
        }
        
        /// <remarks/>
        public void UpdateUserAsync(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, object userState) {
            // Cached delegate for UpdateUser's event-based path, stored in operationCallback161
            // and created only on first use.
            if ((this.operationCallback161 == null)) {
                // Routes completions to OnUpdateUserCompleted on the context captured when the
                // call started.
                this.operationCallback161 = new System.Threading.SendOrPostCallback(this.OnUpdateUserCompleted);
            }
            // Non-blocking UpdateUser. It takes the same array as the blocking form, and userState
            // is attached for the completed event and CancelAsync.
            this.InvokeAsync("UpdateUser", new object[] {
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
                        includeInMailList}, this.operationCallback161, userState);
        }
        
        /// <summary>
        /// Receives the finished UpdateUser call from InvokeAsync.
        /// </summary>
        private void OnUpdateUserCompleted(object arg) {
            // No subscriber means the response and any error are dropped.
            if ((this.updateUserCompleted != null)) {
                // The cast matches what InvokeAsync posts to this callback.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises updateUserCompleted with UpdateUserCompletedEventArgs built from the raw
                // results, error, cancellation flag and userState.
                this.updateUserCompleted(this, new UpdateUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/UpdateUserEx", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpdateUserEx(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID) {
            // Blocking UpdateUserEx with 17 values: UpdateUser's 16 plus affiliateID, a string
            // appended after includeInMailList. Faults throw from Invoke.
            object[] results = this.Invoke("UpdateUserEx", new object[] {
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
                        affiliateID});
            // Casts the "response" element to string.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUpdateUserEx(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, System.AsyncCallback callback, object asyncState) {
            // Begin form of UpdateUserEx. affiliateID must remain the seventeenth value to match
            // the attributed method.
            return this.BeginInvoke("UpdateUserEx", new object[] {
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
                        affiliateID}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndUpdateUserEx(System.IAsyncResult asyncResult) {
            // Completes a BeginUpdateUserEx call; errors from the request are thrown here.
            object[] results = this.EndInvoke(asyncResult);
            // Returns the one wrapped response value.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateUserExAsync(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID) {
            // Forwards with null userState.
            this.UpdateUserExAsync(ePreviousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, null);
        }
        
        /// <remarks/>
        public void UpdateUserExAsync(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, object userState) {
            // UpdateUserEx's completion delegate is kept in operationCallback162 and built once
            // per instance.
            if ((this.operationCallback162 == null)) {
                // Routes replies to OnUpdateUserExCompleted.
                this.operationCallback162 = new System.Threading.SendOrPostCallback(this.OnUpdateUserExCompleted);
            }
            // Queues the 17-value UpdateUserEx request and returns at once; the result arrives on
            // updateUserExCompleted.
            this.InvokeAsync("UpdateUserEx", new object[] {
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
                        affiliateID}, this.operationCallback162, userState);
        }
        
        /// <summary>
        /// Completion callback for UpdateUserEx.
        /// </summary>
        private void OnUpdateUserExCompleted(object arg) {
            // Skips everything when no handler is attached.
            if ((this.updateUserExCompleted != null)) {
                // The posted argument is the base class's InvokeCompletedEventArgs.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the outcome in UpdateUserExCompletedEventArgs and raises the event with
                // this client as sender.
                this.updateUserExCompleted(this, new UpdateUserExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/UpdateUserEx2", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpdateUserEx2(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent) {
            // Blocking UpdateUserEx2 with 18 values: UpdateUserEx's 17 plus a privacyConsent bool
            // at the end, which is always transmitted as true or false.
            object[] results = this.Invoke("UpdateUserEx2", new object[] {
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
                        privacyConsent});
            // Returns the "response" string, null if absent.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUpdateUserEx2(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, System.AsyncCallback callback, object asyncState) {
            // Begin form of UpdateUserEx2 using the same 18-value order, with privacyConsent after
            // affiliateID.
            return this.BeginInvoke("UpdateUserEx2", new object[] {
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
                        privacyConsent}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndUpdateUserEx2(System.IAsyncResult asyncResult) {
            // Finishes the UpdateUserEx2 call and propagates its failure, if any.
            object[] results = this.EndInvoke(asyncResult);
            // Single-slot unwrap of the response.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateUserEx2Async(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent) {
            // Null-userState convenience overload.
            this.UpdateUserEx2Async(ePreviousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, privacyConsent, null);
        }
        
        /// <remarks/>
        public void UpdateUserEx2Async(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, object userState) {
            // operationCallback163 holds UpdateUserEx2's completion delegate and is created lazily
            // on the first call.
            if ((this.operationCallback163 == null)) {
                // Binds completion to OnUpdateUserEx2Completed.
                this.operationCallback163 = new System.Threading.SendOrPostCallback(this.OnUpdateUserEx2Completed);
            }
            // Starts UpdateUserEx2 without waiting; the reply and userState arrive on
            // updateUserEx2Completed.
            this.InvokeAsync("UpdateUserEx2", new object[] {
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
                        privacyConsent}, this.operationCallback163, userState);
        }
        
        /// <summary>
        /// Completion handler for UpdateUserEx2.
        /// </summary>
        private void OnUpdateUserEx2Completed(object arg) {
            // Does nothing without a subscriber.
            if ((this.updateUserEx2Completed != null)) {
                // Relies on InvokeAsync posting an InvokeCompletedEventArgs.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises updateUserEx2Completed with a typed wrapper around the raw completion
                // data.
                this.updateUserEx2Completed(this, new UpdateUserEx2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/UpdateUserEx3", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpdateUserEx3(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID) {
            // The operation name comes from StringResources.GetString(127958), not a literal.
            // Invoke looks that string up among this class's web methods to get the serialization
            // layout. This array is laid out for UpdateUserEx3's 19 parameters, with
            // organizationID, an int, after privacyConsent, so it serializes correctly only
            // against a method of that signature.
            object[] results = this.Invoke(StringResources.GetString(127958), new object[] {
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
                        organizationID});
            // Returns the "response" element cast to string.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUpdateUserEx3(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID, System.AsyncCallback callback, object asyncState) {
            // The Begin form also reads the operation name from StringResources, with its own key,
            // 127976, resolved when this call runs. The 19 values keep the same order as the
            // blocking UpdateUserEx3.
            return this.BeginInvoke(StringResources.GetString(127976), new object[] {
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
                        organizationID}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndUpdateUserEx3(System.IAsyncResult asyncResult) {
            // Waits for the UpdateUserEx3 call begun above and rethrows any error from it.
            object[] results = this.EndInvoke(asyncResult);
            // Slot 0 is the only returned value.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateUserEx3Async(string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID) {
            // Forwards all 19 values plus a null userState to the overload that takes a trailing
            // userState parameter.
            this.UpdateUserEx3Async(ePreviousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, privacyConsent, organizationID, null);
        }
    }
}

#pragma warning restore 1591
