/*
 * Admin request handlers that read or change organizations, customer-to-organization links and a
 * user's group. Each handler checks its encrypted argument with ValidateRequest under the admin
 * key, acts on the database through table adapters or manager classes, and writes a message or an
 * error code into an IsResult element. That element is opened at the start of the try and closed
 * in the finally, where the out string is set. Three of the update handlers resolve their
 * organization through FindOrganization. Data sets go back in eDataSet, encrypted only when
 * Settings.Default.encryptArgs is on.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using QlmLicenseLib;
using Brilanor;
using QlmRestService;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio.CustomerOrganizationsDSTableAdapters;
using CalneLio.CustomersDsTableAdapters;
using QlmWebService.Properties;
using IsResult = Brilanor.IsResult;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        #region Serial number technical support methods

        /// <summary>
        /// Organization users return their associated group.
        /// </summary>
        public static void GetUserGroup(QlmContext qlmContext, string eUsername, ref string eDataSet, out string result)
        {
            // On failed validation ValidateRequest puts the error text into organizationInfo,
            // which becomes the error message written below.
            string organizationInfo = string.Empty;
            string decryptedUsername = string.Empty;
            EServerErrorCode error;
            QlmUserGroup userGroup;
            eDataSet = string.Empty;
            result = string.Empty;
            var qr = new IsResult();
            try
            {
                // The element is opened before anything can fail, so the finally block always has
                // an element to close.
                qr.WriteStartElement(ServiceAPINetCore.GetUserGroupResourceName);
                // The encrypted username is decrypted with the admin key; decryptedUsername is
                // usable only when this returns true.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eUsername, QlmLicenseServiceRest.GetAdminEncryptionKey(), ServiceAPINetCore.GetUserGroupResourceName, ref decryptedUsername, ref organizationInfo, out error))
                {
                    qr.WriteError(organizationInfo, (int)error);
                }
                else
                {
                    // The group name comes from the ASP identity store, found by the decrypted
                    // username, not from the license database.
                    var group = QlmIdentityUserManager.GetUserGroupStatic(decryptedUsername, QlmLicenseServiceRest.GetAspConnectionString());

                    var groupManager = new QlmUserGroupMgr(qlmContext);
                    // That group name is then looked up as a license-server user group; null means
                    // no such group exists there.
                    userGroup = groupManager.DbFindAffiliate(group);

                    if (userGroup != null)
                    {
                        // The group object is serialized to an XML string so it can travel in the
                        // string-typed eDataSet parameter.
                        var serializer = new XmlSerializer(typeof(QlmUserGroup));
                        var serializedDS = string.Empty;
                        using (var writer = new StringWriter())
                        {
                            serializer.Serialize(writer, userGroup);
                            serializedDS = writer.ToString();
                        }
                        // Encryption uses the same admin key as the incoming request, so a caller
                        // that can send requests can also read the reply.
                        if (Settings.Default.encryptArgs)
                        {
                            eDataSet = QlmApp.EncryptData(serializedDS, QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmLicenseServiceRest.GetUseNewEncryption(qlmContext));
                        }
                        else
                        {
                            eDataSet = serializedDS;
                        }
                        // The message names the group from the identity store, the same name that
                        // DbFindAffiliate matched.
                        qr.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("[ResGetUserGroup]"), group));
                    }
                    else
                    {
                        // A missing group is reported as a normal result, not an error, and
                        // eDataSet stays empty, so callers must check eDataSet to tell the cases
                        // apart.
                        qr.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("[ResNoClientCertExistForUser]"), decryptedUsername));
                    }
                }
            }
            catch (Exception e)
            {
                // The exception text is logged as an event before the error goes into the reply,
                // so the failure is recorded even when the caller ignores the result.
                LogEvent(qlmContext, QlmLicenseServiceRest.GetResource("[EventGetUserGroup]"), (int)QlmLicenseServiceEvents.GetUserGroup, QlmEventType.Error, ServiceAPINetCore.GetUserGroupResourceName, string.Empty, Ex.GetExceptionText(e));
                qr.WriteError(e, QlmLicenseServiceRest.GetResource("[EventGetUserGroup]"), QlmLicenseServerErrors.GetServerDataErr);
            }
            finally
            {
                qr.WriteFullEndElement();
                // result is set here on every path out of the try and catch blocks, so it is
                // always the serialized IsResult document.
                result = qr.ToString();
            }
        }

        #endregion

        #region Customer / organization serial number technical support methods

        /// <summary>
        /// Links the customer with the given email to an organization given by ID or name, or
        /// passes a null organization ID when the decrypted value is empty. Any other value that
        /// matches no organization is an error.
        /// </summary>
        public static void UpdateCustomerOrganization(QlmContext qlmContext, string eOrganization, string customerEmail, out string result)
        {
            string organization = string.Empty;
            string decryptedOrg = string.Empty;
            EServerErrorCode error;
            result = string.Empty;
            var qr = new IsResult();
            try
            {
                qr.WriteStartElement(QlmLicenseServiceRest.GetResource("[LogUpdateCustomerOrganization]"));
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eOrganization, QlmLicenseServiceRest.GetAdminEncryptionKey(), "UpdateCustomerOrganization", ref decryptedOrg, ref organization, out error))
                {
                    qr.WriteError(organization, (int)error);
                }
                else
                {
                    var orgMgr = new QlmOrganizationMgr(qlmContext);
                    orgMgr.LoadFromDb();
                    var org = FindOrganization(qlmContext, decryptedOrg);
                    // An empty organization passes without a lookup match; a non-empty one must
                    // resolve to an organization.
                    if (string.IsNullOrEmpty(decryptedOrg) || (org != null))
                    {
                        CustomersTableAdapter customersAdapter = new CustomersTableAdapter();
                        QlmDBConnection.SetQlmAdapterConnectionString(customersAdapter.Connection, qlmContext.ConnectionString);
                        // Rows holds how many customer rows the email matched, which can be zero
                        // for an unknown email.
                        int Rows = 0;
                        if (string.IsNullOrEmpty(decryptedOrg))
                        {
                            Rows = customersAdapter.UpdateOrganizationByEmail(null, customerEmail);
                        }
                        else
                        {
                            Rows = customersAdapter.UpdateOrganizationByEmail(org.OrganizationID, customerEmail);
                        }
                        if (Rows > 0)
                        {
                            // The refresh runs only when a row was changed, so a request that
                            // touched nothing leaves the customer update state as it was.
                            QlmLicenseServiceRest.RefreshCustomersLastUpdate(qlmContext);
                        }

                        // With an empty organization the message shows an empty name and the row
                        // count, for example "1" and "".
                        var resource = string.Format(QlmLicenseServiceRest.GetResource("[LogCustomersUpdated]"), Rows, decryptedOrg);
                        qr.WriteResult(resource);
                    }
                    else
                    {
                        var err = string.Format(QlmLicenseServiceRest.GetResource("[ErrorOrganizationNotFound]"), decryptedOrg);
                        qr.WriteError(err, QlmLicenseServerErrors.UpdateOrganizationErr);
                    }
                }
            }
            catch (Exception e)
            {
                LogEvent(qlmContext, QlmLicenseServiceRest.GetResource("[LogUpdateCustomerOrganization]"), (int)QlmLicenseServiceEvents.UpdateCustomerOrganization, QlmEventType.Error, "UpdateCustomerOrganization", string.Empty, Ex.GetExceptionText(e));
                qr.WriteError(e, QlmLicenseServiceRest.GetResource("[EventUpdateCustomerOrganization]"), QlmLicenseServerErrors.GetServerDataErr);
            }
            finally
            {
                qr.WriteFullEndElement();
                result = qr.ToString();
            }
        }

        /// <summary>
        /// Sets the primary and secondary contact IDs of one organization. The IDs go to the update
        /// query as given, with no check here that they name existing customers.
        /// </summary>
        public static void UpdateOrganizationContacts(QlmContext qlmContext, string eOrganization, int primaryContactID, int secondaryContactID, out string result)
        {
            string organization = string.Empty;
            string decryptedOrg = string.Empty;
            EServerErrorCode error;
            result = string.Empty;
            var qr = new IsResult();
#pragma warning disable CA1031 // Do not catch general exception types
            try
            {
                qr.WriteStartElement(QlmLicenseServiceRest.GetResource("[LogUpdateOrganization]"));
                // Unlike its neighbours, this handler validates under ServiceProductKey rather
                // than its own name, and it logs under that same value.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eOrganization, QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmLicenseServiceRest.ServiceProductKey, ref decryptedOrg, ref organization, out error))
                {
                    qr.WriteError(organization, (int)error);
                }
                else
                {
                    var orgMgr = new QlmOrganizationMgr(qlmContext);
                    orgMgr.LoadFromDb();
                    var org = FindOrganization(qlmContext, decryptedOrg);
                    // With no organization found, no adapter is created and only an error is
                    // written.
                    if ((org != null))
                    {
                        var orgsAdapter = new CustomerOrganizationsTableAdapter();
                        QlmDBConnection.SetQlmAdapterConnectionString(orgsAdapter.Connection, qlmContext.ConnectionString);
                        // The row count tells whether the organization row was changed; it drives
                        // the refresh below.
                        var Rows = orgsAdapter.UpdateOrganizationContacts(primaryContactID, secondaryContactID, org.OrganizationID);
                        if (Rows > 0)
                        {
                            QlmLicenseServiceRest.RefreshOrganizationsLastUpdate(qlmContext);
                        }

                        var resource = string.Format(QlmLicenseServiceRest.GetResource("[ResOrganizationUpdated]"), decryptedOrg);
                        qr.WriteResult(resource);
                    }
                    else
                    {
                        var err = string.Format(QlmLicenseServiceRest.GetResource("[ErrorOrganizationNotFound]"), decryptedOrg);
                        qr.WriteError(err, QlmLicenseServerErrors.UpdateOrganizationErr);
                    }
                }
            }
            catch (Exception e)
            {
                LogEvent(qlmContext, QlmLicenseServiceRest.GetResource("[LogUpdateOrganization]"), (int)QlmLicenseServiceEvents.UpdateOrganization, QlmEventType.Error, QlmLicenseServiceRest.ServiceProductKey, string.Empty, Ex.GetExceptionText(e));
                // decryptedOrg is still empty here if the exception came before validation set it,
                // so the message then names no organization.
                qr.WriteError(e, string.Format(QlmLicenseServiceRest.GetResource("[EventUpdateOrganization]"), decryptedOrg), QlmLicenseServerErrors.GetServerDataErr);
            }
            finally
            {
                qr.WriteFullEndElement();
                result = qr.ToString();
            }
#pragma warning restore CA1031 // Do not catch general exception types
        }

        /// <summary>
        /// Resolves an organization from a string that may be a numeric ID or a name. "12" is first
        /// tried as ID 12 and, if no organization has that ID, looked up as the name "12". "Sales"
        /// fails the parse and is looked up only by name. Returns null when neither lookup matches.
        /// </summary>
        private static QlmOrganization FindOrganization(QlmContext qlmContext, string organization)
        {
            QlmOrganization result;

            var orgManager = new QlmOrganizationMgr(qlmContext);
            orgManager.LoadFromDb();

            int domainOrganizationID;
            // A failed parse skips the ID lookup and sets result to null so the name lookup below
            // runs.
            if (int.TryParse(organization, out domainOrganizationID))
            {
                result = orgManager.FindOrganization(domainOrganizationID);
            }
            else
            {
                result = null;
            }
            // This fallback also covers numeric names, such as an organization whose name is all
            // digits.
            if (result == null)
            {
                // Try to find the organization by name.
                result = orgManager.FindOrganization(organization);
            }
            return result;
        }

        /// <summary>
        /// Assigns to the organization every customer whose email domain matches one of the
        /// organization's domains. org.Domains is a comma-separated list, such as "%@a.com,%@b.org",
        /// which gives two updates whose row counts are added together.
        /// </summary>
        public static void UpdateCustomersOrganizationByDomain(QlmContext qlmContext, string eOrganization, out string result)
        {
            string organization = string.Empty;
            string decryptedOrg = string.Empty;
            var updateCount = 0;
            EServerErrorCode error;
            result = string.Empty;
            var qr = new IsResult();
            try
            {
                qr.WriteStartElement(QlmLicenseServiceRest.GetResource("[LogUpdateCustomersOrganization]"));
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eOrganization, QlmLicenseServiceRest.GetAdminEncryptionKey(), "UpdateCustomersOrganizationByDomain", ref decryptedOrg, ref organization, out error))
                {
                    qr.WriteError(organization, (int)error);
                }
                else
                {
                    // The organization must exist and carry domains; each case writes its own
                    // error.
                    var org = FindOrganization(qlmContext, decryptedOrg);

                    if ((org != null))
                    {
                        if (!(String.IsNullOrEmpty(org.Domains)))
                        {
                            // Entries are used as split, with no trimming; empty ones are dropped, as
                            // the domain match drops them. "a.com, b.org" queries " b.org" with its
                            // leading space.
                            var domains = org.Domains.Split(',', StringSplitOptions.RemoveEmptyEntries);
                            foreach (var domain in domains)
                            {
                                // A new adapter is made and pointed at the context's connection
                                // string for each domain.
                                var customersAdapter = new CustomersTableAdapter();
                                QlmDBConnection.SetQlmAdapterConnectionString(customersAdapter.Connection, qlmContext.ConnectionString);
                                // Counts add across domains: if "%@a.com" updates 3 customers and
                                // "%@b.org" updates 2, updateCount is 5.
                                updateCount = updateCount + customersAdapter.UpdateOrganizationByDomain(org.OrganizationID, domain);
                            }
                            // Zero matches over all domains skips the refresh but still writes a
                            // success result with a count of 0.
                            if (updateCount > 0)
                            {
                                QlmLicenseServiceRest.RefreshCustomersLastUpdate(qlmContext);
                            }
                            var resource = string.Format(QlmLicenseServiceRest.GetResource("[LogCustomersUpdated]"), updateCount, decryptedOrg);
                            qr.WriteResult(resource);
                        }
                        else
                        {
                            var err = string.Format(QlmLicenseServiceRest.GetResource("[ErrorOrganizationHasNoDomains]"), decryptedOrg);
                            qr.WriteError(err, QlmLicenseServerErrors.UpdateOrganizationErr);
                        }
                    }
                    else
                    {
                        var err = string.Format(QlmLicenseServiceRest.GetResource("[ErrorOrganizationNotFound]"), decryptedOrg);
                        qr.WriteError(err, QlmLicenseServerErrors.UpdateOrganizationErr);
                    }
                }
            }
            catch (Exception e)
            {
                LogEvent(qlmContext, QlmLicenseServiceRest.GetResource("[LogUpdateCustomersOrganizationNotes]"), (int)QlmLicenseServiceEvents.UpdateCustomersOrganization, QlmEventType.Error, "UpdateCustomersOrganizationByDomain", string.Empty, Ex.GetExceptionText(e));
                qr.WriteError(e, QlmLicenseServiceRest.GetResource("[EventUpdateCustomersOrganization]"), QlmLicenseServerErrors.GetServerDataErr);
            }
            finally
            {
                qr.WriteFullEndElement();
                result = qr.ToString();
            }
        }

        /// <summary>
        /// Returns every organization as an XML data set in eDataSet and sets lastUpdate from the
        /// server info. The decrypted request value is only validated; it does not filter what is
        /// returned.
        /// </summary>
        public static void DownloadOrganizations(QlmContext qlmContext, string eRequest, ref DateTime lastUpdate, ref string eDataSet, out string result)
        {
            string organization = string.Empty;
            string decryptedOrg = string.Empty;
            EServerErrorCode error;
            eDataSet = string.Empty;
            result = string.Empty;
            var qr = new IsResult();
            string containerName = string.Empty;
            try
            {
                qr.WriteStartElement(QlmLicenseServiceRest.GetResource("[LogDownloadOrganizations]"));
                // The resource text is used as the request name for validation as well as for the
                // XML element and the log entry.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eRequest, QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmLicenseServiceRest.GetResource("[LogDownloadOrganizations]"), ref decryptedOrg, ref organization, out error))
                {
                    qr.WriteError(organization, (int)error);
                }
                else
                {
                    DataSet organizationsDS;

                    var orgManager = new QlmOrganizationMgr(qlmContext);
                    // The whole organizations table is read in one call; the result is not limited
                    // to what changed since lastUpdate.
                    organizationsDS = orgManager.DbGetAllAOrganizations();
                    var serializedDS = DataSetToXml(qlmContext, organizationsDS);
                    // The same encryptArgs switch as GetUserGroup decides whether the XML is
                    // encrypted with the admin key.
                    if (Settings.Default.encryptArgs)
                    {
                        eDataSet = QlmApp.EncryptData(serializedDS, QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmLicenseServiceRest.GetUseNewEncryption(qlmContext));
                    }
                    else
                    {
                        eDataSet = serializedDS;
                    }

                    // These locals exist only to fill the ref parameters of _GetServerInfoEx2;
                    // only lastUpdate reaches the caller.
                    var containerInstanceName = string.Empty;
                    containerName = string.Empty;
                    var serverDate = DateTime.MinValue;
                    var priceWithTax = string.Empty;
                    var emailServer = string.Empty;
                    var priceWOTax = string.Empty;
                    var emailCredentials = string.Empty;
                    // lastUpdate is read after the organizations were loaded, so it is taken from
                    // the server after the data set was built.
                    QlmLicenseServiceRest._GetServerInfoEx2(qlmContext, string.Empty, ref containerInstanceName, ref containerName, ref serverDate, ref lastUpdate, ref priceWithTax, ref priceWOTax, ref emailServer, ref emailCredentials);
                    qr.WriteResult(QlmLicenseServiceRest.GetResource("[ResDownloadOrganizations]"));
                }
            }
            catch (Exception e)
            {
                // The exception is logged under the same resource text used as the request name,
                // so the logged event matches the failed call.
                LogEvent(qlmContext, QlmLicenseServiceRest.GetResource("[LogDownloadOrganizations]"), (int)QlmLicenseServiceEvents.DownloadOrganizations, QlmEventType.Error, QlmLicenseServiceRest.GetResource("[LogDownloadOrganizations]"), string.Empty, Ex.GetExceptionText(e));
                qr.WriteError(e, QlmLicenseServiceRest.GetResource("[ErrorDownloadOrganizations]"), QlmLicenseServerErrors.GetServerDataErr);
            }
            finally
            {
                qr.WriteFullEndElement();
                result = qr.ToString();
            }
        }
#pragma warning restore CA1031 // Do not catch general exception types
        #endregion
    }
}
