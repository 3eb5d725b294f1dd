/*
 * Async client calls to a SOAP service covering query, vendor, server-property,
 * e-commerce-provider, product-version and product-upload operations. Two shapes appear.
 * Request-object methods hand the caller's request straight to the channel supplied by ClientBase.
 * Convenience overloads copy loose arguments into a new request, then route it through the
 * matching explicit interface implementation by casting this. Every method returns the channel's
 * Task without awaiting it.
 */
namespace QlmAspService {
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// The request reaches base.Channel unchanged, so the caller must set the header and any
        /// other fields first; nothing is filled in or checked here.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DownloadQueriesExResponse> DownloadQueriesExAsync(QlmAspService.DownloadQueriesExRequest request) {
            return base.Channel.DownloadQueriesExAsync(request);
        }

        /// <summary>
        /// This explicit interface implementation is reachable only through a QlmServiceSoap
        /// reference. The attribute hides it from editor completion lists by default, which leaves
        /// the flat-argument overload below as the visible entry point.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetVendorIDResponse> QlmAspService.QlmServiceSoap.GetVendorIDAsync(QlmAspService.GetVendorIDRequest request) {
            return base.Channel.GetVendorIDAsync(request);
        }
        
        /// <summary>
        /// Builds a GetVendorIDRequest from the header and user name. Neither argument is checked,
        /// so a null header or user is sent as given.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetVendorIDResponse> GetVendorIDAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string user) {
            QlmAspService.GetVendorIDRequest inValue = new QlmAspService.GetVendorIDRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.user = user;
            // Casting to the interface selects the explicit implementation above rather than
            // recursing into this overload, so both paths end at the same channel call.
            return ((QlmAspService.QlmServiceSoap)(this)).GetVendorIDAsync(inValue);
        }
        
        /// <summary>
        /// The property and Ex property operations take separate request types, and each is
        /// forwarded untouched.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetServerPropertyResponse> GetServerPropertyAsync(QlmAspService.GetServerPropertyRequest request) {
            return base.Channel.GetServerPropertyAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetServerPropertyExResponse> GetServerPropertyExAsync(QlmAspService.GetServerPropertyExRequest request) {
            return base.Channel.GetServerPropertyExAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.DownloadVendorsResponse> DownloadVendorsAsync(QlmAspService.DownloadVendorsRequest request) {
            return base.Channel.DownloadVendorsAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.DownloadECommerceProvidersResponse> DownloadECommerceProvidersAsync(QlmAspService.DownloadECommerceProvidersRequest request) {
            return base.Channel.DownloadECommerceProvidersAsync(request);
        }

        /// <summary>
        /// The explicit counterpart of the five-argument overload below; it forwards the fully
        /// populated request to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateProductLatestVersionInformationResponse> QlmAspService.QlmServiceSoap.UpdateProductLatestVersionInformationAsync(QlmAspService.UpdateProductLatestVersionInformationRequest request) {
            return base.Channel.UpdateProductLatestVersionInformationAsync(request);
        }
        
        /// <summary>
        /// Copies the header, the version-information string, the product ID and the major and
        /// minor numbers into one request. For example, productID 7, majorVersion 2 and
        /// minorVersion 1 produce a request holding exactly those integers, since no range check is
        /// made.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateProductLatestVersionInformationResponse> UpdateProductLatestVersionInformationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eXmlVersionInformation, int productID, int majorVersion, int minorVersion) {
            QlmAspService.UpdateProductLatestVersionInformationRequest inValue = new QlmAspService.UpdateProductLatestVersionInformationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eXmlVersionInformation = eXmlVersionInformation;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            // The interface cast sends the call to the explicit implementation just above this
            // overload.
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateProductLatestVersionInformationAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadProductsEx2Response> QlmAspService.QlmServiceSoap.UploadProductsEx2Async(QlmAspService.UploadProductsEx2Request request) {
            return base.Channel.UploadProductsEx2Async(request);
        }
        
        /// <summary>
        /// Takes the same fields as UploadProductsExAsync plus the overwrite flag. The DateTime is
        /// stored exactly as passed, with no conversion of its Kind.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadProductsEx2Response> UploadProductsEx2Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate, bool overwrite) {
            QlmAspService.UploadProductsEx2Request inValue = new QlmAspService.UploadProductsEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.productsXml = productsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            inValue.overwrite = overwrite;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadProductsEx2Async(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadProductsExResponse> QlmAspService.QlmServiceSoap.UploadProductsExAsync(QlmAspService.UploadProductsExRequest request) {
            return base.Channel.UploadProductsExAsync(request);
        }
        
        /// <summary>
        /// The four-argument form has no overwrite flag; otherwise it copies into its request the
        /// same way as the Ex2 overload.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadProductsExResponse> UploadProductsExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate) {
            QlmAspService.UploadProductsExRequest inValue = new QlmAspService.UploadProductsExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.productsXml = productsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadProductsExAsync(inValue);
        }

        /// <summary>
        /// The explicit implementation for the plain product upload forwards its request object to
        /// the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadProductsResponse> QlmAspService.QlmServiceSoap.UploadProductsAsync(QlmAspService.UploadProductsRequest request) {
            return base.Channel.UploadProductsAsync(request);
        }
    }
}
