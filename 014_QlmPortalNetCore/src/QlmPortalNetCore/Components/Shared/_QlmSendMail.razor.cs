/*
 * Loads a mail template chosen by id from the TemplatesData table into the component's editor
 * state, then prepares the same content for sending. ChargerLeTemplate finds the row, cleans its
 * body and subject, shapes HtmlContent for the active editor tab, passes it through
 * ConvertHtmlAsync, and runs HtmlToDocxConverter (owned by this component) on a worker thread.
 * UpdateEditorContentAsync later pushes HtmlContent into CKEditor through the JS module and starts
 * the editor observer. _isProcessingTemplate blocks overlapping loads, and _isLoadingEditor is
 * cleared on every exit except a found template.
 */
using System;
using Microsoft.AspNetCore.Components;
using DevExpress.Blazor;
using QlmPortalNetCore.Services;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using static QlmServerUtils.QlmApp;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using System.Data;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmSendMail : ComponentBase, IAsyncDisposable
    {
        private async Task ChargerLeTemplate(string templateId)
        {
            // Be restrictive to avoid concurrent processing which can corrupt CKEditor internal range marker data
            if (_isProcessingTemplate)
            {
                // A second call made while the first is still awaiting is dropped outright, not
                // queued, so the later template id is lost.
                LogPortalEvent(nameof(ChargerLeTemplate), 118, EventType.Warning, nameof(QlmSendMail), "", "ChargerLeTemplate ignored (already processing or loading)");
                return;
            }

            // The busy flag is set before the try so the finally always clears it, while a call
            // rejected above returns without touching it. Only a found template leaves _isLoadingEditor
            // set (its document clears it).
            _isProcessingTemplate = true;

            try
            {
                // Fields are reset and the cleared state is rendered before any await, so the
                // editor never shows the previous template's body while the new one loads.
                _isLoadingEditor = true;
                _hasAppliedTableWidths = false;
                mailBody = string.Empty;
                mailTitle = string.Empty;
                SelectedTemplate = templateId;
                ApplyTemplate(templateId);
                StateHasChanged();

                // A null or empty id means the selection was removed, and the editor is emptied
                // rather than searched.
                if (string.IsNullOrEmpty(templateId))
                {
                    Subject = string.Empty;
                    OriginalTemplateBody = string.Empty;
                    OriginalTemplateSubject = string.Empty;
                    mailBody = string.Empty;
                    mailTitle = string.Empty;

                    try
                    {
                        // SyncRichEditorContent runs on the thread pool. If it throws, HtmlContent
                        // and the attachment are also emptied so nothing stale can be sent.
                        await Task.Run(SyncRichEditorContent);
                    }
                    catch (Exception ex)
                    {
                        LogPortalEvent(nameof(ChargerLeTemplate), 119, EventType.Warning, nameof(QlmSendMail), "", "Template processing error: " + ex.Message);
                        HtmlContent = string.Empty;
                        attachmentBytes = null;
                    }

                    LogPortalEvent(nameof(ChargerLeTemplate), 120, EventType.Information, nameof(QlmSendMail), "", "No template selected; editor content cleared");
                    // No document comes to clear the mark (it stayed, every later tab change refused).
                    _isLoadingEditor = false;
                    StateHasChanged();
                    return;
                }

                // Returns before any render. The busy flag is still released by the finally below.
                if (TemplatesData == null || TemplatesData.Rows.Count == 0)
                {
                    LogPortalEvent(nameof(ChargerLeTemplate), 117, EventType.Warning, nameof(QlmSendMail), "", "TemplatesData is null or empty; cannot process template");
                    _isLoadingEditor = false;
                    return;
                }

                foreach (DataRow row in TemplatesData.Rows)
                {
                    // Each row builds its own converter, but only the matching row's converter is
                    // ever used.
                    var converter = new HtmlToDocxConverter();
                    converter.Owner = this;

                    // Extraire nModelId (protéger contre null et normaliser)
                    string idObj = row["nModelId"]?.ToString()?.Trim();

                    // The row id is trimmed and compared ignoring case, but templateId is not
                    // trimmed. For example, "T12" matches a cell holding " t12 ", but " T12"
                    // matches nothing. The first match wins because its branch returns.
                    if (!string.Equals(idObj, templateId, StringComparison.OrdinalIgnoreCase))
                        continue;

                    // Extraire les valeurs brutes avec protection null
                    string modalDescr = row["nModelDescr"]?.ToString() ?? string.Empty;
                    string rawSubject = row["nModelSubject"]?.ToString() ?? string.Empty;

                    // The body goes through both sanitizers in this order before it is stored as
                    // the original. The subject only has its markup replaced.
                    modalDescr = SanitizeHtml(modalDescr);
                    modalDescr = SanitizeHtml2(modalDescr);
                    rawSubject = ReplaceMarkup(rawSubject);

                    // Set originalTemplateBody and subject
                    OriginalTemplateBody = modalDescr;
                    OriginalTemplateSubject = rawSubject;

                    // Any tab value other than 0 or 1 sets neither HtmlContent nor Subject, so the
                    // conversion below works on whatever HtmlContent already holds.
                    if (ActiveEditorTab == 0)
                    {
                        // Pour WYSIWYG : extraire le contenu du DIV
                        var match = Regex.Match(modalDescr, @"<div[^>]*>(.*)</div>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        string content = match.Success ? match.Groups[1].Value : modalDescr;

                        // Extraire style div pour conserver la classe CSS initiale
                        var styleMatch = Regex.Match(modalDescr, @"<div[^>]*style=""([^""]*)""", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        // Only the style attribute of the first div is carried over. Other
                        // attributes, such as class, are not rebuilt into divOpenTag.
                        string divStyle = styleMatch.Success ? styleMatch.Groups[1].Value : "";
                        string divOpenTag = string.IsNullOrWhiteSpace(divStyle) ? "" : $@"<div style=""{divStyle}"">";

                        // Each line break, whether \r\n, a lone \r or \n, is handed to
                        // WrapHrefLink and replaced by whatever it returns.
                        content = Regex.Replace(content, @"\r\n?|\n", WrapHrefLink, RegexOptions.IgnoreCase);

                        HtmlContent = $"{divOpenTag}{content}";
                        Subject = rawSubject;
                    }
                    else if (ActiveEditorTab == 1)
                    {
                        // Mode HTML source : Afficher BRUT dans Monaco (vrai HTML)
                        HtmlContent = ProcessContentVariables(modalDescr);
                        Subject = ProcessContentVariables(rawSubject);
                    }

                    converter.HtmlSource = HtmlContent;
                    try
                    {
                        string CheckResult = await ConvertHtmlAsync(converter.HtmlSource);
                        // An empty or null result keeps the tab-specific HtmlContent built above.
                        if (!string.IsNullOrEmpty(CheckResult))
                        {
                            converter.HtmlSource = CheckResult;
                            HtmlContent = CheckResult;
                            LogPortalEvent(nameof(ChargerLeTemplate), 118, EventType.Information, nameof(QlmSendMail), "", "Template loaded and signature check done for '" + templateId + "'.");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogPortalEvent(nameof(ChargerLeTemplate), 121, EventType.Warning, nameof(QlmSendMail), "", "ConvertHtmlAsync error: " + ex.Message);
                    }

                    try
                    {
                        // The DOCX build runs off the render thread. The log reports
                        // attachmentBytes as 0 when it is null.
                        await Task.Run(converter.ConvertToDocx);
                        LogPortalEvent(nameof(ChargerLeTemplate), 122, EventType.Information, nameof(QlmSendMail), "", $"Attachment generated ({attachmentBytes?.Length ?? 0} bytes).");
                    }
                    catch (Exception ex)
                    {
                        // A failed build nulls the attachment, so a previous template's file
                        // cannot go out with this one.
                        LogPortalEvent(nameof(ChargerLeTemplate), 123, EventType.Warning, nameof(QlmSendMail), "", "Template processing error: " + ex.Message);
                        attachmentBytes = null;
                    }

                    // _isLoadingEditor is deliberately left set here, because the loaded document
                    // clears it.
                    StateHasChanged();
                    return;
                }
                // Reached only when no row matched after a full scan.
                LogPortalEvent(nameof(ChargerLeTemplate), 58, EventType.Warning, nameof(QlmSendMail), "", "Template not found in TemplatesData: " + templateId);
                _isLoadingEditor = false;
            }
            catch (Exception ex)
            {
                // Any unexpected failure still clears the loading mark, so tab changes are not
                // blocked afterwards.
                LogPortalEvent(nameof(ChargerLeTemplate), 59, EventType.Error, nameof(QlmSendMail), "", "Erreur ChargerLeTemplate: " + ex.Message);
                _isLoadingEditor = false;
            }
            finally
            {
                // release the busy flag
                _isProcessingTemplate = false;
            }
        }

        private async Task UpdateEditorContentAsync()
        {
            // Acts only on the WYSIWYG tab, once the JS module is imported and the editor element
            // is rendered, and only when there is non-blank content to push.
            if (ActiveEditorTab == 0 && _jsModule != null && editorContainer.Context != null && !string.IsNullOrWhiteSpace(HtmlContent))
            {
                try
                {
                    // The returned dictionary may carry a "replacedContent" entry. Only that entry
                    // is read here.
                    var compat = await _jsModule.InvokeAsync<Dictionary<string, object>>(
                        "checkCKEditorCompatibility", HtmlContent);

                    if (compat != null)
                    {
                        if (compat.TryGetValue("replacedContent", out var replaced))
                        {
                            // The replacement text is stored in selectedAffiliateId and sent to
                            // CKEditor only when it is non-empty. Otherwise the editor keeps its
                            // current data.
                            selectedAffiliateId = replaced?.ToString() ?? string.Empty;

                            if (!string.IsNullOrEmpty(selectedAffiliateId))
                            {
                                await _jsModule.InvokeVoidAsync("setCKEditorDataFromBase64", editorContainer, selectedAffiliateId);
                                LogPortalEvent(nameof(UpdateEditorContentAsync), 80, EventType.Information, nameof(QlmSendMail), "", $"CKEditor content updated via JS module ({selectedAffiliateId.Length} chars)");
                            }
                        }

                        // Runs whenever the compatibility call returned a result, even if no
                        // content was set.
                        await _jsModule.InvokeVoidAsync("cleanupImageSpans", editorContainer);

                        // CRITICAL: Start the MutationObserver AFTER CKEditor is fully loaded.
                        if (_mutationObserver == null)
                        {
                            // Started once and kept. Later updates reuse the existing observer
                            // instead of creating another.
                            _mutationObserver = await _jsModule.InvokeAsync<IJSObjectReference>(
                                "startEditorObserver", editorContainer);
                        }

                        LogPortalEvent(nameof(UpdateEditorContentAsync), 81, EventType.Information, nameof(QlmSendMail), "", "CKEditor update completed");
                    }
                }
                catch (JSDisconnectedException) { }
                catch (Exception ex)
                {
                    LogPortalEvent(nameof(UpdateEditorContentAsync), 113, EventType.Error, nameof(QlmSendMail), "", "JS UpdateEditor error: " + ex.Message);
                }
            }
        }
    }
}
