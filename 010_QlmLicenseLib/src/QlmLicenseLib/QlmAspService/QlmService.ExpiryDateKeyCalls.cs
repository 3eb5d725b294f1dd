/*
 * Client-side SOAP calls to a remote licensing web service, covering three jobs: creating
 * activation keys that carry an expiry date, updating an order's status, and adding or updating
 * customer records. Each remote operation comes in up to four shapes that share one wire format.
 * The first is a blocking call through Invoke. The second is a Begin/End pair through BeginInvoke
 * and EndInvoke. The third is an event-style Async call through InvokeAsync, whose completion goes
 * through a cached SendOrPostCallback to a private On...Completed handler that raises the matching
 * completed event. Every shape passes the operation name plus an object array of arguments, and
 * every blocking or End method returns the first slot of the response array as a string. Warning
 * 1591 (missing XML doc comment) is switched off for these members and restored after them.
 */
#pragma warning disable 1591

namespace QlmLicenseLib.QlmAspService {
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Starts the CreateActivationKeyFromArgs operation without blocking. The caller learns the
        /// outcome only through the createActivationKeyFromArgsCompleted event. userState comes
        /// back unchanged in that event's arguments, so overlapping calls can be told apart, and
        /// the same object is what CancelAsync takes to cancel this call.
        /// </summary>
        public void CreateActivationKeyFromArgsAsync(string eEmail, QlmArguments qlmArguments, object userState) {
            // The callback delegate is built on first use and then kept in the field, so later
            // calls reuse one delegate instead of allocating a new one each time.
            if ((this.createActivationKeyFromArgsCallback == null)) {
                this.createActivationKeyFromArgsCallback = new System.Threading.SendOrPostCallback(this.OnCreateActivationKeyFromArgsCompleted);
            }
            // InvokeAsync uses the operation name to find the attributed method of that name for
            // its SOAP settings. The string and the argument order must therefore match that
            // method's signature: the array {eEmail, qlmArguments} is serialized against its
            // parameters in that order.
            this.InvokeAsync("CreateActivationKeyFromArgs", new object[] {
                        eEmail,
                        qlmArguments}, this.createActivationKeyFromArgsCallback, userState);
        }
        
