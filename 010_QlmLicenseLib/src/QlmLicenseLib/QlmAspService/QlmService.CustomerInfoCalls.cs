/*
 * Sends license, computer, customer and user-data requests to a remote SOAP web service and
 * returns what it sends back, usually a status string plus, for the lookups, a returned dataSet
 * string. Each operation is offered three ways: a blocking call through Invoke, a Begin/End pair
 * over BeginInvoke and EndInvoke, and an event-based pair of Async overloads that finish in a
 * private On...Completed method. The event-based path relies on per-operation callback fields,
 * created on first use and then reused, and on per-operation event fields that the completion
 * methods raise only when a handler is attached. Where an operation has a dataSet parameter, the
 * reply array holds the return value in slot 0 and the returned dataSet in slot 1.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Xml.Serialization;
    using System.Web.Services;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The header attribute makes the framework add the value of the member named
        /// QlmSoapHeaderValue to this request as a SOAP header, so the string has to match that
        /// member's name. The document-method attribute sets the SOAPAction and request and
        /// response namespaces. Because the style is wrapped literal, the two arguments become
        /// child elements of a ResolveIllegalComputer element, and the reply's result element
        /// becomes the returned string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/ResolveIllegalComputer", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string ResolveIllegalComputer(string activationKey, string computerKey) {
            // Invoke finds this method's SOAP metadata by the name string, so it must match the
            // method name exactly. It serializes the array items in declaration order and blocks
            // until the reply arrives. A SOAP fault or a transport failure is thrown from here as
            // an exception rather than returned as text.
            object[] results = this.Invoke("ResolveIllegalComputer", new object[] {
                        activationKey,
                        computerKey});
            // Slot 0 is the deserialized result element; casting a null object to string simply
            // yields null, so a reply without a value returns null rather than throwing.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the same request without blocking. The returned IAsyncResult must later be passed
        /// to EndResolveIllegalComputer to get the string, and asyncState comes back as its
        /// AsyncState for the callback to use.
        /// </summary>
        public System.IAsyncResult BeginResolveIllegalComputer(string activationKey, string computerKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ResolveIllegalComputer", new object[] {
                        activationKey,
                        computerKey}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke waits if the call is still running and rethrows any failure from it, so errors
        /// of a Begin call surface here and not in BeginResolveIllegalComputer.
        /// </summary>
        public string EndResolveIllegalComputer(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passing a null userState means the completion event reports null as UserState, and the
        /// call has no key that CancelAsync could use to cancel it.
        /// </summary>
        public void ResolveIllegalComputerAsync(string activationKey, string computerKey) {
            this.ResolveIllegalComputerAsync(activationKey, computerKey, null);
        }
        
        /// <summary>
        /// Event-based variant: returns at once and reports the reply through the
        /// resolveIllegalComputerCompleted handler. userState comes back on the event args, and
        /// CancelAsync uses it to find this pending call.
        /// </summary>
        public void ResolveIllegalComputerAsync(string activationKey, string computerKey, object userState) {
            // The delegate is built once, on the first event-based call, and is then reused by
            // every later call of this operation instead of being allocated each time.
            if ((this.operationCallback074 == null)) {
                this.operationCallback074 = new System.Threading.SendOrPostCallback(this.OnResolveIllegalComputerCompleted);
            }
            // InvokeAsync captures the current synchronization context, so when the reply arrives
            // the callback is posted back to it. In a UI application the completion therefore runs
            // on the thread that started the call.
            this.InvokeAsync("ResolveIllegalComputer", new object[] {
                        activationKey,
                        computerKey}, this.operationCallback074, userState);
        }
        
        /// <summary>
        /// The cached callback calls this method once for each event-based ResolveIllegalComputer
        /// call. With no handler attached, the reply, or the error, is dropped without notice.
        /// </summary>
        private void OnResolveIllegalComputerCompleted(object arg) {
            if ((this.resolveIllegalComputerCompleted != null)) {
                // InvokeAsync passes an InvokeCompletedEventArgs here, so this cast holds; its
                // Results array has the same layout that Invoke returns.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The four pieces are copied into the operation's own args type so that the
                // handler gets Error, Cancelled and UserState together with the typed result.
                this.resolveIllegalComputerCompleted(this, new ResolveIllegalComputerCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same header and wrapped-literal binding as the other calls. The request body is a
        /// DeleteIllegalComputer element with one child element carrying eId.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/DeleteIllegalComputer", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DeleteIllegalComputer(string eId) {
            // eId is the only argument; it is sent unchanged, and this proxy does not check it for
            // null or empty values.
            object[] results = this.Invoke("DeleteIllegalComputer", new object[] {
                        eId});
            // The service's reply text is the only output, because this operation has no ref
            // parameters and its array therefore holds just slot 0.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking start; the IAsyncResult must be given to EndDeleteIllegalComputer, which is
        /// where the reply or any failure becomes visible.
        /// </summary>
        public System.IAsyncResult BeginDeleteIllegalComputer(string eId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteIllegalComputer", new object[] {
                        eId}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the Begin call completes if it has not already, then returns slot 0 or
        /// rethrows the call's failure.
        /// </summary>
        public string EndDeleteIllegalComputer(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState, so the completion cannot be told apart by state and the
        /// call cannot be cancelled by key.
        /// </summary>
        public void DeleteIllegalComputerAsync(string eId) {
            this.DeleteIllegalComputerAsync(eId, null);
        }
        
        /// <summary>
        /// Results arrive through deleteIllegalComputerCompleted, raised by
        /// OnDeleteIllegalComputerCompleted.
        /// </summary>
        public void DeleteIllegalComputerAsync(string eId, object userState) {
            // Lazily created and cached, so all DeleteIllegalComputer event-based calls share one
            // delegate instance.
            if ((this.deleteIllegalComputerCallback == null)) {
                this.deleteIllegalComputerCallback = new System.Threading.SendOrPostCallback(this.OnDeleteIllegalComputerCompleted);
            }
            // Returns before the reply is received; the cached callback runs later in the context
            // that was current when this line ran.
            this.InvokeAsync("DeleteIllegalComputer", new object[] {
                        eId}, this.deleteIllegalComputerCallback, userState);
        }
        
        /// <summary>
        /// Raises deleteIllegalComputerCompleted only when a handler is attached; otherwise the
        /// finished call leaves no trace.
        /// </summary>
        private void OnDeleteIllegalComputerCompleted(object arg) {
            if ((this.deleteIllegalComputerCompleted != null)) {
                // The base class hands this method an InvokeCompletedEventArgs, so this cast does
                // not fail on that path.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The handler receives the result array, any error, the cancel flag and the
                // caller's userState, all in one args object.
                this.deleteIllegalComputerCompleted(this, new DeleteIllegalComputerCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Three arguments go out as sibling elements inside an EnableGeneric element, in the order
        /// fieldName, eFieldValue, enable; the result element is returned as a string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/EnableGeneric", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string EnableGeneric(string fieldName, string eFieldValue, bool enable) {
            // The bool is boxed into the array, and the XML serializer writes it as an xsd
            // boolean: for example, enable = false is sent as the text false.
            object[] results = this.Invoke("EnableGeneric", new object[] {
                        fieldName,
                        eFieldValue,
                        enable});
            // Only the return value comes back; enable is an input and is not echoed in the
            // results.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form with the same three inputs followed by the standard callback and
        /// state.
        /// </summary>
        public System.IAsyncResult BeginEnableGeneric(string fieldName, string eFieldValue, bool enable, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("EnableGeneric", new object[] {
                        fieldName,
                        eFieldValue,
                        enable}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a BeginEnableGeneric call: it waits if needed, rethrows the call's failure and
        /// returns the reply string.
        /// </summary>
        public string EndEnableGeneric(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Overload that passes a null userState to the full form below.
        /// </summary>
        public void EnableGenericAsync(string fieldName, string eFieldValue, bool enable) {
            this.EnableGenericAsync(fieldName, eFieldValue, enable, null);
        }
        
        /// <summary>
        /// Event-based call whose outcome is reported through enableGenericCompleted.
        /// </summary>
        public void EnableGenericAsync(string fieldName, string eFieldValue, bool enable, object userState) {
            // Built once per proxy instance and then kept for every later EnableGeneric
            // event-based call.
            if ((this.enableGenericCallback == null)) {
                this.enableGenericCallback = new System.Threading.SendOrPostCallback(this.OnEnableGenericCompleted);
            }
            // The argument order here must stay identical to the synchronous Invoke, since both
            // are serialized against the same method metadata.
            this.InvokeAsync("EnableGeneric", new object[] {
                        fieldName,
                        eFieldValue,
                        enable}, this.enableGenericCallback, userState);
        }
        
        /// <summary>
        /// The reply is lost if no handler is attached to enableGenericCompleted when it arrives.
        /// </summary>
        private void OnEnableGenericCompleted(object arg) {
            if ((this.enableGenericCompleted != null)) {
                // This cast relies on InvokeAsync always passing InvokeCompletedEventArgs to the
                // callback.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the generic completion data in the operation-specific args type before
                // raising the event.
                this.enableGenericCompleted(this, new EnableGenericCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// dataSet is a ref parameter: its current value is sent with the request, and after the
        /// reply it is overwritten with the value the service returns for it.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetLicenseKeyInformation", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetLicenseKeyInformation(string eActivationKey, ref string dataSet) {
            // Both inputs are serialized, including the caller's current dataSet, because a ref
            // parameter is sent as well as returned.
            object[] results = this.Invoke("GetLicenseKeyInformation", new object[] {
                        eActivationKey,
                        dataSet});
            // Output values follow the return value in declaration order, so slot 1 is dataSet.
            // For example, a reply of result "x" and dataSet "y" gives results {"x", "y"}: the
            // caller's dataSet becomes "y" and the method returns "x".
            dataSet = ((string)(results[1]));
            // dataSet has already been replaced at this point, so the caller gets both outputs
            // even if it ignores the return value.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// dataSet is passed by value here because a Begin call cannot write back into the caller's
        /// variable; the returned value arrives through the out parameter of
        /// EndGetLicenseKeyInformation.
        /// </summary>
        public System.IAsyncResult BeginGetLicenseKeyInformation(string eActivationKey, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLicenseKeyInformation", new object[] {
                        eActivationKey,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// out replaces the ref of the blocking form: whatever the caller held before is not read
        /// here, only the value the service returned.
        /// </summary>
        public string EndGetLicenseKeyInformation(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            // Same slot layout as the blocking call: slot 1 is the returned dataSet, and slot 0 is
            // the result.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState; the returned dataSet is only available on the completion
        /// args.
        /// </summary>
        public void GetLicenseKeyInformationAsync(string eActivationKey, string dataSet) {
            this.GetLicenseKeyInformationAsync(eActivationKey, dataSet, null);
        }
        
        /// <summary>
        /// The dataSet argument goes out with the request, and the value that comes back is
        /// delivered through getLicenseKeyInformationCompleted, not written into any variable of
        /// the caller.
        /// </summary>
        public void GetLicenseKeyInformationAsync(string eActivationKey, string dataSet, object userState) {
            // Cached after the first use, so repeated lookups reuse one callback delegate.
            if ((this.getLicenseKeyInformationCallback == null)) {
                this.getLicenseKeyInformationCallback = new System.Threading.SendOrPostCallback(this.OnGetLicenseKeyInformationCompleted);
            }
            // Returns at once; the reply, including its returned dataSet in Results slot 1, is
            // posted to the cached callback.
            this.InvokeAsync("GetLicenseKeyInformation", new object[] {
                        eActivationKey,
                        dataSet}, this.getLicenseKeyInformationCallback, userState);
        }
        
        /// <summary>
        /// Raises the event only when a handler is attached to getLicenseKeyInformationCompleted.
        /// </summary>
        private void OnGetLicenseKeyInformationCompleted(object arg) {
            if ((this.getLicenseKeyInformationCompleted != null)) {
                // Relies on InvokeAsync handing InvokeCompletedEventArgs to the callback, as with
                // every completion method here.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The Results array passed on carries both the result string and the returned
                // dataSet.
                this.getLicenseKeyInformationCompleted(this, new GetLicenseKeyInformationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Four inputs, but only dataSet is ref, so the reply carries just the result and the new
        /// dataSet; computerID and extendedInformation are sent and not returned.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetLicenseKeyInformationEx", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetLicenseKeyInformationEx(string eActivationKey, string computerID, int extendedInformation, ref string dataSet) {
            // The int goes out as an xsd int. The array order must match the parameter list,
            // because the serializer pairs values with parameters by position.
            object[] results = this.Invoke("GetLicenseKeyInformationEx", new object[] {
                        eActivationKey,
                        computerID,
                        extendedInformation,
                        dataSet});
            // Slot 1 is dataSet because it is the only ref parameter; the in-only computerID and
            // extendedInformation take no result slots.
            dataSet = ((string)(results[1]));
            // Returns the result element, which was deserialized into slot 0.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form; dataSet is sent by value, and its returned value comes from
        /// EndGetLicenseKeyInformationEx.
        /// </summary>
        public System.IAsyncResult BeginGetLicenseKeyInformationEx(string eActivationKey, string computerID, int extendedInformation, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLicenseKeyInformationEx", new object[] {
                        eActivationKey,
                        computerID,
                        extendedInformation,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Reads the same two result slots as the blocking form, after EndInvoke has rethrown any
        /// failure.
        /// </summary>
        public string EndGetLicenseKeyInformationEx(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards to the full overload with a null userState.
        /// </summary>
        public void GetLicenseKeyInformationExAsync(string eActivationKey, string computerID, int extendedInformation, string dataSet) {
            this.GetLicenseKeyInformationExAsync(eActivationKey, computerID, extendedInformation, dataSet, null);
        }
        
        /// <summary>
        /// Event-based form; the outputs reach getLicenseKeyInformationExCompleted handlers through
        /// the Results array.
        /// </summary>
        public void GetLicenseKeyInformationExAsync(string eActivationKey, string computerID, int extendedInformation, string dataSet, object userState) {
            // Created once and reused for every GetLicenseKeyInformationEx event-based call on
            // this proxy instance.
            if ((this.getLicenseKeyInformationExCallback == null)) {
                this.getLicenseKeyInformationExCallback = new System.Threading.SendOrPostCallback(this.OnGetLicenseKeyInformationExCompleted);
            }
            // The value order matches the blocking call, so both forms serialize the same request.
            this.InvokeAsync("GetLicenseKeyInformationEx", new object[] {
                        eActivationKey,
                        computerID,
                        extendedInformation,
                        dataSet}, this.getLicenseKeyInformationExCallback, userState);
        }
        
        /// <summary>
        /// Does nothing when no handler is attached to getLicenseKeyInformationExCompleted.
        /// </summary>
        private void OnGetLicenseKeyInformationExCompleted(object arg) {
            if ((this.getLicenseKeyInformationExCompleted != null)) {
                // The cast matches what InvokeAsync hands to its callback.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the result array with the returned dataSet, plus the error, cancel flag
                // and userState.
                this.getLicenseKeyInformationExCompleted(this, new GetLicenseKeyInformationExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// fieldName, fieldOperator and fieldValue are passed through as plain strings, and this
        /// proxy builds no query from them. historyTable is sent as an xsd boolean, and dataSet is
        /// ref, as in the other lookups.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetLicenseInfo", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetLicenseInfo(string fieldName, string fieldOperator, string fieldValue, bool historyTable, ref string dataSet) {
            // Five values in declaration order; only dataSet comes back, as results[1].
            object[] results = this.Invoke("GetLicenseInfo", new object[] {
                        fieldName,
                        fieldOperator,
                        fieldValue,
                        historyTable,
                        dataSet});
            // The caller's dataSet is replaced by the returned value before the method returns.
            dataSet = ((string)(results[1]));
            // The result string is returned separately from the data that came back in dataSet.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// dataSet is sent by value; the value the service returns is read in EndGetLicenseInfo.
        /// </summary>
        public System.IAsyncResult BeginGetLicenseInfo(string fieldName, string fieldOperator, string fieldValue, bool historyTable, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLicenseInfo", new object[] {
                        fieldName,
                        fieldOperator,
                        fieldValue,
                        historyTable,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any failure of the Begin call, then splits the reply into the out dataSet (slot
        /// 1) and the return value (slot 0).
        /// </summary>
        public string EndGetLicenseInfo(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetLicenseInfoAsync(string fieldName, string fieldOperator, string fieldValue, bool historyTable, string dataSet) {
            this.GetLicenseInfoAsync(fieldName, fieldOperator, fieldValue, historyTable, dataSet, null);
        }
        
        /// <summary>
        /// Event-based form whose completion is raised through the getLicenseInfoCompletedHandler
        /// field.
        /// </summary>
        public void GetLicenseInfoAsync(string fieldName, string fieldOperator, string fieldValue, bool historyTable, string dataSet, object userState) {
            // Lazily created once and shared by all GetLicenseInfo event-based calls.
            if ((this.getLicenseInfoCallback == null)) {
                this.getLicenseInfoCallback = new System.Threading.SendOrPostCallback(this.OnGetLicenseInfoCompleted);
            }
            // The argument order must match the blocking Invoke call for the same operation name.
            this.InvokeAsync("GetLicenseInfo", new object[] {
                        fieldName,
                        fieldOperator,
                        fieldValue,
                        historyTable,
                        dataSet}, this.getLicenseInfoCallback, userState);
        }
        
        /// <summary>
        /// The event field here is getLicenseInfoCompletedHandler; the reply is dropped if it is
        /// null.
        /// </summary>
        private void OnGetLicenseInfoCompleted(object arg) {
            if ((this.getLicenseInfoCompletedHandler != null)) {
                // Relies on the argument type supplied by InvokeAsync.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Handlers read the result and the returned dataSet from the typed args built from
                // Results.
                this.getLicenseInfoCompletedHandler(this, new GetLicenseInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends an activation key, a computer ID and the caller's dataSet; the reply replaces
        /// dataSet and returns the result string.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetActivationLogLicenseInfo", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetActivationLogLicenseInfo(string eActivationKey, string computerID, ref string dataSet) {
            // Three values in declaration order, dataSet last, as in the method signature.
            object[] results = this.Invoke("GetActivationLogLicenseInfo", new object[] {
                        eActivationKey,
                        computerID,
                        dataSet});
            // Slot 1 holds the returned dataSet, since it is the only ref parameter.
            dataSet = ((string)(results[1]));
            // Returns slot 0, the result element.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// dataSet goes out by value; its returned value comes from EndGetActivationLogLicenseInfo.
        /// </summary>
        public System.IAsyncResult BeginGetActivationLogLicenseInfo(string eActivationKey, string computerID, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetActivationLogLicenseInfo", new object[] {
                        eActivationKey,
                        computerID,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits if needed, rethrows the call's failure, and then fills the out dataSet from slot
        /// 1.
        /// </summary>
        public string EndGetActivationLogLicenseInfo(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards to the full overload with a null userState.
        /// </summary>
        public void GetActivationLogLicenseInfoAsync(string eActivationKey, string computerID, string dataSet) {
            this.GetActivationLogLicenseInfoAsync(eActivationKey, computerID, dataSet, null);
        }
        
        /// <summary>
        /// The completion goes to the activationLogLicenseInfoCompletedHandler event field.
        /// </summary>
        public void GetActivationLogLicenseInfoAsync(string eActivationKey, string computerID, string dataSet, object userState) {
            // Cached on first use, so later calls reuse the same delegate.
            if ((this.getActivationLogLicenseInfoCallback == null)) {
                this.getActivationLogLicenseInfoCallback = new System.Threading.SendOrPostCallback(this.OnGetActivationLogLicenseInfoCompleted);
            }
            // Non-blocking; the callback later runs in the context captured at this call.
            this.InvokeAsync("GetActivationLogLicenseInfo", new object[] {
                        eActivationKey,
                        computerID,
                        dataSet}, this.getActivationLogLicenseInfoCallback, userState);
        }
        
        /// <summary>
        /// Raises nothing and keeps nothing when no handler is attached.
        /// </summary>
        private void OnGetActivationLogLicenseInfoCompleted(object arg) {
            if ((this.activationLogLicenseInfoCompletedHandler != null)) {
                // The cast holds for the arguments supplied by InvokeAsync.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed args carry the result and the returned dataSet from Results.
                this.activationLogLicenseInfoCompletedHandler(this, new GetActivationLogLicenseInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Unlike the string operations, the reply element is named ai, and XmlSerializer turns it
        /// into an AnalyticsInfo object. There is no dataSet, so the reply has a single value.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetAnalyticsInfo", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("ai")]
        public AnalyticsInfo GetAnalyticsInfo(string eActivationKey, string computerID) {
            // Two inputs; the serializer uses the method's return type to build the AnalyticsInfo
            // from the reply.
            object[] results = this.Invoke("GetAnalyticsInfo", new object[] {
                        eActivationKey,
                        computerID});
            // Slot 0 is already an AnalyticsInfo after deserialization, so this cast only restores
            // the static type; a reply without the ai element gives null.
            return ((AnalyticsInfo)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form; the object comes back from EndGetAnalyticsInfo.
        /// </summary>
        public System.IAsyncResult BeginGetAnalyticsInfo(string eActivationKey, string computerID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAnalyticsInfo", new object[] {
                        eActivationKey,
                        computerID}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the deserialized AnalyticsInfo from slot 0 after EndInvoke has rethrown any
        /// failure.
        /// </summary>
        public AnalyticsInfo EndGetAnalyticsInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((AnalyticsInfo)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetAnalyticsInfoAsync(string eActivationKey, string computerID) {
            this.GetAnalyticsInfoAsync(eActivationKey, computerID, null);
        }
        
        /// <summary>
        /// Event-based form reporting through the analyticsInfoCompletedHandler event field.
        /// </summary>
        public void GetAnalyticsInfoAsync(string eActivationKey, string computerID, object userState) {
            // Built once and reused for every GetAnalyticsInfo event-based call.
            if ((this.getAnalyticsInfoCallback == null)) {
                this.getAnalyticsInfoCallback = new System.Threading.SendOrPostCallback(this.OnGetAnalyticsInfoCompleted);
            }
            // Returns before the reply; Results slot 0 will hold the AnalyticsInfo object.
            this.InvokeAsync("GetAnalyticsInfo", new object[] {
                        eActivationKey,
                        computerID}, this.getAnalyticsInfoCallback, userState);
        }
        
        /// <summary>
        /// Drops the reply if no handler is attached.
        /// </summary>
        private void OnGetAnalyticsInfoCompleted(object arg) {
            if ((this.analyticsInfoCompletedHandler != null)) {
                // The cast relies on InvokeAsync always passing this args type to the callback.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes Results, whose slot 0 is the AnalyticsInfo, to the typed completion args.
                this.analyticsInfoCompletedHandler(this, new GetAnalyticsInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// GetCustomersInfo and GetCustomerInfo below take the same parameters and differ only in
        /// operation name and SOAPAction, so changing the name string in one of them sends its
        /// requests to the other operation.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetCustomersInfo", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetCustomersInfo(string eFieldName, string fieldOperator, string fieldValue, ref string dataSet) {
            // Values go out in declaration order: eFieldName, fieldOperator, fieldValue, then the
            // caller's dataSet.
            object[] results = this.Invoke("GetCustomersInfo", new object[] {
                        eFieldName,
                        fieldOperator,
                        fieldValue,
                        dataSet});
            // The returned dataSet is taken from slot 1 and written back to the caller's variable.
            dataSet = ((string)(results[1]));
            // The result element is returned as a string.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// dataSet goes out by value; EndGetCustomersInfo delivers the returned value.
        /// </summary>
        public System.IAsyncResult BeginGetCustomersInfo(string eFieldName, string fieldOperator, string fieldValue, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCustomersInfo", new object[] {
                        eFieldName,
                        fieldOperator,
                        fieldValue,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Fills the out dataSet from slot 1 after EndInvoke has rethrown any failure.
        /// </summary>
        public string EndGetCustomersInfo(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetCustomersInfoAsync(string eFieldName, string fieldOperator, string fieldValue, string dataSet) {
            this.GetCustomersInfoAsync(eFieldName, fieldOperator, fieldValue, dataSet, null);
        }
        
        /// <summary>
        /// The completion goes to the customersInfoCompletedHandler event field.
        /// </summary>
        public void GetCustomersInfoAsync(string eFieldName, string fieldOperator, string fieldValue, string dataSet, object userState) {
            // Created lazily and reused across calls, like the other operations' callback fields.
            if ((this.getCustomersInfoCallback == null)) {
                this.getCustomersInfoCallback = new System.Threading.SendOrPostCallback(this.OnGetCustomersInfoCompleted);
            }
            // The operation name here must stay GetCustomersInfo to match the method metadata.
            this.InvokeAsync("GetCustomersInfo", new object[] {
                        eFieldName,
                        fieldOperator,
                        fieldValue,
                        dataSet}, this.getCustomersInfoCallback, userState);
        }
        
        /// <summary>
        /// The reply is discarded when no handler is attached.
        /// </summary>
        private void OnGetCustomersInfoCompleted(object arg) {
            if ((this.customersInfoCompletedHandler != null)) {
                // The args type comes from InvokeAsync.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed args carry both the result and the returned dataSet.
                this.customersInfoCompletedHandler(this, new GetCustomersInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same parameter shape as GetCustomersInfo, but it calls the GetCustomerInfo operation;
        /// dataSet is sent and replaced in the same way.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetCustomerInfo", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetCustomerInfo(string eFieldName, string fieldOperator, string fieldValue, ref string dataSet) {
            // Values go out in declaration order, with the caller's dataSet last.
            object[] results = this.Invoke("GetCustomerInfo", new object[] {
                        eFieldName,
                        fieldOperator,
                        fieldValue,
                        dataSet});
            // Slot 1 becomes the caller's new dataSet.
            dataSet = ((string)(results[1]));
            // Returns the result element.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// dataSet is passed by value; its returned value comes from EndGetCustomerInfo.
        /// </summary>
        public System.IAsyncResult BeginGetCustomerInfo(string eFieldName, string fieldOperator, string fieldValue, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCustomerInfo", new object[] {
                        eFieldName,
                        fieldOperator,
                        fieldValue,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows the call's failure, then splits the reply into the out dataSet and the return
        /// value.
        /// </summary>
        public string EndGetCustomerInfo(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetCustomerInfoAsync(string eFieldName, string fieldOperator, string fieldValue, string dataSet) {
            this.GetCustomerInfoAsync(eFieldName, fieldOperator, fieldValue, dataSet, null);
        }
        
        /// <summary>
        /// Event-based form reporting through customerInfoCompletedHandler.
        /// </summary>
        public void GetCustomerInfoAsync(string eFieldName, string fieldOperator, string fieldValue, string dataSet, object userState) {
            // Built once and then reused.
            if ((this.getCustomerInfoCallback == null)) {
                this.getCustomerInfoCallback = new System.Threading.SendOrPostCallback(this.OnGetCustomerInfoCompleted);
            }
            // Returns immediately; the reply is posted to the cached callback.
            this.InvokeAsync("GetCustomerInfo", new object[] {
                        eFieldName,
                        fieldOperator,
                        fieldValue,
                        dataSet}, this.getCustomerInfoCallback, userState);
        }
        
        /// <summary>
        /// No handler means the reply is dropped.
        /// </summary>
        private void OnGetCustomerInfoCompleted(object arg) {
            if ((this.customerInfoCompletedHandler != null)) {
                // The cast matches what InvokeAsync passes to its callback.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed args are built from the generic completion data.
                this.customerInfoCompletedHandler(this, new GetCustomerInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Looks up data by a single activation key; the caller's dataSet is sent and then replaced
        /// by the returned value.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetCustomerInfoFromActivationKey", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetCustomerInfoFromActivationKey(string eActivationKey, ref string dataSet) {
            // Two values: the key, then the caller's current dataSet.
            object[] results = this.Invoke("GetCustomerInfoFromActivationKey", new object[] {
                        eActivationKey,
                        dataSet});
            // Slot 1 is the returned dataSet, since that parameter is ref.
            dataSet = ((string)(results[1]));
            // Returns slot 0, the result element.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// dataSet is sent by value; EndGetCustomerInfoFromActivationKey hands back the returned
        /// value.
        /// </summary>
        public System.IAsyncResult BeginGetCustomerInfoFromActivationKey(string eActivationKey, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCustomerInfoFromActivationKey", new object[] {
                        eActivationKey,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Fills the out dataSet from slot 1 after EndInvoke has rethrown any failure.
        /// </summary>
        public string EndGetCustomerInfoFromActivationKey(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetCustomerInfoFromActivationKeyAsync(string eActivationKey, string dataSet) {
            this.GetCustomerInfoFromActivationKeyAsync(eActivationKey, dataSet, null);
        }
        
        /// <summary>
        /// Completion is reported through the customerInfoFromActivationKeyCompletedHandler event
        /// field.
        /// </summary>
        public void GetCustomerInfoFromActivationKeyAsync(string eActivationKey, string dataSet, object userState) {
            // Cached after the first call.
            if ((this.getCustomerInfoFromActivationKeyCallback == null)) {
                this.getCustomerInfoFromActivationKeyCallback = new System.Threading.SendOrPostCallback(this.OnGetCustomerInfoFromActivationKeyCompleted);
            }
            // Non-blocking; the callback later runs in the synchronization context captured here.
            this.InvokeAsync("GetCustomerInfoFromActivationKey", new object[] {
                        eActivationKey,
                        dataSet}, this.getCustomerInfoFromActivationKeyCallback, userState);
        }
        
        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void OnGetCustomerInfoFromActivationKeyCompleted(object arg) {
            if ((this.customerInfoFromActivationKeyCompletedHandler != null)) {
                // Uses the args type supplied by InvokeAsync.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes on Results, with the returned dataSet in slot 1.
                this.customerInfoFromActivationKeyCompletedHandler(this, new GetCustomerInfoFromActivationKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// eFilter is forwarded as-is; the returned dataSet replaces the caller's value, and the
        /// result string is returned.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetUserData", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetUserData(string eFilter, ref string dataSet) {
            // The filter and the current dataSet go out in that order.
            object[] results = this.Invoke("GetUserData", new object[] {
                        eFilter,
                        dataSet});
            // The caller's dataSet is overwritten with the value from slot 1.
            dataSet = ((string)(results[1]));
            // Returns the result element.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// dataSet goes out by value; the returned value comes from EndGetUserData.
        /// </summary>
        public System.IAsyncResult BeginGetUserData(string eFilter, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUserData", new object[] {
                        eFilter,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any failure, then reads dataSet from slot 1 and the result from slot 0.
        /// </summary>
        public string EndGetUserData(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetUserDataAsync(string eFilter, string dataSet) {
            this.GetUserDataAsync(eFilter, dataSet, null);
        }
        
        /// <summary>
        /// Event-based form reporting through getUserDataCompleted.
        /// </summary>
        public void GetUserDataAsync(string eFilter, string dataSet, object userState) {
            // Built once and reused.
            if ((this.getUserDataCallback == null)) {
                this.getUserDataCallback = new System.Threading.SendOrPostCallback(this.OnGetUserDataCompleted);
            }
            // Returns before the reply is received.
            this.InvokeAsync("GetUserData", new object[] {
                        eFilter,
                        dataSet}, this.getUserDataCallback, userState);
        }
        
        /// <summary>
        /// The reply is dropped if no handler is attached.
        /// </summary>
        private void OnGetUserDataCompleted(object arg) {
            if ((this.getUserDataCompleted != null)) {
                // The cast matches the InvokeAsync callback argument.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed args carry the result and the returned dataSet.
                this.getUserDataCompleted(this, new GetUserDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// This operation carries no SoapHeader attribute, so the QlmSoapHeaderValue member is not
        /// added to its request. It otherwise has the same shape as GetUserData.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetUserDataFromActivationLog", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetUserDataFromActivationLog(string eFilter, ref string dataSet) {
            // The filter and the current dataSet go out in that order.
            object[] results = this.Invoke("GetUserDataFromActivationLog", new object[] {
                        eFilter,
                        dataSet});
            // Slot 1 becomes the caller's new dataSet.
            dataSet = ((string)(results[1]));
            // Returns the result element.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking; again no SOAP header is attached.
        /// </summary>
        public System.IAsyncResult BeginGetUserDataFromActivationLog(string eFilter, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUserDataFromActivationLog", new object[] {
                        eFilter,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows the call's failure, then fills the out dataSet from slot 1.
        /// </summary>
        public string EndGetUserDataFromActivationLog(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetUserDataFromActivationLogAsync(string eFilter, string dataSet) {
            this.GetUserDataFromActivationLogAsync(eFilter, dataSet, null);
        }
        
        /// <summary>
        /// Completion goes to the getUserDataFromActivationLogCompleted event field.
        /// </summary>
        public void GetUserDataFromActivationLogAsync(string eFilter, string dataSet, object userState) {
            // Lazily created once per proxy instance.
            if ((this.getUserDataFromActivationLogCallback == null)) {
                this.getUserDataFromActivationLogCallback = new System.Threading.SendOrPostCallback(this.OnGetUserDataFromActivationLogCompleted);
            }
            // Returns at once; the reply is posted to the cached callback.
            this.InvokeAsync("GetUserDataFromActivationLog", new object[] {
                        eFilter,
                        dataSet}, this.getUserDataFromActivationLogCallback, userState);
        }
        
        /// <summary>
        /// The reply is dropped when no handler is attached.
        /// </summary>
        private void OnGetUserDataFromActivationLogCompleted(object arg) {
            if ((this.getUserDataFromActivationLogCompleted != null)) {
                // Uses the args type supplied by InvokeAsync.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps Results and the status fields in the operation's args type.
                this.getUserDataFromActivationLogCompleted(this, new GetUserDataFromActivationLogCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The return value is read from a reply element named response rather than result, so the
        /// return attribute must keep that name for the string to be filled.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/SetUserData", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string SetUserData(string eActivationKey, string userData) {
            // Sends the activation key and the user data; neither is ref, so the reply carries
            // only the response value.
            object[] results = this.Invoke("SetUserData", new object[] {
                        eActivationKey,
                        userData});
            // Slot 0 is the response element, or null if the reply had no value.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form; the response string comes from EndSetUserData.
        /// </summary>
        public System.IAsyncResult BeginSetUserData(string eActivationKey, string userData, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetUserData", new object[] {
                        eActivationKey,
                        userData}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits if needed, rethrows the call's failure, and returns slot 0.
        /// </summary>
        public string EndSetUserData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void SetUserDataAsync(string eActivationKey, string userData) {
            this.SetUserDataAsync(eActivationKey, userData, null);
        }
        
        /// <summary>
        /// Starts SetUserData without blocking. The callback cached in operationCallback087
        /// receives the completion, and no completion method for it appears among these calls.
        /// </summary>
        public void SetUserDataAsync(string eActivationKey, string userData, object userState) {
            // Created on the first call and reused for later ones.
            if ((this.operationCallback087 == null)) {
                this.operationCallback087 = new System.Threading.SendOrPostCallback(this.OnSetUserDataCompleted);
            }
            // userState is the key CancelAsync uses for this call and comes back with the
            // completion data.
            this.InvokeAsync("SetUserData", new object[] {
                        eActivationKey,
                        userData}, this.operationCallback087, userState);
        }
    }
}
