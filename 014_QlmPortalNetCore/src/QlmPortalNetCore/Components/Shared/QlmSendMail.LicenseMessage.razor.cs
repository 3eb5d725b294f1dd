using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Microsoft.AspNetCore.Components;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using QlmLicenseLib;

namespace QlmPortalNetCore.Components.Shared;

public partial class QlmSendMail : ComponentBase, IAsyncDisposable
{
    #region Public methods
    
    /// <summary>
    /// Returns the email template from the database using the provided name.
    /// </summary>
    /// <param name="templateName">Template name.</param>
    /// <returns>Returns tuple with subject and body on success or empty subject and body on failure.</returns>
    public (string Subject, string Body) GetTemplateByName(string templateName)
    {
        // Check against passed parameters.
        if (string.IsNullOrWhiteSpace(templateName)) 
            return (string.Empty, string.Empty);
        
        try
        {
            // A missing or empty cache, or no title match in it, falls through to the database
            // lookup below. The cache therefore never makes a template unreachable.
            if (TemplatesData != null && TemplatesData.Rows.Count > 0)
            {
                // Fetch the data from the cached templates.
                foreach (DataRow currentRow in TemplatesData.Rows)
                {
                    // Check for Title column value.
                    var title = currentRow[QlmPortalApp.TEMPLATE_COL_TITLE] == null ? string.Empty : currentRow[QlmPortalApp.TEMPLATE_COL_TITLE].ToString().Trim();
                    
                    // Only the stored title is trimmed, not templateName, and the comparison
                    // ignores case. The first matching row in the cached table wins.
                    if (string.Equals(title, templateName, StringComparison.OrdinalIgnoreCase))
                    {
                        var subject = currentRow[QlmPortalApp.TEMPLATE_COL_SUBJECT] == null ? string.Empty : currentRow[QlmPortalApp.TEMPLATE_COL_SUBJECT].ToString();
                        
                        if (subject == null)
                            subject = string.Empty;

                        var body = currentRow[QlmPortalApp.TEMPLATE_COL_BODY] == null ? string.Empty : currentRow[QlmPortalApp.TEMPLATE_COL_BODY].ToString();
                        
                        if (body == null)
                            body = string.Empty;
                        
                        LogPortalEvent("QlmSendMail || GetTemplateByName", 59, QlmApp.EventType.Success, "Saving", string.Empty,
                            "Template name: " + templateName + ", subject length: " + subject.Length + ", body: " + body);

                        return (subject, body);
                    }
                }
            }
            
            // Fetch data from DB.
            DataTable templateData = LoadTemplateTable(templateName);

            // Check data.
            if (templateData != null && templateData.Rows.Count > 0)
            {
                // Only the first row returned by LoadTemplateTable is used. No title comparison is
                // made on this path.
                var subject = templateData.Rows[0][QlmPortalApp.TEMPLATE_COL_SUBJECT].ToString();
                
                if (subject == null)
                    subject = string.Empty;

                var body = templateData.Rows[0][QlmPortalApp.TEMPLATE_COL_BODY].ToString();

                if (body == null)
                    body = string.Empty;
                
                LogPortalEvent("QlmSendMail || GetTemplateByName", 84, QlmApp.EventType.Success, "Saving", string.Empty,
                    "Template name: " + templateName + ", subject length: " + subject.Length + ", body: " + body);

                return (subject, body);
            }
            
            // No data.
            LogPortalEvent("QlmSendMail || GetTemplateByName", 71, QlmApp.EventType.Warning, "Saving", string.Empty, "No data found for template name: " + templateName + ".");

            // A missing template and a failed lookup both return an empty subject and body.
            // Callers cannot tell the two apart and should treat an empty subject as "no
            // template".
            return (string.Empty, string.Empty);
        }
        catch (Exception ex)
        {            
            LogPortalEvent("QlmSendMail || GetTemplateByName", 80, QlmApp.EventType.Error, "Saving", string.Empty, "Error getting templat for template name: " + templateName + ": " + ex.Message);
         
            return (string.Empty, string.Empty);
        }
    }
    