        /// <summary>
        /// Runs when InvokeAsync finishes, on the synchronization context captured when the call
        /// started (the UI thread in a Windows Forms or WPF app), so event handlers may touch that
        /// thread's objects directly.
        /// </summary>
        private void OnCreateActivationKeyFromArgsCompleted(object arg) {
            // With no subscriber the result, including any error, is dropped without a trace,
            // because the completed event is the only way this path reports back.
            if ((this.createActivationKeyFromArgsCompleted != null)) {
                // InvokeAsync hands its completion callback an InvokeCompletedEventArgs, which is
                // why this cast from object holds.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Repackages Results, Error, Cancelled and UserState into the operation's own
                // event-args type, with this proxy as sender. A failed call arrives here as a
                // non-null Error rather than as a thrown exception.
                this.createActivationKeyFromArgsCompleted(this, new CreateActivationKeyFromArgsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// SoapHeader sends the object held by the member named QlmSoapHeaderValue as a request
        /// header, read at the moment of the call. SoapDocumentMethod fixes the SOAPAction, both
        /// namespaces, literal use and wrapped parameters, so each argument becomes a child element
        /// of one wrapper element named after the operation. The return attribute reads the result
        /// from an element named response.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/CreateActivationKeyWithExpiryDateEx3", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string CreateActivationKeyWithExpiryDateEx3(string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic) {
            // Invoke blocks until the reply arrives and throws on a SOAP fault or transport
            // failure. It serializes these seventeen values by position against this method's
            // parameters, so reordering or dropping an entry sends values under the wrong element
            // names. The name string must equal this method's name, because Invoke finds the
            // attributes above through it.
            object[] results = this.Invoke("CreateActivationKeyWithExpiryDateEx3", new object[] {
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
                        generic});
            // With a wrapped response the return value sits first in the results array, so
            // results[0] holds the text of the response element. A null in that slot casts to a
            // null string rather than throwing.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the same Ex3 operation in the Begin/End style. callback runs once the reply is
        /// in, and asyncState is handed back through the returned IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginCreateActivationKeyWithExpiryDateEx3(string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, System.AsyncCallback callback, object asyncState) {
            // BeginInvoke takes the argument array in the same order as the blocking call and uses
            // that method's attributes by name, so the two lists must change together when a
            // parameter is added.
            return this.BeginInvoke("CreateActivationKeyWithExpiryDateEx3", new object[] {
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
                        generic}, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes a call started by BeginCreateActivationKeyWithExpiryDateEx3, and blocks if the
        /// reply has not arrived yet.
        /// </summary>
        public string EndCreateActivationKeyWithExpiryDateEx3(System.IAsyncResult asyncResult) {
            // EndInvoke rethrows any fault or transport error raised while the call was running,
            // so failures on the Begin side surface at this point and not in the callback.
            object[] results = this.EndInvoke(asyncResult);
            // Takes the string result from the first slot, exactly as the blocking call does.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Overload that passes a null userState, so the completed event cannot tell overlapping
        /// Ex3 calls apart by state.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx3Async(string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic) {
            this.CreateActivationKeyWithExpiryDateEx3Async(eEmail, productID, majorVersion, minorVersion, features, numKeysToCreate, quantity, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, generic, null);
        }
        
        /// <summary>
        /// Event-style form of the Ex3 call. Its outcome arrives only through the
        /// createActivationKeyWithExpiryDateEx3Completed event, carrying userState back unchanged.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx3Async(string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, object userState) {
            // Built once and kept, so repeated Ex3 calls share one delegate.
            if ((this.createActivationKeyWithExpiryDateEx3Callback == null)) {
                this.createActivationKeyWithExpiryDateEx3Callback = new System.Threading.SendOrPostCallback(this.OnCreateActivationKeyWithExpiryDateEx3Completed);
            }
            // The same seventeen arguments in the same order as the blocking Ex3 method, because
            // InvokeAsync serializes them against that method's parameters.
            this.InvokeAsync("CreateActivationKeyWithExpiryDateEx3", new object[] {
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
                        generic}, this.createActivationKeyWithExpiryDateEx3Callback, userState);
        }
        
        /// <summary>
        /// Bridges the generic InvokeAsync completion to the public event for the Ex3 operation.
        /// </summary>
        private void OnCreateActivationKeyWithExpiryDateEx3Completed(object arg) {
            // Skipped when nothing has subscribed, which means the reply and any error are lost.
            if ((this.createActivationKeyWithExpiryDateEx3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error, Cancelled and UserState are copied unchanged, so a handler should check
                // Error and Cancelled before relying on Results.
                this.createActivationKeyWithExpiryDateEx3Completed(this, new CreateActivationKeyWithExpiryDateEx3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same header and binding settings as the Ex3 operation, under its own SOAPAction.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/CreateActivationKeyWithExpiryDateEx2", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string CreateActivationKeyWithExpiryDateEx2(string eEmail, int productID, int majorVersion, int minorVersion, string features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            // Thirteen arguments. Compared with Ex3 there are no numKeysToCreate,
            // numFloatingSeats, maintenance or generic entries, and features is a string here. The
            // positions must match the parameter list exactly.
            object[] results = this.Invoke("CreateActivationKeyWithExpiryDateEx2", new object[] {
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
                        expiryDuration});
            // Reads the response element's text from the first slot, as the other operations do.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of the Ex2 pair. The returned IAsyncResult must be passed to
        /// EndCreateActivationKeyWithExpiryDateEx2 to get the key text or the error.
        /// </summary>
        public System.IAsyncResult BeginCreateActivationKeyWithExpiryDateEx2(string eEmail, int productID, int majorVersion, int minorVersion, string features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateActivationKeyWithExpiryDateEx2", new object[] {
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
                        expiryDuration}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for the Ex2 reply if it is still pending, then either rethrows the failure or
        /// returns the string.
        /// </summary>
        public string EndCreateActivationKeyWithExpiryDateEx2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null-state overload of the event-style Ex2 call.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx2Async(string eEmail, int productID, int majorVersion, int minorVersion, string features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            this.CreateActivationKeyWithExpiryDateEx2Async(eEmail, productID, majorVersion, minorVersion, features, quantity, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, null);
        }
        
        /// <summary>
        /// Sends the result to the createActivationKeyWithExpiryDateEx2Completed event, with
        /// userState handed back so the handler can match it to this call.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx2Async(string eEmail, int productID, int majorVersion, int minorVersion, string features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, object userState) {
            // Lazily created and then reused for every later Ex2 call on this proxy.
            if ((this.createActivationKeyWithExpiryDateEx2Callback == null)) {
                this.createActivationKeyWithExpiryDateEx2Callback = new System.Threading.SendOrPostCallback(this.OnCreateActivationKeyWithExpiryDateEx2Completed);
            }
            // Argument order mirrors the blocking Ex2 method so InvokeAsync can map each value to
            // its element.
            this.InvokeAsync("CreateActivationKeyWithExpiryDateEx2", new object[] {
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
                        expiryDuration}, this.createActivationKeyWithExpiryDateEx2Callback, userState);
        }
        
        /// <summary>
        /// Turns the generic completion into Ex2-specific event args when a handler is attached.
        /// </summary>
        private void OnCreateActivationKeyWithExpiryDateEx2Completed(object arg) {
            if ((this.createActivationKeyWithExpiryDateEx2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createActivationKeyWithExpiryDateEx2Completed(this, new CreateActivationKeyWithExpiryDateEx2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// A third expiry-date variant, with the same header and binding settings. It differs from
        /// Ex2 only in taking features as an int array rather than a string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/CreateActivationKeyWithExpiryDate", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string CreateActivationKeyWithExpiryDate(string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            // Thirteen arguments in the same positions as Ex2. The features entry is an int array,
            // for example {1, 4}, that the serializer writes as a list of elements inside the
            // features element.
            object[] results = this.Invoke("CreateActivationKeyWithExpiryDate", new object[] {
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
                        expiryDuration});
            // First slot of the response array, cast to string.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half for the int-array variant. The argument array must stay identical in order to
        /// the blocking method's.
        /// </summary>
        public System.IAsyncResult BeginCreateActivationKeyWithExpiryDate(string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateActivationKeyWithExpiryDate", new object[] {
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
                        expiryDuration}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the Begin call, rethrowing any fault, and returns the response text.
        /// </summary>
        public string EndCreateActivationKeyWithExpiryDate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload below.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateAsync(string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            this.CreateActivationKeyWithExpiryDateAsync(eEmail, productID, majorVersion, minorVersion, features, quantity, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, null);
        }
        
        /// <summary>
        /// Event-style form of this operation. The result is delivered only to
        /// createActivationKeyWithExpiryDateCompleted.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateAsync(string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, object userState) {
            if ((this.createActivationKeyWithExpiryDateCallback == null)) {
                this.createActivationKeyWithExpiryDateCallback = new System.Threading.SendOrPostCallback(this.OnCreateActivationKeyWithExpiryDateCompleted);
            }
            this.InvokeAsync("CreateActivationKeyWithExpiryDate", new object[] {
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
                        expiryDuration}, this.createActivationKeyWithExpiryDateCallback, userState);
        }
        
        /// <summary>
        /// Raises the completed event for the int-array variant, if any handler is attached.
        /// </summary>
        private void OnCreateActivationKeyWithExpiryDateCompleted(object arg) {
            if ((this.createActivationKeyWithExpiryDateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createActivationKeyWithExpiryDateCompleted(this, new CreateActivationKeyWithExpiryDateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Updates an order's status. The status code is sent unchecked, so any int value reaches
        /// the service.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/UpdateOrderStatus", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpdateOrderStatus(string eOrderID, int orderStatus) {
            // Example: UpdateOrderStatus("A1", 2) sends a wrapper holding the child elements
            // eOrderID and orderStatus in that order, then returns the text of the response
            // element.
            object[] results = this.Invoke("UpdateOrderStatus", new object[] {
                        eOrderID,
                        orderStatus});
            // Returns the first slot of the reply as a string.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of UpdateOrderStatus. callback and asyncState go through BeginInvoke
        /// unchanged.
        /// </summary>
        public System.IAsyncResult BeginUpdateOrderStatus(string eOrderID, int orderStatus, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateOrderStatus", new object[] {
                        eOrderID,
                        orderStatus}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends the UpdateOrderStatus call, surfacing any failure as an exception here.
        /// </summary>
        public string EndUpdateOrderStatus(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null-state overload of the event-style UpdateOrderStatus call.
        /// </summary>
        public void UpdateOrderStatusAsync(string eOrderID, int orderStatus) {
            this.UpdateOrderStatusAsync(eOrderID, orderStatus, null);
        }
        
        /// <summary>
        /// Keeps its cached delegate in operationCallback239, not in a field named after the
        /// operation as the other operations here do. A rename has to keep the null check, the
        /// assignment and the InvokeAsync argument pointing at the same field.
        /// </summary>
        public void UpdateOrderStatusAsync(string eOrderID, int orderStatus, object userState) {
            // Built only on the first event-style UpdateOrderStatus call.
            if ((this.operationCallback239 == null)) {
                this.operationCallback239 = new System.Threading.SendOrPostCallback(this.OnUpdateOrderStatusCompleted);
            }
            // Two arguments, in the same order as the blocking method.
            this.InvokeAsync("UpdateOrderStatus", new object[] {
                        eOrderID,
                        orderStatus}, this.operationCallback239, userState);
        }
        
        /// <summary>
        /// Delivers the UpdateOrderStatus outcome to updateOrderStatusCompleted, if anyone
        /// subscribed.
        /// </summary>
        private void OnUpdateOrderStatusCompleted(object arg) {
            // Without a subscriber the outcome is discarded here.
            if ((this.updateOrderStatusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateOrderStatusCompleted(this, new UpdateOrderStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// AddUserEx5 sends the customer as one QlmCustomerInfo object, serialized as nested
        /// elements, plus two flags.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/AddUserEx5", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AddUserEx5(QlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount) {
            // Three arguments: the customer object, updateIfExists and createUserAccount, in that
            // order. Swapping the two bools would still compile but would send each value under
            // the other element's name.
            object[] results = this.Invoke("AddUserEx5", new object[] {
                        customerInfo,
                        updateIfExists,
                        createUserAccount});
            // The service's reply string comes from the first slot.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of AddUserEx5. The three arguments keep the blocking method's order.
        /// </summary>
        public System.IAsyncResult BeginAddUserEx5(QlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddUserEx5", new object[] {
                        customerInfo,
                        updateIfExists,
                        createUserAccount}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes AddUserEx5 and returns its string, or rethrows the failure.
        /// </summary>
        public string EndAddUserEx5(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState, so results of concurrent AddUserEx5 calls cannot be told apart
        /// by state.
        /// </summary>
        public void AddUserEx5Async(QlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount) {
            this.AddUserEx5Async(customerInfo, updateIfExists, createUserAccount, null);
        }
        
        /// <summary>
        /// Event-style AddUserEx5. The result reaches the addUserEx5Completed event only.
        /// </summary>
        public void AddUserEx5Async(QlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount, object userState) {
            // Delegate cached on first use.
            if ((this.addUserEx5Callback == null)) {
                this.addUserEx5Callback = new System.Threading.SendOrPostCallback(this.OnAddUserEx5Completed);
            }
            this.InvokeAsync("AddUserEx5", new object[] {
                        customerInfo,
                        updateIfExists,
                        createUserAccount}, this.addUserEx5Callback, userState);
        }
        
        /// <summary>
        /// Maps the completion onto AddUserEx5CompletedEventArgs when a handler is attached.
        /// </summary>
        private void OnAddUserEx5Completed(object arg) {
            if ((this.addUserEx5Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addUserEx5Completed(this, new AddUserEx5CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same customer-object form as Ex5, but without the createUserAccount flag.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/AddUserEx4", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AddUserEx4(QlmCustomerInfo customerInfo, bool updateIfExists) {
            // Two arguments: the customer object, then updateIfExists.
            object[] results = this.Invoke("AddUserEx4", new object[] {
                        customerInfo,
                        updateIfExists});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of AddUserEx4.
        /// </summary>
        public System.IAsyncResult BeginAddUserEx4(QlmCustomerInfo customerInfo, bool updateIfExists, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddUserEx4", new object[] {
                        customerInfo,
                        updateIfExists}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends AddUserEx4 and returns the first reply slot as a string.
        /// </summary>
        public string EndAddUserEx4(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null-state overload for the event-style AddUserEx4.
        /// </summary>
        public void AddUserEx4Async(QlmCustomerInfo customerInfo, bool updateIfExists) {
            this.AddUserEx4Async(customerInfo, updateIfExists, null);
        }
        
        /// <summary>
        /// Event-style AddUserEx4, reporting through addUserEx4Completed.
        /// </summary>
        public void AddUserEx4Async(QlmCustomerInfo customerInfo, bool updateIfExists, object userState) {
            if ((this.addUserEx4Callback == null)) {
                this.addUserEx4Callback = new System.Threading.SendOrPostCallback(this.OnAddUserEx4Completed);
            }
            this.InvokeAsync("AddUserEx4", new object[] {
                        customerInfo,
                        updateIfExists}, this.addUserEx4Callback, userState);
        }
        
        /// <summary>
        /// Raises addUserEx4Completed with the copied results, if any handler is attached.
        /// </summary>
        private void OnAddUserEx4Completed(object arg) {
            if ((this.addUserEx4Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addUserEx4Completed(this, new AddUserEx4CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// AddUserEx3 takes the customer as nineteen separate values instead of a QlmCustomerInfo
        /// object. Among the flat-field variants here it is the only one with organizationID.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/AddUserEx3", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AddUserEx3(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent, int organizationID) {
            // All nineteen values are positional. Swapping two string entries, such as
            // customerCity and customerState, would still compile but would put each value under
            // the other element.
            object[] results = this.Invoke("AddUserEx3", new object[] {
                        customerName,
                        eCustomerEmail,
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
                        updateIfExists,
                        privacyConsent,
                        organizationID});
            // The reply is read from the first slot, as in the other add-user calls.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of AddUserEx3. Its argument list has to mirror the blocking method entry for
        /// entry.
        /// </summary>
        public System.IAsyncResult BeginAddUserEx3(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent, int organizationID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddUserEx3", new object[] {
                        customerName,
                        eCustomerEmail,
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
                        updateIfExists,
                        privacyConsent,
                        organizationID}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends AddUserEx3, rethrowing any fault raised during the call.
        /// </summary>
        public string EndAddUserEx3(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full AddUserEx3Async overload.
        /// </summary>
        public void AddUserEx3Async(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent, int organizationID) {
            this.AddUserEx3Async(customerName, eCustomerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, updateIfExists, privacyConsent, organizationID, null);
        }
        
        /// <summary>
        /// Event-style AddUserEx3, delivering its outcome through addUserEx3Completed.
        /// </summary>
        public void AddUserEx3Async(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent, int organizationID, object userState) {
            if ((this.addUserEx3Callback == null)) {
                this.addUserEx3Callback = new System.Threading.SendOrPostCallback(this.OnAddUserEx3Completed);
            }
            this.InvokeAsync("AddUserEx3", new object[] {
                        customerName,
                        eCustomerEmail,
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
                        updateIfExists,
                        privacyConsent,
                        organizationID}, this.addUserEx3Callback, userState);
        }
        
        /// <summary>
        /// Forwards the AddUserEx3 completion to its event when a handler is attached.
        /// </summary>
        private void OnAddUserEx3Completed(object arg) {
            if ((this.addUserEx3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addUserEx3Completed(this, new AddUserEx3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Eighteen flat fields: the same as AddUserEx3 without organizationID, ending with
        /// privacyConsent.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/AddUserEx2", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AddUserEx2(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent) {
            // The order ends with updateIfExists and privacyConsent. Both are bools, so a swap
            // would go unnoticed by the compiler.
            object[] results = this.Invoke("AddUserEx2", new object[] {
                        customerName,
                        eCustomerEmail,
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
                        updateIfExists,
                        privacyConsent});
            // String result from the first slot.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of AddUserEx2, with the same eighteen entries in the same order.
        /// </summary>
        public System.IAsyncResult BeginAddUserEx2(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddUserEx2", new object[] {
                        customerName,
                        eCustomerEmail,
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
                        updateIfExists,
                        privacyConsent}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes AddUserEx2 and returns its string.
        /// </summary>
        public string EndAddUserEx2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null-state overload for the event-style AddUserEx2.
        /// </summary>
        public void AddUserEx2Async(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent) {
            this.AddUserEx2Async(customerName, eCustomerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, updateIfExists, privacyConsent, null);
        }
        
        /// <summary>
        /// Event-style AddUserEx2, reporting through addUserEx2Completed.
        /// </summary>
        public void AddUserEx2Async(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent, object userState) {
            if ((this.addUserEx2Callback == null)) {
                this.addUserEx2Callback = new System.Threading.SendOrPostCallback(this.OnAddUserEx2Completed);
            }
            this.InvokeAsync("AddUserEx2", new object[] {
                        customerName,
                        eCustomerEmail,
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
                        updateIfExists,
                        privacyConsent}, this.addUserEx2Callback, userState);
        }
        
        /// <summary>
        /// Raises addUserEx2Completed when a handler is attached.
        /// </summary>
        private void OnAddUserEx2Completed(object arg) {
            if ((this.addUserEx2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addUserEx2Completed(this, new AddUserEx2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Seventeen flat fields: the same as AddUserEx2 without privacyConsent.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/AddUserEx", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AddUserEx(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists) {
            // Positional argument list ending with affiliateID and updateIfExists.
            object[] results = this.Invoke("AddUserEx", new object[] {
                        customerName,
                        eCustomerEmail,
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
                        updateIfExists});
            // First reply slot cast to string.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of AddUserEx. The argument order follows the blocking method.
        /// </summary>
        public System.IAsyncResult BeginAddUserEx(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddUserEx", new object[] {
                        customerName,
                        eCustomerEmail,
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
                        updateIfExists}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends AddUserEx and returns its string, or rethrows the failure.
        /// </summary>
        public string EndAddUserEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload below.
        /// </summary>
        public void AddUserExAsync(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists) {
            this.AddUserExAsync(customerName, eCustomerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, updateIfExists, null);
        }
        
        /// <summary>
        /// Event-style AddUserEx, reporting only through addUserExCompleted.
        /// </summary>
        public void AddUserExAsync(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, object userState) {
            if ((this.addUserExCallback == null)) {
                this.addUserExCallback = new System.Threading.SendOrPostCallback(this.OnAddUserExCompleted);
            }
            this.InvokeAsync("AddUserEx", new object[] {
                        customerName,
                        eCustomerEmail,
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
                        updateIfExists}, this.addUserExCallback, userState);
        }
        
        /// <summary>
        /// Delivers the AddUserEx completion to addUserExCompleted, if a handler is attached.
        /// Otherwise both the result and any error are dropped.
        /// </summary>
        private void OnAddUserExCompleted(object arg) {
            if ((this.addUserExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addUserExCompleted(this, new AddUserExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}

#pragma warning restore 1591
