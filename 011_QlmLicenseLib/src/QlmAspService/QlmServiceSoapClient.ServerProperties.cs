/*
 * Wraps a set of SOAP service operations for uploading products, queries, user accounts and server
 * properties. Each public overload takes a header plus plain arguments, packs them into a new
 * request object, and casts this to QlmServiceSoap to reach the request-taking member. That member
 * forwards the request to ClientBase.Channel and hands the caller the channel's task. No state is
 * kept between calls beyond the channel that ClientBase owns.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Serialization;
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Builds a new UploadProductsRequest on every call. The XML string and the date go into it
        /// as given, with no checks or conversion here.
        /// </summary>
        public System.Threading.Tasks.Task<UploadProductsResponse> UploadProductsAsync(QlmSoapHeader QlmSoapHeader, string eProductsXml, System.DateTime updatedUtcDate) {
            UploadProductsRequest inValue = new UploadProductsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductsXml = eProductsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            // The cast is needed because the request-taking member is an interface member. Without
            // the cast, the call would not resolve to the interface operation.
            return ((QlmServiceSoap)(this)).UploadProductsAsync(inValue);
        }
        
        /// <summary>
        /// EditorBrowsable Advanced hides this explicit implementation from default IntelliSense
        /// listings, so callers are steered to the unpacked overloads.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadQueriesResponse> QlmServiceSoap.UploadQueriesAsync(UploadQueriesRequest request) {
            // Returns the channel's task without awaiting it, so the caller gets the service
            // response directly through that task.
            return base.Channel.UploadQueriesAsync(request);
        }
        
        public System.Threading.Tasks.Task<UploadQueriesResponse> UploadQueriesAsync(QlmSoapHeader QlmSoapHeader, string eQueriesXml) {
            UploadQueriesRequest inValue = new UploadQueriesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eQueriesXml = eQueriesXml;
            return ((QlmServiceSoap)(this)).UploadQueriesAsync(inValue);
        }
        
        /// <summary>
        /// Unlike the other operations here, this one is public and takes a ready-built request. It
        /// has no unpacked overload in this file.
        /// </summary>
        public System.Threading.Tasks.Task<DownloadServerPropertiesResponse> DownloadServerPropertiesAsync(DownloadServerPropertiesRequest request) {
            return base.Channel.DownloadServerPropertiesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadServerPropertiesResponse> QlmServiceSoap.UploadServerPropertiesAsync(UploadServerPropertiesRequest request) {
            return base.Channel.UploadServerPropertiesAsync(request);
        }
        
        /// <summary>
        /// A fresh request object is created on every call, so concurrent calls never share request
        /// state.
        /// </summary>
        public System.Threading.Tasks.Task<UploadServerPropertiesResponse> UploadServerPropertiesAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            UploadServerPropertiesRequest inValue = new UploadServerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmServiceSoap)(this)).UploadServerPropertiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadServerPropertiesExResponse> QlmServiceSoap.UploadServerPropertiesExAsync(UploadServerPropertiesExRequest request) {
            return base.Channel.UploadServerPropertiesExAsync(request);
        }
        
        /// <summary>
        /// Has the same shape as UploadServerPropertiesAsync. Only the request and response types
        /// differ, and those types select a different service operation.
        /// </summary>
        public System.Threading.Tasks.Task<UploadServerPropertiesExResponse> UploadServerPropertiesExAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            UploadServerPropertiesExRequest inValue = new UploadServerPropertiesExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmServiceSoap)(this)).UploadServerPropertiesExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetServerPropertiesResponse> QlmServiceSoap.SetServerPropertiesAsync(SetServerPropertiesRequest request) {
            return base.Channel.SetServerPropertiesAsync(request);
        }
        
        /// <summary>
        /// Sends a whole XML block of properties, whereas SetServerPropertyAsync sends a single
        /// named property.
        /// </summary>
        public System.Threading.Tasks.Task<SetServerPropertiesResponse> SetServerPropertiesAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            SetServerPropertiesRequest inValue = new SetServerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmServiceSoap)(this)).SetServerPropertiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetServerPropertyResponse> QlmServiceSoap.SetServerPropertyAsync(SetServerPropertyRequest request) {
            return base.Channel.SetServerPropertyAsync(request);
        }
        
        /// <summary>
        /// Copies the property name, category and value into the request verbatim. Null or empty
        /// arguments are not rejected here.
        /// </summary>
        public System.Threading.Tasks.Task<SetServerPropertyResponse> SetServerPropertyAsync(QlmSoapHeader QlmSoapHeader, string ePropertyName, string propertyCategory, string value) {
            SetServerPropertyRequest inValue = new SetServerPropertyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertyName = ePropertyName;
            inValue.propertyCategory = propertyCategory;
            inValue.value = value;
            return ((QlmServiceSoap)(this)).SetServerPropertyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadUserAccountsResponse> QlmServiceSoap.UploadUserAccountsAsync(UploadUserAccountsRequest request) {
            return base.Channel.UploadUserAccountsAsync(request);
        }
        
        /// <summary>
        /// Forwards the account XML unchanged. The returned task completes with the service's
        /// UploadUserAccountsResponse.
        /// </summary>
        public System.Threading.Tasks.Task<UploadUserAccountsResponse> UploadUserAccountsAsync(QlmSoapHeader QlmSoapHeader, string eUserAccountsXml) {
            UploadUserAccountsRequest inValue = new UploadUserAccountsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccountsXml = eUserAccountsXml;
            return ((QlmServiceSoap)(this)).UploadUserAccountsAsync(inValue);
        }
    }
}
