/*
 * Sends vendor, server-property, download and product-upload operations of a SOAP service as
 * asynchronous calls through the WCF channel that ClientBase supplies. Methods that take a request
 * object pass it unchanged to base.Channel and return its task without awaiting, so faults and
 * results surface on that task. For several operations, the request-object form is an explicit
 * interface member hidden by EditorBrowsable, and a public overload with flat parameters builds
 * the request and routes it back through that member. The only state involved is the channel held
 * by the base class, which every call here shares.
 */
using System.ServiceModel.Channels;

namespace QlmAspService
{
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        /// <summary>
        /// Returns the channel's task directly, and no state is kept here between the call and its
        /// completion.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadQueriesExResponse> DownloadQueriesExAsync(DownloadQueriesExRequest request)
        {
            return base.Channel.DownloadQueriesExAsync(request);
        }

        /// <summary>
        /// Explicit implementation, so callers reach it only through a QlmServiceSoap reference,
        /// and the Advanced state keeps it out of default IntelliSense listings.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetVendorIDResponse> QlmAspService.QlmServiceSoap.GetVendorIDAsync(GetVendorIDRequest request)
        {
            return base.Channel.GetVendorIDAsync(request);
        }

        /// <summary>
        /// Header and user are copied into a new request as given, and null values are not checked
        /// here but go to the service as they are.
        /// </summary>
        public System.Threading.Tasks.Task<GetVendorIDResponse> GetVendorIDAsync(QlmSoapHeader QlmSoapHeader, string user)
        {
            GetVendorIDRequest inValue = new GetVendorIDRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.user = user;
            // The cast is needed because the explicit member has no public name on the class, and
            // without it no overload accepting a GetVendorIDRequest would resolve.
            return ((QlmServiceSoap)(this)).GetVendorIDAsync(inValue);
        }

        /// <summary>
        /// GetServerProperty and its Ex variant are separate operations with their own request and
        /// response types, and both only forward.
        /// </summary>
        public System.Threading.Tasks.Task<GetServerPropertyResponse> GetServerPropertyAsync(GetServerPropertyRequest request)
        {
            return base.Channel.GetServerPropertyAsync(request);
        }

        public System.Threading.Tasks.Task<GetServerPropertyExResponse> GetServerPropertyExAsync(GetServerPropertyExRequest request)
        {
            return base.Channel.GetServerPropertyExAsync(request);
        }

        public System.Threading.Tasks.Task<DownloadVendorsResponse> DownloadVendorsAsync(DownloadVendorsRequest request)
        {
            return base.Channel.DownloadVendorsAsync(request);
        }

        public System.Threading.Tasks.Task<DownloadECommerceProvidersResponse> DownloadECommerceProvidersAsync(DownloadECommerceProvidersRequest request)
        {
            return base.Channel.DownloadECommerceProvidersAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateProductLatestVersionInformationResponse> QlmAspService.QlmServiceSoap.UpdateProductLatestVersionInformationAsync(UpdateProductLatestVersionInformationRequest request)
        {
            return base.Channel.UpdateProductLatestVersionInformationAsync(request);
        }

        /// <summary>
        /// For example, productID 7 with majorVersion 2 and minorVersion 1 land in the request
        /// fields unchanged, since the client does no range checks.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateProductLatestVersionInformationResponse> UpdateProductLatestVersionInformationAsync(QlmSoapHeader QlmSoapHeader, string eXmlVersionInformation, int productID, int majorVersion, int minorVersion)
        {
            UpdateProductLatestVersionInformationRequest inValue = new UpdateProductLatestVersionInformationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eXmlVersionInformation = eXmlVersionInformation;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).UpdateProductLatestVersionInformationAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadProductsEx2Response> QlmAspService.QlmServiceSoap.UploadProductsEx2Async(UploadProductsEx2Request request)
        {
            return base.Channel.UploadProductsEx2Async(request);
        }

        /// <summary>
        /// Same shape as UploadProductsExAsync plus the overwrite flag, which travels as its own
        /// request field.
        /// </summary>
        public System.Threading.Tasks.Task<UploadProductsEx2Response> UploadProductsEx2Async(QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate, bool overwrite)
        {
            UploadProductsEx2Request inValue = new UploadProductsEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.productsXml = productsXml;
            // The DateTime is assigned as passed and its Kind is not adjusted here, so any
            // conversion to UTC is up to the caller.
            inValue.updatedUtcDate = updatedUtcDate;
            inValue.overwrite = overwrite;
            return ((QlmServiceSoap)(this)).UploadProductsEx2Async(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadProductsExResponse> QlmAspService.QlmServiceSoap.UploadProductsExAsync(UploadProductsExRequest request)
        {
            return base.Channel.UploadProductsExAsync(request);
        }

        public System.Threading.Tasks.Task<UploadProductsExResponse> UploadProductsExAsync(QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate)
        {
            UploadProductsExRequest inValue = new UploadProductsExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.productsXml = productsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadProductsExAsync(inValue);
        }

        /// <summary>
        /// Forwards the request object as given, like the other explicit members.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadProductsResponse> QlmAspService.QlmServiceSoap.UploadProductsAsync(UploadProductsRequest request)
        {
            return base.Channel.UploadProductsAsync(request);
        }
    }
}
