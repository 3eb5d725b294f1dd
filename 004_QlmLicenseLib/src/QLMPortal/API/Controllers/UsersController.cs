/*
 * Exposes an authenticated API through which an organization's contacts list, add, update and
 * delete the customers of their organization, and through which any signed-in user can check
 * whether they are a contact. Each action finds the caller by the email claim, or by the identity
 * name if that claim is absent, and looks the caller up through QlmHelper with the shared
 * QlmLicense instance. GetOrg_n_ContactIds then fills the orgInfo field with the caller's
 * organization and its resolved primary and secondary contact IDs. Actions compare the caller's
 * customer ID with those two IDs to decide what is allowed. Changes go through QlmLicense calls
 * whose result strings are read by ParseResults, and every outcome is returned as HTTP 200 with a
 * Message of Success or Failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.IdentityModel.Tokens.Jwt;
using DevExtreme.AspNet.Data.ResponseModel;
using DevExtreme.AspNet.Data;
using QlmLicenseLib;
using QLMPortal.API.ViewModels;
using QLMPortal.API.Helpers;
using Microsoft.AspNetCore.Authorization;
using static System.Collections.Specialized.BitVector32;

namespace QLMPortal.API.Controllers
{
    [Authorize]
    [ApiController]
    [Route("api/[controller]")]
    public class UsersController : ControllerBase
    {
        /// <summary>
        /// Shared license client for every action of this controller instance; the constructor sets
        /// its encryption keys and default web service URL from Settings before any action runs.
        /// </summary>
        private QlmLicense lc = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
        const string WebActivationParams = "QlmWebActivation";
        /// <summary>
        /// Set as a side effect of GetOrg_n_ContactIds and read right after that call by the
        /// actions; it is assigned only when the customer's OrganizationID is 0 or more.
        /// </summary>
        IQlmOrganizationInfo orgInfo;
        string webserviceUrl = Settings.webServiceUrl;

        public UsersController()
        {
            lc.AdminEncryptionKey = Settings.adminEncryptionKey;
            lc.CommunicationEncryptionKey = Settings.communicationEncryptionKey;
            lc.DefaultWebServiceUrl = webserviceUrl;

            qlmDb = new qlmEntity();
        }

        readonly qlmEntity qlmDb;

        [HttpGet("users")]
        [HttpGet("List")]
        public LoadResult Users([FromQuery] DataSourceLoadOptionsBase loadOptions) // To retieve users to be displayed in the organization hub
        {
            // Get the logged in user
            // Get the logged in users ClaimTypes.Email
            var typeOfCustomer = System.Security.Claims.ClaimTypes.Email;
            var claim = HttpContext.User.FindFirst(typeOfCustomer);
            // Starts empty, so a caller with no customer record gets an empty grid instead of an
            // error.
            IQlmCustomerInfo[] orgUsers = new List<IQlmCustomerInfo>().ToArray();
            // The email claim is preferred, the identity name is the fallback, and an empty string
            // is used when both are absent.
            string currentUsersEmail = claim is not null ? claim.Value : HttpContext.User.Identity?.Name is not null ? HttpContext.User.Identity?.Name : string.Empty;
            var userCustomerInfo = QlmHelper.GetCustomerInfo(lc, currentUsersEmail);
     

            if (userCustomerInfo is not null)
            {
                GetOrg_n_ContactIds(userCustomerInfo);
                var CallingUsers_CustomerID = Convert.ToInt32(userCustomerInfo.CustomerID);
                // Contacts see every customer in their organization; anyone else, including a user
                // without an organization, sees only their own record.
                if (orgInfo is not null && (orgInfo.PrimaryContactID == CallingUsers_CustomerID || orgInfo.SecondaryContactID == CallingUsers_CustomerID))
                    orgUsers = GetCustomersFromOrgId(lc, orgInfo.OrganizationID);
                else
                    orgUsers = new List<IQlmCustomerInfo>() { userCustomerInfo }.ToArray();   // Only return the user.
            }

            // Projects each customer to an anonymous shape for the grid; a CustomerID that doesn't
            // parse as an integer becomes ID 0 instead of throwing.
            var acust = orgUsers.Select(i => new { ID = Int32.TryParse(i.CustomerID, out var v) ? v : 0, i.FullName, i.Email, i.Company, 
                i.Phone, i.Mobile, i.Fax, i.Address1, i.Address2, i.City, i.State, i.Zip, i.Country, i.Notes, i.OrganizationID }).ToList();
            
            // Return data for the first grid (site's users)
            loadOptions ??= new DataSourceLoadOptionsBase();
            // DataSourceLoader applies the grid's filter, sort and paging from loadOptions to the
            // in-memory list, so the rows returned can be fewer than acust.Count.
            var result = DataSourceLoader.Load(acust, loadOptions);
            // Logs the count before loading and the counts after it, which differ when the grid
            // filters or pages.
            QlmCustomerSiteApp.LogEvent(
                   "Users: Obtained users",
                  200,
                  QlmServerUtils.QlmApp.EventType.etCounter,
                  "Number of users",
                  QlmCustomerSiteApp.CallingUser(HttpContext),
                  $"{acust.Count} acust retrieved, {result.data?.Cast<object>().Count() ?? 0} query items retrieved, {result.totalCount} total count"
                );
            return result;
        }

  
        [HttpPost("DeleteUser")]  // Delete postback - standardNetFramework requirement compatibility. Otherwise have used correct HttpDelete only.
        [HttpGet("DeleteUser")]
        public IActionResult DeleteUser(int customerID) // Deletes a user from the org
        {
            var typeOfCustomer = System.Security.Claims.ClaimTypes.Email;
            var claim = HttpContext.User.FindFirst(typeOfCustomer);
            // Same caller resolution as Users, except that a missing name becomes an empty string
            // through ??.
            string username = claim is not null ? claim.Value : HttpContext.User.Identity?.Name ?? string.Empty;

            // Get the logged user
            IQlmCustomerInfo CallUser = QlmHelper.GetCustomerInfo(lc, username);
            if (CallUser is null)       // Shouldn't happen usually since the org contact is not supposed to logout
                return Ok(new { Message = "Failed", Value = $"The logged in user does not exist." });
            // Get the org info from the user
            int res = GetOrg_n_ContactIds(CallUser);
            // A null caller was already handled above, so -1 here means the caller's own
            // OrganizationID is -1.
            if (res == -1)
                return Ok(new { Message = "Failed", Value = $"The organization does not exists." });
            // Make sure that the logged user is org contact
            int callUser_cID = Convert.ToInt32(CallUser.CustomerID);
            // Only the organization's primary or secondary contact may delete. Contacts that
            // GetOrg_n_ContactIds could not resolve stay at -1 and match no real customer ID.
            if (orgInfo is null || (orgInfo.PrimaryContactID != callUser_cID && orgInfo.SecondaryContactID != callUser_cID))
                return Ok(new { Message = "Failed", Value = $"You are not authorized to delete users from this organization." });

            // Get the user to be deleted and proceed later
            IQlmCustomerInfo user = QlmHelper.GetCustomerInfo(lc, customerID);
            if (user is not null)
            {
                // Stops a contact from deleting a customer of another organization by passing that
                // customer's ID.
                if (user.OrganizationID != orgInfo.OrganizationID)
                    return Ok(new { Message = "Failed", Value = $"The user does not belong to your organization." });

                // The outcome comes back as a result string. ParseResults below decides success
                // and extracts the server's message.
                lc.DeleteUserEx(string.Empty, user.Email, true, out string results);
                ILicenseInfo licInfo = new LicenseInfo();
                string message = string.Empty;

                if (lc.ParseResults(results, ref licInfo, ref message))
                {
                    return Ok(new { Message = "Success", Value = message });    
                }

                return Ok(new { Message = "Failed", Value = "An error occured, Please try again." }); 
            }

            return Ok(new { Message = "Failed", Value = $"The user does not exist." });
        }

        [HttpPost("AddCustomer")] // Adds user to organization
        public IActionResult AddCustomer(UserDetails userDetails)
        {
            var typeOfCustomer = System.Security.Claims.ClaimTypes.Email;
            var claim = HttpContext.User.FindFirst(typeOfCustomer);
            string username = claim is not null ? claim.Value : HttpContext.User.Identity?.Name ?? string.Empty;

            var CallUser = QlmHelper.GetCustomerInfo(lc, username);
            // A caller that can't be found also yields -1 here, which is why CallUser can be
            // dereferenced for its CustomerID after this check.
            var res = GetOrg_n_ContactIds(CallUser);
            if (res == -1)
              return Ok(new { Message = "Failed", Value = $"The organization does not exists." });
            var Cust_no = Convert.ToInt32(CallUser.CustomerID);
            if (orgInfo is null || (orgInfo.PrimaryContactID != Cust_no && orgInfo.SecondaryContactID != Cust_no))
                return Ok(new { Message = "Failed", Value = $"You are not authorized to manage users in this organization." });
            // OK proceed with the business

            IQlmCustomerInfo user = new QlmCustomerInfo();
            user.FullName = userDetails.FullName;
            user.Email = userDetails.Email;
            // The new customer is always placed in the caller's organization, whatever the request
            // body holds.
            user.OrganizationID = orgInfo.OrganizationID;

            var existingUser = QlmHelper.GetCustomerInfo(lc, userDetails.Email);

            // An email already registered to a customer of a different organization is rejected.
            // An existing customer with no organization (-1), or one already in this organization,
            // passes on to AddUserEx3.
            if (existingUser is not null && existingUser.OrganizationID != -1 && existingUser.OrganizationID != orgInfo.OrganizationID)
            {
                return Ok(new { Message = "Failed", Value = $"{userDetails.Email} can't be added to this organization." });
            }

            lc.AddUserEx3(string.Empty, user, false, true, out string results);
            ILicenseInfo licInfo = new LicenseInfo();
            string message = string.Empty;

            if (lc.ParseResults(results, ref licInfo, ref message))
            {
                return Ok(new { Message = "Success", Value = message });
            }

            // Unlike DeleteUser, this failure path returns the server's own message.
            return Ok(new { Message = "Failed", Value = message });
        }

        [HttpPost("UpdateCustomer")]
        public IActionResult UpdateCustomer(UserDetails userDetails)
        {
            var typeOfCustomer = System.Security.Claims.ClaimTypes.Email;
            var claim = HttpContext.User.FindFirst(typeOfCustomer);
            string username = claim is not null ? claim.Value : HttpContext.User.Identity?.Name ?? string.Empty;

            var CallUser = QlmHelper.GetCustomerInfo(lc, username);
            var res = GetOrg_n_ContactIds(CallUser);
            if (res == -1)
                return Ok(new { Message = "Failed", Value = $"The organization does not exists." });
            var Cust_no = Convert.ToInt32(CallUser.CustomerID);
            if (orgInfo is null || (orgInfo.PrimaryContactID != Cust_no && orgInfo.SecondaryContactID != Cust_no))
                return Ok(new { Message = "Failed", Value = $"You are not authorized to manage users in this organization." });
            // OK proceed with the business

            var email = userDetails.PreviousEmail;
            var user = QlmHelper.GetCustomerInfo(lc, email);

            // The record must exist and belong to the caller's organization; otherwise the update
            // is refused.
            if (user is not null && user.OrganizationID == orgInfo.OrganizationID)
            {
                IQlmCustomerInfo updateUser = new QlmCustomerInfo();
                updateUser.FullName = userDetails.FullName;
                updateUser.Email = userDetails.Email;
                updateUser.OrganizationID = orgInfo.OrganizationID;
                updateUser.PrivacyConsentLastUpdate = DateTime.MaxValue;  // Bug fix since it's not allowed to pass null here. But as long as the email is unchanged, this value won't be edited

                // Checks the new email the same way AddCustomer does: it must not belong to a
                // customer in another organization. When the email is unchanged, existingUser is
                // the edited user itself and passes.
                var existingUser = QlmHelper.GetCustomerInfo(lc, userDetails.Email);

                if (existingUser is not null && existingUser.OrganizationID != -1 && existingUser.OrganizationID != orgInfo.OrganizationID)
                {
                    return Ok(new { Message = "Failed", Value = $" User already exit with this email address." });
                }

                // The record is addressed by its old email and overwritten with updateUser's
                // values.
                lc.UpdateUserEx3(string.Empty, email, updateUser, out string results);
                ILicenseInfo licInfo = new LicenseInfo();
                string message = string.Empty;

                if (lc.ParseResults(results, ref licInfo, ref message))
                {
                    return Ok(new { Message = "Success", Value = message });
                }

                return Ok(new { Message = "Failed", Value = message });
            }
            else
            {
                return Ok(new { Message = "Failed", Value = $"The user does not belong to your organization." });
            }
        }

        [HttpGet("GetUserPermissions")]
        public IActionResult GetUserPermissions(string username)
        {
            var typeOfCustomer = System.Security.Claims.ClaimTypes.Email;
            var claim = HttpContext.User.FindFirst(typeOfCustomer);
            // Unlike the other actions, a caller with neither an email claim nor a name gets 401
            // instead of a Failed message.
            string? username1 = claim is not null ? claim.Value : HttpContext.User.Identity?.Name;
            if (string.IsNullOrEmpty(username1))
                return Unauthorized();
            var user = QlmHelper.GetCustomerInfo(lc, username1);
            if (user is not null)
            {
                // Called to fill orgInfo for this user.
                var nobsResult = GetOrg_n_ContactIds(user);
                bool IsOrgContact = false;
                if (orgInfo is not null)
                {
                    // The call above sets orgInfo only for an OrganizationID of 0 or more, so
                    // IsOrgContact reports membership in an organization, not the contact role.
                    IsOrgContact = orgInfo.OrganizationID >= 0;
                    
                    // Value is true only for the primary or secondary contact. Example: with
                    // PrimaryContactID 42, a user whose CustomerID is "42" gets Value true and
                    // IsOrgContact true, while a member with CustomerID 57 gets Value false and
                    // IsOrgContact true.
                    if (orgInfo.PrimaryContactID == Convert.ToInt32(user.CustomerID) ||
                    orgInfo.SecondaryContactID == Convert.ToInt32(user.CustomerID))
                        return Ok(new { Message = "Success", Value = true, IsOrgContact = IsOrgContact });
                }

                return Ok(new { Message = "Success", Value = false, IsOrgContact = IsOrgContact });
            }
            return Ok(new { Message = "Success", Value = false , IsOrgContact = false });

        }

        /// <summary>
        /// Returns the array that GetCustomersInfoEx gives for the filter OrganizationID=orgID, for
        /// example "OrganizationID=7".
        /// </summary>
        IQlmCustomerInfo[] GetCustomersFromOrgId(QlmLicense lic, int orgID)
        {
            IQlmCustomerInfo[] customersInOrg = lic.GetCustomersInfoEx(string.Empty, "CustomerID", "Active", $"OrganizationID={orgID}");
            return customersInOrg;
        }

        /// <summary>
        /// Returns -1 for a null customer and otherwise the customer's OrganizationID. For an ID of
        /// 0 or more it also replaces orgInfo with that organization, with both contact IDs
        /// starting at -1 and filled in only when the server lookup succeeds.
        /// </summary>
        int GetOrg_n_ContactIds(IQlmCustomerInfo customer)
        {
            if (customer is null)
                return -1;

            int orgID = customer.OrganizationID;
            if (orgID >= 0)
            {
                orgInfo = new QlmOrganizationInfo();
                orgInfo.PrimaryContactID = -1;
                orgInfo.SecondaryContactID = -1;
                orgInfo.OrganizationID = orgID;

                // Now retrieve the organization
                string orgXmlData = string.Empty;
                // The organization data comes back as XML in orgXmlData, while result carries the
                // call status that ParseResults checks.
                lc.GetOrganizations(string.Empty, $"OrganizationID={orgID}", ref orgXmlData, out string result);
                ILicenseInfo licInfo = new LicenseInfo();
                string message = string.Empty;

                // If this check fails, both contact IDs stay -1, so no caller passes the contact
                // checks in the actions.
                if (lc.ParseResults(result, ref licInfo, ref message))
                {
                    System.Data.DataSet orgDataSet = QlmXmlUtils.LoadDataSetFromXml(orgXmlData);
                    // Only the first table is read; when it has no rows, the contacts stay -1.
                    if (orgDataSet is not null && orgDataSet.Tables[0].Rows.Count > 0)
                    {
                        var orgsCollection = orgDataSet.Tables[0].Rows;
                        if (orgsCollection is not null)
                            foreach (System.Data.DataRow item in orgsCollection)
                            {
                                string companyName = item["CompanyName"].ToString();
                                int rcontactID = (int)item["PrimaryContactID"];
                                // A stored contact ID is kept only if that customer can still be
                                // found. Example: PrimaryContactID 42 with customer 42 present
                                // sets orgInfo.PrimaryContactID to 42; if customer 42 is missing,
                                // it stays -1.
                                if (rcontactID != -1)    // No contactID assigned yet
                                {
                                   var customerP = QlmHelper.GetCustomerInfo(lc, rcontactID);
                                    if (customerP is not null)
                                        orgInfo.PrimaryContactID = Convert.ToInt32(customerP.CustomerID);
                                }
                                int rsecondaryContactID = (int)item["SecondaryContactID"];
                                if (rsecondaryContactID != -1)
                                {
                                    var customerS = QlmHelper.GetCustomerInfo(lc, rsecondaryContactID);
                                    if (customerS is not null)
                                        orgInfo.SecondaryContactID = Convert.ToInt32(customerS.CustomerID);
                                }
                                // Only the first row is used.
                                break;
                            }
                    }
                }
            }
            // The returned ID does not show whether the lookup succeeded; callers rely on the
            // contact IDs in orgInfo for that.
            return orgID;
        }
    }
}
