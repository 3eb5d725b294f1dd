/*
 * Sends fourteen licensing operations to a SOAP web service: floating license location, archiving
 * and unarchiving, computer properties download and upload, order counts, offline checkout, audit
 * logging, settings templates, operation checks and license info updates. Each operation has three
 * calling styles that all end in the base SoapHttpClientProtocol: a blocking call through Invoke,
 * a Begin/End pair through BeginInvoke and EndInvoke, and an event-based call through InvokeAsync.
 * The event-based call routes completion to a private handler that raises a typed completed event.
 * The operation name string in each base call must match the attributed blocking method, because
 * the base class looks up that method's SOAP metadata by name. Every reply comes back as an object
 * array with the return value first and any ref value after it, and each operation keeps its own
 * cached callback and completed-event field on the proxy instance.
 */
namespace QlmLicenseLib.QlmAspService {
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// The value held by the member named QlmSoapHeaderValue is written into the SOAP header of
        /// each request to this operation, so whatever it holds at call time is what the server
        /// receives. The action URI and namespaces must match the service description. Wrapped
        /// style puts the parameters inside an element named after the operation, and the return
        /// value is read from an element named "result".
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-server.example/qlmweb/SetFloatingLicenseLocation", RequestNamespace="http://www.license-server.example/qlmweb", ResponseNamespace="http://www.license-server.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string SetFloatingLicenseLocation(string eActivationKey, string location) {
            // Invoke blocks the calling thread until the reply arrives and throws on a SOAP fault
            // or transport failure. The array entries are mapped to this method's declared
            // parameters by position, so the order here must follow the signature.
            object[] results = this.Invoke("SetFloatingLicenseLocation", new object[] {
                        eActivationKey,
                        location});
            // Index 0 holds the return value. A null entry passes the string cast, so a missing
            // result comes back as null rather than throwing.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Returns at once with a handle, and the request goes out in the background. The callback,
        /// if given, runs when the reply is in. The caller must pass the handle to
        /// EndSetFloatingLicenseLocation to get the result or see any error.
        /// </summary>
        public System.IAsyncResult BeginSetFloatingLicenseLocation(string eActivationKey, string location, System.AsyncCallback callback, object asyncState) {
            // The name and argument order are the same as in the blocking call, so the request on
            // the wire is identical and only the waiting differs.
            return this.BeginInvoke("SetFloatingLicenseLocation", new object[] {
                        eActivationKey,
                        location}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke blocks if the reply has not arrived yet, and it rethrows any fault or
        /// transport error from the background call here, not in the callback.
        /// </summary>
        public string EndSetFloatingLicenseLocation(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState. The completed event then reports a null UserState, and this
        /// particular call cannot be singled out for cancellation by state.
        /// </summary>
        public void SetFloatingLicenseLocationAsync(string eActivationKey, string location) {
            this.SetFloatingLicenseLocationAsync(eActivationKey, location, null);
        }
        
        /// <summary>
        /// A non-null userState identifies this call among pending ones, and the base class refuses
        /// a userState that a still-pending call is already using. InvokeAsync captures the current
        /// synchronization context, so the completion handler runs on that context, such as a UI
        /// thread.
        /// </summary>
        public void SetFloatingLicenseLocationAsync(string eActivationKey, string location, object userState) {
            if ((this.operationCallback011 == null)) {
                // The delegate is built only on first use and kept in operationCallback011, so
                // later calls reuse one instance. The field serves only this operation, and
                // pointing it at another handler would raise the wrong event.
                this.operationCallback011 = new System.Threading.SendOrPostCallback(this.HandleSetFloatingLicenseLocationCompleted);
            }
            // The completion callback is handed over with the arguments. Arguments travel in the
            // same order as in the blocking and Begin forms.
            this.InvokeAsync("SetFloatingLicenseLocation", new object[] {
                        eActivationKey,
                        location}, this.operationCallback011, userState);
        }
        
        /// <summary>
        /// Receives the base class completion object on the captured context. With no subscriber on
        /// the event field, the reply and any error are dropped without notice.
        /// </summary>
        private void HandleSetFloatingLicenseLocationCompleted(object arg) {
            if ((this.setFloatingLicenseLocationCompleted != null)) {
                // InvokeAsync passes this callback an InvokeCompletedEventArgs, which is why the
                // cast from object holds.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The whole Results array, the Error, the Cancelled flag and the caller's
                // UserState are copied into the typed arguments, so subscribers can tell success,
                // failure, cancellation and which call finished.
                this.setFloatingLicenseLocationCompleted(this, new SetFloatingLicenseLocationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same header, style and "result" return element as the previous operation. The seven
        /// values, including two booleans, a day count and a date range, are each serialized as
        /// their own child element. DateTime values go out as xsd:dateTime, and their Kind decides
        /// whether a zone offset, a trailing Z or neither is written.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-server.example/qlmweb/ArchiveLicenses", RequestNamespace="http://www.license-server.example/qlmweb", ResponseNamespace="http://www.license-server.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string ArchiveLicenses(string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, System.DateTime from, System.DateTime to, bool simulate) {
            // All seven arguments must stay in declared order. Swapping the two DateTime entries,
            // for example, would send the range reversed without any error on the client side.
            object[] results = this.Invoke("ArchiveLicenses", new object[] {
                        eActivationKeys,
                        revoked,
                        expiredTrials,
                        expiredDays,
                        from,
                        to,
                        simulate});
            // The server's answer for the archive request, or null if none came back, is the only
            // value in the reply.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The Begin form takes the same seven values plus the callback and state, and it must be
        /// paired with EndArchiveLicenses.
        /// </summary>
        public System.IAsyncResult BeginArchiveLicenses(string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, System.DateTime from, System.DateTime to, bool simulate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ArchiveLicenses", new object[] {
                        eActivationKeys,
                        revoked,
                        expiredTrials,
                        expiredDays,
                        from,
                        to,
                        simulate}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any failure of the background request and unpacks the single string result at
        /// index 0.
        /// </summary>
        public string EndArchiveLicenses(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Delegates with a null userState, so the completed event reports no state for this call.
        /// </summary>
        public void ArchiveLicensesAsync(string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, System.DateTime from, System.DateTime to, bool simulate) {
            this.ArchiveLicensesAsync(eActivationKeys, revoked, expiredTrials, expiredDays, from, to, simulate, null);
        }
        
        /// <summary>
        /// Shares the per-operation callback and completion routing described for the first
        /// operation, here using archiveLicensesCallback and HandleArchiveLicensesCompleted.
        /// </summary>
        public void ArchiveLicensesAsync(string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, System.DateTime from, System.DateTime to, bool simulate, object userState) {
            // The callback field is filled on the first asynchronous archive request and reused by
            // every later one on this proxy instance.
            if ((this.archiveLicensesCallback == null)) {
                this.archiveLicensesCallback = new System.Threading.SendOrPostCallback(this.HandleArchiveLicensesCompleted);
            }
            this.InvokeAsync("ArchiveLicenses", new object[] {
                        eActivationKeys,
                        revoked,
                        expiredTrials,
                        expiredDays,
                        from,
                        to,
                        simulate}, this.archiveLicensesCallback, userState);
        }
        
        /// <summary>
        /// Raises archiveLicensesCompleted only when something is subscribed, and wraps the base
        /// completion data in ArchiveLicensesCompletedEventArgs.
        /// </summary>
        private void HandleArchiveLicensesCompleted(object arg) {
            if ((this.archiveLicensesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.archiveLicensesCompleted(this, new ArchiveLicensesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The spelling "UnacrhiveLicenses" is used for the method, the SOAP action and the
        /// operation strings below, and all of them must stay identical. The server matches the
        /// action and wrapper element by this spelling, and Invoke finds the method by it. The
        /// private handler and event field spelled "Unarchive" are local names only and never reach
        /// the wire.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-server.example/qlmweb/UnacrhiveLicenses", RequestNamespace="http://www.license-server.example/qlmweb", ResponseNamespace="http://www.license-server.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UnacrhiveLicenses(string eActivationKeys) {
            // The one string of keys is sent as a single element, and splitting it into items is
            // left to the server.
            object[] results = this.Invoke("UnacrhiveLicenses", new object[] {
                        eActivationKeys});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The Begin form reuses the operation name "UnacrhiveLicenses", so it reaches the same
        /// server operation as the blocking call.
        /// </summary>
        public System.IAsyncResult BeginUnacrhiveLicenses(string eActivationKeys, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UnacrhiveLicenses", new object[] {
                        eActivationKeys}, callback, asyncState);
        }
        
        /// <summary>
        /// Reads the string result at index 0 after EndInvoke has rethrown any error from the
        /// background call.
        /// </summary>
        public string EndUnacrhiveLicenses(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void UnacrhiveLicensesAsync(string eActivationKeys) {
            this.UnacrhiveLicensesAsync(eActivationKeys, null);
        }
        
        /// <summary>
        /// Caches its delegate in operationCallback013 and wires it to
        /// HandleUnarchiveLicensesCompleted, the handler that raises unarchiveLicensesCompleted.
        /// </summary>
        public void UnacrhiveLicensesAsync(string eActivationKeys, object userState) {
            if ((this.operationCallback013 == null)) {
                this.operationCallback013 = new System.Threading.SendOrPostCallback(this.HandleUnarchiveLicensesCompleted);
            }
            this.InvokeAsync("UnacrhiveLicenses", new object[] {
                        eActivationKeys}, this.operationCallback013, userState);
        }
        
        /// <summary>
        /// Skips raising when unarchiveLicensesCompleted has no subscribers, so the result is
        /// discarded in that case.
        /// </summary>
        private void HandleUnarchiveLicensesCompleted(object arg) {
            if ((this.unarchiveLicensesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The event is raised with UnacrhiveLicensesCompletedEventArgs, keeping the wire
                // spelling for the argument type.
                this.unarchiveLicensesCompleted(this, new UnacrhiveLicensesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// eDataSet is a ref parameter: its current value goes out in the request, and the server's
        /// value for it comes back in the reply. The return value is still read from the "result"
        /// element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-server.example/qlmweb/DownloadComputerProperties", RequestNamespace="http://www.license-server.example/qlmweb", ResponseNamespace="http://www.license-server.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string DownloadComputerProperties(string eActivationKey, ref string eDataSet) {
            // The caller's current eDataSet is placed second in the request, after the key,
            // matching the declared parameter order.
            object[] results = this.Invoke("DownloadComputerProperties", new object[] {
                        eActivationKey,
                        eDataSet});
            // The reply array holds the return value first and then the ref value, so results[1]
            // is the returned data set. With a reply of {"ok", "<data/>"}, eDataSet becomes
            // "<data/>" and "ok" is returned. The ref is written before returning, so a throwing
            // Invoke leaves it unchanged.
            eDataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Takes eDataSet by value because a ref parameter cannot span the gap between Begin and
        /// End. The returned value is handed back later through EndDownloadComputerProperties.
        /// </summary>
        public System.IAsyncResult BeginDownloadComputerProperties(string eActivationKey, string eDataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DownloadComputerProperties", new object[] {
                        eActivationKey,
                        eDataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Gives back both halves of the reply: the data set through the out parameter and the
        /// result string as the return value. It must be called with the handle from
        /// BeginDownloadComputerProperties.
        /// </summary>
        public string EndDownloadComputerProperties(System.IAsyncResult asyncResult, out string eDataSet) {
            object[] results = this.EndInvoke(asyncResult);
            // Index 1 again holds the server's data set, the same slot the blocking form reads.
            eDataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public void DownloadComputerPropertiesAsync(string eActivationKey, string eDataSet) {
            this.DownloadComputerPropertiesAsync(eActivationKey, eDataSet, null);
        }
        
        /// <summary>
        /// The asynchronous form sends the data set as a plain input, and its returned value is
        /// reachable only through the completed event.
        /// </summary>
        public void DownloadComputerPropertiesAsync(string eActivationKey, string eDataSet, object userState) {
            // The cached callback field downloadComputerPropertiesCallback is set once and then
            // reused by every later call.
            if ((this.downloadComputerPropertiesCallback == null)) {
                this.downloadComputerPropertiesCallback = new System.Threading.SendOrPostCallback(this.HandleDownloadComputerPropertiesCompleted);
            }
            this.InvokeAsync("DownloadComputerProperties", new object[] {
                        eActivationKey,
                        eDataSet}, this.downloadComputerPropertiesCallback, userState);
        }
        
        /// <summary>
        /// Does nothing when downloadComputerPropertiesCompleted has no subscribers, so both
        /// returned values are then lost.
        /// </summary>
        private void HandleDownloadComputerPropertiesCompleted(object arg) {
            if ((this.downloadComputerPropertiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passing the full Results array keeps both the result at index 0 and the data set
                // at index 1 available to the typed event arguments.
                this.downloadComputerPropertiesCompleted(this, new DownloadComputerPropertiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The XML text is sent as an ordinary string parameter, so the serializer escapes its
        /// markup and it travels as a text node, not as nested elements. The reply element is still
        /// named "result".
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-server.example/qlmweb/UploadComputerProperties", RequestNamespace="http://www.license-server.example/qlmweb", ResponseNamespace="http://www.license-server.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UploadComputerProperties(string ePropertiesXml) {
            // The single string argument goes out under the operation's wrapper element.
            object[] results = this.Invoke("UploadComputerProperties", new object[] {
                        ePropertiesXml});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The Begin form is paired with EndUploadComputerProperties, which alone gives access to
        /// the outcome or the error.
        /// </summary>
        public System.IAsyncResult BeginUploadComputerProperties(string ePropertiesXml, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadComputerProperties", new object[] {
                        ePropertiesXml}, callback, asyncState);
        }
        
        /// <summary>
        /// Any server fault from the upload is rethrown here. A successful reply yields the string
        /// at index 0.
        /// </summary>
        public string EndUploadComputerProperties(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void UploadComputerPropertiesAsync(string ePropertiesXml) {
            this.UploadComputerPropertiesAsync(ePropertiesXml, null);
        }
        
        /// <summary>
        /// Uses operationCallback015 as this operation's cached delegate, bound to
        /// HandleUploadComputerPropertiesCompleted.
        /// </summary>
        public void UploadComputerPropertiesAsync(string ePropertiesXml, object userState) {
            if ((this.operationCallback015 == null)) {
                this.operationCallback015 = new System.Threading.SendOrPostCallback(this.HandleUploadComputerPropertiesCompleted);
            }
            this.InvokeAsync("UploadComputerProperties", new object[] {
                        ePropertiesXml}, this.operationCallback015, userState);
        }
        
        /// <summary>
        /// Raises uploadComputerPropertiesCompleted only if it is subscribed, carrying the error,
        /// cancellation flag and user state along with the results.
        /// </summary>
        private void HandleUploadComputerPropertiesCompleted(object arg) {
            if ((this.uploadComputerPropertiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.uploadComputerPropertiesCompleted(this, new UploadComputerPropertiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// This operation and every one after it in this file read the return value from an element
        /// named "response", not "result". Changing that name would stop the reply from being read.
        /// The enum value is serialized by its XML name, and the two dates bound a range as
        /// xsd:dateTime values.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-server.example/qlmweb/GetNonInstalledOrdersCount", RequestNamespace="http://www.license-server.example/qlmweb", ResponseNamespace="http://www.license-server.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string GetNonInstalledOrdersCount(ELicenseModel licenseModel, System.DateTime minDate, System.DateTime maxDate) {
            // The enum and the two dates are boxed into the array in declared order: model, then
            // minimum date, then maximum date.
            object[] results = this.Invoke("GetNonInstalledOrdersCount", new object[] {
                        licenseModel,
                        minDate,
                        maxDate});
            // The count arrives as a string, so callers parse it themselves. A null comes back as
            // null.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The Begin form carries the same three values and must be finished with
        /// EndGetNonInstalledOrdersCount.
        /// </summary>
        public System.IAsyncResult BeginGetNonInstalledOrdersCount(ELicenseModel licenseModel, System.DateTime minDate, System.DateTime maxDate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNonInstalledOrdersCount", new object[] {
                        licenseModel,
                        minDate,
                        maxDate}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any failure and returns the count text at index 0.
        /// </summary>
        public string EndGetNonInstalledOrdersCount(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void GetNonInstalledOrdersCountAsync(ELicenseModel licenseModel, System.DateTime minDate, System.DateTime maxDate) {
            this.GetNonInstalledOrdersCountAsync(licenseModel, minDate, maxDate, null);
        }
        
        /// <summary>
        /// Its delegate field getNonInstalledOrdersCountCallback is created on first use and points
        /// at HandleGetNonInstalledOrdersCountCompleted.
        /// </summary>
        public void GetNonInstalledOrdersCountAsync(ELicenseModel licenseModel, System.DateTime minDate, System.DateTime maxDate, object userState) {
            if ((this.getNonInstalledOrdersCountCallback == null)) {
                this.getNonInstalledOrdersCountCallback = new System.Threading.SendOrPostCallback(this.HandleGetNonInstalledOrdersCountCompleted);
            }
            this.InvokeAsync("GetNonInstalledOrdersCount", new object[] {
                        licenseModel,
                        minDate,
                        maxDate}, this.getNonInstalledOrdersCountCallback, userState);
        }
        
        /// <summary>
        /// Forwards completion to getNonInstalledOrdersCountCompleted only when that event has a
        /// subscriber.
        /// </summary>
        private void HandleGetNonInstalledOrdersCountCompleted(object arg) {
            if ((this.getNonInstalledOrdersCountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getNonInstalledOrdersCountCompleted(this, new GetNonInstalledOrdersCountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes one filter string in place of the model and date-range parameters of
        /// GetNonInstalledOrdersCount. It is a separate server operation with its own action, not
        /// an overload resolved on the client.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-server.example/qlmweb/GetNonInstalledOrdersCountEx", RequestNamespace="http://www.license-server.example/qlmweb", ResponseNamespace="http://www.license-server.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string GetNonInstalledOrdersCountEx(string eFilter) {
            // The filter is the sole wrapped parameter, and the server alone interprets its
            // content.
            object[] results = this.Invoke("GetNonInstalledOrdersCountEx", new object[] {
                        eFilter});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetNonInstalledOrdersCountEx(string eFilter, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNonInstalledOrdersCountEx", new object[] {
                        eFilter}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the string answer at index 0 once EndInvoke has surfaced any error.
        /// </summary>
        public string EndGetNonInstalledOrdersCountEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void GetNonInstalledOrdersCountExAsync(string eFilter) {
            this.GetNonInstalledOrdersCountExAsync(eFilter, null);
        }
        
        /// <summary>
        /// Reuses getNonInstalledOrdersCountExCallback after the first call, and completion arrives
        /// on the synchronization context captured here.
        /// </summary>
        public void GetNonInstalledOrdersCountExAsync(string eFilter, object userState) {
            if ((this.getNonInstalledOrdersCountExCallback == null)) {
                this.getNonInstalledOrdersCountExCallback = new System.Threading.SendOrPostCallback(this.HandleGetNonInstalledOrdersCountExCompleted);
            }
            this.InvokeAsync("GetNonInstalledOrdersCountEx", new object[] {
                        eFilter}, this.getNonInstalledOrdersCountExCallback, userState);
        }
        
        /// <summary>
        /// Raises getNonInstalledOrdersCountExCompleted with
        /// GetNonInstalledOrdersCountExCompletedEventArgs when someone listens.
        /// </summary>
        private void HandleGetNonInstalledOrdersCountExCompleted(object arg) {
            if ((this.getNonInstalledOrdersCountExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getNonInstalledOrdersCountExCompleted(this, new GetNonInstalledOrdersCountExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a key, a computer identifier and an expiry date. The expiry is serialized as
        /// xsd:dateTime, so its DateTime Kind decides how the server sees the zone.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-server.example/qlmweb/CheckOutForOfflineUsage", RequestNamespace="http://www.license-server.example/qlmweb", ResponseNamespace="http://www.license-server.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string CheckOutForOfflineUsage(string eActivationKey, string computerID, System.DateTime offlineExpiryDate) {
            // The argument order key, computer, expiry must match the signature for the positional
            // mapping to pair each value with its element.
            object[] results = this.Invoke("CheckOutForOfflineUsage", new object[] {
                        eActivationKey,
                        computerID,
                        offlineExpiryDate});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The Begin form takes the same three values and is completed by
        /// EndCheckOutForOfflineUsage.
        /// </summary>
        public System.IAsyncResult BeginCheckOutForOfflineUsage(string eActivationKey, string computerID, System.DateTime offlineExpiryDate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CheckOutForOfflineUsage", new object[] {
                        eActivationKey,
                        computerID,
                        offlineExpiryDate}, callback, asyncState);
        }
        
        /// <summary>
        /// Any server fault from the checkout is rethrown here instead of in the background
        /// callback.
        /// </summary>
        public string EndCheckOutForOfflineUsage(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void CheckOutForOfflineUsageAsync(string eActivationKey, string computerID, System.DateTime offlineExpiryDate) {
            this.CheckOutForOfflineUsageAsync(eActivationKey, computerID, offlineExpiryDate, null);
        }
        
        /// <summary>
        /// Caches checkOutForOfflineUsageCallback once and routes completion through
        /// HandleCheckOutForOfflineUsageCompleted.
        /// </summary>
        public void CheckOutForOfflineUsageAsync(string eActivationKey, string computerID, System.DateTime offlineExpiryDate, object userState) {
            if ((this.checkOutForOfflineUsageCallback == null)) {
                this.checkOutForOfflineUsageCallback = new System.Threading.SendOrPostCallback(this.HandleCheckOutForOfflineUsageCompleted);
            }
            this.InvokeAsync("CheckOutForOfflineUsage", new object[] {
                        eActivationKey,
                        computerID,
                        offlineExpiryDate}, this.checkOutForOfflineUsageCallback, userState);
        }
        
        /// <summary>
        /// Without a subscriber on checkOutForOfflineUsageCompleted, the server's checkout response
        /// is discarded.
        /// </summary>
        private void HandleCheckOutForOfflineUsageCompleted(object arg) {
            if ((this.checkOutForOfflineUsageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.checkOutForOfflineUsageCompleted(this, new CheckOutForOfflineUsageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends three strings and an int event identifier, the int as an xsd:int element. The
        /// reply is a string under "response".
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-server.example/qlmweb/LogToAuditTrail", RequestNamespace="http://www.license-server.example/qlmweb", ResponseNamespace="http://www.license-server.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string LogToAuditTrail(string eEventCategory, string eventDescription, string eventOwner, int eventID) {
            // The category, description, owner and event id go out in declared order. Swapping the
            // two middle strings would not be caught by the compiler.
            object[] results = this.Invoke("LogToAuditTrail", new object[] {
                        eEventCategory,
                        eventDescription,
                        eventOwner,
                        eventID});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The Begin form for audit logging must be paired with EndLogToAuditTrail, otherwise any
        /// server fault goes unseen.
        /// </summary>
        public System.IAsyncResult BeginLogToAuditTrail(string eEventCategory, string eventDescription, string eventOwner, int eventID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LogToAuditTrail", new object[] {
                        eEventCategory,
                        eventDescription,
                        eventOwner,
                        eventID}, callback, asyncState);
        }
        
        /// <summary>
        /// Unpacks the single result string at index 0.
        /// </summary>
        public string EndLogToAuditTrail(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void LogToAuditTrailAsync(string eEventCategory, string eventDescription, string eventOwner, int eventID) {
            this.LogToAuditTrailAsync(eEventCategory, eventDescription, eventOwner, eventID, null);
        }
        
        /// <summary>
        /// Uses logToAuditTrailCallback as the cached delegate, so repeated log calls share one
        /// callback instance.
        /// </summary>
        public void LogToAuditTrailAsync(string eEventCategory, string eventDescription, string eventOwner, int eventID, object userState) {
            if ((this.logToAuditTrailCallback == null)) {
                this.logToAuditTrailCallback = new System.Threading.SendOrPostCallback(this.HandleLogToAuditTrailCompleted);
            }
            this.InvokeAsync("LogToAuditTrail", new object[] {
                        eEventCategory,
                        eventDescription,
                        eventOwner,
                        eventID}, this.logToAuditTrailCallback, userState);
        }
        
        /// <summary>
        /// Raises logToAuditTrailCompleted when subscribed, passing Results, Error, Cancelled and
        /// UserState into LogToAuditTrailCompletedEventArgs.
        /// </summary>
        private void HandleLogToAuditTrailCompleted(object arg) {
            if ((this.logToAuditTrailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.logToAuditTrailCompleted(this, new LogToAuditTrailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a template name, a category and license settings as XML text. Like every string
        /// argument here, the XML is escaped as text on the wire.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-server.example/qlmweb/AddLicenseSettingsTemplate", RequestNamespace="http://www.license-server.example/qlmweb", ResponseNamespace="http://www.license-server.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string AddLicenseSettingsTemplate(string eTemplateName, string templateCategory, string licenseInfoXml) {
            // The name, category and XML are packed in declared order for the positional mapping.
            object[] results = this.Invoke("AddLicenseSettingsTemplate", new object[] {
                        eTemplateName,
                        templateCategory,
                        licenseInfoXml});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The Begin form of template creation is completed by EndAddLicenseSettingsTemplate.
        /// </summary>
        public System.IAsyncResult BeginAddLicenseSettingsTemplate(string eTemplateName, string templateCategory, string licenseInfoXml, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddLicenseSettingsTemplate", new object[] {
                        eTemplateName,
                        templateCategory,
                        licenseInfoXml}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows errors from the background request and returns the reply text at index 0.
        /// </summary>
        public string EndAddLicenseSettingsTemplate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void AddLicenseSettingsTemplateAsync(string eTemplateName, string templateCategory, string licenseInfoXml) {
            this.AddLicenseSettingsTemplateAsync(eTemplateName, templateCategory, licenseInfoXml, null);
        }
        
        /// <summary>
        /// Caches addLicenseSettingsTemplateCallback on first use and reuses it for later template
        /// additions.
        /// </summary>
        public void AddLicenseSettingsTemplateAsync(string eTemplateName, string templateCategory, string licenseInfoXml, object userState) {
            if ((this.addLicenseSettingsTemplateCallback == null)) {
                this.addLicenseSettingsTemplateCallback = new System.Threading.SendOrPostCallback(this.HandleAddLicenseSettingsTemplateCompleted);
            }
            this.InvokeAsync("AddLicenseSettingsTemplate", new object[] {
                        eTemplateName,
                        templateCategory,
                        licenseInfoXml}, this.addLicenseSettingsTemplateCallback, userState);
        }
        
        /// <summary>
        /// Raises addLicenseSettingsTemplateCompleted only when it has a subscriber.
        /// </summary>
        private void HandleAddLicenseSettingsTemplateCompleted(object arg) {
            if ((this.addLicenseSettingsTemplateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addLicenseSettingsTemplateCompleted(this, new AddLicenseSettingsTemplateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends both a template name and a numeric template id in one request. How the server uses
        /// the two together is decided there, not here.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-server.example/qlmweb/DeleteLicenseSettingsTemplate", RequestNamespace="http://www.license-server.example/qlmweb", ResponseNamespace="http://www.license-server.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string DeleteLicenseSettingsTemplate(string eTemplateName, int templateID) {
            // Name first, id second, matching the declared parameter order.
            object[] results = this.Invoke("DeleteLicenseSettingsTemplate", new object[] {
                        eTemplateName,
                        templateID});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginDeleteLicenseSettingsTemplate(string eTemplateName, int templateID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteLicenseSettingsTemplate", new object[] {
                        eTemplateName,
                        templateID}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the deletion reply string at index 0 after EndInvoke has surfaced any failure.
        /// </summary>
        public string EndDeleteLicenseSettingsTemplate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void DeleteLicenseSettingsTemplateAsync(string eTemplateName, int templateID) {
            this.DeleteLicenseSettingsTemplateAsync(eTemplateName, templateID, null);
        }
        
        /// <summary>
        /// Uses deleteLicenseSettingsTemplateCallback, created once, to route completion to
        /// HandleDeleteLicenseSettingsTemplateCompleted.
        /// </summary>
        public void DeleteLicenseSettingsTemplateAsync(string eTemplateName, int templateID, object userState) {
            if ((this.deleteLicenseSettingsTemplateCallback == null)) {
                this.deleteLicenseSettingsTemplateCallback = new System.Threading.SendOrPostCallback(this.HandleDeleteLicenseSettingsTemplateCompleted);
            }
            this.InvokeAsync("DeleteLicenseSettingsTemplate", new object[] {
                        eTemplateName,
                        templateID}, this.deleteLicenseSettingsTemplateCallback, userState);
        }
        
        /// <summary>
        /// Drops the reply when deleteLicenseSettingsTemplateCompleted has no listener.
        /// </summary>
        private void HandleDeleteLicenseSettingsTemplateCompleted(object arg) {
            if ((this.deleteLicenseSettingsTemplateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteLicenseSettingsTemplateCompleted(this, new DeleteLicenseSettingsTemplateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Carries the name and id pair used by the delete call plus a new category and the
        /// settings XML, four values in total.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-server.example/qlmweb/UpdateLicenseSettingsTemplate", RequestNamespace="http://www.license-server.example/qlmweb", ResponseNamespace="http://www.license-server.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpdateLicenseSettingsTemplate(string eTemplateName, int templateID, string templateCategory, string licenseInfoXml) {
            // The four values keep the order name, id, category, XML. The id sits between the two
            // strings, so a reordering would not type-check as wrong only when types line up.
            object[] results = this.Invoke("UpdateLicenseSettingsTemplate", new object[] {
                        eTemplateName,
                        templateID,
                        templateCategory,
                        licenseInfoXml});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The Begin form of the template update is finished by EndUpdateLicenseSettingsTemplate.
        /// </summary>
        public System.IAsyncResult BeginUpdateLicenseSettingsTemplate(string eTemplateName, int templateID, string templateCategory, string licenseInfoXml, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateLicenseSettingsTemplate", new object[] {
                        eTemplateName,
                        templateID,
                        templateCategory,
                        licenseInfoXml}, callback, asyncState);
        }
        
        public string EndUpdateLicenseSettingsTemplate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void UpdateLicenseSettingsTemplateAsync(string eTemplateName, int templateID, string templateCategory, string licenseInfoXml) {
            this.UpdateLicenseSettingsTemplateAsync(eTemplateName, templateID, templateCategory, licenseInfoXml, null);
        }
        
        /// <summary>
        /// Caches its delegate in operationCallback022, bound to
        /// HandleUpdateLicenseSettingsTemplateCompleted.
        /// </summary>
        public void UpdateLicenseSettingsTemplateAsync(string eTemplateName, int templateID, string templateCategory, string licenseInfoXml, object userState) {
            if ((this.operationCallback022 == null)) {
                this.operationCallback022 = new System.Threading.SendOrPostCallback(this.HandleUpdateLicenseSettingsTemplateCompleted);
            }
            this.InvokeAsync("UpdateLicenseSettingsTemplate", new object[] {
                        eTemplateName,
                        templateID,
                        templateCategory,
                        licenseInfoXml}, this.operationCallback022, userState);
        }
        
        /// <summary>
        /// Raises updateLicenseSettingsTemplateCompleted when subscribed, forwarding the base
        /// completion data.
        /// </summary>
        private void HandleUpdateLicenseSettingsTemplateCompleted(object arg) {
            if ((this.updateLicenseSettingsTemplateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateLicenseSettingsTemplateCompleted(this, new UpdateLicenseSettingsTemplateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Returns the server's answer as a string rather than a bool, so callers must interpret
        /// the text. A null reply yields null.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-server.example/qlmweb/IsOperationEnabled", RequestNamespace="http://www.license-server.example/qlmweb", ResponseNamespace="http://www.license-server.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string IsOperationEnabled(string eFeature) {
            // The one feature string is the only wrapped parameter.
            object[] results = this.Invoke("IsOperationEnabled", new object[] {
                        eFeature});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginIsOperationEnabled(string eFeature, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("IsOperationEnabled", new object[] {
                        eFeature}, callback, asyncState);
        }
        
        /// <summary>
        /// Rethrows any error and returns the answer text at index 0.
        /// </summary>
        public string EndIsOperationEnabled(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void IsOperationEnabledAsync(string eFeature) {
            this.IsOperationEnabledAsync(eFeature, null);
        }
        
        /// <summary>
        /// Caches isOperationEnabledCallback and posts completion to the context captured at this
        /// call.
        /// </summary>
        public void IsOperationEnabledAsync(string eFeature, object userState) {
            if ((this.isOperationEnabledCallback == null)) {
                this.isOperationEnabledCallback = new System.Threading.SendOrPostCallback(this.HandleIsOperationEnabledCompleted);
            }
            this.InvokeAsync("IsOperationEnabled", new object[] {
                        eFeature}, this.isOperationEnabledCallback, userState);
        }
        
        /// <summary>
        /// Raises isOperationEnabledCompleted with IsOperationEnabledCompletedEventArgs only when
        /// the event has subscribers.
        /// </summary>
        private void HandleIsOperationEnabledCompleted(object arg) {
            if ((this.isOperationEnabledCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.isOperationEnabledCompleted(this, new IsOperationEnabledCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a key together with XML data, a table name and a filter, all as plain strings. The
        /// XML is escaped as text, and the table name and filter reach the server unchanged.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.license-server.example/qlmweb/UpdateLicenseInfo", RequestNamespace="http://www.license-server.example/qlmweb", ResponseNamespace="http://www.license-server.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string UpdateLicenseInfo(string eActivationKey, string xmlData, string tableName, string filter) {
            // The four strings must stay in declared order, because all share one type and a swap
            // would still compile.
            object[] results = this.Invoke("UpdateLicenseInfo", new object[] {
                        eActivationKey,
                        xmlData,
                        tableName,
                        filter});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The Begin form of the license info update is completed by EndUpdateLicenseInfo.
        /// </summary>
        public System.IAsyncResult BeginUpdateLicenseInfo(string eActivationKey, string xmlData, string tableName, string filter, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateLicenseInfo", new object[] {
                        eActivationKey,
                        xmlData,
                        tableName,
                        filter}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the reply string at index 0 after any background failure has been rethrown.
        /// </summary>
        public string EndUpdateLicenseInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void UpdateLicenseInfoAsync(string eActivationKey, string xmlData, string tableName, string filter) {
            this.UpdateLicenseInfoAsync(eActivationKey, xmlData, tableName, filter, null);
        }
        
        /// <summary>
        /// Uses operationCallback024 as the cached delegate for this operation, wired to
        /// HandleUpdateLicenseInfoCompleted.
        /// </summary>
        public void UpdateLicenseInfoAsync(string eActivationKey, string xmlData, string tableName, string filter, object userState) {
            if ((this.operationCallback024 == null)) {
                this.operationCallback024 = new System.Threading.SendOrPostCallback(this.HandleUpdateLicenseInfoCompleted);
            }
            this.InvokeAsync("UpdateLicenseInfo", new object[] {
                        eActivationKey,
                        xmlData,
                        tableName,
                        filter}, this.operationCallback024, userState);
        }
        
        /// <summary>
        /// Raises updateLicenseInfoCompleted only when subscribed. Otherwise the outcome, including
        /// any error, is silently dropped.
        /// </summary>
        private void HandleUpdateLicenseInfoCompleted(object arg) {
            if ((this.updateLicenseInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateLicenseInfoCompleted(this, new UpdateLicenseInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
