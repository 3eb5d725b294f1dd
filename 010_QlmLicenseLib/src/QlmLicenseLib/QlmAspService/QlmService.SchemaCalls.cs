/*
 * Provides client calls to a remote SOAP service that fetch table schemas as strings, run several
 * server-side checks, and ask the server to upgrade its database. Each operation comes in four
 * forms. The blocking method sends the request through the base class's Invoke and unpacks the
 * returned object array. A Begin/End pair wraps the same request in the IAsyncResult pattern. A
 * pair of Async overloads uses InvokeAsync with a SendOrPostCallback cached in a per-operation
 * field, which sends the finished call to an On...Completed method that raises a handler field
 * with typed event arguments. Every call carries the instance's QlmSoapHeaderValue member as a
 * SOAP header.
 */
namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;


    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Starts the request without blocking and returns at once. The base class runs it and
        /// later passes an InvokeCompletedEventArgs to OnGetLicenseInfoSchemaCompleted through the
        /// cached callback. The dataSet the server sends back reaches the caller only inside the
        /// Results array given to the completed event arguments, never through this parameter.
        /// </summary>
        public void GetLicenseInfoSchemaAsync(string dataSet, object userState) {
            // The delegate is built on the first asynchronous call of this operation and kept in
            // the field. Later calls on the same instance reuse that one callback object instead
            // of allocating a new one each time.
            if ((this.operationCallback113 == null)) {
                this.operationCallback113 = new System.Threading.SendOrPostCallback(this.OnGetLicenseInfoSchemaCompleted);
            }
            // The operation name must be the name of a method of this class whose SOAP attributes
            // describe the message, because the base class looks the method up by that name.
            // Renaming the method without updating the string breaks the call. If userState is not
            // null and another call with the same userState is still pending, the base class
            // rejects this one.
            this.InvokeAsync("GetLicenseInfoSchema", new object[] {
                        dataSet}, this.operationCallback113, userState);
        }
        
        /// <summary>
        /// Runs when the asynchronous call ends, on the synchronization context captured when it
        /// started, such as a UI thread. If nothing is attached to getLicenseInfoSchemaCompleted,
        /// the outcome, including any error, is silently dropped.
        /// </summary>
        private void OnGetLicenseInfoSchemaCompleted(object arg) {
            if ((this.getLicenseInfoSchemaCompleted != null)) {
                // The base class passes an InvokeCompletedEventArgs here, so the cast matches what
                // InvokeAsync delivers. Its Results array has the same layout a blocking call
                // returns.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error and Cancelled are forwarded instead of thrown, so a handler must check
                // them before reading any result from the arguments.
                this.getLicenseInfoSchemaCompleted(this, new GetLicenseInfoSchemaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The SoapHeader attribute sends the QlmSoapHeaderValue member as a header with each
        /// request. The document attribute wraps the parameters in an element named after the
        /// operation in the service namespace, using literal encoding. The return element name
        /// result has to match what the server sends for the value to be read.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/GetCustomersSchema", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetCustomersSchema(ref string dataSet) {
            // Blocks until the response arrives. A SOAP fault or transport failure surfaces as an
            // exception from Invoke instead of a return value. Because dataSet is a ref parameter,
            // it is sent in the request and also read back from the reply.
            object[] results = this.Invoke("GetCustomersSchema", new object[] {
                        dataSet});
            // The results array holds the return value first, then ref or out values in parameter
            // order. For a reply carrying result R and dataSet D the array is {R, D}, so D
            // overwrites the caller's variable and R is returned.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the same request in the IAsyncResult pattern. The callback runs when the call
        /// ends, and EndGetCustomersSchema must then be called with the returned token to collect
        /// the values and any error.
        /// </summary>
        public System.IAsyncResult BeginGetCustomersSchema(string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCustomersSchema", new object[] {
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for the call started by BeginGetCustomersSchema if it is still running, then
        /// unpacks the array like the blocking method. An error raised by the call is thrown here,
        /// not in Begin.
        /// </summary>
        public string EndGetCustomersSchema(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState. The completed event then cannot tell this call apart from other
        /// pending ones by its state.
        /// </summary>
        public void GetCustomersSchemaAsync(string dataSet) {
            this.GetCustomersSchemaAsync(dataSet, null);
        }
        
        /// <summary>
        /// Event-based form of the same request. The reply's dataSet and result arrive together in
        /// the Results array passed to the completed handler.
        /// </summary>
        public void GetCustomersSchemaAsync(string dataSet, object userState) {
            // One callback per operation, created lazily and shared by every later asynchronous
            // call of this operation on the instance.
            if ((this.operationCallback114 == null)) {
                this.operationCallback114 = new System.Threading.SendOrPostCallback(this.OnGetCustomersSchemaCompleted);
            }
            this.InvokeAsync("GetCustomersSchema", new object[] {
                        dataSet}, this.operationCallback114, userState);
        }
        
        /// <summary>
        /// Raises customersSchemaHandler only when a handler is attached. Otherwise the finished
        /// call's results and error are discarded.
        /// </summary>
        private void OnGetCustomersSchemaCompleted(object arg) {
            if ((this.customersSchemaHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the base arguments in the operation's own event argument type, so a
                // handler receives results, error, cancellation flag and the caller's userState in
                // one object.
                this.customersSchemaHandler(this, new GetCustomersSchemaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same header, wrapping and result element as the other schema calls. Only the operation
        /// name differs, and it selects which schema the server returns.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/GetActivationAttemptsSchema", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetActivationAttemptsSchema(ref string dataSet) {
            // Blocking call. The dataSet string goes out with the request and comes back in slot
            // one of the results.
            object[] results = this.Invoke("GetActivationAttemptsSchema", new object[] {
                        dataSet});
            // Slot zero is the return value and slot one the echoed dataSet. Swapping these
            // indices would hand the caller the wrong strings.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the request without waiting. The returned token must be given to
        /// EndGetActivationAttemptsSchema to read the outcome.
        /// </summary>
        public System.IAsyncResult BeginGetActivationAttemptsSchema(string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetActivationAttemptsSchema", new object[] {
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// The out dataSet here stands in for the ref parameter of the blocking form. Begin only
        /// sends the value, and End delivers the server's version.
        /// </summary>
        public string EndGetActivationAttemptsSchema(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Shorthand with a null userState.
        /// </summary>
        public void GetActivationAttemptsSchemaAsync(string dataSet) {
            this.GetActivationAttemptsSchemaAsync(dataSet, null);
        }
        
        /// <summary>
        /// The handler attached to activationAttemptsHandler receives the outcome once the call
        /// ends.
        /// </summary>
        public void GetActivationAttemptsSchemaAsync(string dataSet, object userState) {
            // Lazy creation keeps the callback delegate alive in the field across calls.
            if ((this.operationCallback115 == null)) {
                this.operationCallback115 = new System.Threading.SendOrPostCallback(this.OnGetActivationAttemptsSchemaCompleted);
            }
            this.InvokeAsync("GetActivationAttemptsSchema", new object[] {
                        dataSet}, this.operationCallback115, userState);
        }
        
        /// <summary>
        /// When activationAttemptsHandler is empty, a failure of the call goes unnoticed, because
        /// the error lives only in the arguments and is not thrown.
        /// </summary>
        private void OnGetActivationAttemptsSchemaCompleted(object arg) {
            if ((this.activationAttemptsHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activationAttemptsHandler(this, new GetActivationAttemptsSchemaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Schema call whose return element is result. The header member is attached to the
        /// outgoing message as for every other call here.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/GetActivationLogSchema", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetActivationLogSchema(ref string dataSet) {
            // Blocks the calling thread until the server replies or the request fails.
            object[] results = this.Invoke("GetActivationLogSchema", new object[] {
                        dataSet});
            // The dataSet sent in may be replaced by a different string from the server. Callers
            // should read their variable again after this line runs.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// IAsyncResult form. Pair each Begin with one End call to collect the results.
        /// </summary>
        public System.IAsyncResult BeginGetActivationLogSchema(string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetActivationLogSchema", new object[] {
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Throws the call's exception, if any, when the results are collected.
        /// </summary>
        public string EndGetActivationLogSchema(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null userState overload.
        /// </summary>
        public void GetActivationLogSchemaAsync(string dataSet) {
            this.GetActivationLogSchemaAsync(dataSet, null);
        }
        
        /// <summary>
        /// Queues the request for the activation log schema and reports back through
        /// activationLogHandler.
        /// </summary>
        public void GetActivationLogSchemaAsync(string dataSet, object userState) {
            // Created once per instance on first use.
            if ((this.operationCallback116 == null)) {
                this.operationCallback116 = new System.Threading.SendOrPostCallback(this.OnGetActivationLogSchemaCompleted);
            }
            this.InvokeAsync("GetActivationLogSchema", new object[] {
                        dataSet}, this.operationCallback116, userState);
        }
        
        /// <summary>
        /// Checks for an attached handler before building event arguments, so no arguments object
        /// is created when nobody listens.
        /// </summary>
        private void OnGetActivationLogSchemaCompleted(object arg) {
            if ((this.activationLogHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activationLogHandler(this, new GetActivationLogSchemaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Audit trail schema operation with the shared header and result element settings.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/GetAuditTrailSchema", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetAuditTrailSchema(ref string dataSet) {
            // Sends dataSet and waits for the two-value reply.
            object[] results = this.Invoke("GetAuditTrailSchema", new object[] {
                        dataSet});
            // Reads the echoed dataSet from slot one before returning slot zero.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking start. The callback and asyncState are handed straight to the base class.
        /// </summary>
        public System.IAsyncResult BeginGetAuditTrailSchema(string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAuditTrailSchema", new object[] {
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Collects the reply started by BeginGetAuditTrailSchema. A second End call on the same
        /// token is not part of the pattern.
        /// </summary>
        public string EndGetAuditTrailSchema(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void GetAuditTrailSchemaAsync(string dataSet) {
            this.GetAuditTrailSchemaAsync(dataSet, null);
        }
        
        /// <summary>
        /// Event form for the audit trail schema.
        /// </summary>
        public void GetAuditTrailSchemaAsync(string dataSet, object userState) {
            if ((this.operationCallback117 == null)) {
                this.operationCallback117 = new System.Threading.SendOrPostCallback(this.OnGetAuditTrailSchemaCompleted);
            }
            this.InvokeAsync("GetAuditTrailSchema", new object[] {
                        dataSet}, this.operationCallback117, userState);
        }
        
        /// <summary>
        /// Passes the outcome to auditTrailHandler when one is attached.
        /// </summary>
        private void OnGetAuditTrailSchemaCompleted(object arg) {
            if ((this.auditTrailHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.auditTrailHandler(this, new GetAuditTrailSchemaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// License history schema operation. The attributes control the message shape, so changing
        /// them changes what the server receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/GetLicenseHistoryInfoSchema", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetLicenseHistoryInfoSchema(ref string dataSet) {
            // Blocking call with one input, which is also returned.
            object[] results = this.Invoke("GetLicenseHistoryInfoSchema", new object[] {
                        dataSet});
            // The echoed dataSet is written back to the caller's variable.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the license history schema request and returns a token for
        /// EndGetLicenseHistoryInfoSchema.
        /// </summary>
        public System.IAsyncResult BeginGetLicenseHistoryInfoSchema(string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLicenseHistoryInfoSchema", new object[] {
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Unpacks slots one and zero into the out parameter and the return value.
        /// </summary>
        public string EndGetLicenseHistoryInfoSchema(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null userState shorthand.
        /// </summary>
        public void GetLicenseHistoryInfoSchemaAsync(string dataSet) {
            this.GetLicenseHistoryInfoSchemaAsync(dataSet, null);
        }
        
        /// <summary>
        /// Completion goes to getLicenseHistoryInfoSchemaCompleted via the cached callback.
        /// </summary>
        public void GetLicenseHistoryInfoSchemaAsync(string dataSet, object userState) {
            if ((this.operationCallback118 == null)) {
                this.operationCallback118 = new System.Threading.SendOrPostCallback(this.OnGetLicenseHistoryInfoSchemaCompleted);
            }
            this.InvokeAsync("GetLicenseHistoryInfoSchema", new object[] {
                        dataSet}, this.operationCallback118, userState);
        }
        
        /// <summary>
        /// Does nothing when getLicenseHistoryInfoSchemaCompleted has no handler.
        /// </summary>
        private void OnGetLicenseHistoryInfoSchemaCompleted(object arg) {
            if ((this.getLicenseHistoryInfoSchemaCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getLicenseHistoryInfoSchemaCompleted(this, new GetLicenseHistoryInfoSchemaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Schema operation for the illegal computers table, with the same header and result
        /// element rules.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/GetIllegalComputersSchema", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetIllegalComputersSchema(ref string dataSet) {
            // Blocks until the schema and echoed dataSet come back.
            object[] results = this.Invoke("GetIllegalComputersSchema", new object[] {
                        dataSet});
            // Result array layout is {return value, dataSet}.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form. The dataSet is passed by value since nothing can be written back until End.
        /// </summary>
        public System.IAsyncResult BeginGetIllegalComputersSchema(string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetIllegalComputersSchema", new object[] {
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Writes the returned dataSet to the out parameter and returns the schema string.
        /// </summary>
        public string EndGetIllegalComputersSchema(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null userState shorthand.
        /// </summary>
        public void GetIllegalComputersSchemaAsync(string dataSet) {
            this.GetIllegalComputersSchemaAsync(dataSet, null);
        }
        
        /// <summary>
        /// Event form. Each call reuses the single callback kept for this operation.
        /// </summary>
        public void GetIllegalComputersSchemaAsync(string dataSet, object userState) {
            if ((this.operationCallback119 == null)) {
                this.operationCallback119 = new System.Threading.SendOrPostCallback(this.OnGetIllegalComputersSchemaCompleted);
            }
            this.InvokeAsync("GetIllegalComputersSchema", new object[] {
                        dataSet}, this.operationCallback119, userState);
        }
        
        /// <summary>
        /// Raises getIllegalComputersSchemaCompleted with typed arguments when a handler is
        /// attached.
        /// </summary>
        private void OnGetIllegalComputersSchemaCompleted(object arg) {
            if ((this.getIllegalComputersSchemaCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getIllegalComputersSchemaCompleted(this, new GetIllegalComputersSchemaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Analytics installs schema operation with the shared SOAP settings.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/GetAnalyticsInstallsSchema", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetAnalyticsInstallsSchema(ref string dataSet) {
            // Blocking request carrying dataSet both ways.
            object[] results = this.Invoke("GetAnalyticsInstallsSchema", new object[] {
                        dataSet});
            // The server's dataSet replaces the caller's.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the request. Completion is signalled through callback and the returned token.
        /// </summary>
        public System.IAsyncResult BeginGetAnalyticsInstallsSchema(string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAnalyticsInstallsSchema", new object[] {
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends the call and unpacks the two strings like the blocking form.
        /// </summary>
        public string EndGetAnalyticsInstallsSchema(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null userState shorthand.
        /// </summary>
        public void GetAnalyticsInstallsSchemaAsync(string dataSet) {
            this.GetAnalyticsInstallsSchemaAsync(dataSet, null);
        }
        
        /// <summary>
        /// Event form whose outcome goes to analyticsInstallsHandler.
        /// </summary>
        public void GetAnalyticsInstallsSchemaAsync(string dataSet, object userState) {
            if ((this.operationCallback120 == null)) {
                this.operationCallback120 = new System.Threading.SendOrPostCallback(this.OnGetAnalyticsInstallsSchemaCompleted);
            }
            this.InvokeAsync("GetAnalyticsInstallsSchema", new object[] {
                        dataSet}, this.operationCallback120, userState);
        }
        
        /// <summary>
        /// Drops the outcome when analyticsInstallsHandler is empty.
        /// </summary>
        private void OnGetAnalyticsInstallsSchemaCompleted(object arg) {
            if ((this.analyticsInstallsHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.analyticsInstallsHandler(this, new GetAnalyticsInstallsSchemaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Unlike the other schema calls, this one sends two parameters, eSql first and then
        /// dataSet. The wrapped message puts them in that order, which must match the server's
        /// parameters.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/GetDataSetSchema", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetDataSetSchema(string eSql, ref string dataSet) {
            // The argument array order follows the method's parameters. Putting dataSet before
            // eSql would send each value under the wrong element.
            object[] results = this.Invoke("GetDataSetSchema", new object[] {
                        eSql,
                        dataSet});
            // eSql is input only and is not echoed. For a reply with result R and dataSet D the
            // array is still {R, D}, so dataSet stays at index one.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form takes both inputs by value. The returned dataSet is only available from
        /// EndGetDataSetSchema.
        /// </summary>
        public System.IAsyncResult BeginGetDataSetSchema(string eSql, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetDataSetSchema", new object[] {
                        eSql,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Collects the two-slot reply. eSql does not appear in it.
        /// </summary>
        public string EndGetDataSetSchema(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null userState shorthand keeping the eSql, dataSet order.
        /// </summary>
        public void GetDataSetSchemaAsync(string eSql, string dataSet) {
            this.GetDataSetSchemaAsync(eSql, dataSet, null);
        }
        
        /// <summary>
        /// Event form. Both inputs are sent in parameter order and the outcome goes to
        /// getDataSetSchemaCompleted.
        /// </summary>
        public void GetDataSetSchemaAsync(string eSql, string dataSet, object userState) {
            if ((this.operationCallback121 == null)) {
                this.operationCallback121 = new System.Threading.SendOrPostCallback(this.OnGetDataSetSchemaCompleted);
            }
            this.InvokeAsync("GetDataSetSchema", new object[] {
                        eSql,
                        dataSet}, this.operationCallback121, userState);
        }
        
        /// <summary>
        /// Raises the event only when a handler is attached.
        /// </summary>
        private void OnGetDataSetSchemaCompleted(object arg) {
            if ((this.getDataSetSchemaCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getDataSetSchemaCompleted(this, new GetDataSetSchemaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Check operation with no parameters. Its return element is named results, not result, so
        /// it must stay in step with the server's reply.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/ValidateDbConnection", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string ValidateDbConnection() {
            // An empty array sends a wrapper element with no children. The reply holds only the
            // return value in slot zero.
            object[] results = this.Invoke("ValidateDbConnection", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form with no inputs. Only the callback and state are passed.
        /// </summary>
        public System.IAsyncResult BeginValidateDbConnection(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ValidateDbConnection", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Returns the single string in the reply and throws any error from the call.
        /// </summary>
        public string EndValidateDbConnection(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null userState shorthand.
        /// </summary>
        public void ValidateDbConnectionAsync() {
            this.ValidateDbConnectionAsync(null);
        }
        
        /// <summary>
        /// Event form. The outcome is sent to validateDbConnectionCompleted.
        /// </summary>
        public void ValidateDbConnectionAsync(object userState) {
            if ((this.operationCallback122 == null)) {
                this.operationCallback122 = new System.Threading.SendOrPostCallback(this.OnValidateDbConnectionCompleted);
            }
            this.InvokeAsync("ValidateDbConnection", new object[0], this.operationCallback122, userState);
        }
        
        /// <summary>
        /// Ignores the completion when validateDbConnectionCompleted is empty.
        /// </summary>
        private void OnValidateDbConnectionCompleted(object arg) {
            if ((this.validateDbConnectionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.validateDbConnectionCompleted(this, new ValidateDbConnectionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Parameterless check whose return element is results.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/ValidateQlmDll", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string ValidateQlmDll() {
            // Blocks and returns the server's reply string from slot zero.
            object[] results = this.Invoke("ValidateQlmDll", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the check without blocking.
        /// </summary>
        public System.IAsyncResult BeginValidateQlmDll(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ValidateQlmDll", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Collects the reply string.
        /// </summary>
        public string EndValidateQlmDll(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null userState shorthand.
        /// </summary>
        public void ValidateQlmDllAsync() {
            this.ValidateQlmDllAsync(null);
        }
        
        /// <summary>
        /// Queues the check using the callback cached for this operation.
        /// </summary>
        public void ValidateQlmDllAsync(object userState) {
            if ((this.operationCallback123 == null)) {
                this.operationCallback123 = new System.Threading.SendOrPostCallback(this.OnValidateQlmDllCompleted);
            }
            this.InvokeAsync("ValidateQlmDll", new object[0], this.operationCallback123, userState);
        }
        
        /// <summary>
        /// Forwards result, error and cancellation to validateQlmDllCompleted when a handler is
        /// attached.
        /// </summary>
        private void OnValidateQlmDllCompleted(object arg) {
            if ((this.validateQlmDllCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.validateQlmDllCompleted(this, new ValidateQlmDllCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Parameterless check with return element results.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/ValidateProductsXml", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string ValidateProductsXml() {
            // Sends an empty parameter list and reads the single returned string.
            object[] results = this.Invoke("ValidateProductsXml", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// IAsyncResult start of the same check.
        /// </summary>
        public System.IAsyncResult BeginValidateProductsXml(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ValidateProductsXml", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Finishes the call and returns slot zero.
        /// </summary>
        public string EndValidateProductsXml(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null userState shorthand.
        /// </summary>
        public void ValidateProductsXmlAsync() {
            this.ValidateProductsXmlAsync(null);
        }
        
        /// <summary>
        /// Event form of the check. Completion goes to validateProductsXmlCompleted.
        /// </summary>
        public void ValidateProductsXmlAsync(object userState) {
            if ((this.operationCallback124 == null)) {
                this.operationCallback124 = new System.Threading.SendOrPostCallback(this.OnValidateProductsXmlCompleted);
            }
            this.InvokeAsync("ValidateProductsXml", new object[0], this.operationCallback124, userState);
        }
        
        /// <summary>
        /// Nothing happens when validateProductsXmlCompleted has no handler.
        /// </summary>
        private void OnValidateProductsXmlCompleted(object arg) {
            if ((this.validateProductsXmlCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.validateProductsXmlCompleted(this, new ValidateProductsXmlCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Parameterless check returning a results element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/ValidateQlmProviders", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string ValidateQlmProviders() {
            // Blocking call that returns the server's reply text.
            object[] results = this.Invoke("ValidateQlmProviders", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the check and hands back a token for EndValidateQlmProviders.
        /// </summary>
        public System.IAsyncResult BeginValidateQlmProviders(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ValidateQlmProviders", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Reads the reply string and throws any call error.
        /// </summary>
        public string EndValidateQlmProviders(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null userState shorthand.
        /// </summary>
        public void ValidateQlmProvidersAsync() {
            this.ValidateQlmProvidersAsync(null);
        }
        
        /// <summary>
        /// Event form of the providers check.
        /// </summary>
        public void ValidateQlmProvidersAsync(object userState) {
            if ((this.operationCallback125 == null)) {
                this.operationCallback125 = new System.Threading.SendOrPostCallback(this.OnValidateQlmProvidersCompleted);
            }
            this.InvokeAsync("ValidateQlmProviders", new object[0], this.operationCallback125, userState);
        }
        
        /// <summary>
        /// Raises validateQlmProvidersCompleted when a handler is attached.
        /// </summary>
        private void OnValidateQlmProvidersCompleted(object arg) {
            if ((this.validateQlmProvidersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.validateQlmProvidersCompleted(this, new ValidateQlmProvidersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes two key strings, sent in the order declared. The reply element is named results.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/ValidateEncryption", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("results")]
        public string ValidateEncryption(string eCommunicationEncryptionKey, string eAdminEncryptionKey) {
            // Argument order must follow the parameters. Swapping the two keys would send each
            // under the other's element name.
            object[] results = this.Invoke("ValidateEncryption", new object[] {
                        eCommunicationEncryptionKey,
                        eAdminEncryptionKey});
            // Only a return value comes back, because neither input is ref or out.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form passing both key strings by value.
        /// </summary>
        public System.IAsyncResult BeginValidateEncryption(string eCommunicationEncryptionKey, string eAdminEncryptionKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ValidateEncryption", new object[] {
                        eCommunicationEncryptionKey,
                        eAdminEncryptionKey}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the single reply string from the call started by BeginValidateEncryption.
        /// </summary>
        public string EndValidateEncryption(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null userState shorthand keeping the key order.
        /// </summary>
        public void ValidateEncryptionAsync(string eCommunicationEncryptionKey, string eAdminEncryptionKey) {
            this.ValidateEncryptionAsync(eCommunicationEncryptionKey, eAdminEncryptionKey, null);
        }
        
        /// <summary>
        /// Event form. Both keys are queued with the request, and completion goes to
        /// validateEncryptionCompleted.
        /// </summary>
        public void ValidateEncryptionAsync(string eCommunicationEncryptionKey, string eAdminEncryptionKey, object userState) {
            if ((this.operationCallback126 == null)) {
                this.operationCallback126 = new System.Threading.SendOrPostCallback(this.OnValidateEncryptionCompleted);
            }
            this.InvokeAsync("ValidateEncryption", new object[] {
                        eCommunicationEncryptionKey,
                        eAdminEncryptionKey}, this.operationCallback126, userState);
        }
        
        /// <summary>
        /// Forwards the outcome only when a handler is attached.
        /// </summary>
        private void OnValidateEncryptionCompleted(object arg) {
            if ((this.validateEncryptionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.validateEncryptionCompleted(this, new ValidateEncryptionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends the qlmVersion string. The reply element is named response, unlike the schema and
        /// check calls.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/UpgradeDatabase", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpgradeDatabase(string qlmVersion) {
            // Blocks until the server finishes and replies. The work may take longer than the
            // schema calls.
            object[] results = this.Invoke("UpgradeDatabase", new object[] {
                        qlmVersion});
            // Returns the server's response text from slot zero.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the upgrade request without blocking.
        /// </summary>
        public System.IAsyncResult BeginUpgradeDatabase(string qlmVersion, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpgradeDatabase", new object[] {
                        qlmVersion}, callback, asyncState);
        }
        
        /// <summary>
        /// Collects the response string and throws any error from the call.
        /// </summary>
        public string EndUpgradeDatabase(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null userState shorthand.
        /// </summary>
        public void UpgradeDatabaseAsync(string qlmVersion) {
            this.UpgradeDatabaseAsync(qlmVersion, null);
        }
        
        /// <summary>
        /// Event form. The outcome is sent to upgradeDatabaseCompleted.
        /// </summary>
        public void UpgradeDatabaseAsync(string qlmVersion, object userState) {
            if ((this.operationCallback127 == null)) {
                this.operationCallback127 = new System.Threading.SendOrPostCallback(this.OnUpgradeDatabaseCompleted);
            }
            this.InvokeAsync("UpgradeDatabase", new object[] {
                        qlmVersion}, this.operationCallback127, userState);
        }
        
        /// <summary>
        /// Drops the outcome when upgradeDatabaseCompleted is empty.
        /// </summary>
        private void OnUpgradeDatabaseCompleted(object arg) {
            if ((this.upgradeDatabaseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.upgradeDatabaseCompleted(this, new UpgradeDatabaseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Variant that also sends repairOptions as an XML integer. The reply element is response.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.bramenex.net/qlmweb/UpgradeDatabaseEx", RequestNamespace="http://www.bramenex.net/qlmweb", ResponseNamespace="http://www.bramenex.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpgradeDatabaseEx(string qlmVersion, int repairOptions) {
            // The array holds qlmVersion then the boxed int, matching parameter order.
            object[] results = this.Invoke("UpgradeDatabaseEx", new object[] {
                        qlmVersion,
                        repairOptions});
            // Returns the server's response string.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form with both inputs.
        /// </summary>
        public System.IAsyncResult BeginUpgradeDatabaseEx(string qlmVersion, int repairOptions, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpgradeDatabaseEx", new object[] {
                        qlmVersion,
                        repairOptions}, callback, asyncState);
        }
        
        /// <summary>
        /// Reads the response string from the finished call.
        /// </summary>
        public string EndUpgradeDatabaseEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null userState shorthand.
        /// </summary>
        public void UpgradeDatabaseExAsync(string qlmVersion, int repairOptions) {
            this.UpgradeDatabaseExAsync(qlmVersion, repairOptions, null);
        }
        
        /// <summary>
        /// Event form. The callback field for this operation is created on first use and points at
        /// OnUpgradeDatabaseExCompleted.
        /// </summary>
        public void UpgradeDatabaseExAsync(string qlmVersion, int repairOptions, object userState) {
            if ((this.operationCallback128 == null)) {
                this.operationCallback128 = new System.Threading.SendOrPostCallback(this.OnUpgradeDatabaseExCompleted);
            }
            // Sends both inputs in parameter order with the cached callback and the caller's
            // userState.
            this.InvokeAsync("UpgradeDatabaseEx", new object[] {
                        qlmVersion,
                        repairOptions}, this.operationCallback128, userState);
        }
    }
}
