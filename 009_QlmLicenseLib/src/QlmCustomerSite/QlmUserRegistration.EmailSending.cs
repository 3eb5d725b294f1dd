/*
 * Decides whether a customer may register and sends the registration mail. Nearly every choice
 * comes from QlmCustomerSiteApp.GetServerProperty, with QlmWebService settings as defaults.
 * TryGetCustomerLicense takes the domain from Email, asks IsGenericEmailDomain whether it is
 * generic, and has CreateSqlFilter build a filter. It runs that filter through the license web
 * service and compares the number of matching rows with maxRegistrationsPerUser. When the limit is
 * reached it fills ActivationKey, NumSeats and AvailableLicenses from the first match. Mail text
 * comes from LoadTemplateFile and ReplaceTemplateTokens, and SendEmail sends it through SMTP,
 * Microsoft Graph or the Gmail API; IsIpAddressBlocked must run before IsIpAddressNotAllowed,
 * since it produces the whitelist flag the second one takes.
 */
using IsUtils;
using QlmLicenseLib;
using QlmServerUtils;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace QlmCustomerSite
{
    /// <summary>
    /// Provides all the methods needed to create a customer registration.
    /// </summary>
    public partial class QlmUserRegistration
    {
        /// <summary>
        /// Checks if the email address is a generic provider (hotmail...)
        /// </summary>
        /// <param name="license"></param>
        /// <param name="emailDomain"></param>
        /// <returns></returns>
        private bool IsGenericEmailDomain(QlmLicense license, string emailDomain)
        {
            // Both sides are lower-cased (the provider at the comparison below), so the match
            // ignores case. TryGetCustomerLicense passes an empty string, not null, when it cannot
            // extract a domain.
            emailDomain = emailDomain.ToLowerInvariant();

            // Not Initialized - Load Generic email providers
            if (allowedDomainList == null)
            {
                // The list is cached in allowedDomainList, so later calls reuse it and do not see
                // later changes to either source. If the field still ends up null, the next call
                // repeats the lookup.
                allowedDomainList = license.GetGenericEmailProviders(string.Empty);
                // Load from the configuration file
                if (allowedDomainList.Count == 0)
                {
                    // The configuration list is only a fallback: a non-empty list from the license
                    // takes precedence, and the two sources are never merged.
                    allowedDomainList = QlmWebService.Properties.Settings.Default.genericEmailProviders;
                }
            }

            // (the configuration fallback is null where the setting is absent, as the banned list guards against)
            foreach (string genericProvider in allowedDomainList ?? new System.Collections.Specialized.StringCollection())
            {
                // This is a substring test, not an exact domain comparison: with emailDomain
                // "@mail.example.org", an entry "example.org" matches as well as the full
                // "@mail.example.org". The first hit returns true, and an empty domain matches
                // only an empty entry.
                if (emailDomain.Contains(genericProvider.ToLowerInvariant()))
                {
                    return true;
                }
            }

            // Reached when no entry is contained in the domain, including when both sources gave
            // an empty list.
            return false;
        }

        /// <summary>
        /// Uses the same lazy-load and substring scheme as IsGenericEmailDomain, but over
        /// bannedDomainList, loaded from GetBannedEmailProviders with the bannedEmailProviders
        /// setting as fallback. It returns true on the first entry contained in the lower-cased
        /// domain.
        /// </summary>
        private bool IsBannedEmailDomain(QlmLicense license, string emailDomain)
        {
            emailDomain = emailDomain.ToLowerInvariant();
            // Not Initialized - Load banned email providers
            if (bannedDomainList == null)
            {
                bannedDomainList = license.GetBannedEmailProviders(string.Empty);

                // Only an empty result from the license falls back to configuration; the field
                // then holds whatever the setting returns, and the null check below covers a
                // missing setting.
                if (bannedDomainList.Count == 0)
                {
                    // Load from the configuration file
                    bannedDomainList = QlmWebService.Properties.Settings.Default.bannedEmailProviders;
                }
            }

            if (bannedDomainList != null)
            {
                foreach (string badProvider in bannedDomainList)
                {
                    // A partial entry is enough: with emailDomain "@tempmail.example", an entry
                    // "tempmail" bans it.
                    if (emailDomain.Contains(badProvider.ToLowerInvariant()))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// QlmUserRegistration.CreateSqlFilter
        /// Creates the SQL filter for the query that checks if the user has already registered and we should prevent the new registration.
        /// </summary>
        /// <param name="queriesMgr"></param>
        /// <param name="isGenericDomain"></param>
        /// <param name="domain"></param>
        /// <returns></returns>
        public string CreateSqlFilter(IsQueriesMgr queriesMgr, bool isGenericDomain, string domain)
        {
            // The result is an OR of up to three clauses inside one outer parenthesis, closed by
            // the second of the two closing appends further down. Because of this, the product and
            // version conditions added afterwards with And restrict every clause at once.
            StringBuilder sqlSb = new StringBuilder("(");
            // Records whether a clause has already been written, so the next one is joined with OR
            // rather than starting a bare expression.
            bool addedOneCondition = false;

            // Check preventMultipleRegistrationsPerDomain
            if (QlmCustomerSiteApp.GetServerProperty("customerSite", "preventMultipleRegistrationsPerDomain", QlmWebService.Properties.Settings.Default.preventMultipleRegistrationsPerDomain) && !isGenericDomain)
            {
                // Domain clause, built only for non-generic domains: it matches rows whose Email
                // passes FormatSql's like comparison against the domain and whose LicenseModel is
                // trial.
                sqlSb.Append("(");
                sqlSb.Append(queriesMgr.FormatSql("System.String", "Email", "like", domain));

                sqlSb.Append(string.Format(" and (LicenseModel='trial')", domain));
                sqlSb.Append(")");

                addedOneCondition = true;
            }

            // Check preventRegistrationsIfCustomer
            if (QlmCustomerSiteApp.GetServerProperty("customerSite", "preventRegistrationsIfCustomer", QlmWebService.Properties.Settings.Default.preventRegistrationsIfCustomer) && !isGenericDomain)
            {
                try
                {
                    // Customer clause: permanent or subscription licenses under the same domain
                    // also block registration. When the domain clause is already present this one
                    // joins it with OR, so either condition alone is enough.
                    if (addedOneCondition)
                    {
                        sqlSb.Append(" OR (");
                    }
                    else
                    {
                        sqlSb.Append("(");
                    }

                    sqlSb.Append(queriesMgr.FormatSql("System.String", "Email", "like", domain));

                    // The final parenthesis of this literal closes the one opened just above,
                    // which keeps the clause balanced without a separate append.
                    sqlSb.Append(string.Format(" and (LicenseModel='permanent' or LicenseModel='subscription'))", domain));
                    addedOneCondition = true;
                }
                catch
                {
                }
            }

            // Check if the same email has a trial
            if (addedOneCondition)
            {
                // The same-email trial clause is always present, so the filter is never empty;
                // only the OR before it depends on the earlier clauses.
                sqlSb.Append(" OR ");
            }

            sqlSb.Append(" ((");
            // Matches the full Email property exactly, unlike the domain clauses, so this check
            // still applies when the domain is generic.
            sqlSb.Append(queriesMgr.FormatSql("System.String", "Email", "=", Email));
            sqlSb.Append(" )");

            sqlSb.Append(" AND ");
            sqlSb.Append(" ( ");
            sqlSb.Append(queriesMgr.FormatSql("System.String", "LicenseModel", "=", "trial"));
            sqlSb.Append(" ) ");

            // Add the minimumDaysBetweenTrials criteria if we have to.
            int minimumDaysBetweenTrials = QlmCustomerSiteApp.GetServerProperty("options", "minimumDaysBetweenTrials", -1);
            // The default of -1 turns the trial-spacing rule off; any other value adds a condition
            // so that only recent trials count. The date field tested in the first alternative is
            // configurable and defaults to SubscriptionExpiryDate.
            string minimumDaysBetweenTrialsDateField = QlmCustomerSiteApp.GetServerProperty("options", "minimumDaysBetweenTrialsDateField", "SubscriptionExpiryDate");
            if (minimumDaysBetweenTrials != -1)
            {
                // DateField > Than Days Limit
                sqlSb.Append(" AND ((");
                // Example: with minimumDaysBetweenTrials 30, diffToCompare is the current UTC time
                // minus 30 days, so a previous trial blocks only if its date is after that cutoff,
                // and a trial older than 30 days no longer stops a new one. With 0 the cutoff is
                // now, and a negative value other than -1 moves it into the future.
                TimeSpan prevTrialDateDiff = new TimeSpan(minimumDaysBetweenTrials, 0, 0, 0);
                DateTime diffToCompare = DateTime.UtcNow.Subtract(prevTrialDateDiff);
                // First alternative: the row has a SubscriptionExpiryDate and its configured date
                // field is after the cutoff. The cutoff is formatted with SqlDateValueFormat in
                // the invariant culture.
                sqlSb.Append(queriesMgr.FormatSql("System.String", "SubscriptionExpiryDate", " is not ", "null", false));
                sqlSb.Append(" AND ");
                sqlSb.Append(queriesMgr.FormatSql("System.DateTime", minimumDaysBetweenTrialsDateField, ">", diffToCompare.ToString(queriesMgr.SqlDateValueFormat, System.Globalization.CultureInfo.InvariantCulture), false));

                sqlSb.Append(" ) ");
                sqlSb.Append(" OR (");
                //SubscriptionExpiryDate  is null and SubscriptionDuration > 0 and OrderDate > diffToCompare
                sqlSb.Append(queriesMgr.FormatSql("System.String", "SubscriptionExpiryDate", " is ", "null", false));

                sqlSb.Append(" AND ");
                // Second alternative, for rows with no expiry date: a positive
                // SubscriptionDuration and an OrderDate after the cutoff, so such a trial is dated
                // by when it was ordered.
                sqlSb.Append(queriesMgr.FormatSql("System.String", "SubscriptionDuration", " > ", "0"));
                sqlSb.Append(" AND ");
                // This cutoff uses sqlSettings.sqlDateTimeFormat, which TryGetCustomerLicense may
                // override from the regional sqlDateTimeFormat property. The first alternative
                // uses SqlDateValueFormat instead.
                string sqlDiffToCompare = diffToCompare.ToString(queriesMgr.sqlSettings.sqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                sqlSb.Append(queriesMgr.FormatSql("System.DateTime", "OrderDate", ">", sqlDiffToCompare, false));
                sqlSb.Append("))");
            }

            // Closes the same-email clause opened with " ((" above.
            sqlSb.Append(")");
            // Closes the outer parenthesis opened at the start, so every condition appended below
            // constrains the whole OR expression.
            sqlSb.Append(")");

            // Add the filter for the product id
            if (QlmCustomerSiteApp.GetServerProperty("customerSite", "preventMultipleRegistrationsPerProduct", QlmWebService.Properties.Settings.Default.preventMultipleRegistrationsPerProduct) && ProductId != -1)
            {
                // A value of -1 marks an unset product or version and skips its filter. With the
                // rule on and ProductId 5, only earlier registrations of product 5 are counted.
                sqlSb.Append(" And ");
                sqlSb.Append(queriesMgr.FormatSql("System.Int32", "ProductID", "=", ProductId.ToString()));
            }

            // Add the filter for the product major version
            if (QlmCustomerSiteApp.GetServerProperty("customerSite", "preventMultipleRegistrationsPerMajorVersion", QlmWebService.Properties.Settings.Default.preventMultipleRegistrationsPerMajorVersion) && MajorVersion != -1)
            {
                sqlSb.Append(" And ");
                // Each enabled version filter narrows the count further: with the major-version
                // rule on and MajorVersion 3, a registration for version 2 of the same product no
                // longer counts.
                sqlSb.Append(queriesMgr.FormatSql("System.String", "MajorVersion", "=", MajorVersion.ToString()));
            }

            // Add the filter for the product minor version
            if (QlmCustomerSiteApp.GetServerProperty("customerSite", "preventMultipleRegistrationsPerMinorVersion", QlmWebService.Properties.Settings.Default.preventMultipleRegistrationsPerMinorVersion) && MinorVersion != -1)
            {
                sqlSb.Append(" And ");
                sqlSb.Append(queriesMgr.FormatSql("System.String", "MinorVersion", "=", MinorVersion.ToString()));
            }

            // Example with only the domain rule on, no spacing rule and the product rule on:
            // ((domain like AND trial) OR ((Email = x ) AND ( trial ) )) And ProductID = 5, with
            // each condition written by FormatSql.
            return sqlSb.ToString();
        }

        /// <summary>
        /// Checks if the customer has already registered or requested a trial resume for this email or domain.
        /// </summary>
        /// <param name="license"></param>
        /// <param name="pErrorMessages"></param>
        /// <returns></returns>
        private bool TryGetCustomerLicense(QlmLicense license, out string pErrorMessages)
        {
            // Returns true only when the new registration must be refused. Every early exit and
            // any exception return false, and the missing-email exit returns false with an error
            // message set, so callers need to check pErrorMessages as well as the result.
            pErrorMessages = string.Empty;
            StringBuilder sb = new StringBuilder();

            try
            {
                // *************************************************************************
                // Check if we need to proceed here - Maybe the maxRegistrationsPerUser is set to -1 and we can stop here
                // *************************************************************************
                int numMaxRegistrations = QlmCustomerSiteApp.GetServerProperty("customerSite", "maxRegistrationsPerUser", QlmWebService.Properties.Settings.Default.maxRegistrationsPerUser);
                // A maximum of -1 means unlimited registrations, so the database is not queried at
                // all.
                if (numMaxRegistrations == -1)
                {
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 300, QlmApp.EventType.Information, "GetCustomerLicense", string.Empty, string.Format("Server properties configured to allow unlimited registrations. MaxRegistrationsPerUser={0}", numMaxRegistrations));
                    return false;
                }

                // *************************************************************************
                // Step 1: Build the query
                // *************************************************************************
                IsQueriesMgr queriesMgr = new IsQueriesMgr();
                string sqlSyntax = QlmCustomerSiteApp.GetServerProperty("options", "sqlSyntax", QlmWebService.Properties.Settings.Default.sqlSyntax);
                // Each regional override below replaces a date format only when configured
                // non-empty; otherwise the value set up by InitializeSqlSettings stays in place.
                queriesMgr.InitializeSqlSettings(sqlSyntax);

                string sqlDateValueFormat = QlmCustomerSiteApp.GetServerProperty("regional", "sqlDateValueFormat", "");
                if (!string.IsNullOrEmpty(sqlDateValueFormat))
                {
                    queriesMgr.sqlSettings.sqlDateValueFormat = sqlDateValueFormat;
                }

                string sqlDateFieldFormat = QlmCustomerSiteApp.GetServerProperty("regional", "sqlDateFieldFormat", "");
                if (!string.IsNullOrEmpty(sqlDateFieldFormat))
                {
                    queriesMgr.sqlSettings.sqlDateFieldFormat = sqlDateFieldFormat;
                }

                string sqlDateTimeFormat = QlmCustomerSiteApp.GetServerProperty("regional", "sqlDateTimeFormat", "");
                if (!string.IsNullOrEmpty(sqlDateTimeFormat))
                {
                    queriesMgr.sqlSettings.sqlDateTimeFormat = sqlDateTimeFormat;
                }

                string emailDomain = string.Empty;
                // Check if the email is empty
                if (string.IsNullOrEmpty(Email))
                {
                    // Without an email there is nothing to match, so the check stops with the
                    // MissingEmail text.
                    pErrorMessages = Resources.MissingEmail;
                    return false;
                }
                // extract the email domain
                try
                {
                    char[] splitter = { '@' };
                    string[] strEmail = Email.Split(splitter);
                    // The domain is '@' plus the text after the first '@', up to any second one:
                    // "a@b@c" gives "@b". Without an '@', strEmail[1] throws, the catch swallows
                    // it and emailDomain stays empty.
                    emailDomain = "@" + strEmail[1];
                }
                catch
                {
                }

                // A generic domain switches off both domain-wide clauses in CreateSqlFilter,
                // leaving only the same-email trial check.
                bool isGenericDomain = IsGenericEmailDomain(license, emailDomain);

                string s_xmlResponse = string.Empty;
                string s_wsError = string.Empty;
                // The complete filter is logged as event 205, so the exact query behind a refusal
                // can be read back from the log.
                string sqlFilter = CreateSqlFilter(queriesMgr, isGenericDomain, emailDomain);
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 205, QlmApp.EventType.Information, "GetCustomerLicense", string.Empty, string.Format("Checking if user is eligible to trial based on query: {0}", sqlFilter));
                // The filter runs against qryLicenseInfo through the license's default web service
                // URL, and the rows arrive as XML in s_xmlResponse.
                license.GetDataSetEx(license.DefaultWebServiceUrl, "qryLicenseInfo", sqlFilter, ref s_xmlResponse, out s_wsError);

                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(s_xmlResponse);
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Each row is one earlier registration that matches the filter. With
                    // maxRegistrationsPerUser 1, a single row gives 1 >= 1 and blocks; with 2, one
                    // row is allowed and a second blocks. A maximum of 0 blocks whenever a table
                    // comes back, even an empty one.
                    int numRows = ds.Tables[0].Rows.Count;
                    if (numRows >= numMaxRegistrations)
                    {
                        // We should prevent registrations - Load the license info from the other orders. User might be viewing his license info
                        try
                        {
                            // The values come from the first matching row. If a cast fails, fields
                            // set before it keep their new values and the rest keep their old
                            // ones.
                            ActivationKey = ds.Tables[0].Rows[0]["ActivationKey"].ToString();
                            NumSeats = (int)ds.Tables[0].Rows[0]["NumLicenses"];
                            AvailableLicenses = (int)ds.Tables[0].Rows[0]["AvailableLicenses"];
                        }
                        catch
                        {
                        }

                        sb.Append(" ");
                        sb.Append(string.Format(Resources.LicenseAlreadyRegistered, Email));

                        // The extra sentences follow the settings alone, so they appear even when
                        // the domain was generic and the domain clauses were left out of the
                        // query.
                        if (QlmCustomerSiteApp.GetServerProperty("customerSite", "preventMultipleRegistrationsPerDomain", QlmWebService.Properties.Settings.Default.preventMultipleRegistrationsPerDomain))
                        {
                            sb.Append(" ");
                            sb.Append(Resources.LicenseAlreadyRegistered2);
                        }
                        if (QlmCustomerSiteApp.GetServerProperty("customerSite", "preventRegistrationsIfCustomer", QlmWebService.Properties.Settings.Default.preventRegistrationsIfCustomer))
                        {
                            sb.Append(" ");
                            sb.Append(Resources.LicenseAlreadyRegistered3);
                        }
                        sb.Append(".");
                        pErrorMessages = sb.ToString();
                        return true;
                    }
                }
            }
            catch (Exception Ex)
            {
                // A failed query, XML load or property read is logged and treated as no earlier
                // registration, so the registration goes ahead.
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 110, QlmApp.EventType.Error, "GetCustomerLicense", string.Empty, Ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Replaces a template with the actual values.
        /// </summary>
        /// <param name="sTemplate"></param>
        /// <returns></returns>
        private string ReplaceTemplateTokens(HttpContext context, string sTemplate)
        {
            // A null or empty template is returned unchanged.
            string returnText = sTemplate;

            try
            {
                if (!string.IsNullOrEmpty(returnText))
                {
                    // Tokens are replaced one after another in this fixed order, so a value that
                    // itself contains a later token gets expanded too: a FullName containing
                    // %Email% ends up showing the email. Matching is case-sensitive, and
                    // string.Replace with a null value removes the token.
                    returnText = returnText.Replace("%ActivationKey%", activationKey);
                    returnText = returnText.Replace("%FullName%", FullName);
                    returnText = returnText.Replace("%Email%", Email);
                    returnText = returnText.Replace("%EmailFrom%", emailFrom);
                    returnText = returnText.Replace("%ProductName%", productName);
                    returnText = returnText.Replace("%MajorVersion%", majorVersion.ToString());
                    returnText = returnText.Replace("%MinorVersion%", minorVersion.ToString());
                }
            }
            catch (Exception Ex)
            {
                // A failure part way through returns the partly replaced text, since returnText
                // keeps every completed step.
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 10, QlmApp.EventType.Error, "ParseAndReplaceEmail", QlmCustomerSiteApp.CallingUser(context), Ex.Message);
            }

            return returnText;
        }

        /// <summary>
        /// Loads the email template from file.
        /// </summary>
        /// <param name="templateFile"></param>
        /// <returns></returns>
        private string LoadTemplateFile(HttpContext context, string templateFile)
        {
            // Stays empty when the file is missing or unreadable. Both cases are only logged, so
            // callers get an empty template, not an exception.
            string sMessageTemplate = string.Empty;

            try
            {
                // Load the template
                if (File.Exists(templateFile))
                {
                    // FileShare.Read lets other readers open the template while it is being read.
                    using (FileStream fsTemplateFile = new FileStream(templateFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        UTF8Encoding ConvFile = new UTF8Encoding();
                        byte[] buf = new byte[1000];
                        int nBytes = 0;
                        // The 1000-byte blocks are collected and decoded once, so a multi-byte UTF-8
                        // character split across two reads stays intact.
                        using (MemoryStream msTemplate = new MemoryStream())
                        {
                            while ((nBytes = fsTemplateFile.Read(buf, 0, 1000)) != 0)
                            {
                                msTemplate.Write(buf, 0, nBytes);
                            }
                            sMessageTemplate = Encoding.UTF8.GetString(msTemplate.ToArray());
                        }
                    }
                }
                else
                {
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 15, QlmApp.EventType.Error, "LoadTemplate", QlmCustomerSiteApp.CallingUser(context), string.Format("The file {0} does not exist", templateFile));
                }
            }
            catch (Exception Ex)
            {
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 20, QlmApp.EventType.Error, "LoadTemplate", QlmCustomerSiteApp.CallingUser(context), Ex.Message);
            }

            return sMessageTemplate;
        }

        /// <summary>
        /// Sends an email with information.
        /// </summary>
        /// <param name="inFrom"></param>
        /// <param name="inFromName"></param>
        /// <param name="email"></param>
        /// <param name="subject"></param>
        /// <param name="htmlBody"></param>
        /// <param name="bizHeaderEnabled"></param>
        /// <param name="outErrorMessages"></param>
        /// <returns></returns>
        internal bool SendEmail(HttpContext context, string inFrom, string inFromName, string email, string subject, string htmlBody, bool bizHeaderEnabled, out string outErrorMessages)
        {
            outErrorMessages = string.Empty;
            // The provider name comes from options/emailProvider. Enum.Parse is case-sensitive
            // here: an unknown name throws, the catch ignores it and Smtp stays selected. A
            // numeric string such as "7" also parses, even when no member has that value, and then
            // matches none of the branches below.
            string emailProvider = QlmCustomerSiteApp.GetServerProperty("options", "emailProvider", "Smtp");
            IsUtils.EmailAccountProvider provider = IsUtils.EmailAccountProvider.Smtp;
            try
            {
                provider = (IsUtils.EmailAccountProvider)Enum.Parse(typeof(IsUtils.EmailAccountProvider), emailProvider);
            }
            catch { }

            if (provider == IsUtils.EmailAccountProvider.Smtp)
            {
                // An empty sender, or the placeholder sender value tested here, is replaced by the
                // configured SMTP sender, or kept when that property is unset. The display name is
                // cleared so SendSmtpMail fills it from smtpFromDisplayName.
                if (string.IsNullOrEmpty(inFrom) || inFrom == "address@company.com")
                {
                    inFrom = QlmCustomerSiteApp.GetServerProperty("smtp", "smtpFrom", inFrom);
                    inFromName = string.Empty;
                }

                return SendSmtpMail(context, inFrom, inFromName, email, subject, htmlBody, bizHeaderEnabled, out outErrorMessages);
            }
            else if (provider == IsUtils.EmailAccountProvider.MicrosoftGraphApi)
            {
                if (string.IsNullOrEmpty(inFrom) || inFrom == "address@company.com")
                {
                    // Same substitution for Graph, from microsoftGraphApiSenderEmail.
                    inFrom = QlmCustomerSiteApp.GetServerProperty("microsoft graph api", "microsoftGraphApiSenderEmail", inFrom);
                    inFromName = string.Empty;
                }

                return SendMicrosoftGraphMail(context, inFrom, inFromName, email, subject, htmlBody, bizHeaderEnabled, out outErrorMessages);
            }
            else if (provider == IsUtils.EmailAccountProvider.GmailApi)
            {
                if (string.IsNullOrEmpty(inFrom) || inFrom == "address@company.com")
                {
                    // Same substitution for the Gmail API, from gmailApiSenderEmail.
                    inFrom = QlmCustomerSiteApp.GetServerProperty("gmail api", "gmailApiSenderEmail", inFrom);
                    inFromName = string.Empty;
                }

                return SendGmailMail(context, inFrom, inFromName, email, subject, htmlBody, bizHeaderEnabled, out outErrorMessages);
            }

            // Reached only for a provider value none of the branches handle, returning false with
            // outErrorMessages still empty.
            return false;
        }

        /// <summary>
        /// Sends an email with information.
        /// </summary>
        /// <param name="inFrom"></param>
        /// <param name="inFromName"></param>
        /// <param name="email"></param>
        /// <param name="subject"></param>
        /// <param name="htmlBody"></param>
        /// <param name="bizHeaderEnabled"></param>
        /// <param name="outErrorMessages"></param>
        /// <returns></returns>
        private bool SendSmtpMail(HttpContext context, string inFrom, string inFromName, string email, string subject, string htmlBody, bool bizHeaderEnabled, out string outErrorMessages)
        {
            bool bMailSent = false;
            outErrorMessages = string.Empty;

            try
            {
                // The connection settings come from the smtp group: port 25 and SSL off when
                // unset, and empty server, user and password otherwise.
                string smtpServer = QlmCustomerSiteApp.GetServerProperty("smtp", "smtpServer", string.Empty);
                string smtpUser = QlmCustomerSiteApp.GetServerProperty("smtp", "smtpUser", string.Empty);

                // The mailer is built with inFrom as it arrives, before the empty-sender fallback
                // below fills it in.
                SmtpMailer smtpClient = new SmtpMailer(inFrom,
                                    inFrom,
                                    smtpServer,
                                    QlmCustomerSiteApp.GetServerProperty("smtp", "smtpPort", 25),
                                    QlmCustomerSiteApp.GetServerProperty("smtp", "smtpEnableSSL", false),
                                    smtpUser,
                                    QlmCustomerSiteApp.GetServerProperty("smtp", "smtpPassword", string.Empty),
                                    true);

                string logMessage = string.Format("Sending mail to: {0} from {1} using SMTP server {2} with account {3}, HTML: {4}",
                            email, inFrom, smtpServer, smtpUser, bizHeaderEnabled);
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 25, QlmApp.EventType.Information, "SendSmtpMail", QlmCustomerSiteApp.CallingUser(context), logMessage);
                // These fallbacks run after the log line above, so the log shows the sender as
                // passed in.
                if (string.IsNullOrEmpty(inFrom))
                {
                    inFrom = QlmCustomerSiteApp.GetServerProperty("smtp", "smtpFrom", string.Empty);
                }
                if (string.IsNullOrEmpty(inFromName))
                {
                    inFromName = QlmCustomerSiteApp.GetServerProperty("smtp", "smtpFromDisplayName", string.Empty);
                }
                // The instance's CcEmail and BccEmail are added to every message. The two
                // communication outputs are used only for the log entries below.
                bMailSent = smtpClient.SendMail(inFrom, inFromName, email, CcEmail, BccEmail, subject, htmlBody, bizHeaderEnabled, (List<string>)null, out outErrorMessages, out string outSendCommunicationText, out string outSendCommunicationHtml);

                // On failure both communication outputs are logged as errors. On success the text
                // is logged as information and the HTML only at verbose level.
                if (!bMailSent)
                {
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 210, QlmApp.EventType.Error, "SendSmtpMail", QlmCustomerSiteApp.CallingUser(context), outSendCommunicationText);
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 212, QlmApp.EventType.Error, "SendSmtpMail", QlmCustomerSiteApp.CallingUser(context), outSendCommunicationHtml);
                }
                else
                {
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 211, QlmApp.EventType.Information, "SendSmtpMail", QlmCustomerSiteApp.CallingUser(context), outSendCommunicationText);
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 221, QlmApp.EventType.Verbose, "SendSmtpMail", QlmCustomerSiteApp.CallingUser(context), outSendCommunicationHtml);
                }
            }
            catch (Exception Ex)
            {
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 30, QlmApp.EventType.Error, "SendSmtpMail", QlmCustomerSiteApp.CallingUser(context), Ex.Message);
                // Exceptions are logged and thrown on, so a caller of SendEmail on the SMTP path
                // sees exceptions rather than a false result.
                throw Ex;
            }

            return bMailSent;
        }

        /// <summary>
        /// Sends an email using the Microsoft Graph API with the information.
        /// </summary>
        private bool SendMicrosoftGraphMail(HttpContext context, string inFrom, string inFromName, string email, string subject, string htmlBody, bool bizHeaderEnabled, out string outErrorMessages)
        {
            bool bMailSent = false;
            outErrorMessages = string.Empty;

            try
            {
                // All Graph settings are read from the group named by SoGraphMail's constants. An
                // unset image-handling property defaults to inline content-id embedding, and the
                // stored integer is cast straight to ImagesEmbedding.
                string clientId = QlmCustomerSiteApp.GetServerProperty(IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_ID, string.Empty);
                string tenantId = QlmCustomerSiteApp.GetServerProperty(IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_TENANT_ID, string.Empty);
                string clientSecret = QlmCustomerSiteApp.GetServerProperty(IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_SECRET, string.Empty);
                string senderEmail = QlmCustomerSiteApp.GetServerProperty(IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_SENDER_EMAIL, string.Empty);
                IsUtils.ImagesEmbedding imageHandling = (IsUtils.ImagesEmbedding)QlmCustomerSiteApp.GetServerProperty(IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_IMAGE_HANLDING, (int)IsUtils.ImagesEmbedding.InlineContentId);

                IsUtils.SoGraphMail graphMailClient = new IsUtils.SoGraphMail(clientId, tenantId, clientSecret, senderEmail, imageHandling);

                // inFrom and bizHeaderEnabled appear only in this log line; the message itself is
                // sent from the configured senderEmail, and inFromName is not used.
                string logMessage = string.Format("Sending mail to: {0} from {1} using Microsoft Graph AI clientID {2} with tenant ID {3}, HTML: {4}",
                            email, inFrom, clientId, tenantId, bizHeaderEnabled);
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 240, QlmApp.EventType.Information, "SendGraphApiMail", QlmCustomerSiteApp.CallingUser(context), logMessage);

                try
                {
                    // Errors raised by the send itself are caught just below and turned into a
                    // false result with the message appended. Only failures while reading settings
                    // or building the client reach the outer catch, which rethrows them.
                    IsUtils.SoSendMailResult result = graphMailClient.SendMail(senderEmail, email, CcEmail, BccEmail, subject, htmlBody, (List<string>)null);
                    bMailSent = result.result;

                    if (!result.result)
                    {
                        // outErrorMessages is appended to rather than assigned, so texts from this
                        // step and a later catch accumulate.
                        outErrorMessages += result.errorMessage;
                        QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 244, QlmApp.EventType.Error, "SendGraphApiMail", QlmCustomerSiteApp.CallingUser(context), outErrorMessages);
                    }
                }
                catch (Exception ErrEx)
                {
                    outErrorMessages += ErrEx.Message;
                    string strErrorMessages = outErrorMessages;

                    // The inner exception's full text goes only into the log entry, not into the
                    // outErrorMessages returned to the caller.
                    if (ErrEx.InnerException != null && !string.IsNullOrEmpty(ErrEx.InnerException.Message))
                    {
                        strErrorMessages += ErrEx.InnerException.ToString();
                    }
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 245, QlmApp.EventType.Error, "SendGraphApiMail", QlmCustomerSiteApp.CallingUser(context), strErrorMessages);
                }
            }
            catch (Exception Ex)
            {
                outErrorMessages += Ex.Message;
                string strErrorMessages = outErrorMessages;

                if (Ex.InnerException != null && !string.IsNullOrEmpty(Ex.InnerException.Message))
                {
                    strErrorMessages += Ex.InnerException.ToString();
                }
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 250, QlmApp.EventType.Error, "SendGraphApiMail", QlmCustomerSiteApp.CallingUser(context), strErrorMessages);
                // Setup failures are logged, with the inner exception when present, and then
                // rethrown to the caller.
                throw Ex;
            }

            return bMailSent;
        }

        /// <summary>
        /// Sends an email using the Gmail API with the information.
        /// </summary>
        private bool SendGmailMail(HttpContext context, string inFrom, string inFromName, string email, string subject, string htmlBody, bool bizHeaderEnabled, out string outErrorMessages)
        {
            bool bMailSent = false;
            outErrorMessages = string.Empty;

            try
            {
                // Same structure as the Graph path, with settings read from the group named by
                // SoGmailApi's constants. Service-account mode defaults to true, and there is no
                // tenant setting.
                string clientId = QlmCustomerSiteApp.GetServerProperty(IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_CLIENT_ID, string.Empty);
                string clientSecret = QlmCustomerSiteApp.GetServerProperty(IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_CLIENT_SECRET, string.Empty);
                string senderEmail = QlmCustomerSiteApp.GetServerProperty(IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_SENDER_EMAIL, string.Empty);
                IsUtils.ImagesEmbedding imageHandling = (IsUtils.ImagesEmbedding)QlmCustomerSiteApp.GetServerProperty(IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_IMAGE_HANLDING, (int)IsUtils.ImagesEmbedding.InlineContentId);
                bool useServiceAccount = QlmCustomerSiteApp.GetServerProperty(IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_USE_SERVICE_ACCOUNT, true);

                IsUtils.SoGmailApi gmailClient = new IsUtils.SoGmailApi(clientId, clientSecret, senderEmail, useServiceAccount, imageHandling);

                // As with Graph, inFrom and bizHeaderEnabled only reach this log line; the mail
                // goes out as the configured senderEmail.
                string logMessage = string.Format("Sending mail to: {0} from {1} using Gmail AI clientID {2}, HTML: {3}",
                            email, inFrom, clientId, bizHeaderEnabled);
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 280, QlmApp.EventType.Information, "SendGmailApiMail", QlmCustomerSiteApp.CallingUser(context), logMessage);

                try
                {
                    // No attachment list is passed. A send that fails becomes a false result,
                    // logged at event 285 or 290 depending on whether it reported an error or
                    // threw.
                    IsUtils.SoSendMailResult result = gmailClient.SendMail(senderEmail, email, CcEmail, BccEmail, subject, htmlBody, null);
                    bMailSent = result.result;

                    if (!result.result)
                    {
                        outErrorMessages += result.errorMessage;
                        QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 285, QlmApp.EventType.Error, "SendGmailApiMail", QlmCustomerSiteApp.CallingUser(context), outErrorMessages);
                    }
                }
                catch (Exception ErrEx)
                {
                    outErrorMessages += ErrEx.Message;
                    string strErrorMessages = outErrorMessages;

                    // As in the Graph path, the inner exception text is added to the log entry
                    // only.
                    if (ErrEx.InnerException != null && !string.IsNullOrEmpty(ErrEx.InnerException.Message))
                    {
                        strErrorMessages += ErrEx.InnerException.ToString();
                    }
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 290, QlmApp.EventType.Error, "SendGmailApiMail", QlmCustomerSiteApp.CallingUser(context), strErrorMessages);
                }
            }
            catch (Exception Ex)
            {
                outErrorMessages += Ex.Message;
                string strErrorMessages = outErrorMessages;

                if (Ex.InnerException != null && !string.IsNullOrEmpty(Ex.InnerException.Message))
                {
                    strErrorMessages += Ex.InnerException.ToString();
                }
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 295, QlmApp.EventType.Error, "SendGmailApiMail", QlmCustomerSiteApp.CallingUser(context), strErrorMessages);
                // Failures before or outside the send are logged at event 295 and rethrown.
                throw Ex;
            }

            return bMailSent;
        }

        /// <summary>
        /// Checks if this IP is blocked or not.
        /// </summary>
        /// <param name="userIpAddress"></param>
        /// <param name="blockedIpPropertyGroup"></param>
        /// <param name="blockedIpPropertyIdentifier"></param>
        /// <param name="pErrorMessages"></param>
        /// <returns></returns>
        private static bool IsIpAddressBlocked(string userIpAddress, string blockedIpPropertyGroup, string blockedIpPropertyIdentifier, out string pErrorMessages, out bool isWhiteListedIp)
        {
            pErrorMessages = string.Empty;
            // isWhiteListedIp becomes true only when the address is found in the whitelist.
            // IsIpAddressNotAllowed takes this value, so this method has to run first.
            isWhiteListedIp = false;

            try
            {
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 310, QlmApp.EventType.Verbose, "IsIpAddressBlocked", string.Empty, string.Format("Checking if IP Address {0} is blocked.", userIpAddress));

                // With no address there is nothing to check: the result is not blocked and not
                // whitelisted.
                if (string.IsNullOrEmpty(userIpAddress))
                {
                    return false;
                }

                // Don't check this rule for internal ip addresses - This is mostly for testing
                if (userIpAddress != "127.0.0.1" && userIpAddress != "::1")
                {
                    // First check if there is a white list - This always permits IP addresses regardless of them being blocked.
                    string whitelistedIpAddresses = QlmCustomerSiteApp.GetServerProperty("security", "whiteListedIPAddresses", string.Empty);
                    // The whitelist always comes from security/whiteListedIPAddresses, whatever
                    // group the block list uses. A match returns at once, before the block list is
                    // read, so an address in both lists is not blocked.
                    if (!string.IsNullOrEmpty(whitelistedIpAddresses))
                    {
                        QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 435, QlmApp.EventType.Verbose, "IsIpAddressBlocked", string.Empty, "Checking white listed IPs: " + whitelistedIpAddresses + " against " + userIpAddress);
                        if (IsMiscPT.IsIpInList(whitelistedIpAddresses, userIpAddress))
                        {
                            QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 440, QlmApp.EventType.Verbose, "IsIpAddressBlocked", string.Empty, "IP " + userIpAddress + " is whitelisted.");
                            isWhiteListedIp = true;
                            // This early return also skips the closing "not blocked" log entry.
                            return false;
                        }
                        QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 445, QlmApp.EventType.Verbose, "IsIpAddressBlocked", string.Empty, "IP " + userIpAddress + " is not whitelisted.");
                    }
                    else
                    {
                        QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 450, QlmApp.EventType.Verbose, "IsIpAddressBlocked", string.Empty, "No IP addresses are whitelisted.");
                    }

                    // Checks if the IP address is blocked.
                    string blockedIpAddresses = QlmCustomerSiteApp.GetServerProperty(blockedIpPropertyGroup, blockedIpPropertyIdentifier, string.Empty);
                    // The block list comes from the group and identifier the caller passes, so the
                    // same method serves different blocking settings.
                    if (!string.IsNullOrEmpty(blockedIpAddresses))
                    {
                        QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 315, QlmApp.EventType.Verbose, "IsIpAddressBlocked", string.Empty, "Found IP addresses that should be blocked. Blocked IPs: " + blockedIpAddresses + ". UserIP: " + userIpAddress);
                        if (IsMiscPT.IsIpInList(blockedIpAddresses, userIpAddress))
                        {
                            pErrorMessages = string.Format("IP Address {0} is blocked.", userIpAddress);
                            QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 320, QlmApp.EventType.Error, "IsIpAddressBlocked", string.Empty, pErrorMessages);
                            return true;
                        }
                    }
                    else
                    {
                        QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 325, QlmApp.EventType.Verbose, "IsIpAddressBlocked", string.Empty, "There are no IP Addresses configured to be blocked.");
                    }
                }
                else
                {
                    // Only the two exact loopback strings reach this branch; other spellings of
                    // the loopback address, such as an IPv4-mapped IPv6 form, go through the full
                    // checks.
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 330, QlmApp.EventType.Verbose, "IsIpAddressBlocked", string.Empty, string.Format("Requesting IP is internal - It will not be blocked. IP: {0}", userIpAddress));
                }
            }
            catch (Exception Ex)
            {
                // Log the exception
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 335, QlmApp.EventType.Error, "IsIpAddressBlocked", string.Empty, Ex.Message);
            }

            // Also reached after an exception, so a failure during the checks leaves the address
            // unblocked.
            QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 340, QlmApp.EventType.Verbose, "IsIpAddressBlocked", string.Empty, string.Format("IP Address {0} is not blocked.", userIpAddress));

            return false;
        }

        /// <summary>
        /// Checks if this IP is not in the allowed list of IP's.
        /// </summary>
        /// <param name="userIpAddress"></param>
        /// <param name="pErrorMessages"></param>
        /// <returns></returns>
        private static bool IsIpAddressNotAllowed(string userIpAddress, string allowIpPropertyGroup, string allowIpPropertyIdentifier, out string pErrorMessages, bool isWhiteListedIp)
        {
            // isWhiteListedIp should come from IsIpAddressBlocked on the same address.
            pErrorMessages = string.Empty;

            try
            {
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 350, QlmApp.EventType.Verbose, "IsIpAddressNotAllowed", string.Empty, string.Format("Checking if IP Address {0} is allowed.", userIpAddress));

                // With no address there is nothing to check, so it is treated as allowed.
                if (string.IsNullOrEmpty(userIpAddress))
                {
                    return false;
                }

                // Don't check this rule for internal ip addresses - This is mostly for testing
                if ((userIpAddress == "127.0.0.1" || userIpAddress == "::1") | isWhiteListedIp)
                {
                    // Loopback and whitelisted addresses skip the allow list entirely.
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 355, QlmApp.EventType.Verbose, "IsIpAddressNotAllowed", string.Empty, string.Format("Requesting IP is internal or whitelisted - It will not be blocked. IP: {0}", userIpAddress));
                    return false;
                }

                string allowedIpAddresses = QlmCustomerSiteApp.GetServerProperty(allowIpPropertyGroup, allowIpPropertyIdentifier, string.Empty);
                // An empty allow list lets every address through. Once any entry is configured,
                // only listed addresses, plus loopback and whitelisted ones, may register.
                if (!string.IsNullOrEmpty(allowedIpAddresses))
                {
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 360, QlmApp.EventType.Verbose, "IsIpAddressNotAllowed", string.Empty, "Found IP addresses that are allowed to register. Allowed IPs: " + allowedIpAddresses + ". UserIP: " + userIpAddress);
                    if (!IsMiscPT.IsIpInList(allowedIpAddresses, userIpAddress))
                    {
                        pErrorMessages = string.Format("IP Address {0} is not allowed to register.", userIpAddress);
                        QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 365, QlmApp.EventType.Error, "IsIpAddressNotAllowed", string.Empty, pErrorMessages);
                        return true;
                    }
                }
                else
                {
                    QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 370, QlmApp.EventType.Verbose, "IsIpAddressNotAllowed", string.Empty, "There are no IP Addresses configured to be allowed. All IPs are permitted.");
                }
            }
            catch (Exception Ex)
            {
                // Log the exception
                QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 375, QlmApp.EventType.Error, "IsIpAddressNotAllowed", string.Empty, Ex.Message);
            }

            // Also reached after an exception, which leaves the address allowed.
            QlmCustomerSiteApp.LogEvent("QlmUserRegistration", 380, QlmApp.EventType.Verbose, "IsIpAddressNotAllowed", string.Empty, string.Format("IP Address {0} is allowed.", userIpAddress));

            return false;
        }
    }
}
