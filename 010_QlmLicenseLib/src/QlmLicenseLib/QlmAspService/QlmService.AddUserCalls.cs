#pragma warning disable 1591

namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// The attributes drive serialization. Wrapped, literal style puts all fifteen arguments
        /// inside one request element in the given namespace. The return value is read from an
        /// element named "response". The header attribute adds the QlmSoapHeaderValue member to the
        /// request.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/AddUser", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AddUser(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList) {
            // Invoke blocks until the reply arrives. The array order must match the parameter
            // order of this method, because the proxy maps the array to the method's parameters by
            // position, so a reordered list would send values under the wrong element names.
            object[] results = this.Invoke(StringResources.GetString(142959), new object[] {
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
                        includeInMailList});
            // For a wrapped reply, Invoke returns the return value at index 0 and any out values
            // after it. A fault from the server surfaces as an exception from Invoke, so this cast
            // is reached only on success.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// BeginAddUser starts the same request without blocking and returns the IAsyncResult that
        /// EndAddUser needs. The callback runs when the reply arrives, and asyncState is handed
        /// back unchanged through the result.
        /// </summary>
        public System.IAsyncResult BeginAddUser(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, System.AsyncCallback callback, object asyncState) {
            // The argument array is built in the same order as in AddUser, so the blocking form
            // and the Begin form send identical bodies for identical arguments.
            return this.BeginInvoke(StringResources.GetString(142853), new object[] {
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
                        includeInMailList}, callback, asyncState);
        }
        
        /// <summary>
        /// EndAddUser must receive the IAsyncResult from BeginAddUser. It waits if the call has not
        /// yet finished.
        /// </summary>
        public string EndAddUser(System.IAsyncResult asyncResult) {
            // EndInvoke rethrows any failure of the request here, so the caller sees the error
            // only when it ends the call, not when it begins it.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// This overload passes a null userState. The completion is then reported with no caller
        /// token, and the call can't be singled out later by its state object.
        /// </summary>
        public void AddUserAsync(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList) {
            this.AddUserAsync(customerName, eCustomerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, null);
        }
        
        /// <summary>
        /// The event-based form returns at once. Its result is delivered through
        /// RaiseAddUserCompleted, and userState comes back in the event args so a caller can tell
        /// concurrent calls apart.
        /// </summary>
        public void AddUserAsync(string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, object userState) {
            // The delegate is created once per proxy instance and reused for every later
            // AddUserAsync call, so repeated calls don't allocate a new callback each time.
            if ((this.addUserCallback == null)) {
                this.addUserCallback = new System.Threading.SendOrPostCallback(this.RaiseAddUserCompleted);
            }
            // InvokeAsync captures the current synchronization context and posts the completion
            // back through it. In a UI application the completed handler therefore runs on the
            // thread that started the call.
            this.InvokeAsync(StringResources.GetString(141784), new object[] {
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
                        includeInMailList}, this.addUserCallback, userState);
        }
        
        /// <summary>
        /// RaiseAddUserCompleted is the completion target for AddUserAsync. The arg it receives is
        /// the InvokeCompletedEventArgs that InvokeAsync posts.
        /// </summary>
        private void RaiseAddUserCompleted(object arg) {
            // When no handler is attached, the completion is dropped here, and any error or
            // cancellation it carries is never reported.
            if ((this.addUserCompleted != null)) {
                // The cast holds because this method is reached only through the callback that
                // AddUserAsync passes to InvokeAsync.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addUserCompleted(this, new AddUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// DeleteUser sends one argument and reads its return value from an element named "result",
        /// unlike the "response" element that AddUser reads.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/DeleteUser", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DeleteUser(string eCustomerEmail) {
            // The single email argument is the whole request body. Its value passes to the server
            // as given, and the server's reply is cast to string below.
            object[] results = this.Invoke(StringResources.GetString(141823), new object[] {
                        eCustomerEmail});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// BeginDeleteUser pairs with EndDeleteUser. The IAsyncResult it returns is the only handle
        /// to this request's outcome.
        /// </summary>
        public System.IAsyncResult BeginDeleteUser(string eCustomerEmail, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(141802), new object[] {
                        eCustomerEmail}, callback, asyncState);
        }
        
        /// <summary>
        /// EndDeleteUser blocks until BeginDeleteUser's request completes, then returns the
        /// "result" string or throws the request's failure.
        /// </summary>
        public string EndDeleteUser(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// This convenience overload reports the completion with a null userState.
        /// </summary>
        public void DeleteUserAsync(string eCustomerEmail) {
            this.DeleteUserAsync(eCustomerEmail, null);
        }
        
        /// <summary>
        /// DeleteUserAsync completes through RaiseDeleteUserCompleted on the captured
        /// synchronization context.
        /// </summary>
        public void DeleteUserAsync(string eCustomerEmail, object userState) {
            if ((this.deleteUserCallback == null)) {
                this.deleteUserCallback = new System.Threading.SendOrPostCallback(this.RaiseDeleteUserCompleted);
            }
            this.InvokeAsync(StringResources.GetString(141797), new object[] {
                        eCustomerEmail}, this.deleteUserCallback, userState);
        }
        
        /// <summary>
        /// RaiseDeleteUserCompleted forwards Results, Error, Cancelled and UserState unchanged into
        /// DeleteUserCompletedEventArgs, and only when deleteUserCompleted has a subscriber.
        /// </summary>
        private void RaiseDeleteUserCompleted(object arg) {
            if ((this.deleteUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteUserCompleted(this, new DeleteUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// DeleteUserEx extends DeleteUser with a boolean, which travels as a second element after
        /// the email. It reads the same "result" element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/DeleteUserEx", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DeleteUserEx(string eCustomerEmail, bool deleteUserAccount) {
            // The order is email first, then the boolean. A swap would misalign the values with
            // the method's parameter list.
            object[] results = this.Invoke(StringResources.GetString(141712), new object[] {
                        eCustomerEmail,
                        deleteUserAccount});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// BeginDeleteUserEx starts the two-argument request. The caller must keep the returned
        /// IAsyncResult for EndDeleteUserEx.
        /// </summary>
        public System.IAsyncResult BeginDeleteUserEx(string eCustomerEmail, bool deleteUserAccount, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(141709), new object[] {
                        eCustomerEmail,
                        deleteUserAccount}, callback, asyncState);
        }
        
        /// <summary>
        /// EndDeleteUserEx returns results[0], the "result" string, once the call is done, or
        /// rethrows its failure.
        /// </summary>
        public string EndDeleteUserEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// This overload forwards with a null userState.
        /// </summary>
        public void DeleteUserExAsync(string eCustomerEmail, bool deleteUserAccount) {
            this.DeleteUserExAsync(eCustomerEmail, deleteUserAccount, null);
        }
        
        /// <summary>
        /// DeleteUserExAsync reuses the deleteUserExCallback delegate, which is created on the
        /// first call and routes completion to RaiseDeleteUserExCompleted.
        /// </summary>
        public void DeleteUserExAsync(string eCustomerEmail, bool deleteUserAccount, object userState) {
            if ((this.deleteUserExCallback == null)) {
                this.deleteUserExCallback = new System.Threading.SendOrPostCallback(this.RaiseDeleteUserExCompleted);
            }
            this.InvokeAsync(StringResources.GetString(141754), new object[] {
                        eCustomerEmail,
                        deleteUserAccount}, this.deleteUserExCallback, userState);
        }
        
        /// <summary>
        /// RaiseDeleteUserExCompleted wraps the raw completion in DeleteUserExCompletedEventArgs
        /// for subscribers of deleteUserExCompleted. With no subscriber, the outcome is discarded.
        /// </summary>
        private void RaiseDeleteUserExCompleted(object arg) {
            if ((this.deleteUserExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteUserExCompleted(this, new DeleteUserExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// AddOrganization sends a single complex argument. XmlSerializer writes the
        /// QlmOrganizationInfo object's serializable members as one child element of the wrapped
        /// request.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/AddOrganization", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AddOrganization(QlmOrganizationInfo organizationInfo) {
            // The organization object is serialized when the request is written, so changes made
            // to it after Invoke returns have no effect on this request.
            object[] results = this.Invoke(StringResources.GetString(141751), new object[] {
                        organizationInfo});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// BeginAddOrganization starts the same request asynchronously. EndAddOrganization collects
        /// the "response" string.
        /// </summary>
        public System.IAsyncResult BeginAddOrganization(QlmOrganizationInfo organizationInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(141649), new object[] {
                        organizationInfo}, callback, asyncState);
        }
        
        /// <summary>
        /// EndAddOrganization casts the first result to string after waiting for completion. It
        /// throws if the request failed.
        /// </summary>
        public string EndAddOrganization(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// This overload forwards with a null userState.
        /// </summary>
        public void AddOrganizationAsync(QlmOrganizationInfo organizationInfo) {
            this.AddOrganizationAsync(organizationInfo, null);
        }
        
        /// <summary>
        /// AddOrganizationAsync creates addOrganizationCallback on first use, then starts the call.
        /// The result arrives through RaiseAddOrganizationCompleted.
        /// </summary>
        public void AddOrganizationAsync(QlmOrganizationInfo organizationInfo, object userState) {
            if ((this.addOrganizationCallback == null)) {
                this.addOrganizationCallback = new System.Threading.SendOrPostCallback(this.RaiseAddOrganizationCompleted);
            }
            this.InvokeAsync(StringResources.GetString(141681), new object[] {
                        organizationInfo}, this.addOrganizationCallback, userState);
        }
        
        /// <summary>
        /// RaiseAddOrganizationCompleted builds AddOrganizationCompletedEventArgs from the posted
        /// completion and fires addOrganizationCompleted when it is set.
        /// </summary>
        private void RaiseAddOrganizationCompleted(object arg) {
            if ((this.addOrganizationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addOrganizationCompleted(this, new AddOrganizationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// UpdateOrganization has the same shape as AddOrganization, with one organization object
        /// in and a "response" string out, under its own SOAP action.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/UpdateOrganization", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpdateOrganization(QlmOrganizationInfo organizationInfo) {
            // The blocking call returns only when the server replies or the request fails.
            object[] results = this.Invoke(StringResources.GetString(141665), new object[] {
                        organizationInfo});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// BeginUpdateOrganization starts the update without blocking. Pair it with
        /// EndUpdateOrganization.
        /// </summary>
        public System.IAsyncResult BeginUpdateOrganization(QlmOrganizationInfo organizationInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(141588), new object[] {
                        organizationInfo}, callback, asyncState);
        }
        
        /// <summary>
        /// EndUpdateOrganization waits for the update, then returns the "response" string or
        /// throws.
        /// </summary>
        public string EndUpdateOrganization(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// This overload forwards with a null userState.
        /// </summary>
        public void UpdateOrganizationAsync(QlmOrganizationInfo organizationInfo) {
            this.UpdateOrganizationAsync(organizationInfo, null);
        }
        
        /// <summary>
        /// UpdateOrganizationAsync keeps its delegate in the field operationCallback249, which
        /// points at RaiseUpdateOrganizationCompleted.
        /// </summary>
        public void UpdateOrganizationAsync(QlmOrganizationInfo organizationInfo, object userState) {
            // operationCallback249 is set once and then reused, the same lazy pattern the other
            // Async methods follow.
            if ((this.operationCallback249 == null)) {
                this.operationCallback249 = new System.Threading.SendOrPostCallback(this.RaiseUpdateOrganizationCompleted);
            }
            this.InvokeAsync(StringResources.GetString(141617), new object[] {
                        organizationInfo}, this.operationCallback249, userState);
        }
        
        /// <summary>
        /// RaiseUpdateOrganizationCompleted fires updateOrganizationCompleted with
        /// UpdateOrganizationCompletedEventArgs. With no subscriber, nothing is raised.
        /// </summary>
        private void RaiseUpdateOrganizationCompleted(object arg) {
            if ((this.updateOrganizationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateOrganizationCompleted(this, new UpdateOrganizationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// DeleteOrganization also takes the whole organization object, not just an identifier, and
        /// returns a "response" string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/DeleteOrganization", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string DeleteOrganization(QlmOrganizationInfo organizationInfo) {
            // The full object is serialized into the request body, the same as for add and update.
            object[] results = this.Invoke(StringResources.GetString(139778), new object[] {
                        organizationInfo});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// BeginDeleteOrganization starts the delete asynchronously. EndDeleteOrganization returns
        /// its outcome.
        /// </summary>
        public System.IAsyncResult BeginDeleteOrganization(QlmOrganizationInfo organizationInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(139829), new object[] {
                        organizationInfo}, callback, asyncState);
        }
        
        /// <summary>
        /// EndDeleteOrganization blocks until the delete finishes, then returns the "response"
        /// string or rethrows the failure.
        /// </summary>
        public string EndDeleteOrganization(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// This overload forwards with a null userState.
        /// </summary>
        public void DeleteOrganizationAsync(QlmOrganizationInfo organizationInfo) {
            this.DeleteOrganizationAsync(organizationInfo, null);
        }
        
        /// <summary>
        /// DeleteOrganizationAsync routes completion to RaiseDeleteOrganizationCompleted through
        /// the lazily created deleteOrganizationCallback.
        /// </summary>
        public void DeleteOrganizationAsync(QlmOrganizationInfo organizationInfo, object userState) {
            if ((this.deleteOrganizationCallback == null)) {
                this.deleteOrganizationCallback = new System.Threading.SendOrPostCallback(this.RaiseDeleteOrganizationCompleted);
            }
            this.InvokeAsync(StringResources.GetString(155096), new object[] {
                        organizationInfo}, this.deleteOrganizationCallback, userState);
        }
        
        /// <summary>
        /// RaiseDeleteOrganizationCompleted wraps the completion in
        /// DeleteOrganizationCompletedEventArgs when deleteOrganizationCompleted has a handler.
        /// </summary>
        private void RaiseDeleteOrganizationCompleted(object arg) {
            if ((this.deleteOrganizationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteOrganizationCompleted(this, new DeleteOrganizationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// GetOrganization is the one operation in this set with two outputs. The return value is
        /// read from the "organizationInfo" element, and a "response" string comes back as an out
        /// parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/GetOrganization", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("organizationInfo")]
        public QlmOrganizationInfo GetOrganization(int organizationID, string organizationName, out string response) {
            // The ID and the name are both sent. The request passes both values as given and
            // doesn't pick one itself.
            object[] results = this.Invoke(StringResources.GetString(155083), new object[] {
                        organizationID,
                        organizationName});
            // Out values follow the return value in the results array, so results[1] holds
            // "response" and results[0] holds the organization.
            response = ((string)(results[1]));
            // The organization is deserialized by XmlSerializer into a QlmOrganizationInfo object.
            // It is cast here after the out value has been assigned.
            return ((QlmOrganizationInfo)(results[0]));
        }
        
        /// <summary>
        /// BeginGetOrganization takes only the inputs. The out "response" becomes available from
        /// EndGetOrganization.
        /// </summary>
        public System.IAsyncResult BeginGetOrganization(int organizationID, string organizationName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(155131), new object[] {
                        organizationID,
                        organizationName}, callback, asyncState);
        }
        
        /// <summary>
        /// EndGetOrganization gives back both outputs: the organization as its return value and
        /// "response" through the out parameter.
        /// </summary>
        public QlmOrganizationInfo EndGetOrganization(System.IAsyncResult asyncResult, out string response) {
            object[] results = this.EndInvoke(asyncResult);
            // The index layout is the same as in GetOrganization: 1 for the out string, 0 for the
            // return value.
            response = ((string)(results[1]));
            return ((QlmOrganizationInfo)(results[0]));
        }
        
        /// <summary>
        /// This overload forwards with a null userState.
        /// </summary>
        public void GetOrganizationAsync(int organizationID, string organizationName) {
            this.GetOrganizationAsync(organizationID, organizationName, null);
        }
        
        /// <summary>
        /// GetOrganizationAsync delivers both outputs through RaiseGetOrganizationCompleted. They
        /// reach the handler inside the Results array.
        /// </summary>
        public void GetOrganizationAsync(int organizationID, string organizationName, object userState) {
            if ((this.getOrganizationCallback == null)) {
                this.getOrganizationCallback = new System.Threading.SendOrPostCallback(this.RaiseGetOrganizationCompleted);
            }
            this.InvokeAsync(StringResources.GetString(155115), new object[] {
                        organizationID,
                        organizationName}, this.getOrganizationCallback, userState);
        }
        
        /// <summary>
        /// RaiseGetOrganizationCompleted passes the whole Results array to
        /// GetOrganizationCompletedEventArgs, which carries both the organization and the response
        /// string.
        /// </summary>
        private void RaiseGetOrganizationCompleted(object arg) {
            if ((this.getOrganizationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getOrganizationCompleted(this, new GetOrganizationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// UpdatePrivacyConsent sends an email and a boolean consent flag and reads a "result"
        /// element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/UpdatePrivacyConsent", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UpdatePrivacyConsent(string eCustomerEmail, bool consent) {
            // Email comes first and consent second, matching the parameter order.
            object[] results = this.Invoke(StringResources.GetString(155035), new object[] {
                        eCustomerEmail,
                        consent});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// BeginUpdatePrivacyConsent starts the consent update. EndUpdatePrivacyConsent returns the
        /// "result" string.
        /// </summary>
        public System.IAsyncResult BeginUpdatePrivacyConsent(string eCustomerEmail, bool consent, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(155008), new object[] {
                        eCustomerEmail,
                        consent}, callback, asyncState);
        }
        
        /// <summary>
        /// EndUpdatePrivacyConsent waits for the call, then casts results[0] or rethrows the
        /// failure.
        /// </summary>
        public string EndUpdatePrivacyConsent(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// This overload forwards with a null userState.
        /// </summary>
        public void UpdatePrivacyConsentAsync(string eCustomerEmail, bool consent) {
            this.UpdatePrivacyConsentAsync(eCustomerEmail, consent, null);
        }
        
        /// <summary>
        /// UpdatePrivacyConsentAsync keeps its delegate in operationCallback252, which targets
        /// RaiseUpdatePrivacyConsentCompleted.
        /// </summary>
        public void UpdatePrivacyConsentAsync(string eCustomerEmail, bool consent, object userState) {
            if ((this.operationCallback252 == null)) {
                this.operationCallback252 = new System.Threading.SendOrPostCallback(this.RaiseUpdatePrivacyConsentCompleted);
            }
            this.InvokeAsync(StringResources.GetString(155061), new object[] {
                        eCustomerEmail,
                        consent}, this.operationCallback252, userState);
        }
        
        /// <summary>
        /// RaiseUpdatePrivacyConsentCompleted fires updatePrivacyConsentCompleted with typed args
        /// when a handler exists.
        /// </summary>
        private void RaiseUpdatePrivacyConsentCompleted(object arg) {
            if ((this.updatePrivacyConsentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updatePrivacyConsentCompleted(this, new UpdatePrivacyConsentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// UpdatePrivacyConsentHttp takes no arguments and declares no return value, so it has no
        /// return element attribute, and the request carries only the SOAP header.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/UpdatePrivacyConsentHttp", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdatePrivacyConsentHttp() {
            // The empty array sends an empty wrapper element. The results are ignored because
            // nothing is returned, but a fault still throws from Invoke.
            this.Invoke(StringResources.GetString(154970), new object[0]);
        }
        
        /// <summary>
        /// BeginUpdatePrivacyConsentHttp passes an empty argument array. Only the callback and
        /// state are meaningful.
        /// </summary>
        public System.IAsyncResult BeginUpdatePrivacyConsentHttp(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(154947), new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// EndUpdatePrivacyConsentHttp returns nothing. Its purpose is to wait for completion and
        /// surface any exception through EndInvoke.
        /// </summary>
        public void EndUpdatePrivacyConsentHttp(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// This overload forwards with a null userState.
        /// </summary>
        public void UpdatePrivacyConsentHttpAsync() {
            this.UpdatePrivacyConsentHttpAsync(null);
        }
        
        /// <summary>
        /// UpdatePrivacyConsentHttpAsync stores its delegate in operationCallback253, which points
        /// at RaiseUpdatePrivacyConsentHttpCompleted.
        /// </summary>
        public void UpdatePrivacyConsentHttpAsync(object userState) {
            if ((this.operationCallback253 == null)) {
                this.operationCallback253 = new System.Threading.SendOrPostCallback(this.RaiseUpdatePrivacyConsentHttpCompleted);
            }
            this.InvokeAsync(StringResources.GetString(154988), new object[0], this.operationCallback253, userState);
        }
        
        /// <summary>
        /// RaiseUpdatePrivacyConsentHttpCompleted is raised through the updatePrivacyConsentHandler
        /// field, not a field named after the operation.
        /// </summary>
        private void RaiseUpdatePrivacyConsentHttpCompleted(object arg) {
            if ((this.updatePrivacyConsentHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // With no result to carry, plain AsyncCompletedEventArgs is enough. Results is
                // dropped and only Error, Cancelled and UserState reach the handler.
                this.updatePrivacyConsentHandler(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// UpgradeLicenseEx sends nine arguments, including an int array of features and a DateTime
        /// expiry, and reads a "response" string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/UpgradeLicenseEx", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpgradeLicenseEx(string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, System.DateTime dtExpiry, int expiryDuration, string comment) {
            // XmlSerializer writes the features array as a nested element holding one child per
            // entry and writes dtExpiry as an xs:dateTime value, both in this fixed position
            // order.
            object[] results = this.Invoke(StringResources.GetString(154901), new object[] {
                        eActivationKey,
                        productID,
                        majorVersion,
                        minorVersion,
                        qlmVersion,
                        features,
                        dtExpiry,
                        expiryDuration,
                        comment});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// BeginUpgradeLicenseEx carries the same nine arguments, followed by the callback and
        /// state.
        /// </summary>
        public System.IAsyncResult BeginUpgradeLicenseEx(string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, System.DateTime dtExpiry, int expiryDuration, string comment, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(154886), new object[] {
                        eActivationKey,
                        productID,
                        majorVersion,
                        minorVersion,
                        qlmVersion,
                        features,
                        dtExpiry,
                        expiryDuration,
                        comment}, callback, asyncState);
        }
        
        /// <summary>
        /// EndUpgradeLicenseEx returns the "response" string once the upgrade call completes, or
        /// rethrows its failure.
        /// </summary>
        public string EndUpgradeLicenseEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// This overload forwards all nine arguments with a null userState.
        /// </summary>
        public void UpgradeLicenseExAsync(string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, System.DateTime dtExpiry, int expiryDuration, string comment) {
            this.UpgradeLicenseExAsync(eActivationKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment, null);
        }
        
        /// <summary>
        /// UpgradeLicenseExAsync keeps its delegate in operationCallback254 and completes through
        /// RaiseUpgradeLicenseExCompleted.
        /// </summary>
        public void UpgradeLicenseExAsync(string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, System.DateTime dtExpiry, int expiryDuration, string comment, object userState) {
            if ((this.operationCallback254 == null)) {
                this.operationCallback254 = new System.Threading.SendOrPostCallback(this.RaiseUpgradeLicenseExCompleted);
            }
            this.InvokeAsync(StringResources.GetString(154917), new object[] {
                        eActivationKey,
                        productID,
                        majorVersion,
                        minorVersion,
                        qlmVersion,
                        features,
                        dtExpiry,
                        expiryDuration,
                        comment}, this.operationCallback254, userState);
        }
        
        /// <summary>
        /// RaiseUpgradeLicenseExCompleted wraps the completion in
        /// UpgradeLicenseExCompletedEventArgs for upgradeLicenseExCompleted subscribers.
        /// </summary>
        private void RaiseUpgradeLicenseExCompleted(object arg) {
            if ((this.upgradeLicenseExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.upgradeLicenseExCompleted(this, new UpgradeLicenseExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// ActivateKeyEx sends the key, the pcid, the computer name, product and version numbers,
        /// and two free-form strings, then reads a "response" string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/ActivateKeyEx", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string ActivateKeyEx(string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
            // The integers productID, majorVersion and minorVersion are boxed into the object
            // array. Their positions four to six must stay aligned with the signature.
            object[] results = this.Invoke(StringResources.GetString(154838), new object[] {
                        eActivationKey,
                        pcid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        qlmVersion,
                        userData1,
                        affiliateID});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// BeginActivateKeyEx passes the same nine arguments asynchronously. Keep the IAsyncResult
        /// for EndActivateKeyEx.
        /// </summary>
        public System.IAsyncResult BeginActivateKeyEx(string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(154855), new object[] {
                        eActivationKey,
                        pcid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        qlmVersion,
                        userData1,
                        affiliateID}, callback, asyncState);
        }
        
        /// <summary>
        /// EndActivateKeyEx waits, then returns the activation "response" string or throws the
        /// request's failure.
        /// </summary>
        public string EndActivateKeyEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// This overload forwards with a null userState.
        /// </summary>
        public void ActivateKeyExAsync(string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
            this.ActivateKeyExAsync(eActivationKey, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, null);
        }
        
        /// <summary>
        /// ActivateKeyExAsync creates activateKeyExCallback on first use. Completion goes to
        /// RaiseActivateKeyExCompleted.
        /// </summary>
        public void ActivateKeyExAsync(string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, object userState) {
            if ((this.activateKeyExCallback == null)) {
                this.activateKeyExCallback = new System.Threading.SendOrPostCallback(this.RaiseActivateKeyExCompleted);
            }
            this.InvokeAsync(StringResources.GetString(154773), new object[] {
                        eActivationKey,
                        pcid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        qlmVersion,
                        userData1,
                        affiliateID}, this.activateKeyExCallback, userState);
        }
        
        /// <summary>
        /// RaiseActivateKeyExCompleted builds ActivateKeyExCompletedEventArgs and fires
        /// activateKeyExCompleted only when a handler is attached.
        /// </summary>
        private void RaiseActivateKeyExCompleted(object arg) {
            if ((this.activateKeyExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activateKeyExCompleted(this, new ActivateKeyExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// ActivateKeyForUser has the same parameters as ActivateKeyEx with an email inserted
        /// second, giving ten wrapped elements.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/ActivateKeyForUser", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string ActivateKeyForUser(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
            // The email sits between the key and the pcid. Every later argument therefore shifts
            // one position compared with ActivateKeyEx.
            object[] results = this.Invoke(StringResources.GetString(154706), new object[] {
                        eActivationKey,
                        email,
                        pcid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        qlmVersion,
                        userData1,
                        affiliateID});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// BeginActivateKeyForUser starts the ten-argument request. EndActivateKeyForUser returns
        /// its "response".
        /// </summary>
        public System.IAsyncResult BeginActivateKeyForUser(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(154628), new object[] {
                        eActivationKey,
                        email,
                        pcid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        qlmVersion,
                        userData1,
                        affiliateID}, callback, asyncState);
        }
        
        /// <summary>
        /// EndActivateKeyForUser blocks until completion, then casts results[0] or rethrows the
        /// failure.
        /// </summary>
        public string EndActivateKeyForUser(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// This overload forwards with a null userState.
        /// </summary>
        public void ActivateKeyForUserAsync(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
            this.ActivateKeyForUserAsync(eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, null);
        }
        
        /// <summary>
        /// ActivateKeyForUserAsync routes completion through activateKeyForUserCallback to
        /// RaiseActivateKeyForUserCompleted.
        /// </summary>
        public void ActivateKeyForUserAsync(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, object userState) {
            if ((this.activateKeyForUserCallback == null)) {
                this.activateKeyForUserCallback = new System.Threading.SendOrPostCallback(this.RaiseActivateKeyForUserCompleted);
            }
            this.InvokeAsync(StringResources.GetString(154679), new object[] {
                        eActivationKey,
                        email,
                        pcid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        qlmVersion,
                        userData1,
                        affiliateID}, this.activateKeyForUserCallback, userState);
        }
        
        /// <summary>
        /// RaiseActivateKeyForUserCompleted fires activateKeyForUserCompleted with typed args. With
        /// no subscriber, the outcome is discarded.
        /// </summary>
        private void RaiseActivateKeyForUserCompleted(object arg) {
            if ((this.activateKeyForUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activateKeyForUserCompleted(this, new ActivateKeyForUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// ActivateKeyForUserEx appends an int computerType after affiliateID, giving eleven
        /// arguments, and reads a "response" string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-vendor.example/qlmweb/ActivateKeyForUserEx", RequestNamespace="http://www.license-vendor.example/qlmweb", ResponseNamespace="http://www.license-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string ActivateKeyForUserEx(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
            // computerType is the last element. It is sent as a plain int, and its value passes to
            // the server as given.
            object[] results = this.Invoke(StringResources.GetString(155610), new object[] {
                        eActivationKey,
                        email,
                        pcid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        qlmVersion,
                        userData1,
                        affiliateID,
                        computerType});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// BeginActivateKeyForUserEx passes the eleven arguments, then the callback and state.
        /// </summary>
        public System.IAsyncResult BeginActivateKeyForUserEx(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke(StringResources.GetString(155599), new object[] {
                        eActivationKey,
                        email,
                        pcid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        qlmVersion,
                        userData1,
                        affiliateID,
                        computerType}, callback, asyncState);
        }
        
        /// <summary>
        /// EndActivateKeyForUserEx waits for the call, then returns results[0] as a string or
        /// throws.
        /// </summary>
        public string EndActivateKeyForUserEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// This overload forwards all eleven arguments with a null userState.
        /// </summary>
        public void ActivateKeyForUserExAsync(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
            this.ActivateKeyForUserExAsync(eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, null);
        }
        
        /// <summary>
        /// ActivateKeyForUserExAsync starts the eleven-argument call and reports completion through
        /// activateKeyForUserExCallback.
        /// </summary>
        public void ActivateKeyForUserExAsync(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, object userState) {
            if ((this.activateKeyForUserExCallback == null)) {
                // This delegate targets OnActivateKeyForUserExCompleted. InvokeAsync calls that
                // method with the InvokeCompletedEventArgs for this request.
                this.activateKeyForUserExCallback = new System.Threading.SendOrPostCallback(this.OnActivateKeyForUserExCompleted);
            }
            // As in the other Async methods, userState is handed through to the completion
            // unchanged, so a caller can match replies to requests.
            this.InvokeAsync(StringResources.GetString(155636), new object[] {
                        eActivationKey,
                        email,
                        pcid,
                        computerName,
                        productID,
                        majorVersion,
                        minorVersion,
                        qlmVersion,
                        userData1,
                        affiliateID,
                        computerType}, this.activateKeyForUserExCallback, userState);
        }
    }
}

#pragma warning restore 1591
