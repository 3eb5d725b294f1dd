namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public void RenewSubscriptionAsync(string eActivationKey, System.DateTime expDate, object userState) {
            if ((this.operationCallback179 == null)) {
                this.operationCallback179 = new System.Threading.SendOrPostCallback(this.OnRenewSubscriptionCompleted);
            }
            this.InvokeAsync("RenewSubscription", new object[] {
                        eActivationKey,
                        expDate}, this.operationCallback179, userState);
        }
        
        private void OnRenewSubscriptionCompleted(object arg) {
            if ((this.renewSubscriptionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.renewSubscriptionCompleted(this, new RenewSubscriptionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/RenewSubscriptionEx", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string RenewSubscriptionEx(string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties) {
            object[] results = this.Invoke("RenewSubscriptionEx", new object[] {
                        eActivationKey,
                        expDate,
                        quantity,
                        floating,
                        productProperties});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginRenewSubscriptionEx(string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RenewSubscriptionEx", new object[] {
                        eActivationKey,
                        expDate,
                        quantity,
                        floating,
                        productProperties}, callback, asyncState);
        }
        
        public string EndRenewSubscriptionEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void RenewSubscriptionExAsync(string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties) {
            this.RenewSubscriptionExAsync(eActivationKey, expDate, quantity, floating, productProperties, null);
        }
        
        public void RenewSubscriptionExAsync(string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties, object userState) {
            if ((this.operationCallback180 == null)) {
                this.operationCallback180 = new System.Threading.SendOrPostCallback(this.OnRenewSubscriptionExCompleted);
            }
            this.InvokeAsync("RenewSubscriptionEx", new object[] {
                        eActivationKey,
                        expDate,
                        quantity,
                        floating,
                        productProperties}, this.operationCallback180, userState);
        }
        
        private void OnRenewSubscriptionExCompleted(object arg) {
            if ((this.renewSubscriptionExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.renewSubscriptionExCompleted(this, new RenewSubscriptionExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/RenewSubscriptionEx2", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("response")]
        public string RenewSubscriptionEx2(string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties, string qlmVersion) {
            object[] results = this.Invoke("RenewSubscriptionEx2", new object[] {
                        eActivationKey,
                        expDate,
                        quantity,
                        floating,
                        productProperties,
                        qlmVersion});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginRenewSubscriptionEx2(string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties, string qlmVersion, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RenewSubscriptionEx2", new object[] {
                        eActivationKey,
                        expDate,
                        quantity,
                        floating,
                        productProperties,
                        qlmVersion}, callback, asyncState);
        }
        
        public string EndRenewSubscriptionEx2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void RenewSubscriptionEx2Async(string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties, string qlmVersion) {
            this.RenewSubscriptionEx2Async(eActivationKey, expDate, quantity, floating, productProperties, qlmVersion, null);
        }
        
        public void RenewSubscriptionEx2Async(string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties, string qlmVersion, object userState) {
            if ((this.operationCallback181 == null)) {
                this.operationCallback181 = new System.Threading.SendOrPostCallback(this.OnRenewSubscriptionEx2Completed);
            }
            this.InvokeAsync("RenewSubscriptionEx2", new object[] {
                        eActivationKey,
                        expDate,
                        quantity,
                        floating,
                        productProperties,
                        qlmVersion}, this.operationCallback181, userState);
        }
        
        private void OnRenewSubscriptionEx2Completed(object arg) {
            if ((this.renewSubscriptionEx2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.renewSubscriptionEx2Completed(this, new RenewSubscriptionEx2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/RenewSubscriptionHttp", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RenewSubscriptionHttp() {
            this.Invoke("RenewSubscriptionHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginRenewSubscriptionHttp(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RenewSubscriptionHttp", new object[0], callback, asyncState);
        }
        
        public void EndRenewSubscriptionHttp(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void RenewSubscriptionHttpAsync() {
            this.RenewSubscriptionHttpAsync(null);
        }
        
        public void RenewSubscriptionHttpAsync(object userState) {
            if ((this.operationCallback182 == null)) {
                this.operationCallback182 = new System.Threading.SendOrPostCallback(this.OnRenewSubscriptionHttpCompleted);
            }
            this.InvokeAsync("RenewSubscriptionHttp", new object[0], this.operationCallback182, userState);
        }
        
        private void OnRenewSubscriptionHttpCompleted(object arg) {
            if ((this.renewSubscriptionHttpCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.renewSubscriptionHttpCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/RenewMaintenancePlan", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RenewMaintenancePlan() {
            this.Invoke("RenewMaintenancePlan", new object[0]);
        }
        
        public System.IAsyncResult BeginRenewMaintenancePlan(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RenewMaintenancePlan", new object[0], callback, asyncState);
        }
        
        public void EndRenewMaintenancePlan(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void RenewMaintenancePlanAsync() {
            this.RenewMaintenancePlanAsync(null);
        }
        
        public void RenewMaintenancePlanAsync(object userState) {
            if ((this.operationCallback183 == null)) {
                this.operationCallback183 = new System.Threading.SendOrPostCallback(this.OnRenewMaintenancePlanCompleted);
            }
            this.InvokeAsync("RenewMaintenancePlan", new object[0], this.operationCallback183, userState);
        }
        
        private void OnRenewMaintenancePlanCompleted(object arg) {
            if ((this.renewMaintenancePlanCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.renewMaintenancePlanCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/QlmWebHookHandler", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void QlmWebHookHandler() {
            this.Invoke("QlmWebHookHandler", new object[0]);
        }
        
        public System.IAsyncResult BeginQlmWebHookHandler(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("QlmWebHookHandler", new object[0], callback, asyncState);
        }
        
        public void EndQlmWebHookHandler(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void QlmWebHookHandlerAsync() {
            this.QlmWebHookHandlerAsync(null);
        }
        
        public void QlmWebHookHandlerAsync(object userState) {
            if ((this.operationCallback184 == null)) {
                this.operationCallback184 = new System.Threading.SendOrPostCallback(this.OnQlmWebHookHandlerCompleted);
            }
            this.InvokeAsync("QlmWebHookHandler", new object[0], this.operationCallback184, userState);
        }
        
        private void OnQlmWebHookHandlerCompleted(object arg) {
            if ((this.qlmWebHookHandlerCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.qlmWebHookHandlerCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/EnableMaintenancePlan", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void EnableMaintenancePlan() {
            this.Invoke("EnableMaintenancePlan", new object[0]);
        }
        
        public System.IAsyncResult BeginEnableMaintenancePlan(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("EnableMaintenancePlan", new object[0], callback, asyncState);
        }
        
        public void EndEnableMaintenancePlan(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void EnableMaintenancePlanAsync() {
            this.EnableMaintenancePlanAsync(null);
        }
        
        public void EnableMaintenancePlanAsync(object userState) {
            if ((this.operationCallback185 == null)) {
                this.operationCallback185 = new System.Threading.SendOrPostCallback(this.OnEnableMaintenancePlanCompleted);
            }
            this.InvokeAsync("EnableMaintenancePlan", new object[0], this.operationCallback185, userState);
        }
        
        private void OnEnableMaintenancePlanCompleted(object arg) {
            if ((this.enableMaintenancePlanCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.enableMaintenancePlanCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/ReleaseLicenseHttp", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ReleaseLicenseHttp() {
            this.Invoke("ReleaseLicenseHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginReleaseLicenseHttp(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReleaseLicenseHttp", new object[0], callback, asyncState);
        }
        
        public void EndReleaseLicenseHttp(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void ReleaseLicenseHttpAsync() {
            this.ReleaseLicenseHttpAsync(null);
        }
        
        public void ReleaseLicenseHttpAsync(object userState) {
            if ((this.operationCallback186 == null)) {
                this.operationCallback186 = new System.Threading.SendOrPostCallback(this.OnReleaseLicenseHttpCompleted);
            }
            this.InvokeAsync("ReleaseLicenseHttp", new object[0], this.operationCallback186, userState);
        }
        
        private void OnReleaseLicenseHttpCompleted(object arg) {
            if ((this.releaseLicenseHttpCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.releaseLicenseHttpCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/RevokeLicenseHttp", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RevokeLicenseHttp() {
            this.Invoke("RevokeLicenseHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginRevokeLicenseHttp(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RevokeLicenseHttp", new object[0], callback, asyncState);
        }
        
        public void EndRevokeLicenseHttp(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void RevokeLicenseHttpAsync() {
            this.RevokeLicenseHttpAsync(null);
        }
        
        public void RevokeLicenseHttpAsync(object userState) {
            if ((this.operationCallback187 == null)) {
                this.operationCallback187 = new System.Threading.SendOrPostCallback(this.OnRevokeLicenseHttpCompleted);
            }
            this.InvokeAsync("RevokeLicenseHttp", new object[0], this.operationCallback187, userState);
        }
        
        private void OnRevokeLicenseHttpCompleted(object arg) {
            if ((this.revokeLicenseHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.revokeLicenseHandler(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/GetLatestVersionHttp", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetLatestVersionHttp() {
            this.Invoke("GetLatestVersionHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginGetLatestVersionHttp(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLatestVersionHttp", new object[0], callback, asyncState);
        }
        
        public void EndGetLatestVersionHttp(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void GetLatestVersionHttpAsync() {
            this.GetLatestVersionHttpAsync(null);
        }
        
        public void GetLatestVersionHttpAsync(object userState) {
            if ((this.operationCallback188 == null)) {
                this.operationCallback188 = new System.Threading.SendOrPostCallback(this.OnGetLatestVersionHttpCompleted);
            }
            this.InvokeAsync("GetLatestVersionHttp", new object[0], this.operationCallback188, userState);
        }
        
        private void OnGetLatestVersionHttpCompleted(object arg) {
            if ((this.getLatestVersionHttpCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getLatestVersionHttpCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/GetRecentOrdersHttp", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetRecentOrdersHttp() {
            this.Invoke("GetRecentOrdersHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginGetRecentOrdersHttp(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetRecentOrdersHttp", new object[0], callback, asyncState);
        }
        
        public void EndGetRecentOrdersHttp(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void GetRecentOrdersHttpAsync() {
            this.GetRecentOrdersHttpAsync(null);
        }
        
        public void GetRecentOrdersHttpAsync(object userState) {
            if ((this.operationCallback189 == null)) {
                this.operationCallback189 = new System.Threading.SendOrPostCallback(this.OnGetRecentOrdersHttpCompleted);
            }
            this.InvokeAsync("GetRecentOrdersHttp", new object[0], this.operationCallback189, userState);
        }
        
        private void OnGetRecentOrdersHttpCompleted(object arg) {
            if ((this.getRecentOrdersHttpCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getRecentOrdersHttpCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/GetLicensesHttp", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetLicensesHttp() {
            this.Invoke("GetLicensesHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginGetLicensesHttp(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLicensesHttp", new object[0], callback, asyncState);
        }
        
        public void EndGetLicensesHttp(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void GetLicensesHttpAsync() {
            this.GetLicensesHttpAsync(null);
        }
        
        public void GetLicensesHttpAsync(object userState) {
            if ((this.operationCallback190 == null)) {
                this.operationCallback190 = new System.Threading.SendOrPostCallback(this.OnGetLicensesHttpCompleted);
            }
            this.InvokeAsync("GetLicensesHttp", new object[0], this.operationCallback190, userState);
        }
        
        private void OnGetLicensesHttpCompleted(object arg) {
            if ((this.getLicensesHttpCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getLicensesHttpCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/GetActivationLogHttp", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetActivationLogHttp() {
            this.Invoke("GetActivationLogHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginGetActivationLogHttp(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetActivationLogHttp", new object[0], callback, asyncState);
        }
        
        public void EndGetActivationLogHttp(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void GetActivationLogHttpAsync() {
            this.GetActivationLogHttpAsync(null);
        }
        
        public void GetActivationLogHttpAsync(object userState) {
            if ((this.operationCallback191 == null)) {
                this.operationCallback191 = new System.Threading.SendOrPostCallback(this.OnGetActivationLogHttpCompleted);
            }
            this.InvokeAsync("GetActivationLogHttp", new object[0], this.operationCallback191, userState);
        }
        
        private void OnGetActivationLogHttpCompleted(object arg) {
            if ((this.activationLogHandler2 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activationLogHandler2(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/GetAnalyticsInstallsHttp", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetAnalyticsInstallsHttp() {
            this.Invoke("GetAnalyticsInstallsHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginGetAnalyticsInstallsHttp(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAnalyticsInstallsHttp", new object[0], callback, asyncState);
        }
        
        public void EndGetAnalyticsInstallsHttp(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void GetAnalyticsInstallsHttpAsync() {
            this.GetAnalyticsInstallsHttpAsync(null);
        }
        
        public void GetAnalyticsInstallsHttpAsync(object userState) {
            if ((this.operationCallback192 == null)) {
                this.operationCallback192 = new System.Threading.SendOrPostCallback(this.OnGetAnalyticsInstallsHttpCompleted);
            }
            this.InvokeAsync("GetAnalyticsInstallsHttp", new object[0], this.operationCallback192, userState);
        }
        
        private void OnGetAnalyticsInstallsHttpCompleted(object arg) {
            if ((this.analyticsInstallsHandler2 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.analyticsInstallsHandler2(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/RetrieveActivationKeyHttp", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RetrieveActivationKeyHttp() {
            this.Invoke("RetrieveActivationKeyHttp", new object[0]);
        }
        
        public System.IAsyncResult BeginRetrieveActivationKeyHttp(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RetrieveActivationKeyHttp", new object[0], callback, asyncState);
        }
        
        public void EndRetrieveActivationKeyHttp(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void RetrieveActivationKeyHttpAsync() {
            this.RetrieveActivationKeyHttpAsync(null);
        }
        
        public void RetrieveActivationKeyHttpAsync(object userState) {
            if ((this.operationCallback193 == null)) {
                this.operationCallback193 = new System.Threading.SendOrPostCallback(this.OnRetrieveActivationKeyHttpCompleted);
            }
            this.InvokeAsync("RetrieveActivationKeyHttp", new object[0], this.operationCallback193, userState);
        }
        
        private void OnRetrieveActivationKeyHttpCompleted(object arg) {
            if ((this.retrieveActivationKeyHttpCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.retrieveActivationKeyHttpCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/GetActivationLog", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetActivationLog(string eActivationKey, ref string dataSet) {
            object[] results = this.Invoke("GetActivationLog", new object[] {
                        eActivationKey,
                        dataSet});
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetActivationLog(string eActivationKey, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetActivationLog", new object[] {
                        eActivationKey,
                        dataSet}, callback, asyncState);
        }
        
        public string EndGetActivationLog(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public void GetActivationLogAsync(string eActivationKey, string dataSet) {
            this.GetActivationLogAsync(eActivationKey, dataSet, null);
        }
        
        public void GetActivationLogAsync(string eActivationKey, string dataSet, object userState) {
            if ((this.operationCallback194 == null)) {
                this.operationCallback194 = new System.Threading.SendOrPostCallback(this.OnGetActivationLogCompleted);
            }
            this.InvokeAsync("GetActivationLog", new object[] {
                        eActivationKey,
                        dataSet}, this.operationCallback194, userState);
        }
        
        private void OnGetActivationLogCompleted(object arg) {
            if ((this.activationLogHandler3 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activationLogHandler3(this, new GetActivationLogCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/GetActivatedSystems", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetActivatedSystems(string eActivationKey, ref string dataSet) {
            object[] results = this.Invoke("GetActivatedSystems", new object[] {
                        eActivationKey,
                        dataSet});
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetActivatedSystems(string eActivationKey, string dataSet, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetActivatedSystems", new object[] {
                        eActivationKey,
                        dataSet}, callback, asyncState);
        }
        
        public string EndGetActivatedSystems(System.IAsyncResult asyncResult, out string dataSet) {
            object[] results = this.EndInvoke(asyncResult);
            dataSet = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public void GetActivatedSystemsAsync(string eActivationKey, string dataSet) {
            this.GetActivatedSystemsAsync(eActivationKey, dataSet, null);
        }
        
        public void GetActivatedSystemsAsync(string eActivationKey, string dataSet, object userState) {
            if ((this.operationCallback195 == null)) {
                this.operationCallback195 = new System.Threading.SendOrPostCallback(this.OnGetActivatedSystemsCompleted);
            }
            this.InvokeAsync("GetActivatedSystems", new object[] {
                        eActivationKey,
                        dataSet}, this.operationCallback195, userState);
        }
        
        private void OnGetActivatedSystemsCompleted(object arg) {
            if ((this.activatedSystemsHandler != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activatedSystemsHandler(this, new GetActivatedSystemsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("QlmSoapHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interactive-studios.net/qlmweb/GetGenericEmailProviders", RequestNamespace="http://www.interactive-studios.net/qlmweb", ResponseNamespace="http://www.interactive-studios.net/qlmweb", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public string GetGenericEmailProviders(ref string[] genericEmailProviders) {
            object[] results = this.Invoke("GetGenericEmailProviders", new object[] {
                        genericEmailProviders});
            genericEmailProviders = ((string[])(results[1]));
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetGenericEmailProviders(string[] genericEmailProviders, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetGenericEmailProviders", new object[] {
                        genericEmailProviders}, callback, asyncState);
        }
        
    }
}
