/*
 * Sends license-service operations over a WCF SOAP channel: releasing a key, renewing a
 * maintenance plan, changing mail-list subscription, and recording install analytics. Each
 * operation has two members that work as a pair. The public overload copies its arguments into a
 * request message object. The explicit interface implementation hands that object to the channel
 * that `ClientBase` holds. Callers use the public overloads, and the returned task completes when
 * the channel delivers the response or fails.
 */
namespace QlmAspService
{
    public partial class QlmServiceSoapClient: global::System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        /// <summary>
        /// Each argument is copied unchanged into the matching field of the request, and
        /// `QlmSoapHeader` travels with every call. No argument is checked here, so null strings or
        /// flags go into the message as given.
        /// </summary>
        public global::System.Threading.Tasks.Task<ReleaseKeyEx4Response> ReleaseKeyEx4Async(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode)
        {
            ReleaseKeyEx4Request inValue = new ReleaseKeyEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            inValue.logRelease = logRelease;
            inValue.useActivationCount = useActivationCount;
            inValue.adminMode = adminMode;
            // The cast is needed because explicit interface members can't be reached through the
            // class type. Without it, the call would bind back to this overload and not to the
            // request-taking member.
            return ((QlmServiceSoap)(this)).ReleaseKeyEx4Async(inValue);
        }

        /// <summary>
        /// The explicit implementation is hidden from editor completion and can only be called
        /// through a `QlmServiceSoap` reference. This keeps the parameter-based overload as the
        /// visible entry point.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<RenewMaintenancePlanExResponse> QlmAspService.QlmServiceSoap.RenewMaintenancePlanExAsync(RenewMaintenancePlanExRequest request)
        {
            // `base.Channel` is the proxy channel managed by `ClientBase`, and the request goes
            // out without extra handling. Faults, timeouts and a faulted channel therefore reach
            // the caller through the returned task.
            return base.Channel.RenewMaintenancePlanExAsync(request);
        }

        /// <summary>
        /// `renewalDate` is passed as a `DateTime` without any conversion or validation. Its `Kind`
        /// and value are whatever the caller supplies.
        /// </summary>
        public global::System.Threading.Tasks.Task<RenewMaintenancePlanExResponse> RenewMaintenancePlanExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime renewalDate)
        {
            RenewMaintenancePlanExRequest inValue = new RenewMaintenancePlanExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.renewalDate = renewalDate;
            return ((QlmServiceSoap)(this)).RenewMaintenancePlanExAsync(inValue);
        }

        /// <summary>
        /// Forwards the mail-list request unchanged to the channel.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<SubscribeToMailListResponse> QlmAspService.QlmServiceSoap.SubscribeToMailListAsync(SubscribeToMailListRequest request)
        {
            return base.Channel.SubscribeToMailListAsync(request);
        }

        /// <summary>
        /// `includeInMailList` is sent alongside the email, so a single operation carries both true
        /// and false, subscribing or unsubscribing.
        /// </summary>
        public global::System.Threading.Tasks.Task<SubscribeToMailListResponse> SubscribeToMailListAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool includeInMailList)
        {
            SubscribeToMailListRequest inValue = new SubscribeToMailListRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.includeInMailList = includeInMailList;
            return ((QlmServiceSoap)(this)).SubscribeToMailListAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AnalyticsAddInstallHttpResponse> QlmAspService.QlmServiceSoap.AnalyticsAddInstallHttpAsync(AnalyticsAddInstallHttpRequest request)
        {
            return base.Channel.AnalyticsAddInstallHttpAsync(request);
        }

        /// <summary>
        /// The request carries only the SOAP header and no other argument. Anything the service
        /// needs for this call must therefore already be set on `QlmSoapHeader`.
        /// </summary>
        public global::System.Threading.Tasks.Task<AnalyticsAddInstallHttpResponse> AnalyticsAddInstallHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            AnalyticsAddInstallHttpRequest inValue = new AnalyticsAddInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsAddInstallHttpAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AnalyticsUpdateInstallHttpResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateInstallHttpAsync(AnalyticsUpdateInstallHttpRequest request)
        {
            return base.Channel.AnalyticsUpdateInstallHttpAsync(request);
        }

        /// <summary>
        /// As with the add call, only the header is sent. An update depends entirely on the values
        /// the caller puts in that header.
        /// </summary>
        public global::System.Threading.Tasks.Task<AnalyticsUpdateInstallHttpResponse> AnalyticsUpdateInstallHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            AnalyticsUpdateInstallHttpRequest inValue = new AnalyticsUpdateInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsUpdateInstallHttpAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateHttpResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateLastAccessedDateHttpAsync(AnalyticsUpdateLastAccessedDateHttpRequest request)
        {
            return base.Channel.AnalyticsUpdateLastAccessedDateHttpAsync(request);
        }

        /// <summary>
        /// Only the header is sent, so the last-accessed date is not supplied by this overload.
        /// </summary>
        public global::System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateHttpResponse> AnalyticsUpdateLastAccessedDateHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            AnalyticsUpdateLastAccessedDateHttpRequest inValue = new AnalyticsUpdateLastAccessedDateHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsUpdateLastAccessedDateHttpAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AnalyticsRemoveInstallHttpResponse> QlmAspService.QlmServiceSoap.AnalyticsRemoveInstallHttpAsync(AnalyticsRemoveInstallHttpRequest request)
        {
            return base.Channel.AnalyticsRemoveInstallHttpAsync(request);
        }

        /// <summary>
        /// Only the header is sent. The install to remove is identified solely by what the header
        /// holds.
        /// </summary>
        public global::System.Threading.Tasks.Task<AnalyticsRemoveInstallHttpResponse> AnalyticsRemoveInstallHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            AnalyticsRemoveInstallHttpRequest inValue = new AnalyticsRemoveInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsRemoveInstallHttpAsync(inValue);
        }

        /// <summary>
        /// Only the request-taking form of this operation appears here. Callers need a
        /// `QlmServiceSoap` reference and a filled `AddInstallRequest` to use it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AddInstallResponse> QlmAspService.QlmServiceSoap.AddInstallAsync(AddInstallRequest request)
        {
            return base.Channel.AddInstallAsync(request);
        }
    }
}
