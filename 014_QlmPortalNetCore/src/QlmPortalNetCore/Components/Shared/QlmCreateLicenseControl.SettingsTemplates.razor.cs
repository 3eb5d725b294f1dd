/*
 * Fills the license-creation form's pick lists: license model captions for the current engine
 * version, email addresses for the user group, and license settings template names.
 * LoadLicenseModels rebuilds the model list from a lazily created model manager and keeps the
 * earlier choice when it is still offered; SetEngineVersion empties the list and reloads it only
 * when the version changes. LoadEmails resolves the user group, from the cached field or by a
 * lookup on its id, then loads its addresses. LoadSettingsTemplates fetches templates from the
 * license service and keeps them both as a list and as an XML string of names;
 * RefreshSettingsTemplateList then builds display names from the list, or from the XML string when
 * the list is empty. Every method logs its progress, catches exceptions into the event log rather
 * than throwing, and calls StateHasChanged so the component re-renders.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using QlmLicenseLib;
using QlmPortal;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using QlmUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmCreateLicenseControl : ComponentBase
    {
        private void LoadLicenseModels()
        {
            try
            {
                WriteEvent(Name, 1000, QlmServerUtils.QlmApp.EventType.Information, PortalSection.General, "", "KB 30Sep2025 Start");
                // A null saved name becomes an empty string, so the caption comparison in the loop
                // always has a non-null value to compare against.
                string savedName = Model.LicenseModel;
                if (string.IsNullOrEmpty(savedName))
                {
                    savedName = "";
                }
                // The manager is created on the first call and then reused by every later call.
                _licenseModelMgr ??= new QlmLicenseModelMgr();
                // An empty list always goes on to a full reload. With engine "1.0", more than
                // three entries skips the reload. With any other version, one or two entries skips
                // it. For example, version "2.0" with 2 entries returns here, while 5 entries
                // reloads.
                int statusCount = LicenseModels.Count;
                if (statusCount > 0)
                {
                    if (EngineVersion == "1.0")
                    {
                        WriteEvent(Name, 1001, QlmServerUtils.QlmApp.EventType.Information, PortalSection.General, "", "KB 30Sep2025 models already loaded for engine version 1.0");
                        if (statusCount > 3)
                        {
                            return;
                        }
                    }
                    else if (statusCount < 3)
                    {
                        WriteEvent(Name, 1002, QlmServerUtils.QlmApp.EventType.Information, PortalSection.General, "", "KB 30Sep2025 end - exit early due to modelStatusCount != 3");
                        return;
                    }
                }

                // Statuses are initialised for the engine version before the list is cleared and
                // refilled from LicenseModelList.
                _licenseModelMgr.InitializeStatuses(EngineVersion);
                LicenseModels.Clear();

                // first populate the combo with all models from the base config
                // then restore the saved name (if it was there)

                foreach (var status in _licenseModelMgr.LicenseModelList)
                {
                    LicenseModels.Add(status.Caption);
                    // The comparison ignores case, and a match stores the manager's own spelling.
                    // A saved "trial" that matches the caption "Trial" becomes "Trial", so the
                    // case-sensitive Contains check below then finds it.
                    if (string.Compare(status.Caption, savedName, true) == 0)
                    {
                        Model.LicenseModel = status.Caption;
                        _licenseModelMgr.CurrentLicenseModel = status;
                    }
                }
                // When the saved model is no longer offered, the first caption with at least one
                // character is selected, or an empty string if there is none.
                if (!LicenseModels.Contains(Model.LicenseModel) && LicenseModels.Count > 0)
                {
                    Model.LicenseModel = LicenseModels.FirstOrDefault(status => status?.Any() == true) ?? string.Empty;
                }
                WriteEvent(Name, 1003, QlmApp.EventType.Information, PortalSection.General, "", "LoadLicenseModelsAndStatuses Added Items: " + LicenseModels.Count + ", Selected: " + EngineVersion);
                StateHasChanged();
            }
            catch (Exception ex)
            {
                WriteEvent(Name, 1004, QlmApp.EventType.Error, PortalSection.General, "", ex.Message);
            }
        }

        /// <summary>
        /// Clearing the list first makes its count zero, so LoadLicenseModels skips its early-exit
        /// checks and rebuilds for the new version. Passing the current version does nothing.
        /// </summary>
        private void SetEngineVersion(string newEngineVersion)
        {
            if (EngineVersion != newEngineVersion)
            {
                LicenseModels.Clear();
                EngineVersion = newEngineVersion;
                LoadLicenseModels();
            }
        }

        protected void LoadEmails()
        {
            try
            {
                WriteEvent(Name, 1005, QlmApp.EventType.Information, PortalSection.General, "", "KB 30Sep2025 Start");
                // The cached group is tried first; a missing id is looked up as an empty string.
                QlmUserGroup pvg = _cachedAffiliate;
                if (pvg == null)
                {
                    WriteEvent(Name, 1006, QlmApp.EventType.Warning, PortalSection.General, "", "_cachedAffiliate is NULL");
                    try
                    {
                        pvg = GetPortalApp().GetCachedUserGroup(_cachedAffiliateID ?? string.Empty, PortalSession);
                    }
                    catch (Exception ex)
                    {
                        WriteEvent(Name, 1007, QlmApp.EventType.Error, PortalSection.General, "", "Error getting pv: " + ex.Message);
                        // A failed lookup leaves Emails and Model.Email untouched.
                        return;
                    }
                }
                string message = string.Empty;
                QlmEmails emails = new QlmEmails(GetPortalApp(), pvg);
                if (emails != null && PortalSession != null)
                {
                    // Any message returned alongside the addresses is logged as a warning, and the
                    // list is still used.
                    Emails = emails.LoadEmailAddresses(pvg, null, PortalSession, out message);
                    if (!string.IsNullOrEmpty(message))
                    {
                        WriteEvent(Name, 1008, QlmApp.EventType.Warning, PortalSection.General, "", "error.Text set to: " + message);
                    }
                    WriteEvent(Name, 1009, QlmApp.EventType.Information, PortalSection.General, "", $"Email list loaded. {Emails?.Count ?? 0} items added.");
                    if (Emails != null)
                    {
                        WriteEvent(Name, 1010, QlmApp.EventType.Information, PortalSection.General, "", $"KB Emails.Count = {Emails.Count}");
                    }
                }
                // The selected email is cleared when it is empty or not in the loaded list. If
                // Emails is null, a non-empty email is kept.
                if (string.IsNullOrEmpty(Model.Email) || (Emails != null && !Emails.Contains(Model.Email)))
                {
                    Model.Email = null;
                }
                StateHasChanged();
            }
            catch (Exception ex)
            {
                WriteEvent(Name, 1011, QlmApp.EventType.Error, PortalSection.General, "", ex.Message);
            }
        }
        private void LoadSettingsTemplates()
        {
            try
            {
                WriteEvent(Name, 1012, QlmApp.EventType.Information, PortalSection.License, "", "KB 05Oct2025 start");
                string message;
                List<QlmLicenseSettingsTemplate> list = GetPortalApp().CreateLicenseServiceClient().GetLicenseSettingsTemplates(string.Empty, out message);
                if (!string.IsNullOrEmpty(message))
                {
                    WriteEvent(Name, 1013, QlmApp.EventType.Warning, PortalSection.License, "", "LoadLicenseSettingsTemplates has returned message: " + message);
                }
                // A null result is stored as an empty list, so the refresh can read its Count.
                licenseSettingsTemplates = list ?? new List<QlmLicenseSettingsTemplate>();
                // When the service returns no templates, the XML string keeps whatever it held
                // before, and the refresh falls back to that string.
                if (list != null && list.Count > 0)
                {
                    try
                    {
                        // Builds a document of the form Templates containing one Template element
                        // per entry, each carrying only a Name attribute (an empty string when the
                        // name is null) and never a Category attribute.
                        XmlDocument xmldoc = new XmlDocument();
                        XmlElement host = xmldoc.CreateElement("Templates");
                        xmldoc.AppendChild(host);
                        foreach (QlmLicenseSettingsTemplate template in list)
                        {
                            XmlElement template2 = xmldoc.CreateElement("Template");
                            XmlAttribute name = xmldoc.CreateAttribute("Name");
                            name.Value = template.TemplateName ?? string.Empty;
                            template2.Attributes.Append(name);
                            host.AppendChild(template2);
                        }
                        _licenseSettingsTemplates = xmldoc.OuterXml;
                    }
                    catch (Exception ex)
                    {
                        WriteEvent(Name, 1014, QlmApp.EventType.Error, PortalSection.License, "", "KB 05Oct2025 error populating _licenseSettingsTemplates: " + ex.Message);
                    }
                }
                // Selection is not preserved, so SelectedTemplate is not reassigned after a fresh
                // load.
                RefreshSettingsTemplateList(preserveSelection: false);
                WriteEvent(Name, 1016, QlmApp.EventType.Information, PortalSection.License, "", "KB 05Oct2025 end");
            }
            catch (Exception ex)
            {
                WriteEvent(Name, 1017, QlmApp.EventType.Error, PortalSection.License, "", ex.Message);
            }
        }
        private void RefreshSettingsTemplateList(bool preserveSelection)
        {
            try
            {
                WriteEvent(Name, 1018, QlmApp.EventType.Information, PortalSection.General, "", "KB 16Oct2025 start");
                // The current selection is remembered only when the caller asks for it to be
                // preserved.
                string savedItem = ((!preserveSelection) ? null : SelectedTemplate);
                XmlNodeList xml = null;
                // The list is emptied first, so an exception part-way through leaves it partly
                // filled.
                SettingsTemplates.Clear();
                if (licenseSettingsTemplates.Count > 0)
                {
                    foreach (QlmLicenseSettingsTemplate templateItem in licenseSettingsTemplates)
                    {
                        if (!string.IsNullOrWhiteSpace(templateItem.TemplateName))
                        {
                            // Category and name are joined with a slash: category "Pro" with name
                            // "Annual" gives "Pro/Annual", and no category gives "Annual". Entries
                            // whose name is blank or only whitespace are skipped.
                            string itemName = ((string.IsNullOrEmpty(templateItem.TemplateCategory)) ? templateItem.TemplateName : (templateItem.TemplateCategory + "/" + templateItem.TemplateName));
                            SettingsTemplates.Add(itemName);
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(_licenseSettingsTemplates))
                {
                    try
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        // With no resolver, LoadXml does not fetch external resources such as
                        // DTDs.
                        xmldoc.XmlResolver = null;
                        xmldoc.LoadXml(_licenseSettingsTemplates);
                        // Selects every Template element that sits directly under a Templates
                        // element anywhere in the document.
                        xml = xmldoc.SelectNodes("//Templates/Template");
                        if (xml != null)
                        {
                            foreach (XmlNode node2 in xml)
                            {
                                XmlAttribute nameAttr = node2.Attributes?["Name"];
                                XmlAttribute categoryAttr = node2.Attributes?["Category"];
                                // Nodes without a non-empty Name attribute are skipped; the
                                // Category attribute is optional and follows the same slash format
                                // as the list branch.
                                if (nameAttr != null && !string.IsNullOrEmpty(nameAttr.Value))
                                {
                                    string itemName;
                                    if (categoryAttr != null && !string.IsNullOrEmpty(categoryAttr.Value))
                                    {
                                        itemName = categoryAttr.Value + "/" + nameAttr.Value;
                                    }
                                    else
                                    {
                                        itemName = nameAttr.Value;
                                    }
                                    SettingsTemplates.Add(itemName);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WriteEvent(Name, 1020, QlmApp.EventType.Error, PortalSection.General, "", "EmailTemplates has a Xml document, but xml.Nodes got an exception: " + ex.Message);
                    }
                }
                // The earlier selection is restored only if it still appears among the rebuilt
                // names. Otherwise SelectedTemplate is left unchanged rather than cleared.
                if (preserveSelection && !string.IsNullOrEmpty(savedItem) && SettingsTemplates.Contains(savedItem))
                {
                    SelectedTemplate = savedItem;
                }
                WriteEvent(Name, 1021, QlmApp.EventType.Information, PortalSection.General, "", "PopulateEmailTemplates Added Items: " + SettingsTemplates.Count);
                StateHasChanged();
            }
            catch (Exception ex)
            {
                WriteEvent(Name, 1022, QlmApp.EventType.Error, PortalSection.General, "", ex.Message);
            }
        }
    }
}
