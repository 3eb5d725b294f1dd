using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace QlmAspService
{
    [MessageContract(WrapperName = "GetServerPropertyExResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class GetServerPropertyExResponse
    {
        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string value;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
        public string result;

        public GetServerPropertyExResponse()
        {
        }

        public GetServerPropertyExResponse(string value, string result)
        {
            this.value = value;
            this.result = result;
        }
    }
    [MessageContract(WrapperName = "DownloadVendors", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class DownloadVendorsRequest
    {
        [MessageHeader(Namespace = "http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string eRequest;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
        public DateTime lastVendorUpdate;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 2)]
        public string eDataSet;

        public DownloadVendorsRequest()
        {
        }

        public DownloadVendorsRequest(QlmSoapHeader QlmSoapHeader, string eRequest, DateTime lastVendorUpdate, string eDataSet)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.lastVendorUpdate = lastVendorUpdate;
            this.eDataSet = eDataSet;
        }
    }
    [MessageContract(WrapperName = "DownloadVendorsResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class DownloadVendorsResponse
    {
        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public DateTime lastVendorUpdate;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
        public string eDataSet;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 2)]
        public string result;

        public DownloadVendorsResponse()
        {
        }

        public DownloadVendorsResponse(DateTime lastVendorUpdate, string eDataSet, string result)
        {
            this.lastVendorUpdate = lastVendorUpdate;
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }
    [MessageContract(WrapperName = "DownloadECommerceProviders", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class DownloadECommerceProvidersRequest
    {
        [MessageHeader(Namespace = "http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string eRequest;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
        public string eProvidersXml;

        public DownloadECommerceProvidersRequest()
        {
        }

        public DownloadECommerceProvidersRequest(QlmSoapHeader QlmSoapHeader, string eRequest, string eProvidersXml)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.eProvidersXml = eProvidersXml;
        }
    }
    [MessageContract(WrapperName = "DownloadECommerceProvidersResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public class DownloadECommerceProvidersResponse
    {
        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string eProvidersXml;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
        public string result;

        public DownloadECommerceProvidersResponse()
        {
        }

        public DownloadECommerceProvidersResponse(string eProvidersXml, string result)
        {
            this.eProvidersXml = eProvidersXml;
            this.result = result;
        }
    }
    [MessageContract(WrapperName = "UpdateProductLatestVersionInformation", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class UpdateProductLatestVersionInformationRequest
    {
        [MessageHeader(Namespace = "http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string eXmlVersionInformation;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
        public int productID;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 2)]
        public int majorVersion;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 3)]
        public int minorVersion;

        public UpdateProductLatestVersionInformationRequest()
        {
        }

        public UpdateProductLatestVersionInformationRequest(QlmSoapHeader QlmSoapHeader, string eXmlVersionInformation, int productID, int majorVersion, int minorVersion)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eXmlVersionInformation = eXmlVersionInformation;
            this.productID = productID;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
        }
    }
    [MessageContract(WrapperName = "UpdateProductLatestVersionInformationResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class UpdateProductLatestVersionInformationResponse
    {
        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string result;

        public UpdateProductLatestVersionInformationResponse()
        {
        }

        public UpdateProductLatestVersionInformationResponse(string result)
        {
            this.result = result;
        }
    }
    [MessageContract(WrapperName = "UploadProductsEx2", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class UploadProductsEx2Request
    {
        [MessageHeader(Namespace = "http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string eVersion;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
        public string productsXml;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 2)]
        public DateTime updatedUtcDate;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 3)]
        public bool overwrite;

        public UploadProductsEx2Request()
        {
        }

        public UploadProductsEx2Request(QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, DateTime updatedUtcDate, bool overwrite)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eVersion = eVersion;
            this.productsXml = productsXml;
            this.updatedUtcDate = updatedUtcDate;
            this.overwrite = overwrite;
        }
    }
    [MessageContract(WrapperName = "UploadProductsEx2Response", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class UploadProductsEx2Response
    {
        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string result;

        public UploadProductsEx2Response()
        {
        }

        public UploadProductsEx2Response(string result)
        {
            this.result = result;
        }
    }
    [MessageContract(WrapperName = "UploadProductsEx", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class UploadProductsExRequest
    {
        [MessageHeader(Namespace = "http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string eVersion;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
        public string productsXml;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 2)]
        public DateTime updatedUtcDate;

        public UploadProductsExRequest()
        {
        }

        public UploadProductsExRequest(QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, DateTime updatedUtcDate)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eVersion = eVersion;
            this.productsXml = productsXml;
            this.updatedUtcDate = updatedUtcDate;
        }
    }
    [MessageContract(WrapperName = "UploadProductsExResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class UploadProductsExResponse
    {
        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string result;

        public UploadProductsExResponse()
        {
        }

        public UploadProductsExResponse(string result)
        {
            this.result = result;
        }
    }
    [MessageContract(WrapperName = "UploadProducts", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class UploadProductsRequest
    {
        [MessageHeader(Namespace = "http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string eProductsXml;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 1)]
        public DateTime updatedUtcDate;

        public UploadProductsRequest()
        {
        }

        public UploadProductsRequest(QlmSoapHeader QlmSoapHeader, string eProductsXml, DateTime updatedUtcDate)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eProductsXml = eProductsXml;
            this.updatedUtcDate = updatedUtcDate;
        }
    }
    [MessageContract(WrapperName = "UploadProductsResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class UploadProductsResponse
    {
        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string result;

        public UploadProductsResponse()
        {
        }

        public UploadProductsResponse(string result)
        {
            this.result = result;
        }
    }
    [MessageContract(WrapperName = "UploadQueries", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class UploadQueriesRequest
    {
        [MessageHeader(Namespace = "http://www.license-vendor.example/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;

        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string eQueriesXml;

        public UploadQueriesRequest()
        {
        }

        public UploadQueriesRequest(QlmSoapHeader QlmSoapHeader, string eQueriesXml)
        {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eQueriesXml = eQueriesXml;
        }
    }
    [MessageContract(WrapperName = "UploadQueriesResponse", WrapperNamespace = "http://www.license-vendor.example/qlmweb", IsWrapped = true)]
    [DebuggerStepThrough]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class UploadQueriesResponse
    {
        [MessageBodyMember(Namespace = "http://www.license-vendor.example/qlmweb", Order = 0)]
        public string result;

        public UploadQueriesResponse()
        {
        }

        public UploadQueriesResponse(string result)
        {
            this.result = result;
        }
    }
}
