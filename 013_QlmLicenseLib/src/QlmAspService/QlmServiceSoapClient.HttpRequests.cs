using Microsoft.Win32;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Security.AccessControl;
using System.ServiceModel;
using System.Security.Principal;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
namespace QlmAspService
{
    using System.Xml.Serialization;

    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {

        /// <summary>
        /// Explicit implementation of the service contract member, so callers see only the
        /// parameter-list overload below; it forwards the request message object unchanged to the
        /// channel.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewSubscriptionEx2Response> QlmServiceSoap.RenewSubscriptionEx2Async(RenewSubscriptionEx2Request request)
        {
            // The channel is created by ClientBase on first use, so an invalid endpoint or binding
            // surfaces here or on the awaited task rather than in the constructor.
            return base.Channel.RenewSubscriptionEx2Async(request);
        }
        
        /// <summary>
        /// Convenience overload that packs the header and arguments into one request message; it
        /// performs no validation, so null strings and zero or negative quantity reach the service
        /// as given.
        /// </summary>
        public System.Threading.Tasks.Task<RenewSubscriptionEx2Response> RenewSubscriptionEx2Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime expDate, int quantity, bool floating, string productProperties, string qlmVersion)
        {
            // A new request object is built per call, so concurrent calls never share message
            // state.
            RenewSubscriptionEx2Request inValue = new RenewSubscriptionEx2Request();
            // The header travels inside the request message rather than as a separate argument, so
            // each call carries its own header.
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.expDate = expDate;
            inValue.quantity = quantity;
            inValue.floating = floating;
            inValue.productProperties = productProperties;
            inValue.qlmVersion = qlmVersion;
            // Casting to the contract interface is required to reach the explicit implementation
            // above; calling the public name with inValue would not compile, because no public
            // overload takes the request type.
            return ((QlmServiceSoap)(this)).RenewSubscriptionEx2Async(inValue);
        }
        
        /// <summary>
        /// HTTP Version of RenewSubscriptionEx2
        /// </summary>
        /// <returns>
        /// array of Int32 results
        /// </returns>
        public System.Threading.Tasks.Task RenewSubscriptionHttpAsync()
        {
            // These HTTP variants take no arguments and return a plain Task, so any result the
            // summary describes is not surfaced through this method; awaiting it only reports
            // completion or failure.
            return base.Channel.RenewSubscriptionHttpAsync();
        }
        
        /// <summary>
        /// HTTP Version of RenewMaintenancePlan
        /// </summary>
        /// <returns>
        /// OK
        /// </returns>
        public System.Threading.Tasks.Task RenewMaintenancePlanAsync()
        {
            return base.Channel.RenewMaintenancePlanAsync();
        }
        
        /// <summary>
        /// HTTP Version of QlmWebHookHandler
        /// </summary>
        /// <returns>
        /// OK
        /// </returns>
        public System.Threading.Tasks.Task QlmWebHookHandlerAsync()
        {
            return base.Channel.QlmWebHookHandlerAsync();
        }
        
        /// <summary>
        /// HTTP Version of EnableMaintenancePlan
        /// </summary>
        /// <returns>
        /// OK
        /// </returns>
        public System.Threading.Tasks.Task EnableMaintenancePlanAsync()
        {
            return base.Channel.EnableMaintenancePlanAsync();
        }
        
        /// <summary>
        /// HTTP Version of ReleaseLicense
        /// </summary>
        /// <returns>
        /// OK
        /// </returns>
        public System.Threading.Tasks.Task ReleaseLicenseHttpAsync()
        {
            return base.Channel.ReleaseLicenseHttpAsync();
        }
        
        /// <summary>
        /// HTTP Version of RevokeLicense
        /// </summary>
        /// <returns>
        /// OK
        /// </returns>
        public System.Threading.Tasks.Task RevokeLicenseHttpAsync()
        {
            return base.Channel.RevokeLicenseHttpAsync();
        }
        
        /// <summary>
        /// HTTP Version of GetLatestVersion
        /// </summary>
        /// <returns>
        /// String containing latestBuildNo,releaseDate,minimumPatchLevel,upgradePath,updateUrl,headlineText,messageText,minimumVersionServer,minimumVersionAdmin,minimumVersionWebApi,minimumVersionWebAdmin,minimumBuildServer,minimumBuildAdmin,minimumBuildWebApi,minimumBuildWebAdmin
        /// </returns>
        public System.Threading.Tasks.Task GetLatestVersionHttpAsync()
        {
            // The returned Task carries no value, so the comma-separated version string listed in
            // the summary cannot be read through this call.
            return base.Channel.GetLatestVersionHttpAsync();
        }
        
        /// <summary>
        /// HTTP Version of GetRecentOrders
        /// </summary>
        /// <returns>
        /// OK
        /// </returns>
        public System.Threading.Tasks.Task GetRecentOrdersHttpAsync()
        {
            return base.Channel.GetRecentOrdersHttpAsync();
        }
        
        /// <summary>
        /// HTTP Version of GetLicenses
        /// </summary>
        /// <returns>
        /// OK
        /// </returns>
        public System.Threading.Tasks.Task GetLicensesHttpAsync()
        {
            return base.Channel.GetLicensesHttpAsync();
        }
        
        /// <summary>
        /// HTTP Version of GetActivationLog
        /// </summary>
        /// <returns>
        /// OK
        /// </returns>
        public System.Threading.Tasks.Task GetActivationLogHttpAsync()
        {
            return base.Channel.GetActivationLogHttpAsync();
        }
        
        /// <summary>
        /// HTTP Version of GetAnalyticsInstalls
        /// </summary>
        /// <returns>
        /// OK
        /// </returns>
        public System.Threading.Tasks.Task GetAnalyticsInstallsHttpAsync()
        {
            return base.Channel.GetAnalyticsInstallsHttpAsync();
        }
        
        /// <summary>
        /// HTTP Version of RetrieveActivationKey
        /// </summary>
        /// <returns>
        /// OK
        /// </returns>
        public System.Threading.Tasks.Task RetrieveActivationKeyHttpAsync()
        {
            return base.Channel.RetrieveActivationKeyHttpAsync();
        }
        
        /// <summary>
        /// Request-based overloads with no parameter-list counterpart here, so callers must build
        /// the request message themselves.
        /// </summary>
        public System.Threading.Tasks.Task<GetActivationLogResponse> GetActivationLogAsync(GetActivationLogRequest request)
        {
            return base.Channel.GetActivationLogAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetActivatedSystemsResponse> GetActivatedSystemsAsync(GetActivatedSystemsRequest request)
        {
            return base.Channel.GetActivatedSystemsAsync(request);
        }
    }
}
