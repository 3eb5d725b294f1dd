/*
 * Server-side handlers for looking up and deleting organizations and for activating or checking
 * license keys. Each handler builds its XML reply in an IsResult and returns it through the out
 * response string. Every handler opens a root element inside a try block and decodes its encrypted
 * argument with ValidateRequest: the admin key for organizations, the communication key for
 * activation and key checks. It then does its work, and closes the element and reads the reply in
 * the finally block, so early returns and exceptions still give well-formed output. The activation
 * entry points are thin wrappers that fill in defaults and pass everything to
 * ActivateKeyForUserEx, which decodes the key and hands the open result to _ActivateKeyForUser;
 * ActivateKeyByField instead finds the key with a database query and calls _ActivateKeyForUser
 * directly.
 */
using System;

using QlmLicenseLib;
using QlmServerUtils;

namespace QlmLicenseServer
{
    using ZallaTra;
    using Brilanor;
    using QlmRestService;
    using static QlmRestService.QlmLicenseServiceRest;
    using Microsoft.VisualBasic;
    using IsUtils;
    using QlmServerHelper;
    using QlmWebService.Model;
    using QlmWebService.qlmsvci;
    using QlmWebService.Properties;
    using QlmWebService;        
    using QlmWebService.Model.SOAP;   

    public partial class QlmLicenseService 
    {
        /// <summary>
        /// Deletes the organization matched first by ID, then by the name from ValidateRequest. The
        /// response is always a ZenvoTor XML element holding a result or an error. A
        /// missing organization yields error 1907; an exception is logged as event 6020 and
        /// returned as error 3000.
        /// </summary>
        public static void DeleteOrganization(QlmContext qlmContext, IQlmOrganizationInfo org, out string response)        
        {
            IsResult result = new IsResult();
            string organizationName = String.Empty;

            try
            {
                // The root element is opened inside the try block, so the WriteFullEndElement in
                // finally always has a matching start, even after the early return for a failed
                // validation.
                result.WriteStartElement("ZenvoTor");

                string validOrganizationName = String.Empty;
                string validationErrorMessage = "";

                EServerErrorCode responseCode;
                // ValidateRequest decodes the encrypted organization name with the admin key and
                // returns the plain name in organizationName. On failure it supplies the message
                // and code that are written as the error.
                if (!ValidateRequest(qlmContext, org.OrganizationName, GetAdminEncryptionKey(), "DeleteOrganization", 
                    ref organizationName, ref validationErrorMessage, out responseCode))
                {
                    result.WriteError(validationErrorMessage, (int)responseCode);
                    return;
                }

                // Overwrites the caller's object with the decoded name, so the name fallback below
                // searches by plain text rather than by the encrypted form.
                org.OrganizationName = organizationName;

                QlmOrganizationMgr orgManager = new QlmOrganizationMgr(qlmContext);
                // Loads the organizations from the database into the manager, which the
                // FindOrganization lookups below then search.
                orgManager.LoadFromDb();

                // first look for this organization by ID                        
                QlmOrganization dbOrg = orgManager.FindOrganization(org.OrganizationID);

                // then by name
                if (dbOrg == null)
                {
                    // Example: an ID that matches no record, sent with the name "Sales", still
                    // finds and deletes the "Sales" organization here.
                    dbOrg = orgManager.FindOrganization(org.OrganizationName);
                }

                if (dbOrg != null)
                {
                    orgManager.DbDeleteOrganization(dbOrg);
                    // Reports the stored name of the deleted record, which may differ from the
                    // requested name when the match came from the ID.
                    validationErrorMessage = String.Format(QlmLicenseServiceRest.GetResource("Res_OrganizationDeleted"), dbOrg.OrganizationName);
                    result.WriteResult(validationErrorMessage);
                }
                else
                {
                    validationErrorMessage = String.Format(QlmLicenseServiceRest.GetResource("Res_ErrorDeletingOrganization"), organizationName);
                    result.WriteError(validationErrorMessage, 1907);
                }
            }           
            catch (Exception ex)
            {
                string errMsg = String.Format(QlmLicenseServiceRest.GetResource("Res_ErrorDeletingOrganization"), organizationName);
                // The logged text joins the localized message with the exception message; the
                // reply then carries the same message with code 3000.
                LogEvent(qlmContext, "QlmLicenseService", 6020, QlmEventType.Error, "DeleteOrganization", String.Empty, errMsg + ex.Message);

                result.WriteError(ex, errMsg, 3000);
            }
            finally
            {
                // Runs on every path, including the validation return, so the response always
                // holds a closed ZenvoTor element.
                result.WriteFullEndElement();
                response = result.GetResult();
            }
        }

