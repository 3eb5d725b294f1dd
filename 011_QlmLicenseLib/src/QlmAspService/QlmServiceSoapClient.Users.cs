/*
 * Sends user-management calls to a SOAP service through the WCF channel held by ClientBase: adding
 * a customer record in four parameter sets, and deleting one. Each operation has two layers. A
 * public method copies its separate arguments, including the QlmSoapHeader, into a request message
 * object. An explicit interface implementation hands that message to base.Channel and returns the
 * channel's task unchanged. The public method reaches the explicit one by casting this to
 * QlmServiceSoap, so the calls shown all funnel through the channel. Nothing here awaits or
 * inspects results, and no state is kept beyond what ClientBase holds.
 */
using System.CodeDom.Compiler;
using QlmAspService;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading.Tasks;


namespace QlmAspService
{
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        /// <summary>
        /// Marked Advanced so editors hide it, steering callers to the overload that takes separate
        /// fields. The request object goes to the channel as given, and the task is returned
        /// without awaiting, so completion and any error are left to the caller.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserEx3Response> QlmServiceSoap.AddUserEx3Async(AddUserEx3Request request)
        {
            return base.Channel.AddUserEx3Async(request);
        }

        /// <summary>
        /// Takes the same fields as AddUserEx2Async plus organizationID. Each argument is copied
        /// into the same-named request field with no checks or defaults, so a null string stays
        /// null in the message that gets serialized.
        /// </summary>
        public System.Threading.Tasks.Task<AddUserEx3Response> AddUserEx3Async(QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent, int organizationID)
        {
            // A fresh request object per call means concurrent calls never share one message
            // instance.
            AddUserEx3Request inValue = new AddUserEx3Request();
            // The header travels inside the request message rather than being set on the channel,
            // so every call must be handed one.
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerName = customerName;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.customerPhone = customerPhone;
            inValue.customerFax = customerFax;
            inValue.customerMobile = customerMobile;
            inValue.customerCompany = customerCompany;
            inValue.customerAddress1 = customerAddress1;
            inValue.customerAddress2 = customerAddress2;
            inValue.customerCity = customerCity;
            inValue.customerState = customerState;
            inValue.customerZip = customerZip;
            inValue.customerCountry = customerCountry;
            inValue.customerIP = customerIP;
            inValue.customerNotes = customerNotes;
            inValue.includeInMailList = includeInMailList;
            inValue.affiliateID = affiliateID;
            inValue.updateIfExists = updateIfExists;
            inValue.privacyConsent = privacyConsent;
            inValue.organizationID = organizationID;
            // The request-taking method is implemented explicitly, so it can only be reached
            // through the interface; the cast selects it instead of this public overload.
            return ((QlmServiceSoap)(this)).AddUserEx3Async(inValue);
        }

        /// <summary>
        /// Forwards directly to the channel like the Ex3 variant, with the same unawaited task.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserEx2Response> QlmServiceSoap.AddUserEx2Async(AddUserEx2Request request)
        {
            return base.Channel.AddUserEx2Async(request);
        }

        /// <summary>
        /// Same field set as AddUserEx3Async without organizationID; otherwise the copying and
        /// forwarding are identical.
        /// </summary>
        public System.Threading.Tasks.Task<AddUserEx2Response> AddUserEx2Async(QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent)
        {
            AddUserEx2Request inValue = new AddUserEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerName = customerName;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.customerPhone = customerPhone;
            inValue.customerFax = customerFax;
            inValue.customerMobile = customerMobile;
            inValue.customerCompany = customerCompany;
            inValue.customerAddress1 = customerAddress1;
            inValue.customerAddress2 = customerAddress2;
            inValue.customerCity = customerCity;
            inValue.customerState = customerState;
            inValue.customerZip = customerZip;
            inValue.customerCountry = customerCountry;
            inValue.customerIP = customerIP;
            inValue.customerNotes = customerNotes;
            inValue.includeInMailList = includeInMailList;
            inValue.affiliateID = affiliateID;
            inValue.updateIfExists = updateIfExists;
            inValue.privacyConsent = privacyConsent;
            // Routed through the interface cast for the same reason as the Ex3 overload.
            return ((QlmServiceSoap)(this)).AddUserEx2Async(inValue);
        }

