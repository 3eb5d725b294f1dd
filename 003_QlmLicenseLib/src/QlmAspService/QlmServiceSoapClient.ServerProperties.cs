/*
 * Sends license-server SOAP operations by passing each request object to the WCF channel held by
 * ClientBase and returning its Task unawaited. Some operations take a typed request directly.
 * Others pair a hidden explicit interface member that takes the request with a public overload
 * that packs loose arguments into a new request. That overload then calls the explicit member
 * through a cast of this. Any fault therefore shows up when the caller awaits the returned task.
 */
namespace QlmAspService {
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Passes the caller's request to the channel unchanged, so the caller must fill in the
        /// header and every field itself.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadQueriesExResponse> DownloadQueriesExAsync(DownloadQueriesExRequest request) {
            return base.Channel.DownloadQueriesExAsync(request);
        }
        
        /// <summary>
        /// Explicit interface members can only be called through a QlmServiceSoap reference, and
        /// the Advanced browsable state hides them from default IntelliSense, so most callers use
        /// the overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetVendorIDResponse> QlmServiceSoap.GetVendorIDAsync(GetVendorIDRequest request) {
            return base.Channel.GetVendorIDAsync(request);
        }
        
        /// <summary>
        /// The header and user are copied into a new request on each call, so two calls never share
        /// a request object.
        /// </summary>
        public System.Threading.Tasks.Task<GetVendorIDResponse> GetVendorIDAsync(QlmSoapHeader QlmSoapHeader, string user) {
            GetVendorIDRequest inValue = new GetVendorIDRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.user = user;
            // The cast is needed because the explicit member is not visible on the class type.
            // Without it, the call would not reach the channel-forwarding implementation.
            return ((QlmServiceSoap)(this)).GetVendorIDAsync(inValue);
        }
        
        /// <summary>
        /// The plain and Ex property lookups use different request and response types.
        /// </summary>
        public System.Threading.Tasks.Task<GetServerPropertyResponse> GetServerPropertyAsync(GetServerPropertyRequest request) {
            return base.Channel.GetServerPropertyAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetServerPropertyExResponse> GetServerPropertyExAsync(GetServerPropertyExRequest request) {
            return base.Channel.GetServerPropertyExAsync(request);
        }
        
        /// <summary>
        /// Both download calls take a prebuilt request and forward it as is.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadVendorsResponse> DownloadVendorsAsync(DownloadVendorsRequest request) {
            return base.Channel.DownloadVendorsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadECommerceProvidersResponse> DownloadECommerceProvidersAsync(DownloadECommerceProvidersRequest request) {
            return base.Channel.DownloadECommerceProvidersAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateProductLatestVersionInformationResponse> QlmServiceSoap.UpdateProductLatestVersionInformationAsync(UpdateProductLatestVersionInformationRequest request) {
            return base.Channel.UpdateProductLatestVersionInformationAsync(request);
        }
        
        /// <summary>
        /// The version numbers are separate integers, so version 3.2 is sent as majorVersion 3 and
        /// minorVersion 2, alongside the XML text.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateProductLatestVersionInformationResponse> UpdateProductLatestVersionInformationAsync(QlmSoapHeader QlmSoapHeader, string eXmlVersionInformation, int productID, int majorVersion, int minorVersion) {
            UpdateProductLatestVersionInformationRequest inValue = new UpdateProductLatestVersionInformationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eXmlVersionInformation = eXmlVersionInformation;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).UpdateProductLatestVersionInformationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadProductsEx2Response> QlmServiceSoap.UploadProductsEx2Async(UploadProductsEx2Request request) {
            return base.Channel.UploadProductsEx2Async(request);
        }
        
        /// <summary>
        /// Same as UploadProductsExAsync below, plus the overwrite flag carried into the request.
        /// </summary>
        public System.Threading.Tasks.Task<UploadProductsEx2Response> UploadProductsEx2Async(QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate, bool overwrite) {
            UploadProductsEx2Request inValue = new UploadProductsEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.productsXml = productsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            inValue.overwrite = overwrite;
            return ((QlmServiceSoap)(this)).UploadProductsEx2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadProductsExResponse> QlmServiceSoap.UploadProductsExAsync(UploadProductsExRequest request) {
            return base.Channel.UploadProductsExAsync(request);
        }
        
        /// <summary>
        /// The timestamp is passed through as given; this code does not convert it to UTC.
        /// </summary>
        public System.Threading.Tasks.Task<UploadProductsExResponse> UploadProductsExAsync(QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate) {
            UploadProductsExRequest inValue = new UploadProductsExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.productsXml = productsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadProductsExAsync(inValue);
        }
        
        /// <summary>
        /// Has no loose-argument overload here, so callers must build an UploadProductsRequest and
        /// call through the interface.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadProductsResponse> QlmServiceSoap.UploadProductsAsync(UploadProductsRequest request) {
            return base.Channel.UploadProductsAsync(request);
        }
    }
}
