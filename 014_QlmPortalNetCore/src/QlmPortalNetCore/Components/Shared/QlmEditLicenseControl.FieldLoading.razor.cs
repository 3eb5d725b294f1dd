/*
 * Loads the choice lists and applies the field changes for a license editing form: an affiliate's
 * email addresses, the license models for an engine version, and the order and maintenance renewal
 * dates. LoadEmails uses the cached affiliate, or looks it up by _cachedAffiliateID, then asks a
 * QlmEmails manager for addresses when a portal session with an HTTP session exists.
 * ApplyEngineVersion stores the new version and calls RefreshLicenseModels, which rebuilds
 * LicenseModels and keeps the current model when its caption is still listed. LoadEmails and
 * RefreshLicenseModels log exceptions instead of throwing them.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using QlmLicenseLib;
using QlmPortal;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using System.ComponentModel.DataAnnotations;

namespace QlmPortalNetCore.Components.Shared
{

    public partial class QlmEditLicenseControl : ComponentBase
    {
        private void LoadEmails()
        {
            try
            {
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("QlmEditLicenseControl:GetEmails", 282, QlmApp.EventType.DETAIL, "", "", "Begin");
                {
                    // The cached affiliate is used first; the lookup below runs only when it is
                    // null, and passes an empty id when _cachedAffiliateID is null.
                    QlmUserGroup? affiliate = _cachedAffiliate;
                    if (affiliate == null)
                    {
                        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("QlmEditLicenseControl:GetEmails", 283, QlmApp.EventType.WARNING, "", "", "No affiliate selected; fetching from database");

                        try
                        {
                            affiliate = GetPortalApp().GetCachedUserGroup(_cachedAffiliateID ?? string.Empty, PortalSession);
                        }
                        catch (Exception ex)
                        {
                            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("QlmEditLicenseControl:GetEmails", 284, QlmApp.EventType.ERROR, "", "", "Error fetching affiliate from database: " + ex.Message);
                            // Returning here skips StateHasChanged, so Emails keeps its earlier
                            // value.
                            return;
                        }
                    }
                    {
                        string errMess = string.Empty;
                        var emailMgr = new QlmEmails(GetPortalApp(), affiliate);
                        if (emailMgr != null)
                        {
                            if (PortalSession != null && PortalSession.GetHttpSession() != null)
                            {
                                // Emails is replaced with whatever the manager returns, even when
                                // errMess comes back non-empty; that message is only logged as a
                                // warning.
                                Emails = emailMgr.LoadEmailAddresses(affiliate, null, PortalSession, out errMess);
                                if (!string.IsNullOrEmpty(errMess))
                                {
                                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("QlmEditLicenseControl:GetEmails", 285, QlmApp.EventType.WARNING, "", "", "Error getting emails: " + errMess);
                                }
                                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("QlmEditLicenseControl:GetEmails", 286, QlmApp.EventType.DETAIL, "", "", $"Retrieved {Emails?.Count ?? 0} emails.");

                            }
                            else
                            {
                                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("QlmEditLicenseControl:GetEmails", 487, QlmApp.EventType.ERROR, "", "", $"PortalSession or Session is null.");
                                // Without a session nothing is loaded and the render refresh below
                                // is skipped.
                                return;
                            }
                        }

                    }

                }
                StateHasChanged();
            }
            catch (Exception ex)
            {
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("QlmEditLicenseControl:GetEmails", 288, QlmApp.EventType.ERROR, "", "", ex.Message);
            }
        }

        private Task ApplyEngineVersion(string newEngineVersion)
        {
            // A null or empty version is ignored, so both the model and the license model list
            // stay as they were.
            if (string.IsNullOrEmpty(newEngineVersion))
                return Task.CompletedTask;
            Model.EngineVersion = newEngineVersion;
            // The license model list depends on the engine version, so it must be rebuilt after
            // the version changes.
            RefreshLicenseModels();
            StateHasChanged();
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("ManageLicensing.EngineVersionChanged", 291, QlmApp.EventType.DETAIL, "", "", "Engine Version Changed to " + newEngineVersion);
            return Task.CompletedTask;
        }
        private void SetOrderDate(DateTime? newDate)
        {
            if (!newDate.HasValue)
            {
                Model.OrderDate = newDate;
                return;
            }
            // Only the date part of the new value is taken. For example, a previous value at 14:30
            // and a new day picked at midnight give the new day at 14:30.
            if (Model.OrderDate.HasValue)
            {
                // Preserve time of day from previous date
                var timeOfDay = Model.OrderDate.Value.TimeOfDay;
                Model.OrderDate = newDate.Value.Date + timeOfDay;
                return;
            }
            // With no earlier value there is no time of day to keep, so the new value is stored
            // with its own time.
            Model.OrderDate = newDate;
        }

        private void SetMaintenanceRenewalDate(DateTime? newDate)
        {
            if (!newDate.HasValue)
            {
                Model.MaintenanceRenewalDate = newDate;
                return;
            }
            // Follows the same rule as SetOrderDate: the date comes from the new value and the
            // time of day from the old one.
            if (Model.MaintenanceRenewalDate.HasValue)
            {
                // Preserve time of day from previous date
                var timeOfDay = Model.MaintenanceRenewalDate.Value.TimeOfDay;
                Model.MaintenanceRenewalDate = newDate.Value.Date + timeOfDay;
                return;
            }
            Model.MaintenanceRenewalDate = newDate;
        }



        private void RefreshLicenseModels()
        {
            string prevLicenseModel = string.Empty;
            try
            {
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("ManageLicensing.GetLicenseModelList", 280, QlmApp.EventType.DETAIL, "", "", "Begin");
                {
                    prevLicenseModel = Model.LicenseModel;
                    // A null selection becomes an empty string before it is compared with
                    // captions.
                    if (string.IsNullOrEmpty(Model.LicenseModel))
                    {
                        prevLicenseModel = string.Empty;
                    }

                    if (_licenseModelMgr == null)
                    {
                        _licenseModelMgr = new QlmLicenseModelMgr();
                    }
                    int prevCount = LicenseModels.Count;
                    // Enumerate license model files for selected engine version.
                    _licenseModelMgr.InitializeStatuses(Model.EngineVersion);

                    {
                        // The list is emptied before it is refilled, so it holds only the models
                        // for the current engine version.
                        LicenseModels.Clear();
                        foreach (QlmLicenseModel dd in _licenseModelMgr.LicenseModelList)
                        {
                            LicenseModels.Add(dd.Caption);
                            // The match ignores case; a match stores the list's own casing and
                            // sets CurrentLicenseModel. If several captions match, the last one
                            // wins.
                            if (string.Compare(dd.Caption, prevLicenseModel, true) == 0)
                            {
                                Model.LicenseModel = dd.Caption;
                                _licenseModelMgr.CurrentLicenseModel = dd;
                            }
                        }
                        // Falls back to the first non-empty caption. For example, a previous "X"
                        // with captions ["", "A"] becomes "A". An empty list leaves the selection
                        // unchanged, and a list of only empty captions sets it to an empty string.
                        if (!LicenseModels.Contains(Model.LicenseModel) && LicenseModels.Count > 0)
                        {
                            Model.LicenseModel = LicenseModels.FirstOrDefault(d => !string.IsNullOrEmpty(d)) ?? string.Empty;
                        }
                        QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("ManageLicensing.GetLicenseModelList", 283, QlmApp.EventType.DETAIL, "", "", $"License Model List retrieved. Found {LicenseModels.Count} models for Engine Version {Model.EngineVersion}");
                    }
                }
                StateHasChanged();
            }
            catch (Exception ex)
            {
                // An exception partway through can leave LicenseModels partly filled, and it skips
                // StateHasChanged.
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("ManageLicensing.GetLicenseModelList", 284, QlmApp.EventType.ERROR, "", "", ex.Message);
            }
        }
    }
}
