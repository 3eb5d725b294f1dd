/*
 * Client-side SOAP calls that read and write tables, product details, customer emails and
 * dashboard summaries on a remote licensing web service. Most operations come in four forms that
 * all name the same remote operation by string. The blocking form calls Invoke and unpacks the
 * returned object array. The Begin/End pair follows the IAsyncResult pattern. The event-based
 * Async overloads finish through a SendOrPostCallback, created on first use, which leads to a
 * private Raise method that fires the matching handler field. In every results array the return
 * value sits at index 0, followed by any ref or out values in parameter order.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.Services.Description;
using System.Xml.Serialization;


namespace QlmLicenseLib.QlmAspService
{
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Forwards with a null userState. The completed event args then carry no caller token, so
        /// completions of overlapping calls cannot be told apart by it.
        /// </summary>
        public void GetDataSetAsync(string eTable, string filter, string dataSet) {
            this.GetDataSetAsync(eTable, filter, dataSet, null);
        }
        
        /// <summary>
        /// Starts GetDataSet without blocking. The base class finds the operation's SOAP metadata
        /// from the method on this class whose name matches the string, so renaming that method
        /// without changing the string breaks this call.
        /// </summary>
        public void GetDataSetAsync(string eTable, string filter, string dataSet, object userState) {
            // The delegate is built on the first call and kept in a field. Every later call from
            // either overload on this instance reuses it instead of allocating a new one.
            if ((this.getDataSetCallback == null)) {
                this.getDataSetCallback = new System.Threading.SendOrPostCallback(this.RaiseGetDataSetCompleted);
            }
            // Returns at once, with the values in the order the remote operation expects. When the
            // response or an error arrives, the base class posts getDataSetCallback with an
            // InvokeCompletedEventArgs. It posts on the synchronization context captured at this
            // call, for example the UI thread of a forms app.
            this.InvokeAsync("GetDataSet", new object[] {
                        eTable,
                        filter,
                        dataSet}, this.getDataSetCallback, userState);
        }
        
        /// <summary>
        /// Completion bridge for GetDataSetAsync. When no handler is attached to dataSetHandler,
        /// the completion, including any error it carries, is dropped without notice.
        /// </summary>
        private void RaiseGetDataSetCompleted(object arg) {
            if ((this.dataSetHandler != null)) {
                // The posted argument is the completion args built by the base class. The cast
                // gives access to its Results, Error, Cancelled and UserState.
                System.Web.Services.Protocols.InvokeCompletedEventArgs internalArg = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The raw Results array is passed over as is, and the specific event args type
                // decides how to read values from it. Error, Cancelled and UserState are copied
                // across, so the handler sees the outcome of the call it belongs to.
                this.dataSetHandler(this, new GetDataSetCompletedEventArgs(internalArg.Results, internalArg.Error, internalArg.Cancelled, internalArg.UserState));
            }
        }
        
        /// <summary>
        /// The current value of the QlmSoapHeaderValue member is serialized into each request
        /// header. Parameters are wrapped in an element named after the operation, and the return
        /// value is read from the response element named result.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetDataSetEx", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetDataSetEx(string eTable, string filter, int maxRecords, ref string dataSet) {
            // Invoke blocks until the response arrives and throws on a SOAP fault or transport
            // error. The array order is the wire order: eTable, filter, maxRecords, then the
            // current dataSet as the fourth value.
            object[] results = this.Invoke("GetDataSetEx", new object[] {
                        eTable,
                        filter,
                        maxRecords,
                        dataSet});
            // Because dataSet is ref, the caller's variable is overwritten with the server's value
            // from slot 1 before the result string from slot 0 is returned.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Takes dataSet by value because a ref argument cannot outlive the call. The server's
        /// updated dataSet comes back only through the out parameter of EndGetDataSetEx.
        /// </summary>
        public System.IAsyncResult BeginGetDataSetEx(string eTable, string filter, int maxRecords, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetDataSetEx", new object[] {
                        eTable,
                        filter,
                        maxRecords,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Takes the IAsyncResult returned by BeginGetDataSetEx. EndInvoke waits for completion if
        /// needed and throws any failure of the call here, not in Begin.
        /// </summary>
        public string EndGetDataSetEx(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            // Same layout as the blocking call: slot 0 is the result string and slot 1 the dataSet
            // returned by the server.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState; the overload below sets up delivery of the completion.
        /// </summary>
        public void GetDataSetExAsync(string eTable, string filter, int maxRecords, string dataSet) {
            this.GetDataSetExAsync(eTable, filter, maxRecords, dataSet, null);
        }
        
        /// <summary>
        /// Event-based form of GetDataSetEx. The method returns nothing, so the result and the
        /// returned dataSet reach callers only through dataSetExHandler.
        /// </summary>
        public void GetDataSetExAsync(string eTable, string filter, int maxRecords, string dataSet, object userState) {
            // getDataSetExCallback is shared by both GetDataSetExAsync overloads and is set only
            // once per instance.
            if ((this.getDataSetExCallback == null)) {
                this.getDataSetExCallback = new System.Threading.SendOrPostCallback(this.RaiseGetDataSetExCompleted);
            }
            // Uses the same four-value wire order as the blocking GetDataSetEx, so both forms send
            // an identical request.
            this.InvokeAsync("GetDataSetEx", new object[] {
                        eTable,
                        filter,
                        maxRecords,
                        dataSet}, this.getDataSetExCallback, userState);
        }
        
        /// <summary>
        /// Raises dataSetExHandler with GetDataSetExCompletedEventArgs that wrap the raw results.
        /// Nothing happens when no handler is attached.
        /// </summary>
        private void RaiseGetDataSetExCompleted(object arg) {
            if ((this.dataSetExHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs internalArg = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.dataSetExHandler(this, new GetDataSetExCompletedEventArgs(internalArg.Results, internalArg.Error, internalArg.Cancelled, internalArg.UserState));
            }
        }
        
        /// <summary>
        /// Like GetDataSetEx, with two extra strings, distinctFieldValue and uniqueIDField, sent
        /// between maxRecords and dataSet. dataSet is again ref and comes back in slot 1.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetDataSetEx2", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetDataSetEx2(string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet) {
            // Six values go in wire order. Swapping distinctFieldValue and uniqueIDField would
            // still compile because both are strings, but the server would receive each in the
            // other's place.
            object[] results = this.Invoke("GetDataSetEx2", new object[] {
                        eTable,
                        filter,
                        maxRecords,
                        distinctFieldValue,
                        uniqueIDField,
                        dataSet});
            // The server's dataSet replaces the caller's variable first; then the result string
            // from slot 0 becomes the return value.
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// dataSet is sent by value here, and the server's copy comes back only through
        /// EndGetDataSetEx2.
        /// </summary>
        public System.IAsyncResult BeginGetDataSetEx2(string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetDataSetEx2", new object[] {
                        eTable,
                        filter,
                        maxRecords,
                        distinctFieldValue,
                        uniqueIDField,
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Unpacks the same two slots as GetDataSetEx2: the result string at 0 and the returned
        /// dataSet at 1.
        /// </summary>
        public string EndGetDataSetEx2(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void GetDataSetEx2Async(string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, string dataSet) {
            this.GetDataSetEx2Async(eTable, filter, maxRecords, distinctFieldValue, uniqueIDField, dataSet, null);
        }
        
        /// <summary>
        /// The completion goes through getDataSetEx2Callback to RaiseGetDataSetEx2Completed, which
        /// raises getDataSetEx2Completed.
        /// </summary>
        public void GetDataSetEx2Async(string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, string dataSet, object userState) {
            if ((this.getDataSetEx2Callback == null)) {
                this.getDataSetEx2Callback = new System.Threading.SendOrPostCallback(this.RaiseGetDataSetEx2Completed);
            }
            this.InvokeAsync("GetDataSetEx2", new object[] {
                        eTable,
                        filter,
                        maxRecords,
                        distinctFieldValue,
                        uniqueIDField,
                        dataSet}, this.getDataSetEx2Callback, userState);
        }
        
        /// <summary>
        /// Handler field names follow no single pattern across operations (dataSetExHandler,
        /// getDataSetEx2Completed and others). Each Raise method is tied to its own field by name,
        /// so check the field when editing one of them.
        /// </summary>
        private void RaiseGetDataSetEx2Completed(object arg) {
            if ((this.getDataSetEx2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs internalArg = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getDataSetEx2Completed(this, new GetDataSetEx2CompletedEventArgs(internalArg.Results, internalArg.Error, internalArg.Cancelled, internalArg.UserState));
            }
        }
        
        /// <summary>
        /// The product ID is read from the response element named productID. major, minor and
        /// result are out parameters filled from the response only.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetProductByVendorProductID", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("productID")]
        public int GetProductByVendorProductID(string vendorProductID, out int major, out int minor, out string result) {
            // Only vendorProductID goes into the request. Out parameters are not sent, so the
            // array has a single element.
            object[] results = this.Invoke("GetProductByVendorProductID", new object[] {
                        vendorProductID});
            // Slots follow the out-parameter order. For results [7, 2, 1, "ok"], major becomes 2,
            // minor 1 and result "ok", and the method returns 7. A non-int value in an int slot
            // would throw InvalidCastException when unboxed.
            major = ((int)(results[1]));
            minor = ((int)(results[2]));
            result = ((string)(results[3]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Takes only the input string; the three out values are recovered in
        /// EndGetProductByVendorProductID.
        /// </summary>
        public System.IAsyncResult BeginGetProductByVendorProductID(string vendorProductID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProductByVendorProductID", new object[] {
                        vendorProductID}, callback, asyncState);
        }
        
        /// <summary>
        /// Unpacks the same four-slot layout as the blocking call, with the product ID returned
        /// from slot 0.
        /// </summary>
        public int EndGetProductByVendorProductID(System.IAsyncResult asyncResult, out int major, out int minor, out string result) {
            object[] results = this.EndInvoke(asyncResult);
            major = ((int)(results[1]));
            minor = ((int)(results[2]));
            result = ((string)(results[3]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void GetProductByVendorProductIDAsync(string vendorProductID) {
            this.GetProductByVendorProductIDAsync(vendorProductID, null);
        }
        
        /// <summary>
        /// The completion delegate is created on the first call and reused afterwards; the results
        /// array reaches the handler unchanged.
        /// </summary>
        public void GetProductByVendorProductIDAsync(string vendorProductID, object userState) {
            if ((this.getProductByVendorProductIDCallback == null)) {
                this.getProductByVendorProductIDCallback = new System.Threading.SendOrPostCallback(this.RaiseGetProductByVendorProductIDCompleted);
            }
            this.InvokeAsync("GetProductByVendorProductID", new object[] {
                        vendorProductID}, this.getProductByVendorProductIDCallback, userState);
        }
        
        /// <summary>
        /// Raises getProductByVendorProductIDCompletedHandler when it is set. The event args
        /// receive the four-slot Results array.
        /// </summary>
        private void RaiseGetProductByVendorProductIDCompleted(object arg) {
            if ((this.getProductByVendorProductIDCompletedHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs internalArg = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getProductByVendorProductIDCompletedHandler(this, new GetProductByVendorProductIDCompletedEventArgs(internalArg.Results, internalArg.Error, internalArg.Cancelled, internalArg.UserState));
            }
        }
        
        /// <summary>
        /// The four inputs are sent as they are, with no checks here, and a single result string
        /// comes back.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetProductInfo", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetProductInfo(string eProductName, int productID, int major, int minor) {
            // Order is eProductName, productID, major, minor. Here major and minor are inputs,
            // unlike GetProductByVendorProductID, where they are outputs.
            object[] results = this.Invoke("GetProductInfo", new object[] {
                        eProductName,
                        productID,
                        major,
                        minor});
            // The operation has no ref or out parameters, so slot 0 is the only value to read.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The values are sent in the same order as the blocking call.
        /// </summary>
        public System.IAsyncResult BeginGetProductInfo(string eProductName, int productID, int major, int minor, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProductInfo", new object[] {
                        eProductName,
                        productID,
                        major,
                        minor}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns slot 0, the same string the blocking call returns.
        /// </summary>
        public string EndGetProductInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void GetProductInfoAsync(string eProductName, int productID, int major, int minor) {
            this.GetProductInfoAsync(eProductName, productID, major, minor, null);
        }
        
        /// <summary>
        /// getProductInfoCallback is created once and then shared by both overloads.
        /// </summary>
        public void GetProductInfoAsync(string eProductName, int productID, int major, int minor, object userState) {
            if ((this.getProductInfoCallback == null)) {
                this.getProductInfoCallback = new System.Threading.SendOrPostCallback(this.RaiseGetProductInfoCompleted);
            }
            this.InvokeAsync("GetProductInfo", new object[] {
                        eProductName,
                        productID,
                        major,
                        minor}, this.getProductInfoCallback, userState);
        }
        
        /// <summary>
        /// Raises getProductInfoCompleted; the completion is dropped when no handler is set.
        /// </summary>
        private void RaiseGetProductInfoCompleted(object arg) {
            if ((this.getProductInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs internalArg = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getProductInfoCompleted(this, new GetProductInfoCompletedEventArgs(internalArg.Results, internalArg.Error, internalArg.Cancelled, internalArg.UserState));
            }
        }
        
        /// <summary>
        /// The XmlElement attribute with DataType base64Binary makes the byte array travel as
        /// base64 text inside its element. This method passes the bytes through unchanged.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/UpdateDataSet", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UpdateDataSet(string eTable, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] compressedDataSet) {
            // Sends the table name and the array reference as given. Nothing here copies or checks
            // the array before serialization.
            object[] results = this.Invoke("UpdateDataSet", new object[] {
                        eTable,
                        compressedDataSet});
            // The server's reply string comes from slot 0; there are no other outputs.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The Begin and Async forms carry no base64 attribute of their own. The base class takes
        /// the encoding from UpdateDataSet's metadata, found by the name string, so all forms
        /// serialize the array the same way.
        /// </summary>
        public System.IAsyncResult BeginUpdateDataSet(string eTable, byte[] compressedDataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateDataSet", new object[] {
                        eTable,
                        compressedDataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the reply string from slot 0 once the asynchronous call has finished.
        /// </summary>
        public string EndUpdateDataSet(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void UpdateDataSetAsync(string eTable, byte[] compressedDataSet) {
            this.UpdateDataSetAsync(eTable, compressedDataSet, null);
        }
        
        /// <summary>
        /// The cached completion delegate for this operation lives in operationCallback106. It is
        /// created on first use and points at RaiseUpdateDataSetCompleted.
        /// </summary>
        public void UpdateDataSetAsync(string eTable, byte[] compressedDataSet, object userState) {
            if ((this.operationCallback106 == null)) {
                this.operationCallback106 = new System.Threading.SendOrPostCallback(this.RaiseUpdateDataSetCompleted);
            }
            this.InvokeAsync("UpdateDataSet", new object[] {
                        eTable,
                        compressedDataSet}, this.operationCallback106, userState);
        }
        
        /// <summary>
        /// Raises updateDataSetCompleted with the base class's results, error, cancel flag and user
        /// state.
        /// </summary>
        private void RaiseUpdateDataSetCompleted(object arg) {
            if ((this.updateDataSetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs internalArg = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateDataSetCompleted(this, new UpdateDataSetCompletedEventArgs(internalArg.Results, internalArg.Error, internalArg.Cancelled, internalArg.UserState));
            }
        }
        
        /// <summary>
        /// Same as UpdateDataSet plus an append flag sent as the third value. How the flag is
        /// applied is decided on the server.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/UpdateDataSetEx", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string UpdateDataSetEx(string eTable, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] compressedDataSet, bool append) {
            // Wire order is eTable, compressedDataSet, append; the array is base64-encoded as in
            // UpdateDataSet.
            object[] results = this.Invoke("UpdateDataSetEx", new object[] {
                        eTable,
                        compressedDataSet,
                        append});
            // Only the result string comes back.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form with the same three values; the base64 encoding again comes from the
        /// UpdateDataSetEx metadata.
        /// </summary>
        public System.IAsyncResult BeginUpdateDataSetEx(string eTable, byte[] compressedDataSet, bool append, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateDataSetEx", new object[] {
                        eTable,
                        compressedDataSet,
                        append}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns slot 0 from the finished call.
        /// </summary>
        public string EndUpdateDataSetEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void UpdateDataSetExAsync(string eTable, byte[] compressedDataSet, bool append) {
            this.UpdateDataSetExAsync(eTable, compressedDataSet, append, null);
        }
        
        /// <summary>
        /// The completion delegate is cached in operationCallback107, separate from the one
        /// UpdateDataSetAsync uses.
        /// </summary>
        public void UpdateDataSetExAsync(string eTable, byte[] compressedDataSet, bool append, object userState) {
            if ((this.operationCallback107 == null)) {
                this.operationCallback107 = new System.Threading.SendOrPostCallback(this.RaiseUpdateDataSetExCompleted);
            }
            this.InvokeAsync("UpdateDataSetEx", new object[] {
                        eTable,
                        compressedDataSet,
                        append}, this.operationCallback107, userState);
        }
        
        /// <summary>
        /// Raises updateDataSetExCompleted when a handler is attached.
        /// </summary>
        private void RaiseUpdateDataSetExCompleted(object arg) {
            if ((this.updateDataSetExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs internalArg = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateDataSetExCompleted(this, new UpdateDataSetExCompletedEventArgs(internalArg.Results, internalArg.Error, internalArg.Cancelled, internalArg.UserState));
            }
        }
        
        /// <summary>
        /// The roles are reversed here. The return value is read from the response element named
        /// dataSet, and the status string comes back through the out parameter result.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetCustomersEmails", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("dataSet")]
        public string GetCustomersEmails(string eTable, string filter, out string result) {
            // Only eTable and filter are sent; result is output only.
            object[] results = this.Invoke("GetCustomersEmails", new object[] {
                        eTable,
                        filter});
            // Slot 1 holds result and slot 0 the data set string. A caller reading the return
            // value therefore gets the data, not the status.
            result = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Sends the same two values as the blocking call.
        /// </summary>
        public System.IAsyncResult BeginGetCustomersEmails(string eTable, string filter, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCustomersEmails", new object[] {
                        eTable,
                        filter}, callback, asyncState);
        }
        
        /// <summary>
        /// Same slot mapping as GetCustomersEmails: slot 1 goes to result, and slot 0 is returned
        /// as the data.
        /// </summary>
        public string EndGetCustomersEmails(System.IAsyncResult asyncResult, out string result) {
            object[] results = this.EndInvoke(asyncResult);
            result = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void GetCustomersEmailsAsync(string eTable, string filter) {
            this.GetCustomersEmailsAsync(eTable, filter, null);
        }
        
        /// <summary>
        /// getCustomersEmailsCallback is created on the first call and reused by both overloads.
        /// </summary>
        public void GetCustomersEmailsAsync(string eTable, string filter, object userState) {
            if ((this.getCustomersEmailsCallback == null)) {
                this.getCustomersEmailsCallback = new System.Threading.SendOrPostCallback(this.RaiseGetCustomersEmailsCompleted);
            }
            this.InvokeAsync("GetCustomersEmails", new object[] {
                        eTable,
                        filter}, this.getCustomersEmailsCallback, userState);
        }
        
        /// <summary>
        /// Raises getCustomersEmailsCompleted with the raw two-slot results.
        /// </summary>
        private void RaiseGetCustomersEmailsCompleted(object arg) {
            if ((this.getCustomersEmailsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs internalArg = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCustomersEmailsCompleted(this, new GetCustomersEmailsCompletedEventArgs(internalArg.Results, internalArg.Error, internalArg.Cancelled, internalArg.UserState));
            }
        }
        
        /// <summary>
        /// The two period values are sent as ints without range checks. Their meaning, and that of
        /// eCustomSearch, is settled on the server.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetDashboardInfo", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetDashboardInfo(string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod) {
            // Wire order is eCustomSearch, recentOrdersPeriod, upcomingRenewalsPeriod.
            object[] results = this.Invoke("GetDashboardInfo", new object[] {
                        eCustomSearch,
                        recentOrdersPeriod,
                        upcomingRenewalsPeriod});
            // The whole dashboard reply is the single string in slot 0.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Same three values as the blocking call.
        /// </summary>
        public System.IAsyncResult BeginGetDashboardInfo(string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetDashboardInfo", new object[] {
                        eCustomSearch,
                        recentOrdersPeriod,
                        upcomingRenewalsPeriod}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns slot 0 after waiting for the call to finish.
        /// </summary>
        public string EndGetDashboardInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void GetDashboardInfoAsync(string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod) {
            this.GetDashboardInfoAsync(eCustomSearch, recentOrdersPeriod, upcomingRenewalsPeriod, null);
        }
        
        /// <summary>
        /// Completion flows through getDashboardInfoCallback to RaiseGetDashboardInfoCompleted.
        /// </summary>
        public void GetDashboardInfoAsync(string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, object userState) {
            if ((this.getDashboardInfoCallback == null)) {
                this.getDashboardInfoCallback = new System.Threading.SendOrPostCallback(this.RaiseGetDashboardInfoCompleted);
            }
            this.InvokeAsync("GetDashboardInfo", new object[] {
                        eCustomSearch,
                        recentOrdersPeriod,
                        upcomingRenewalsPeriod}, this.getDashboardInfoCallback, userState);
        }
        
        /// <summary>
        /// Raises dashboardInfoHandler when set.
        /// </summary>
        private void RaiseGetDashboardInfoCompleted(object arg) {
            if ((this.dashboardInfoHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs internalArg = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.dashboardInfoHandler(this, new GetDashboardInfoCompletedEventArgs(internalArg.Results, internalArg.Error, internalArg.Cancelled, internalArg.UserState));
            }
        }
        
        /// <summary>
        /// GetDashboardInfo plus affiliateID as a fourth value. The first three values keep the
        /// same positions in both operations.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetDashboardInfoEx", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetDashboardInfoEx(string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID) {
            // affiliateID is appended last, so the first three values match GetDashboardInfo's
            // request.
            object[] results = this.Invoke("GetDashboardInfoEx", new object[] {
                        eCustomSearch,
                        recentOrdersPeriod,
                        upcomingRenewalsPeriod,
                        affiliateID});
            // The single reply string comes from slot 0.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form with the four values in the same order.
        /// </summary>
        public System.IAsyncResult BeginGetDashboardInfoEx(string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetDashboardInfoEx", new object[] {
                        eCustomSearch,
                        recentOrdersPeriod,
                        upcomingRenewalsPeriod,
                        affiliateID}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns slot 0 from the finished call.
        /// </summary>
        public string EndGetDashboardInfoEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void GetDashboardInfoExAsync(string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID) {
            this.GetDashboardInfoExAsync(eCustomSearch, recentOrdersPeriod, upcomingRenewalsPeriod, affiliateID, null);
        }
        
        /// <summary>
        /// getDashboardInfoExCallback is created once per instance and shared.
        /// </summary>
        public void GetDashboardInfoExAsync(string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID, object userState) {
            if ((this.getDashboardInfoExCallback == null)) {
                this.getDashboardInfoExCallback = new System.Threading.SendOrPostCallback(this.RaiseGetDashboardInfoExCompleted);
            }
            this.InvokeAsync("GetDashboardInfoEx", new object[] {
                        eCustomSearch,
                        recentOrdersPeriod,
                        upcomingRenewalsPeriod,
                        affiliateID}, this.getDashboardInfoExCallback, userState);
        }
        
        /// <summary>
        /// Raises dashboardInfoExHandler when a handler is attached.
        /// </summary>
        private void RaiseGetDashboardInfoExCompleted(object arg) {
            if ((this.dashboardInfoExHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs internalArg = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.dashboardInfoExHandler(this, new GetDashboardInfoExCompletedEventArgs(internalArg.Results, internalArg.Error, internalArg.Cancelled, internalArg.UserState));
            }
        }
        
        /// <summary>
        /// Sends three strings and returns one string; none of the inputs are checked here.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetDashboardLicenseInfo", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetDashboardLicenseInfo(string eActivationKey, string computerKey, string computerID) {
            // Order is eActivationKey, computerKey, computerID; the three strings are easy to swap
            // by mistake since the compiler cannot tell them apart.
            object[] results = this.Invoke("GetDashboardLicenseInfo", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID});
            // The reply string comes from slot 0.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Same three values and order as the blocking call.
        /// </summary>
        public System.IAsyncResult BeginGetDashboardLicenseInfo(string eActivationKey, string computerKey, string computerID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetDashboardLicenseInfo", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns slot 0 once the asynchronous call has finished.
        /// </summary>
        public string EndGetDashboardLicenseInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void GetDashboardLicenseInfoAsync(string eActivationKey, string computerKey, string computerID) {
            this.GetDashboardLicenseInfoAsync(eActivationKey, computerKey, computerID, null);
        }
        
        /// <summary>
        /// The completion delegate is built on the first call and reused for every later one.
        /// </summary>
        public void GetDashboardLicenseInfoAsync(string eActivationKey, string computerKey, string computerID, object userState) {
            if ((this.getDashboardLicenseInfoCallback == null)) {
                this.getDashboardLicenseInfoCallback = new System.Threading.SendOrPostCallback(this.RaiseGetDashboardLicenseInfoCompleted);
            }
            this.InvokeAsync("GetDashboardLicenseInfo", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID}, this.getDashboardLicenseInfoCallback, userState);
        }
        
        /// <summary>
        /// Raises dashboardLicenseInfoHandler; without a handler the completion is dropped.
        /// </summary>
        private void RaiseGetDashboardLicenseInfoCompleted(object arg) {
            if ((this.dashboardLicenseInfoHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs internalArg = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.dashboardLicenseInfoHandler(this, new GetDashboardLicenseInfoCompletedEventArgs(internalArg.Results, internalArg.Error, internalArg.Cancelled, internalArg.UserState));
            }
        }
        
        /// <summary>
        /// GetDashboardLicenseInfo with affiliateID added as the fourth value.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetDashboardLicenseInfoEx", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetDashboardLicenseInfoEx(string eActivationKey, string computerKey, string computerID, string affiliateID) {
            // The first three values keep GetDashboardLicenseInfo's positions, and affiliateID is
            // sent last.
            object[] results = this.Invoke("GetDashboardLicenseInfoEx", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        affiliateID});
            // The single reply string comes from slot 0.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Begin form with the same four values.
        /// </summary>
        public System.IAsyncResult BeginGetDashboardLicenseInfoEx(string eActivationKey, string computerKey, string computerID, string affiliateID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetDashboardLicenseInfoEx", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        affiliateID}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns slot 0 from the finished call.
        /// </summary>
        public string EndGetDashboardLicenseInfoEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void GetDashboardLicenseInfoExAsync(string eActivationKey, string computerKey, string computerID, string affiliateID) {
            this.GetDashboardLicenseInfoExAsync(eActivationKey, computerKey, computerID, affiliateID, null);
        }
        
        /// <summary>
        /// getDashboardLicenseInfoExCallback is created once and shared by both overloads.
        /// </summary>
        public void GetDashboardLicenseInfoExAsync(string eActivationKey, string computerKey, string computerID, string affiliateID, object userState) {
            if ((this.getDashboardLicenseInfoExCallback == null)) {
                this.getDashboardLicenseInfoExCallback = new System.Threading.SendOrPostCallback(this.RaiseGetDashboardLicenseInfoExCompleted);
            }
            this.InvokeAsync("GetDashboardLicenseInfoEx", new object[] {
                        eActivationKey,
                        computerKey,
                        computerID,
                        affiliateID}, this.getDashboardLicenseInfoExCallback, userState);
        }
        
        /// <summary>
        /// Raises dashboardLicenseInfoExHandler when it is set.
        /// </summary>
        private void RaiseGetDashboardLicenseInfoExCompleted(object arg) {
            if ((this.dashboardLicenseInfoExHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs internalArg = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.dashboardLicenseInfoExHandler(this, new GetDashboardLicenseInfoExCompletedEventArgs(internalArg.Results, internalArg.Error, internalArg.Cancelled, internalArg.UserState));
            }
        }
        
        /// <summary>
        /// The only parameter is ref: dataSet is sent, then replaced from slot 1 of the response,
        /// while the result string comes from slot 0.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.licensing-vendor.example/qlmweb/GetLicenseInfoSchema", RequestNamespace="http://www.licensing-vendor.example/qlmweb", ResponseNamespace="http://www.licensing-vendor.example/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetLicenseInfoSchema(ref string dataSet) {
            // The current dataSet value is the single value in the request.
            object[] results = this.Invoke("GetLicenseInfoSchema", new object[] {
                        dataSet});
            // Overwrites the caller's dataSet with the server's copy before returning.
            dataSet = ((string)(results[1]));
            // Returns the result string from slot 0.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Sends dataSet by value; the server's copy comes back only through
        /// EndGetLicenseInfoSchema.
        /// </summary>
        public System.IAsyncResult BeginGetLicenseInfoSchema(string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLicenseInfoSchema", new object[] {
                        dataSet}, callback, asyncState);
        }
        
        /// <summary>
        /// Same mapping as the blocking call: slot 1 goes into the out dataSet, and slot 0 is
        /// returned.
        /// </summary>
        public string EndGetLicenseInfoSchema(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState to the overload that takes one, as the other Async
        /// methods do.
        /// </summary>
        public void GetLicenseInfoSchemaAsync(string dataSet) {
            this.GetLicenseInfoSchemaAsync(dataSet, null);
        }
    }
}
