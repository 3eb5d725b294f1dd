#pragma warning disable 1591

namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The SoapHeader attribute has the base class serialize the class member named
        /// QlmSoapHeaderValue as a SOAP header on this request. The SoapDocumentMethod attribute
        /// fixes the action, namespaces and wrapped literal body. Invoke finds this metadata
        /// through the method-name string it is given, so that string must keep matching this
        /// method's C# name.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.qlm-vendor.example/qlmweb/GetServerInfoEx4", RequestNamespace="http://www.qlm-vendor.example/qlmweb", ResponseNamespace="http://www.qlm-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetServerInfoEx4(string eClientLicenseKey, ref string dbVersion, ref string productVersion, ref System.DateTime dateLastProductUpdate, ref System.DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion, ref string portalLicenseKeys, ref System.DateTime dateLastCustomersUpdate, ref System.DateTime dateLastOrganizationsUpdate, ref System.DateTime dateLastEmailTemplatesUpdate) {
            // The array must list the values in the exact order of the method's parameters,
            // because the serializer matches them to the wrapped request elements by position. The
            // by-ref values are sent as well, so whatever the caller left in them travels in the
            // request.
            object[] results = this.Invoke("GetServerInfoEx4", new object[] {
                        eClientLicenseKey,
                        dbVersion,
                        productVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate,
                        serverLicenseKey,
                        portalLicenseKey,
                        webServiceVersion,
                        portalLicenseKeys,
                        dateLastCustomersUpdate,
                        dateLastOrganizationsUpdate,
                        dateLastEmailTemplatesUpdate});
            // The response array holds only the eleven ref values and not eClientLicenseKey, so
            // each result index is one lower than its request index. For example, dbVersion is
            // request slot 1 but results[0], and dateLastEmailTemplatesUpdate is request slot 11
            // but results[10].
            dbVersion = ((string)(results[0]));
            productVersion = ((string)(results[1]));
            // Unboxing requires the slot to hold a boxed DateTime. A slot of another type throws
            // InvalidCastException, and a null slot throws NullReferenceException, instead of
            // yielding a default date.
            dateLastProductUpdate = ((System.DateTime)(results[2]));
            dateLastAffiliatesUpdate = ((System.DateTime)(results[3]));
            // The string slots are cast with a reference conversion, so a null in the reply passes
            // through as a null key rather than failing.
            serverLicenseKey = ((string)(results[4]));
            portalLicenseKey = ((string)(results[5]));
            webServiceVersion = ((string)(results[6]));
            portalLicenseKeys = ((string)(results[7]));
            dateLastCustomersUpdate = ((System.DateTime)(results[8]));
            dateLastOrganizationsUpdate = ((System.DateTime)(results[9]));
            dateLastEmailTemplatesUpdate = ((System.DateTime)(results[10]));
        }
        
        /// <summary>
        /// Start of the asynchronous begin/end pair. Here the ref values become plain inputs, and
        /// their updated copies can only be read through EndGetServerInfoEx4 using the IAsyncResult
        /// returned here. The callback and asyncState are handed to the base class unchanged.
        /// </summary>
        public System.IAsyncResult BeginGetServerInfoEx4(string eClientLicenseKey, string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion, string portalLicenseKeys, System.DateTime dateLastCustomersUpdate, System.DateTime dateLastOrganizationsUpdate, System.DateTime dateLastEmailTemplatesUpdate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetServerInfoEx4", new object[] {
                        eClientLicenseKey,
                        dbVersion,
                        productVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate,
                        serverLicenseKey,
                        portalLicenseKey,
                        webServiceVersion,
                        portalLicenseKeys,
                        dateLastCustomersUpdate,
                        dateLastOrganizationsUpdate,
                        dateLastEmailTemplatesUpdate}, callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult returned by BeginGetServerInfoEx4. The method then fills
        /// the out parameters with the same eleven-slot mapping as the blocking method.
        /// </summary>
        public void EndGetServerInfoEx4(System.IAsyncResult asyncResult, out string dbVersion, out string productVersion, out System.DateTime dateLastProductUpdate, out System.DateTime dateLastAffiliatesUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys, out System.DateTime dateLastCustomersUpdate, out System.DateTime dateLastOrganizationsUpdate, out System.DateTime dateLastEmailTemplatesUpdate) {
            // EndInvoke waits for the call if it has not finished and rethrows any failure, so on
            // error none of the out parameters below are assigned.
            object[] results = this.EndInvoke(asyncResult);
            dbVersion = ((string)(results[0]));
            productVersion = ((string)(results[1]));
            dateLastProductUpdate = ((System.DateTime)(results[2]));
            dateLastAffiliatesUpdate = ((System.DateTime)(results[3]));
            serverLicenseKey = ((string)(results[4]));
            portalLicenseKey = ((string)(results[5]));
            webServiceVersion = ((string)(results[6]));
            portalLicenseKeys = ((string)(results[7]));
            dateLastCustomersUpdate = ((System.DateTime)(results[8]));
            dateLastOrganizationsUpdate = ((System.DateTime)(results[9]));
            dateLastEmailTemplatesUpdate = ((System.DateTime)(results[10]));
        }
        
        /// <summary>
        /// Passes a null userState, so the completion arguments carry no caller tag to tell this
        /// call apart from other pending ones.
        /// </summary>
        public void GetServerInfoEx4Async(string eClientLicenseKey, string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion, string portalLicenseKeys, System.DateTime dateLastCustomersUpdate, System.DateTime dateLastOrganizationsUpdate, System.DateTime dateLastEmailTemplatesUpdate) {
            this.GetServerInfoEx4Async(eClientLicenseKey, dbVersion, productVersion, dateLastProductUpdate, dateLastAffiliatesUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion, portalLicenseKeys, dateLastCustomersUpdate, dateLastOrganizationsUpdate, dateLastEmailTemplatesUpdate, null);
        }
        
        /// <summary>
        /// Event-based start. The result does not come back through ref parameters; it arrives
        /// later in the arguments that OnGetServerInfoEx4Completed builds from the response array.
        /// The ref-style values in this signature are inputs only.
        /// </summary>
        public void GetServerInfoEx4Async(string eClientLicenseKey, string dbVersion, string productVersion, System.DateTime dateLastProductUpdate, System.DateTime dateLastAffiliatesUpdate, string serverLicenseKey, string portalLicenseKey, string webServiceVersion, string portalLicenseKeys, System.DateTime dateLastCustomersUpdate, System.DateTime dateLastOrganizationsUpdate, System.DateTime dateLastEmailTemplatesUpdate, object userState) {
            // The SendOrPostCallback is built on the first Async call and kept in the field for
            // every later call, so the completion delegate is allocated once per proxy instance.
            if ((this.getServerInfoEx4Callback == null)) {
                this.getServerInfoEx4Callback = new System.Threading.SendOrPostCallback(this.OnGetServerInfoEx4Completed);
            }
            // InvokeAsync gives the cached callback to the base class. When the response, an error
            // or a cancellation arrives, the base class calls it with an InvokeCompletedEventArgs,
            // posted through the synchronization context captured when the call started.
            this.InvokeAsync("GetServerInfoEx4", new object[] {
                        eClientLicenseKey,
                        dbVersion,
                        productVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate,
                        serverLicenseKey,
                        portalLicenseKey,
                        webServiceVersion,
                        portalLicenseKeys,
                        dateLastCustomersUpdate,
                        dateLastOrganizationsUpdate,
                        dateLastEmailTemplatesUpdate}, this.getServerInfoEx4Callback, userState);
        }
        
        /// <summary>
        /// Runs when a GetServerInfoEx4Async call finishes. It turns the base class's generic
        /// completion arguments into the typed GetServerInfoEx4CompletedEventArgs for subscribers.
        /// </summary>
        private void OnGetServerInfoEx4Completed(object arg) {
            // If no handler is attached, nothing is raised, so the response and any error or
            // cancellation are dropped without notice.
            if ((this.getServerInfoEx4Completed != null)) {
                // The cast holds because the base class passes an InvokeCompletedEventArgs as the
                // state for the callback registered in InvokeAsync.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are passed through unchanged. Handlers
                // should check Error and Cancelled before relying on the results.
                this.getServerInfoEx4Completed(this, new GetServerInfoEx4CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking call with one ref string. The request sends eClientLicenseKey and the current
        /// serverInfoXml, and the reply overwrites serverInfoXml. It uses the same header member
        /// and wrapped literal binding as GetServerInfoEx4.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.qlm-vendor.example/qlmweb/GetServerInfoEx5", RequestNamespace="http://www.qlm-vendor.example/qlmweb", ResponseNamespace="http://www.qlm-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetServerInfoEx5(string eClientLicenseKey, ref string serverInfoXml) {
            // The two values must stay in this order to match the parameter list the serializer
            // reads for this operation.
            object[] results = this.Invoke("GetServerInfoEx5", new object[] {
                        eClientLicenseKey,
                        serverInfoXml});
            // With a void return and a single ref value, the response array has one slot, so
            // results[0] is the new serverInfoXml.
            serverInfoXml = ((string)(results[0]));
        }
        
        /// <summary>
        /// serverInfoXml is sent by value here. The returned text can only be read from
        /// EndGetServerInfoEx5, called with the IAsyncResult this method returns.
        /// </summary>
        public System.IAsyncResult BeginGetServerInfoEx5(string eClientLicenseKey, string serverInfoXml, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetServerInfoEx5", new object[] {
                        eClientLicenseKey,
                        serverInfoXml}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a call started by BeginGetServerInfoEx5. If the call failed, EndInvoke throws
        /// before serverInfoXml is assigned.
        /// </summary>
        public void EndGetServerInfoEx5(System.IAsyncResult asyncResult, out string serverInfoXml) {
            object[] results = this.EndInvoke(asyncResult);
            serverInfoXml = ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState, so this call cannot be picked out by state in the
        /// completion arguments.
        /// </summary>
        public void GetServerInfoEx5Async(string eClientLicenseKey, string serverInfoXml) {
            this.GetServerInfoEx5Async(eClientLicenseKey, serverInfoXml, null);
        }
        
        /// <summary>
        /// The completion reaches subscribers through OnGetServerInfoEx5Completed, using the
        /// callback field created on first use.
        /// </summary>
        public void GetServerInfoEx5Async(string eClientLicenseKey, string serverInfoXml, object userState) {
            if ((this.getServerInfoEx5Callback == null)) {
                this.getServerInfoEx5Callback = new System.Threading.SendOrPostCallback(this.OnGetServerInfoEx5Completed);
            }
            this.InvokeAsync("GetServerInfoEx5", new object[] {
                        eClientLicenseKey,
                        serverInfoXml}, this.getServerInfoEx5Callback, userState);
        }
        
        /// <summary>
        /// Wraps the base arguments in GetServerInfoEx5CompletedEventArgs. It does nothing when
        /// getServerInfoEx5Completed has no handler, so the reply and any error are lost.
        /// </summary>
        private void OnGetServerInfoEx5Completed(object arg) {
            if ((this.getServerInfoEx5Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getServerInfoEx5Completed(this, new GetServerInfoEx5CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Returns the string carried in the element named by the return attribute, and also
        /// round-trips numberOfPortalCALs as a ref int that is both sent and overwritten by the
        /// reply.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.qlm-vendor.example/qlmweb/GetNumberOfPortalCALs", RequestNamespace="http://www.qlm-vendor.example/qlmweb", ResponseNamespace="http://www.qlm-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetNumberOfPortalCALs(string eRequestor, ref int numberOfPortalCALs) {
            // eRequestor comes first and numberOfPortalCALs second, matching the signature, so the
            // current count value is sent with the request.
            object[] results = this.Invoke("GetNumberOfPortalCALs", new object[] {
                        eRequestor,
                        numberOfPortalCALs});
            // Because a return value is present, the ref value moves to results[1] and the result
            // string sits in results[0]. For a reply with result "x" and a count of 5, the array
            // is {"x", 5}, so numberOfPortalCALs becomes 5 and "x" is returned. A null or non-int
            // slot fails the unboxing.
            numberOfPortalCALs = ((int)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The count is sent by value. The updated count is only readable from the out parameter of
        /// EndGetNumberOfPortalCALs.
        /// </summary>
        public System.IAsyncResult BeginGetNumberOfPortalCALs(string eRequestor, int numberOfPortalCALs, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNumberOfPortalCALs", new object[] {
                        eRequestor,
                        numberOfPortalCALs}, callback, asyncState);
        }
        
        /// <summary>
        /// Uses the same two-slot layout as the blocking call: the count is unboxed from results[1]
        /// and the string is returned from results[0]. A failed call throws at EndInvoke first.
        /// </summary>
        public string EndGetNumberOfPortalCALs(System.IAsyncResult asyncResult, out int numberOfPortalCALs) {
            object[] results = this.EndInvoke(asyncResult);
            numberOfPortalCALs = ((int)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null-userState shortcut to the overload below.
        /// </summary>
        public void GetNumberOfPortalCALsAsync(string eRequestor, int numberOfPortalCALs) {
            this.GetNumberOfPortalCALsAsync(eRequestor, numberOfPortalCALs, null);
        }
        
        /// <summary>
        /// The count goes out as an input only. Its updated value comes back inside the typed
        /// completion arguments, not through this method.
        /// </summary>
        public void GetNumberOfPortalCALsAsync(string eRequestor, int numberOfPortalCALs, object userState) {
            if ((this.getNumberOfPortalCALsCallback == null)) {
                this.getNumberOfPortalCALsCallback = new System.Threading.SendOrPostCallback(this.OnGetNumberOfPortalCALsCompleted);
            }
            this.InvokeAsync("GetNumberOfPortalCALs", new object[] {
                        eRequestor,
                        numberOfPortalCALs}, this.getNumberOfPortalCALsCallback, userState);
        }
        
        /// <summary>
        /// The handler is read from getNumberOfPortalCALsCompletedHandler. If it is unset, the
        /// completion is discarded, including any error.
        /// </summary>
        private void OnGetNumberOfPortalCALsCompleted(object arg) {
            if ((this.getNumberOfPortalCALsCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getNumberOfPortalCALsCompletedHandler(this, new GetNumberOfPortalCALsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends six by-value inputs and has no ref values, so the reply carries only the result
        /// string. The same six values in the same order appear in the blocking, Begin and Async
        /// request arrays, and a change to one parameter list needs the matching change in all
        /// three.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.qlm-vendor.example/qlmweb/ActivateExtensionLicense", RequestNamespace="http://www.qlm-vendor.example/qlmweb", ResponseNamespace="http://www.qlm-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string ActivateExtensionLicense(string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            // productID, majorVersion and minorVersion are boxed ints. They are serialized as they
            // are, with no range check on this side, so zero or negative values reach the service
            // unchanged.
            object[] results = this.Invoke("ActivateExtensionLicense", new object[] {
                        eLicenseKey,
                        extensionName,
                        productID,
                        majorVersion,
                        minorVersion,
                        publicKey});
            // Only a return value exists, so results[0] is the whole reply.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the begin/end pair for ActivateExtensionLicense. The result string is read by
        /// passing the returned IAsyncResult to EndActivateExtensionLicense.
        /// </summary>
        public System.IAsyncResult BeginActivateExtensionLicense(string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ActivateExtensionLicense", new object[] {
                        eLicenseKey,
                        extensionName,
                        productID,
                        majorVersion,
                        minorVersion,
                        publicKey}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns results[0] once EndInvoke has finished the call. A failed or faulted call
        /// surfaces here as an exception, not as a string.
        /// </summary>
        public string EndActivateExtensionLicense(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void ActivateExtensionLicenseAsync(string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            this.ActivateExtensionLicenseAsync(eLicenseKey, extensionName, productID, majorVersion, minorVersion, publicKey, null);
        }
        
        /// <summary>
        /// Registers OnActivateExtensionLicenseCompleted once through
        /// activateExtensionLicenseCallback. It then queues the same six-value request as the
        /// blocking call.
        /// </summary>
        public void ActivateExtensionLicenseAsync(string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey, object userState) {
            if ((this.activateExtensionLicenseCallback == null)) {
                this.activateExtensionLicenseCallback = new System.Threading.SendOrPostCallback(this.OnActivateExtensionLicenseCompleted);
            }
            this.InvokeAsync("ActivateExtensionLicense", new object[] {
                        eLicenseKey,
                        extensionName,
                        productID,
                        majorVersion,
                        minorVersion,
                        publicKey}, this.activateExtensionLicenseCallback, userState);
        }
        
        /// <summary>
        /// Raises activateExtensionLicenseCompleted with typed arguments when a handler is
        /// attached. Otherwise the completion is ignored.
        /// </summary>
        private void OnActivateExtensionLicenseCompleted(object arg) {
            if ((this.activateExtensionLicenseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activateExtensionLicenseCompleted(this, new ActivateExtensionLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes the same six inputs in the same order as ActivateExtensionLicense. Only the
        /// operation name and SOAP action differ, so the two request bodies carry the same
        /// parameter elements under different wrappers.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.qlm-vendor.example/qlmweb/ValidateExtensionLicense", RequestNamespace="http://www.qlm-vendor.example/qlmweb", ResponseNamespace="http://www.qlm-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string ValidateExtensionLicense(string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            // The operation name string selects the method metadata and action. Passing
            // "ActivateExtensionLicense" here would send an activation instead of a validation.
            object[] results = this.Invoke("ValidateExtensionLicense", new object[] {
                        eLicenseKey,
                        extensionName,
                        productID,
                        majorVersion,
                        minorVersion,
                        publicKey});
            // The single result string is returned as is, and a null reply element passes through
            // as null.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of the pair. The string result is obtained only through
        /// EndValidateExtensionLicense.
        /// </summary>
        public System.IAsyncResult BeginValidateExtensionLicense(string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ValidateExtensionLicense", new object[] {
                        eLicenseKey,
                        extensionName,
                        productID,
                        majorVersion,
                        minorVersion,
                        publicKey}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke rethrows any failure of the call before results[0] is read.
        /// </summary>
        public string EndValidateExtensionLicense(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null-userState shortcut.
        /// </summary>
        public void ValidateExtensionLicenseAsync(string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            this.ValidateExtensionLicenseAsync(eLicenseKey, extensionName, productID, majorVersion, minorVersion, publicKey, null);
        }
        
        /// <summary>
        /// Event-based form. The result string arrives through validateExtensionLicenseCompleted
        /// after OnValidateExtensionLicenseCompleted wraps it.
        /// </summary>
        public void ValidateExtensionLicenseAsync(string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey, object userState) {
            // operationCallback137 holds this operation's cached completion delegate, created on
            // the first call and reused afterwards.
            if ((this.operationCallback137 == null)) {
                this.operationCallback137 = new System.Threading.SendOrPostCallback(this.OnValidateExtensionLicenseCompleted);
            }
            this.InvokeAsync("ValidateExtensionLicense", new object[] {
                        eLicenseKey,
                        extensionName,
                        productID,
                        majorVersion,
                        minorVersion,
                        publicKey}, this.operationCallback137, userState);
        }
        
        /// <summary>
        /// Converts the base completion arguments into ValidateExtensionLicenseCompletedEventArgs.
        /// It raises nothing when no handler is attached.
        /// </summary>
        private void OnValidateExtensionLicenseCompleted(object arg) {
            if ((this.validateExtensionLicenseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.validateExtensionLicenseCompleted(this, new ValidateExtensionLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends one portal license key and returns the service's result string. It uses the same
        /// header member and binding as the other calls.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.qlm-vendor.example/qlmweb/ActivatePortalLicenseKey", RequestNamespace="http://www.qlm-vendor.example/qlmweb", ResponseNamespace="http://www.qlm-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string ActivatePortalLicenseKey(string ePortalLicenseKey) {
            // A one-element request array, matching the single parameter.
            object[] results = this.Invoke("ActivatePortalLicenseKey", new object[] {
                        ePortalLicenseKey});
            // No ref values exist, so results[0] is the result string.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts an asynchronous activation. The result is read through
        /// EndActivatePortalLicenseKey with the returned IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginActivatePortalLicenseKey(string ePortalLicenseKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ActivatePortalLicenseKey", new object[] {
                        ePortalLicenseKey}, callback, asyncState);
        }
        
        /// <summary>
        /// A call that failed throws here rather than returning a string.
        /// </summary>
        public string EndActivatePortalLicenseKey(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the overload below.
        /// </summary>
        public void ActivatePortalLicenseKeyAsync(string ePortalLicenseKey) {
            this.ActivatePortalLicenseKeyAsync(ePortalLicenseKey, null);
        }
        
        /// <summary>
        /// Creates activatePortalLicenseKeyCallback on first use, then queues the one-value
        /// request.
        /// </summary>
        public void ActivatePortalLicenseKeyAsync(string ePortalLicenseKey, object userState) {
            if ((this.activatePortalLicenseKeyCallback == null)) {
                this.activatePortalLicenseKeyCallback = new System.Threading.SendOrPostCallback(this.OnActivatePortalLicenseKeyCompleted);
            }
            this.InvokeAsync("ActivatePortalLicenseKey", new object[] {
                        ePortalLicenseKey}, this.activatePortalLicenseKeyCallback, userState);
        }
        
        /// <summary>
        /// Raises activatePortalLicenseKeyCompleted with typed arguments. If no handler is
        /// attached, the result and any error are dropped.
        /// </summary>
        private void OnActivatePortalLicenseKeyCompleted(object arg) {
            if ((this.activatePortalLicenseKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activatePortalLicenseKeyCompleted(this, new ActivatePortalLicenseKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same one-key request shape as ActivatePortalLicenseKey, but aimed at the
        /// ReleasePortalLicenseKey operation and action.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.qlm-vendor.example/qlmweb/ReleasePortalLicenseKey", RequestNamespace="http://www.qlm-vendor.example/qlmweb", ResponseNamespace="http://www.qlm-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string ReleasePortalLicenseKey(string ePortalLicenseKey) {
            // The operation name here must stay "ReleasePortalLicenseKey". Sharing the
            // activation's name would route a release as an activation.
            object[] results = this.Invoke("ReleasePortalLicenseKey", new object[] {
                        ePortalLicenseKey});
            // The result string is the only slot in the reply.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half of the release. Pair it with EndReleasePortalLicenseKey.
        /// </summary>
        public System.IAsyncResult BeginReleasePortalLicenseKey(string ePortalLicenseKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReleasePortalLicenseKey", new object[] {
                        ePortalLicenseKey}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns results[0] after EndInvoke. Failures surface as exceptions here.
        /// </summary>
        public string EndReleasePortalLicenseKey(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null-userState shortcut.
        /// </summary>
        public void ReleasePortalLicenseKeyAsync(string ePortalLicenseKey) {
            this.ReleasePortalLicenseKeyAsync(ePortalLicenseKey, null);
        }
        
        /// <summary>
        /// Queues the release in the background, and its outcome arrives through
        /// releasePortalLicenseKeyCompleted.
        /// </summary>
        public void ReleasePortalLicenseKeyAsync(string ePortalLicenseKey, object userState) {
            // operationCallback139 caches the delegate for OnReleasePortalLicenseKeyCompleted
            // after the first call.
            if ((this.operationCallback139 == null)) {
                this.operationCallback139 = new System.Threading.SendOrPostCallback(this.OnReleasePortalLicenseKeyCompleted);
            }
            this.InvokeAsync("ReleasePortalLicenseKey", new object[] {
                        ePortalLicenseKey}, this.operationCallback139, userState);
        }
        
        /// <summary>
        /// Builds ReleasePortalLicenseKeyCompletedEventArgs from the base arguments, but only when
        /// a handler is attached.
        /// </summary>
        private void OnReleasePortalLicenseKeyCompleted(object arg) {
            if ((this.releasePortalLicenseKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.releasePortalLicenseKeyCompleted(this, new ReleasePortalLicenseKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes ePortalLicenseKeys as one string. Any grouping of several keys inside it is left
        /// to the caller and the service, since this method sends the string unchanged.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.qlm-vendor.example/qlmweb/ActivatePortalCALs", RequestNamespace="http://www.qlm-vendor.example/qlmweb", ResponseNamespace="http://www.qlm-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string ActivatePortalCALs(string ePortalLicenseKeys) {
            // The whole keys string is the single request value.
            object[] results = this.Invoke("ActivatePortalCALs", new object[] {
                        ePortalLicenseKeys});
            // The reply holds one result string in results[0].
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half for ActivatePortalCALs. Read the result with EndActivatePortalCALs.
        /// </summary>
        public System.IAsyncResult BeginActivatePortalCALs(string ePortalLicenseKeys, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ActivatePortalCALs", new object[] {
                        ePortalLicenseKeys}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke rethrows a failed call before any string is returned.
        /// </summary>
        public string EndActivatePortalCALs(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void ActivatePortalCALsAsync(string ePortalLicenseKeys) {
            this.ActivatePortalCALsAsync(ePortalLicenseKeys, null);
        }
        
        /// <summary>
        /// Builds activatePortalCALsCallback on the first Async call and reuses it for later ones.
        /// </summary>
        public void ActivatePortalCALsAsync(string ePortalLicenseKeys, object userState) {
            if ((this.activatePortalCALsCallback == null)) {
                this.activatePortalCALsCallback = new System.Threading.SendOrPostCallback(this.OnActivatePortalCALsCompleted);
            }
            this.InvokeAsync("ActivatePortalCALs", new object[] {
                        ePortalLicenseKeys}, this.activatePortalCALsCallback, userState);
        }
        
        /// <summary>
        /// Uses the activatePortalCALsCompletedHandler field. An unset handler means the
        /// completion, including any error, goes unseen.
        /// </summary>
        private void OnActivatePortalCALsCompleted(object arg) {
            if ((this.activatePortalCALsCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activatePortalCALsCompletedHandler(this, new ActivatePortalCALsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a single portal license key to the ReleasePortalCAL operation and returns its
        /// result string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.qlm-vendor.example/qlmweb/ReleasePortalCAL", RequestNamespace="http://www.qlm-vendor.example/qlmweb", ResponseNamespace="http://www.qlm-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string ReleasePortalCAL(string ePortalLicenseKey) {
            // One-element request matching the single parameter.
            object[] results = this.Invoke("ReleasePortalCAL", new object[] {
                        ePortalLicenseKey});
            // The result string is the only slot in the response.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half for ReleasePortalCAL. Pair it with EndReleasePortalCAL.
        /// </summary>
        public System.IAsyncResult BeginReleasePortalCAL(string ePortalLicenseKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReleasePortalCAL", new object[] {
                        ePortalLicenseKey}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns results[0] once EndInvoke has finished. A fault in the call is thrown here.
        /// </summary>
        public string EndReleasePortalCAL(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null-userState shortcut.
        /// </summary>
        public void ReleasePortalCALAsync(string ePortalLicenseKey) {
            this.ReleasePortalCALAsync(ePortalLicenseKey, null);
        }
        
        /// <summary>
        /// Event-based release. The result is delivered through releasePortalCALCompletedHandler
        /// after wrapping.
        /// </summary>
        public void ReleasePortalCALAsync(string ePortalLicenseKey, object userState) {
            // operationCallback141 holds the completion delegate for this operation once created.
            if ((this.operationCallback141 == null)) {
                this.operationCallback141 = new System.Threading.SendOrPostCallback(this.OnReleasePortalCALCompleted);
            }
            this.InvokeAsync("ReleasePortalCAL", new object[] {
                        ePortalLicenseKey}, this.operationCallback141, userState);
        }
        
        /// <summary>
        /// Raises the typed ReleasePortalCALCompletedEventArgs only when
        /// releasePortalCALCompletedHandler is set.
        /// </summary>
        private void OnReleasePortalCALCompleted(object arg) {
            if ((this.releasePortalCALCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.releasePortalCALCompletedHandler(this, new ReleasePortalCALCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends an int logging level and returns a result string. No range is enforced here, so
        /// any int, including zero or a negative value, is sent as is.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.qlm-vendor.example/qlmweb/UpdateLoggingLevel", RequestNamespace="http://www.qlm-vendor.example/qlmweb", ResponseNamespace="http://www.qlm-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UpdateLoggingLevel(int loggingLevel) {
            // The level is boxed into the one-element request array.
            object[] results = this.Invoke("UpdateLoggingLevel", new object[] {
                        loggingLevel});
            // results[0] holds the result string, since no ref values exist.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin half for UpdateLoggingLevel. The result is read through EndUpdateLoggingLevel.
        /// </summary>
        public System.IAsyncResult BeginUpdateLoggingLevel(int loggingLevel, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateLoggingLevel", new object[] {
                        loggingLevel}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke waits for completion and rethrows failures before results[0] is returned.
        /// </summary>
        public string EndUpdateLoggingLevel(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState.
        /// </summary>
        public void UpdateLoggingLevelAsync(int loggingLevel) {
            this.UpdateLoggingLevelAsync(loggingLevel, null);
        }
        
        /// <summary>
        /// Queues the level change in the background, and its outcome comes through
        /// updateLoggingLevelCompleted.
        /// </summary>
        public void UpdateLoggingLevelAsync(int loggingLevel, object userState) {
            // operationCallback142 caches the delegate for OnUpdateLoggingLevelCompleted after the
            // first call.
            if ((this.operationCallback142 == null)) {
                this.operationCallback142 = new System.Threading.SendOrPostCallback(this.OnUpdateLoggingLevelCompleted);
            }
            this.InvokeAsync("UpdateLoggingLevel", new object[] {
                        loggingLevel}, this.operationCallback142, userState);
        }
        
        /// <summary>
        /// Wraps the base arguments as UpdateLoggingLevelCompletedEventArgs, but only when a
        /// handler is attached.
        /// </summary>
        private void OnUpdateLoggingLevelCompleted(object arg) {
            if ((this.updateLoggingLevelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateLoggingLevelCompleted(this, new UpdateLoggingLevelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking-only call with one filter string. The return attribute names the reply element
        /// "response" rather than "result", so the serializer reads the string from that element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.qlm-vendor.example/qlmweb/DeleteEvents", RequestNamespace="http://www.qlm-vendor.example/qlmweb", ResponseNamespace="http://www.qlm-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string DeleteEvents(string eFilter) {
            // The filter string is the single request value, sent unchanged.
            object[] results = this.Invoke("DeleteEvents", new object[] {
                        eFilter});
            // The element name differs, but the returned string still lands in results[0], because
            // it is the only value in the reply.
            return ((string)(results[0]));
        }
    }
}

#pragma warning restore 1591