    #endregion

    #region Helper methods
    
    /// <summary>
    /// Returns the affiliate user group for the cached affiliate id. The affiliate is cached after the first lookup.
    /// </summary>
    /// <returns>Returns the affiliate user group, or null if none is found.</returns>
    private QlmUserGroup ResolveAffiliate()
    {
        // Only a non-null affiliate is cached. A failed or empty lookup is retried on every call.
        try
        {
            // Check cache.
            if (_cachedAffiliate != null)
                return _cachedAffiliate;
            
            QlmPortalApp app = GetPortalApp();

            // Without a portal app or an affiliate id, no lookup is attempted and the method
            // returns null.
            if (app != null && !string.IsNullOrEmpty(_cachedAffiliateID))
            {
                // Get the current affiliate.
                var affiliate = app.GetCachedUserGroup(_cachedAffiliateID, PortalSession);

                if (affiliate != null)
                {
                    // Cache and return it.
                    _cachedAffiliate = affiliate;

                    return affiliate;
                }
            }
        }
        catch (Exception ex)
        {
            LogPortalEvent("QlmSendMail || GetCurrentAffiliate", 80, QlmApp.EventType.Error, "Saving", string.Empty, "Error getting the current affiliate: " + ex.Message);
        }
        
        // No affiliate.
        LogPortalEvent("QlmSendMail || GetCurrentAffiliate", 82, QlmApp.EventType.Warning, "Saving", string.Empty, "No current affiliate found.");
        
        // This is reached both after a caught exception and after a null lookup. An error
        // therefore leaves an error entry and a warning entry in the log.
        return null;
    }
    
    /// <summary>
    /// The message is rewritten in place through ref. If an exception occurs partway through, the
    /// message keeps the replacements already made, and attachments may already hold the file path.
    /// </summary>
    private void BuildLicenseMessage(string licenseServerUrl, string communicationEncryptionKey, string activationKey, bool attachFile, bool processVariables, ref string message, List<string> attachments)
    {
        try
        {
            // Both flags are false; Convert.ToBoolean(0) yields false.
            QlmLicense license = new QlmLicense(Convert.ToBoolean(0), string.Empty, string.Empty, string.Empty, Convert.ToBoolean(0));
            
            license.DefaultWebServiceUrl = licenseServerUrl;
            license.CommunicationEncryptionKey = communicationEncryptionKey;
            license.DefineProduct(-1, String.Empty, -1, -1, String.Empty, String.Empty);
            
            // Get license data from License Server database for display in the mail.
            var activationData = license.GetProductProperties(licenseServerUrl, activationKey, out var allLicenseProperties);

            // Check data.
            if (!string.IsNullOrEmpty(activationData))
            {
                // Create the attachment license file from the properties string data if the admin sets it so.
                if (attachFile)
                {
                    // Define a file name for the attachment.
                    string fileName = "License_" + activationKey + ".txt";
                    // The file goes into the shared temp directory, named only by the activation
                    // key. WriteLicenseAttachment uses the same name, so if both run for one key,
                    // the later write replaces the earlier content.
                    string filePath = Path.Combine(Path.GetTempPath(), fileName);

                    if (File.Exists(filePath))
                    {
                        // Overwrite the existing file
                        File.Delete(filePath);
                    }
                    // Write the license data to the local file
                    File.WriteAllText(filePath, activationData, System.Text.Encoding.UTF8);

                    // Add as attachment using the physical file path.
                    attachments.Add(filePath);
                    
                    LogPortalEvent("QlmSendMail || AddAttachmentToLocalStorage", 374, QlmApp.EventType.Success,
                        "Saving", string.Empty, "Attached activation key: " + activationKey);
                }
                
                // Check whether the admin wants to process license variables embedded in the email body.
                if (processVariables)
                {
                    // Process license variables embedded in the message. Must create QlmProductProperties after GetProductProperties().
                    QlmProductProperties lvs = new QlmProductProperties(activationData);
 
                    // Iterate through the list.
                    foreach (QlmProductProperty lv in lvs.Properties)
                    {
                        // Create property name for lookup.
                        string lic;
                        string tempLic;

                        // Placeholders are exact, case-sensitive text. For example, Category "A"
                        // and Name "B" give "#license.A.B", and every occurrence in the message is
                        // replaced.
                        lic = string.Format("#license.{0}.{1}", lv.Category, lv.Name);

                        // The value falls back from PropValue to DefaultValue, then to an empty
                        // string. Any placeholder found in the property list is therefore always
                        // replaced, never left as is.
                        if (lv.PropValue != null)
                        {
                            tempLic = lv.PropValue.ToString();
                        }
                        else
                        {
                            if (lv.DefaultValue != null)
                            {
                                tempLic = lv.DefaultValue.ToString();
                            }
                            else
                            {
                                tempLic = string.Empty;
                            }
                        }

                        // Add to mail body.
                        message = message.Replace(lic, tempLic);
                    }
                }
            }

            // This runs even when no license data came back. With processVariables set, the
            // clearing step is applied to the message whether or not any substitution happened.
            if (processVariables)
            {
                // Clear remaining unset properties.
                message = QlmProductProperties.ClearUnsetProductProperties('<', '>', message);
            }
        }
        catch (Exception ex)
        {
            // Add error to portal log.
            LogPortalEvent("QlmSendMail || AddAttachmentToLocalStorage", 484, QlmApp.EventType.Error, "Saving", string.Empty, "Attach to message from LS error: " + ex.Message);
            
            // Also add to App Log.
            LogPortalEvent("QlmSendMail || AddAttachmentToLocalStorage", 487, QlmApp.EventType.Error, "Saving", string.Empty, ex.Message);
        }
    }

