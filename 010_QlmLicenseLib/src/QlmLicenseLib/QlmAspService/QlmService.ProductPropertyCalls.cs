#pragma warning disable 1591

namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Target for a SendOrPostCallback. It takes the posted object as InvokeCompletedEventArgs
        /// and rewraps its Results, Error, Cancelled and UserState in
        /// SetUserDataCompletedEventArgs. With no subscriber on setUserDataCompleted, the outcome,
        /// including any error, is dropped.
        /// </summary>
        private void OnSetUserDataCompleted(object arg) {
            // Testing for a handler first means no args object is built when nobody listens.
            // Failed and cancelled calls also reach handlers only through this path, through the
            // Error and Cancelled values.
            if ((this.setUserDataCompleted != null)) {
                // InvokeAsync hands its callbacks an InvokeCompletedEventArgs. Any other argument
                // type would make this cast throw InvalidCastException.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.setUserDataCompleted(this, new SetUserDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// SoapHeaderAttribute makes the framework write the member named QlmSoapHeaderValue into
        /// the SOAP header of every request this method sends.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing.example/qlmweb/SetUserDataInActivationLog", RequestNamespace="http://www.licensing.example/qlmweb", ResponseNamespace="http://www.licensing.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string SetUserDataInActivationLog(string eActivationKey, string computerID, string userData) {
            // Invoke blocks until the reply arrives. The array order must match the method's
            // parameter order, because the values are mapped by position to the wrapped request
            // elements. A SOAP fault surfaces as a SoapException, not as a result.
            object[] results = this.Invoke("SetUserDataInActivationLog", new object[] {
                        eActivationKey,
                        computerID,
                        userData});
            // Index 0 holds the reply element named response.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the same request without blocking. The returned IAsyncResult must later be passed
        /// to EndSetUserDataInActivationLog, and callback, if given, runs once the reply is ready.
        /// </summary>
        public System.IAsyncResult BeginSetUserDataInActivationLog(string eActivationKey, string computerID, string userData, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetUserDataInActivationLog", new object[] {
                        eActivationKey,
                        computerID,
                        userData}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke waits if the call is still running and rethrows any transport or SOAP error,
        /// so failures of the Begin call show up here rather than in BeginInvoke.
        /// </summary>
        public string EndSetUserDataInActivationLog(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void SetUserDataInActivationLogAsync(string eActivationKey, string computerID, string userData) {
            this.SetUserDataInActivationLogAsync(eActivationKey, computerID, userData, null);
        }
        
        /// <summary>
        /// Returns at once. The outcome arrives through setUserDataInActivationLogCompleted, which
        /// is raised through the synchronization context captured when InvokeAsync starts, so a UI
        /// caller receives it on its own thread.
        /// </summary>
        public void SetUserDataInActivationLogAsync(string eActivationKey, string computerID, string userData, object userState) {
            // The delegate is created on the first call and reused by every later call of this
            // operation.
            if ((this.operationCallback088 == null)) {
                this.operationCallback088 = new System.Threading.SendOrPostCallback(this.OnSetUserDataInActivationLogCompleted);
            }
            // userState comes back on the completion args and is also the token CancelAsync takes
            // to cancel this particular call.
            this.InvokeAsync("SetUserDataInActivationLog", new object[] {
                        eActivationKey,
                        computerID,
                        userData}, this.operationCallback088, userState);
        }
        
        /// <summary>
        /// Same rewrapping as the other completion methods, here producing
        /// SetUserDataInActivationLogCompletedEventArgs for setUserDataInActivationLogCompleted. If
        /// no handler is attached, the result is discarded.
        /// </summary>
        private void OnSetUserDataInActivationLogCompleted(object arg) {
            if ((this.setUserDataInActivationLogCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.setUserDataInActivationLogCompleted(this, new SetUserDataInActivationLogCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The return element is named productProperties. The method's return value is therefore
        /// the properties text, while the reply's response element comes out through the out
        /// parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing.example/qlmweb/GetProductProperties", RequestNamespace="http://www.licensing.example/qlmweb", ResponseNamespace="http://www.licensing.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("productProperties")]
        public string GetProductProperties(string eActivationKey, out string response) {
            // Only the key is sent. An out parameter has no request element, so the array holds a
            // single value.
            object[] results = this.Invoke("GetProductProperties", new object[] {
                        eActivationKey});
            // Assigned from index 1 before returning, so the caller sees both reply elements after
            // a successful call. A SoapException leaves the out value unassigned for the caller.
            response = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The Begin form has no slot for the out value. That value becomes available only through
        /// EndGetProductProperties.
        /// </summary>
        public System.IAsyncResult BeginGetProductProperties(string eActivationKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProductProperties", new object[] {
                        eActivationKey}, callback, asyncState);
        }
        
        /// <summary>
        /// Gives the same pair of values as the blocking form: index 0 is returned and index 1 goes
        /// to response.
        /// </summary>
        public string EndGetProductProperties(System.IAsyncResult asyncResult, out string response) {
            object[] results = this.EndInvoke(asyncResult);
            response = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void GetProductPropertiesAsync(string eActivationKey) {
            this.GetProductPropertiesAsync(eActivationKey, null);
        }
        
        /// <summary>
        /// The event-based form has no out parameter. Both reply values reach handlers through
        /// GetProductPropertiesCompletedEventArgs.
        /// </summary>
        public void GetProductPropertiesAsync(string eActivationKey, object userState) {
            // Built once and kept in getProductPropertiesCallback for later calls.
            if ((this.getProductPropertiesCallback == null)) {
                this.getProductPropertiesCallback = new System.Threading.SendOrPostCallback(this.OnGetProductPropertiesCompleted);
            }
            // The single-element array mirrors the request built by the blocking form.
            this.InvokeAsync("GetProductProperties", new object[] {
                        eActivationKey}, this.getProductPropertiesCallback, userState);
        }
        
        /// <summary>
        /// Raises getProductPropertiesCompleted with the wrapped results, or does nothing when no
        /// handler is attached.
        /// </summary>
        private void OnGetProductPropertiesCompleted(object arg) {
            if ((this.getProductPropertiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getProductPropertiesCompleted(this, new GetProductPropertiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends the key together with the new properties text. The reply is one string in the
        /// response element, with no other output.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing.example/qlmweb/SetProductProperties", RequestNamespace="http://www.licensing.example/qlmweb", ResponseNamespace="http://www.licensing.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string SetProductProperties(string eActivationKey, string productProperties) {
            // The order is key first, then properties, matching the parameter list. Swapping them
            // would send each value under the other element name.
            object[] results = this.Invoke("SetProductProperties", new object[] {
                        eActivationKey,
                        productProperties});
            // Index 0 is the response element, the only reply value for this operation.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking start. Pair it with EndSetProductProperties to collect the response string.
        /// </summary>
        public System.IAsyncResult BeginSetProductProperties(string eActivationKey, string productProperties, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetProductProperties", new object[] {
                        eActivationKey,
                        productProperties}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any failure from the request started by BeginSetProductProperties.
        /// </summary>
        public string EndSetProductProperties(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void SetProductPropertiesAsync(string eActivationKey, string productProperties) {
            this.SetProductPropertiesAsync(eActivationKey, productProperties, null);
        }
        
        /// <summary>
        /// Completion is reported through setProductPropertiesCompleted on the captured
        /// synchronization context.
        /// </summary>
        public void SetProductPropertiesAsync(string eActivationKey, string productProperties, object userState) {
            // operationCallback090 holds the cached delegate, created on first use.
            if ((this.operationCallback090 == null)) {
                this.operationCallback090 = new System.Threading.SendOrPostCallback(this.OnSetProductPropertiesCompleted);
            }
            // The request array matches the blocking form so the same request elements are
            // produced.
            this.InvokeAsync("SetProductProperties", new object[] {
                        eActivationKey,
                        productProperties}, this.operationCallback090, userState);
        }
        
        /// <summary>
        /// Wraps the outcome in SetProductPropertiesCompletedEventArgs. With no subscriber, the
        /// response is dropped.
        /// </summary>
        private void OnSetProductPropertiesCompleted(object arg) {
            if ((this.setProductPropertiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.setProductPropertiesCompleted(this, new SetProductPropertiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Unlike the product-property calls above, this one takes only the string eFilter and no
        /// activation key. The reply is a single response element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing.example/qlmweb/UpgradeProductProperties", RequestNamespace="http://www.licensing.example/qlmweb", ResponseNamespace="http://www.licensing.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpgradeProductProperties(string eFilter) {
            // One request element, built from eFilter.
            object[] results = this.Invoke("UpgradeProductProperties", new object[] {
                        eFilter});
            // Index 0 carries the response element.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the call without blocking. EndUpgradeProductProperties returns its response.
        /// </summary>
        public System.IAsyncResult BeginUpgradeProductProperties(string eFilter, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpgradeProductProperties", new object[] {
                        eFilter}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for the call to finish and rethrows any error it raised.
        /// </summary>
        public string EndUpgradeProductProperties(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void UpgradeProductPropertiesAsync(string eFilter) {
            this.UpgradeProductPropertiesAsync(eFilter, null);
        }
        
        /// <summary>
        /// Reports through upgradeProductPropertiesCompleted instead of returning a value.
        /// </summary>
        public void UpgradeProductPropertiesAsync(string eFilter, object userState) {
            // operationCallback091 is filled on the first call and reused afterwards.
            if ((this.operationCallback091 == null)) {
                this.operationCallback091 = new System.Threading.SendOrPostCallback(this.OnUpgradeProductPropertiesCompleted);
            }
            // userState identifies this call for CancelAsync and is returned on the args.
            this.InvokeAsync("UpgradeProductProperties", new object[] {
                        eFilter}, this.operationCallback091, userState);
        }
        
        /// <summary>
        /// Raises upgradeProductPropertiesCompleted only when a handler is attached.
        /// </summary>
        private void OnUpgradeProductPropertiesCompleted(object arg) {
            if ((this.upgradeProductPropertiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.upgradeProductPropertiesCompleted(this, new UpgradeProductPropertiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// This method carries no SoapHeaderAttribute, so QlmSoapHeaderValue is not written into
        /// its request. The ref dataSet is sent in the request and then replaced by the reply's
        /// value.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing.example/qlmweb/GetOrder", RequestNamespace="http://www.licensing.example/qlmweb", ResponseNamespace="http://www.licensing.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetOrder(string eFilter, ref string dataSet) {
            // The caller's current dataSet value goes out as a request element, so whatever the
            // variable holds is transmitted as well.
            object[] results = this.Invoke("GetOrder", new object[] {
                        eFilter,
                        dataSet});
            // Overwrites the caller's variable with index 1 of the reply. The earlier value is
            // lost even if the reply leaves that element empty.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Here the ref parameter becomes a plain input. The updated value is only available as the
        /// out parameter of EndGetOrder.
        /// </summary>
        public System.IAsyncResult BeginGetOrder(string eFilter, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetOrder", new object[] {
                        eFilter,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the result element and hands back the reply's dataSet through the out parameter.
        /// </summary>
        public string EndGetOrder(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void GetOrderAsync(string eFilter, string dataSet) {
            this.GetOrderAsync(eFilter, dataSet, null);
        }
        
        /// <summary>
        /// The dataSet argument is sent as input, and its reply value reaches handlers through
        /// GetOrderCompletedEventArgs.
        /// </summary>
        public void GetOrderAsync(string eFilter, string dataSet, object userState) {
            // Cached in getOrderCallback after the first call.
            if ((this.getOrderCallback == null)) {
                this.getOrderCallback = new System.Threading.SendOrPostCallback(this.OnGetOrderCompleted);
            }
            // Same two-element request as the blocking form.
            this.InvokeAsync("GetOrder", new object[] {
                        eFilter,
                        dataSet}, this.getOrderCallback, userState);
        }
        
        /// <summary>
        /// Forwards the outcome to getOrderCompleted when a handler exists.
        /// </summary>
        private void OnGetOrderCompleted(object arg) {
            if ((this.getOrderCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getOrderCompleted(this, new GetOrderCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The base64Binary data type makes the byte array travel as base64 text inside the XML
        /// body. For example, 300 bytes become 400 characters, because every 3 bytes encode as 4
        /// characters.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing.example/qlmweb/UploadEmailTemplates", RequestNamespace="http://www.licensing.example/qlmweb", ResponseNamespace="http://www.licensing.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UploadEmailTemplates(string eVersion, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] emailTemplates) {
            // eVersion first, then the byte array, matching the parameter order.
            object[] results = this.Invoke("UploadEmailTemplates", new object[] {
                        eVersion,
                        emailTemplates});
            // Index 0 is the result element, the only value this operation returns.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking upload. The array is read when the request is written, so it should not be
        /// altered before the request is sent.
        /// </summary>
        public System.IAsyncResult BeginUploadEmailTemplates(string eVersion, byte[] emailTemplates, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadEmailTemplates", new object[] {
                        eVersion,
                        emailTemplates}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the result element of the upload and rethrows any error from it.
        /// </summary>
        public string EndUploadEmailTemplates(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void UploadEmailTemplatesAsync(string eVersion, byte[] emailTemplates) {
            this.UploadEmailTemplatesAsync(eVersion, emailTemplates, null);
        }
        
        /// <summary>
        /// Completion arrives through uploadEmailTemplatesCompleted.
        /// </summary>
        public void UploadEmailTemplatesAsync(string eVersion, byte[] emailTemplates, object userState) {
            // The field named one holds the delegate, created on first use and then shared.
            if ((this.one == null)) {
                this.one = new System.Threading.SendOrPostCallback(this.OnUploadEmailTemplatesCompleted);
            }
            // The same byte array is serialized as base64 as in the blocking form.
            this.InvokeAsync("UploadEmailTemplates", new object[] {
                        eVersion,
                        emailTemplates}, this.one, userState);
        }
        
        /// <summary>
        /// Wraps the outcome in UploadEmailTemplatesCompletedEventArgs. It is dropped when no
        /// handler is attached.
        /// </summary>
        private void OnUploadEmailTemplatesCompleted(object arg) {
            if ((this.uploadEmailTemplatesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.uploadEmailTemplatesCompleted(this, new UploadEmailTemplatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The ref byte array is sent as base64 in the request, and the caller's array variable is
        /// then replaced by the array decoded from the reply.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing.example/qlmweb/DownloadEmailTemplates", RequestNamespace="http://www.licensing.example/qlmweb", ResponseNamespace="http://www.licensing.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DownloadEmailTemplates(string eVersion, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] ref byte[] emailTemplates) {
            // Whatever array the caller passes in, including null, is serialized into the request.
            object[] results = this.Invoke("DownloadEmailTemplates", new object[] {
                        eVersion,
                        emailTemplates});
            // results[1] becomes the caller's new array. The original array object is not
            // modified; the variable simply points to the decoded reply.
            emailTemplates = ((byte[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The array here is input only. The downloaded bytes come back through
        /// EndDownloadEmailTemplates.
        /// </summary>
        public System.IAsyncResult BeginDownloadEmailTemplates(string eVersion, byte[] emailTemplates, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DownloadEmailTemplates", new object[] {
                        eVersion,
                        emailTemplates}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the result string and puts the reply's byte array in the out parameter.
        /// </summary>
        public string EndDownloadEmailTemplates(System.IAsyncResult asyncResult, out byte[] emailTemplates) {
            object[] results = this.EndInvoke(asyncResult);
            emailTemplates = ((byte[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void DownloadEmailTemplatesAsync(string eVersion, byte[] emailTemplates) {
            this.DownloadEmailTemplatesAsync(eVersion, emailTemplates, null);
        }
        
        /// <summary>
        /// The downloaded bytes reach handlers of downloadEmailTemplatesCompleted through the typed
        /// args.
        /// </summary>
        public void DownloadEmailTemplatesAsync(string eVersion, byte[] emailTemplates, object userState) {
            // Created once and kept in downloadEmailTemplatesCallback.
            if ((this.downloadEmailTemplatesCallback == null)) {
                this.downloadEmailTemplatesCallback = new System.Threading.SendOrPostCallback(this.OnDownloadEmailTemplatesCompleted);
            }
            // Sends eVersion and the given array, as the blocking form does.
            this.InvokeAsync("DownloadEmailTemplates", new object[] {
                        eVersion,
                        emailTemplates}, this.downloadEmailTemplatesCallback, userState);
        }
        
        /// <summary>
        /// Raises downloadEmailTemplatesCompleted only when it has subscribers.
        /// </summary>
        private void OnDownloadEmailTemplatesCompleted(object arg) {
            if ((this.downloadEmailTemplatesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.downloadEmailTemplatesCompleted(this, new DownloadEmailTemplatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same shape as DownloadEmailTemplates, but the ref value is a string, not bytes. It is
        /// sent in the request and replaced by the reply.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing.example/qlmweb/DownloadEmailTemplatesNames", RequestNamespace="http://www.licensing.example/qlmweb", ResponseNamespace="http://www.licensing.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DownloadEmailTemplatesNames(string eVersion, ref string emailTemplatesNames) {
            // The caller's emailTemplatesNames value is part of the request.
            object[] results = this.Invoke("DownloadEmailTemplatesNames", new object[] {
                        eVersion,
                        emailTemplatesNames});
            // Index 1 of the reply overwrites the caller's string.
            emailTemplatesNames = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Input-only form of the ref parameter. The reply value comes from
        /// EndDownloadEmailTemplatesNames.
        /// </summary>
        public System.IAsyncResult BeginDownloadEmailTemplatesNames(string eVersion, string emailTemplatesNames, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DownloadEmailTemplatesNames", new object[] {
                        eVersion,
                        emailTemplatesNames}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns index 0 and assigns index 1 to the out parameter.
        /// </summary>
        public string EndDownloadEmailTemplatesNames(System.IAsyncResult asyncResult, out string emailTemplatesNames) {
            object[] results = this.EndInvoke(asyncResult);
            emailTemplatesNames = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void DownloadEmailTemplatesNamesAsync(string eVersion, string emailTemplatesNames) {
            this.DownloadEmailTemplatesNamesAsync(eVersion, emailTemplatesNames, null);
        }
        
        /// <summary>
        /// Results go to downloadEmailTemplatesNamesCompleted through the captured context.
        /// </summary>
        public void DownloadEmailTemplatesNamesAsync(string eVersion, string emailTemplatesNames, object userState) {
            // Lazily created on the first call and reused afterwards.
            if ((this.downloadEmailTemplatesNamesCallback == null)) {
                this.downloadEmailTemplatesNamesCallback = new System.Threading.SendOrPostCallback(this.OnDownloadEmailTemplatesNamesCompleted);
            }
            // Two-element request in parameter order.
            this.InvokeAsync("DownloadEmailTemplatesNames", new object[] {
                        eVersion,
                        emailTemplatesNames}, this.downloadEmailTemplatesNamesCallback, userState);
        }
        
        /// <summary>
        /// Wraps the outcome in DownloadEmailTemplatesNamesCompletedEventArgs for any attached
        /// handler.
        /// </summary>
        private void OnDownloadEmailTemplatesNamesCompleted(object arg) {
            if ((this.downloadEmailTemplatesNamesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.downloadEmailTemplatesNamesCompleted(this, new DownloadEmailTemplatesNamesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Three strings are sent: eEmail, the template name and the activation key. The reply is
        /// one result element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing.example/qlmweb/SendMail", RequestNamespace="http://www.licensing.example/qlmweb", ResponseNamespace="http://www.licensing.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string SendMail(string eEmail, string emailTemplateName, string activationKey) {
            // Order matters: the values map by position onto eEmail, emailTemplateName and
            // activationKey.
            object[] results = this.Invoke("SendMail", new object[] {
                        eEmail,
                        emailTemplateName,
                        activationKey});
            // Index 0 is the result element.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the request without blocking. EndSendMail collects the result.
        /// </summary>
        public System.IAsyncResult BeginSendMail(string eEmail, string emailTemplateName, string activationKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SendMail", new object[] {
                        eEmail,
                        emailTemplateName,
                        activationKey}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any error from the request and otherwise returns its result string.
        /// </summary>
        public string EndSendMail(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void SendMailAsync(string eEmail, string emailTemplateName, string activationKey) {
            this.SendMailAsync(eEmail, emailTemplateName, activationKey, null);
        }
        
        /// <summary>
        /// Reports through sendMailCompleted instead of returning a value.
        /// </summary>
        public void SendMailAsync(string eEmail, string emailTemplateName, string activationKey, object userState) {
            // operationCallback096 is set on the first call and then reused.
            if ((this.operationCallback096 == null)) {
                this.operationCallback096 = new System.Threading.SendOrPostCallback(this.OnSendMailCompleted);
            }
            // Same three-value request as the blocking form.
            this.InvokeAsync("SendMail", new object[] {
                        eEmail,
                        emailTemplateName,
                        activationKey}, this.operationCallback096, userState);
        }
        
        /// <summary>
        /// Raises sendMailCompleted with the wrapped outcome, or does nothing without subscribers.
        /// </summary>
        private void OnSendMailCompleted(object arg) {
            if ((this.sendMailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.sendMailCompleted(this, new SendMailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// eTable and filter pick what to fetch. The byte array named compressedDataSet travels as
        /// base64 both in the request and in the reply.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing.example/qlmweb/GetCompressedDataSet", RequestNamespace="http://www.licensing.example/qlmweb", ResponseNamespace="http://www.licensing.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetCompressedDataSet(string eTable, string filter, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] ref byte[] compressedDataSet) {
            // The caller's current array is serialized too, so passing null avoids sending extra
            // bytes.
            object[] results = this.Invoke("GetCompressedDataSet", new object[] {
                        eTable,
                        filter,
                        compressedDataSet});
            // Replaces the caller's array with the one decoded from index 1 of the reply.
            compressedDataSet = ((byte[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Input-only form of the array. The returned bytes come through EndGetCompressedDataSet.
        /// </summary>
        public System.IAsyncResult BeginGetCompressedDataSet(string eTable, string filter, byte[] compressedDataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCompressedDataSet", new object[] {
                        eTable,
                        filter,
                        compressedDataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the result element and hands back the reply's byte array.
        /// </summary>
        public string EndGetCompressedDataSet(System.IAsyncResult asyncResult, out byte[] compressedDataSet) {
            object[] results = this.EndInvoke(asyncResult);
            compressedDataSet = ((byte[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void GetCompressedDataSetAsync(string eTable, string filter, byte[] compressedDataSet) {
            this.GetCompressedDataSetAsync(eTable, filter, compressedDataSet, null);
        }
        
        /// <summary>
        /// Handlers receive both reply values through GetCompressedDataSetCompletedEventArgs.
        /// </summary>
        public void GetCompressedDataSetAsync(string eTable, string filter, byte[] compressedDataSet, object userState) {
            // The cached delegate lives in getCompressedDataSetCallback.
            if ((this.getCompressedDataSetCallback == null)) {
                this.getCompressedDataSetCallback = new System.Threading.SendOrPostCallback(this.OnGetCompressedDataSetCompleted);
            }
            // Three-element request matching the blocking form.
            this.InvokeAsync("GetCompressedDataSet", new object[] {
                        eTable,
                        filter,
                        compressedDataSet}, this.getCompressedDataSetCallback, userState);
        }
        
        /// <summary>
        /// The event invoked here is stored in compressedDataSetHandler, not in a field named after
        /// the operation's completion.
        /// </summary>
        private void OnGetCompressedDataSetCompleted(object arg) {
            if ((this.compressedDataSetHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.compressedDataSetHandler(this, new GetCompressedDataSetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same as GetCompressedDataSet plus maxRecords, an int sent as its own request element
        /// between filter and the byte array.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing.example/qlmweb/GetCompressedDataSetEx", RequestNamespace="http://www.licensing.example/qlmweb", ResponseNamespace="http://www.licensing.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetCompressedDataSetEx(string eTable, string filter, int maxRecords, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] ref byte[] compressedDataSet) {
            // maxRecords sits third, so the reply's array is still at index 1 because only the
            // return value precedes it.
            object[] results = this.Invoke("GetCompressedDataSetEx", new object[] {
                        eTable,
                        filter,
                        maxRecords,
                        compressedDataSet});
            // Index 1 is the reply's byte array, which overwrites the caller's variable.
            compressedDataSet = ((byte[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking start with the same four request values.
        /// </summary>
        public System.IAsyncResult BeginGetCompressedDataSetEx(string eTable, string filter, int maxRecords, byte[] compressedDataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCompressedDataSetEx", new object[] {
                        eTable,
                        filter,
                        maxRecords,
                        compressedDataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the result string and puts the reply's array in the out parameter.
        /// </summary>
        public string EndGetCompressedDataSetEx(System.IAsyncResult asyncResult, out byte[] compressedDataSet) {
            object[] results = this.EndInvoke(asyncResult);
            compressedDataSet = ((byte[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void GetCompressedDataSetExAsync(string eTable, string filter, int maxRecords, byte[] compressedDataSet) {
            this.GetCompressedDataSetExAsync(eTable, filter, maxRecords, compressedDataSet, null);
        }
        
        /// <summary>
        /// Completion is reported through compressedDataSetExHandler.
        /// </summary>
        public void GetCompressedDataSetExAsync(string eTable, string filter, int maxRecords, byte[] compressedDataSet, object userState) {
            // Created on first use in getCompressedDataSetExCallback.
            if ((this.getCompressedDataSetExCallback == null)) {
                this.getCompressedDataSetExCallback = new System.Threading.SendOrPostCallback(this.OnGetCompressedDataSetExCompleted);
            }
            // The request array order is eTable, filter, maxRecords, bytes.
            this.InvokeAsync("GetCompressedDataSetEx", new object[] {
                        eTable,
                        filter,
                        maxRecords,
                        compressedDataSet}, this.getCompressedDataSetExCallback, userState);
        }
        
        /// <summary>
        /// Wraps the outcome in GetCompressedDataSetExCompletedEventArgs when a handler exists.
        /// </summary>
        private void OnGetCompressedDataSetExCompleted(object arg) {
            if ((this.compressedDataSetExHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.compressedDataSetExHandler(this, new GetCompressedDataSetExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same parameters and reply layout as GetCompressedDataSetEx, under its own SOAP action.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing.example/qlmweb/GetTableDataForBackup", RequestNamespace="http://www.licensing.example/qlmweb", ResponseNamespace="http://www.licensing.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetTableDataForBackup(string eTable, string filter, int maxRecords, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] ref byte[] compressedDataSet) {
            // Four request values in parameter order, with maxRecords as an int.
            object[] results = this.Invoke("GetTableDataForBackup", new object[] {
                        eTable,
                        filter,
                        maxRecords,
                        compressedDataSet});
            // The reply's byte array at index 1 replaces the caller's array.
            compressedDataSet = ((byte[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the request. EndGetTableDataForBackup returns its outputs.
        /// </summary>
        public System.IAsyncResult BeginGetTableDataForBackup(string eTable, string filter, int maxRecords, byte[] compressedDataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTableDataForBackup", new object[] {
                        eTable,
                        filter,
                        maxRecords,
                        compressedDataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns index 0 and assigns the decoded byte array to the out parameter.
        /// </summary>
        public string EndGetTableDataForBackup(System.IAsyncResult asyncResult, out byte[] compressedDataSet) {
            object[] results = this.EndInvoke(asyncResult);
            compressedDataSet = ((byte[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void GetTableDataForBackupAsync(string eTable, string filter, int maxRecords, byte[] compressedDataSet) {
            this.GetTableDataForBackupAsync(eTable, filter, maxRecords, compressedDataSet, null);
        }
        
        /// <summary>
        /// Outcome reaches getTableDataForBackupCompleted on the captured context.
        /// </summary>
        public void GetTableDataForBackupAsync(string eTable, string filter, int maxRecords, byte[] compressedDataSet, object userState) {
            // Cached in getTableDataForBackupCallback after the first call.
            if ((this.getTableDataForBackupCallback == null)) {
                this.getTableDataForBackupCallback = new System.Threading.SendOrPostCallback(this.OnGetTableDataForBackupCompleted);
            }
            // Same request array as the blocking form.
            this.InvokeAsync("GetTableDataForBackup", new object[] {
                        eTable,
                        filter,
                        maxRecords,
                        compressedDataSet}, this.getTableDataForBackupCallback, userState);
        }
        
        /// <summary>
        /// Raises getTableDataForBackupCompleted only when a handler is attached.
        /// </summary>
        private void OnGetTableDataForBackupCompleted(object arg) {
            if ((this.getTableDataForBackupCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getTableDataForBackupCompleted(this, new GetTableDataForBackupCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Three input strings plus a ref dataSet string that is sent and then replaced by the
        /// reply's value.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing.example/qlmweb/GetDataSetFromFeatures", RequestNamespace="http://www.licensing.example/qlmweb", ResponseNamespace="http://www.licensing.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetDataSetFromFeatures(string eFeatures, string licenseInfoXml, string featureOperator, ref string dataSet) {
            // Four request values. dataSet is last, matching its position in the parameter list.
            object[] results = this.Invoke("GetDataSetFromFeatures", new object[] {
                        eFeatures,
                        licenseInfoXml,
                        featureOperator,
                        dataSet});
            // Index 1 of the reply overwrites the caller's dataSet.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The ref parameter becomes input only here. The updated value comes from
        /// EndGetDataSetFromFeatures.
        /// </summary>
        public System.IAsyncResult BeginGetDataSetFromFeatures(string eFeatures, string licenseInfoXml, string featureOperator, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetDataSetFromFeatures", new object[] {
                        eFeatures,
                        licenseInfoXml,
                        featureOperator,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the result element and assigns the reply's dataSet.
        /// </summary>
        public string EndGetDataSetFromFeatures(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void GetDataSetFromFeaturesAsync(string eFeatures, string licenseInfoXml, string featureOperator, string dataSet) {
            this.GetDataSetFromFeaturesAsync(eFeatures, licenseInfoXml, featureOperator, dataSet, null);
        }
        
        /// <summary>
        /// The outcome is reported through featuresDataSetHandler.
        /// </summary>
        public void GetDataSetFromFeaturesAsync(string eFeatures, string licenseInfoXml, string featureOperator, string dataSet, object userState) {
            // Created on the first call and stored in getDataSetFromFeaturesCallback.
            if ((this.getDataSetFromFeaturesCallback == null)) {
                this.getDataSetFromFeaturesCallback = new System.Threading.SendOrPostCallback(this.OnGetDataSetFromFeaturesCompleted);
            }
            // Same four-value request as the blocking form.
            this.InvokeAsync("GetDataSetFromFeatures", new object[] {
                        eFeatures,
                        licenseInfoXml,
                        featureOperator,
                        dataSet}, this.getDataSetFromFeaturesCallback, userState);
        }
        
        /// <summary>
        /// Wraps the outcome in GetDataSetFromFeaturesCompletedEventArgs for the handler in
        /// featuresDataSetHandler.
        /// </summary>
        private void OnGetDataSetFromFeaturesCompleted(object arg) {
            if ((this.featuresDataSetHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.featuresDataSetHandler(this, new GetDataSetFromFeaturesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Text counterpart of GetCompressedDataSet: dataSet is a string sent in the request and
        /// replaced by the reply.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing.example/qlmweb/GetDataSet", RequestNamespace="http://www.licensing.example/qlmweb", ResponseNamespace="http://www.licensing.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetDataSet(string eTable, string filter, ref string dataSet) {
            // eTable, filter and the caller's current dataSet, in that order.
            object[] results = this.Invoke("GetDataSet", new object[] {
                        eTable,
                        filter,
                        dataSet});
            // The reply's dataSet overwrites the caller's variable.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Only the blocking and Begin/End forms exist for this operation; there is no event-based
        /// form.
        /// </summary>
        public System.IAsyncResult BeginGetDataSet(string eTable, string filter, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetDataSet", new object[] {
                        eTable,
                        filter,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Collects the outputs of BeginGetDataSet.
        /// </summary>
        public string EndGetDataSet(System.IAsyncResult asyncResult, out string dataSet) {
            // Rethrows any transport or SOAP error from the call.
            object[] results = this.EndInvoke(asyncResult);
            // Index 1 is the reply's dataSet string.
            dataSet = ((string)(results[1]));
            // Index 0 is the result element.
            return ((string)(results[0]));
        }
    }
}

#pragma warning restore 1591