        /// <summary>
        /// Looks up one organization by ID, then by the decoded name, and returns it in org as a
        /// QlmOrganizationInfo alongside the XML reply. Unlike DeleteOrganization, the name arrives
        /// as a separate encrypted string rather than inside an info object.
        /// </summary>
        public static void GetOrganization(QlmContext qlmContext, int organizationID, string eOrganizationName, 
            out QlmOrganizationInfo org, out string response)
        {
            IsResult result = new IsResult();
            // Both out parameters are set up front; org is replaced only on a successful match, so
            // it stays null on every failure path and callers must check it.
            response = String.Empty;
            org = null;

            string organizationName = String.Empty;

            try
            {
                result.WriteStartElement("ZenvoTor");

                string validOrganizationName = String.Empty;
                string validationErrorMessage = "";

                EServerErrorCode responseCode;
                if (!ValidateRequest(qlmContext, eOrganizationName, GetAdminEncryptionKey(), "GetOrganization",
                    ref organizationName, ref validationErrorMessage, out responseCode))
                {
                    result.WriteError(validationErrorMessage, (int)responseCode);
                    return;
                }

                QlmOrganizationMgr orgManager = new QlmOrganizationMgr(qlmContext);
                // The ID is tried first, and the decoded name is used only when no record has that
                // ID.
                orgManager.LoadFromDb();

                // first look for this organization by ID                        
                QlmOrganization dbOrg = orgManager.FindOrganization(organizationID);

                // then by name, if it was passed
                if (dbOrg == null)
                {
                    dbOrg = orgManager.FindOrganization(organizationName);
                }

                if (dbOrg != null)
                {
                    // return an organization object
                    org = dbOrg.ConvertToQlmOrganizationInfo();
                    validationErrorMessage = String.Format(QlmLicenseServiceRest.GetResource("Res_OrganizationRetrieved"), dbOrg.OrganizationName);
                    result.WriteResult(validationErrorMessage);
                }
                else
                {
                    // The error names whichever key the caller supplied: with no name and ID 42,
                    // the message cites "42"; otherwise it cites the decoded name.
                    if (String.IsNullOrEmpty(organizationName))
                    {
                        validationErrorMessage = String.Format(QlmLicenseServiceRest.GetResource("Res_ErrorRetrievingOrganization"), organizationID.ToString());
                    }
                    else
                    {
                        validationErrorMessage = String.Format(QlmLicenseServiceRest.GetResource("Res_ErrorRetrievingOrganization"), organizationName);
                    }

                    // Code 1908 marks a missing organization on retrieval, as 1907 does for
                    // deletion.
                    result.WriteError(validationErrorMessage, 1908);
                }
            }
            catch (Exception ex)
            {
                string errMsg = String.Format(QlmLicenseServiceRest.GetResource("Res_ErrorRetrievingOrganization"), organizationName);
                LogEvent(qlmContext, "QlmLicenseService", 6025, QlmEventType.Error, "GetOrganization", String.Empty, errMsg + ex.Message);

                result.WriteError(ex, errMsg, 3000);
            }
            finally
            {
                result.WriteFullEndElement();
                response = result.GetResult();
            }
        }

        /// <summary>
        /// Passes an empty email and forwards to ActivateKeyForUser, which adds the remaining
        /// defaults.
        /// </summary>
        public static void ActivateKeyEx(QlmContext qlmContext, string eActivationKey, string pcid, string computerName, 
            int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, 
            out string response)
        {
            ActivateKeyForUser(qlmContext, eActivationKey, String.Empty, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, out response);
        }

