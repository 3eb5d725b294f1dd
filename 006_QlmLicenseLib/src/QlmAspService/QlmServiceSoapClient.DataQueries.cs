/*
 * Forwards the QlmServiceSoap contract's license, customer, product, email-template, dataset,
 * dashboard, schema and validation operations to the WCF channel held by ClientBase. Members that
 * receive a finished request object hand it straight to base.Channel. Overloads that take a
 * QlmSoapHeader plus loose arguments first build a new request, fill it member by member, and then
 * route it through the interface member for that operation, which reaches the channel. This part
 * of the class keeps no state of its own beyond what ClientBase holds. Every method returns the
 * channel's Task without awaiting it, and no argument is checked, so nulls, empty strings and any
 * integer go onto the request exactly as given.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// Packs the header and five values into one DeleteMultipleActivationsKeyLicenseExRequest
        /// and sends it. fieldName and eFieldValue are not compared or checked here, so a
        /// mismatched pair reaches the service unchanged. historyTable is a plain bool, so both
        /// true and false are set explicitly on the request.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DeleteMultipleActivationsKeyLicenseExResponse> DeleteMultipleActivationsKeyLicenseExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable) {
            // A new request object is created on every call and never shared, so concurrent calls
            // through the same client cannot overwrite each other's fields.
            QlmAspService.DeleteMultipleActivationsKeyLicenseExRequest inValue = new QlmAspService.DeleteMultipleActivationsKeyLicenseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.computerKey = computerKey;
            inValue.historyTable = historyTable;
            // The cast sends the call through the QlmServiceSoap interface member for this
            // operation. A caller holding only the interface would reach the channel by that same
            // route.
            System.Threading.Tasks.Task<QlmAspService.DeleteMultipleActivationsKeyLicenseExResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).DeleteMultipleActivationsKeyLicenseExAsync(inValue);
            // The task is passed back without being awaited, so no continuation runs in this
            // method. The caller alone sees completion, a fault or a cancellation.
            return retVal;
        }
        
        /// <summary>
        /// This is the explicit contract implementation, and it passes the request unchanged to
        /// base.Channel, the channel ClientBase builds for this client's endpoint and binding.
        /// EditorBrowsable Advanced hides it from completion lists in editors that honour the
        /// attribute, which points callers to the argument-based overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ResolveIllegalComputerResponse> QlmAspService.QlmServiceSoap.ResolveIllegalComputerAsync(QlmAspService.ResolveIllegalComputerRequest request) {
            return base.Channel.ResolveIllegalComputerAsync(request);
        }
        
        /// <summary>
        /// Builds a ResolveIllegalComputerRequest from the header, activationKey and computerKey,
        /// then sends it through the explicit member above. Neither key is trimmed or checked, so
        /// an empty string is sent as an empty string.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ResolveIllegalComputerResponse> ResolveIllegalComputerAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string activationKey, string computerKey) {
            QlmAspService.ResolveIllegalComputerRequest inValue = new QlmAspService.ResolveIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            // The cast is required. Without it, a call by name on the class would find only this
            // three-argument public overload and fail to bind, because the request-taking member
            // is explicit and can be seen only through the interface.
            System.Threading.Tasks.Task<QlmAspService.ResolveIllegalComputerResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).ResolveIllegalComputerAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Explicit contract member for DeleteIllegalComputer. It forwards the request to
        /// base.Channel and does nothing else, so any pre-filled request goes out exactly as built.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteIllegalComputerResponse> QlmAspService.QlmServiceSoap.DeleteIllegalComputerAsync(QlmAspService.DeleteIllegalComputerRequest request) {
            return base.Channel.DeleteIllegalComputerAsync(request);
        }
        
        /// <summary>
        /// The eId argument is stored in the request's IllegalComputerId member. The parameter and
        /// the member have different names, so renaming one does not rename the other, and callers
        /// must pass the illegal-computer identifier itself rather than a key.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DeleteIllegalComputerResponse> DeleteIllegalComputerAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eId) {
            QlmAspService.DeleteIllegalComputerRequest inValue = new QlmAspService.DeleteIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.IllegalComputerId = eId;
            System.Threading.Tasks.Task<QlmAspService.DeleteIllegalComputerResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).DeleteIllegalComputerAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Explicit contract member for EnableGeneric. It forwards the request to the channel
        /// unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.EnableGenericResponse> QlmAspService.QlmServiceSoap.EnableGenericAsync(QlmAspService.EnableGenericRequest request) {
            return base.Channel.EnableGenericAsync(request);
        }
        
        /// <summary>
        /// A single method covers both directions. With enable true or false, the same fieldName
        /// and eFieldValue pair is sent and only the flag differs. The field name is a free string,
        /// so a misspelt name is not caught here.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.EnableGenericResponse> EnableGenericAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, bool enable) {
            QlmAspService.EnableGenericRequest inValue = new QlmAspService.EnableGenericRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.enable = enable;
            System.Threading.Tasks.Task<QlmAspService.EnableGenericResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).EnableGenericAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// This method is public and takes a ready-built request, so it needs no cast and appears
        /// on the class itself. Nothing is filled in here: the caller must set every member the
        /// operation needs before calling.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetLicenseKeyInformationResponse> GetLicenseKeyInformationAsync(QlmAspService.GetLicenseKeyInformationRequest request) {
            return base.Channel.GetLicenseKeyInformationAsync(request);
        }
        
        /// <summary>
        /// Same direct pass-through as GetLicenseKeyInformationAsync, but for the Ex request and
        /// response types. The two operations use different message types and cannot be swapped.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetLicenseKeyInformationExResponse> GetLicenseKeyInformationExAsync(QlmAspService.GetLicenseKeyInformationExRequest request) {
            return base.Channel.GetLicenseKeyInformationExAsync(request);
        }
        
        /// <summary>
        /// Direct pass-through of a caller-built GetLicenseInfoRequest to the channel.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetLicenseInfoResponse> GetLicenseInfoAsync(QlmAspService.GetLicenseInfoRequest request) {
            return base.Channel.GetLicenseInfoAsync(request);
        }
        
        /// <summary>
        /// Direct pass-through for the activation-log variant. Its request and response types are
        /// separate from GetLicenseInfo's.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetActivationLogLicenseInfoResponse> GetActivationLogLicenseInfoAsync(QlmAspService.GetActivationLogLicenseInfoRequest request) {
            return base.Channel.GetActivationLogLicenseInfoAsync(request);
        }
        
        /// <summary>
        /// Explicit contract member for GetAnalyticsInfo, forwarding the request to base.Channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetAnalyticsInfoResponse> QlmAspService.QlmServiceSoap.GetAnalyticsInfoAsync(QlmAspService.GetAnalyticsInfoRequest request) {
            return base.Channel.GetAnalyticsInfoAsync(request);
        }
        
        /// <summary>
        /// Places eActivationKey and computerID on a new GetAnalyticsInfoRequest next to the
        /// header. The two strings are independent members and are not combined or checked against
        /// each other here.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetAnalyticsInfoResponse> GetAnalyticsInfoAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            QlmAspService.GetAnalyticsInfoRequest inValue = new QlmAspService.GetAnalyticsInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            System.Threading.Tasks.Task<QlmAspService.GetAnalyticsInfoResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).GetAnalyticsInfoAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// GetCustomersInfoAsync and GetCustomerInfoAsync below are both public request-taking
        /// pass-throughs. Their request types differ, so a request built for one cannot be passed
        /// to the other.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetCustomersInfoResponse> GetCustomersInfoAsync(QlmAspService.GetCustomersInfoRequest request) {
            return base.Channel.GetCustomersInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetCustomerInfoResponse> GetCustomerInfoAsync(QlmAspService.GetCustomerInfoRequest request) {
            return base.Channel.GetCustomerInfoAsync(request);
        }
        
        /// <summary>
        /// Pass-through that looks up customer information by activation key. The key must already
        /// be inside the caller's request, because this method adds nothing.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetCustomerInfoFromActivationKeyResponse> GetCustomerInfoFromActivationKeyAsync(QlmAspService.GetCustomerInfoFromActivationKeyRequest request) {
            return base.Channel.GetCustomerInfoFromActivationKeyAsync(request);
        }
        
        /// <summary>
        /// Direct pass-through for GetUserData. The request is sent exactly as the caller built it.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetUserDataResponse> GetUserDataAsync(QlmAspService.GetUserDataRequest request) {
            return base.Channel.GetUserDataAsync(request);
        }
        
        /// <summary>
        /// Activation-log counterpart of GetUserDataAsync, again a direct pass-through with its own
        /// request type.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetUserDataFromActivationLogResponse> GetUserDataFromActivationLogAsync(QlmAspService.GetUserDataFromActivationLogRequest request) {
            return base.Channel.GetUserDataFromActivationLogAsync(request);
        }
        
        /// <summary>
        /// Explicit contract member for SetUserData, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.SetUserDataResponse> QlmAspService.QlmServiceSoap.SetUserDataAsync(QlmAspService.SetUserDataRequest request) {
            return base.Channel.SetUserDataAsync(request);
        }
        
        /// <summary>
        /// Sends userData as one opaque string tied to eActivationKey. This method does not
        /// inspect, size-check or escape it, so any limits are enforced only by the binding or the
        /// service.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.SetUserDataResponse> SetUserDataAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string userData) {
            QlmAspService.SetUserDataRequest inValue = new QlmAspService.SetUserDataRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.userData = userData;
            System.Threading.Tasks.Task<QlmAspService.SetUserDataResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).SetUserDataAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Explicit contract member for SetUserDataInActivationLog, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.SetUserDataInActivationLogResponse> QlmAspService.QlmServiceSoap.SetUserDataInActivationLogAsync(QlmAspService.SetUserDataInActivationLogRequest request) {
            return base.Channel.SetUserDataInActivationLogAsync(request);
        }
        
        /// <summary>
        /// Takes the same arguments as SetUserDataAsync plus computerID. It builds a
        /// SetUserDataInActivationLogRequest instead of a SetUserDataRequest, so the two overloads
        /// reach different contract operations even with the same key and data.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.SetUserDataInActivationLogResponse> SetUserDataInActivationLogAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, string userData) {
            QlmAspService.SetUserDataInActivationLogRequest inValue = new QlmAspService.SetUserDataInActivationLogRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.userData = userData;
            System.Threading.Tasks.Task<QlmAspService.SetUserDataInActivationLogResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).SetUserDataInActivationLogAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Direct pass-through for reading product properties from a caller-built request.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetProductPropertiesResponse> GetProductPropertiesAsync(QlmAspService.GetProductPropertiesRequest request) {
            return base.Channel.GetProductPropertiesAsync(request);
        }
        
        /// <summary>
        /// Explicit contract member for SetProductProperties, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.SetProductPropertiesResponse> QlmAspService.QlmServiceSoap.SetProductPropertiesAsync(QlmAspService.SetProductPropertiesRequest request) {
            return base.Channel.SetProductPropertiesAsync(request);
        }
        
        /// <summary>
        /// productProperties is sent as a single string with eActivationKey. Any structure inside
        /// it is not parsed or checked on this side.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.SetProductPropertiesResponse> SetProductPropertiesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string productProperties) {
            QlmAspService.SetProductPropertiesRequest inValue = new QlmAspService.SetProductPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.productProperties = productProperties;
            System.Threading.Tasks.Task<QlmAspService.SetProductPropertiesResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).SetProductPropertiesAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Explicit contract member for UpgradeProductProperties, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpgradeProductPropertiesResponse> QlmAspService.QlmServiceSoap.UpgradeProductPropertiesAsync(QlmAspService.UpgradeProductPropertiesRequest request) {
            return base.Channel.UpgradeProductPropertiesAsync(request);
        }
        
        /// <summary>
        /// Its only argument besides the header is eFilter, placed on the request as given. A null
        /// or empty filter is not replaced with a default here.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpgradeProductPropertiesResponse> UpgradeProductPropertiesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFilter) {
            QlmAspService.UpgradeProductPropertiesRequest inValue = new QlmAspService.UpgradeProductPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            System.Threading.Tasks.Task<QlmAspService.UpgradeProductPropertiesResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).UpgradeProductPropertiesAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Direct pass-through for GetOrder.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetOrderResponse> GetOrderAsync(QlmAspService.GetOrderRequest request) {
            return base.Channel.GetOrderAsync(request);
        }
        
        /// <summary>
        /// Explicit contract member for UploadEmailTemplates, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadEmailTemplatesResponse> QlmAspService.QlmServiceSoap.UploadEmailTemplatesAsync(QlmAspService.UploadEmailTemplatesRequest request) {
            return base.Channel.UploadEmailTemplatesAsync(request);
        }
        
        /// <summary>
        /// The request keeps the caller's emailTemplates array reference rather than a copy, as C#
        /// array assignment does. eVersion travels with it as a separate string.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadEmailTemplatesResponse> UploadEmailTemplatesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eVersion, byte[] emailTemplates) {
            QlmAspService.UploadEmailTemplatesRequest inValue = new QlmAspService.UploadEmailTemplatesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.emailTemplates = emailTemplates;
            System.Threading.Tasks.Task<QlmAspService.UploadEmailTemplatesResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).UploadEmailTemplatesAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Direct pass-through for downloading email templates. DownloadEmailTemplatesNamesAsync
        /// below uses separate message types for the names only.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DownloadEmailTemplatesResponse> DownloadEmailTemplatesAsync(QlmAspService.DownloadEmailTemplatesRequest request) {
            return base.Channel.DownloadEmailTemplatesAsync(request);
        }
        
        /// <summary>
        /// Direct pass-through for DownloadEmailTemplatesNames.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DownloadEmailTemplatesNamesResponse> DownloadEmailTemplatesNamesAsync(QlmAspService.DownloadEmailTemplatesNamesRequest request) {
            return base.Channel.DownloadEmailTemplatesNamesAsync(request);
        }
        
        /// <summary>
        /// Explicit contract member for SendMail, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.SendMailResponse> QlmAspService.QlmServiceSoap.SendMailAsync(QlmAspService.SendMailRequest request) {
            return base.Channel.SendMailAsync(request);
        }
        
        /// <summary>
        /// Combines a recipient string, a template name and an activation key into one
        /// SendMailRequest. The template name is not checked against the names from
        /// DownloadEmailTemplatesNamesAsync, so an unknown name is only discovered by the service.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.SendMailResponse> SendMailAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, string emailTemplateName, string activationKey) {
            QlmAspService.SendMailRequest inValue = new QlmAspService.SendMailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.emailTemplateName = emailTemplateName;
            inValue.activationKey = activationKey;
            System.Threading.Tasks.Task<QlmAspService.SendMailResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).SendMailAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// GetCompressedDataSetAsync and GetCompressedDataSetExAsync are direct pass-throughs with
        /// distinct request and response types. Each call must be built with its own request class.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetCompressedDataSetResponse> GetCompressedDataSetAsync(QlmAspService.GetCompressedDataSetRequest request) {
            return base.Channel.GetCompressedDataSetAsync(request);
        }
        
        /// <summary>
        /// Direct pass-through for the Ex compressed-dataset request.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetCompressedDataSetExResponse> GetCompressedDataSetExAsync(QlmAspService.GetCompressedDataSetExRequest request) {
            return base.Channel.GetCompressedDataSetExAsync(request);
        }
        
        /// <summary>
        /// Direct pass-through for GetTableDataForBackup.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetTableDataForBackupResponse> GetTableDataForBackupAsync(QlmAspService.GetTableDataForBackupRequest request) {
            return base.Channel.GetTableDataForBackupAsync(request);
        }
        
        /// <summary>
        /// Direct pass-through for GetDataSetFromFeatures.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetDataSetFromFeaturesResponse> GetDataSetFromFeaturesAsync(QlmAspService.GetDataSetFromFeaturesRequest request) {
            return base.Channel.GetDataSetFromFeaturesAsync(request);
        }
        
        /// <summary>
        /// GetDataSetAsync, GetDataSetExAsync and GetDataSetEx2Async are three separate
        /// pass-throughs, each bound to its own request and response types.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetDataSetResponse> GetDataSetAsync(QlmAspService.GetDataSetRequest request) {
            return base.Channel.GetDataSetAsync(request);
        }
        
        /// <summary>
        /// Direct pass-through for GetDataSetEx.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetDataSetExResponse> GetDataSetExAsync(QlmAspService.GetDataSetExRequest request) {
            return base.Channel.GetDataSetExAsync(request);
        }
        
        /// <summary>
        /// Direct pass-through for GetDataSetEx2.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetDataSetEx2Response> GetDataSetEx2Async(QlmAspService.GetDataSetEx2Request request) {
            return base.Channel.GetDataSetEx2Async(request);
        }
        
        /// <summary>
        /// Direct pass-through for looking up a product from a caller-built request.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetProductByVendorProductIDResponse> GetProductByVendorProductIDAsync(QlmAspService.GetProductByVendorProductIDRequest request) {
            return base.Channel.GetProductByVendorProductIDAsync(request);
        }
        
        /// <summary>
        /// Explicit contract member for GetProductInfo, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetProductInfoResponse> QlmAspService.QlmServiceSoap.GetProductInfoAsync(QlmAspService.GetProductInfoRequest request) {
            return base.Channel.GetProductInfoAsync(request);
        }
        
        /// <summary>
        /// Copies the three ints by value with no range check. For example, productID 0, major 2
        /// and minor 0 produce a request whose members hold 0, 2 and 0. Negative numbers are
        /// forwarded just the same.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetProductInfoResponse> GetProductInfoAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eProductName, int productID, int major, int minor) {
            QlmAspService.GetProductInfoRequest inValue = new QlmAspService.GetProductInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductName = eProductName;
            inValue.productID = productID;
            inValue.major = major;
            inValue.minor = minor;
            System.Threading.Tasks.Task<QlmAspService.GetProductInfoResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).GetProductInfoAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Explicit contract member for UpdateDataSet, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateDataSetResponse> QlmAspService.QlmServiceSoap.UpdateDataSetAsync(QlmAspService.UpdateDataSetRequest request) {
            return base.Channel.UpdateDataSetAsync(request);
        }
        
        /// <summary>
        /// eTable names the target and compressedDataSet carries the payload. The array reference
        /// is stored as is, and its contents are not decompressed or checked before sending.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateDataSetResponse> UpdateDataSetAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet) {
            QlmAspService.UpdateDataSetRequest inValue = new QlmAspService.UpdateDataSetRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTable = eTable;
            inValue.compressedDataSet = compressedDataSet;
            System.Threading.Tasks.Task<QlmAspService.UpdateDataSetResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).UpdateDataSetAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Explicit contract member for UpdateDataSetEx, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateDataSetExResponse> QlmAspService.QlmServiceSoap.UpdateDataSetExAsync(QlmAspService.UpdateDataSetExRequest request) {
            return base.Channel.UpdateDataSetExAsync(request);
        }
        
        /// <summary>
        /// This is UpdateDataSetAsync with one extra bool, append, which is put on a different
        /// request type. The plain overload has no such flag, so the two may be handled differently
        /// by the service.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateDataSetExResponse> UpdateDataSetExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eTable, byte[] compressedDataSet, bool append) {
            QlmAspService.UpdateDataSetExRequest inValue = new QlmAspService.UpdateDataSetExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eTable = eTable;
            inValue.compressedDataSet = compressedDataSet;
            inValue.append = append;
            System.Threading.Tasks.Task<QlmAspService.UpdateDataSetExResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).UpdateDataSetExAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Direct pass-through for GetCustomersEmails.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetCustomersEmailsResponse> GetCustomersEmailsAsync(QlmAspService.GetCustomersEmailsRequest request) {
            return base.Channel.GetCustomersEmailsAsync(request);
        }
        
        /// <summary>
        /// Explicit contract member for GetDashboardInfo, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetDashboardInfoResponse> QlmAspService.QlmServiceSoap.GetDashboardInfoAsync(QlmAspService.GetDashboardInfoRequest request) {
            return base.Channel.GetDashboardInfoAsync(request);
        }
        
        /// <summary>
        /// recentOrdersPeriod and upcomingRenewalsPeriod are ints copied unchanged. Zero or
        /// negative values are not rejected here, and no unit is applied to them on this side.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetDashboardInfoResponse> GetDashboardInfoAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod) {
            QlmAspService.GetDashboardInfoRequest inValue = new QlmAspService.GetDashboardInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomSearch = eCustomSearch;
            inValue.recentOrdersPeriod = recentOrdersPeriod;
            inValue.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            System.Threading.Tasks.Task<QlmAspService.GetDashboardInfoResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).GetDashboardInfoAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Explicit contract member for GetDashboardInfoEx, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetDashboardInfoExResponse> QlmAspService.QlmServiceSoap.GetDashboardInfoExAsync(QlmAspService.GetDashboardInfoExRequest request) {
            return base.Channel.GetDashboardInfoExAsync(request);
        }
        
        /// <summary>
        /// Takes the same arguments as GetDashboardInfoAsync plus affiliateID. It builds a
        /// GetDashboardInfoExRequest, so passing a null affiliateID still targets the Ex operation
        /// rather than falling back to the plain one.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetDashboardInfoExResponse> GetDashboardInfoExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID) {
            QlmAspService.GetDashboardInfoExRequest inValue = new QlmAspService.GetDashboardInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomSearch = eCustomSearch;
            inValue.recentOrdersPeriod = recentOrdersPeriod;
            inValue.upcomingRenewalsPeriod = upcomingRenewalsPeriod;
            inValue.affiliateID = affiliateID;
            System.Threading.Tasks.Task<QlmAspService.GetDashboardInfoExResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).GetDashboardInfoExAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Explicit contract member for GetDashboardLicenseInfo, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetDashboardLicenseInfoResponse> QlmAspService.QlmServiceSoap.GetDashboardLicenseInfoAsync(QlmAspService.GetDashboardLicenseInfoRequest request) {
            return base.Channel.GetDashboardLicenseInfoAsync(request);
        }
        
        /// <summary>
        /// eActivationKey, computerKey and computerID are placed side by side on the request. This
        /// method does not check whether the pair of computer values belong together.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetDashboardLicenseInfoResponse> GetDashboardLicenseInfoAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID) {
            QlmAspService.GetDashboardLicenseInfoRequest inValue = new QlmAspService.GetDashboardLicenseInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            System.Threading.Tasks.Task<QlmAspService.GetDashboardLicenseInfoResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).GetDashboardLicenseInfoAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Explicit contract member for GetDashboardLicenseInfoEx, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetDashboardLicenseInfoExResponse> QlmAspService.QlmServiceSoap.GetDashboardLicenseInfoExAsync(QlmAspService.GetDashboardLicenseInfoExRequest request) {
            return base.Channel.GetDashboardLicenseInfoExAsync(request);
        }
        
        /// <summary>
        /// Takes the same three identifiers as GetDashboardLicenseInfoAsync plus affiliateID,
        /// carried on the Ex request type.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetDashboardLicenseInfoExResponse> GetDashboardLicenseInfoExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerKey, string computerID, string affiliateID) {
            QlmAspService.GetDashboardLicenseInfoExRequest inValue = new QlmAspService.GetDashboardLicenseInfoExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerKey = computerKey;
            inValue.computerID = computerID;
            inValue.affiliateID = affiliateID;
            System.Threading.Tasks.Task<QlmAspService.GetDashboardLicenseInfoExResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).GetDashboardLicenseInfoExAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// The schema getters from here down are all direct pass-throughs. Each has its own request
        /// and response pair, and none of them fills any member of the request.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetLicenseInfoSchemaResponse> GetLicenseInfoSchemaAsync(QlmAspService.GetLicenseInfoSchemaRequest request) {
            return base.Channel.GetLicenseInfoSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetCustomersSchemaResponse> GetCustomersSchemaAsync(QlmAspService.GetCustomersSchemaRequest request) {
            return base.Channel.GetCustomersSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetActivationAttemptsSchemaResponse> GetActivationAttemptsSchemaAsync(QlmAspService.GetActivationAttemptsSchemaRequest request) {
            return base.Channel.GetActivationAttemptsSchemaAsync(request);
        }
        
        /// <summary>
        /// Direct pass-through for the activation-log schema.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetActivationLogSchemaResponse> GetActivationLogSchemaAsync(QlmAspService.GetActivationLogSchemaRequest request) {
            return base.Channel.GetActivationLogSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetAuditTrailSchemaResponse> GetAuditTrailSchemaAsync(QlmAspService.GetAuditTrailSchemaRequest request) {
            return base.Channel.GetAuditTrailSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetLicenseHistoryInfoSchemaResponse> GetLicenseHistoryInfoSchemaAsync(QlmAspService.GetLicenseHistoryInfoSchemaRequest request) {
            return base.Channel.GetLicenseHistoryInfoSchemaAsync(request);
        }
        
        /// <summary>
        /// Direct pass-through for the illegal-computers schema.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetIllegalComputersSchemaResponse> GetIllegalComputersSchemaAsync(QlmAspService.GetIllegalComputersSchemaRequest request) {
            return base.Channel.GetIllegalComputersSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetAnalyticsInstallsSchemaResponse> GetAnalyticsInstallsSchemaAsync(QlmAspService.GetAnalyticsInstallsSchemaRequest request) {
            return base.Channel.GetAnalyticsInstallsSchemaAsync(request);
        }
        
        /// <summary>
        /// Direct pass-through for GetDataSetSchema. Which table it describes depends entirely on
        /// what the caller put in the request.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetDataSetSchemaResponse> GetDataSetSchemaAsync(QlmAspService.GetDataSetSchemaRequest request) {
            return base.Channel.GetDataSetSchemaAsync(request);
        }
        
        /// <summary>
        /// Explicit contract member for ValidateDbConnection, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateDbConnectionResponse> QlmAspService.QlmServiceSoap.ValidateDbConnectionAsync(QlmAspService.ValidateDbConnectionRequest request) {
            return base.Channel.ValidateDbConnectionAsync(request);
        }
        
        /// <summary>
        /// The request carries only the header, so the result depends on that header and on the
        /// endpoint this client is bound to.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ValidateDbConnectionResponse> ValidateDbConnectionAsync(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            QlmAspService.ValidateDbConnectionRequest inValue = new QlmAspService.ValidateDbConnectionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            System.Threading.Tasks.Task<QlmAspService.ValidateDbConnectionResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).ValidateDbConnectionAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Explicit contract member for ValidateQlmDll, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateQlmDllResponse> QlmAspService.QlmServiceSoap.ValidateQlmDllAsync(QlmAspService.ValidateQlmDllRequest request) {
            return base.Channel.ValidateQlmDllAsync(request);
        }
        
        /// <summary>
        /// Takes the header alone and sends it through the interface member above, the same shape
        /// as ValidateDbConnectionAsync.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ValidateQlmDllResponse> ValidateQlmDllAsync(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            QlmAspService.ValidateQlmDllRequest inValue = new QlmAspService.ValidateQlmDllRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            System.Threading.Tasks.Task<QlmAspService.ValidateQlmDllResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).ValidateQlmDllAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Explicit contract member for ValidateProductsXml, forwarding to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateProductsXmlResponse> QlmAspService.QlmServiceSoap.ValidateProductsXmlAsync(QlmAspService.ValidateProductsXmlRequest request) {
            return base.Channel.ValidateProductsXmlAsync(request);
        }
        
        /// <summary>
        /// Takes the header alone and routes it through the explicit member for
        /// ValidateProductsXml.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ValidateProductsXmlResponse> ValidateProductsXmlAsync(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            QlmAspService.ValidateProductsXmlRequest inValue = new QlmAspService.ValidateProductsXmlRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            System.Threading.Tasks.Task<QlmAspService.ValidateProductsXmlResponse> retVal = ((QlmAspService.QlmServiceSoap)(this)).ValidateProductsXmlAsync(inValue);
            return retVal;
        }
        
        /// <summary>
        /// Explicit contract member for ValidateQlmProviders. Being explicit, it can be invoked
        /// only through a QlmServiceSoap-typed reference, and it forwards the request unchanged to
        /// base.Channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateQlmProvidersResponse> QlmAspService.QlmServiceSoap.ValidateQlmProvidersAsync(QlmAspService.ValidateQlmProvidersRequest request) {
            return base.Channel.ValidateQlmProvidersAsync(request);
        }
    }
}