    /// <summary>
    /// The attachment path is added only when GetLicenseFile returns true. A false result adds
    /// nothing and logs nothing.
    /// </summary>
    private void WriteLicenseAttachment(string licenseServerUrl, string communicationEncryptionKey, string activationKey, string computerKey, string computerID, List<string> attachments)
    {
        try
        {
            QlmLicense license = new QlmLicense(Convert.ToBoolean(0), string.Empty, string.Empty, string.Empty, Convert.ToBoolean(0));

            license.DefaultWebServiceUrl = licenseServerUrl;
            license.CommunicationEncryptionKey = communicationEncryptionKey;
            license.DefineProduct(-1, String.Empty, -1, -1, String.Empty, String.Empty);
                
            // Get the license file for this activation key.
            if (license.GetLicenseFile(licenseServerUrl, activationKey, computerKey, computerID, out string licenseFileString))
            {
                string fileName = "License_" + activationKey + ".txt";
                string filePath = Path.Combine(Path.GetTempPath(), fileName);

                if (File.Exists(filePath))
                {
                    // Overwrite the existing file
                    File.Delete(filePath);
                }
                // Write the license data to the local file
                File.WriteAllText(filePath, licenseFileString, System.Text.Encoding.UTF8);

                // The caller receives the physical path of a file that stays in the temp directory
                // after this method returns.
                attachments.Add(filePath);

                LogPortalEvent("QlmSendMail || AddAttachmentByLSFile", 454, QlmApp.EventType.Success,
                    "Saving", string.Empty, "Attached lnk file, activation key: " + activationKey);
            }
        }
        catch (Exception ex)
        {
            // Add error to portal log.
            LogPortalEvent("QlmSendMail || AddAttachmentByLSFile", 464, QlmApp.EventType.Error, "Saving", string.Empty, "Error reading file from Ls and attaching: " + ex.Message);

            // Also add to App Log.
            LogPortalEvent("QlmSendMail || AddAttachmentByLSFile", 467, QlmApp.EventType.Error, "Saving", string.Empty, ex.Message);
        }
    }

    #endregion
}
