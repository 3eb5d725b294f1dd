using System;
using System.Collections;
using System.Data.Common;
using Microsoft.AspNetCore.Http;
using Brilanor;
using QlmIsUtils;
using QlmLicenseLib;

using QlmRestService;
using QlmServerUtils;
using CalneLio;
using static QlmRestService.QlmLicenseServiceRest;


namespace QlmRestService
{
    /// <summary>
    /// Qlm(r) REST Licensing Web Service
    /// </summary>
	public partial class QlmLicenseServiceRest
    {
        /// <summary>
        ///  Issues an Activation Key  No payment or invoice is generated for this request
        /// </summary>
        public static bool IssueActivationKey(
            QlmServerHelper.QlmContext qlmContext,
            ECommerceProvider ep,  //Eshop info
            int productID,
            int majorVersion,
            int minorVersion,
            bool generic,
            bool multipleActivationsKey,  // each key can be activated muliptle times 
            int floatingSeats,
            string qlmVersion,
            int[] features,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            int numKeysToIssue,  //usually set to 1, but sometimes more than one key needs to be issues
            Hashtable hashArguments,  // this is a hashtable that can be used to pass additional custom information that some other parts of the code might need to do something with. Once case would be if a maintenance plan is being sold with a key, in this case we would add MaintenancePlan, MaintenancePlanExpiryDate  or
                                      // MaintenancePlanDurationYears. as an agruments and process them on a per case basis
            string comment,
            bool maintenancePlan,
            DateTime maintenancePlanExpiryDate,
            int numberOfActivationsPerKey,
            int licenseModel,
            string productProperties) // this is to allow visibility of what the trial and license models actually mean
        {
            // A missing session reseller is folded into 0, which is treated as "not
            // authenticated".
            int customerID = RestCommon.GetAuthenticatedReseller()?.UserId ?? 0;

            // A reseller id of 0 means no authenticated session, so the reseller must be
            // identified from the credentials embedded in the request before any key is issued.
            if (customerID == 0)
            {
                var customerCredentials = RestCommon.GetEmbeddedResellerCredentials();

                string _ret_;
                bool _success_;

                QlmCustomerManager customerMgr = new QlmCustomerManager(qlmContext);
                // Portal login and password, or an external login with its context, are checked
                // here; on success customerID is replaced with the reseller's id.
                _success_ = customerMgr.GetResellerID(customerCredentials.PortalLogin, customerCredentials.PortalPassword, customerCredentials.ExternalLogin, customerCredentials.ExternalLoginContext, out customerID, out _ret_);
                if (_success_ == false)
                {
                    // A failed lookup stops the request with the returned message as the exception
                    // text, so no keys are issued and no login is logged.
                    throw new Exception(_ret_);
                }

                // The login event is only written for credential logins, not for
                // session-authenticated resellers.
                string msg = string.Format("IssueActivationKey...Reseller {0} logged in", customerCredentials.PortalLogin);
                LogEvent(qlmContext, WSLOGSOURCE, (int)QlmMessages.qlmMessage.reseller_login, QlmEventType.Information, LOGCATEGORY, string.Empty, msg);
            }

            // Keys are generated under customerID, whether it came from the session or from the
            // embedded credentials; the order details are passed on unchanged.
            return IssueActivationKeySelf(qlmContext, ep, customerID, productID, majorVersion, minorVersion, generic, multipleActivationsKey, floatingSeats, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, numKeysToIssue, hashArguments, comment, maintenancePlan, maintenancePlanExpiryDate, numberOfActivationsPerKey, licenseModel, productProperties);
        }
    }
}