        /// <summary>
        /// Channel pass-through for the Ex request shape.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserExResponse> QlmServiceSoap.AddUserExAsync(AddUserExRequest request)
        {
            return base.Channel.AddUserExAsync(request);
        }

        /// <summary>
        /// Drops privacyConsent relative to the Ex2 overload but still carries affiliateID and
        /// updateIfExists.
        /// </summary>
        public System.Threading.Tasks.Task<AddUserExResponse> AddUserExAsync(QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists)
        {
            AddUserExRequest inValue = new AddUserExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerName = customerName;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.customerPhone = customerPhone;
            inValue.customerFax = customerFax;
            inValue.customerMobile = customerMobile;
            inValue.customerCompany = customerCompany;
            inValue.customerAddress1 = customerAddress1;
            inValue.customerAddress2 = customerAddress2;
            inValue.customerCity = customerCity;
            inValue.customerState = customerState;
            inValue.customerZip = customerZip;
            inValue.customerCountry = customerCountry;
            inValue.customerIP = customerIP;
            inValue.customerNotes = customerNotes;
            inValue.includeInMailList = includeInMailList;
            inValue.affiliateID = affiliateID;
            inValue.updateIfExists = updateIfExists;
            // Reaches the explicit implementation via the interface cast, as the other overloads
            // do.
            return ((QlmServiceSoap)(this)).AddUserExAsync(inValue);
        }

        /// <summary>
        /// Channel pass-through for the base AddUser request.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserResponse> QlmServiceSoap.AddUserAsync(AddUserRequest request)
        {
            return base.Channel.AddUserAsync(request);
        }

        /// <summary>
        /// Smallest add variant: the contact fields, notes and the mailing-list flag, without
        /// affiliateID, updateIfExists, privacyConsent or organizationID.
        /// </summary>
        public System.Threading.Tasks.Task<AddUserResponse> AddUserAsync(QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList)
        {
            AddUserRequest inValue = new AddUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerName = customerName;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.customerPhone = customerPhone;
            inValue.customerFax = customerFax;
            inValue.customerMobile = customerMobile;
            inValue.customerCompany = customerCompany;
            inValue.customerAddress1 = customerAddress1;
            inValue.customerAddress2 = customerAddress2;
            inValue.customerCity = customerCity;
            inValue.customerState = customerState;
            inValue.customerZip = customerZip;
            inValue.customerCountry = customerCountry;
            inValue.customerIP = customerIP;
            inValue.customerNotes = customerNotes;
            inValue.includeInMailList = includeInMailList;
            // Same cast-to-interface routing into the channel.
            return ((QlmServiceSoap)(this)).AddUserAsync(inValue);
        }

        /// <summary>
        /// Channel pass-through for deletion; the message reaches the service exactly as the
        /// wrapper built it.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteUserResponse> QlmServiceSoap.DeleteUserAsync(DeleteUserRequest request)
        {
            return base.Channel.DeleteUserAsync(request);
        }

        /// <summary>
        /// Only the header and the e-mail address are sent, so the e-mail value alone identifies
        /// the record to delete.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteUserResponse> DeleteUserAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail)
        {
            DeleteUserRequest inValue = new DeleteUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            return ((QlmServiceSoap)(this)).DeleteUserAsync(inValue);
        }

        /// <summary>
        /// Forwards the caller-built DeleteUserEx request to the channel; the caller fills in that
        /// request object directly.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteUserExResponse> QlmServiceSoap.DeleteUserExAsync(DeleteUserExRequest request)
        {
            return base.Channel.DeleteUserExAsync(request);
        }
    }
}
