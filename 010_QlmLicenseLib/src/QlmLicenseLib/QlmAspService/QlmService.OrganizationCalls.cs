/*
 * Client-side SOAP proxy operations built on SoapHttpClientProtocol, each sending a request and
 * unpacking the reply the same way. Most operations come in three calling styles. The synchronous
 * method calls Invoke and unpacks the returned object array. The Begin/End pair splits that work
 * into a start and a finish linked by an IAsyncResult. The Async overloads call InvokeAsync with a
 * SendOrPostCallback that is created on first use and cached in a field, and an On...Completed
 * method turns the base-class args into a typed completed event. Reply arrays put the return value
 * at index 0, followed by ref or out values in parameter order.
 */
namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Starts the call without blocking and returns at once. userState is carried through
        /// unchanged into the completed event args, so a caller with several calls in flight can
        /// tell which one finished.
        /// </summary>
        public void GetUserGroupAsync(string eUsername, string eDataSet, object userState) {
            // The delegate is built only on the first call and stored in the field, so every later
            // call reuses the same SendOrPostCallback instead of allocating a new one per request.
            if ((this.getUserGroupCallback == null)) {
                this.getUserGroupCallback = new System.Threading.SendOrPostCallback(this.OnGetUserGroupCompleted);
            }
            // When the reply or a failure arrives, InvokeAsync posts the callback through the
            // synchronization context captured when the call started. Handlers therefore normally
            // run on the thread that started the call, such as a UI thread.
            this.InvokeAsync(StringResources.GetString(57553), new object[] {
                        eUsername,
                        eDataSet}, this.getUserGroupCallback, userState);
        }
        
        /// <summary>
        /// Runs as the InvokeAsync callback. arg is always an InvokeCompletedEventArgs holding the
        /// results array, any error, the cancelled flag and the userState, so the cast below
        /// matches what the base class supplies.
        /// </summary>
        private void OnGetUserGroupCompleted(object arg) {
            // With no handler attached, the outcome is dropped without notice, including any
            // error. A caller that needs results or failures must subscribe before starting the
            // call.
            if ((this.getUserGroupCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The raw results array and error are handed on to the typed args unchanged. A
                // failure is reported through the args rather than thrown on this callback thread.
                this.getUserGroupCompleted(this, new GetUserGroupCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The member named QlmSoapHeaderValue is written into the SOAP envelope header of this
        /// request. The wrapped literal document style sends the parameters as child elements of
        /// one wrapper element, under the request namespace given here.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/DownloadOrganizations", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DownloadOrganizations(string eRequest, ref System.DateTime lastUpdate, ref string eDataSet) {
            // Invoke blocks until the reply arrives. It throws on a SOAP fault or a transport
            // failure, so the unpacking below runs only on success.
            object[] results = this.Invoke(StringResources.GetString(57499), new object[] {
                        eRequest,
                        lastUpdate,
                        eDataSet});
            // Example of the layout for this call: results[0] is the string read from the result
            // element, results[1] the returned lastUpdate and results[2] the returned eDataSet.
            // The casts assume the reply carried those types.
            lastUpdate = ((System.DateTime)(results[1]));
            eDataSet = ((string)(results[2]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin takes lastUpdate and eDataSet by value because it only sends them. The values
        /// returned by the server reach the caller through the out parameters of
        /// EndDownloadOrganizations.
        /// </summary>
        public System.IAsyncResult BeginDownloadOrganizations(string eRequest, System.DateTime lastUpdate, string eDataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(57439), new object[] {
                        eRequest,
                        lastUpdate,
                        eDataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke waits for the call started by BeginDownloadOrganizations and throws any error
        /// that call met. asyncResult must be the object that Begin returned. The array is unpacked
        /// with the same indices as the synchronous form.
        /// </summary>
        public string EndDownloadOrganizations(System.IAsyncResult asyncResult, out System.DateTime lastUpdate, out string eDataSet) {
            object[] results = this.EndInvoke(asyncResult);
            lastUpdate = ((System.DateTime)(results[1]));
            eDataSet = ((string)(results[2]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState, so handlers of concurrent calls made through this overload
        /// cannot tell them apart by state.
        /// </summary>
        public void DownloadOrganizationsAsync(string eRequest, System.DateTime lastUpdate, string eDataSet) {
            this.DownloadOrganizationsAsync(eRequest, lastUpdate, eDataSet, null);
        }
        
        /// <summary>
        /// Nothing is ref here. The returned lastUpdate and eDataSet reach the caller only through
        /// DownloadOrganizationsCompletedEventArgs, and the variables passed in are left as they
        /// were.
        /// </summary>
        public void DownloadOrganizationsAsync(string eRequest, System.DateTime lastUpdate, string eDataSet, object userState) {
            if ((this.downloadOrganizationsCallback == null)) {
                this.downloadOrganizationsCallback = new System.Threading.SendOrPostCallback(this.OnDownloadOrganizationsCompleted);
            }
            this.InvokeAsync(StringResources.GetString(57460), new object[] {
                        eRequest,
                        lastUpdate,
                        eDataSet}, this.downloadOrganizationsCallback, userState);
        }
        
        /// <summary>
        /// Raises downloadOrganizationsCompleted only when a handler is attached. The wrapped
        /// results keep the same three-slot layout as the synchronous call.
        /// </summary>
        private void OnDownloadOrganizationsCompleted(object arg) {
            if ((this.downloadOrganizationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.downloadOrganizationsCompleted(this, new DownloadOrganizationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetOrganizations", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetOrganizations(string eFilter, ref string eDataSet) {
            object[] results = this.Invoke(StringResources.GetString(57370), new object[] {
                        eFilter,
                        eDataSet});
            eDataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin sends eFilter and eDataSet by value. The returned eDataSet is read later in
        /// EndGetOrganizations.
        /// </summary>
        public System.IAsyncResult BeginGetOrganizations(string eFilter, string eDataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(57350), new object[] {
                        eFilter,
                        eDataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the matching Begin call finishes and rethrows its error. The out eDataSet
        /// comes from results[1] and the return value from results[0].
        /// </summary>
        public string EndGetOrganizations(System.IAsyncResult asyncResult, out string eDataSet) {
            object[] results = this.EndInvoke(asyncResult);
            eDataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public void GetOrganizationsAsync(string eFilter, string eDataSet) {
            this.GetOrganizationsAsync(eFilter, eDataSet, null);
        }
        
        /// <summary>
        /// Caches the callback in getOrganizationsCallback on first use. The returned eDataSet is
        /// available only through GetOrganizationsCompletedEventArgs.
        /// </summary>
        public void GetOrganizationsAsync(string eFilter, string eDataSet, object userState) {
            if ((this.getOrganizationsCallback == null)) {
                this.getOrganizationsCallback = new System.Threading.SendOrPostCallback(this.OnGetOrganizationsCompleted);
            }
            this.InvokeAsync(StringResources.GetString(57378), new object[] {
                        eFilter,
                        eDataSet}, this.getOrganizationsCallback, userState);
        }
        
        private void OnGetOrganizationsCompleted(object arg) {
            if ((this.getOrganizationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getOrganizationsCompleted(this, new GetOrganizationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The reply has no ref or out values, so only results[0] is read. Its string is taken from
        /// the element named result.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/UpdateCustomersOrganizationByDomain", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UpdateCustomersOrganizationByDomain(string eOrganization) {
            object[] results = this.Invoke(StringResources.GetString(58311), new object[] {
                        eOrganization});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Sends eOrganization only. EndUpdateCustomersOrganizationByDomain reads the single return
        /// slot.
        /// </summary>
        public System.IAsyncResult BeginUpdateCustomersOrganizationByDomain(string eOrganization, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(58256), new object[] {
                        eOrganization}, callback, asyncState);
        }
        
        /// <summary>
        /// Throws any error met by the call that Begin started. Otherwise returns the string at
        /// results[0].
        /// </summary>
        public string EndUpdateCustomersOrganizationByDomain(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void UpdateCustomersOrganizationByDomainAsync(string eOrganization) {
            this.UpdateCustomersOrganizationByDomainAsync(eOrganization, null);
        }

        /// <summary>
        /// The cached delegate for this operation is stored in operationCallback038. It is bound to
        /// OnUpdateCustomersOrganizationByDomainCompleted on first use and reused after that.
        /// </summary>
        public void UpdateCustomersOrganizationByDomainAsync(string eOrganization, object userState) {
            if ((this.operationCallback038 == null)) {
                this.operationCallback038 = new System.Threading.SendOrPostCallback(this.OnUpdateCustomersOrganizationByDomainCompleted);
            }
            this.InvokeAsync(StringResources.GetString(58294), new object[] {
                        eOrganization}, this.operationCallback038, userState);
        }
        
        /// <summary>
        /// Forwards the outcome to updateCustomersOrganizationByDomainCompleted when a handler is
        /// attached. Otherwise the result and any error are discarded.
        /// </summary>
        private void OnUpdateCustomersOrganizationByDomainCompleted(object arg) {
            if ((this.updateCustomersOrganizationByDomainCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateCustomersOrganizationByDomainCompleted(this, new UpdateCustomersOrganizationByDomainCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/UpdateCustomerOrganization", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UpdateCustomerOrganization(string eOrganization, string customerEmail) {
            object[] results = this.Invoke(StringResources.GetString(72159), new object[] {
                        eOrganization,
                        customerEmail});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Packs the same two strings as the synchronous form. The result is read with
        /// EndUpdateCustomerOrganization.
        /// </summary>
        public System.IAsyncResult BeginUpdateCustomerOrganization(string eOrganization, string customerEmail, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(72176), new object[] {
                        eOrganization,
                        customerEmail}, callback, asyncState);
        }
        
        public string EndUpdateCustomerOrganization(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void UpdateCustomerOrganizationAsync(string eOrganization, string customerEmail) {
            this.UpdateCustomerOrganizationAsync(eOrganization, customerEmail, null);
        }
        
        /// <summary>
        /// The cached delegate for this operation lives in operationCallback039 and is created only
        /// when that field is still null.
        /// </summary>
        public void UpdateCustomerOrganizationAsync(string eOrganization, string customerEmail, object userState) {
            if ((this.operationCallback039 == null)) {
                this.operationCallback039 = new System.Threading.SendOrPostCallback(this.OnUpdateCustomerOrganizationCompleted);
            }
            this.InvokeAsync(StringResources.GetString(72114), new object[] {
                        eOrganization,
                        customerEmail}, this.operationCallback039, userState);
        }
        
        /// <summary>
        /// Wraps the base-class args in UpdateCustomerOrganizationCompletedEventArgs for
        /// updateCustomerOrganizationCompleted, if a handler is attached.
        /// </summary>
        private void OnUpdateCustomerOrganizationCompleted(object arg) {
            if ((this.updateCustomerOrganizationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateCustomerOrganizationCompleted(this, new UpdateCustomerOrganizationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/UpdateOrganizationContacts", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UpdateOrganizationContacts(string eOrganization, int primaryContactID, int secondaryContactID) {
            object[] results = this.Invoke(StringResources.GetString(72009), new object[] {
                        eOrganization,
                        primaryContactID,
                        secondaryContactID});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Same three-value request as the synchronous form, sent without waiting for the reply.
        /// </summary>
        public System.IAsyncResult BeginUpdateOrganizationContacts(string eOrganization, int primaryContactID, int secondaryContactID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(72044), new object[] {
                        eOrganization,
                        primaryContactID,
                        secondaryContactID}, callback, asyncState);
        }
        
        public string EndUpdateOrganizationContacts(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void UpdateOrganizationContactsAsync(string eOrganization, int primaryContactID, int secondaryContactID) {
            this.UpdateOrganizationContactsAsync(eOrganization, primaryContactID, secondaryContactID, null);
        }
        
        /// <summary>
        /// The cached delegate for this operation is kept in the field named old. It is bound to
        /// OnUpdateOrganizationContactsCompleted on first use.
        /// </summary>
        public void UpdateOrganizationContactsAsync(string eOrganization, int primaryContactID, int secondaryContactID, object userState) {
            if ((this.old == null)) {
                this.old = new System.Threading.SendOrPostCallback(this.OnUpdateOrganizationContactsCompleted);
            }
            this.InvokeAsync(StringResources.GetString(71730), new object[] {
                        eOrganization,
                        primaryContactID,
                        secondaryContactID}, this.old, userState);
        }
        
        /// <summary>
        /// Raises updateOrganizationContactsCompleted with the single-slot results array, the
        /// error, the cancelled flag and the userState.
        /// </summary>
        private void OnUpdateOrganizationContactsCompleted(object arg) {
            if ((this.updateOrganizationContactsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateOrganizationContactsCompleted(this, new UpdateOrganizationContactsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/DownloadUserAccounts", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DownloadUserAccounts(ref string eDataSet) {
            object[] results = this.Invoke(StringResources.GetString(72641), new object[] {
                        eDataSet});
            eDataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Sends eDataSet by value. The replacement value is read through the out parameter of
        /// EndDownloadUserAccounts.
        /// </summary>
        public System.IAsyncResult BeginDownloadUserAccounts(string eDataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(72602), new object[] {
                        eDataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// The out eDataSet is results[1] and the returned string is results[0], matching the
        /// synchronous layout.
        /// </summary>
        public string EndDownloadUserAccounts(System.IAsyncResult asyncResult, out string eDataSet) {
            object[] results = this.EndInvoke(asyncResult);
            eDataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public void DownloadUserAccountsAsync(string eDataSet) {
            this.DownloadUserAccountsAsync(eDataSet, null);
        }
        
        /// <summary>
        /// The returned eDataSet is exposed only through DownloadUserAccountsCompletedEventArgs,
        /// since nothing here is passed by ref.
        /// </summary>
        public void DownloadUserAccountsAsync(string eDataSet, object userState) {
            if ((this.downloadUserAccountsCallback == null)) {
                this.downloadUserAccountsCallback = new System.Threading.SendOrPostCallback(this.OnDownloadUserAccountsCompleted);
            }
            this.InvokeAsync(StringResources.GetString(70900), new object[] {
                        eDataSet}, this.downloadUserAccountsCallback, userState);
        }
        
        private void OnDownloadUserAccountsCompleted(object arg) {
            if ((this.downloadUserAccountsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.downloadUserAccountsCompleted(this, new DownloadUserAccountsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/DownloadQueries", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DownloadQueries(string eRequest, ref string eDataSet) {
            object[] results = this.Invoke(StringResources.GetString(70844), new object[] {
                        eRequest,
                        eDataSet});
            eDataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginDownloadQueries(string eRequest, string eDataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(70830), new object[] {
                        eRequest,
                        eDataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Unpacks the same two-slot layout as DownloadQueries after waiting for the matching Begin
        /// call.
        /// </summary>
        public string EndDownloadQueries(System.IAsyncResult asyncResult, out string eDataSet) {
            object[] results = this.EndInvoke(asyncResult);
            eDataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public void DownloadQueriesAsync(string eRequest, string eDataSet) {
            this.DownloadQueriesAsync(eRequest, eDataSet, null);
        }
        
        /// <summary>
        /// Caches the callback in downloadQueriesCallback. The call's outcome reaches handlers of
        /// downloadQueriesCompleted.
        /// </summary>
        public void DownloadQueriesAsync(string eRequest, string eDataSet, object userState) {
            if ((this.downloadQueriesCallback == null)) {
                this.downloadQueriesCallback = new System.Threading.SendOrPostCallback(this.OnDownloadQueriesCompleted);
            }
            this.InvokeAsync(StringResources.GetString(70737), new object[] {
                        eRequest,
                        eDataSet}, this.downloadQueriesCallback, userState);
        }
        
        private void OnDownloadQueriesCompleted(object arg) {
            if ((this.downloadQueriesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.downloadQueriesCompleted(this, new DownloadQueriesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/DownloadQueriesEx", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DownloadQueriesEx(string eRequest, ref System.DateTime lastQueriesUpdate, ref string eDataSet) {
            object[] results = this.Invoke(StringResources.GetString(70721), new object[] {
                        eRequest,
                        lastQueriesUpdate,
                        eDataSet});
            lastQueriesUpdate = ((System.DateTime)(results[1]));
            eDataSet = ((string)(results[2]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Both lastQueriesUpdate and eDataSet are sent by value here. EndDownloadQueriesEx gives
        /// back their replacements as out parameters.
        /// </summary>
        public System.IAsyncResult BeginDownloadQueriesEx(string eRequest, System.DateTime lastQueriesUpdate, string eDataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(70660), new object[] {
                        eRequest,
                        lastQueriesUpdate,
                        eDataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Example: a reply of three slots yields the returned string from slot 0, the new
        /// lastQueriesUpdate from slot 1 and the new eDataSet from slot 2.
        /// </summary>
        public string EndDownloadQueriesEx(System.IAsyncResult asyncResult, out System.DateTime lastQueriesUpdate, out string eDataSet) {
            object[] results = this.EndInvoke(asyncResult);
            lastQueriesUpdate = ((System.DateTime)(results[1]));
            eDataSet = ((string)(results[2]));
            return ((string)(results[0]));
        }
        
        public void DownloadQueriesExAsync(string eRequest, System.DateTime lastQueriesUpdate, string eDataSet) {
            this.DownloadQueriesExAsync(eRequest, lastQueriesUpdate, eDataSet, null);
        }
        
        /// <summary>
        /// The returned timestamp and data set arrive only in DownloadQueriesExCompletedEventArgs.
        /// </summary>
        public void DownloadQueriesExAsync(string eRequest, System.DateTime lastQueriesUpdate, string eDataSet, object userState) {
            if ((this.downloadQueriesExCallback == null)) {
                this.downloadQueriesExCallback = new System.Threading.SendOrPostCallback(this.OnDownloadQueriesExCompleted);
            }
            this.InvokeAsync(StringResources.GetString(70710), new object[] {
                        eRequest,
                        lastQueriesUpdate,
                        eDataSet}, this.downloadQueriesExCallback, userState);
        }
        
        private void OnDownloadQueriesExCompleted(object arg) {
            if ((this.downloadQueriesExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.downloadQueriesExCompleted(this, new DownloadQueriesExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetVendorID", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetVendorID(string user) {
            object[] results = this.Invoke(StringResources.GetString(71640), new object[] {
                        user});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetVendorID(string user, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(71571), new object[] {
                        user}, callback, asyncState);
        }
        
        public string EndGetVendorID(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void GetVendorIDAsync(string user) {
            this.GetVendorIDAsync(user, null);
        }
        
        /// <summary>
        /// Caches the delegate in getVendorIdCallback. The handler attached to getVendorIdCompleted
        /// receives the outcome.
        /// </summary>
        public void GetVendorIDAsync(string user, object userState) {
            if ((this.getVendorIdCallback == null)) {
                this.getVendorIdCallback = new System.Threading.SendOrPostCallback(this.OnGetVendorIdCompleted);
            }
            this.InvokeAsync(StringResources.GetString(65644), new object[] {
                        user}, this.getVendorIdCallback, userState);
        }
        
        private void OnGetVendorIdCompleted(object arg) {
            if ((this.getVendorIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getVendorIdCompleted(this, new GetVendorIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Unlike the other operations here, the return value is read from an element named value
        /// rather than result.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetServerProperty", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("value")]
        public string GetServerProperty(string eProperty, out string result) {
            object[] results = this.Invoke(StringResources.GetString(65551), new object[] {
                        eProperty});
            result = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Sends only eProperty. Both the return value and the out result come from
        /// EndGetServerProperty.
        /// </summary>
        public System.IAsyncResult BeginGetServerProperty(string eProperty, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(66117), new object[] {
                        eProperty}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for the matching Begin call, then splits the reply into the returned value at
        /// index 0 and result at index 1.
        /// </summary>
        public string EndGetServerProperty(System.IAsyncResult asyncResult, out string result) {
            object[] results = this.EndInvoke(asyncResult);
            result = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public void GetServerPropertyAsync(string eProperty) {
            this.GetServerPropertyAsync(eProperty, null);
        }
        
        /// <summary>
        /// Caches the delegate in getServerPropertyCallback. Both reply slots reach handlers
        /// through GetServerPropertyCompletedEventArgs.
        /// </summary>
        public void GetServerPropertyAsync(string eProperty, object userState) {
            if ((this.getServerPropertyCallback == null)) {
                this.getServerPropertyCallback = new System.Threading.SendOrPostCallback(this.OnGetServerPropertyCompleted);
            }
            this.InvokeAsync(StringResources.GetString(66150), new object[] {
                        eProperty}, this.getServerPropertyCallback, userState);
        }
        
        private void OnGetServerPropertyCompleted(object arg) {
            if ((this.getServerPropertyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getServerPropertyCompleted(this, new GetServerPropertyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetServerPropertyEx", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("value")]
        public string GetServerPropertyEx(string eProperty, string category, out string result) {
            object[] results = this.Invoke(StringResources.GetString(81074), new object[] {
                        eProperty,
                        category});
            result = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Sends eProperty and category in that order, without waiting for the reply.
        /// </summary>
        public System.IAsyncResult BeginGetServerPropertyEx(string eProperty, string category, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(81009), new object[] {
                        eProperty,
                        category}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any error from the started call. Otherwise fills result from results[1] and
        /// returns results[0].
        /// </summary>
        public string EndGetServerPropertyEx(System.IAsyncResult asyncResult, out string result) {
            object[] results = this.EndInvoke(asyncResult);
            result = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public void GetServerPropertyExAsync(string eProperty, string category) {
            this.GetServerPropertyExAsync(eProperty, category, null);
        }
        
        /// <summary>
        /// Caches the delegate in getServerPropertyExCallback and starts the call with the same two
        /// request values as the synchronous form.
        /// </summary>
        public void GetServerPropertyExAsync(string eProperty, string category, object userState) {
            if ((this.getServerPropertyExCallback == null)) {
                this.getServerPropertyExCallback = new System.Threading.SendOrPostCallback(this.OnGetServerPropertyExCompleted);
            }
            this.InvokeAsync(StringResources.GetString(80904), new object[] {
                        eProperty,
                        category}, this.getServerPropertyExCallback, userState);
        }
        
        /// <summary>
        /// The last of the completion relays. It raises getServerPropertyExCompleted only when a
        /// handler is attached, passing on the error rather than throwing it.
        /// </summary>
        private void OnGetServerPropertyExCompleted(object arg) {
            if ((this.getServerPropertyExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getServerPropertyExCompleted(this, new GetServerPropertyExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
