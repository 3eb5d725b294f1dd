/*
 * Reports and updates the organization of the signed-in customer through a QlmLicense client that
 * the constructor sets up from Settings. Both endpoints identify the caller by the email claim, or
 * else the identity name, and look up that customer. getOrganizationID then loads the organization
 * row, fills the model, stores the contact IDs in mOrgInfo and decides edit permission. mOrgInfo
 * is only filled by that call, so each endpoint must run it before reading the field. Failures are
 * logged or turned into a Failed payload, and the response status is still HTTP 200.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

using QLMPortal.API.Helpers;
using QlmLicenseLib;
using QlmServerUtils;
using QLMPortal.API.ViewModels;

namespace QLMPortal.API.Controllers {
    [Authorize]
    [ApiController]
    [Route("api/[controller]")]
    public class OrganizationController : ControllerBase {
        #region Private Members
        /// <summary>
        /// Shared license client; the constructor sets its web service URL and keys, and every
        /// endpoint and helper calls through it.
        /// </summary>
        private QlmLicense mLicense;
        readonly qlmEntity _context;

        const string WebServiceApplicationName = "QlmWebActivation";
        /// <summary>
        /// Null until getOrganizationID finds a non-negative organization ID; it then holds the
        /// contact IDs used for the permission check.
        /// </summary>
        private IQlmOrganizationInfo mOrgInfo;

        string _webServiceUrl = Settings.webServiceUrl;
        #endregion Private Members

        #region Constructor
        public OrganizationController() {
            // The service URL and encryption keys are assigned right after construction, before
            // any endpoint reaches the web service.
            mLicense = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

            mLicense.DefaultWebServiceUrl = _webServiceUrl;
            mLicense.CommunicationEncryptionKey = Settings.communicationEncryptionKey;
            _context = new qlmEntity();
            mLicense.AdminEncryptionKey = Settings.adminEncryptionKey;
        }
        #endregion Constructor

        # region Public Methods
        [HttpGet("OrganizationDetails")]
        [HttpGet("Details")]
        public OrganizationModel OrganizationDetails() {
            OrganizationModel orgModel = new OrganizationModel();
            orgModel.Contacts = new List<Customer>();

            try {
                // -1 is returned both when the caller has no customer record and when the
                // customer's organization ID is -1; the model then goes back with an empty
                // Contacts list.
                int orgID = getOrganizationID(orgModel);
                if (orgID == -1)
                    return orgModel;

                // Each member contributes only its ID and full name, matching the two columns
                // GetOrganizationCustomers requests.
                IQlmCustomerInfo[] customers = GetOrganizationCustomers(mLicense, mOrgInfo.OrganizationID);

                foreach (IQlmCustomerInfo customer in customers) {
                    Customer contact = new Customer();
                    contact.CustomerID = customer.CustomerID;
                    contact.FullName = customer.FullName;
                    orgModel.Contacts.Add(contact);
                }
            } catch (Exception ex) {
                // The exception message is logged, and the model is returned with whatever was
                // filled before the failure.
                QlmCustomerSiteApp.LogEvent("Organization Details - API", 70, QlmApp.EventType.Error, "Get Organization Details Error", QlmCustomerSiteApp.CallingUser(HttpContext), ex.Message);
            }

            return orgModel;
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Returns -1 for an unknown caller, otherwise the caller's OrganizationID; a negative ID
        /// is returned before mOrgInfo or the model are touched.
        /// </summary>
        private int getOrganizationID(OrganizationModel orgModel) {
            string email = HttpContext.User.FindFirst(ClaimTypes.Email)?.Value ?? HttpContext.User.Identity?.Name ?? string.Empty;
            IQlmCustomerInfo loggedInCustomer = QlmHelper.GetCustomerInfo(mLicense, email);
            if (loggedInCustomer == null) return -1;


            string errorString;
            string results = string.Empty;
            string parsedResults = string.Empty;
            ILicenseInfo info;

            int orgID = loggedInCustomer.OrganizationID;
            if (orgID < 0) return orgID;

            // Contact IDs start at -1 so that a contact missing from the row, or one that cannot
            // be resolved, stays -1.
            mOrgInfo = new QlmOrganizationInfo();
            mOrgInfo.PrimaryContactID = -1;
            mOrgInfo.SecondaryContactID = -1;
            mOrgInfo.OrganizationID = orgID;
            orgModel.OrganizationID = orgID;

            // The filter selects one organization, for example "OrgID == 7"; rows arrive as XML in
            // results, and status text in errorString.
            mLicense.GetOrganizations(string.Empty, string.Format("OrgID == {0}", orgID), ref results, out errorString);

            info = new LicenseInfo();
            // results is only parsed when ParseResults accepts errorString; otherwise the model
            // keeps just the organization ID.
            if (mLicense.ParseResults(errorString, ref info, ref parsedResults)) {
                DataSet dataset = QlmXmlUtils.LoadDataSetFromXml(results);
                // Only the first table is read, and the break below stops after its first row.
                if (dataset != null && dataset.Tables[0].Rows.Count > 0) {
                    DataRowCollection rows = dataset.Tables[0].Rows;
                    if (rows != null) {
                        foreach (DataRow row in rows) {
                            string orgName = row["Name"].ToString();
                            orgModel.OrganizationName = orgName;

                            // The column must hold a boxed int for this cast; -1 means no contact
                            // is set.
                            int primaryContactId = (int)row["PrimaryContactID"];
                            if (primaryContactId != -1) {
                                // The stored ID is resolved to a customer record, and the ID kept
                                // comes from that record, so an ID without a record leaves the
                                // default -1.
                                IQlmCustomerInfo primaryContact = QlmHelper.GetCustomerInfo(mLicense, primaryContactId);
                                if (primaryContact != null) {
                                    mOrgInfo.PrimaryContactID = Convert.ToInt32(primaryContact.CustomerID);
                                    orgModel.PrimaryContactID = Convert.ToInt32(primaryContact.CustomerID);
                                }
                            }

                            int secondaryContactId = (int)row["SecondaryContactID"];
                            if (secondaryContactId != -1) {
                                IQlmCustomerInfo secondaryContact = QlmHelper.GetCustomerInfo(mLicense, secondaryContactId);
                                if (secondaryContact != null) {
                                    mOrgInfo.SecondaryContactID = Convert.ToInt32(secondaryContact.CustomerID);
                                    orgModel.SecondaryContactID = Convert.ToInt32(secondaryContact.CustomerID);
                                }
                            }

                            // Example: caller CustomerID 12 with primary contact 12 gives
                            // HasEditPermission true; if neither contact matches, it keeps its
                            // default value.
                            if (orgModel.PrimaryContactID == Convert.ToInt32(loggedInCustomer.CustomerID) || orgModel.SecondaryContactID == Convert.ToInt32(loggedInCustomer.CustomerID))
                                orgModel.HasEditPermission = true;
                            break;
                        }
                    }
                }
            }

            return orgID;
        }
        private IQlmCustomerInfo[] GetOrganizationCustomers(QlmLicense license, int orgID) {
            // Only the CustomerID and FullName columns are requested, filtered like "OrgID = 7".
            IQlmCustomerInfo[] customers = license.GetCustomersInfoEx(string.Empty, "CustomerID", "FullName", string.Format("OrgID = {0}", orgID));
            return customers;
        }
        #endregion Private Methods

       [HttpPost("UpdateOrganization")]
       [HttpPost("Update")]
       public IActionResult UpdateOrganization(OrganizationModel model)
       {
           try
           {
               // Get the logged in user
               string email = HttpContext.User.FindFirst(ClaimTypes.Email)?.Value ?? HttpContext.User.Identity?.Name ?? string.Empty;
               IQlmCustomerInfo loggedInCustomer = QlmHelper.GetCustomerInfo(mLicense, email);

               if (loggedInCustomer == null)
                   return Ok(new { data = "The logged in user does not exist.", status = "Failed" });

               // Get organization info
               if (getOrganizationID(model) == -1 || mOrgInfo == null)
                   return Ok(new { data = "The organization does not exist.", status = "Failed" });

               // Check if logged in user has edit permission
               int loggedInCustomerId = Convert.ToInt32(loggedInCustomer.CustomerID);
               // Example: caller 12, primary 5, secondary -1 is rejected; the caller must be one
               // of the two stored contacts.
               if (mOrgInfo.PrimaryContactID != loggedInCustomerId && mOrgInfo.SecondaryContactID != loggedInCustomerId)
                   return Ok(new { data = "You are not authorized to make changes to this organization.", status = "Failed" });

               // -1 is sent when the model leaves a contact empty.
               int primaryContactId = -1;
               int secondaryContactId = -1;

               if (model.PrimaryContactID.HasValue)
                   primaryContactId = Convert.ToInt32(model.PrimaryContactID);

               if (model.SecondaryContactID.HasValue)
                   secondaryContactId = Convert.ToInt32(model.SecondaryContactID);
               
               IQlmCustomerInfo[] orgCustomers = GetOrganizationCustomers(mLicense, mOrgInfo.OrganizationID);

               // Validate if the primary and secondary contact belongs to the organization.
               if (primaryContactId != -1 && !orgCustomers.Any(x => Convert.ToInt32(x.CustomerID) == primaryContactId))
                   return Ok(new { data = "The selected primary contact does not belong to this organization.", status = "Failed" });

               if (secondaryContactId != -1 && !orgCustomers.Any(x => Convert.ToInt32(x.CustomerID) == secondaryContactId))
                   return Ok(new { data = "The selected secondary contact does not belong to this organization.", status = "Failed" });

               // Update organnization
               string result = string.Empty;
               // The organization ID comes from the model as getOrganizationID set it, and the
               // service's reply text is returned unparsed as the Success data.
               mLicense.UpdateOrganizationContacts(string.Empty, model.OrganizationID.ToString(), primaryContactId, secondaryContactId, out result);

               // Return result
               return Ok(new { data = result, status = "Success" });
           }
           catch (Exception)
           {
               // The exception details are discarded, and the client only sees a generic Failed
               // message.
               return Ok(new { data = "An error occured, Please try again.", status = "Failed" });
           }
       }
    }
}
