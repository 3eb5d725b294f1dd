/*
 * Picks the mail template to show and moves the message between a body editor tab (0) and a
 * preview tab (1) of a Blazor mail component. Template selection tries the name stored in the
 * portal session first, then fixed default names, and hands the chosen name to
 * RenderTemplateAsync. Tab switching carries edits through shared fields: leaving the body tab
 * exports the rich editor to OpenXml and converts it to HTML in HtmlContent and mailBody.
 * Returning rebuilds the editor document from mailBody or from the original template, and preview
 * replaces content variables. Loading flags plus StateHasChanged and Task.Yield let the page show
 * progress before slow work runs.
 */
using Microsoft.AspNetCore.Components;
using QlmPortalNetCore.Services;
using static QlmServerUtils.QlmApp;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmSendMail : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Chooses and renders the initial template; every path that does not reach
        /// RenderTemplateAsync clears _isLoadingEditor itself so the loading message does not stay
        /// up.
        /// </summary>
        private async Task LoadSelectedTemplateAsync()
        {
            try
            {
                string templateToSelect = null;
                // The session may be absent, in which case the session step is skipped and only
                // the defaults are tried.
                if (PortalSession != null)
                {
                    templateToSelect = PortalSession.Get<string>("SelectedTemplateName");
                }

                if (!string.IsNullOrEmpty(templateToSelect))
                {
                    // A session name found in the list returns straight away, so the session entry
                    // is kept; it is cleared only when the name was not found.
                    if (Templates.Contains(templateToSelect))
                    {
                        LogPortalEvent(clsSource, 103, EventType.Information, logMsgSource, "", "Selecting template from session: " + templateToSelect);

                        await RenderTemplateAsync(templateToSelect);
                        return;
                    }

                    LogPortalEvent(clsSource, 104, EventType.Information, logMsgSource, "", "Template from session '" + templateToSelect + "' was not found in the template list");

                    // Clear the session after using it
                    PortalSession?.Set<string>("SelectedTemplateName", null);
                }

                // Default: select the "SendMail" template
                string[] defaultTemplates = new string[] { "SendMail", "Default" };
                // For each default name an exact match is tried before a case-insensitive one, so
                // with a list holding "sendmail" and "Default" the loop picks "sendmail" on its
                // first pass and never reaches "Default".
                foreach (string defaultTemplate in defaultTemplates)
                {
                    if (Templates.Contains(defaultTemplate))
                    {
                        LogPortalEvent(clsSource, 105, EventType.Information, logMsgSource, "", "Selecting default template: " + defaultTemplate);

                        await RenderTemplateAsync(defaultTemplate);
                        return;
                    }

                    string matchingTemplate = Templates.FirstOrDefault(t => string.Equals(t, defaultTemplate, StringComparison.OrdinalIgnoreCase));
                    if (matchingTemplate != null)
                    {
                        LogPortalEvent(clsSource, 106, EventType.Information, logMsgSource, "", "Selecting matching template: " + matchingTemplate);

                        await RenderTemplateAsync(matchingTemplate);
                        return;
                    }
                }

                // No session or default template matched, so nothing is rendered and the editor is
                // left empty.
                LogPortalEvent(clsSource, 107, EventType.Information, logMsgSource, "", "No default template found");

                _isLoadingEditor = false;
                StateHasChanged();
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown from RenderTemplateAsync, is logged as a
                // warning and the loading state is cleared instead of being rethrown.
                LogPortalEvent(clsSource, 701, EventType.Warning, logMsgSource, "", "Unhandled exception: " + ex.Message);

                _isLoadingEditor = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Moves between tab 0 (rich-text body) and tab 1 (preview), saving editor content on the
        /// way out of the body tab and rebuilding it on the way back.
        /// </summary>
        private async Task SwitchTabAsync(int targetTab)
        {
            LogPortalEvent(clsSource, 96, EventType.Information, logMsgSource, "", "SwitchTabAsync. ActiveEditorTab: " + ActiveEditorTab + ", targetTab: " + targetTab + ", hasOriginalTemplateBody: " + !string.IsNullOrEmpty(OriginalTemplateBody));

            // Capture tab index before switching
            int originalTab = ActiveEditorTab;
            // Re-selecting the current tab does nothing, so no export or reload happens.
            if (originalTab == targetTab)
            {
                LogPortalEvent(clsSource, 95, EventType.Information, logMsgSource, "", "SwitchTabAsync: tab is already active");
                return;
            }

            // A switch still marked as running refuses any new one; the flag is set below before
            // any awaited work.
            if (_isSwitchingTabs)
            {
                LogPortalEvent(clsSource, 97, EventType.Warning, logMsgSource, "", "***** SwitchTabAsync: Blocked - tab switch did not complete properly");
                return;
            }

            try
            {
                _isSwitchingTabs = true;

                // Leaving the Body tab: capture the editor content while the editor is still available
                if (originalTab == 0 && targetTab != 0)
                {
                    LogPortalEvent(clsSource, 704, EventType.Information, logMsgSource, "", "SwitchTabAsync: leaving Body tab - capturing editor content");

                    if (richEditor != null)
                    {
                        LogPortalEvent(clsSource, 705, EventType.Information, logMsgSource, "", "SwitchTabAsync: richEditor found! Calling ExportDocumentAsync");

                        try
                        {
                            DocumentSnapshot snapshot = new DocumentSnapshot();
                            // The export happens before ActiveEditorTab changes, because the
                            // re-render that follows the change can remove the editor.
                            snapshot.DocumentBytes = await richEditor.ExportDocumentAsync(DevExpress.Blazor.RichEdit.DocumentFormat.OpenXml);

                            // An empty export leaves HtmlContent and mailBody as they were.
                            if (snapshot.DocumentBytes != null && snapshot.DocumentBytes.Length != 0)
                            {
                                // Html starts empty so that a conversion producing nothing fails
                                // the whitespace check below; a failed conversion falls back to
                                // the current HtmlContent, which then also becomes mailBody.
                                snapshot.Html = string.Empty;
                                try
                                {
                                    await Task.Run(snapshot.ConvertToHtml);
                                }
                                catch (Exception ex)
                                {
                                    LogPortalEvent(clsSource, 706, EventType.Warning, logMsgSource, "", "Error converting editor content to HTML: " + ex.Message);
                                    snapshot.Html = HtmlContent;
                                }

                                if (!string.IsNullOrWhiteSpace(snapshot.Html))
                                {
                                    HtmlContent = snapshot.Html;
                                    mailBody = snapshot.Html;
                                    // mailBody and mailTitle hold the user's edited text so the
                                    // body tab can be rebuilt from them after preview has replaced
                                    // its variables.
                                    mailTitle = Subject;
                                    LogPortalEvent(clsSource, 707, EventType.Information, logMsgSource, "", "SwitchTabAsync: editor HTML captured, length: " + snapshot.Html.Length + " chars");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogPortalEvent(clsSource, 711, EventType.Error, logMsgSource, "", "Error loading HTML content: " + ex.Message);
                        }
                    }
                    else
                    {
                        LogPortalEvent(clsSource, 712, EventType.Warning, logMsgSource, "", "***** SwitchTabAsync: richEditor is NULL - cannot load content");
                    }
                }

                ActiveEditorTab = targetTab;
                // Cleared on every switch, whatever the target tab.
                _hasAppliedTableWidths = false;

                if (targetTab == 0)
                {
                    _isLoadingEditor = true;
                    StateHasChanged();
                    // Yielding after StateHasChanged lets the loading message render before the
                    // document conversion runs.
                    await Task.Yield(); // Give browser time to render loading message

                    if (!string.IsNullOrEmpty(OriginalTemplateBody))
                    {
                        // Edits captured earlier win over the template; HtmlContent is reset from
                        // mailBody because preview overwrites it with variable-substituted HTML.
                        if (!string.IsNullOrEmpty(mailBody))
                        {
                            HtmlContent = mailBody;
                            Subject = mailTitle;

                            try
                            {
                                await Task.Run(ConvertHtmlToDocumentBytes);
                            }
                            catch (Exception ex)
                            {
                                LogPortalEvent(clsSource, 713, EventType.Warning, logMsgSource, "", "Error preparing document for the editor: " + ex.Message);
                                // On a failed conversion the document bytes are dropped rather
                                // than leaving earlier ones in place.
                                attachmentBytes = null;
                            }

                            LogPortalEvent(clsSource, 708, EventType.Information, logMsgSource, "", "Body tab reloading\n\rmailBody: " + mailBody.Length + ", attachmentBytes: " + (attachmentBytes?.Length ?? 0));
                        }
                        else
                        {
                            // With no edits yet, the editor input is rebuilt from the template:
                            // the head element (or the whole template if it has none) and the
                            // inner text of the body.
                            Match match1 = Regex.Match(OriginalTemplateBody, @"(<head[^>]*>[\s\S]*?</head>)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                            string headSection = match1.Success ? match1.Groups[1].Value : OriginalTemplateBody;
                            Match match2 = Regex.Match(OriginalTemplateBody, @"<body\b[^>]*>([\s\S]*?)</body>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                            string bodySection = match2.Success ? match2.Groups[1].Value : "";
                            // For a template
                            // "<html><head><title>T</title></head><body><p>Hi</p></body></html>"
                            // this gives "<head data-fixed="1"><p>Hi</p></head>" followed by
                            // "<head><title>T</title></head>"; an empty or missing body leaves
                            // only the head part.
                            string fixedHeadOpenTag = string.IsNullOrWhiteSpace(bodySection) ? "" : ("<head data-fixed=\"1\">" + bodySection + "</head>");

                            // Each stylesheet link tag in the head part is passed through
                            // WrapPlainLink before the content is used.
                            headSection = Regex.Replace(headSection, @"<link[^>]+rel\s*=\s*[""']?stylesheet[""']?[^>]*>", DelegateCache.Instance.WrapPlainLink, RegexOptions.IgnoreCase);

                            HtmlContent = fixedHeadOpenTag + headSection;

                            Subject = OriginalTemplateSubject;

                            try
                            {
                                await Task.Run(RefreshDocumentBytes);
                            }
                            catch (Exception ex)
                            {
                                LogPortalEvent(clsSource, 714, EventType.Warning, logMsgSource, "", "Error preparing document for the editor: " + ex.Message);
                                attachmentBytes = null;
                            }

                            LogPortalEvent(clsSource, 709, EventType.Information, logMsgSource, "", "Body tab loaded from OriginalTemplateBody, attachmentBytes: " + (attachmentBytes?.Length ?? 0));
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(HtmlContent))
                    {
                        try
                        {
                            await Task.Run(SaveHtmlAsDocumentBytes);
                        }
                        catch (Exception ex)
                        {
                            LogPortalEvent(clsSource, 715, EventType.Warning, logMsgSource, "", "Error preparing document for the editor: " + ex.Message);
                            attachmentBytes = null;
                        }
                    }
                    // Nothing to load: no document comes to clear the mark (it stayed, every later tab change refused).
                    else
                        _isLoadingEditor = false;
                }
                else if (targetTab == 1)
                {
                    _isLoadingPreview = true;
                    StateHasChanged();
                    await Task.Yield(); // Give browser time to render loading message

                    string previewHtml = HtmlContent;
                    // A template is wrapped into a full HTML document only when the content has no
                    // html tag of its own.
                    if (!string.IsNullOrEmpty(OriginalTemplateBody) && !HtmlContent.Contains("<html", StringComparison.OrdinalIgnoreCase))
                    {
                        previewHtml = EnsureHtmlDocument(HtmlContent);
                    }

                    HtmlContent = ProcessContentVariables(previewHtml);
                    // The subject falls back to Subject when no title has been captured yet, so an
                    // empty mailTitle still previews the current subject.
                    Subject = ProcessContentVariables(mailTitle.Length > 0 ? mailTitle : Subject);
                    _isLoadingPreview = false;
                }

                StateHasChanged();

                // Any target other than 0 is logged as "Preview".
                LogPortalEvent(clsSource, 98, EventType.Information, logMsgSource, "", "SwitchTabAsync. ActiveEditorTab: " + (targetTab == 0 ? "Body" : "Preview"));
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the click handler that called this method
                // still completes.
                LogPortalEvent(clsSource, 99, EventType.Error, logMsgSource, "", "SwitchTabAsync: General error - " + ex.Message);
            }
        }
    }
}
