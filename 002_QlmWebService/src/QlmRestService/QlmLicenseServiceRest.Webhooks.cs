/*
 * Computes maintenance plan end dates, counts the user accounts a portal license allows, adds or
 * updates customer records, and posts customer and license webhooks for the REST service.
 * AddNewUser is the main path. It looks the customer up by email under lockSettings and may match
 * or auto-create an organization. It then either updates the existing record through UpdateUserEx4
 * or inserts a new one, and may create a portal user account sized by GetPortalLicenseCount.
 * SendCustomerRowWebhook copies a database row into a QlmCustomerInfo for InvokeCustomerWebhook,
 * which, like InvokeLicenseWebhook, stamps the event on the payload and rereads retry and
 * secret-key settings on every call. Issued-key counts change only under lockIssuedKeys.
 */
using System;
using System.Collections;
using QlmLicenseLib;
using CalneLio;
using QlmServerHelper;
using QlmServerUtils;
using IsUtils;
using QLM.Internal;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Returns the maintenance plan expiry date
        /// </summary>
        /// <param name="qlmContext">The run-time context of this application.</param>
        /// <param name="hashArguments">Optional arguments in JSON format</param>
        /// <param name="qcs">A reference to the CloudStore profile object</param>
        /// <param name="maintenancePlan">Whether a maintenance plan is requested</param>
        /// <param name="expiryDate">This license expiry date if it is a subscription, otherwise pass IsDate.MinAspValue</param>
        /// <param name="licenseModel">The license model</param>
        /// <returns></returns>
        private static DateTime? ComputeLicenseExpiry(QlmContext qlmContext, Hashtable hashArguments, Brilanor.ECommerceProvider qcs, bool maintenancePlan, DateTime expiryDate, int licenseModel)
        {
            // Stays null unless the maintenance block below runs or the license-expiry alignment
            // applies, so a null return means neither case produced a date.
            DateTime? dtMP = null;

            try
            {
                // Three-state flag. IsNotSet means neither maintenancePlan nor the arguments table
                // asked for a maintenance date, and only that state allows aligning to the license
                // expiry near the end.
                IsBool isDebugMode = IsBool.IsNotSet;

                // Keeps -1 whenever the maintenance block is skipped, and is then logged as -1.
                int maintenancePlanDuration = -1;

                // A requested maintenance plan forces the period calculation even when the profile
                // object has no plan of its own or is null.
                if (maintenancePlan)
                {
                    isDebugMode = IsBool.IsTrue;
                }

                // Reading the flag is isolated so that a bad value only logs, leaving the flag as
                // set from maintenancePlan.
                try
                {
                    if (hashArguments != null && hashArguments.ContainsKey(StringTable.GetResourceString(506541)))
                    {
                        // The value must be a boxed int, or the cast throws into the catch below
                        // and the earlier flag is kept. When the cast succeeds, this value
                        // replaces whatever maintenancePlan produced, in either direction.
                        isDebugMode = new IsBool((int)hashArguments[StringTable.GetResourceString(506541)]);
                        // Both log entries only record whether the arguments carried the flag.
                        // Nothing here changes the computation.
                        LogEvent(qlmContext, StringTable.GetResourceString(506509), 1925, QlmEventType.Information, StringTable.GetResourceString(506221), string.Empty, StringTable.GetResourceString(506186));
                    }
                    else
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(506509), 1930, QlmEventType.Information, StringTable.GetResourceString(506221), string.Empty, StringTable.GetResourceString(506146));
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, StringTable.GetResourceString(506509), 1935, QlmEventType.Information, StringTable.GetResourceString(506221), string.Empty, StringTable.GetResourceString(506358) + ex.Message);
                }

                // Get the maintenance period in days
                if ((qcs != null && qcs.MaintenancePlan != 0) || isDebugMode == IsBool.IsTrue)
                {
                    // Base period in days: the server property, with the application setting
                    // maintenancePlanPeriodInDays passed as its default value.
                    maintenancePlanDuration = GetServerProperty(qlmContext, StringTable.GetResourceString(505878), QlmWebService.Properties.Settings.Default.maintenancePlanPeriodInDays);

                    // Get length of maintenance from the calling arguments
                    if (hashArguments != null && hashArguments.ContainsKey(StringTable.GetResourceString(506106)))
                    {
                        // A non-numeric value throws in Convert.ToInt32 and is ignored. A zero or
                        // negative count is also ignored, so only a positive number replaces the
                        // server period.
                        try
                        {
                            int tempDays = Convert.ToInt32(hashArguments[StringTable.GetResourceString(506106)]);
                            if (tempDays > 0)
                            {
                                maintenancePlanDuration = tempDays;
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Get length of maintenance from the calling arguments
                    if (hashArguments != null && hashArguments.ContainsKey(StringTable.GetResourceString(506062)))
                    {
                        // Read after the previous key, so when both keys hold positive values this
                        // one wins. Example: 365 under the first key and 30 under this one leaves
                        // a 30-day period.
                        try
                        {
                            int tempDays = Convert.ToInt32(hashArguments[StringTable.GetResourceString(506062)]);
                            if (tempDays > 0)
                            {
                                maintenancePlanDuration = tempDays;
                            }
                        }
                        catch
                        {
                        }
                    }

                    // The period counts from the current UTC time, not from any license date.
                    // Example: a 365-day period gives the moment 365 days after now, in UTC.
                    DateTime dtStartMP = DateTime.UtcNow;
                    dtMP = dtStartMP.AddDays(maintenancePlanDuration);

                    // A custom end date can only extend the computed one. An earlier custom date
                    // is discarded.
                    if (hashArguments != null && hashArguments.ContainsKey(StringTable.GetResourceString(506045)))
                    {
                        try
                        {
                            // The value must be a boxed DateTime. Any other type throws and is
                            // ignored, keeping the computed date.
                            DateTime dtCustomMainPlan = (DateTime)hashArguments[StringTable.GetResourceString(506045)];
                            if (dtCustomMainPlan > dtMP)
                            {
                                dtMP = dtCustomMainPlan;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // Alignment is considered only when nothing requested a maintenance plan. It can
                // then set a date even though the block above did not run and dtMP was still null.
                if (isDebugMode == IsBool.IsNotSet)
                {
                    // If a license expiry date was explicitly defined in calling parameters
                    if (expiryDate != IsDate.MinAspValue && (QlmLicense.IsLicenseModelSubscriptionLicense((ELicenseModel)licenseModel) || QlmLicense.IsLicenseModelTrialLicense((ELicenseModel)licenseModel)))
                    {
                        // Reached only for an explicit expiry on a subscription or trial model.
                        // This server property, passed false as its default, then decides whether
                        // the maintenance date simply equals the license expiry. If it is off,
                        // dtMP keeps its earlier value.
                        bool alignWithLicenseExpiry = GetServerProperty(qlmContext, StringTable.GetResourceString(506034), false);
                        if (alignWithLicenseExpiry)
                        {
                            dtMP = expiryDate;
                        }
                    }
                }

                // The logged text includes the customer email only when the profile object exists.
                // A null dtMP formats as an empty value in string.Format.
                string maintenanceText = string.Empty;
                if (qcs != null)
                {
                    maintenanceText = string.Format(StringTable.GetResourceString(505990), qcs.CustomerEmail, maintenancePlanDuration.ToString(), dtMP);
                }
                else
                {
                    maintenanceText = string.Format(StringTable.GetResourceString(507710), maintenancePlanDuration.ToString(), dtMP);
                }
                LogEvent(qlmContext, StringTable.GetResourceString(506509), 9240, QlmEventType.Information, StringTable.GetResourceString(506221), string.Empty, maintenanceText);
            }
            catch (Exception ex)
            {
                // Any failure is logged and not thrown. The date computed up to that point,
                // possibly null, is still returned.
                LogEvent(qlmContext, StringTable.GetResourceString(506509), 9235, QlmEventType.Error, StringTable.GetResourceString(506221), string.Empty, ex.Message);
            }

            return dtMP;
        }

        /// <summary>
        /// Returns the number of user accounts allowed by the portal license
        /// </summary>
        /// <param name="qlmContext">The run-time context of this application.</param>
        /// <param name="errorMessage">Returns an error message, if one is available</param>
        /// <returns></returns>
        internal static int GetPortalLicenseCount(QlmServerHelper.QlmContext qlmContext, out string errorMessage)
        {
            LicenseCheck lc;
            string prodName;
            string prodVersion;
            // Zero is the failure value. AddNewUser reads a zero count as having no usable portal
            // license.
            int maxNumLicenses = 0;

            // The same LicenseCheck supplies the server computer ID and then validates the portal
            // license against it.
            lc = new QLM.Internal.LicenseCheck(false, false, false);
            errorMessage = string.Empty;

            // Missing portal license keys and an invalid license both return 0, and each sets its
            // own resource message in errorMessage.
            if (TryGetPortalLicenseKeys(qlmContext, out prodName, out prodVersion))
            {
                string serverComputerID = GetServerComputerID(QlmContext.GetCurrentContext(qlmContext), lc);
                // The two trailing outputs are discarded; only the validity flag is used.
                bool validLic = lc.ValidatePortalLicense(prodName, prodVersion, serverComputerID, QlmWebService.Properties.Settings.Default.affiliatesPortalCompatibility, out _, out _);
                if (validLic)
                {
                    // The count is an integer product property of the validated license, with 100
                    // passed as the default value.
                    maxNumLicenses = lc.GetIntProductProperty(prodName, StringTable.GetResourceString(507414), StringTable.GetResourceString(507630), 100);
                }
                else
                {
                    errorMessage = GetResource(StringTable.GetResourceString(507585));
                }
            }
            else
            {
                errorMessage = GetResource(StringTable.GetResourceString(507560));
            }

            return maxNumLicenses;
        }

        /// <summary>
        /// Adds a new user to the database. If the user already exists in the database, by default it will attempt to update
        /// the information unless the updateIfExists flag is set to false. Returns the customer id of the new user or -1
        /// if the user already exists.
        /// </summary>
        /// <param name="qlmContext">The run-time context of this application.</param>
        /// <param name="ci">Customer information.</param>
        /// <param name="currentEmail">Use when updating an existing user when the updateIfExists is set to true</param>
        /// <param name="updateIfExists">If the record exist, update the fields with the new data</param>
        /// <param name="createUserAccount">If the record does not exist, create a user account if this flag is true</param>
        /// <param name="isResult">If the user already exists, set isResult.UpdateStatus to Exists.</param>
        /// <param name="userUpdated">Whether the user was updated</param>        
        /// <param name="errorMessage">Returns an error message, if one is available</param>
        /// <returns>1 if user was added/updated successfully, -1 otherwise</returns>
        public static int AddNewUser(QlmContext qlmContext, IQlmCustomerInfo ci, string currentEmail, bool updateIfExists, bool createUserAccount, Brilanor.IsResult isResult, out bool userUpdated, out string errorMessage)
        {
            // -1 is the failure result. The lookup below replaces it: -1 again ends the call, -2
            // marks an email with no record, and any other value is an existing customer.
            int customerID = -1;
            errorMessage = string.Empty;
            userUpdated = false; ;

            try
            {
                // Without updateIfExists, currentEmail is discarded so that the lookup uses the
                // new email.
                if (!updateIfExists)
                {
                    currentEmail = string.Empty;
                }

                // The lookup therefore uses currentEmail only when updating with a non-empty
                // currentEmail, and ci.Email otherwise. Example: an update passing the old email
                // finds the record by it, then rewrites the record with ci.Email.
                if (string.IsNullOrEmpty(currentEmail) || !updateIfExists)
                {
                    currentEmail = ci.Email;
                }

                // Logging failures are swallowed so that they cannot stop the add.
                try
                {
                    string message = string.Format("Name={0}, Email={1}, OrganizationID={2}, UpdateIfExists={3}", new object[] { ci.FullName, ci.Email, ci.OrganizationID, updateIfExists });
                    LogEvent(qlmContext, "QlmRestApi", 1480, QlmEventType.Information, "AddNewUser", string.Empty, message);
                }
                catch
                {
                }

                // If the new user has no email then exit early
                if (string.IsNullOrEmpty(ci.Email))
                {
                    // An empty email returns -1 with error 1902 before any lookup or lock is
                    // taken.
                    errorMessage = GetResource("Res_CustomerNoEmail");
                    if (isResult != null)
                    {
                        isResult.WriteError(errorMessage, 1902);
                    }

                    return customerID;
                }

                bool customerCreated = false;
                // Lookup, organization creation and the last-ID-plus-one insert all run while
                // holding lockSettings. Two concurrent adds that take this lock therefore cannot
                // read the same last customer ID.
                lock (lockSettings)
                {
                    string existingAffiliate = string.Empty;
                    CalneLio.CustomersDs.CustomersRow row = null;
                    // Set only when this call creates an organization. After the customer insert
                    // it links the new customer to that organization.
                    int madeOrganizationID = -1;

                    // The row is filled only when a record is found. Its creating affiliate
                    // decides below whether this caller may update it.
                    customerID = FindUserByEmail(currentEmail, ref row, null);

                    if ((row != null) && !row.IsCreatedByAffiliateNull())
                    {
                        existingAffiliate = row.CreatedByAffiliate;
                    }

                    // -1 from the lookup ends the call with error 1903, while -2 carries on to the
                    // insert path.
                    if (customerID == -1)
                    {
                        errorMessage = GetResource("Res_CustomerCannotUpdateNoneUser");
                        if (isResult != null)
                        {
                            isResult.WriteError(errorMessage, 1903);
                        }

                        return customerID;
                    }

                    // If the customer org Id is -1 or -2, locate the org Id based on the email address
                    if (ci.OrganizationID == -2 || ci.OrganizationID == -1)
                    {
                        // Locate the organization ID
                        QlmOrganization qlmOrg = MatchOrganizationByDomain(string.Empty, ci.Email, true, false);
                        // A match replaces the -1 or -2 marker with a real ID. That also skips the
                        // auto-create block below, which requires -2.
                        if (qlmOrg != null)
                        {
                            ci.OrganizationID = qlmOrg.OrganizationID;
                        }

                        LogEvent(qlmContext, "QlmRestApi", 9325, QlmEventType.Information, "AddNewUser", string.Empty, string.Format("Found organization {0} for company {1} and email {2}", ci.OrganizationID, ci.Company, ci.Email));
                    }

                    // An update is allowed only with updateIfExists, and only when the caller's
                    // affiliate matches the record's creator, is empty, or is "none" in any letter
                    // case. Example: a record created by affiliate A accepts updates from A or
                    // none, but not from B.
                    bool mayUpdate = updateIfExists && (QlmUserGroup.Compare(existingAffiliate, ci.CreatedByAffiliate) || string.Compare(ci.CreatedByAffiliate, "none", true) == 0 || string.IsNullOrEmpty(ci.CreatedByAffiliate));
                    // Create an organization and associate it to the customer
                    if (ci.OrganizationID == -2 && (customerID == -2 || mayUpdate))
                    {
                        // Auto-create runs only while the ID is still -2 and the customer is
                        // either new or may be updated.
                        LogEvent(qlmContext, "QlmRestApi", 9326, QlmEventType.Information, "AddNewUser", string.Empty, string.Format("Organization set to autocreate for company {0} and email {1}", ci.Company, ci.Email));
                        // A company name is required, and emails flagged by IsBlockedEmailProvider
                        // are skipped, leaving the ID at -2.
                        if (!string.IsNullOrEmpty(ci.Company) && !IsBlockedEmailProvider(qlmContext, ci.Email))
                        {
                            QlmOrganizationMgr qlmOrgMgr = new QlmOrganizationMgr(qlmContext);
                            // Organizations are loaded from the database here, so these lookups
                            // see organizations added by earlier calls.
                            qlmOrgMgr.LoadFromDb();

                            // This first lookup passes no company and so matches on the email
                            // alone. A hit is used only if CheckDomainMatch confirms it; otherwise
                            // the ID stays -2.
                            QlmOrganization qlmOrgLookup = qlmOrgMgr.FindMatchingDomain(string.Empty, ci.Email, true, false);
                            if (qlmOrgLookup != null)
                            {
                                // Lookup organization by the email address only
                                // If the domains match, associate this org to the user
                                if (qlmOrgLookup.CheckDomainMatch(ci.Email, true) == true)
                                {
                                    ci.OrganizationID = qlmOrgLookup.OrganizationID;
                                    LogEvent(qlmContext, "QlmRestApi", 9328, QlmEventType.Information, "AddNewUser", string.Empty, string.Format("Associating existing organization ID {0} to user {1} because of a domain match.", ci.OrganizationID, ci.Email));
                                }
                                else
                                {
                                    LogEvent(qlmContext, "QlmRestApi", 9329, QlmEventType.Information, "AddNewUser", string.Empty, string.Format("The organization ID {0} cannot be associated to user {1} because the domain does not match.", ci.OrganizationID, ci.Email));
                                }
                            }
                            else
                            {
                                // Lookup organization by email and company
                                QlmOrganization qlmOrg = qlmOrgMgr.FindMatchingDomain(ci.Company, ci.Email, true, false);
                                // A new organization is created only when neither lookup finds
                                // one. A company match without a domain match leaves the ID at -2,
                                // so the customer is stored without an organization.
                                if (qlmOrg == null)
                                {
                                    // Not found, proceed to create a new org
                                    LogEvent(qlmContext, "QlmRestApi", 9331, QlmEventType.Information, "AddNewUser", string.Empty, string.Format("No organization was found that matches the company {0} and the email {1}. A new organization will be created.", ci.Company, ci.Email));

                                    string AppScopeData = string.Empty;
                                    // The current customerID is recorded as the organization's
                                    // creator. On the insert path this is still the -2 lookup
                                    // result: the insert below names the new number once it is given.
                                    ci.OrganizationID = madeOrganizationID = qlmOrgMgr.DbAddOrganization(new QlmOrganization(qlmContext, -1, ci.Company, customerID, -1, ci.CreatedByAffiliate, string.Empty, AppScopeData, false));

                                    RefreshOrganizationsLastUpdate(qlmContext);
                                }
                                else
                                {
                                    LogEvent(qlmContext, "QlmRestApi", 9332, QlmEventType.Information, "AddNewUser", string.Empty, string.Format("Organization {0} already exists but cannot be associated to user {1} because the domain does not match.", qlmOrg.OrganizationName, ci.Email));
                                }
                            }

                            LogEvent(qlmContext, "QlmRestApi", 9330, QlmEventType.Information, "AddNewUser", string.Empty, string.Format("Created organization {0} for company {1}", ci.OrganizationID, ci.Company));
                        }
                        else
                        {
                            LogEvent(qlmContext, "QlmRestApi", 9327, QlmEventType.Information, "AddNewUser", string.Empty, string.Format("Skipping organization creation because either company name {0} is not set or the email address {1} was flagged as a special email.", ci.Company, ci.Email));
                        }
                    }

                    // Any ID other than -2 reaching here is an existing customer, because -1
                    // returned earlier.
                    if (customerID != -2)
                    {
                        LogEvent(qlmContext, "QlmRestApi", 9570, QlmEventType.Information, "AddNewUser", string.Empty, string.Format("CustomerID {0} exists already.", customerID));

                        // With updateIfExists but no affiliate permission, userUpdated stays false
                        // and the call reports that the customer already exists.
                        if (updateIfExists)
                        {
                            if (mayUpdate)
                            {
                                LogEvent(qlmContext, "QlmRestApi", 9575, QlmEventType.Information, "AddNewUser", string.Empty, string.Format("Preparing to update customerID {0}.", customerID));

                                // UpdateUserEx4 reads the lookup email as a remote call sends it:
                                // encrypted with the communication key when the server encrypts its arguments.
                                string encEmail = QlmWebService.Properties.Settings.Default.encryptArgs ? QlmApp.EncryptData(currentEmail, GetCommunicationEncryptionKey()) : currentEmail;

                                string response = string.Empty;
                                // UpdateUserEx4 reports its outcome in the response string.
                                // userUpdated is set whatever that string contains.
                                UpdateUserEx4(qlmContext, encEmail, ci, out response);
                                userUpdated = true;

                                // Process the response
                                QlmLicense qlmLicense = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                                qlmLicense.EnableMultibyte = QlmWebService.Properties.Settings.Default.enableMultiByte;
                                ILicenseInfo licenseInfo = new LicenseInfo();
                                qlmLicense.ParseResults(response, ref licenseInfo, ref errorMessage);

                                if (isResult != null)
                                {
                                    isResult.WriteResult(errorMessage);
                                }
                            }
                        }

                        // Writes error 1901, but the existing customer's ID is still the return
                        // value, not -1.
                        if (!userUpdated)
                        {
                            LogEvent(qlmContext, "QlmRestApi", 9580, QlmEventType.Information, "AddNewUser", string.Empty, string.Format("CustomerID {0} exists and updateIfExists is false. Exiting.", customerID));
                            errorMessage = string.Format(GetResource("Res_CustomerAlreadyExists"), ci.Email);

                            if (isResult != null)
                            {
                                isResult.WriteError(errorMessage, 1901);
                            }
                        }
                    }
                    else
                    {
                        LogEvent(qlmContext, "QlmRestApi", 9585, QlmEventType.Information, "AddNewUser", string.Empty, string.Format("CustomerID does not exist. Preparing to add customer to DB."));

                        CalneLio.CustomersDsTableAdapters.CustomersTableAdapter customersTableAdapter = new CalneLio.CustomersDsTableAdapters.CustomersTableAdapter();
                        // The adapter's connection string must be set before its first query.
                        customersTableAdapter.Connection.ConnectionString = GetConnectionString();

                        // The new ID is the last ID plus one. Example: a last customer of 41 gives
                        // 42. This read-then-insert is why the whole path runs under lockSettings.
                        CalneLio.CustomersDs.CustomersDataTable dataTable = customersTableAdapter.GetLastCustomerID();
                        if (dataTable.Rows.Count > 0)
                        {
                            CalneLio.CustomersDs.CustomersRow row2 = (CalneLio.CustomersDs.CustomersRow)dataTable.Rows[0];
                            customerID = row2.CustomerID + 1;
                            LogEvent(qlmContext, "QlmRestApi", 9590, QlmEventType.Information, "AddNewUser", string.Empty, string.Format("Got Last CustomerID {0}.", customerID));

                            int result = -1;
                            // Stored as a string on the customer object, so account creation and
                            // the later hook carry the new ID.
                            ci.CustomerID = customerID.ToString();

                            LogEvent(qlmContext, "QlmRestApi", 9600, QlmEventType.Debug, "AddNewUser", string.Empty, string.Format("About to insert customer info in DB. Name: {0}, Email: {1}, Phone: {2}, Company: {3}, Address1: {4}", ci.FullName, ci.Email, ci.Phone, ci.Company, ci.Address1));

                            // A non-negative organization ID selects the insert that stores it.
                            // The -1 and -2 markers use the plain insert.
                            if (ci.OrganizationID >= 0)
                            {
                                result = customersTableAdapter.AddNewCustomerWithOrg(ci.FullName, ci.Email, ci.Phone, ci.Fax, ci.Mobile, ci.Company, ci.Address1, ci.Address2, ci.State, ci.Country, ci.IpAddress, ci.Zip, ci.City, ci.IncludeInMailList, ci.Notes, customerID, ci.CreatedByAffiliate, ci.PrivacyConsent, DateTime.UtcNow, ci.OrganizationID, DateTime.UtcNow, ci.LoginName, ci.UserData1, ci.ExternalID, ci.EmailDistributionList);
                            }
                            else
                            {
                                result = customersTableAdapter.AddNewCustomer(ci.FullName, ci.Email, ci.Phone, ci.Fax, ci.Mobile, ci.Company, ci.Address1, ci.Address2, ci.State, ci.Country, ci.IpAddress, ci.Zip, ci.City, ci.IncludeInMailList, ci.Notes, customerID, ci.CreatedByAffiliate, ci.PrivacyConsent, DateTime.UtcNow, DateTime.UtcNow, ci.LoginName, ci.UserData1, ci.ExternalID, ci.EmailDistributionList);
                            }

                            // A positive adapter result counts as success. Zero or less reports
                            // error 1902 and no hook is posted.
                            if (result > 0)
                            {
                                RefreshCustomersLastUpdate(qlmContext);
                                // This second step is needed because the organization was inserted
                                // before this customer's ID existed.
                                if (madeOrganizationID >= 0)
                                {
                                    var orgsAdapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
                                    orgsAdapter.Connection.ConnectionString = GetConnectionString();
                                    orgsAdapter.UpdateOrganizationContacts(customerID, -1, madeOrganizationID);
                                }

                                bool autoCreateUserAccount = GetServerProperty(qlmContext, "authentication", "autoCreateUserAccount", false);
                                // The non-short-circuit | evaluates both flags. Either the server
                                // property or the argument triggers account creation.
                                if (autoCreateUserAccount | createUserAccount)
                                {
                                    // A zero count, meaning no valid portal license, skips the
                                    // account with a warning. The customer insert still stands.
                                    int maxWorkspaces = GetPortalLicenseCount(qlmContext, out string windowsAccountsLicError);

                                    if (maxWorkspaces == 0)
                                    {
                                        windowsAccountsLicError += GetResource("Res_PortalLicenseRequiredForUserAccounts");
                                        LogEvent(qlmContext, "QlmRestApi", 9606, QlmEventType.Warning, "AddNewUser", string.Empty, windowsAccountsLicError);
                                    }
                                    else
                                    {
                                        // The accounts manager is sized by the licensed count and
                                        // uses the server logging level, default 3.
                                        QlmServerUtils.QlmUserAccountsMgr qlmUserAccountsMgr = new QlmServerUtils.QlmUserAccountsMgr(qlmContext, maxWorkspaces, GetServerProperty(qlmContext, "loggingLevel", 3));
                                        // DuplicateUserName is handled like Success. Either way
                                        // the returned password is encrypted again with the
                                        // communication key and written to isResult under
                                        // userAccountPassword.
                                        switch (qlmUserAccountsMgr.AddAspUserAccount(ci, out string CSPPasswordEncrypted, ref errorMessage))
                                        {
                                            case QlmServerUtils.MembershipCreateStatus.DuplicateUserName:
                                            case QlmServerUtils.MembershipCreateStatus.Success:
                                                if (isResult != null)
                                                {
                                                    isResult.WriteResultEx("userAccountPassword", IsCrypt.Encrypt(CSPPasswordEncrypted, QlmWebService.Properties.Settings.Default.communicationEncryptionKey));
                                                }
                                                break;
                                            // Other statuses are only logged, and the customer
                                            // remains created.
                                            default:
                                                LogEvent(qlmContext, "QlmRestApi", 9604, QlmEventType.Warning, "AddNewUser", string.Empty, string.Format("Could not create a user account. Error: {0}", errorMessage));
                                                break;
                                        }
                                    }
                                }

                                // This success message replaces any text the account step left in
                                // errorMessage.
                                errorMessage = string.Format(GetResource("Res_CustomerAdded"), ci.Email);
                                LogEvent(qlmContext, "QlmRestApi", 9605, QlmEventType.Information, "AddNewUser", string.Empty, errorMessage);

                                // Privacy consent is audited, together with the calling user, for
                                // every inserted customer.
                                QlmAuditTrailMgr.LogPrivacyConsent(qlmContext, ci.Email, ci.PrivacyConsent, GetServerProperty(qlmContext, "loggingLevel", 3), GetCallingUser(qlmContext));

                                if (isResult != null)
                                {
                                    isResult.WriteResult(errorMessage);
                                }

                                customerCreated = true;
                            }
                            else
                            {
                                errorMessage = string.Format(GetResource("Res_ErrorAddingCustomer"), ci.Email);
                                LogEvent(qlmContext, "QlmRestApi", 9610, QlmEventType.Error, "AddNewUser", string.Empty, errorMessage);

                                if (isResult != null)
                                {
                                    isResult.WriteError(errorMessage, 1902);
                                }
                            }
                        }
                        else
                        {
                            // With no rows, customerID keeps the -2 lookup value and errorMessage
                            // stays empty.
                            LogEvent(qlmContext, "QlmRestApi", 9595, QlmEventType.Error, "AddNewUser", string.Empty, string.Format("Failed to get Last CustomerID."));
                        }
                    }
                }

                // Posted once the lock is released: the post waits on its subscriber, and other adds need the lock.
                if (customerCreated)
                {
                    // Posted only for inserts. Updates through UpdateUserEx4 post no hook here.
                    PostCustomerOperationHooks(qlmContext, ci, ECustomerEvent.customer_created, "customer_created", isResult);
                }
            }
            catch (Exception ex)
            {
                // A failure returns -1, as the callers test, not the ID allocated for the insert.
                customerID = -1;
                errorMessage = string.Format(GetResource("Res_ErrorAddingCustomer"), ci.Email) + ex.Message;
                if (isResult != null)
                {
                    // Error code 1900 sets unexpected exceptions apart from codes 1901 to 1903
                    // above.
                    isResult.WriteError(errorMessage, 1900);
                }

                LogEvent(qlmContext, "QlmRestApi", 205, QlmEventType.Error, "AddNewUser", string.Empty, errorMessage);
            }

            return customerID;
        }

        /// <summary>
        /// Posts a webhook with customer information
        /// </summary>
        /// <param name="qlmContext">The run-time context of this application.</param>
        /// <param name="webhookUrl">Webhook URL</param>
        /// <param name="customerEvent">Event type</param>
        /// <param name="row">The customer record</param>
        /// <returns></returns>
        internal static void SendCustomerRowWebhook(QlmServerHelper.QlmContext qlmContext, string webhookUrl, ECustomerEvent customerEvent, CalneLio.CustomersDs.CustomersRow row)
        {
            // Typed dataset columns throw when read while holding DBNull. Each nullable column is
            // therefore checked first and left at the object's default when null. Email is read
            // without such a check.
            QlmCustomerInfo qlmCustomerInfo = new QlmCustomerInfo();

            // Copy the db fields that are not null
            if (!row.IsFullNameNull())
            {
                qlmCustomerInfo.FullName = row.FullName;
            }
            qlmCustomerInfo.Email = row.Email;
            if (!row.IsPhoneNull())
            {
                qlmCustomerInfo.Phone = row.Phone;
            }
            if (!row.IsFaxNull())
            {
                qlmCustomerInfo.Fax = row.Fax;
            }
            if (!row.IsMobileNull())
            {
                qlmCustomerInfo.Mobile = row.Mobile;
            }
            if (!row.IsCompanyNull())
            {
                qlmCustomerInfo.Company = row.Company;
            }
            if (!row.IsAddress1Null())
            {
                qlmCustomerInfo.Address1 = row.Address1;
            }
            if (!row.IsAddress2Null())
            {
                qlmCustomerInfo.Address2 = row.Address2;
            }
            if (!row.IsCityNull())
            {
                qlmCustomerInfo.City = row.City;
            }
            if (!row.IsStateNull())
            {
                qlmCustomerInfo.State = row.State;
            }
            if (!row.IsZipNull())
            {
                qlmCustomerInfo.Zip = row.Zip;
            }
            if (!row.IsCountryNull())
            {
                qlmCustomerInfo.Country = row.Country;
            }
            if (!row.IsIPAddressNull())
            {
                qlmCustomerInfo.IpAddress = row.IPAddress;
            }
            if (!row.IsNotesNull())
            {
                qlmCustomerInfo.Notes = row.Notes;
            }
            if (!row.IsIncludeInMailListNull())
            {
                qlmCustomerInfo.IncludeInMailList = row.IncludeInMailList;
            }
            if (!row.IsCreatedByAffiliateNull())
            {
                qlmCustomerInfo.CreatedByAffiliate = row.CreatedByAffiliate;
            }
            if (!row.IsPrivacyConsentNull())
            {
                qlmCustomerInfo.PrivacyConsent = row.PrivacyConsent;
            }

            // Delivery failures are logged inside InvokeCustomerWebhook and are not thrown back
            // here.
            InvokeCustomerWebhook(qlmContext, webhookUrl, customerEvent, qlmCustomerInfo);
        }

        /// <summary>
        /// Posts a webhook with license information
        /// </summary>
        /// <param name="qlmContext">The run-time context of this application.</param>
        /// <param name="webhookUrl">Webhook URL</param>
        /// <param name="eventType">Event type</param>
        /// <returns></returns>
        internal static void InvokeLicenseWebhook(QlmServerHelper.QlmContext qlmContext, string webhookUrl, ELicenseEvent eventType, ILicenseInfo licenseInfo)
        {
            // Every exception, from reading settings or from delivery, is logged and swallowed, so
            // none reaches the caller.
            try
            {
                LogEvent(qlmContext, "QlmRestApi", 9785, QlmEventType.Information, "InvokeLicenseWebhook", string.Empty, string.Format("Triggering {0} webhook: {1}", eventType.ToString(), webhookUrl));
                // The event is stamped on the caller's own ILicenseInfo object, which keeps the
                // changed LicenseEvent after the call.
                licenseInfo.LicenseEvent = eventType;
                // Settings are reread on every call. The defaults are logging level 3, up to 5
                // retries and a retry interval of 0x3c (60), along with the secret key property.
                QlmServerUtils.QlmWebHookLicense qlmWebHookLicense = new QlmServerUtils.QlmWebHookLicense(qlmContext, GetServerProperty(qlmContext, "loggingLevel", 3), GetServerProperty(qlmContext, "webHookMaxRetries", 5), GetServerProperty(qlmContext, "webHookRetryInterval", 0x3c), GetServerProperty(qlmContext, "webHookSecretKey", "WEBHOOK-SECRET-KEY-PLACEHOLDER"));
                qlmWebHookLicense.Invoke(webhookUrl, licenseInfo);
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, "QlmRestApi", 9790, QlmEventType.Error, "InvokeLicenseWebhook", string.Empty, ex.Message);
            }
        }

        /// <summary>
        /// Posts a webhook with customer information
        /// </summary>
        /// <param name="qlmContext">The run-time context of this application.</param>
        /// <param name="webhookUrl">Webhook URL</param>
        /// <param name="customerEvent">Event type</param>
        /// <param name="ci">Customer information</param>
        /// <returns></returns>
        internal static void InvokeCustomerWebhook(QlmServerHelper.QlmContext qlmContext, string webhookUrl, ECustomerEvent customerEvent, IQlmCustomerInfo ci)
        {
            // Exceptions are handled the same way as for license webhooks: logged and not
            // rethrown.
            try
            {
                LogEvent(qlmContext, "QlmRestApi", 9150, QlmEventType.Information, "InvokeCustomerWebhook", string.Empty, string.Format("Triggering {0} webhook: {1}", customerEvent.ToString(), webhookUrl));
                // The event is set on the IQlmCustomerInfo passed in, so the caller's object
                // carries it afterwards.
                ci.CustomerEvent = customerEvent;
                QlmServerUtils.QlmWebHookCustomer qlmWebHookCustomer = new QlmServerUtils.QlmWebHookCustomer(qlmContext, GetServerProperty(qlmContext, "loggingLevel", 3), GetServerProperty(qlmContext, "webHookMaxRetries", 5), GetServerProperty(qlmContext, "webHookRetryInterval", 0x3c), GetServerProperty(qlmContext, "webHookSecretKey", "WEBHOOK-SECRET-KEY-PLACEHOLDER"));
                qlmWebHookCustomer.Invoke(webhookUrl, ci);
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, "QlmRestApi", 9160, QlmEventType.Error, "InvokeCustomerWebhook", string.Empty, ex.Message);
            }
        }

        /// <summary>
        /// One lock shared by all requests in the process. Two concurrent issues cannot both read
        /// the same issued-key count and lose one update.
        /// </summary>
        internal static object lockIssuedKeys = new object();

        /// <summary>
        /// Updates the number of issued keys of a user group
        /// </summary>
        /// <param name="qlmContext">The run-time context of this application.</param>
        /// <param name="ug">The user group</param>
        /// <param name="numLicenses">Number of licenses issued</param>
        /// <param name="licenseModel">The license model</param>
        private static bool UpdateIssuedLicenseKeys(QlmContext qlmContext, QlmUserGroup ug, int numLicenses, ELicenseModel licenseModel)
        {
            // Returns false for a null group, for an update that reports false, and when an
            // exception is logged.
            bool ret = false;

            // By design, if the ug (user group) is null, then no usage limits were imposed and we should specify zero issued keys
            if (ug != null)
            {
                try
                {
                    lock (lockIssuedKeys) // the count is read, then written
                    {
                        ret = ug.UpdateNumberOfIssuedKeys(numLicenses, licenseModel);
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, StringTable.GetResourceString(507382), 2590, QlmEventType.Error, StringTable.GetResourceString(507293), string.Empty, ex.Message);
                }
            }

            return ret;
        }

        public static bool ValidateRequest(QlmServerHelper.QlmContext qlmContext, string encData, string encryptionKey, string callingMethod, ref string decData, ref string errorMsg, out EServerErrorCode errorCode)
        {
            // The allowed delay is the server property, with the application setting
            // webMethodMaximumDelay as its default. The overload that takes an explicit maximum
            // delay does the rest.
            int maximumDelay = GetServerProperty(qlmContext, StringTable.GetResourceString(507273), QlmWebService.Properties.Settings.Default.webMethodMaximumDelay);
            return ValidateRequest(qlmContext, encData, encryptionKey, callingMethod, maximumDelay, ref decData, ref errorMsg, out errorCode);
        }
    }
}
