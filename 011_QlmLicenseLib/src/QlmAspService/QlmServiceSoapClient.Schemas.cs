using System.Threading.Tasks;
using System.Data;
using QlmAspService;

namespace QlmAspService
{
    /// <summary>
    /// Represents the QlmService_POC service client.
    /// </summary>
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        /// <summary>
        /// Sends a request to fetch the structure of the necessary DataSet to send activation key request.
        /// </summary>
        /// <remarks> See online documentation for details.</remarks>
        public System.Threading.Tasks.Task<GetCustomersSchemaResponse> GetCustomersSchemaAsync(GetCustomersSchemaRequest request)
        {
            // Every schema call forwards the request unchanged to the channel; faults and
            // communication errors surface through the returned task, not as a thrown exception
            // here.
            return base.Channel.GetCustomersSchemaAsync(request);
        }

        /// <summary>
        /// Sends a request to fetch the structure of the necessary DataSet to send activation attempt request.
        /// </summary>
        /// <remarks> See online documentation for details.</remarks>
        public System.Threading.Tasks.Task<GetActivationAttemptsSchemaResponse> GetActivationAttemptsSchemaAsync(GetActivationAttemptsSchemaRequest request)
        {
            return base.Channel.GetActivationAttemptsSchemaAsync(request);
        }

        /// <summary>
        /// Sends a request to fetch the structure of the necessary DataSet to send activation log request.
        /// </summary>
        /// <remarks> See online documentation for details.</remarks>
        public System.Threading.Tasks.Task<GetActivationLogSchemaResponse> GetActivationLogSchemaAsync(GetActivationLogSchemaRequest request)
        {
            return base.Channel.GetActivationLogSchemaAsync(request);
        }

        /// <summary>
        /// Sends a request to fetch the structure of the necessary DataSet to send AuditTrail request.
        /// </summary>
        /// <remarks> See online documentation for details.</remarks>
        public System.Threading.Tasks.Task<GetAuditTrailSchemaResponse> GetAuditTrailSchemaAsync(GetAuditTrailSchemaRequest request)
        {
            return base.Channel.GetAuditTrailSchemaAsync(request);
        }

        /// <summary>
        /// Sends a request to fetch the structure of the necessary DataSet to send LicenseHistory request.
        /// </summary>
        /// <remarks> See online documentation for details.</remarks>
        public System.Threading.Tasks.Task<GetLicenseHistoryInfoSchemaResponse> GetLicenseHistoryInfoSchemaAsync(GetLicenseHistoryInfoSchemaRequest request)
        {
            return base.Channel.GetLicenseHistoryInfoSchemaAsync(request);
        }

        /// <summary>
        /// Sends a request to fetch the structure of the necessary DataSet to send illegal computers request.
        /// </summary>
        /// <remarks> See online documentation for details.</remarks>
        public System.Threading.Tasks.Task<GetIllegalComputersSchemaResponse> GetIllegalComputersSchemaAsync(GetIllegalComputersSchemaRequest request)
        {
            return base.Channel.GetIllegalComputersSchemaAsync(request);
        }

        /// <summary>
        /// Sends a request to fetch the structure of the necessary DataSet to send analytics installs request.
        /// </summary>
        /// <remarks> See online documentation for details.</remarks>
        public System.Threading.Tasks.Task<GetAnalyticsInstallsSchemaResponse> GetAnalyticsInstallsSchemaAsync(GetAnalyticsInstallsSchemaRequest request)
        {
            return base.Channel.GetAnalyticsInstallsSchemaAsync(request);
        }

        /// <summary>
        /// Sends a request to fetch the structure of the necessary DataSet to send a request.
        /// </summary>
        /// <remarks> See online documentation for details.</remarks>
        public System.Threading.Tasks.Task<GetDataSetSchemaResponse> GetDataSetSchemaAsync(GetDataSetSchemaRequest request)
        {
            // General form of the schema request; the typed methods above each cover one fixed
            // data layout.
            return base.Channel.GetDataSetSchemaAsync(request);
        }

        /// <summary>
        /// Sends a request to check for the Database connection string validity.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateDbConnectionResponse> QlmAspService.QlmServiceSoap.ValidateDbConnectionAsync(ValidateDbConnectionRequest request)
        {
            // Explicit interface implementation hidden from IntelliSense, so code holding the
            // client sees the header-taking overload and must cast to QlmServiceSoap to pass a
            // full request.
            return base.Channel.ValidateDbConnectionAsync(request);
        }

        /// <summary>
        /// Sends a request to check for the Database connection string validity.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ValidateDbConnectionResponse> ValidateDbConnectionAsync(QlmSoapHeader QlmSoapHeader)
        {
            // Wraps the header in a request message so the call goes through the same channel path
            // as callers that build the request themselves; only the header is set, so any other
            // request fields keep their defaults.
            QlmAspService.ValidateDbConnectionRequest inValue = new QlmAspService.ValidateDbConnectionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            // The cast to QlmServiceSoap is needed because the request-taking overload is an
            // explicit interface implementation; without it this call would resolve back to the
            // header-taking overload.
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateDbConnectionAsync(inValue);
        }

        /// <summary>
        /// Sends a request to check for the Qlm Installation and key validity.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateQlmDllResponse> QlmAspService.QlmServiceSoap.ValidateQlmDllAsync(ValidateQlmDllRequest request)
        {
            // Hidden request-taking form; the public overload below builds the request and reaches
            // this method through the interface.
            return base.Channel.ValidateQlmDllAsync(request);
        }

        /// <summary>
        /// Sends a request to check for the Qlm Installation and key validity.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ValidateQlmDllResponse> ValidateQlmDllAsync(QlmSoapHeader QlmSoapHeader)
        {
            QlmAspService.ValidateQlmDllRequest inValue = new QlmAspService.ValidateQlmDllRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            // Same cast as for the database check: without it the call would not reach the
            // explicit implementation that forwards to the channel.
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateQlmDllAsync(inValue);
        }

        /// <summary>
        /// Sends a request to check for the Qlm products.xml validity.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateProductsXmlResponse> QlmAspService.QlmServiceSoap.ValidateProductsXmlAsync(ValidateProductsXmlRequest request)
        {
            // Hidden request-taking form; reached only through the QlmServiceSoap interface.
            return base.Channel.ValidateProductsXmlAsync(request);
        }

        /// <summary>
        /// Sends a request to check for the Qlm products.xml validity.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ValidateProductsXmlResponse> ValidateProductsXmlAsync(QlmSoapHeader QlmSoapHeader)
        {
            QlmAspService.ValidateProductsXmlRequest inValue = new QlmAspService.ValidateProductsXmlRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            // Cast to the interface is required for the call to reach the explicit implementation
            // rather than this overload.
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateProductsXmlAsync(inValue);
        }

        /// <summary>
        /// Sends a request to check for the Qlm providers validity.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateQlmProvidersResponse> QlmAspService.QlmServiceSoap.ValidateQlmProvidersAsync(ValidateQlmProvidersRequest request)
        {
            // Only a request-taking form exists for the providers check in this class, so callers
            // must build the request, set its header and call through QlmServiceSoap.
            return base.Channel.ValidateQlmProvidersAsync(request);
        }
    }
}
