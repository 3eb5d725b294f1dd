/*
 * Wraps a set of deletion operations of the QlmServiceSoap web service, plus
 * ResolveIllegalComputerAsync, in a WCF client built on ClientBase. Each operation comes as a
 * pair: a public overload takes loose arguments and packs them into a request message object, then
 * goes through the interface to the explicit member. That member hands the message to
 * base.Channel, the proxy ClientBase supplies, and returns its Task unchanged. No state is kept
 * between calls apart from what ClientBase itself holds, and no argument is checked or altered on
 * the way through.
 */
namespace QlmAspService {

    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {

        /// <summary>
        /// An explicit interface member: it can only be called through a QlmServiceSoap reference,
        /// and the attribute hides it from IntelliSense in its default setting. The returned task
        /// comes straight from the channel, so faults from the call reach the caller through it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteLicenseResponse> QlmAspService.QlmServiceSoap.DeleteLicenseAsync(QlmAspService.DeleteLicenseRequest request) {
            return base.Channel.DeleteLicenseAsync(request);
        }

        /// <summary>
        /// Copies every argument into the request as-is, with no null or empty checks, so a null
        /// header or field value is sent exactly as given.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DeleteLicenseResponse> DeleteLicenseAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, bool historyTable) {
            QlmAspService.DeleteLicenseRequest inValue = new QlmAspService.DeleteLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.historyTable = historyTable;
            // The cast is required. The explicit member is unreachable on this without it, and no
            // public overload takes a request object, so the call would not compile.
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteLicenseAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteLicenseFromHistoryTableResponse> QlmAspService.QlmServiceSoap.DeleteLicenseFromHistoryTableAsync(QlmAspService.DeleteLicenseFromHistoryTableRequest request) {
            return base.Channel.DeleteLicenseFromHistoryTableAsync(request);
        }

        /// <summary>
        /// Unlike DeleteLicenseAsync, this request has no fieldName or historyTable. It is
        /// identified only by eActivationKey and computerID.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DeleteLicenseFromHistoryTableResponse> DeleteLicenseFromHistoryTableAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            QlmAspService.DeleteLicenseFromHistoryTableRequest inValue = new QlmAspService.DeleteLicenseFromHistoryTableRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteLicenseFromHistoryTableAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteLicenseFromHistoryTableExResponse> QlmAspService.QlmServiceSoap.DeleteLicenseFromHistoryTableExAsync(QlmAspService.DeleteLicenseFromHistoryTableExRequest request) {
            return base.Channel.DeleteLicenseFromHistoryTableExAsync(request);
        }

        /// <summary>
        /// Matches the call above but adds licenseID. The int is forwarded without a range check,
        /// so 0 or a negative number goes to the service unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DeleteLicenseFromHistoryTableExResponse> DeleteLicenseFromHistoryTableExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, int licenseID) {
            QlmAspService.DeleteLicenseFromHistoryTableExRequest inValue = new QlmAspService.DeleteLicenseFromHistoryTableExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.licenseID = licenseID;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteLicenseFromHistoryTableExAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteMultipleActivationsKeyLicenseResponse> QlmAspService.QlmServiceSoap.DeleteMultipleActivationsKeyLicenseAsync(QlmAspService.DeleteMultipleActivationsKeyLicenseRequest request) {
            return base.Channel.DeleteMultipleActivationsKeyLicenseAsync(request);
        }

        /// <summary>
        /// This has the same parameter list as DeleteSingleActivationKeyLicenseAsync below. Only
        /// the request type, and so the operation called, differs, so picking the wrong one still
        /// compiles and sends a different request.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DeleteMultipleActivationsKeyLicenseResponse> DeleteMultipleActivationsKeyLicenseAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable) {
            QlmAspService.DeleteMultipleActivationsKeyLicenseRequest inValue = new QlmAspService.DeleteMultipleActivationsKeyLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.historyTable = historyTable;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteMultipleActivationsKeyLicenseAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteSingleActivationKeyLicenseResponse> QlmAspService.QlmServiceSoap.DeleteSingleActivationKeyLicenseAsync(QlmAspService.DeleteSingleActivationKeyLicenseRequest request) {
            return base.Channel.DeleteSingleActivationKeyLicenseAsync(request);
        }

        /// <summary>
        /// The Single counterpart of the Multiple call above. It sets the same four fields in the
        /// same order on its own request type.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DeleteSingleActivationKeyLicenseResponse> DeleteSingleActivationKeyLicenseAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable) {
            QlmAspService.DeleteSingleActivationKeyLicenseRequest inValue = new QlmAspService.DeleteSingleActivationKeyLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.historyTable = historyTable;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteSingleActivationKeyLicenseAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteMultipleActivationsKeyLicenseExResponse> QlmAspService.QlmServiceSoap.DeleteMultipleActivationsKeyLicenseExAsync(QlmAspService.DeleteMultipleActivationsKeyLicenseExRequest request) {
            return base.Channel.DeleteMultipleActivationsKeyLicenseExAsync(request);
        }

        /// <summary>
        /// Adds computerKey between computerId and historyTable. All four leading arguments are
        /// strings, so passing computerId and computerKey in swapped order compiles without warning
        /// and sends them in the wrong fields.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DeleteMultipleActivationsKeyLicenseExResponse> DeleteMultipleActivationsKeyLicenseExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable) {
            QlmAspService.DeleteMultipleActivationsKeyLicenseExRequest inValue = new QlmAspService.DeleteMultipleActivationsKeyLicenseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.computerKey = computerKey;
            inValue.historyTable = historyTable;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteMultipleActivationsKeyLicenseExAsync(inValue);
        }

        /// <summary>
        /// Like the other explicit members, this one is reachable only through a QlmServiceSoap
        /// reference. The caller builds the ResolveIllegalComputerRequest and it is forwarded to
        /// the channel without change.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ResolveIllegalComputerResponse> QlmAspService.QlmServiceSoap.ResolveIllegalComputerAsync(QlmAspService.ResolveIllegalComputerRequest request) {
            return base.Channel.ResolveIllegalComputerAsync(request);
        }
    }
}
