/*
 * Wraps user-account and bulk-upload SOAP operations of a WCF client in two layers per operation.
 * A public overload takes a QlmSoapHeader plus loose arguments, packs them into a request message
 * object and calls the matching explicit QlmServiceSoap method through a cast of this. That
 * explicit method hands the request to the channel held by ClientBase and returns its task
 * unchanged. No state is kept here beyond the base channel, so the client must still be open when
 * any method is called.
 */
namespace QlmAspService
{
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        /// <summary>
        /// EditorBrowsable Advanced hides this message-level overload from IntelliSense by default.
        /// Because it is an explicit interface implementation, it can only be reached through a
        /// QlmServiceSoap reference, which is how the public wrapper below calls it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UnlockUserAccountResponse> QlmAspService.QlmServiceSoap.UnlockUserAccountAsync(UnlockUserAccountRequest request) {
            return base.Channel.UnlockUserAccountAsync(request);
        }
        
        /// <summary>
        /// Packs the header and account name into an UnlockUserAccountRequest. Neither value is
        /// checked, so nulls are passed on to the channel as they are.
        /// </summary>
        public System.Threading.Tasks.Task<UnlockUserAccountResponse> UnlockUserAccountAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string userAccount) {
            QlmAspService.UnlockUserAccountRequest inValue = new QlmAspService.UnlockUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.userAccount = userAccount;
            // The cast is required because the one-argument method exists only as an explicit
            // interface member and is not visible on the class type.
            return ((QlmAspService.QlmServiceSoap)(this)).UnlockUserAccountAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateUserAccountResponse> QlmAspService.QlmServiceSoap.CreateUserAccountAsync(CreateUserAccountRequest request) {
            return base.Channel.CreateUserAccountAsync(request);
        }
        
        /// <summary>
        /// The account string and the QlmUserAccount record travel together; the record is stored
        /// under the UserAccountRecord field of the request.
        /// </summary>
        public System.Threading.Tasks.Task<CreateUserAccountResponse> CreateUserAccountAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eUserAccount, QlmAspService.QlmUserAccount ua) {
            QlmAspService.CreateUserAccountRequest inValue = new QlmAspService.CreateUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            inValue.UserAccountRecord = ua;
            return ((QlmAspService.QlmServiceSoap)(this)).CreateUserAccountAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserAccountResponse> QlmAspService.QlmServiceSoap.UpdateUserAccountAsync(UpdateUserAccountRequest request) {
            return base.Channel.UpdateUserAccountAsync(request);
        }
        
        /// <summary>
        /// The request carries the same fields as for create; only the message type and the channel
        /// operation differ, so calling the wrong one cannot be detected here.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserAccountResponse> UpdateUserAccountAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eUserAccount, QlmAspService.QlmUserAccount ua) {
            QlmAspService.UpdateUserAccountRequest inValue = new QlmAspService.UpdateUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            inValue.UserAccountRecord = ua;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateUserAccountAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteUserAccountResponse> QlmAspService.QlmServiceSoap.DeleteUserAccountAsync(DeleteUserAccountRequest request) {
            return base.Channel.DeleteUserAccountAsync(request);
        }
        
        /// <summary>
        /// Delete sends only the header and the account string, with no record attached.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteUserAccountResponse> DeleteUserAccountAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eUserAccount) {
            QlmAspService.DeleteUserAccountRequest inValue = new QlmAspService.DeleteUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteUserAccountAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadAffiliatesResponse> QlmAspService.QlmServiceSoap.UploadAffiliatesAsync(UploadAffiliatesRequest request) {
            return base.Channel.UploadAffiliatesAsync(request);
        }
        
        /// <summary>
        /// The affiliates arrive as a single XML string rather than typed objects, together with a
        /// timestamp that is forwarded as is.
        /// </summary>
        public System.Threading.Tasks.Task<UploadAffiliatesResponse> UploadAffiliatesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eAffiliatesXml, System.DateTime updatedUtcDate) {
            QlmAspService.UploadAffiliatesRequest inValue = new QlmAspService.UploadAffiliatesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eAffiliatesXml = eAffiliatesXml;
            // The code neither converts this value to UTC nor checks its Kind, so any conversion
            // the parameter name implies is left to the caller.
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadAffiliatesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadOrganizationsResponse> QlmAspService.QlmServiceSoap.UploadOrganizationsAsync(UploadOrganizationsRequest request) {
            return base.Channel.UploadOrganizationsAsync(request);
        }
        
        /// <summary>
        /// Organizations follow the same pattern as affiliates: an XML string plus a timestamp,
        /// forwarded unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<UploadOrganizationsResponse> UploadOrganizationsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrganizationsXml, System.DateTime updatedUtcDate) {
            QlmAspService.UploadOrganizationsRequest inValue = new QlmAspService.UploadOrganizationsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganizationsXml = eOrganizationsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadOrganizationsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadVendorsResponse> QlmAspService.QlmServiceSoap.UploadVendorsAsync(UploadVendorsRequest request) {
            return base.Channel.UploadVendorsAsync(request);
        }
        
        /// <summary>
        /// Vendors follow the same pattern, using their own request type and channel operation.
        /// </summary>
        public System.Threading.Tasks.Task<UploadVendorsResponse> UploadVendorsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eVendorsXml, System.DateTime updatedUtcDate) {
            QlmAspService.UploadVendorsRequest inValue = new QlmAspService.UploadVendorsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVendorsXml = eVendorsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            // The task is returned without await, so the caller observes its completion and any
            // fault.
            return ((QlmAspService.QlmServiceSoap)(this)).UploadVendorsAsync(inValue);
        }
    }
}
