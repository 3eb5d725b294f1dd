/*
 * Forwards asynchronous SOAP calls for products, vendors, queries and server properties to the WCF
 * channel held by ClientBase. Some methods take a ready-made request object and pass it straight
 * to base.Channel. Others accept separate values, copy them into a new request object, then call
 * the explicit interface implementation by casting this to QlmServiceSoap, which hands the request
 * to base.Channel. Both paths end in the same channel call, and each returns the channel's task
 * without awaiting it, so completion and errors are left to the caller.
 */
namespace QlmAspService
{
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap
    {
        public System.Threading.Tasks.Task<QlmAspService.DownloadQueriesExResponse> DownloadQueriesExAsync(QlmAspService.DownloadQueriesExRequest request)
        {
            // Nothing is checked or wrapped here, so the request reaches the channel exactly as
            // the caller built it.
            return base.Channel.DownloadQueriesExAsync(request);
        }

        /// <summary>
        /// The Advanced EditorBrowsable setting hides this explicit implementation from
        /// IntelliSense, which points callers to the flattened overload below. It can only be
        /// called through a QlmServiceSoap reference.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetVendorIDResponse> QlmAspService.QlmServiceSoap.GetVendorIDAsync(QlmAspService.GetVendorIDRequest request)
        {
            return base.Channel.GetVendorIDAsync(request);
        }

        public System.Threading.Tasks.Task<QlmAspService.GetVendorIDResponse> GetVendorIDAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string user)
        {
            // A new request object is built on every call, so concurrent calls never share request
            // state.
            QlmAspService.GetVendorIDRequest inValue = new QlmAspService.GetVendorIDRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.user = user;
            // The cast is needed because the explicit implementation has no name on the class
            // type. Without it, no overload taking a GetVendorIDRequest would be found.
            return ((QlmAspService.QlmServiceSoap)(this)).GetVendorIDAsync(inValue);
        }

        public System.Threading.Tasks.Task<QlmAspService.GetServerPropertyResponse> GetServerPropertyAsync(QlmAspService.GetServerPropertyRequest request)
        {
            return base.Channel.GetServerPropertyAsync(request);
        }

        public System.Threading.Tasks.Task<QlmAspService.GetServerPropertyExResponse> GetServerPropertyExAsync(QlmAspService.GetServerPropertyExRequest request)
        {
            return base.Channel.GetServerPropertyExAsync(request);
        }

        public System.Threading.Tasks.Task<QlmAspService.DownloadVendorsResponse> DownloadVendorsAsync(QlmAspService.DownloadVendorsRequest request)
        {
            return base.Channel.DownloadVendorsAsync(request);
        }

        public System.Threading.Tasks.Task<QlmAspService.DownloadECommerceProvidersResponse> DownloadECommerceProvidersAsync(QlmAspService.DownloadECommerceProvidersRequest request)
        {
            return base.Channel.DownloadECommerceProvidersAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateProductLatestVersionInformationResponse> QlmAspService.QlmServiceSoap.UpdateProductLatestVersionInformationAsync(QlmAspService.UpdateProductLatestVersionInformationRequest request)
        {
            return base.Channel.UpdateProductLatestVersionInformationAsync(request);
        }

        /// <summary>
        /// Each argument is copied one to one into the request. The major and minor version numbers
        /// are passed unchanged with no range check, so any int the caller gives reaches the
        /// service.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateProductLatestVersionInformationResponse> UpdateProductLatestVersionInformationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eXmlVersionInformation, int productID, int majorVersion, int minorVersion)
        {
            QlmAspService.UpdateProductLatestVersionInformationRequest inValue = new QlmAspService.UpdateProductLatestVersionInformationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eXmlVersionInformation = eXmlVersionInformation;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateProductLatestVersionInformationAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadProductsEx2Response> QlmAspService.QlmServiceSoap.UploadProductsEx2Async(QlmAspService.UploadProductsEx2Request request)
        {
            return base.Channel.UploadProductsEx2Async(request);
        }

        /// <summary>
        /// Builds the same request as UploadProductsExAsync plus the overwrite flag. updatedUtcDate
        /// is stored exactly as given, and its DateTimeKind is not converted to UTC here.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadProductsEx2Response> UploadProductsEx2Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate, bool overwrite)
        {
            QlmAspService.UploadProductsEx2Request inValue = new QlmAspService.UploadProductsEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.productsXml = productsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            inValue.overwrite = overwrite;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadProductsEx2Async(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadProductsExResponse> QlmAspService.QlmServiceSoap.UploadProductsExAsync(QlmAspService.UploadProductsExRequest request)
        {
            return base.Channel.UploadProductsExAsync(request);
        }

        /// <summary>
        /// Fills the same fields as the Ex2 variant except overwrite, and routes through the
        /// explicit implementation just above via the same cast.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadProductsExResponse> UploadProductsExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate)
        {
            QlmAspService.UploadProductsExRequest inValue = new QlmAspService.UploadProductsExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.productsXml = productsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadProductsExAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadProductsResponse> QlmAspService.QlmServiceSoap.UploadProductsAsync(QlmAspService.UploadProductsRequest request)
        {
            // Only the request-object form is shown for this operation, so callers must build an
            // UploadProductsRequest themselves and call it through a QlmServiceSoap reference.
            return base.Channel.UploadProductsAsync(request);
        }
    }
}
