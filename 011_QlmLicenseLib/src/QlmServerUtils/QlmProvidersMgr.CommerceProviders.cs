/*
 * Moves the manager's commerce provider list between a remote web service and the database.
 * Download and upload exchange the list as XML through QlmLicenseRequests. The CommerceProviders
 * table can be read either with SqlClient or through a typed dataset adapter. Both database
 * readers build each provider through QlmProvider.Create and decrypt an encrypted Twilio auth
 * token per row. They write progress and errors into the caller's StringBuilder instead of
 * throwing, and call SaveChanges after the table is read. The lookup, add and delete members all
 * work on the same providers list that the loaders fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalneLio;
using System.IO;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using QlmLicenseLib;
using Newtonsoft.Json.Linq;

using Newtonsoft.Json;

using System.Net.Http.Headers;

using System.Net.Http.Json;

namespace QlmServerUtils
{
    public partial class QlmProvidersMgr
    {


        /// <summary>
        /// Fetches the provider XML from the web service, using a license object that carries only
        /// the admin key, then rebuilds the list from that XML. Returns false if the request
        /// throws, if no XML came back, or if parsing fails. The response argument holds the
        /// service's message, with an error line appended when an exception is caught.
        /// </summary>
        public bool DownloadFromServer(string webServiceUrl, string adminEncryptionKey, ref string response)
        {
            bool retval = false;

            response = string.Empty;

            try
            {
                // Cleared before the request. LoadFromXmlContent returns early on empty content
                // without clearing, so this step is what leaves the list empty rather than stale
                // when a download fails.
                if (providers != null)
                    providers.Clear();

                QlmLicense license = new QlmLicense();
                license.AdminEncryptionKey = adminEncryptionKey;


                string xmlContent = string.Empty;


                QlmLicenseRequests.DownloadCommerceProviders(license, webServiceUrl, out xmlContent, out response);



                retval = LoadFromXmlContent(xmlContent);

            }
            catch (Exception ex)
            {

                // Appends to whatever the request already wrote into response before the failure,
                // so the caller sees both messages.
                response = QlmStrUtils.AppendStrings(response, string.Format("Error occurred downloading ARS file from {0}", webServiceUrl));
                IQlmLogger.LogException(ex, 50, response);



            }

            return retval;
        }

        /// <summary>
        /// Serializes the current list with SaveToXml and posts it. The result comes from two
        /// checks. retval first takes the upload call's result and is then forced to true if the
        /// service's reply parses as license XML. If the reply does not parse, the upload result
        /// stands and errorMessage holds the parser's message.
        /// </summary>
        public bool UploadToServer(string webServiceUrl, string adminEncryptionKey, out string errorMessage)
        {
            bool retval = false;
            errorMessage = string.Empty;
            try
            {

                string xmlContent = SaveToXml();

                string responseContent = string.Empty;

                QlmLicense license = new QlmLicense();
                license.AdminEncryptionKey = adminEncryptionKey;


                retval = QlmLicenseRequests.UploadCommerceProviders(license, webServiceUrl, xmlContent, out responseContent);


                ILicenseInfo licInfo = new LicenseInfo();

                // The LicenseInfo created above is replaced by whatever the out parameter returns;
                // only the success flag and errorMessage are used.
                if (QlmLicenseRequests.GetLicenseFromXml(license, responseContent, out licInfo, out errorMessage))
                {
                    retval = true;


                }

            }

            catch (Exception ex)
            {

                // On an exception errorMessage stays empty, and the method returns whatever retval
                // held when the exception was thrown.
                IQlmLogger.LogException(ex, 55, string.Format("Error occurred uploading ARS file to {0}", webServiceUrl));



            }

            return retval;
        }



        // Helper function to find a commerce provider by name.
        public QlmProvider FindProvider(string providerName)
        {
            // Both the search name and each stored name go through FixNullString before a
            // case-insensitive compare, so "ABC" matches "abc". The first match in list order
            // wins, and null is returned when nothing matches.
            providerName = QlmStrUtils.FixNullString(providerName);
            foreach (QlmProvider cp in providers)
            {
                if (string.Compare(providerName, QlmStrUtils.FixNullString(cp.Name), true) == 0)
                    return cp;
            }
            return null;
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so callers that add or remove through it
        /// change the manager's state.
        /// </summary>
        public List<QlmProvider> Providers
        {
            get { return providers; }
        }


        /// <summary>
        /// Appends without checking for an existing provider of the same name. With duplicate
        /// names, FindProvider returns the earlier entry and GetDifferences throws when it builds
        /// its name dictionaries.
        /// </summary>
        public void AddProvider(QlmProvider provider)
        {
            providers.Add(provider);
        }


        public QlmProvider GetProvider(string provName)
        {
            return FindProvider(provName);
        }



        /// <summary>
        /// List.Remove drops the first element equal to provider under QlmProvider's Equals and
        /// returns false if none is found.
        /// </summary>
        public bool DeleteProvider(QlmProvider provider)
        {
            return providers.Remove(provider);
        }




        #region ADO.NET

        // Reads data from the CommerceProviders table using SQL Client.

        public void InitializeCommerceProviders(bool initializeAllProviders, ref StringBuilder sbLog)
        {
            // This entry point always uses the SqlClient reader.
            InitializeCommerceProvidersWithSqlClient(initializeAllProviders, ref sbLog);
        }


        public void InitializeCommerceProvidersWithSqlClient(bool initializeAllProviders, ref StringBuilder sbLog)
        {
            sbLog.AppendLine("InitializeCommerceProvidersWithSqlClient :");

            // Reloads only when nothing is loaded yet or the caller forces it. Otherwise the
            // existing list is kept and only the count line is logged.
            if (Providers.Count == 0 || initializeAllProviders)
            {
                try
                {
                    // Cleared before connecting, so if the connection or query fails, the list
                    // stays empty and the final log line reports 0.
                    Providers.Clear();

                    using (SqlConnection con = new SqlConnection(connectionString))
                    {
                        con.Open();

                        // Create the Command object.

                        string selectStr = "Select * from CommerceProviders";
                        using (SqlCommand cmd = new SqlCommand(selectStr, con))
                        {
                            // Create the DataReader to retrieve data.
                            using (SqlDataReader dr = cmd.ExecuteReader())
                            {
                                sbLog.AppendLine("  Beginning reading providers.");

                                sbLog.AppendLine("    Iterate thru all providers :");
                                while (dr.Read())
                                {
                                    // Per-row guard: a row that fails to convert is logged and
                                    // skipped, and reading continues with the next row.
                                    try
                                    {
                                        string name = QlmStrUtils.FixNullString(dr["Name"].Equals(DBNull.Value) ? string.Empty : QlmConvert.ToString(dr["Name"]));
                                        // A NULL Enabled column means disabled here, while the
                                        // OleDb reader treats NULL as enabled.
                                        bool enabled = dr["Enabled"].Equals(DBNull.Value) ? false : QlmStrUtils.ConvertIntToBool(dr["Enabled"]);
                                        string friendlyName = QlmStrUtils.FixNullString(dr["FriendlyName"].Equals(DBNull.Value) ? string.Empty : QlmConvert.ToString(dr["FriendlyName"]));
                                        string adminEmail = QlmStrUtils.FixNullString(dr["AdminEmail"].Equals(DBNull.Value) ? string.Empty : QlmConvert.ToString(dr["AdminEmail"]));
                                        string compName = QlmStrUtils.FixNullString(dr["CompanyName"].Equals(DBNull.Value) ? string.Empty : QlmConvert.ToString(dr["CompanyName"]));
                                        string address = dr["Address"].Equals(DBNull.Value) ? string.Empty : QlmConvert.ToString(dr["Address"]);
                                        string phoneNumber = dr["PhoneNumber"].Equals(DBNull.Value) ? string.Empty : QlmConvert.ToString(dr["PhoneNumber"]);
                                        string publicEmail = dr["PublicEmail"].Equals(DBNull.Value) ? string.Empty : QlmConvert.ToString(dr["PublicEmail"]);
                                        string webAddress = dr["WebAddress"].Equals(DBNull.Value) ? string.Empty : QlmConvert.ToString(dr["WebAddress"]);
                                        string country = dr["Country"].Equals(DBNull.Value) ? string.Empty : QlmConvert.ToString(dr["Country"]);

                                        string twilioAuthToken = QlmStrUtils.FixNullString(dr["TwilioAuthToken"].Equals(DBNull.Value) ? string.Empty : QlmConvert.ToString(dr["TwilioAuthToken"]));




                                        // Only the integer 1 counts as encrypted; NULL, 0 or 2 all
                                        // give false.
                                        bool isEncrypted =  dr["IsEncrypted"].Equals(DBNull.Value) ? false : QlmConvert.ToInt32(dr["IsEncrypted"]) == 1;
                                        
                                        if (isEncrypted)
                                            {
                                                try
                                                {
                                                    // Decrypted with the fixed user key and salt, so the
                                                    // provider built below holds the token as plain
                                                    // text.
                                                    twilioAuthToken = QlmAes.DecryptString(twilioAuthToken, QlmWebConstants.UserKey, QlmWebConstants.Salt);
                                                }
                                                catch (Exception ex)
                                                {


                                                    sbLog.AppendLine($"      Error decrypting Twilio auth token for provider {name}: {QlmException.GetError(ex)}");
                                                    sbLog.AppendLine();
                                                }

                                                // The flag is cleared whether or not decryption
                                                // worked. When decryption fails, the token keeps the
                                                // text exactly as it was read.
                                                isEncrypted = false;
                                            }

                                        QlmProvider tmp = QlmProvider.Create(name, friendlyName, adminEmail, compName, twilioAuthToken, isEncrypted, enabled, address, phoneNumber, publicEmail, webAddress, country);

                                        AddProvider(tmp);



                                    }

                                    catch (Exception ex2)
                                    {

                                        sbLog.AppendLine($"      Error occurred reading providers. {QlmException.GetError(ex2)}");
                                    }


                                }
                                sbLog.AppendLine($"    Finished reading providers.");
                            }
                        }
                    }


                    // Runs only if the whole table was read without an outer exception; failures
                    // on single rows do not stop it.
                    SaveChanges();
                }

                catch (Exception ex)
                {

                    // Connection, query and SaveChanges failures land here; providers already
                    // added stay in the list.
                    sbLog.AppendLine($"      Error occurred reading providers. {QlmException.GetError(ex)}");



                }


            }


            // Logged on every call, including when the reload was skipped.
            sbLog.AppendLine($"  Read {Providers.Count} providers.");



        }

        #endregion

        #region OleDb

        // Reads data from the CommerceProviders table using Oledb.


        public void InitializeCommerceProvidersWithOleDb(bool initializeAllProviders, ref StringBuilder sbLog)
        {
            // Declared outside the loop so the row-level catch can name the provider in its log
            // line.
            string name = string.Empty;

            sbLog.AppendLine("InitializeCommerceProvidersWithOleDb :");

            sbLog.AppendLine();

            // Unlike the SqlClient reader, this path never clears the list, so a forced reload
            // adds the table's rows after any providers already held.
            if (Providers.Count == 0 || initializeAllProviders)
            {

                try
                {

                    // The typed adapter takes this manager's connection string, and GetData
                    // returns a typed table with every CommerceProviders row.
                    CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter implicitCommerceProvidersTableAdapter1 = new CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter();
                    implicitCommerceProvidersTableAdapter1.Connection.ConnectionString = this.connectionString;
                    CalneLio.CommerceProvidersDs.CommerceProvidersDataTable dt = implicitCommerceProvidersTableAdapter1.GetData();


                    sbLog.AppendLine("  Beginning reading providers.");
                    sbLog.AppendLine();

                    if (dt != null && dt.Rows != null)
                    {
                        sbLog.AppendLine("    Iterate thru all providers :");
                        sbLog.AppendLine();
                        name = string.Empty;

                        foreach (CommerceProvidersDs.CommerceProvidersRow dr in dt.Rows)
                        {
                            try
                            {

                                // Name has no null check. In a typed dataset, a NULL column makes
                                // the property getter throw, which the row-level catch logs as a
                                // skipped row.
                                name = QlmStrUtils.FixNullString(dr.Name);

                                // Defaults to enabled when the column is NULL or reading it
                                // throws, the opposite of the SqlClient reader's default.
                                bool enabled = true;
                                try
                                {
                                    if (!dr.IsEnabledNull())
                                        enabled = dr.Enabled;

                                }
                                catch
                                { }



                                string friendlyName = string.Empty;
                                if (!dr.IsFriendlyNameNull())
                                    friendlyName = QlmStrUtils.FixNullString(dr.FriendlyName);


                                string adminEmail = string.Empty;
                                if (!dr.IsAdminEmailNull())
                                    adminEmail = QlmStrUtils.FixNullString(dr.AdminEmail);


                                string compName = string.Empty;
                                if (!dr.IsCompanyNameNull())
                                    compName = QlmStrUtils.FixNullString(dr.CompanyName);


                                string twilioAuthToken = string.Empty;
                                if (!dr.IsTwilioAuthTokenNull())
                                    twilioAuthToken = QlmStrUtils.FixNullString(dr.TwilioAuthToken);


                                bool isEncrypted = false;
                                if (!dr.IsIsEncryptedNull())
                                    isEncrypted = QlmStrUtils.ConvertIntToBool(dr.IsEncrypted);

                                if (isEncrypted)
                                {
                                    try
                                    {
                                        twilioAuthToken = QlmAes.DecryptString(twilioAuthToken, QlmWebConstants.UserKey, QlmWebConstants.Salt);
                                    }
                                    catch (Exception decryptEx)
                                    {
                                        sbLog.AppendLine($"      Error decrypting Twilio auth token for provider {name}: {QlmException.GetError(decryptEx)}");
                                        sbLog.AppendLine();
                                    }

                                    // As in the SqlClient reader, the flag is cleared even when
                                    // decryption failed.
                                    isEncrypted = false;
                                }


                                // These contact fields are copied as read, without FixNullString.
                                string address = string.Empty;
                                if (!dr.IsAddressNull())
                                    address = dr.Address;


                                string phoneNumber = string.Empty;
                                if (!dr.IsPhoneNumberNull())
                                    phoneNumber = dr.PhoneNumber;


                                string publicEmail = string.Empty;
                                if (!dr.IsPublicEmailNull())
                                    publicEmail = dr.PublicEmail;


                                string webAddress = string.Empty;
                                if (!dr.IsWebAddressNull())
                                    webAddress = dr.WebAddress;


                                string country = string.Empty;
                                if (!dr.IsCountryNull())
                                    country = dr.Country;




                                QlmProvider tmp = QlmProvider.Create(name, friendlyName, adminEmail, compName, twilioAuthToken, isEncrypted, enabled, address, phoneNumber, publicEmail, webAddress, country);

                                AddProvider(tmp);
                            }


                            catch (Exception ex)
                            {

                                sbLog.AppendLine($"      Error occurred reading provider {name}: {QlmException.GetError(ex)}");
                                sbLog.AppendLine();

                            }
                        }

                        sbLog.AppendLine($"    Finished reading providers.");
                        sbLog.AppendLine();
                    }
                    // Reached even when GetData returned no table, because it sits outside the
                    // null check.
                    SaveChanges();

                }

                catch (Exception ex)
                {

                    sbLog.AppendLine(QlmException.GetError(ex));
                    sbLog.AppendLine();



                }

            }


            sbLog.AppendFormat("  Read {0} providers.", Providers.Count);


            sbLog.AppendLine();
           


        }

        #endregion
    }
}
