/*
 * Runs database-upgrade steps for the license service. The steps unlink customers and organization
 * contacts that use blocked email providers or domains, rebuild the stored feature strings of
 * license keys, maintain rows in the server properties table and add or resize table columns. The
 * two organization steps act only when the passed database version is at or below a fixed
 * threshold. The server property helpers first ask the manager from
 * QlmLicenseServiceRest.GetServerPropertyMgr whether a property exists, then write through the
 * passed table adapter. AddOrUpdateServerProperty calls UpdateServerPropertyType and
 * MoveServerPropertyCategory when an existing property's type or category differs. Most helpers
 * catch their own exceptions and either log them with LogEvent, report them through an IsResult,
 * or silently return false, so a caller can run them one after another.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.ServiceModel;
using QlmLicenseLib;
using QlmLicenseServer;
using QlmRestService;
using QlmServerAPI;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio;
using QlmWebService;
using QlmWebService.Model.SOAP;
using Brilanor;
using ZallaTra;
using ZallaTra.Tool;
using ZallaTra.Tool.Result;
using Microsoft.AspNetCore.Identity;
using QlmWebService.Model.AspNet;
using QlmWebService.Model.API;
using QlmWebService.Model.API.V250;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        #region ChangeEmail
        /// <summary>
        /// For each customer that has an organization ID and an email that IsBlockedEmailProvider
        /// flags, clears the customer's organization link by email. Three cases leave the customer
        /// linked: the ID is -99, the company name matches an existing organization's name, or the
        /// organization found by ID passes a domain check against the email.
        /// </summary>
        private static void SyncCustomerOrganizations(QlmContext c, Version dbVersion)
        {
            try
            {
                // Version parses each part as an integer, so this is 2.5.0. A database at 2.4.x or
                // 2.5.0 is processed; one at 2.5.1 is skipped.
                Version v250 = new Version("2.05.0000");
                if (dbVersion <= v250)
                {
                    CustomersDs.CustomersDataTable dt = null;
                    CustomersDsTableAdapters.CustomersTableAdapter ta =
                        new CustomersDsTableAdapters.CustomersTableAdapter();

                    // The connection string must be set before GetData so that the customer query
                    // runs against the context's database.
                    ta.Connection.ConnectionString = c.ConnectionString;
                    // Loads the whole Customers table into memory, so all rows are read before any
                    // update is issued.
                    dt = ta.GetData();

                    if (dt != null)
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // Organizations are loaded once, and every lookup below works on this
                            // snapshot; updates made through the adapter during the loop are not
                            // reflected in it.
                            QlmOrganizationMgr merger = new QlmOrganizationMgr(c);
                            merger.LoadFromDb();

                            // The enumerator is driven by hand, and the finally block below
                            // disposes it if it implements IDisposable.
                            IEnumerator enDt = dt.GetEnumerator();
                            try
                            {
                                while (enDt.MoveNext())
                                {
                                    CustomersDs.CustomersRow cr = (CustomersDs.CustomersRow)enDt.Current;
                                    // A per-row try means that one failing customer is logged with
                                    // 5610 and the loop goes on to the next row.
                                    try
                                    {
                                        // A null OrganizationID is tested first, because reading
                                        // cr.OrganizationID on a null column would throw.
                                        if (!cr.IsOrganizationIDNull() && QlmLicenseServiceRest.IsBlockedEmailProvider(c, cr.Email))
                                        {
                                            int organizationID = cr.OrganizationID;
                                            // Rows whose OrganizationID is -99 are left unchanged.
                                            if (organizationID != -99)
                                            {
                                                string sCompanyName = string.Empty;

                                                // Without a company, sCompanyName stays empty; the
                                                // name lookup is skipped and the log entries show an
                                                // empty company.
                                                if (!cr.IsCompanyNull())
                                                {
                                                    sCompanyName = cr.Company;

                                                    //Check whether the other organization existing in the server has the same name
                                                    QlmOrganization org2 = merger.FindOrganization(sCompanyName);
                                                    // Any organization matching the company name by name
                                                    // keeps this customer linked, whatever its ID.
                                                    if (org2 != null)
                                                    {
                                                        continue;
                                                    }
                                                }

                                                //Check by organizationID
                                                QlmOrganization org = merger.FindOrganization(organizationID);
                                                if (org != null)
                                                {
                                                    // The email is checked against the organization's
                                                    // domains with false as the second argument; a match
                                                    // keeps the link.
                                                    if (org.CheckDomainMatch(cr.Email, false))
                                                    {
                                                        continue;
                                                    }
                                                }

                                                // Both branches log 5615 as a warning. The
                                                // organization name and ID are added only when the
                                                // ID lookup found one.
                                                if (org != null)
                                                {
                                                    LogEvent(c, "DoChangeEmail", 5615, QlmEventType.Warning,
                                                    "Updating ChangeEmail", string.Empty,
                                                    $"{cr.Email},{sCompanyName},{org.OrganizationName},{org.OrganizationID}");
                                                }
                                                else
                                                {
                                                    LogEvent(c, "DoChangeEmail", 5615, QlmEventType.Warning, "Updating ChangeEmail", string.Empty,
                                                    $"{cr.Email},{sCompanyName}");
                                                }

                                                // Passes null as the new organization value and uses
                                                // the customer's email, not the row, as the key for
                                                // the update.
                                                ta.UpdateOrganizationByEmail(null, cr.Email);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogEvent(c, "DoChangeEmail", 5610, QlmEventType.Error, "Updating ChangeEmail",
                                        string.Empty, QlmLicenseLib.Util.GetExceptionInfo(ex));
                                    }
                                }
                            }
                            finally
                            {
                                IDisposable disposable = enDt as IDisposable;
                                if (disposable != null)
                                {
                                    disposable.Dispose();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-row loop, such as loading the customers or the
                // organizations, and logs them with 5605.
                LogEvent(c, "DoChangeEmail", 5605, QlmEventType.Error, "Updating ChangeEmail", string.Empty,
                QlmLicenseLib.Util.GetExceptionInfo(ex));
            }
        }

        /// <summary>
        /// For each organization, resets the primary or secondary contact ID to -1 when that
        /// contact's email is flagged by IsBlockedEmailProvider. It empties Domains when
        /// IsBlockedOrgDomain flags it. It then writes the organization back and logs it, but only
        /// if something changed.
        /// </summary>
        private static void CleanOrganizationContacts(QlmContext c, Version dbVersion)
        {
            // Parses to 2.5.1, one step above the customer sync threshold. A database at 2.5.1
            // runs this cleanup but not SyncCustomerOrganizations.
            Version v250 = new Version("2.05.0001");
            if (dbVersion <= v250)
            {
                try
                {
                    QlmOrganizationMgr merger = new QlmOrganizationMgr(c);
                    merger.LoadFromDb();

                    QlmOrganization g = null;
                    string primaryContactEmail = null;
                    string secondaryContactEmail = null;
                    string domain = null;
                    bool updated = false;

                    foreach (QlmOrganization tmp in merger.Organizations)
                    {
                        g = tmp;
                        try
                        {
                            // Reset for each organization; otherwise one change would cause every
                            // later organization to be written back as well.
                            updated = false;

                            primaryContactEmail = g.PrimaryContactEmail;

                            // Contacts whose email is "admin" are never cleared, in any letter
                            // case (ignoreCase is true), so "Admin" is kept too.
                            if (!string.IsNullOrEmpty(primaryContactEmail) &&
                                string.Compare(primaryContactEmail, "admin", true) != 0 &&
                                QlmLicenseServiceRest.IsBlockedEmailProvider(c, primaryContactEmail))
                            {
                                // Only the contact ID is reset. The email values captured above
                                // still go into the log entry for this organization.
                                g.PrimaryContactID = -1;
                                updated = true;
                            }

                            secondaryContactEmail = g.SecondaryContactEmail;

                            if (!string.IsNullOrEmpty(secondaryContactEmail) &&
                                string.Compare(secondaryContactEmail, "admin", true) != 0 &&
                                QlmLicenseServiceRest.IsBlockedEmailProvider(c, secondaryContactEmail))
                            {
                                g.SecondaryContactID = -1;
                                updated = true;
                            }

                            domain = g.Domains;

                            // The whole Domains string is checked as one value; if it is flagged,
                            // every domain of the organization is removed.
                            if (!string.IsNullOrEmpty(domain) &&
                                QlmLicenseServiceRest.IsBlockedOrgDomain(c, g.Domains))
                            {
                                g.Domains = string.Empty;
                                updated = true;
                            }

                            if (updated)
                            {
                                // The write goes through the same manager that loaded the list,
                                // and happens only when at least one of the three checks changed
                                // the organization.
                                merger.DbUpdateOrganization(g);

                                LogEvent(c, "DoCheckInvalidEmail", 5620, QlmEventType.Warning,
                                "Updating ChangeEmail", string.Empty,
                                $"primaryContactEmail={primaryContactEmail},secondaryContactEmail={secondaryContactEmail},{g.OrganizationName}");
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure for one organization is logged with 5625 and does not stop
                            // the rest. Loader failures fall to the outer catch (5610).
                            LogEvent(c, "DoCheckInvalidEmail", 5625, QlmEventType.Error, "Updating ChangeEmail",
                            string.Empty, QlmLicenseLib.Util.GetExceptionInfo(ex));
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(c, "DoCheckInvalidEmail", 5610, QlmEventType.Error, "Updating ChangeEmail",
                    string.Empty, QlmLicenseLib.Util.GetExceptionInfo(ex));
                }
            }
        }

        /// <summary>
        /// For every license key row with non-null Features, decodes the activation key with its
        /// product's keys and stores the recalculated feature string. updatedRecords sums the row
        /// counts returned by InitializeFeatures. skippedRecords counts keys whose decoded version
        /// matches one of three resource strings. Rows with null Features, and rows that throw, are
        /// in neither count.
        /// </summary>
        private static void UpdateLicenseFeatures(QlmContext c, out long updatedRecords, out long skippedRecords)
        {
            // The counters are set before the try, so the caller gets valid values even if loading
            // the table fails.
            updatedRecords = 0;
            skippedRecords = 0;

            try
            {
                LicenseKeysDs.LicenseKeysDataTable dt = null;
                LicenseKeysDsTableAdapters.LicenseKeysTableAdapter ta = new LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();

                ta.Connection.ConnectionString = c.ConnectionString;
                dt = ta.GetData();
                // This is assigned after GetData has already run, so it can only affect commands
                // issued later, such as InitializeFeatures.
                ta.SetCommandTimeout = QlmWebService.Properties.Settings.Default.queryTimeout;

                int status = 0;
                string errorString = string.Empty;

                // One QlmLicense instance serves every row. DefineProduct below loads each row's
                // product, version and encryption key into it before validation.
                QlmLicense lic = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                lic.EnableMultibyte = QlmWebService.Properties.Settings.Default.enableMultiByte;

                IEnumerator enDt = dt.GetEnumerator();
                try
                {
                    while (enDt.MoveNext())
                    {
                        LicenseKeysDs.LicenseKeysRow cr = (LicenseKeysDs.LicenseKeysRow)enDt.Current;

                        try
                        {
                            // Keys without stored features are left alone and are not counted as
                            // updated or skipped.
                            if (cr.IsFeaturesNull())
                            {
                                continue;
                            }

                            string errorMessage = string.Empty;
                            DateTime keysDate = DateTime.MinValue;

                            string activationKey = cr.ActivationKey;
                            int productId = cr.ProductID;

                            int majVer = cr.MajorVersion.ToInt();
                            int minVer = cr.MinorVersion.ToInt();

                            // Fetches the encryption keys for this product and major and minor
                            // version, together with the server's Qlm version; keysDate and
                            // errorMessage are filled by reference.
                            QlmKeysManager keys = QlmLicenseServiceRest.GetEK(c, cr.ProductID, majVer, minVer,
                            QlmLicenseServiceRest.GetServerQlmVersion(c), ref errorMessage, ref keysDate);

                            lic.DefineProduct(productId, string.Empty, majVer, minVer, keys.EncryptionKey, "");

                            // The ECC key pair is assigned only when the private key string is
                            // non-empty.
                            if (!string.IsNullOrEmpty(keys.EccKey.Prk))
                            {
                                lic.PrivateKey = keys.EccKey.Prk;
                                lic.PublicKey = keys.EccKey.Puk;
                            }

                            // Validation decodes the activation key, so lic.Version and
                            // GetFeatures below reflect this key.
                            errorString = lic.ValidateLicenseEx2(activationKey, string.Empty, true, true);
                            status = (int)lic.GetStatus();

                            // Keys whose decoded version equals any of these three resource
                            // strings are counted as skipped, and their stored features stay as
                            // they are.
                            if (string.Equals(lic.Version, StringTable.GetResourceString(476251)) ||
                                string.Equals(lic.Version, StringTable.GetResourceString(476244)) ||
                                string.Equals(lic.Version, StringTable.GetResourceString(476237)))
                            {
                                skippedRecords++;
                                continue;
                            }

                            int[] f = lic.GetFeatures();
                            string featureString = lic.ConvertFeaturesToString(f);

                            // InitializeFeatures is keyed by activation key. Its return value is
                            // added as is, so a key stored in two rows adds 2 to updatedRecords.
                            updatedRecords += ta.InitializeFeatures(featureString, activationKey);
                        }
                        catch (Exception ex)
                        {
                            // Per-row failures are logged with 2795 and the loop goes on; failures
                            // outside the loop use 2800.
                            LogEvent(c, "FeatureRecal", 2795, QlmEventType.Error,
                            "FeatureRecal", string.Empty,
                            QlmLicenseLib.Util.GetExceptionInfo(ex));
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enDt as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(c, "FeatureRecal", 2800, QlmEventType.Error,
                "FeatureRecal", string.Empty,
                QlmLicenseLib.Util.GetExceptionInfo(ex));
            }
        }
        #endregion
        #region ServerProperties
        /// <summary>
        /// Returns true only when a new property row was inserted. For a property that already
        /// exists it returns false, even if its type or category was changed; the propertyAdded
        /// flag is discarded.
        /// </summary>
        private static bool AddServerProperty(QlmContext c, ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter ta,
        string property, string value, string category, string type)
        {
            return AddOrUpdateServerProperty(c, ta, property, value, category, type, out bool propertyAdded);
        }

        /// <summary>
        /// For a new property, inserts it with the given value. For an existing one, the value is
        /// never touched; only type and category are brought in line with the arguments. Returns
        /// true only when the insert affected exactly one row.
        /// </summary>
        private static bool AddOrUpdateServerProperty(QlmContext c, ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter ta,
        string property, string value, string category, string type, out bool propertyAdded)
        {
            bool updated = false;
            propertyAdded = false;
            try
            {
                LogEvent(c, "AddServerProperty", 6070, QlmEventType.Verbose,
                "Python", string.Empty,
                $"property={property},value={value},category={category},type={type}");

                // Existence is checked through the server property manager, not through the passed
                // adapter.
                QlmServerPropertyMgr mgr = QlmLicenseServiceRest.GetServerPropertyMgr(c);
                if (!mgr.ServerPropertyExists(property))
                {
                    int ret = ta.AddValue(property, value, category, type);

                    // Any row count other than 1, including 0, leaves both updated and
                    // propertyAdded false.
                    updated = (ret == 1);
                    propertyAdded = updated;

                    LogEvent(c, "AddServerProperty", 6075, QlmEventType.Verbose,
                    "Python", string.Empty,
                    $"property={property},status={ret}");
                }
                else
                {
                    LogEvent(c, "AddServerProperty", 6080, QlmEventType.Verbose,
                    "Python", string.Empty, $"{property} already exists");

                    //Server property found - check whether the type was modified
                    QlmServerProperty prop = mgr.FindPropery(property);
                    // A property that ServerPropertyExists reported but FindPropery does not
                    // return gets no type or category change.
                    if (prop != null)
                    {
                        // The comparison is ordinal and case-sensitive, so "String" against
                        // "string" triggers a type update.
                        if (string.CompareOrdinal(type, prop.Type) != 0)
                        {
                            UpdateServerPropertyType(c, ta, property, type);
                        }

                        //Update category
                        if (string.CompareOrdinal(category, prop.Category) != 0)
                        {
                            // The property's current category comes from the stored property,
                            // because MoveServerPropertyCategory checks existence by category and
                            // name together.
                            MoveServerPropertyCategory(c, ta, prop.Category, property, category);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(c, "AddServerProperty", 2480, QlmEventType.Error,
                "Python", string.Empty,
                $"property={property},value={value},category={category},type={type},{QlmLicenseLib.Util.GetExceptionInfo(ex)}");
            }

            return updated;
        }

        /// <summary>
        /// Returns true only when the adapter's DeleteProperty reports exactly one affected row.
        /// That call is reached only when the manager's ServerPropertyExists returns false for the
        /// name.
        /// </summary>
        private static bool DeleteServerProperty(QlmContext c, ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter ta,
    string property)
        {
            bool updated = false;
            try
            {
                QlmServerPropertyMgr mgr = QlmLicenseServiceRest.GetServerPropertyMgr(c);
                if (!mgr.ServerPropertyExists(property))
                {
                    int ret = ta.DeleteProperty(property);

                    updated = (ret == 1);
                }
            }
            catch (Exception ex)
            {
                LogEvent(c, "RemoveServerProperty", 2481, QlmEventType.Error,
                "Exc", string.Empty,
                $"property={property},param={QlmLicenseLib.Util.GetExceptionInfo(ex)}");
            }

            return updated;
        }

        /// <summary>
        /// Sets a new type on an existing property by name. Any positive row count returns true.
        /// Exceptions are swallowed and return false, so a caller cannot tell a failure from a
        /// missing property.
        /// </summary>
        private static bool UpdateServerPropertyType(QlmContext c, ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter ta,
            string property, string type)
        {
            bool updated = false;

            try
            {
                QlmServerPropertyMgr mgr = QlmLicenseServiceRest.GetServerPropertyMgr(c);
                if (mgr.ServerPropertyExists(property))
                {
                    LogEvent(c, "SetServerPropertyType", 6085, QlmEventType.Verbose,
                    "Exc", string.Empty, $"property={property}");

                    int ret = ta.UpdatePropertyType(type, property);

                    if (ret > 0)
                    {
                        updated = true;
                    }
                }
            }
            catch
            {
                // ignored
            }

            return updated;
        }

        /// <summary>
        /// Renames a property when it exists under name. If newName already exists, the old row is
        /// deleted instead, so the existing newName row and its value are kept, and the method
        /// returns false although a row was removed.
        /// </summary>
        private static bool RenameServerProperty(QlmContext c,
        ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter ta,
            string category, string name, string newName)
        {
            bool updated = false;

            try
            {
                QlmServerPropertyMgr mgr = QlmLicenseServiceRest.GetServerPropertyMgr(c);
                if (mgr.ServerPropertyExists(name))
                {
                    LogEvent(c, "RenameServerPropertyName", 6090, QlmEventType.Verbose,
                    "Renaming default properties", string.Empty, $"name={name}, newName={newName}");

                    if (mgr.ServerPropertyExists(newName))
                    {
                        ta.DeleteProperty(name);
                    }
                    else
                    {
                        // Existence was checked by name only, but category is passed to the update
                        // as well; zero affected rows returns false.
                        int ret = ta.UpdatePropertyName(newName, name, category);

                        if (ret > 0)
                        {
                            updated = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return updated;
        }

        /// <summary>
        /// Moves a property from category to newCategory. The existence check uses the category and
        /// name pair, so nothing happens if the property sits in another category.
        /// </summary>
        private static bool MoveServerPropertyCategory(QlmContext c,
        ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter ta,
            string category, string name, string newCategory)
        {
            bool updated = false;

            try
            {
                QlmServerPropertyMgr mgr = QlmLicenseServiceRest.GetServerPropertyMgr(c);
                if (mgr.ServerPropertyExists(category, name))
                {
                    LogEvent(c, "RenameServerPropertyCategory", 6095, QlmEventType.Verbose,
                    "Renaming default properties", string.Empty, $"name={name}, category={newCategory}");

                    int ret = ta.UpdatePropertyCategory(newCategory, name, category);

                    if (ret > 0)
                    {
                        updated = true;
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return updated;
        }

        /// <summary>
        /// Existence is checked by name only, while the update also receives the category. The
        /// method returns true when at least one row changed, and false when the property is
        /// missing or an exception occurs.
        /// </summary>
        private static bool UpdateServerPropertyValue(QlmContext c, ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter ta,
            string category, string property, string value)
        {
            bool updated = false;

            try
            {
                QlmServerPropertyMgr mgr = QlmLicenseServiceRest.GetServerPropertyMgr(c);
                if (mgr.ServerPropertyExists(property))
                {
                    int ret = ta.UpdateValue(value, property, category);
                    if (ret > 0)
                    {
                        updated = true;
                    }
                }
            }
            catch
            {
                // ignored
            }

            return updated;
        }
        #endregion
        #region TableDefinition
        /// <summary>
        /// Returns true only when the column did not exist and ZallaTraFactory.AddColumn succeeded.
        /// An existing column returns false with an "already exists" result, and a failed add
        /// writes error 2001. There is no try here, so exceptions from these calls reach the
        /// caller.
        /// </summary>
        private static bool AddColumnIfMissing(string table, string fieldName, string dataType, string defaultValue, string constraint,
        bool allowNull,
        DbConnection qlmConn, IsResult a, ref string errorMessage)
        {
            bool added = false;
            if (!IsDbUtils.ColumnExists(qlmConn, table, fieldName, ref errorMessage))
            {
                // errorMessage is an out parameter of AddColumn, so any text set by ColumnExists
                // is replaced here.
                added = ZallaTraFactory.AddColumn(qlmConn, table, fieldName, dataType, defaultValue, constraint, allowNull, 
                out errorMessage);
                if (added)
                {
                    a.WriteResult($"{table}.{fieldName} is added successfully.");
                }
                else
                {
                    a.WriteError(errorMessage, 2001);
                }
            }
            else
            {
                a.WriteResult($"{table}.{fieldName} already exists.");
            }

            return added;
        }

        /// <summary>
        /// Resizes a column without running any constraint statements before or after.
        /// </summary>
        private static void ResizeColumn(DbConnection qlmConn, IsResult a, string table, string field,
        string size)
        {
            ResizeColumnWithConstraints(qlmConn, a, table, field, size, string.Empty, string.Empty);
        }

        /// <summary>
        /// Runs up to three statements on one command: the optional dropConstraint, the ALTER built
        /// from the script, then the optional restoreConstraint. The drop comes first because a
        /// constraint that depends on the column can block changing its size.
        /// </summary>
        private static void ResizeColumnWithConstraints(DbConnection qlmConn, IsResult a, string table, string field,
        string size, string dropConstraint, string restoreConstraint)
        {
            try
            {
                string strDropSql = string.Empty;

                // Both branches format the same script with table, field and size; only the
                // MsAccess syntax rewrites size first.
                if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                {
                    // For example, "nvarchar(-1)" becomes "nvarchar(max)".
                    if (size.Contains("-1"))
                    {
                        size = size.Replace("-1", "max");
                    }

                    // A size that SwitchCaseCompare matches with "drop" is replaced by "null"
                    // before it is formatted into the script.
                    if (size.SwitchCaseCompare("drop"))
                    {
                        size = "null";
                    }

                    strDropSql = string.Format(
                    QlmWebService.SqlScripts.LocalizedText33788,
                    table, field, size);
                }
                else
                {
                    strDropSql = string.Format(
                    QlmWebService.SqlScripts.LocalizedText33788,
                    table, field, size);
                }

                // One command object is reused; only its text is replaced between statements.
                DbCommand cmd = ZallaTraFactory.CreateCommand(qlmConn);

                if (!string.IsNullOrEmpty(dropConstraint))
                {
                    ZallaTraFactory.SetCommandText(cmd, dropConstraint);
                    ZallaTraFactory.ExecuteNonQuery(cmd);
                }

                ZallaTraFactory.SetCommandText(cmd, strDropSql);
                ZallaTraFactory.ExecuteNonQuery(cmd);

                if (!string.IsNullOrEmpty(restoreConstraint))
                {
                    ZallaTraFactory.SetCommandText(cmd, restoreConstraint);
                    ZallaTraFactory.ExecuteNonQuery(cmd);
                }

                // The success message shows size after any rewriting above, for example max rather
                // than -1.
                a.WriteResult(string.Format("{0}.{1} is changed to {2} successfully.", table, field, size));
            }
            catch (Exception ex)
            {
                // Any failure in any of the three statements writes one error with code 2001.
                // Statements that already ran are not reverted by this method, so a dropped
                // constraint stays dropped if the resize fails.
                a.WriteError(string.Format(
                "Unable to update the length of field '{0}.{1}' to {2}.{3}",
                table, field, size, QlmLicenseLib.Util.GetExceptionInfo(ex)), 2001);
            }
        }
        #endregion
    }
}