        public static void ActivateKeyForUser(QlmContext qlmContext, string eActivationKey, string email, string pcid,
            string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, 
            out string response)
        {
            // Defaults used here: computer type 0, privacy consent false, activation count
            // incremented, no client version, computer name updated, and no enforced product
            // properties.
            ActivateKeyForUserEx(qlmContext, eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, 
                0, (IsBool)false, true, String.Empty, true, String.Empty, out response);
        }

        /// <summary>
        /// Activates the license whose key is found by matching an allowed database field against
        /// fieldValue, rather than using a key sent by the client. The field name arrives encrypted
        /// and is decoded with the communication key, while the value is used as given.
        /// </summary>
        public static void ActivateKeyByField(QlmContext qlmContext, string eFieldName, string fieldValue, string email, string pcid,
            string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID,
            int computerType, out string response)
        {
            response = String.Empty;
            string activationKey = String.Empty;
            IsResult result = new IsResult();

            try
            {
                // Opened before any check, so the finally block can close it on every return.
                result.WriteStartElement(StringTable.GetResourceString(9163));
                   
                string eActivationKey = String.Empty;

                // A null or empty field value is rejected at once with error 208, before the field
                // name is decoded.
                if (!String.IsNullOrEmpty(fieldValue))
                {
                    string fieldName = String.Empty;
                    string validationErrorMessage = "";

                    EServerErrorCode responseCode;
                    if (!ValidateRequest(qlmContext, eFieldName, GetCommunicationEncryptionKey(), "ActivateKeyByField",
                        ref fieldName, ref validationErrorMessage, out responseCode))
                    {
                        result.WriteError(validationErrorMessage, (int)responseCode);
                        return;
                    }

                    LogEvent(qlmContext, StringTable.GetResourceString(8949), 5925, QlmEventType.Information, "ActivateKeyByField",
                        String.Empty, String.Format(StringTable.GetResourceString(8931), pcid, computerName, productID, majorVersion, minorVersion, email));

                    // if we don't have a valid field name, bail

                    bool fieldIsValid = false;

                    // The decoded name must match an entry in the activationByFieldAllowedFields
                    // setting, compared case-insensitively; only configured fields lead to a
                    // query.
                    foreach (string allowableField in Settings.Default.activationByFieldAllowedFields)
                    {
                        if (String.Compare(fieldName, allowableField, true) == 0)
                        {
                            fieldIsValid = true;

                            ZallaTraFactory.SqlSyntax sqlSyntax = ZallaTraFactory.SqlSyntax.Sql;

                            // A server property chooses the SQL dialect for the where clause: when
                            // it equals the compared resource string, MsAccess syntax replaces the
                            // default Sql syntax.
                            if (QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(8545), Settings.Default.sqlSyntax) == StringTable.GetResourceString(8535))
                            {
                                sqlSyntax = ZallaTraFactory.SqlSyntax.MsAccess;
                            }

                            WelteVik sqlBuilder = new WelteVik(sqlSyntax);
                            // The field and value are given to the builder as a where entry typed
                            // NVarChar. QueryFilteredValue runs the resulting clause and returns
                            // the activation key; a null or empty result means no match.
                            sqlBuilder.AddWhereEntry(fieldName, fieldValue, StringTable.GetResourceString(8622), WelteVik.SqlType.SqlNVarChar);
                            activationKey = QueryFilteredValue(qlmContext, sqlBuilder.GetWhereClause(), result);

                            // Stops at the first allowed field that matches, so duplicates in the
                            // setting never cause a second query.
                            break;
                        }
                    }

                    if (String.IsNullOrEmpty(activationKey))
                    {
                        // Separates the two failures: an allowed field with no matching record
                        // gives error 203, while a field outside the allowed list gives error 7.
                        if (fieldIsValid)
                        {
                            result.WriteError(String.Format(StringTable.GetResourceString(8620), fieldName, fieldValue), 203);
                        }
                        else
                        {
                            result.WriteError(String.Format(StringTable.GetResourceString(8306), fieldName), 7);
                        }
                    }
                    else
                    {
                        // The key found here is already plain text, so it goes straight to
                        // _ActivateKeyForUser without the decoding step in ActivateKeyForUserEx.
                        // The outcome is written into the same open result element, with privacy
                        // consent left unset and the activation count incremented.
                        QlmRestService.QlmLicenseServiceRest._ActivateKeyForUser(qlmContext, result, activationKey,
                            email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1,
                            affiliateID, computerType, IsBool.IsNotSet, true, String.Empty, true, String.Empty);
                    }
                }
                else
                {
                    result.WriteError(StringTable.GetResourceString(8796), 208);
                }
            }
            catch (Exception ex)
            {
                // activationKey in this message stays empty unless the query had already returned
                // a key before the exception.
                string errMsg = String.Format(QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(8235)), activationKey, ExceptionFormatter.GetExceptionText(ex));
                result.WriteError(errMsg, 3000);
                LogEvent(qlmContext, StringTable.GetResourceString(8949), 5980, QlmEventType.Error, "ActivateKeyByField", String.Empty, errMsg);
            }
            finally
            {
                result.WriteFullEndElement();
                response = result.GetResult();            
            }
        }

        /// <summary>
        /// Re-activates a key. Unlike the first-activation wrappers it does not increment the
        /// activation count, leaves privacy consent unset and forwards the client version.
        /// </summary>
        public static void ReactivateLicenseEx2(QlmContext qlmContext, string eActivationKey, string pcid, string computerName, 
            int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion, out string response)
        {
            // Whether the stored computer name is refreshed comes from a server property rather
            // than from the caller.
            bool updateComputerName = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(9839), StringTable.GetResourceString(11870), true);

            // An information event records the computer name and PCID of each reactivation before
            // the activation runs.
            LogEvent(qlmContext, StringTable.GetResourceString(12026), 6235, QlmEventType.Information, StringTable.GetResourceString(11956), String.Empty,
                String.Concat(StringTable.GetResourceString(11645), computerName, StringTable.GetResourceString(11611), pcid));

            ActivateKeyForUserEx(qlmContext, eActivationKey, String.Empty, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, String.Empty, 
                String.Empty, 0, IsBool.IsNotSet, false, clientVersion, updateComputerName, String.Empty, out response);
        }

        public static void ActivateLicenseKeyFromArgs(QlmContext qlmContext, string eActivationKey, QlmArguments qlmArguments, out string response)
        {
            // Set only to satisfy the out rule; ActivateKeyForUserEx assigns the real reply.
            response = String.Empty;

            // Each argument is read by name, with its own default when absent: empty text, -1 for
            // the product ID and both version numbers, 0 for computer type, false for privacy
            // consent, and true for incrementing the count. Updating the computer name defaults to
            // false here, unlike the true passed by ActivateKeyForUser.
            ActivateKeyForUserEx(qlmContext, eActivationKey,
                qlmArguments.GetArgumentValue(StringTable.GetResourceString(11562), String.Empty),
                qlmArguments.GetArgumentValue(StringTable.GetResourceString(11535), String.Empty),
                qlmArguments.GetArgumentValue(StringTable.GetResourceString(11524), String.Empty),
                qlmArguments.GetArgumentValue(StringTable.GetResourceString(11767), -1),
                qlmArguments.GetArgumentValue(StringTable.GetResourceString(11757), -1),
                qlmArguments.GetArgumentValue(StringTable.GetResourceString(11744), -1),
                qlmArguments.GetArgumentValue(StringTable.GetResourceString(11731), StringTable.GetResourceString(11698)),
                qlmArguments.GetArgumentValue(StringTable.GetResourceString(11330), String.Empty),
                qlmArguments.GetArgumentValue(StringTable.GetResourceString(21270), String.Empty),  
                qlmArguments.GetArgumentValue(StringTable.GetResourceString(21258), 0),
                (IsBool)qlmArguments.GetArgumentValue(StringTable.GetResourceString(21054), false),
                qlmArguments.GetArgumentValue(StringTable.GetResourceString(21223), true),
                qlmArguments.GetArgumentValue(StringTable.GetResourceString(20824), String.Empty),
                qlmArguments.GetArgumentValue(StringTable.GetResourceString(22365), false),
                qlmArguments.GetArgumentValue(StringTable.GetResourceString(22657), String.Empty),
                out response);
        }

        /// <summary>
        /// Common activation entry point: decodes the encrypted key with the communication key and
        /// hands the plain key and all options to _ActivateKeyForUser, which writes its outcome
        /// into the open result element.
        /// </summary>
        public static void ActivateKeyForUserEx(QlmContext qlmContext, string eActivationKey, string email, string pcid,
            string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID,
            int computerType, IsBool privacyConsent, bool incrementActivationCount, string clientVersion, 
            bool updateComputerName, string enforceProductProperties, out string response)
        {
            string activationKey = String.Empty;
            response = String.Empty;

            // Null user data and a null affiliate ID become empty strings, so the call below never
            // receives null for them.
            if (userData1 == null) userData1 = String.Empty;
            if (affiliateID == null) affiliateID = String.Empty;

            IsResult result = new IsResult();

            try
            {
                result.WriteStartElement(StringTable.GetResourceString(24394));

                string eActivationKeyInQuotes = String.Empty;

                string validationErrorMessage = "";

                EServerErrorCode responseCode;
                // On success activationKey holds the decoded key, which the catch block's error
                // message also reports.
                if (!ValidateRequest(qlmContext, eActivationKey, GetCommunicationEncryptionKey(), StringTable.GetResourceString(24370), 
                    ref activationKey, ref validationErrorMessage, out responseCode))
                {
                    result.WriteError(validationErrorMessage, (int)responseCode);
                    return;
                }

                _ActivateKeyForUser(qlmContext, result, activationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID,
                    computerType, privacyConsent, incrementActivationCount, clientVersion, updateComputerName, enforceProductProperties);
            }
            catch (Exception ex)
            {
                string errMsg = String.Format(GetResource(StringTable.GetResourceString(19328)), activationKey, ExceptionFormatter.GetExceptionText(ex));
                result.WriteError(errMsg, 3000);
                // An exception is returned with code 3000 and logged as event 245 with the
                // formatted exception text.
                LogEvent(qlmContext, StringTable.GetResourceString(19612), 245, QlmEventType.Error, StringTable.GetResourceString(30141), String.Empty, errMsg);
            }
            finally
            {
                result.WriteFullEndElement();
                response = result.GetResult();
            }
        }

        /// <summary>
        /// Reports whether a license key is usable by decoding it and checking it for revocation.
        /// </summary>
        public static void IsLicenseKeyValid(QlmContext qlmContext, string eActivationKey, out string response)
        {
            response = String.Empty;

            string activationKey = String.Empty;
            IsResult result = new IsResult();

            try
            {
                result.WriteStartElement(StringTable.GetResourceString(29932));

                string errMsg = String.Empty;
                // CheckLicense runs before any decoding; when it fails, the error is written
                // without a numeric code and the key is never examined.
                if (!QlmLicenseServiceRest.CheckLicense(result, out errMsg))
                {
                    result.WriteError(errMsg);
                    return;
                }

                string errorMessage = String.Empty;

                // validate parameters

                EServerErrorCode responseCode;
                // After a successful decode, IsLicenseKeyRevoked writes the verdict into the open
                // element; this method adds no success entry of its own.
                if (!ValidateRequest(qlmContext, eActivationKey, GetCommunicationEncryptionKey(), "IsLicenseKeyValid", 
                    ref activationKey, ref errorMessage, out responseCode))
                {
                    result.WriteError(errorMessage, (int)responseCode);
                    return;
                }

                //  check for a revoked license

                QlmLicenseServiceRest.IsLicenseKeyRevoked(qlmContext, activationKey, result);
            }
            catch (Exception ex)
            {
                // Uses activationKey, which is still empty if the exception came before decoding
                // finished.
                string errMsg = String.Format(GetResource(StringTable.GetResourceString(29894)), activationKey, ExceptionFormatter.GetExceptionText(ex));
                result.WriteError(errMsg, 3000);
                LogEvent(qlmContext, StringTable.GetResourceString(29864), 250, QlmEventType.Error, "IsLicenseKeyValid", String.Empty, errMsg);
            }
            finally
            {
                // Closes the element on every path, including the license-check and validation
                // returns.
                result.WriteFullEndElement();
                response = result.GetResult();
            }
        }
    }
}
