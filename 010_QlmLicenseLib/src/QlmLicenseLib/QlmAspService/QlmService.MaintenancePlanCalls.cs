/*
 * SOAP client calls for one service: updating license records, reading and setting
 * maintenance-plan renewal dates, cancelling maintenance plans, reading subscription expiry dates,
 * downloading product and affiliate data, and looking up a user's group. Each operation comes in
 * three forms: a blocking call, a Begin/End pair, and an event-based Async method whose completion
 * handler raises an event. Every form passes the base protocol class the operation name and an
 * object array whose order must match the parameter order. Replies come back as an object array:
 * index 0 is the return value and later indices hold ref/out values in declaration order. The
 * completion delegates are created lazily per instance and kept in fields, and the completion
 * events are read by the handlers.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Threading;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The SoapHeader attribute sends the value of the QlmSoapHeaderValue member as a header on
        /// this request. Document/literal wrapped style puts the five arguments inside one element
        /// named after the operation, and the reply's return value is read from an element named
        /// "response". Renaming the operation or parameters changes the XML and can stop the server
        /// from matching it.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/UpdateLicenseInfoEx", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpdateLicenseInfoEx(string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion) {
            // Invoke blocks until the reply arrives and throws if the server returns a SOAP fault
            // or the transport fails. Values are placed by position, so this array must list the
            // arguments in the method's declared order.
            object[] results = this.Invoke("UpdateLicenseInfoEx", new object[] {
                        eActivationKey,
                        xmlData,
                        tableName,
                        filter,
                        qlmVersion});
            // Element 0 always carries the return value; the cast is a reference cast, so a null
            // reply element comes back as null.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the same request without blocking. The callback runs when it finishes, and
        /// asyncState is exposed through the returned IAsyncResult. The caller must pass that
        /// IAsyncResult to EndUpdateLicenseInfoEx to get the reply.
        /// </summary>
        public System.IAsyncResult BeginUpdateLicenseInfoEx(string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateLicenseInfoEx", new object[] {
                        eActivationKey,
                        xmlData,
                        tableName,
                        filter,
                        qlmVersion}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke waits if the call is still running and rethrows any error the call hit, so an
        /// error is only seen here.
        /// </summary>
        public string EndUpdateLicenseInfoEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null user state, so the completion event's UserState is null and
        /// overlapping calls cannot be told apart by it.
        /// </summary>
        public void UpdateLicenseInfoExAsync(string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion) {
            this.UpdateLicenseInfoExAsync(eActivationKey, xmlData, tableName, filter, qlmVersion, null);
        }
        
        /// <summary>
        /// The delegate is created on the first async call and reused afterwards. InvokeAsync
        /// returns at once, and completion is posted through the delegate to the synchronization
        /// context captured at call time, for example a UI thread.
        /// </summary>
        public void UpdateLicenseInfoExAsync(string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion, object userState) {
            if ((this.operationCallback025 == null)) {
                this.operationCallback025 = new System.Threading.SendOrPostCallback(this.OnUpdateLicenseInfoExOperationCompleted);
            }
            // The userState supplied here comes back in the completion event's UserState, which
            // lets a caller match results to overlapping requests.
            this.InvokeAsync("UpdateLicenseInfoEx", new object[] {
                        eActivationKey,
                        xmlData,
                        tableName,
                        filter,
                        qlmVersion}, this.operationCallback025, userState);
        }

        /// <summary>
        /// arg is the InvokeCompletedEventArgs built by the base class. If no handler is attached,
        /// the reply and any Error are dropped without notice. Otherwise the raw Results array is
        /// wrapped in the operation-specific event args along with the error, cancelled flag and
        /// user state.
        /// </summary>
        private void OnUpdateLicenseInfoExOperationCompleted(object arg) {
            if ((this.updateLicenseInfoExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateLicenseInfoExCompleted(this, new UpdateLicenseInfoExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same shape as UpdateLicenseInfoEx plus a ref dataSet that is sent to the server and then
        /// replaced with the server's value.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/UpdateLicenseInfoEx2", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpdateLicenseInfoEx2(string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion, ref string dataSet) {
            // dataSet is sent as the sixth element because ref parameters are also inputs.
            object[] results = this.Invoke("UpdateLicenseInfoEx2", new object[] {
                        eActivationKey,
                        xmlData,
                        tableName,
                        filter,
                        qlmVersion,
                        dataSet});
            // A ref value starts at index 1 because index 0 is reserved for the return value. With
            // a reply of length 2, [0] becomes the return string and [1] overwrites dataSet. If
            // Invoke throws, this line never runs and the caller's dataSet keeps its input value.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The ref parameter becomes a plain input here, because a ref argument cannot outlive the
        /// call that starts the request. The updated value is returned only by
        /// EndUpdateLicenseInfoEx2.
        /// </summary>
        public System.IAsyncResult BeginUpdateLicenseInfoEx2(string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateLicenseInfoEx2", new object[] {
                        eActivationKey,
                        xmlData,
                        tableName,
                        filter,
                        qlmVersion,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Unpacks the same indices as the blocking call: [1] goes to the out dataSet and [0] is
        /// returned.
        /// </summary>
        public string EndUpdateLicenseInfoEx2(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void UpdateLicenseInfoEx2Async(string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion, string dataSet) {
            this.UpdateLicenseInfoEx2Async(eActivationKey, xmlData, tableName, filter, qlmVersion, dataSet, null);
        }
        
        /// <summary>
        /// The dataSet given here is input only. The server's replacement value reaches the caller
        /// only through the completed event's results.
        /// </summary>
        public void UpdateLicenseInfoEx2Async(string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion, string dataSet, object userState) {
            if ((this.operationCallback026 == null)) {
                this.operationCallback026 = new System.Threading.SendOrPostCallback(this.OnUpdateLicenseInfoEx2OperationCompleted);
            }
            this.InvokeAsync("UpdateLicenseInfoEx2", new object[] {
                        eActivationKey,
                        xmlData,
                        tableName,
                        filter,
                        qlmVersion,
                        dataSet}, this.operationCallback026, userState);
        }

        /// <summary>
        /// Wraps the full Results array, which holds both the return string and the updated
        /// dataSet, in the operation's event args before raising the event.
        /// </summary>
        private void OnUpdateLicenseInfoEx2OperationCompleted(object arg) {
            if ((this.updateLicenseInfoEx2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateLicenseInfoEx2Completed(this, new UpdateLicenseInfoEx2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The return value is read from the "maintenanceRenewalDate" element. response is
        /// out-only, so nothing is sent for it.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetMaintenancePlanRenewalDate", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("maintenanceRenewalDate")]
        public System.DateTime GetMaintenancePlanRenewalDate(string eActivationKey, out string response) {
            // Only the key is sent, because out parameters are left out of the request array.
            object[] results = this.Invoke("GetMaintenancePlanRenewalDate", new object[] {
                        eActivationKey});
            // results[1] is the out response. results[0] is unboxed to DateTime, so that element
            // must hold a DateTime or the cast throws.
            response = ((string)(results[1]));
            return ((System.DateTime)(results[0]));
        }
        
        /// <summary>
        /// Only the key is sent. The out response and the date are recovered in
        /// EndGetMaintenancePlanRenewalDate.
        /// </summary>
        public System.IAsyncResult BeginGetMaintenancePlanRenewalDate(string eActivationKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMaintenancePlanRenewalDate", new object[] {
                        eActivationKey}, callback, asyncState);
        }
        
        /// <summary>
        /// Same unpacking as the blocking call: [1] goes to response and [0] is returned as the
        /// date.
        /// </summary>
        public System.DateTime EndGetMaintenancePlanRenewalDate(System.IAsyncResult asyncResult, out string response) {
            object[] results = this.EndInvoke(asyncResult);
            response = ((string)(results[1]));
            return ((System.DateTime)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void GetMaintenancePlanRenewalDateAsync(string eActivationKey) {
            this.GetMaintenancePlanRenewalDateAsync(eActivationKey, null);
        }
        
        /// <summary>
        /// Lazily creates and keeps the completion delegate for this operation, then starts the
        /// call without blocking.
        /// </summary>
        public void GetMaintenancePlanRenewalDateAsync(string eActivationKey, object userState) {
            if ((this.getMaintenancePlanRenewalDateCallback == null)) {
                this.getMaintenancePlanRenewalDateCallback = new System.Threading.SendOrPostCallback(this.OnGetMaintenancePlanRenewalDateOperationCompleted);
            }
            this.InvokeAsync("GetMaintenancePlanRenewalDate", new object[] {
                        eActivationKey}, this.getMaintenancePlanRenewalDateCallback, userState);
        }

        /// <summary>
        /// The event args receive the whole results array, so the date and response are read from
        /// it rather than from out parameters.
        /// </summary>
        private void OnGetMaintenancePlanRenewalDateOperationCompleted(object arg) {
            if ((this.getMaintenancePlanRenewalDateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getMaintenancePlanRenewalDateCompleted(this, new GetMaintenancePlanRenewalDateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same request and reply shape as GetMaintenancePlanRenewalDate, but the record is found
        /// by a computer key instead of an activation key.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetMaintenancePlanRenewalDateByComput" +
            "erKey", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("maintenanceRenewalDate")]
        public System.DateTime GetMaintenancePlanRenewalDateByComputerKey(string eComputerKey, out string response) {
            // A single input is sent. Out values come back at index 1 and later, after the return
            // value at 0.
            object[] results = this.Invoke("GetMaintenancePlanRenewalDateByComputerKey", new object[] {
                        eComputerKey});
            // response comes from index 1 and the date from index 0, unboxed, so a non-DateTime
            // element throws.
            response = ((string)(results[1]));
            return ((System.DateTime)(results[0]));
        }
        
        /// <summary>
        /// Begin form. The out response is recovered only in
        /// EndGetMaintenancePlanRenewalDateByComputerKey.
        /// </summary>
        public System.IAsyncResult BeginGetMaintenancePlanRenewalDateByComputerKey(string eComputerKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMaintenancePlanRenewalDateByComputerKey", new object[] {
                        eComputerKey}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any error from the call, then unpacks indices 1 and 0 as in the blocking call.
        /// </summary>
        public System.DateTime EndGetMaintenancePlanRenewalDateByComputerKey(System.IAsyncResult asyncResult, out string response) {
            object[] results = this.EndInvoke(asyncResult);
            response = ((string)(results[1]));
            return ((System.DateTime)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void GetMaintenancePlanRenewalDateByComputerKeyAsync(string eComputerKey) {
            this.GetMaintenancePlanRenewalDateByComputerKeyAsync(eComputerKey, null);
        }
        
        /// <summary>
        /// Keeps its own delegate field, separate from the activation-key variant, so each
        /// operation raises only its own completion event.
        /// </summary>
        public void GetMaintenancePlanRenewalDateByComputerKeyAsync(string eComputerKey, object userState) {
            if ((this.getMaintenancePlanRenewalDateByComputerKeyCallback == null)) {
                this.getMaintenancePlanRenewalDateByComputerKeyCallback = new System.Threading.SendOrPostCallback(this.OnGetMaintenancePlanRenewalDateByComputerKeyOperationCompleted);
            }
            this.InvokeAsync("GetMaintenancePlanRenewalDateByComputerKey", new object[] {
                        eComputerKey}, this.getMaintenancePlanRenewalDateByComputerKeyCallback, userState);
        }

        /// <summary>
        /// Raises the by-computer-key completed event only if a handler is attached; otherwise the
        /// reply is discarded.
        /// </summary>
        private void OnGetMaintenancePlanRenewalDateByComputerKeyOperationCompleted(object arg) {
            if ((this.getMaintenancePlanRenewalDateByComputerKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getMaintenancePlanRenewalDateByComputerKeyCompleted(this, new GetMaintenancePlanRenewalDateByComputerKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The date is sent as a value, and the reply string is read from the "response" element.
        /// XmlSerializer writes a DateTime as xs:dateTime, and its Kind decides whether an offset
        /// or "Z" is written. The same instant can therefore reach the server differently depending
        /// on how the caller built the DateTime.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/SetMaintenancePlanRenewalDate", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string SetMaintenancePlanRenewalDate(string eActivationKey, System.DateTime maintenanceRenewalDate) {
            // The boxed DateTime is the second array element, matching its parameter position.
            object[] results = this.Invoke("SetMaintenancePlanRenewalDate", new object[] {
                        eActivationKey,
                        maintenanceRenewalDate});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form with the same two inputs. The reply string is returned by
        /// EndSetMaintenancePlanRenewalDate.
        /// </summary>
        public System.IAsyncResult BeginSetMaintenancePlanRenewalDate(string eActivationKey, System.DateTime maintenanceRenewalDate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetMaintenancePlanRenewalDate", new object[] {
                        eActivationKey,
                        maintenanceRenewalDate}, callback, asyncState);
        }
        
        /// <summary>
        /// Only a return value comes back, so index 0 is the only element read.
        /// </summary>
        public string EndSetMaintenancePlanRenewalDate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void SetMaintenancePlanRenewalDateAsync(string eActivationKey, System.DateTime maintenanceRenewalDate) {
            this.SetMaintenancePlanRenewalDateAsync(eActivationKey, maintenanceRenewalDate, null);
        }
        
        /// <summary>
        /// Lazily sets up this operation's completion delegate, then starts the call without
        /// blocking.
        /// </summary>
        public void SetMaintenancePlanRenewalDateAsync(string eActivationKey, System.DateTime maintenanceRenewalDate, object userState) {
            if ((this.operationCallback029 == null)) {
                this.operationCallback029 = new System.Threading.SendOrPostCallback(this.OnSetMaintenancePlanRenewalDateOperationCompleted);
            }
            this.InvokeAsync("SetMaintenancePlanRenewalDate", new object[] {
                        eActivationKey,
                        maintenanceRenewalDate}, this.operationCallback029, userState);
        }

        /// <summary>
        /// Hands the results array to the operation's event args, whose element 0 is the reply
        /// string.
        /// </summary>
        private void OnSetMaintenancePlanRenewalDateOperationCompleted(object arg) {
            if ((this.setMaintenancePlanRenewalDateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.setMaintenancePlanRenewalDateCompleted(this, new SetMaintenancePlanRenewalDateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The method returns void, so no return element is mapped. The call's only visible outcome
        /// is success or an exception from Invoke.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/CancelMaintenancePlan", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CancelMaintenancePlan(string eActivationKey) {
            // The returned array is ignored because this operation has no return or out values.
            this.Invoke("CancelMaintenancePlan", new object[] {
                        eActivationKey});
        }
        
        /// <summary>
        /// Begin form. EndCancelMaintenancePlan must still be called to observe failure.
        /// </summary>
        public System.IAsyncResult BeginCancelMaintenancePlan(string eActivationKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CancelMaintenancePlan", new object[] {
                        eActivationKey}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke is called only to wait and to rethrow any error. There is no value to return.
        /// </summary>
        public void EndCancelMaintenancePlan(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void CancelMaintenancePlanAsync(string eActivationKey) {
            this.CancelMaintenancePlanAsync(eActivationKey, null);
        }
        
        /// <summary>
        /// Lazily creates this operation's delegate and starts the call without blocking.
        /// </summary>
        public void CancelMaintenancePlanAsync(string eActivationKey, object userState) {
            if ((this.cancelMaintenancePlanCallback == null)) {
                this.cancelMaintenancePlanCallback = new System.Threading.SendOrPostCallback(this.OnCancelMaintenancePlanOperationCompleted);
            }
            this.InvokeAsync("CancelMaintenancePlan", new object[] {
                        eActivationKey}, this.cancelMaintenancePlanCallback, userState);
        }

        /// <summary>
        /// Uses the plain AsyncCompletedEventArgs because this operation has no results to carry.
        /// Handlers can only inspect Error, Cancelled and UserState.
        /// </summary>
        private void OnCancelMaintenancePlanOperationCompleted(object arg) {
            if ((this.cancelMaintenancePlanCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.cancelMaintenancePlanCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Cancels by a filter argument rather than a single key. The reply is read from an element
        /// named "result" rather than "response".
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/CancelMaintenancePlanByFilter", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string CancelMaintenancePlanByFilter(string eFilter) {
            // One input is sent, and the reply's element 0 is the result string.
            object[] results = this.Invoke("CancelMaintenancePlanByFilter", new object[] {
                        eFilter});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form. The result string is returned by EndCancelMaintenancePlanByFilter.
        /// </summary>
        public System.IAsyncResult BeginCancelMaintenancePlanByFilter(string eFilter, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CancelMaintenancePlanByFilter", new object[] {
                        eFilter}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any call error, then returns element 0 as a string.
        /// </summary>
        public string EndCancelMaintenancePlanByFilter(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void CancelMaintenancePlanByFilterAsync(string eFilter) {
            this.CancelMaintenancePlanByFilterAsync(eFilter, null);
        }
        
        /// <summary>
        /// Lazily creates this operation's delegate and starts the call without blocking.
        /// </summary>
        public void CancelMaintenancePlanByFilterAsync(string eFilter, object userState) {
            if ((this.cancelMaintenancePlanByFilterCallback == null)) {
                this.cancelMaintenancePlanByFilterCallback = new System.Threading.SendOrPostCallback(this.OnCancelMaintenancePlanByFilterOperationCompleted);
            }
            this.InvokeAsync("CancelMaintenancePlanByFilter", new object[] {
                        eFilter}, this.cancelMaintenancePlanByFilterCallback, userState);
        }

        /// <summary>
        /// Wraps the results array, whose element 0 is the result string, in the operation's event
        /// args.
        /// </summary>
        private void OnCancelMaintenancePlanByFilterOperationCompleted(object arg) {
            if ((this.cancelMaintenancePlanByFilterCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.cancelMaintenancePlanByFilterCompleted(this, new CancelMaintenancePlanByFilterCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes both an activation key and a computer key. The expiry date comes from the
        /// "subscriptionExpiryDate" element, and response is out-only.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetSubscriptionExpiryDate", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("subscriptionExpiryDate")]
        public System.DateTime GetSubscriptionExpiryDate(string eActivationKey, string eComputerKey, out string response) {
            // Both keys are sent in declared order. The out response is not part of the request.
            object[] results = this.Invoke("GetSubscriptionExpiryDate", new object[] {
                        eActivationKey,
                        eComputerKey});
            // Index 1 is the response and index 0 is the date. The date cast unboxes, so that
            // element must be a DateTime.
            response = ((string)(results[1]));
            return ((System.DateTime)(results[0]));
        }
        
        /// <summary>
        /// Begin form with both keys. The date and response are recovered in
        /// EndGetSubscriptionExpiryDate.
        /// </summary>
        public System.IAsyncResult BeginGetSubscriptionExpiryDate(string eActivationKey, string eComputerKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSubscriptionExpiryDate", new object[] {
                        eActivationKey,
                        eComputerKey}, callback, asyncState);
        }
        
        /// <summary>
        /// Same index layout as the blocking call, applied after EndInvoke rethrows any error.
        /// </summary>
        public System.DateTime EndGetSubscriptionExpiryDate(System.IAsyncResult asyncResult, out string response) {
            object[] results = this.EndInvoke(asyncResult);
            response = ((string)(results[1]));
            return ((System.DateTime)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void GetSubscriptionExpiryDateAsync(string eActivationKey, string eComputerKey) {
            this.GetSubscriptionExpiryDateAsync(eActivationKey, eComputerKey, null);
        }
        
        /// <summary>
        /// Lazily creates this operation's delegate and starts the call without blocking.
        /// </summary>
        public void GetSubscriptionExpiryDateAsync(string eActivationKey, string eComputerKey, object userState) {
            if ((this.getSubscriptionExpiryDateCallback == null)) {
                this.getSubscriptionExpiryDateCallback = new System.Threading.SendOrPostCallback(this.OnGetSubscriptionExpiryDateOperationCompleted);
            }
            this.InvokeAsync("GetSubscriptionExpiryDate", new object[] {
                        eActivationKey,
                        eComputerKey}, this.getSubscriptionExpiryDateCallback, userState);
        }

        /// <summary>
        /// The date and response are not split out here. They stay in the Results array given to
        /// the event args.
        /// </summary>
        private void OnGetSubscriptionExpiryDateOperationCompleted(object arg) {
            if ((this.getSubscriptionExpiryDateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getSubscriptionExpiryDateCompleted(this, new GetSubscriptionExpiryDateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Both lastProductUpdate and eDataSet are ref: they are sent to the server and then
        /// overwritten with its values. The return value is read from "result".
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/DownloadProducts", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DownloadProducts(string eRequest, ref System.DateTime lastProductUpdate, ref string eDataSet) {
            // The timestamp is boxed as the second element and the dataset string as the third,
            // matching declaration order.
            object[] results = this.Invoke("DownloadProducts", new object[] {
                        eRequest,
                        lastProductUpdate,
                        eDataSet});
            // Ref values follow declaration order after the return value. For a three-element
            // reply, [0] is the returned result, [1] the new timestamp and [2] the new dataset.
            // Neither ref argument changes if Invoke throws, because these assignments come after
            // it.
            lastProductUpdate = ((System.DateTime)(results[1]));
            eDataSet = ((string)(results[2]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Both ref inputs are passed by value here. Their server-side replacements are handed back
        /// only through EndDownloadProducts.
        /// </summary>
        public System.IAsyncResult BeginDownloadProducts(string eRequest, System.DateTime lastProductUpdate, string eDataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DownloadProducts", new object[] {
                        eRequest,
                        lastProductUpdate,
                        eDataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Uses the same 0/1/2 layout as the blocking call. The out parameters receive what the
        /// blocking call would have written into its ref arguments.
        /// </summary>
        public string EndDownloadProducts(System.IAsyncResult asyncResult, out System.DateTime lastProductUpdate, out string eDataSet) {
            object[] results = this.EndInvoke(asyncResult);
            lastProductUpdate = ((System.DateTime)(results[1]));
            eDataSet = ((string)(results[2]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void DownloadProductsAsync(string eRequest, System.DateTime lastProductUpdate, string eDataSet) {
            this.DownloadProductsAsync(eRequest, lastProductUpdate, eDataSet, null);
        }
        
        /// <summary>
        /// The timestamp and dataset are inputs only. Their updated values arrive inside the
        /// completed event's results.
        /// </summary>
        public void DownloadProductsAsync(string eRequest, System.DateTime lastProductUpdate, string eDataSet, object userState) {
            if ((this.downloadProductsCallback == null)) {
                this.downloadProductsCallback = new System.Threading.SendOrPostCallback(this.OnDownloadProductsOperationCompleted);
            }
            this.InvokeAsync("DownloadProducts", new object[] {
                        eRequest,
                        lastProductUpdate,
                        eDataSet}, this.downloadProductsCallback, userState);
        }

        /// <summary>
        /// Raises the download-products event with the full three-element results array when a
        /// handler is attached.
        /// </summary>
        private void OnDownloadProductsOperationCompleted(object arg) {
            if ((this.downloadProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.downloadProductsCompleted(this, new DownloadProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same shape as DownloadProducts, with an affiliate timestamp and a dataset as ref values,
        /// and the return value read from "result".
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/DownloadAffiliates", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DownloadAffiliates(string eRequest, ref System.DateTime lastAffiliateUpdate, ref string eDataSet) {
            // Inputs are sent in declared order: request, timestamp, dataset.
            object[] results = this.Invoke("DownloadAffiliates", new object[] {
                        eRequest,
                        lastAffiliateUpdate,
                        eDataSet});
            // After the return value at 0, index 1 is the updated timestamp and index 2 the
            // updated dataset. Swapping these casts would fail, because index 1 is unboxed as a
            // DateTime.
            lastAffiliateUpdate = ((System.DateTime)(results[1]));
            eDataSet = ((string)(results[2]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Both ref values become plain inputs. EndDownloadAffiliates returns the updated ones.
        /// </summary>
        public System.IAsyncResult BeginDownloadAffiliates(string eRequest, System.DateTime lastAffiliateUpdate, string eDataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DownloadAffiliates", new object[] {
                        eRequest,
                        lastAffiliateUpdate,
                        eDataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Unpacks the same three indices as the blocking call after EndInvoke rethrows any error.
        /// </summary>
        public string EndDownloadAffiliates(System.IAsyncResult asyncResult, out System.DateTime lastAffiliateUpdate, out string eDataSet) {
            object[] results = this.EndInvoke(asyncResult);
            lastAffiliateUpdate = ((System.DateTime)(results[1]));
            eDataSet = ((string)(results[2]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void DownloadAffiliatesAsync(string eRequest, System.DateTime lastAffiliateUpdate, string eDataSet) {
            this.DownloadAffiliatesAsync(eRequest, lastAffiliateUpdate, eDataSet, null);
        }
        
        /// <summary>
        /// Lazily creates this operation's delegate, then posts the three inputs without blocking.
        /// </summary>
        public void DownloadAffiliatesAsync(string eRequest, System.DateTime lastAffiliateUpdate, string eDataSet, object userState) {
            if ((this.downloadAffiliatesCallback == null)) {
                this.downloadAffiliatesCallback = new System.Threading.SendOrPostCallback(this.OnDownloadAffiliatesOperationCompleted);
            }
            this.InvokeAsync("DownloadAffiliates", new object[] {
                        eRequest,
                        lastAffiliateUpdate,
                        eDataSet}, this.downloadAffiliatesCallback, userState);
        }

        /// <summary>
        /// Raises the affiliates event with the raw results only if a handler is attached.
        /// </summary>
        private void OnDownloadAffiliatesOperationCompleted(object arg) {
            if ((this.downloadAffiliatesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.downloadAffiliatesCompleted(this, new DownloadAffiliatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Looks up by a user name and carries a ref dataset that is sent and then replaced. The
        /// return value is read from "result".
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetUserGroup", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetUserGroup(string eUsername, ref string eDataSet) {
            // The dataset is sent as the second element because ref values are also inputs.
            object[] results = this.Invoke("GetUserGroup", new object[] {
                        eUsername,
                        eDataSet});
            // Index 1 holds the updated dataset and index 0 the return string. On an exception the
            // caller's dataset is left as passed.
            eDataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form. The dataset is input only here and comes back through EndGetUserGroup.
        /// </summary>
        public System.IAsyncResult BeginGetUserGroup(string eUsername, string eDataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUserGroup", new object[] {
                        eUsername,
                        eDataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any call error, then writes index 1 to the out dataset and returns index 0.
        /// </summary>
        public string EndGetUserGroup(System.IAsyncResult asyncResult, out string eDataSet) {
            object[] results = this.EndInvoke(asyncResult);
            eDataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null user state, so the completion event's UserState will be null.
        /// </summary>
        public void GetUserGroupAsync(string eUsername, string eDataSet) {
            this.GetUserGroupAsync(eUsername, eDataSet, null);
        }
    }
}
