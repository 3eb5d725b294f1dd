/*
 * Shows a popup form for editing one existing organization record and saves the edits. Each time
 * the popup becomes visible with a record, OnParametersSetAsync loads customer emails for the two
 * contact lists and user-group names for the group list, then copies the record into the fields
 * the editors are bound to. OK turns each contact email into a customer ID, writes the
 * organization through QlmOrganizationMgr and adds an audit entry listing the changes. It then
 * clears the form, asks the parent to hide the popup and raises OnOrganizationUpdated. The
 * affiliate ID and user group captured in OnInitialized are shared by the load and save paths, and
 * _lastDataVisible makes the load run once per showing.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Rendering;
using QlmPortalNetCore;
using QlmPortalNetCore.Resources;
using QlmPortalNetCore.Services;
using QlmServerHelper;
using QlmServerUtils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

// ---------------------------- QlmEditOrganizationControl.razor.cs ------------------------------------
namespace QlmPortalNetCore.Components.Shared
{
    #region public partial class QlmEditOrganizationControl : ComponentBase

    public partial class QlmEditOrganizationControl : ComponentBase
    {
        #region Public Methods

        /// <summary>
        /// Runs before the first parameter pass, so the affiliate used to filter customers and to
        /// look up contacts is known before any loading. Any exception is logged and leaves
        /// _cachedAffiliate null; PopulateUserGroups and UpdateOrganizationAsync try the lookup
        /// again in that case.
        /// </summary>
        protected override void OnInitialized()
        {
            const string methodName = "OnInitialized";
            try
            {
                // The null-conditional chain yields null when there is no cascading session or no
                // profile. PopulateCustomersAsync then asks for "ALL" customers instead of one
                // affiliate's customers.
                _cachedAffiliateID = PortalSession?.UserProfile?.AffiliateID;

                QlmPortalApp portalApp = PortalApp;
                LogEvent(methodName, BlobArrayReader.GetInt32(514), QlmPortalApp.EventType.Information, ClassName, "", $"CachedAffiliateID={_cachedAffiliateID}");
                // The ID may still be null here; unlike the later fallbacks, it is passed without
                // being turned into an empty string.
                _cachedAffiliate = portalApp.GetCachedUserGroup(_cachedAffiliateID, PortalSession);
                // Note: Customers and UserGroups will be populated in OnParametersSetAsync
            }
            catch (Exception ex)
            {
                LogEvent(methodName, BlobArrayReader.GetInt32(515), QlmPortalApp.EventType.Error, ClassName, "", $"Error: {ex.Message}");
            }
        }

        /// <summary>
        /// _lastDataVisible detects the hidden-to-visible change so that loading happens once per
        /// showing. Trace: the parent shows the popup with a record, so the lists load and the flag
        /// becomes true. Later parameter passes while visible skip the load, so the user's edits
        /// are not overwritten. The parent hides the popup, so the flag becomes false and the next
        /// showing reloads. If the popup is visible but OrganizationToEdit is null, nothing loads
        /// and the flag stays false, so a later pass that brings a record still triggers the load.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Populate dropdowns once each time the popup becomes visible
            if (IsVisible && OrganizationToEdit != null && !_lastDataVisible)
            {
                // Awaited to completion before the user groups are filled, so both lists are ready
                // before the record's values are copied in.
                await PopulateCustomersAsync();
                PopulateUserGroups();

                // Must run after PopulateUserGroups. That method keeps or picks a group from the
                // list, and this call then overwrites SelectedUserGroup with the record's own
                // value. Swapping the two calls would leave the list-based choice in place.
                PopulateOrganizationData();
                // The two list loaders catch and log their own exceptions, so the flag is set even
                // after a failed load. Loading again needs the popup to be hidden and shown.
                _lastDataVisible = true;
            }
            else if (!IsVisible)
            {
                // Clearing the flag while hidden is what lets the next showing reload the lists
                // and the record.
                _lastDataVisible = false;
            }
        }

        #endregion
    }

    #endregion

    #region public partial class QlmEditOrganizationControl : ComponentBase

    public partial class QlmEditOrganizationControl : ComponentBase
    {
        #region Private Methods

        /// <summary>
        /// Copies the record into the bound editor fields. Empty contact emails become null, the
        /// same value ResetFormAsync uses for "no contact". Missing name, domains and notes become
        /// empty strings. The user group is the text form of UserGroupID, or empty when that is
        /// null. Returns without touching the fields when no record is set.
        /// </summary>
        private void PopulateOrganizationData()
        {
            if (OrganizationToEdit == null)
            {
                return;
            }

            OrganizationName = OrganizationToEdit.OrganizationName ?? string.Empty;
            PrimaryContactEmail = string.IsNullOrEmpty(OrganizationToEdit.PrimaryContactEmail) ? null : OrganizationToEdit.PrimaryContactEmail;
            SecondaryContactEmail = string.IsNullOrEmpty(OrganizationToEdit.SecondaryContactEmail) ? null : OrganizationToEdit.SecondaryContactEmail;
            // UserGroupID is nullable. Its ToString text becomes the combo value even when that
            // text is not one of the entries in UserGroups.
            SelectedUserGroup = OrganizationToEdit.UserGroupID?.ToString() ?? string.Empty;
            Domains = OrganizationToEdit.Domains ?? string.Empty;
            Notes = OrganizationToEdit.Notes ?? string.Empty;

            // Logged only after all six fields are assigned, with the name just copied.
            LogEvent("PopulateOrganizationData", BlobArrayReader.GetInt32(516), QlmPortalApp.EventType.Information, ClassName, "", $"Populated edit data for organization: {OrganizationName}");
        }

        /// <summary>
        /// Fills the list behind both contact combo boxes with each distinct, non-blank customer
        /// email, sorted with the default string comparer. Trace: the emails "b@x", "a@x", "a@x",
        /// "", null and "  " give ["a@x", "b@x"]. Distinct is case-sensitive here, so "A@x" and
        /// "a@x" would both stay. On any exception the previous Customers list is kept and the
        /// error is logged.
        /// </summary>
        private async Task PopulateCustomersAsync()
        {
            const string methodName = "PopulateCustomersAsync";
            // A null, empty or whitespace-only affiliate ID falls back to "ALL"; any other value
            // limits the customers to that affiliate.
            try
            {
                // Fetch all customers from database and populate Customers list
                string affiliateIdForCustomers = string.IsNullOrWhiteSpace(_cachedAffiliateID) ? "ALL" : _cachedAffiliateID;
                LogEvent(methodName, BlobArrayReader.GetInt32(415), QlmPortalApp.EventType.Information, ClassName, "", $"AffiliateID={affiliateIdForCustomers}, CachedAffiliateID={_cachedAffiliateID}");
                // The count taken from this result in the next log line is the number of records
                // before blank or duplicate emails are removed.
                var customers = await CustomerService.GetAllCustomersAsync(affiliateIdForCustomers);

                // Extract unique email addresses from customer records
                var customerEmails = customers
                    .Where(c => !string.IsNullOrWhiteSpace(c.Email))
                    .Select(c => c.Email)
                    .Distinct()
                    .OrderBy(e => e)
                    .ToList();

                LogEvent(methodName, BlobArrayReader.GetInt32(522), QlmPortalApp.EventType.Information, ClassName, "", $"DIAG: Retrieved {customers.Count} customers, extracted {customerEmails.Count} unique emails");

                StateHasChanged();
                // A new list object is assigned instead of changing the existing one, so the combo
                // boxes receive a new Data reference.
                Customers = new List<string>(customerEmails);

            }
            catch (Exception ex)
            {
                // Logs the inner exception message and the stack trace as well, since a failing
                // customer query often wraps its cause.
                LogEvent(methodName, BlobArrayReader.GetInt32(523), QlmPortalApp.EventType.Error, ClassName, "", $"Error: {ex.Message} - Inner Exception: {ex.InnerException?.Message} - StackTrace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Rebuilds UserGroups from the display text of the affiliate items that
        /// QlmProducts.PopulateAffiliates produces for the resolved affiliate. An error message
        /// from that call is only logged as a warning; whatever items it returned are still used.
        /// The current selection is kept when it is still in the list. Otherwise the first entry is
        /// chosen, and an empty list leaves the selection unchanged.
        /// </summary>
        private void PopulateUserGroups()
        {
            const string methodName = "QlmEditOrganizationControl - PopulateUserGroups";
            try
            {
                LogEvent(methodName, BlobArrayReader.GetInt32(517), QlmPortalApp.EventType.Information, ClassName, string.Empty, "Fetching user groups from database.");
                // Falls back to a fresh lookup when OnInitialized could not cache the user group.
                // If this lookup also fails, a warning is logged and the null affiliate is passed
                // on to PopulateAffiliates.
                QlmUserGroup? affiliate = _cachedAffiliate;
                if (affiliate == null)
                {
                    try
                    {
                        QlmPortalApp portalApp = PortalApp;
                        string affiliateId = _cachedAffiliateID ?? string.Empty;
                        affiliate = portalApp.GetCachedUserGroup(affiliateId, PortalSession);
                    }
                    catch (Exception ex)
                    {
                        LogEvent(methodName, BlobArrayReader.GetInt32(518), QlmPortalApp.EventType.Warning, ClassName, string.Empty, $"Error resolving affiliate: {ex.Message}");
                    }
                }

                string orgErrorMessage = string.Empty;
                // Read before the list is rebuilt so that the choice can be restored afterwards.
                string? previousUserGroup = SelectedUserGroup;
                QlmPortal.QlmProducts products = new QlmPortal.QlmProducts(PortalApp);
                List<SelectListItem> affiliateItems = new List<SelectListItem>();
                // Failures come back through the out message instead of an exception, which is why
                // the message is checked right after the call.
                products.PopulateAffiliates(affiliateItems, affiliate, out orgErrorMessage);
                if (!string.IsNullOrEmpty(orgErrorMessage))
                {
                    LogEvent(methodName, BlobArrayReader.GetInt32(519), QlmPortalApp.EventType.Warning, ClassName, string.Empty, $"Error populating user groups: {orgErrorMessage}");
                }

                // Cleared and refilled in place, so the combo box keeps the same list object. This
                // differs from Customers, which is replaced.
                UserGroups.Clear();
                foreach (SelectListItem item in affiliateItems)
                {
                    // Only the item's Text is stored; its Value is not kept anywhere in this
                    // component.
                    UserGroups.Add(item.Text);
                }

                // Trace: with a previous choice of "B" and the list ["A","B"], the choice stays
                // "B". With a previous choice of "C", it becomes "A". With an empty list, "C" is
                // left as it was.
                if (!string.IsNullOrEmpty(previousUserGroup) && UserGroups.Contains(previousUserGroup))
                {
                    SelectedUserGroup = previousUserGroup;
                }
                else if (UserGroups.Count > 0)
                {
                    SelectedUserGroup = UserGroups[0];
                }

                LogEvent(methodName, BlobArrayReader.GetInt32(520), QlmPortalApp.EventType.Information, ClassName, string.Empty, $"Loaded {UserGroups.Count} user groups.");
                StateHasChanged();
            }
            catch (Exception ex)
            {
                LogEvent(methodName, BlobArrayReader.GetInt32(521), QlmPortalApp.EventType.Error, ClassName, string.Empty, ex.Message);
            }
        }

        /// <summary>
        /// Guards come first: with no record or a blank name, the method logs a warning and
        /// returns, and the popup stays open with no other feedback. Otherwise it normalises the
        /// inputs and calls UpdateOrganizationAsync. Only on success does it reset the form, which
        /// also closes the popup, and then notify the parent. On a false result or an exception it
        /// logs and returns, leaving the popup open with the user's edits.
        /// </summary>
        private async Task OnOkButtonClickAsync()
        {
            const string methodName = "QlmEditOrganizationControl.OnOkButtonClick";
            if (OrganizationToEdit == null)
            {
                LogEvent(methodName, BlobArrayReader.GetInt32(525), QlmPortalApp.EventType.Warning, ClassName, "", "OrganizationToEdit is null");
                return;
            }

            // A name made only of whitespace is rejected as well, not just null or empty.
            if (string.IsNullOrWhiteSpace(OrganizationName))
            {
                LogEvent(methodName, BlobArrayReader.GetInt32(526), QlmPortalApp.EventType.Warning, ClassName, "", "OrganizationName is empty");
                return;
            }

            try
            {
                LogEvent(methodName, BlobArrayReader.GetInt32(527), QlmPortalApp.EventType.Information, ClassName, "", $"OrganizationName='{OrganizationName}', PrimaryContactEmail='{PrimaryContactEmail}', SecondaryContactEmail='{SecondaryContactEmail}', SelectedUserGroup='{SelectedUserGroup}'");
                // Get values directly from model properties
                string primaryContact = PrimaryContactEmail ?? string.Empty;
                string secondaryContact = SecondaryContactEmail ?? string.Empty;
                // "None defined" is treated as no group. Traces: null gives "", "None defined"
                // gives "", and "A" gives "A".
                string userGroup = !string.IsNullOrEmpty(SelectedUserGroup) && SelectedUserGroup != "None defined"
                    ? SelectedUserGroup
                    : string.Empty;

                LogEvent(methodName, BlobArrayReader.GetInt32(528), QlmPortalApp.EventType.Information, ClassName, "", $"Primary='{primaryContact}', Secondary='{secondaryContact}', UserGroup='{userGroup}'");

                // The license flag is not on the form, so the record's current
                // AllowOrganizationUsersToAcquireLicenses value is sent back unchanged.
                bool updateResult = await UpdateOrganizationAsync(
                    OrganizationToEdit.OrganizationID,
                    OrganizationName,
                    primaryContact,
                    secondaryContact,
                    userGroup,
                    Domains,
                    Notes,
                    OrganizationToEdit.AllowOrganizationUsersToAcquireLicenses);
                // A false result covers both "no rows updated" and an exception caught inside
                // UpdateOrganizationAsync; both have already been logged there.
                if (updateResult == false)
                {
                    LogEvent(methodName, BlobArrayReader.GetInt32(530), QlmPortalApp.EventType.Error, ClassName, "", "Database update returned false");
                    return;
                }

                LogEvent(methodName, BlobArrayReader.GetInt32(529), QlmPortalApp.EventType.Information, ClassName, "", $"Update successful for: {OrganizationName}");

                // The form is reset, and the parent is asked to hide the popup, before
                // OnOrganizationUpdated is raised.
                await ResetFormAsync();
                await OnOrganizationUpdated.InvokeAsync();
            }
            catch (Exception ex)
            {
                LogEvent(methodName, BlobArrayReader.GetInt32(531), QlmPortalApp.EventType.Error, ClassName, "", $"Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Turns each contact email into the CustomerID of its first email record, builds a
        /// QlmOrganization and writes it with DbUpdateOrganization. Returns true only when at least
        /// one row was affected, and adds an audit entry only then. Trace: primary "a@x" whose
        /// first record has CustomerID 42, and an empty secondary, give contact IDs 42 and -1. Any
        /// exception is logged and returns false. Every call in the body is synchronous, so the
        /// returned task is already complete when the caller gets it back.
        /// </summary>
        private async Task<bool> UpdateOrganizationAsync(int orgId, string orgName, string primaryContact, string secondaryContact, string userGroup, string domains, string notes, bool allowOrganizationUsersToAcquireLicenses)
        {
            const string methodName = "UpdateOrganizationAsync";
            bool result = false;
            try
            {
                LogEvent(methodName, BlobArrayReader.GetInt32(533), QlmPortalApp.EventType.Information, ClassName, "", $"Update organization: {orgId}, Name={orgName}, Primary={primaryContact}, Secondary={secondaryContact}");
                // -1 means "no contact". The value is kept when the email is empty, no record is
                // found, or the CustomerID is null or DBNull.
                int primaryContactId = -1;
                int secondaryContactId = -1;
                // One context built from the portal connection string is shared by the manager and
                // the organization object for this call.
                QlmContext qlmContext = new QlmContext(PortalApp.connectionString);

                QlmOrganizationMgr organizationMgr = new QlmOrganizationMgr(qlmContext);
                // Same fallback as in PopulateUserGroups. The resolved affiliate, possibly null,
                // is handed to QlmEmails for both contact lookups.
                QlmUserGroup? affiliate = _cachedAffiliate;
                if (affiliate == null)
                {
                    try
                    {
                        affiliate = PortalApp.GetCachedUserGroup(_cachedAffiliateID ?? string.Empty, PortalSession);
                    }
                    catch (Exception ex)
                    {
                        LogEvent(methodName, BlobArrayReader.GetInt32(534), QlmPortalApp.EventType.Warning, ClassName, "", $"Exception: {ex.Message}");
                    }
                }

                if (!string.IsNullOrEmpty(primaryContact))
                {
                    LogEvent(methodName, BlobArrayReader.GetInt32(535), QlmPortalApp.EventType.Information, ClassName, "", $"Looking up organization for primary contact: {primaryContact}");
                    QlmPortal.QlmEmails primaryEmails = new QlmPortal.QlmEmails(PortalApp, affiliate);
                    DataTable dtThirdPartyOrganizationForPrimaryContact = primaryEmails.GetEmailRecord(primaryContact);
                    LogEvent(methodName, BlobArrayReader.GetInt32(536), QlmPortalApp.EventType.Information, ClassName, "", $"GetOrganization returned: {(dtThirdPartyOrganizationForPrimaryContact?.Rows.Count ?? 0)} rows for primary contact {primaryContact}");
                    // When several records match, only the first row's CustomerID is used.
                    if (dtThirdPartyOrganizationForPrimaryContact != null && dtThirdPartyOrganizationForPrimaryContact.Rows.Count >= 1)
                    {
                        object? oRow = dtThirdPartyOrganizationForPrimaryContact.Rows[0]["CustomerID"];
                        LogEvent(methodName, BlobArrayReader.GetInt32(537), QlmPortalApp.EventType.Information, ClassName, "", $"CustomerID value: {oRow}, Type: {oRow?.GetType().Name ?? "null"}, IsDBNull: {oRow == System.DBNull.Value}");
                        // Both null and DBNull are checked because a DataTable cell stores a
                        // missing value as DBNull. If the value cannot be converted,
                        // Convert.ToInt32 throws and the outer catch returns false.
                        if (oRow != null && oRow != System.DBNull.Value)
                        {
                            primaryContactId = Convert.ToInt32(oRow);
                            LogEvent(methodName, BlobArrayReader.GetInt32(538), QlmPortalApp.EventType.Information, ClassName, "", $"Third party organization ID for primary contact: {primaryContactId}");
                        }
                        else
                        {
                            LogEvent(methodName, BlobArrayReader.GetInt32(539), QlmPortalApp.EventType.Warning, ClassName, "", $"Organization not found for primary contact email: {primaryContact}");
                        }
                    }
                    else
                    {
                        LogEvent(methodName, BlobArrayReader.GetInt32(540), QlmPortalApp.EventType.Warning, ClassName, "", $"GetOrganization returned null or empty for primary contact email: {primaryContact}, rows: {(dtThirdPartyOrganizationForPrimaryContact?.Rows.Count ?? 0)}");
                    }
                }
                else
                {
                    LogEvent(methodName, BlobArrayReader.GetInt32(541), QlmPortalApp.EventType.Information, ClassName, "", "Primary contact is null or empty");
                }

                // Same lookup as for the primary contact, with its own QlmEmails instance and its
                // own -1 default.
                if (!string.IsNullOrEmpty(secondaryContact))
                {
                    LogEvent(methodName, BlobArrayReader.GetInt32(542), QlmPortalApp.EventType.Information, ClassName, "", $"Looking up organization for secondary contact: {secondaryContact}");
                    QlmPortal.QlmEmails secondaryEmails = new QlmPortal.QlmEmails(PortalApp, affiliate);
                    DataTable dtThirdPartyOrganizationForSecondaryContact = secondaryEmails.GetEmailRecord(secondaryContact);
                    LogEvent(methodName, BlobArrayReader.GetInt32(543), QlmPortalApp.EventType.Information, ClassName, "", $"GetOrganization returned: {(dtThirdPartyOrganizationForSecondaryContact?.Rows.Count ?? 0)} rows for secondary contact {secondaryContact}");
                    if (dtThirdPartyOrganizationForSecondaryContact != null && dtThirdPartyOrganizationForSecondaryContact.Rows.Count >= 1)
                    {
                        object? oRow = dtThirdPartyOrganizationForSecondaryContact.Rows[0]["CustomerID"];
                        LogEvent(methodName, BlobArrayReader.GetInt32(544), QlmPortalApp.EventType.Information, ClassName, "", $"CustomerID value: {oRow}, Type: {oRow?.GetType().Name ?? "null"}, IsDBNull: {oRow == System.DBNull.Value}");
                        if (oRow != null && oRow != System.DBNull.Value)
                        {
                            secondaryContactId = Convert.ToInt32(oRow);
                            LogEvent(methodName, BlobArrayReader.GetInt32(545), QlmPortalApp.EventType.Information, ClassName, "", $"Third party organization ID for secondary contact: {secondaryContactId}");
                        }
                        else
                        {
                            LogEvent(methodName, BlobArrayReader.GetInt32(546), QlmPortalApp.EventType.Warning, ClassName, "", $"Organization not found for secondary contact email: {secondaryContact}");
                        }
                    }
                    else
                    {
                        LogEvent(methodName, BlobArrayReader.GetInt32(547), QlmPortalApp.EventType.Warning, ClassName, "", $"GetOrganization returned null or empty for secondary contact email: {secondaryContact}, rows: {(dtThirdPartyOrganizationForSecondaryContact?.Rows.Count ?? 0)}");
                    }
                }
                else
                {
                    LogEvent(methodName, BlobArrayReader.GetInt32(548), QlmPortalApp.EventType.Information, ClassName, "", "Secondary contact is null or empty");
                }

                LogEvent(methodName, BlobArrayReader.GetInt32(549), QlmPortalApp.EventType.Information, ClassName, "", $"Creating QlmOrganization for update with OrganizationID={orgId}, ShortName={orgName}, ThirdPartyOrgID={primaryContactId}, ThirdPartyOrgID2={secondaryContactId}, UserGroup={userGroup}");

                // The constructor takes notes before domains, which is the reverse of this
                // method's parameter order, so keep the arguments in this order.
                QlmOrganization organizationForUpdate = new QlmOrganization(
                       qlmContext,
                       orgId,                // Organization ID
                       orgName,              // Organization Name
                       primaryContactId,     // Primary contact (ThirdPartyOrgID)
                       secondaryContactId,   // Secondary contact (ThirdPartyOrgID2)
                       userGroup,
                       notes,                // Notes
                       domains,              // Domains
                       allowOrganizationUsersToAcquireLicenses);   // AllowOrganizationUsersToAcquireLicenses
                LogEvent(methodName, BlobArrayReader.GetInt32(551), QlmPortalApp.EventType.Information, ClassName, "", $"QlmOrganization object created successfully for update, OrganizationID={orgId}");

                // The number of rows affected decides success; no exception is needed to signal
                // failure.
                int rows = organizationMgr.DbUpdateOrganization(organizationForUpdate);
                LogEvent(methodName, BlobArrayReader.GetInt32(552), QlmPortalApp.EventType.Information, ClassName, "", $"DbUpdateOrganization returned, rows affected: {rows}");

                // Zero or a negative count leaves result false and writes no audit entry.
                if (rows > 0)
                {
                    result = true;

                    // When the portal has no audit trail manager, the audit step is skipped and
                    // the update still counts as a success.
                    QlmAuditTrailMgr? auditTrailMgr = PortalApp.AuditTrailMgr;
                    if (auditTrailMgr != null)
                    {
                        string s = Convert.ToString(orgId);

                        StringBuilder sbUpdateDetails;
                        sbUpdateDetails = new StringBuilder();
                        // The audit text starts with the organization ID on its own line. Trace:
                        // ID 17 gives "17" followed by Environment.NewLine, then the change lines
                        // from UpdateOrganizationDescription.
                        sbUpdateDetails.AppendFormat("{0}{1}", s, Environment.NewLine);
                        sbUpdateDetails.Append(UpdateOrganizationDescription(orgName, primaryContact, secondaryContact, userGroup, domains, notes));

                        // The entry is credited to the session user, or to
                        // BaseUserProfile.DefaultUser when there is no session or profile.
                        auditTrailMgr.AddAuditTrailRecord(BlobArrayReader.GetInt32(553), QlmPortalNetCore.AuditEvents.AuditUpdateOrganizationCaption, sbUpdateDetails.ToString(), PortalSession?.UserProfile?.UserName ?? BaseUserProfile.DefaultUser);
                    }

                    LogEvent(methodName, BlobArrayReader.GetInt32(554), QlmPortalApp.EventType.Information, ClassName, "", $"Organization {orgName} updated, ThirdPartyOrgID={primaryContactId}, ThirdPartyOrgID2={secondaryContactId}");
                }
                else
                {
                    LogEvent(methodName, BlobArrayReader.GetInt32(555), QlmPortalApp.EventType.Error, ClassName, "", $"DbUpdateOrganization failed for OrganizationID={orgId}, ThirdPartyOrgID={primaryContactId}, ThirdPartyOrgID2={secondaryContactId}");
                }
            }
            catch (Exception ex)
            {
                LogEvent(methodName, BlobArrayReader.GetInt32(556), QlmPortalApp.EventType.Error, ClassName, "", $"DbUpdateOrganization Exception:{ex.Message}");
            }
            // Stays false unless the positive-row-count branch was reached.
            return result;
        }

        /// <summary>
        /// Builds the change part of the audit text by passing each field's label, original record
        /// value and new value to UpdateCheckChange, which writes into one shared StringBuilder.
        /// The order of these calls sets the order of the audit lines. With no record to compare
        /// against, the result is empty.
        /// </summary>
        private string UpdateOrganizationDescription(string newOrgName, string newPrimaryContact, string newSecondaryContact, string newUserGroup, string newDomains, string newNotes)
        {
            if (OrganizationToEdit == null)
            {
                return string.Empty;
            }
            // Passed by ref to each UpdateCheckChange call so every check writes into this same
            // builder.
            StringBuilder sb = new StringBuilder();

            UpdateCheckChange("SecondaryContactEmail", OrganizationToEdit.SecondaryContactEmail, newSecondaryContact, ref sb);
            UpdateCheckChange("SelectedUserGroup", OrganizationToEdit.UserGroupID, newUserGroup, ref sb);
            UpdateCheckChange("OrganizationName", OrganizationToEdit.OrganizationName, newOrgName, ref sb);
            UpdateCheckChange("Notes", OrganizationToEdit.Notes, newNotes, ref sb);
            UpdateCheckChange("PrimaryContactEmail", OrganizationToEdit.PrimaryContactEmail, newPrimaryContact, ref sb);
            UpdateCheckChange("Domains", OrganizationToEdit.Domains, newDomains, ref sb);
            return sb.ToString();
        }

        /// <summary>
        /// Looks up display text in QlmOrganizationsControlResources first. A result that is empty
        /// or equal to the key itself counts as missing, and any exception there is swallowed. The
        /// method then tries QlmCreateOrganizationControlResources and returns its result as is,
        /// which may be null or empty, or returns the key when that lookup throws. Trace: if the
        /// first lookup for "Notes.Caption" returns "Notes.Caption", the second lookup decides the
        /// text.
        /// </summary>
        private string? GetText(string key)
        {
            try
            {
                string text = QlmOrganizationsControlResources.GetString(key);
                // Comparing with the key treats a lookup that echoes its key as "not found" and
                // moves on to the second resource set.
                if (!string.IsNullOrEmpty(text) && text != key)
                {
                    return text;
                }
            }catch { }
            try
            { return QlmCreateOrganizationControlResources.GetString(key); }catch { return key; }
        }

        /// <summary>
        /// Saves nothing. It only clears the fields and asks the parent to hide the popup.
        /// </summary>
        private async Task CancelButtonClickHandler()
        {
            LogEvent("QlmEditOrganizationControl.CancelButtonClickHandler", BlobArrayReader.GetInt32(524), QlmPortalApp.EventType.Information, ClassName, "", "Cancel button clicked");
            await ResetFormAsync();
        }

        /// <summary>
        /// Handles the popup's own VisibleChanged. The form is reset only when the popup reports
        /// closing while the IsVisible parameter still says visible, such as after Escape. Opening
        /// reports are ignored, because showing the popup is driven by the parent's IsVisible.
        /// </summary>
        private async Task OnVisibleChangedAsync(bool isVisible)
        {
            // Checking IsVisible as well skips the reset when the parent has already hidden the
            // popup.
            if (!isVisible && IsVisible)
            {
                LogEvent("QlmEditOrganizationControl.OnVisibleChanged", BlobArrayReader.GetInt32(532), QlmPortalApp.EventType.Information, ClassName, "", "Popup closed, resetting form");
                await ResetFormAsync();
            }
        }

        /// <summary>
        /// Clears every bound field, raises IsVisibleChanged(false) so a parent that binds
        /// IsVisible can hide the popup, then re-renders. Customers, UserGroups and
        /// _lastDataVisible are left alone; the flag is cleared only when the parent passes
        /// IsVisible false back in.
        /// </summary>
        private async Task ResetFormAsync()
        {
            OrganizationName = string.Empty;
            // Null, not an empty string, matches the "no selection" value that
            // PopulateOrganizationData uses for missing emails.
            PrimaryContactEmail = null;
            SecondaryContactEmail = null;
            SelectedUserGroup = null;
            Domains = string.Empty;
            Notes = string.Empty;
            // Close the popup
            await IsVisibleChanged.InvokeAsync(false);
            // Requests a render after the callback, so the cleared fields show even if the parent
            // does not re-render this component.
            StateHasChanged();
        }
        #endregion
    }
    #endregion
    #region public partial class QlmEditOrganizationControl : ComponentBase
    public partial class QlmEditOrganizationControl : ComponentBase
    {
        #region Private Fields
        /// <summary>
        /// Passed as the category of every log entry written from this component.
        /// </summary>
        private const string ClassName = "QlmEditOrganizationControl";

        [Inject]
        private CustomerService CustomerService { get; set; } = default!;

        [Inject]
        private OrganizationService OrganizationService { get; set; } = default!;

        /// <summary>
        /// Supplies the connection string, the cached user-group lookup, the audit trail manager
        /// and the QlmProducts setup used here.
        /// </summary>
        [Inject]
        private QlmPortalApp PortalApp { get; set; } = default!;

        /// <summary>
        /// Paired with IsVisibleChanged in the Value/ValueChanged pattern, so a parent can bind it
        /// two-way. It is read on every parameter pass to decide whether to load.
        /// </summary>
        [Parameter]
        public bool IsVisible { get; set; }

        [Parameter]
        public EventCallback<bool> IsVisibleChanged { get; set; }

        /// <summary>
        /// Read-only source record. It gives the initial field values, the ID and license flag used
        /// at save time, and the original values compared for the audit text. Nothing in this
        /// component assigns to it.
        /// </summary>
        [Parameter]
        public OrganizationService.OrganizationRecord? OrganizationToEdit { get; set; }

        /// <summary>
        /// Raised only after a successful update and after the form has been reset.
        /// </summary>
        [Parameter]
        public EventCallback OnOrganizationUpdated { get; set; }

        /// <summary>
        /// Matched by the name "PortalSession". It may be null, and every use here goes through
        /// null-conditional access.
        /// </summary>
        [CascadingParameter(Name = "PortalSession")]
        public QlmPortalSession? PortalSession { get; set; }

        /// <summary>
        /// The name is never null; the contact and group fields are nullable because null is their
        /// "nothing selected" value.
        /// </summary>
        private string OrganizationName { get; set; } = string.Empty;
        private string? PrimaryContactEmail { get; set; }
        private string? SecondaryContactEmail { get; set; }
		private string? SelectedUserGroup { get; set; }
		private string Domains { get; set; } = string.Empty;
        private string Notes { get; set; } = string.Empty;
        /// <summary>
        /// Data for both contact combo boxes. It is replaced whole by PopulateCustomersAsync.
        /// </summary>
        private List<string> Customers { get; set; } = new List<string>();
        /// <summary>
        /// Data for the user-group combo box. PopulateUserGroups clears and refills it in place.
        /// </summary>
        private List<string> UserGroups { get; set; } = new List<string>();

		// Cached affiliate/user-group lookups
		private string? _cachedAffiliateID;
		/// <summary>
		/// Null when the lookup in OnInitialized failed or found nothing. The load and save paths
		/// then try the lookup again without storing the result here.
		/// </summary>
		private QlmUserGroup? _cachedAffiliate;

        /// <summary>
        /// True from a completed load until a parameter pass arrives with IsVisible false.
        /// </summary>
        private bool _lastDataVisible;

        /// <summary>
        /// Passes every argument unchanged to the shared QlmPortal logger. Every call in this
        /// component passes an empty user argument.
        /// </summary>
        private static void LogEvent(string source, int eventID, QlmPortalApp.EventType eventType, string category, string user, string details) {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(source, eventID, eventType, category, user, details);
        }

        #endregion

        /// <summary>
        /// Renders one DxPopup whose body holds the six editors and the OK and Cancel buttons,
        /// followed by the style block. Each editor is bound two-way to its field through a value,
        /// a change callback and an expression. The sequence numbers must stay fixed per position
        /// so Blazor can diff renders correctly.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<DevExpress.Blazor.DxPopup>(0);
            // Visible is passed one way from the parameter. Closing from inside the popup comes
            // back through VisibleChanged to OnVisibleChangedAsync.
            __builder.AddComponentParameter(1, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(IsVisible));
            __builder.AddComponentParameter(2, "VisibleChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, new System.Func<System.Boolean,System.Threading.Tasks.Task>(OnVisibleChangedAsync))));
            // The caption is looked up through GetText again on every render.
            __builder.AddComponentParameter(3, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetText("GridViewOrganizationsResource1.SettingsText.PopupEditFormCaption")));
            __builder.AddComponentParameter(4, "Width", "500px");
            __builder.AddComponentParameter(5, "MinWidth", "450px");
            __builder.AddComponentParameter(6, "Height", "550px");
            // The CSS min() caps the height on short windows. Trace: an 800px-tall viewport gives
            // min(600px, 680px) = 600px, and a 600px-tall one gives 510px.
            __builder.AddComponentParameter(7, "MaxHeight", "min(600px, 85vh)");
            // With Escape enabled and the close button hidden, the popup closes only through
            // Escape, OK or Cancel.
            __builder.AddComponentParameter(8, "CloseOnEscape", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder.AddComponentParameter(9, "ShowCloseButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            __builder.AddComponentParameter(10, "AllowResize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder.AddComponentParameter(11, "AllowDrag", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder.AddComponentParameter(12, "BodyCssClass", "edit-organization-popup-body");
            // The element-info context is not used by the body.
            __builder.AddAttribute(13, "BodyContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment<DevExpress.Blazor.IPopupElementInfo>)((context) => (__builder2) => {
                __builder2.OpenElement(14, "div");
                __builder2.AddAttribute(15, "class", "edit-organization-content");
                __builder2.AddAttribute(16, "b-n16bdd62er");
                __builder2.OpenElement(17, "div");
                __builder2.AddAttribute(18, "class", "organization-form-fields");
                __builder2.AddAttribute(19, "b-n16bdd62er");
                __builder2.OpenElement(20, "div");
                __builder2.AddAttribute(21, "class", "form-group");
                __builder2.AddAttribute(22, "b-n16bdd62er");
                __builder2.OpenElement(23, "label");
                __builder2.AddAttribute(24, "class", "form-label");
                __builder2.AddAttribute(25, "for", "org-name");
                __builder2.AddAttribute(26, "b-n16bdd62er");
                __builder2.AddContent(27, GetText("Organization.Caption"));
                __builder2.AddContent(28, ":");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(29, "\r\n                    ");
                __builder2.OpenComponent<DevExpress.Blazor.DxTextBox>(30);
                __builder2.AddComponentParameter(31, "Id", "org-name");
                __builder2.AddComponentParameter(32, "CssClass", "form-input");
                __builder2.AddComponentParameter(33, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(OrganizationName));
                // Each text change writes straight into OrganizationName, so OK reads the current
                // text without any extra step.
                __builder2.AddComponentParameter(34, "TextChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.String>(this, __value => OrganizationName = __value, OrganizationName))));
                __builder2.AddComponentParameter(35, "TextExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => OrganizationName));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(36, "\r\n\r\n                ");
                __builder2.OpenElement(37, "div");
                __builder2.AddAttribute(38, "class", "form-group");
                __builder2.AddAttribute(39, "b-n16bdd62er");
                __builder2.OpenElement(40, "label");
                __builder2.AddAttribute(41, "class", "form-label");
                __builder2.AddAttribute(42, "for", "primary-contact");
                __builder2.AddAttribute(43, "b-n16bdd62er");
                __builder2.AddContent(44, GetText("PrimaryContact.Caption"));
                __builder2.AddContent(45, ":");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(46, "\r\n                    ");
                // AllowUserInput false limits the primary contact to emails already in Customers.
                // The clear button lets the user set it back to null, which becomes an empty
                // string and contact ID -1 on save.
                __builder2.OpenComponent<DevExpress.Blazor.DxComboBox<System.String, System.String>>(47);
                __builder2.AddComponentParameter(48, "Data", Customers);
                __builder2.AddComponentParameter(49, "Id", "primary-contact");
                __builder2.AddComponentParameter(50, "CssClass", "form-input");
                __builder2.AddComponentParameter(51, "AllowUserInput", false);
                __builder2.AddComponentParameter(52, "ClearButtonDisplayMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.DataEditorClearButtonDisplayMode>(DevExpress.Blazor.DataEditorClearButtonDisplayMode.Auto));
                __builder2.AddComponentParameter(53, "SearchMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ListSearchMode>(DevExpress.Blazor.ListSearchMode.AutoSearch));
                __builder2.AddComponentParameter(54, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(PrimaryContactEmail));
                __builder2.AddComponentParameter(55, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.String>(this, __value => PrimaryContactEmail = __value, PrimaryContactEmail))));
                __builder2.AddComponentParameter(56, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => PrimaryContactEmail));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(57, "\r\n\r\n                ");
                __builder2.OpenElement(58, "div");
                __builder2.AddAttribute(59, "class", "form-group");
                __builder2.AddAttribute(60, "b-n16bdd62er");
                __builder2.OpenElement(61, "label");
                __builder2.AddAttribute(62, "class", "form-label");
                __builder2.AddAttribute(63, "for", "secondary-contact");
                __builder2.AddAttribute(64, "b-n16bdd62er");
                __builder2.AddContent(65, GetText("SecondaryContact.Caption"));
                __builder2.AddContent(66, ":");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(67, "\r\n                    ");
                // Draws from the same Customers list as the primary contact, so one email can be
                // chosen for both.
                __builder2.OpenComponent<DevExpress.Blazor.DxComboBox<System.String, System.String>>(68);
                __builder2.AddComponentParameter(69, "Data", Customers);
                __builder2.AddComponentParameter(70, "Id", "secondary-contact");
                __builder2.AddComponentParameter(71, "CssClass", "form-input");
                __builder2.AddComponentParameter(72, "AllowUserInput", false);
                __builder2.AddComponentParameter(73, "ClearButtonDisplayMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.DataEditorClearButtonDisplayMode>(DevExpress.Blazor.DataEditorClearButtonDisplayMode.Auto));
                __builder2.AddComponentParameter(74, "SearchMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ListSearchMode>(DevExpress.Blazor.ListSearchMode.AutoSearch));
                __builder2.AddComponentParameter(75, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(SecondaryContactEmail));
                __builder2.AddComponentParameter(76, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.String>(this, __value => SecondaryContactEmail = __value, SecondaryContactEmail))));
                __builder2.AddComponentParameter(77, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => SecondaryContactEmail));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(78, "\r\n\r\n                ");
                __builder2.OpenElement(79, "div");
                __builder2.AddAttribute(80, "class", "form-group");
                __builder2.AddAttribute(81, "b-n16bdd62er");
                __builder2.OpenElement(82, "label");
                __builder2.AddAttribute(83, "class", "form-label");
                __builder2.AddAttribute(84, "for", "user-group");
                __builder2.AddAttribute(85, "b-n16bdd62er");
                __builder2.AddContent(86, GetText("UserGroup.Caption"));
                __builder2.AddContent(87, ":");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(88, "\r\n                    ");
                // Virtual rendering keeps a long list of group names responsive. The value starts
                // as the record's group text, set by PopulateOrganizationData.
                __builder2.OpenComponent<DevExpress.Blazor.DxComboBox<System.String, System.String>>(89);
                __builder2.AddComponentParameter(90, "Data", UserGroups);
                __builder2.AddComponentParameter(91, "Id", "user-group");
                __builder2.AddComponentParameter(92, "CssClass", "form-input");
                __builder2.AddComponentParameter(93, "AllowUserInput", false);
                __builder2.AddComponentParameter(94, "ClearButtonDisplayMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.DataEditorClearButtonDisplayMode>(DevExpress.Blazor.DataEditorClearButtonDisplayMode.Auto));
                __builder2.AddComponentParameter(95, "ListRenderMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ListRenderMode>(DevExpress.Blazor.ListRenderMode.Virtual));
                __builder2.AddComponentParameter(96, "SearchMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ListSearchMode>(DevExpress.Blazor.ListSearchMode.AutoSearch));
                __builder2.AddComponentParameter(97, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(SelectedUserGroup));
                __builder2.AddComponentParameter(98, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.String>(this, __value => SelectedUserGroup = __value, SelectedUserGroup))));
                __builder2.AddComponentParameter(99, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => SelectedUserGroup));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(100, "\r\n\r\n                ");
                __builder2.OpenElement(101, "div");
                __builder2.AddAttribute(102, "class", "form-group");
                __builder2.AddAttribute(103, "b-n16bdd62er");
                __builder2.OpenElement(104, "label");
                __builder2.AddAttribute(105, "class", "form-label");
                __builder2.AddAttribute(106, "for", "domains");
                __builder2.AddAttribute(107, "b-n16bdd62er");
                __builder2.AddContent(108, GetText("Domains.Caption"));
                __builder2.AddContent(109, ":");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(110, "\r\n                    ");
                __builder2.OpenComponent<DevExpress.Blazor.DxTextBox>(111);
                __builder2.AddComponentParameter(112, "Id", "domains");
                __builder2.AddComponentParameter(113, "CssClass", "form-input");
                __builder2.AddComponentParameter(114, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Domains));
                __builder2.AddComponentParameter(115, "TextChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.String>(this, __value => Domains = __value, Domains))));
                __builder2.AddComponentParameter(116, "TextExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => Domains));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(117, "\r\n\r\n                ");
                __builder2.OpenElement(118, "div");
                __builder2.AddAttribute(119, "class", "form-group");
                __builder2.AddAttribute(120, "b-n16bdd62er");
                __builder2.OpenElement(121, "label");
                __builder2.AddAttribute(122, "class", "form-label");
                __builder2.AddAttribute(123, "for", "notes");
                __builder2.AddAttribute(124, "b-n16bdd62er");
                __builder2.AddContent(125, GetText("Notes.Caption"));
                __builder2.AddContent(126, ":");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(127, "\r\n                    ");
                __builder2.OpenComponent<DevExpress.Blazor.DxMemo>(128);
                __builder2.AddComponentParameter(129, "Id", "notes");
                // Five visible rows; the text itself is not limited in length here.
                __builder2.AddComponentParameter(130, "Rows", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(5));
                __builder2.AddComponentParameter(131, "CssClass", "form-input");
                __builder2.AddComponentParameter(132, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Notes));
                __builder2.AddComponentParameter(133, "TextChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.String>(this, __value => Notes = __value, Notes))));
                __builder2.AddComponentParameter(134, "TextExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => Notes));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(135, "\r\n\r\n            \r\n            ");
                __builder2.OpenElement(136, "div");
                __builder2.AddAttribute(137, "class", "form-buttons");
                __builder2.AddAttribute(138, "b-n16bdd62er");
                __builder2.OpenComponent<DevExpress.Blazor.DxButton>(139);
                // The button caption key is looked up in both resource sets by GetText. The click
                // runs the full validate, save and close path.
                __builder2.AddComponentParameter(140, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetText("btnOkCreateOrganizationResource.Text")));
                __builder2.AddComponentParameter(141, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Primary));
                __builder2.AddComponentParameter(142, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnOkButtonClickAsync)));
                __builder2.AddComponentParameter(143, "CssClass", "edit-org-btn-ok");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(144, "\r\n                ");
                __builder2.OpenComponent<DevExpress.Blazor.DxButton>(145);
                __builder2.AddComponentParameter(146, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetText("btnCancelCreateOrganizationResource.Text")));
                __builder2.AddComponentParameter(147, "RenderStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DevExpress.Blazor.ButtonRenderStyle>(DevExpress.Blazor.ButtonRenderStyle.Secondary));
                // Cancel runs only the reset-and-close path.
                __builder2.AddComponentParameter(148, "Click", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CancelButtonClickHandler)));
                __builder2.AddComponentParameter(149, "CssClass", "edit-org-btn-cancel");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(150, "\r\n\r\n");
            // The 140px first column of .form-group lines the labels up, and
            // .organization-form-fields scrolls once the fields grow past 400px tall.
            __builder.AddMarkupContent(151, "<style b-n16bdd62er>\r\n    .edit-organization-popup-body {\r\n        padding: 20px;\r\n    }\r\n\r\n    .edit-organization-content {\r\n        display: flex;\r\n        flex-direction: column;\r\n        gap: 20px;\r\n    }\r\n\r\n    .organization-form-fields {\r\n        overflow-y: auto;\r\n        max-height: 400px; /* Adjust based on your design */\r\n    }\r\n\r\n    .form-group {\r\n        display: grid;\r\n        grid-template-columns: 140px 1fr;\r\n        align-items: center;\r\n        gap: 10px;\r\n    }\r\n\r\n    .form-label {\r\n        font-weight: 500;\r\n        font-size: 14px;\r\n        text-align: left;\r\n        padding-right: 10px;\r\n        white-space: nowrap;\r\n    }\r\n\r\n    .form-input {\r\n        width: 100%;\r\n    }\r\n\r\n    .form-buttons {\r\n        display: flex;\r\n        justify-content: flex-end;\r\n        gap: 10px;\r\n        margin-top: 10px;\r\n        padding-top: 15px;\r\n        grid-column: 1 / -1;\r\n    }\r\n\r\n    .edit-org-btn-ok,\r\n    .edit-org-btn-cancel {\r\n        min-width: 80px;\r\n    }\r\n</style>");
        }
    }
    #endregion
}
