/*
 * Registers a user for a trial license and emails the result. Register sets the product on the
 * license object and runs RegisterUserCore. Then, under syncLock, it checks whether the customer
 * already holds a license. If so it refuses the request, otherwise it asks the server to create
 * activation keys and parses the XML reply. After the lock it either looks up the new key's rows
 * and hands them to SendEmailLicense, or returns the confirmation text without mailing. Both email
 * methods load a named template, fall back to a file under the web root, fill placeholders, send
 * and write an audit entry, overwriting shared instance fields such as EmailSubject and
 * ConfirmationMessage.
 */
using System;
using System.Data;
using System.IO;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.AspNetCore.Hosting;


namespace QlmCustomerSite
{
  public partial class QlmUserRegistration
  {
    #region Public Functions

    /// <summary>
    /// This method uses the license SDK dll to connect to QLM and to create an activation key with the parameters provided.
    /// </summary>
    /// <param name="license"></param>
    /// <param name="licenseInfo"></param>
    /// <param name="message"></param>
    /// <returns>false if it fails to create an activation key. If Register returns false, check the value of information in the attribute message</returns>
    public bool Register(QlmLicenseLib.QlmLicense license, out QlmLicenseLib.ILicenseInfo licenseInfo, out string message)
    {
      // The out parameters are assigned up front because C# requires them on every path, including
      // the early refusal return and the catch block. bSuccess starts false, so any path that does
      // not reach the email branch reports failure.
      licenseInfo = new QlmLicenseLib.LicenseInfo();
      bool bSuccess = false;
      string sXmlResult = string.Empty;
      message = string.Empty;

      try
      {
        // A productId of -1 skips all work: Register returns false with an empty message and a
        // fresh, empty LicenseInfo.
        if (productId != -1)
        {
          // Sets the product on the license object before any of the calls below use that object.
          license.DefineProduct(productId, productName, majorVersion, minorVersion, "", "");

          // The client IP stored here is also written into the log entry that precedes key
          // creation.
          license.ClientIpAddress = GetClientIPAddress();

          // If RegisterUserCore fails, the lock and key creation are skipped entirely, and
          // whatever message it produced is returned with false.
          if (RegisterUserCore(license, ref licenseInfo, out message))
          {

            // Holding syncLock across both the existing-license check and key creation means that
            // requests sharing this lock object run the check-then-create sequence one at a time.
            lock (syncLock)
            {
              // True means a license already exists for this user, so the request is refused.
              // errorMessage becomes the returned message, a failure email goes out only when a
              // failed-request template is configured, and a warning and an audit entry are
              // written. The return inside the lock releases it.
              if (TryGetCustomerLicense(license, out string errorMessage))
              {
                message = errorMessage;
                // do not create deal if user already exists.
                if (!string.IsNullOrEmpty(emailTemplateFailed))
                {
                  SendEmailForFailedRequest(errorMessage);
                }
                QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 180, QlmServerUtils.QlmApp.EventType.Warning, "Register", QlmCustomerSiteApp.CallingUser(GetHttpContext()), message);
                // Audit Trail
                WriteAuditTrail(QlmServerUtils.QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_TrialRequest_Refused, "CustomerSite.TrialRequest.Refused", errorMessage, QlmCustomerSiteApp.CallingUser(GetHttpContext()));
                return false;
              }
              else
              {
                // This informational note is only the current value of message; ParseResults and
                // the email step below may replace it.
                message = string.Format("No license was registered for user {0}. A new license will be created.", Email);
                QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 185, QlmServerUtils.QlmApp.EventType.Information, "Register", QlmCustomerSiteApp.CallingUser(GetHttpContext()), message);
              }

              // With a multiple-activations key, the requested key count becomes the seat count of
              // a single key. For example, NumKeysToCreate 5 gives NumSeats 5 and NumKeysToCreate
              // 1. These are instance fields, so the change persists on this object after Register
              // returns.
              if (this.UseMultipleActivationsKey)
              {
                this.NumSeats = this.NumKeysToCreate;
                this.NumKeysToCreate = 1;
              }
              QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 145, QlmServerUtils.QlmApp.EventType.Information, "Register", QlmCustomerSiteApp.CallingUser(GetHttpContext()), $"Calling CreateActivationKeyWithExpiryDateEx3. Features: {features}, NumKeysToCreate: {NumKeysToCreate}, NumSeats: {NumSeats}, NumFloatingSeats: {NumFloatingSeats}, UseMultipleActivationsKey: {UseMultipleActivationsKey}, UserData: {UserData}, AffiliateID: {AffiliateID}, expDate: {expDate.ToString()}, expDuration: {expDuration}, this.Maintenance: {Maintenance}, LicenseMode: {LicenseModel}, Client IP Address: {license.ClientIpAddress}");
              // The features string is turned into an int array by the license object, because the
              // key-creation call takes features in that form.
              int[] arrFeatures = license.ConvertFeaturesToArray(features);
              // Requests the keys for Email from the license's default web service URL. The reply
              // arrives as XML in sXmlActivationResult, and only ParseResults below interprets it.
              license.CreateActivationKeyWithExpiryDateEx7(license.DefaultWebServiceUrl,
                Email,
                arrFeatures,
                NumKeysToCreate,
                NumSeats,
                NumFloatingSeats,
                UseMultipleActivationsKey,
                license.Version,
                string.Empty,
                UserData,
                AffiliateID,
                expDate,
                expDuration,
                Maintenance,
                false,
                licenseModel,
                "",
                QlmAspService.EOrderStatus.ENone,
                ProductProperties,
                out string sXmlActivationResult);
              // ParseResults fills licenseInfo and message from the XML reply. On true the new key
              // is copied into the activationKey field, which decides the email branch after the
              // lock. On false, activationKey is not assigned here.
              if (license.ParseResults(sXmlActivationResult, ref licenseInfo, ref message))
              {
                activationKey = licenseInfo.ActivationKey;
                // Deal creation runs only when this server property is enabled; it defaults to
                // false when the property is absent.
                if (QlmCustomerSiteApp.GetServerProperty("torberel", "createDealFromTrialRegistration", false))
                {
                  // Requests from the web page hand the key to PostEmailLicense (a background worker), while
                  // every other source creates the deal immediately, inside the lock.
                  if (dealSource == "webpage")
                    PostEmailLicense(licenseInfo);
                  else
                    CreateTorbeRelDeal(licenseInfo, out string dealId);
                }
                else
                  QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 260, QlmServerUtils.QlmApp.EventType.Verbose, "CreateCRMDeal", QlmCustomerSiteApp.CallingUser(GetHttpContext()), $"TorbeRel Deal integration is not enabled.");
              }
              else
              {
                // On a failed parse the error is logged and a failure email is sent if a template
                // is configured. Execution still continues past the lock, and if activationKey is
                // empty Register returns false.
                QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 190, QlmServerUtils.QlmApp.EventType.Error, "Register", QlmCustomerSiteApp.CallingUser(GetHttpContext()), message);
                // Activation request failed. The QlmCustomerSite could not reach the server or the server did not return an activation key but returned an error message.
                if (!string.IsNullOrEmpty(emailTemplateFailed))
                {
                  SendEmailForFailedRequest(message);
                }
              }
              // End critical section
            }

