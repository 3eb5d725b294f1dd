/*
 * Packs loose arguments for the SOAP service's operations into request message objects and sends
 * them through the WCF channel that ClientBase supplies. Each public overload that takes a
 * QlmSoapHeader plus plain values builds a new request, copies every argument into the matching
 * field, and then calls the interface form of the same operation by casting this to
 * QlmServiceSoap. The interface form, and the public request-taking methods for server properties
 * and downloads, hand the request straight to base.Channel and return its task unawaited.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetVendorIDResponse> GetVendorIDAsync(QlmSoapHeader QlmSoapHeader, string user) {
            GetVendorIDRequest inValue = new GetVendorIDRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.user = user;
            // The cast routes the call to the interface member taking a GetVendorIDRequest, not
            // back into this overload with its different parameters.
            return ((QlmServiceSoap)(this)).GetVendorIDAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetServerPropertyResponse> GetServerPropertyAsync(GetServerPropertyRequest request) {
            // The channel's task is returned as is, so a fault or timeout from the call shows up
            // only when the caller awaits the task.
            return base.Channel.GetServerPropertyAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetServerPropertyExResponse> GetServerPropertyExAsync(GetServerPropertyExRequest request) {
            return base.Channel.GetServerPropertyExAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadVendorsResponse> DownloadVendorsAsync(DownloadVendorsRequest request) {
            return base.Channel.DownloadVendorsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadECommerceProvidersResponse> DownloadECommerceProvidersAsync(DownloadECommerceProvidersRequest request) {
            return base.Channel.DownloadECommerceProvidersAsync(request);
        }
        
        /// <summary>
        /// Advanced browsability hides this request-object form from IntelliSense under default
        /// editor settings, steering callers to the header-and-values overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateProductLatestVersionInformationResponse> QlmAspService.QlmServiceSoap.UpdateProductLatestVersionInformationAsync(UpdateProductLatestVersionInformationRequest request) {
            return base.Channel.UpdateProductLatestVersionInformationAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateProductLatestVersionInformationResponse> UpdateProductLatestVersionInformationAsync(QlmSoapHeader QlmSoapHeader, string eXmlVersionInformation, int productID, int majorVersion, int minorVersion) {
            // A fresh request is built per call, so concurrent calls never share a message object.
            UpdateProductLatestVersionInformationRequest inValue = new UpdateProductLatestVersionInformationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eXmlVersionInformation = eXmlVersionInformation;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            // The interface member above is implemented explicitly, so it has no name on the class
            // itself; without the cast this call would not reach it.
            return ((QlmServiceSoap)(this)).UpdateProductLatestVersionInformationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadProductsEx2Response> QlmAspService.QlmServiceSoap.UploadProductsEx2Async(UploadProductsEx2Request request) {
            return base.Channel.UploadProductsEx2Async(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadProductsEx2Response> UploadProductsEx2Async(QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate, bool overwrite) {
            // Same as the UploadProductsEx request below plus the overwrite flag, which is copied
            // through unchanged.
            UploadProductsEx2Request inValue = new UploadProductsEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.productsXml = productsXml;
            // The DateTime is passed with whatever Kind the caller gave it; nothing here converts
            // it to UTC.
            inValue.updatedUtcDate = updatedUtcDate;
            inValue.overwrite = overwrite;
            return ((QlmServiceSoap)(this)).UploadProductsEx2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadProductsExResponse> QlmAspService.QlmServiceSoap.UploadProductsExAsync(UploadProductsExRequest request) {
            return base.Channel.UploadProductsExAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadProductsExResponse> UploadProductsExAsync(QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate) {
            // The product XML and version strings are assigned by reference with no check, so a
            // null argument goes into the request as null.
            UploadProductsExRequest inValue = new UploadProductsExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.productsXml = productsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadProductsExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadProductsResponse> QlmAspService.QlmServiceSoap.UploadProductsAsync(UploadProductsRequest request) {
            return base.Channel.UploadProductsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadProductsResponse> UploadProductsAsync(QlmSoapHeader QlmSoapHeader, string eProductsXml, System.DateTime updatedUtcDate) {
            // This oldest upload form carries no separate version string, and its XML field is
            // named eProductsXml rather than productsXml.
            UploadProductsRequest inValue = new UploadProductsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductsXml = eProductsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadProductsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadQueriesResponse> QlmAspService.QlmServiceSoap.UploadQueriesAsync(UploadQueriesRequest request) {
            return base.Channel.UploadQueriesAsync(request);
        }
    }
}
