/*
 * Handles submitting the license-edit form and reloading the license it edits. HandleValidSubmit
 * validates Model and builds the license XML. Depending on that XML, it either applies the model
 * to the license directly or first pushes the XML to the license web service through
 * SaveLicenseAsync. OnValidSubmit fetches the current record by activation key and refills Model
 * from it. Both paths share LicenseToEdit and Model, report results to the parent through the
 * OnLicenseUpdated, OnUpdateSuccess and OnUpdateError callbacks, and log each branch through
 * QlmPortal.LogEvent.
 */
namespace QlmPortalNetCore.Components.Shared {
    using System;
    using System.Data;
    using System.Linq;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Identity;
    using Microsoft.AspNetCore.Localization;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Mvc.Infrastructure;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Localization ;
    using System.Text;
    using System.Threading.Tasks;
    using DevExpress.Blazor;
    using QlmPortalNetCore.Services;
    using QlmPortalNetCore.Components.Pages;
    
    /// <summary>
    /// QlmEditLicenseControl 的類別。
    /// </summary>
    public partial class QlmEditLicenseControl : Microsoft.AspNetCore.Components.ComponentBase {
        
        /// <summary>
        /// On success it ends by applying the model, raising OnLicenseUpdated, then
        /// OnUpdateSuccess, then running ProcessLicenseAsync. Any exception is logged and sent to
        /// OnUpdateError as a resource-string prefix followed by the exception message.
        /// </summary>
        private async Task HandleValidSubmit() {
            try {
                // A failed validation only logs an error event; no callback fires, so the parent
                // receives no message from this path.
                if (!this.ValidateModel()) {
                    QlmPortal.LogEvent(ResourceStrings.GetString(15284), 358, QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(15234), string.Empty, ResourceStrings.GetString(12260));
                    return;
                }
                string licenseXml = this.BuildLicenseXml();
                // The two resource strings are matched as plain substrings of the XML, so a server
                // save is needed only when the first appears and the second does not.
                bool mustSave = licenseXml.Contains(ResourceStrings.GetString(12248)) && !licenseXml.Contains(ResourceStrings.GetString(8556));
                if (!mustSave) {
                    QlmPortal.LogEvent(ResourceStrings.GetString(15284), 360, QlmServerUtils.QlmApp.EventType.Information, ResourceStrings.GetString(15234), string.Empty, ResourceStrings.GetString(8534));
                    // This sequence is the same as in the successful-save branch, so the parent
                    // sees the same callbacks in the same order whether or not the server was
                    // called.
                    this.ApplyModelToLicense();
                    await this.OnLicenseUpdated.InvokeAsync();
                    await this.OnUpdateSuccess.InvokeAsync(ResourceStrings.GetString(22984));
                    await this.ProcessLicenseAsync();
                    return;
                }
                // SaveLicenseAsync raises OnUpdateError itself on failure, so the false branch
                // below only logs a warning.
                bool saved = await this.SaveLicenseAsync();
                if (saved) {
                    QlmPortal.LogEvent(ResourceStrings.GetString(15284), 363, QlmServerUtils.QlmApp.EventType.Information, ResourceStrings.GetString(15234), string.Empty, ResourceStrings.GetString(22984));
                    this.ApplyModelToLicense();
                    await this.OnLicenseUpdated.InvokeAsync();
                    await this.OnUpdateSuccess.InvokeAsync(ResourceStrings.GetString(22984));
                    await this.ProcessLicenseAsync();
                }
                else {
                    QlmPortal.LogEvent(ResourceStrings.GetString(15284), 364, QlmServerUtils.QlmApp.EventType.Warning, ResourceStrings.GetString(15234), string.Empty, ResourceStrings.GetString(22864));
                }
            }
            catch (System.Exception ex) {
                QlmPortal.LogEvent(ResourceStrings.GetString(15284), 365, QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(15234), string.Empty, ex.Message);
                await this.OnUpdateError.InvokeAsync(ResourceStrings.GetString(23293) + ex.Message);
            }
        }
        