            // Send email
            if (emailLicense && (!string.IsNullOrEmpty(activationKey)))
            {
              // The database lookup runs outside the lock. The adapter's connection string is
              // replaced with the application's before the query.
              CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter ada = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
              ada.Connection.ConnectionString = QlmCustomerSiteApp.GetConnectionString();
              // Dashes are removed before the lookup, e.g. "ABC-DEF" becomes "ABCDEF". Because the
              // field itself is changed, later log and audit messages use the undashed key.
              activationKey = activationKey.Replace("-", "");
              CalneLio.LicenseInfoDs.qryLicenseInfoDataTable dt = ada.GetLicenseInfo(activationKey);

              // Register's result becomes whether the email was sent. The TrialRequest audit
              // identifiers are passed so the shared sender records trial-request entries.
              bSuccess = SendEmailLicense(dt,
                  QlmServerUtils.QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_TrialRequest_EmailSent,
                  "CustomerSite.TrialRequest.EmailSent",
                  QlmServerUtils.QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_TrialRequest_EmailFailed,
                  "CustomerSite.TrialRequest.EmailFailed",
                  ref message);
            }
            else if (string.IsNullOrEmpty(activationKey))
            {
              // The call to the server failed.
              bSuccess = false;
            }
            else
            {
              // With emailing disabled but a key created, success is reported using the
              // token-replaced confirmation text, and the key is not mailed.
              ConfirmationMessage = ReplaceTemplateTokens(GetHttpContext(), ConfirmationMessage);
              message = ConfirmationMessage;
              bSuccess = true;
              QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 160, QlmServerUtils.QlmApp.EventType.Information, "Register", QlmCustomerSiteApp.CallingUser(GetHttpContext()), string.Format("Skipping sending email."));
            }
          }
          else
          {
            // Keeps RegisterUserCore's message when it set one, and falls back to sXmlResult only
            // when message is empty.
            if (string.IsNullOrEmpty(message))
              message = sXmlResult;
          }
        }
      }
      catch (Exception e)
      {
        // Any exception is formatted into message and logged. The method then returns bSuccess as
        // it stood when the exception occurred.
        message = string.Format(Resources.ErrorRegisteringUser, Email, e.Message);
        QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 165, QlmServerUtils.QlmApp.EventType.Error, "Register", QlmCustomerSiteApp.CallingUser(GetHttpContext()), message);
      }
      return bSuccess;
    }

    /// <summary>
    /// Searches and sends an emmail using the specific templatename to the receiver
    /// </summary>
    /// <param name="dt">licenses info</param>
    /// <param name="success_auditTrailIdentifier"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public bool SendEmailLicense(CalneLio.LicenseInfoDs.qryLicenseInfoDataTable dt, QlmServerUtils.QlmAuditTrailMgr.EAuditTrailIdentifier success_auditTrailIdentifier, string success_sAuditTrailIdentifier, QlmServerUtils.QlmAuditTrailMgr.EAuditTrailIdentifier error_auditTrailIdentifier, string error_sAuditTrailIdentifier, ref string message)
    {
      // bSent stays false on every path except a SendEmail call that reports success.
      bool bSent = false;
      try
      {
        // The key logged here is the activationKey field, not a value read from dt.
        QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 195, QlmServerUtils.QlmApp.EventType.Information, "SendEmailLicense", QlmCustomerSiteApp.CallingUser(GetHttpContext()), string.Format("Preparing to email license {0} to {1}", activationKey, Email));

        // A null or empty table sends nothing: an error is logged, false is returned and message
        // is left unchanged.
        if (dt != null && dt.Rows.Count > 0)
        {
          // The date format comes from a server property, defaulting to "d", the .NET short date
          // pattern. It is handed to the template manager that formats values during replacement.
          string sDateFormat = QlmCustomerSiteApp.GetServerProperty("regional", "emailDateFormat", "d");
          // When enabled (default false), the recipient is written as "Name<address>" using the
          // row's full name.
          bool bAddFullName = QlmCustomerSiteApp.GetServerProperty("options", "includeFullNameInEmailAddress", false);
          QlmServerUtils.QlmEmailTemplatesMgr mgr = new QlmServerUtils.QlmEmailTemplatesMgr(QlmCustomerSiteApp.GetContext(), QlmWebService.Properties.Settings.Default.communicationEncryptionKey, sDateFormat);
          // The first row supplies the values for the header and the subject, while every row,
          // including the first, fills one body section below.
          DataRow dr = dt.Rows[0];
          // Products are loaded into the shared product manager only when it is found empty, so
          // later calls reuse the loaded list.
          if (QlmServerUtils.QlmApp.productMgr.Products.Count == 0)
          {
            QlmServerUtils.QlmDbUtils.LoadProductsFromDB(QlmCustomerSiteApp.GetContext(), QlmServerUtils.QlmApp.productMgr, out string productMsg);
          }
          HttpRequest request = null;
          if (GetHttpContext() != null)
          {
            request = GetHttpContext().Request;
          }
          // load email template from DB
          QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 135, QlmServerUtils.QlmApp.EventType.Information, "SendEmailLicense", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
              string.Format("Loading email template: {0}", emailTemplate));
          // The named template is looked up first; an empty result triggers the file fallback
          // below.
          string sEmailBody = mgr.LoadTemplate(GetHttpContext(), emailTemplate, out bool isHtml, out string subject);
          if (String.IsNullOrEmpty(sEmailBody))
          {
            // load the email template file from file
            if (webHostEnvironment is not null)
            {
              QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 140, QlmServerUtils.QlmApp.EventType.Information, "SendEmailLicense", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
                    string.Format("Loading email template {0} from DB failed. Trying to load a file.", emailTemplate));
              // WebRootPath is preferred, and ContentRootPath is used when it is null. GetFileName
              // keeps only the last path segment of the template name, so "templates/trial.htm"
              // resolves to "<root>/trial.htm".
              var contentRootPath = webHostEnvironment.WebRootPath ?? webHostEnvironment.ContentRootPath;
              string sTemplatePath = System.IO.Path.Combine(contentRootPath, System.IO.Path.GetFileName(emailTemplate));
              sEmailBody = LoadTemplateFile(GetHttpContext(), sTemplatePath);
              // A file that cannot be loaded is only logged; processing continues with an empty
              // body.
              if (String.IsNullOrEmpty(sEmailBody))
              {
                QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 145, QlmServerUtils.QlmApp.EventType.Error, "SendEmailLicense", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
                        String.Format("Failed to load email template from file: {0}", sTemplatePath));
              }
            }
            else
            {
              // Without a web host environment there is no file fallback, and the body stays
              // empty.
              QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 455, QlmServerUtils.QlmApp.EventType.Error, "SendEmailLicense", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
                    $"Failed to load email template from the server");
            }
          }
          else
          {
            QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 150, QlmServerUtils.QlmApp.EventType.Information, "SendEmailLicense", QlmCustomerSiteApp.CallingUser(GetHttpContext()), String.Format("Successfully loaded email template from DB: {0}", emailTemplate));
          }
          QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 151, QlmServerUtils.QlmApp.EventType.Verbose, "SendEmailLicense", QlmCustomerSiteApp.CallingUser(GetHttpContext()), String.Format("Email Body before replacements: {0}", sEmailBody));

          // Splits the template into a header, a per-key body section and a footer, so that the
          // body section can be repeated once per row.
          QlmServerUtils.QlmEmailTemplatesMgr.DeconstructEmail(sEmailBody, out string sEmailHeader, out string sEmailBodies, out string sEmailFooter);

          // Replace the variables in the email
          string sEmailBodyMessage = mgr.ReplaceVariables(null, dr, dt.Columns, sEmailHeader); // pass null to request so no urlencoding is done

          // need to add the other activation keys now
          foreach (DataRow dr2 in dt.Rows)
          {
            // Each row appends one copy of the body section filled with that row's values. For two
            // rows the result is header, body(row 1), body(row 2).
            sEmailBodyMessage = sEmailBodyMessage + mgr.ReplaceVariables(null, dr2, dt.Columns, sEmailBodies);
          }
          // The footer is appended as loaded, with no variable replacement.
          sEmailBodyMessage = sEmailBodyMessage + sEmailFooter;

          QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 152, QlmServerUtils.QlmApp.EventType.Verbose, "SendEmailLicense", QlmCustomerSiteApp.CallingUser(GetHttpContext()), String.Format("Email Body after replacements: {0}", sEmailBodyMessage));

          // if the email subject is empty, then we need to load the subject from the template
          if (String.IsNullOrEmpty(EmailSubject))
          {
            // Subject precedence runs as follows: an EmailSubject already set on the instance
            // wins, then the template's subject, then the default resource formatted with
            // productName. The choice is stored in the field, so it persists across calls on this
            // object.
            if (String.IsNullOrEmpty(subject))
              EmailSubject = string.Format(Resources.EmailDefaultSubject, productName);
            else
              EmailSubject = subject;
          }


          // Now we replace any custom placeholders in the email subject
          EmailSubject = mgr.ReplaceVariables(null, dr, dt.Columns, EmailSubject); // pass null to request so no urlencoding is done

          try
          {
            // Builds the recipient address from Email, optionally prefixed with the full name.
            string sEmailFrom = string.Empty;
            if (bAddFullName)
            {
              if (!dr.IsNull("FullName"))
              {
                // Commas and semicolons, which separate addresses in recipient lists, become
                // underscores. For example, "Doe, Jane" yields "Doe_ Jane<address>".
                string sFullName = dr["fullName"].ToString().Replace(',', '_');
                sFullName = sFullName.Replace(';', '_');
                sEmailFrom = string.Format("{0}<{1}>", sFullName, Email);
              }
              else
              {
                sEmailFrom = Email;
              }
            }
            else
              sEmailFrom = Email;

            // emailFrom is passed for both sender arguments, and the third argument is the
            // recipient built above. SendEmail reports its outcome through message.
            bSent = SendEmail(
              GetHttpContext(),
              emailFrom,
              emailFrom,                              // from email addr
              sEmailFrom,                             // to email address
              emailSubject,
              sEmailBodyMessage,
              isHtml,
              out message);
            // On success the returned message becomes the confirmation text, and the success audit
            // entry is written with the identifiers supplied by the caller.
            if (bSent)
            {
              ConfirmationMessage = ReplaceTemplateTokens(GetHttpContext(), ConfirmationMessage);
              message = ConfirmationMessage;
              // Write entry to Audit Trail
              string sAuditMessage = string.Format(Resources.AuditTrialLicenseEmailedOk, activationKey, Email);
              WriteAuditTrail(success_auditTrailIdentifier, success_sAuditTrailIdentifier, sAuditMessage, QlmCustomerSiteApp.CallingUser(GetHttpContext()));
            }
            else
            {
              // On failure ConfirmationMessage is overwritten with the error, so later reads of it
              // on this instance show that error.
              ConfirmationMessage = message;
              // Write entry to Audit Trail
              string sAuditMessage = string.Format(Resources.AuditTrialLicenseEmailedFailed, activationKey, Email, message);
              WriteAuditTrail(error_auditTrailIdentifier, error_sAuditTrailIdentifier, sAuditMessage, QlmCustomerSiteApp.CallingUser(GetHttpContext()));
            }
          }
          catch (Exception eMAIL)
          {
            // Exceptions from sending are caught here, logged and returned as message. No audit
            // entry is written and bSent stays false.
            QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 5, QlmServerUtils.QlmApp.EventType.Error, "SendEmailLicense", QlmCustomerSiteApp.CallingUser(GetHttpContext()), eMAIL.Message);
            message = string.Format(Resources.EmailErrorSending, eMAIL.Message);
          }
        }
        else
        {
          QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 200, QlmServerUtils.QlmApp.EventType.Error, "SendEmailLicense", QlmCustomerSiteApp.CallingUser(GetHttpContext()), $"Did not find activation key {activationKey} on the server. No email will be sent.");
        }
      }
      catch (Exception e)
      {
        // Any other exception, such as one from loading the template, is reported with the same
        // registration error text that Register uses.
        message = string.Format(Resources.ErrorRegisteringUser, Email, e.Message);
        QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 166, QlmServerUtils.QlmApp.EventType.Error, "SendEmailLicense", QlmCustomerSiteApp.CallingUser(GetHttpContext()), message);
      }
      return bSent;
    }

    /// <summary>
    /// Sends an email using the specific template name for failed requests
    /// </summary>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    public bool SendEmailForFailedRequest(string errorMessage)
    {
      // Only the bool is returned, and message is a local variable, so the detailed outcome stays
      // inside this method; Register does not use the result.
      bool bResult = false;
      string message = string.Empty;
      try
      {
        // The log entry names the user's Email, since there may be no key to report.
        QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 345, QlmServerUtils.QlmApp.EventType.Information, "SendEmailForFailedRequest", QlmCustomerSiteApp.CallingUser(GetHttpContext()), string.Format("Preparing to email license {0}", Email));

        string sDateFormat = QlmCustomerSiteApp.GetServerProperty("regional", "emailDateFormat", "d");
        QlmServerUtils.QlmEmailTemplatesMgr mgr = new QlmServerUtils.QlmEmailTemplatesMgr(QlmCustomerSiteApp.GetContext(), QlmWebService.Properties.Settings.Default.communicationEncryptionKey, sDateFormat);
        if (QlmServerUtils.QlmApp.productMgr.Products.Count == 0)
        {
          QlmServerUtils.QlmDbUtils.LoadProductsFromDB(QlmCustomerSiteApp.GetContext(), QlmServerUtils.QlmApp.productMgr, out string productMsg);
        }
        HttpRequest request = null;
        if (GetHttpContext() != null)
        {
          request = GetHttpContext().Request;
        }
        // load email template from DB
        QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 350, QlmServerUtils.QlmApp.EventType.Information, "SendEmailForFailedRequest", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
          string.Format("Loading email template: {0}", emailTemplateFailed));

        // Loads the template named by emailTemplateFailed, the template Register checks before
        // calling this method.
        string sEmailBody = mgr.LoadTemplate(GetHttpContext(), emailTemplateFailed, out bool isHtml, out string subject);
        if (String.IsNullOrEmpty(sEmailBody))
        {
          // load the email template file from file
          QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 355, QlmServerUtils.QlmApp.EventType.Information, "SendEmailForFailedRequest", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
                  string.Format("Loading email template {0} from DB failed. Trying to load a file.", emailTemplate));
          // When there is no web host environment, sTemplatePath stays empty, and LoadTemplateFile
          // is still called with that empty path.
          string sTemplatePath = string.Empty;
          if (webHostEnvironment is not null)
          {
            QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 140, QlmServerUtils.QlmApp.EventType.Information, "SendEmailLicense", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
            string.Format("Loading email template {0} from DB failed. Trying to load a file.", emailTemplate));
            var contentRootPath = webHostEnvironment.WebRootPath ?? webHostEnvironment.ContentRootPath;

            sTemplatePath = System.IO.Path.Combine(contentRootPath, System.IO.Path.GetFileName(emailTemplateFailed));
          }

          sEmailBody = LoadTemplateFile(GetHttpContext(), sTemplatePath);
          if (String.IsNullOrEmpty(sEmailBody))
          {
            QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 360, QlmServerUtils.QlmApp.EventType.Error, "SendEmailForFailedRequest", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
                  String.Format("Failed to load email template from file: {0}", sTemplatePath));
          }
        }
        else
        {
          QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 365, QlmServerUtils.QlmApp.EventType.Information, "SendEmailForFailedRequest", QlmCustomerSiteApp.CallingUser(GetHttpContext()), String.Format("Successfully loaded email template from DB: {0}", emailTemplate));
        }
        QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 370, QlmServerUtils.QlmApp.EventType.Verbose, "SendEmailForFailedRequest", QlmCustomerSiteApp.CallingUser(GetHttpContext()), String.Format("Email Body before replacements: {0}", sEmailBody));

        // Replace the variables in the email
        string sEmailBodyMessage = sEmailBody;
        // Placeholders are replaced case-insensitively, so "%email%" matches too. The body is used
        // whole, with no header/body/footer split. Each replacement works on the previous result,
        // so a value that itself contains a later placeholder's text is replaced as well.
        sEmailBodyMessage = mgr.ReplaceString(sEmailBodyMessage, "%ErrorMessage%", errorMessage, StringComparison.InvariantCultureIgnoreCase);
        sEmailBodyMessage = mgr.ReplaceString(sEmailBodyMessage, "%FullName%", FullName, StringComparison.InvariantCultureIgnoreCase);
        sEmailBodyMessage = mgr.ReplaceString(sEmailBodyMessage, "%Email%", Email, StringComparison.InvariantCultureIgnoreCase);
        sEmailBodyMessage = mgr.ReplaceString(sEmailBodyMessage, "%Company%", Company, StringComparison.InvariantCultureIgnoreCase);
        sEmailBodyMessage = mgr.ReplaceString(sEmailBodyMessage, "%Phone%", Phone, StringComparison.InvariantCultureIgnoreCase);
        sEmailBodyMessage = mgr.ReplaceString(sEmailBodyMessage, "%Country%", Country, StringComparison.InvariantCultureIgnoreCase);
        sEmailBodyMessage = mgr.ReplaceString(sEmailBodyMessage, "%ProductName%", ProductName, StringComparison.InvariantCultureIgnoreCase);
        // The activation key is inserted in the form produced by FormatLicenseKey rather than as
        // stored.
        sEmailBodyMessage = mgr.ReplaceString(sEmailBodyMessage, "%ActivationKey%", QlmCustomerSiteApp.FormatLicenseKey(ActivationKey), StringComparison.InvariantCultureIgnoreCase);
        // NumSeats reflects its state at call time. From the refusal path it is not yet adjusted
        // for multiple-activation keys; from the failed-parse path it already is.
        sEmailBodyMessage = mgr.ReplaceString(sEmailBodyMessage, "%NumLicenses%", NumSeats.ToString(), StringComparison.InvariantCultureIgnoreCase);
        sEmailBodyMessage = mgr.ReplaceString(sEmailBodyMessage, "%AvailableLicenses%", AvailableLicenses.ToString(), StringComparison.InvariantCultureIgnoreCase);

        QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 375, QlmServerUtils.QlmApp.EventType.Verbose, "SendEmailForFailedRequest", QlmCustomerSiteApp.CallingUser(GetHttpContext()), String.Format("Email Body after replacements: {0}", sEmailBodyMessage));

        // if the email subject is empty, then we need to load the subject from the template
        if (String.IsNullOrEmpty(EmailSubject))
        {
          // The subject follows the same precedence as in SendEmailLicense: the field, then the
          // template's subject, then the default.
          if (string.IsNullOrEmpty(subject))
            EmailSubject = string.Format(Resources.EmailDefaultSubject, productName);
          else
            EmailSubject = subject;
        }

        try
        {
          // The recipient is the plain Email, without the optional full-name formatting used for
          // license emails.
          bResult = SendEmail(
            GetHttpContext(),
            emailFrom,
            emailFrom,                              // from email addr
            Email,                                  // to email address
            emailSubject,
            sEmailBodyMessage,
            isHtml,
            out message);
          // Success and failure are both audited under the trial-request email identifiers, the
          // same ones Register passes for license emails.
          if (bResult)
          {
            ConfirmationMessage = ReplaceTemplateTokens(GetHttpContext(), ConfirmationMessage);
            message = ConfirmationMessage;
            // Write entry to Audit Trail
            string sAuditMessage = string.Format(Resources.AuditTrialLicenseEmailedOk, activationKey, Email);
            WriteAuditTrail(QlmServerUtils.QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_TrialRequest_EmailSent, "CustomerSite.TrialRequest.EmailSent", sAuditMessage, QlmCustomerSiteApp.CallingUser(GetHttpContext()));
          }
          else
          {
            // As in SendEmailLicense, a failed send leaves its error in ConfirmationMessage.
            ConfirmationMessage = message;
            // Write entry to Audit Trail
            string sAuditMessage = string.Format(Resources.AuditTrialLicenseEmailedFailed, activationKey, Email, message);
            WriteAuditTrail(QlmServerUtils.QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_TrialRequest_EmailFailed, "CustomerSite.TrialRequest.EmailFailed", sAuditMessage, QlmCustomerSiteApp.CallingUser(GetHttpContext()));
          }
        }
        catch (Exception eMAIL)
        {
          // Send exceptions are logged and formatted into the local message; no audit entry is
          // written and false is returned.
          QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 380, QlmServerUtils.QlmApp.EventType.Error, "SendEmailForFailedRequest", QlmCustomerSiteApp.CallingUser(GetHttpContext()), eMAIL.Message);
          message = string.Format(Resources.EmailErrorSending, eMAIL.Message);
        }
      }
      catch (Exception e)
      {
        // Errors before sending, such as a template load failure, are logged with the registration
        // error text, and the method returns false.
        message = string.Format(Resources.ErrorRegisteringUser, Email, e.Message);
        QlmCustomerSiteApp.LogEvent(nameof(QlmUserRegistration), 385, QlmServerUtils.QlmApp.EventType.Error, "SendEmailForFailedRequest", QlmCustomerSiteApp.CallingUser(GetHttpContext()), message);
      }
      return bResult;
    }

    #endregion
  }
}
