/*
 * Manages the mail editor's browser side after each render and converts mail content between HTML
 * and Word OpenXml (.docx) documents. After rendering, it either pushes HtmlContent into the
 * preview element (tab 1) or, on tab 0, mounts the JS editor wrapper and attaches a mutation
 * observer once, keeping its reference in _mutationObserver across renders. Editor HTML is read
 * back through the same JS module, with string.Empty standing for every failure. Nested helpers
 * hold the state for one operation: the converters each create and dispose their own
 * RichEditDocumentServer, and the image helper turns a matched img tag into one with an inline
 * data URI.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using static QlmServerUtils.QlmApp;
using DevExpress.XtraRichEdit;
using QlmPortalNetCore.Services;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmSendMail : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Runs after every render, not only the first, so mountBoldWrap is called again on each
        /// render of tab 0.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Monter la zone de l'éditeur visuel quand il est actif, puis attacher le MutationObserver.
            try
            {
                // Any non-zero tab returns early, so editor mounting only happens on tab 0; tabs
                // other than 1 just log and return.
                if (ActiveEditorTab != 0)
                {
                    LogPortalEvent("OnAfterRenderAsync", 790, EventType.Information, "QlmSendMail.razor.cs", "", $"ActiveEditorTab={ActiveEditorTab}");
                    // The preview shows the mail through App's setInnerHTML (its helper for this preview; nothing called it, the tab stayed empty).
                    if (ActiveEditorTab == 1 && previewDiv.Context != null)
                        await JS.InvokeVoidAsync("setInnerHTML", previewDiv, HtmlContent);
                    return;
                }

                // Needs both the imported module and a rendered container; if either is missing
                // nothing is mounted and nothing is logged.
                if (_jsModule != null && editorContainer.Context != null)
                {
                    await _jsModule.InvokeVoidAsync("mountBoldWrap", editorContainer);
                    // Keeps a single observer across renders; without this check every render of
                    // tab 0 would attach another one.
                    if (_mutationObserver == null)
                    {
                        _mutationObserver = await _jsModule.InvokeAsync<IJSObjectReference>("attachStrongObserver", editorContainer);
                    }
                    LogPortalEvent("OnAfterRenderAsync", 792, EventType.Information, "QlmSendMail.razor.cs", "", "JSRGEvents.EditorOnFocus _jsModule.InvokeAsync attachStrongObserver");
                }
            }
            catch (JSDisconnectedException)
            {
                // circuit déjà parti
            }
            catch (Exception ex)
            {
                // Other interop failures are logged and swallowed so the render cycle is not
                // broken; a lost circuit is caught first and ignored without logging.
                LogPortalEvent("OnAfterRenderAsync", 798, EventType.Error, "QlmSendMail.razor.cs", "", $"EditorOnFocus erreur de taille de lettre : {ex.Message}");
            }
        }

        /// <summary>
        /// Callers cannot tell a missing editor, blank content and a JS failure apart, since all
        /// three return string.Empty.
        /// </summary>
        private async Task<string> GetDesignHtmlFromEditorAsync()
        {
            try
            {
                LogPortalEvent("GetDesignHtmlFromEditorAsync", 26, EventType.Information, "QlmSendMail.razor.cs", "", $"_jsModule={(_jsModule != null ? "ok" : "null")} designEditor.Context={(designEditor.Context != null ? "ok" : "null")}");
                if (_jsModule != null && designEditor.Context != null)
                {
                    var html = await _jsModule.InvokeAsync<string>("getEditorHtml", designEditor);
                    LogPortalEvent("GetDesignHtmlFromEditorAsync", 27, EventType.Information, "QlmSendMail.razor.cs", "", "html=\"" + (!string.IsNullOrWhiteSpace(html) ? html.Length + "\"" : "0\""));

                    // Whitespace-only content counts as empty, so "  \n" logs a warning and the
                    // method returns "".
                    if (!string.IsNullOrWhiteSpace(html))
                    {
                        LogPortalEvent("GetDesignHtmlFromEditorAsync", 28, EventType.Information, "QlmSendMail.razor.cs", "", $"html.Length={html.Length}");
                        return html;
                    }

                    LogPortalEvent("GetDesignHtmlFromEditorAsync", 29, EventType.Warning, "QlmSendMail.razor.cs", "", $"");
                }
                else
                {
                    LogPortalEvent("GetDesignHtmlFromEditorAsync", 30, EventType.Warning, "QlmSendMail.razor.cs", "", "_jsModule ou webeditor.Context non disponible");
                }
            }
            catch (Exception ex)
            {
                LogPortalEvent("GetDesignHtmlFromEditorAsync", 31, EventType.Error, "QlmSendMail.razor.cs", "", $"fallback getEditorHtml : {ex.Message}");
            }

            return string.Empty;
        }

        private sealed partial class DocumentSnapshot
        {
            /// <summary>
            /// Loads DocumentBytes as OpenXml and keeps the server's HTML rendering in Html; the
            /// server is disposed when the method ends.
            /// </summary>
            internal void ConvertToHtml()
            {
                using RichEditDocumentServer richEditDocumentServer = new RichEditDocumentServer();
                richEditDocumentServer.LoadDocument(DocumentBytes, DevExpress.XtraRichEdit.DocumentFormat.OpenXml);
                Html = richEditDocumentServer.HtmlText;
            }
        }

        private sealed class ImageDownloadContext
        {
            public QlmSendMail Owner;

            public HttpClient Client;

            /// <summary>
            /// Expects group 1 = text before src, group 2 = URL, group 3 = text after. Returns
            /// (success, original tag, replacement tag, URL, data URI, byte count); on failure the
            /// replacement equals the original, so substituting it leaves the HTML unchanged.
            /// </summary>
            internal async Task<(bool, string, string, string, string, int)> DownloadImageAsync(Match match)
            {
                string prefix = match.Groups[1].Value;
                string imageUrl = match.Groups[2].Value;
                string suffix = match.Groups[3].Value;
                try
                {
                    using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, imageUrl);
                    try
                    {
                        Uri uri = new Uri(imageUrl);
                        request.Headers.Referrer = new Uri(string.Concat(uri.Scheme, "://", uri.Host, "/"));
                    }
                    catch
                    {
                    }

                    using HttpResponseMessage response = await Client.SendAsync(request);
                    if (response.IsSuccessStatusCode)
                    {
                        byte[] imageBytes = await response.Content.ReadAsByteArrayAsync();
                        // A successful response with an empty body gives the failure result
                        // without any log.
                        if (imageBytes != null && imageBytes.Length != 0)
                        {
                            // The MIME type from the URL is preferred; the bytes are only
                            // inspected when the URL yields none.
                            string mimeType = Owner.GetMimeType(imageUrl);
                            if (string.IsNullOrEmpty(mimeType))
                            {
                                mimeType = Owner.DetectFileType(imageBytes);
                            }

                            string newSrc = "data:" + mimeType + ";base64," + Convert.ToBase64String(imageBytes);
                            // The new tag is prefix + src + suffix only; anything the pattern did
                            // not capture in groups 1–3 is dropped.
                            return (true, match.Value, $"<img {prefix}src=\"{newSrc}\" {suffix}>", imageUrl, newSrc, imageBytes.Length);
                        }
                    }
                    else
                    {
                        // Non-success codes such as 404 are logged as warnings with the numeric
                        // status.
                        LogPortalEvent("ReplaceImageSourcesWithBase64Async", 645, EventType.Warning, "QlmSendMail.razor.cs", "", $"GET error {(int)response.StatusCode} for {imageUrl}");
                    }
                }
                catch (Exception ex)
                {
                    // Network errors and invalid URLs end here as a failure result instead of an
                    // exception.
                    LogPortalEvent("ReplaceImageSourcesWithBase64Async", 646, EventType.Warning, "QlmSendMail.razor.cs", "", "Source non téléchargeable: " + imageUrl + " - " + ex.Message);
                }

                return (false, match.Value, match.Value, imageUrl, null, 0);
            }
        }

        private sealed class HtmlToDocxConverter
        {
            public string HtmlSource;

            public QlmSendMail Owner;

            /// <summary>
            /// HtmlSource and Owner must be set first; the saved bytes overwrite
            /// Owner.attachmentBytes entirely.
            /// </summary>
            internal void ConvertToDocx()
            {
                using RichEditDocumentServer richEditDocumentServer = new RichEditDocumentServer();
                richEditDocumentServer.HtmlText = HtmlSource;
                Owner.attachmentBytes = richEditDocumentServer.SaveDocument(DevExpress.XtraRichEdit.DocumentFormat.OpenXml);
            }
        }

        /// <summary>
        /// Only carries a property map, a license record and a name together; it has no methods.
        /// </summary>
        private sealed class LicensePropertyContext
        {
            public Dictionary<string, PropertyInfo> PropertyMap;

            public LicenseInfoService.LicenseRecord license;

            public string Name;
        }

        private sealed class AttachmentBundle
        {
            public QlmSendMail Owner;

            public byte[] DocxBytes;

            /// <summary>
            /// Replaces Owner.HtmlContent with HTML built from DocxBytes, which the tab 1 preview
            /// then shows on the next render.
            /// </summary>
            internal void ConvertFromDocx()
            {
                using RichEditDocumentServer richEditDocumentServer = new RichEditDocumentServer();
                richEditDocumentServer.LoadDocument(DocxBytes, DevExpress.XtraRichEdit.DocumentFormat.OpenXml);
                Owner.HtmlContent = richEditDocumentServer.HtmlText;
            }
        }

        private sealed class TemplateMatch
        {
            public string Expected;

            internal bool Matches(string t)
            {
                // Ordinal, case-insensitive: "Invoice" matches "INVOICE", and a null t matches
                // only a null Expected.
                return string.Equals(t, Expected, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