        /// <summary>
        /// Despite its name, this method saves nothing: it reloads LicenseToEdit from
        /// LicenseInfoService and rebuilds Model from it.
        /// </summary>
        private async Task OnValidSubmit() {
            // With no license to edit, nothing is fetched and Model is left unchanged.
            if ((this.LicenseToEdit == null)) {
                QlmPortal.LogEvent("QlmEditLicenseControl.OnValidSubmit", 486, QlmServerUtils.QlmApp.EventType.Warning, "Transfer Error", "", "Null license data");
                return;
            }
            try {
                QlmPortal.LogEvent("QlmEditLicenseControl.OnValidSubmit", 487, QlmServerUtils.QlmApp.EventType.Information, "Transfer Error", "", "Load Edit License: " + this.LicenseToEdit.ActivationKey);
                QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord license = await this.LicenseInfoService.GetLicenseByActivationKeyAsync(this.LicenseToEdit.ActivationKey, default);
                if ((license != null)) {
                    // Replacing the reference makes PopulateModel read the stored values rather
                    // than the values the component was given.
                    this.LicenseToEdit = license;
                    QlmPortal.LogEvent("QlmEditLicenseControl.OnValidSubmit", 488, QlmServerUtils.QlmApp.EventType.Information, "Transfer Error", "", "Edit license OrderDate : " + (this.LicenseToEdit.OrderDate?.ToString("yyyy-MM-dd") ?? "null"));
                    this.PopulateModel();
                }
                else {
                    QlmPortal.LogEvent("QlmEditLicenseControl.OnValidSubmit", 489, QlmServerUtils.QlmApp.EventType.Warning, "Transfer Error", "", "Cannot find license: " + this.LicenseToEdit.ActivationKey + " in database.");
                    // When the key is not found, Model is still rebuilt, from the LicenseToEdit
                    // already held.
                    this.PopulateModel();
                }
                return;
            }
            catch (System.Exception ex) {
                QlmPortal.LogEvent("QlmEditLicenseControl.OnValidSubmit", 490, QlmServerUtils.QlmApp.EventType.Error, "Transfer Error", "", "Exception: " + ex.Message + " in database.");
                // An exception during the lookup also falls back to rebuilding Model from the
                // current LicenseToEdit.
                this.PopulateModel();
                return;
            }
        }
        
        /// <summary>
        /// Returns true only when UpdateLicenseInfo reports success. A missing license, a service
        /// failure or any exception raises OnUpdateError and returns false.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> SaveLicenseAsync() {
            string errorMessage = default;
            try {
                if ((this.LicenseToEdit == null)) {
                    await this.OnUpdateError.InvokeAsync(ResourceStrings.GetString(32106));
                    return false;
                }
                // Despite its name, keepActiveDate holds the activation key that identifies the
                // license on the server.
                string keepActiveDate = this.Model.ActivationKey;
                QlmPortal.LogEvent("QlmEditLicenseControl.OnEditLicense", 491, QlmServerUtils.QlmApp.EventType.Information, "Edit License", "", ResourceStrings.GetString(29564) + keepActiveDate);
                // The XML is rebuilt here with the same BuildLicenseXml call the caller used, so
                // the server receives what the caller tested.
                string strNotes = this.BuildLicenseXml();
                QlmLicenseLib.QlmLicense license = this.GetPortalApp().License;
                string response;
                // The raw service reply comes back in response, while the returned bool alone
                // decides success or failure below.
                bool result = license.UpdateLicenseInfo(this.GetPortalApp().webServiceUrl, keepActiveDate, strNotes, out response);
                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.LicenseInfo();
                errorMessage = string.Empty;
                // errorMessage is cleared just before parsing, so the failure message holds only
                // the text ParseResults writes into it.
                license.ParseResults(response, ref licenseInfo, ref errorMessage);
                if (result) {
                    StringBuilder statusMsg = new StringBuilder();
                    statusMsg.AppendFormat("update license activation key: {0}{1}", keepActiveDate, System.Environment.NewLine);
                    // The audit text is the activation-key line followed by the current contents
                    // of lastError.
                    statusMsg.Append(this.lastError);
                    QlmServerUtils.QlmAuditTrailMgr auditTrailMgr = this.GetPortalApp().AuditTrailMgr;
                    // The audit record is written only when an AuditTrailMgr exists. The user name
                    // falls back to "system" when the session or its profile is null.
                    if ((auditTrailMgr != null))
                    {
                        auditTrailMgr.AddAuditTrailRecord(41, "License", statusMsg.ToString(), this.PortalSession?.UserProfile?.UserName ?? "system");
                    }
                    QlmPortal.LogEvent("QlmEditLicenseControl.OnEditLicense", 251, QlmServerUtils.QlmApp.EventType.Information, "Edit License", "", ResourceStrings.GetString(27326));
                    return true;
                }
                else {
                    await this.OnUpdateError.InvokeAsync(("Update License Info failed! " + errorMessage));
                    QlmPortal.LogEvent("QlmEditLicenseControl.OnEditLicense", 492, QlmServerUtils.QlmApp.EventType.Error, "Edit License", "", "Update License Info failed! " + errorMessage);
                    return false;
                }
            }
            catch (System.Exception ex) {
                // This covers exceptions from the service call, result parsing and the audit write
                // alike; each is reported to the parent and logged.
                await this.OnUpdateError.InvokeAsync("Exception occurred: " + ex.Message);
                QlmPortal.LogEvent("QlmEditLicenseControl.OnEditLicense", 493, QlmServerUtils.QlmApp.EventType.Error, "Edit License", "", ex.Message);
                return false;
            }
        }
    }
}
