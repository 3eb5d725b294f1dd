/*
 * Partial Blazor component that holds the state for composing an email to a set of selected
 * license records, and prepares template HTML for sending. JavaScript can push edited HTML back
 * into the component through a callback. The private helpers turn raw template HTML into a clean
 * fragment: ExtractSection cuts out a marked region, prepends pattern matches from
 * ExtractRegexMatches, and passes the result through SanitizeHtml. EnsureHtmlDocument can then
 * wrap a fragment in a full HTML document.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Data;
using System.Text.RegularExpressions;
using QlmServerUtils;
using QlmPortalNetCore.Services;
using DevExpress.Blazor.RichEdit;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmSendMail : ComponentBase, IAsyncDisposable
    {
        #region Fields
        #region UI Components
        private DxRichEdit richEditor;
        private byte[] attachmentBytes;
        private bool isVisible = false;
        private ElementReference editorContainer;
        private ElementReference designEditor;
        private IJSObjectReference _jsModule;
        private IJSObjectReference _mutationObserver;
        private DotNetObjectReference<QlmSendMail> _dotNetRef;
        private ElementReference previewDiv;
        #endregion

        #region Parameters

        /// <summary>
        /// The getter and setter only read and write the backing field. Setting the property does
        /// not raise IsVisibleChanged, so the parent is notified only where that callback is
        /// invoked explicitly, following Blazor's Value/ValueChanged two-way binding pair.
        /// </summary>
        [Parameter]
        public bool IsVisible
        {
            get => isVisible;
            set => isVisible = value;
        }

        [Parameter] public EventCallback<bool> IsVisibleChanged { get; set; }

        [Parameter] public List<LicenseInfoService.LicenseRecord> SelectedLicenses { get; set; }

        [Parameter] public EventCallback OnMailSent { get; set; }
        #endregion

        #region Services and Context

        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IHttpContextAccessor HttpContextAccessor { get; set; }

        [Inject]
        private QlmPortalApp PortalApp { get; set; }

        /// <summary>
        /// Supplied by an ancestor CascadingValue registered under the name "PortalSession". It
        /// stays null if no such ancestor exists.
        /// </summary>
        [CascadingParameter(Name = "PortalSession")]
        public QlmPortalSession PortalSession { get; set; }

        private QlmSendMailUtils mailUtils;
        #endregion

        #region Email State variables

        private const string ComponentName = "QlmSendMail";
        private const string LastSelectedTemplateKey = "SendMail_LastSelectedTemplate";

        private string selectedAffiliateId;
        private string SelectedTemplate { get; set; } = string.Empty;
        private List<string> Templates { get; set; } = new List<string>();
        private DataTable TemplatesData { get; set; }
        private string OriginalTemplateBody { get; set; } = string.Empty;
        private string OriginalTemplateSubject { get; set; } = string.Empty;
        private Dictionary<string, string> ImageUrlToBase64 { get; set; } = new Dictionary<string, string>();

        // Email fields
        private string ToAddresses { get; set; } = string.Empty;
        private string CCAddresses { get; set; } = string.Empty;
        private string BCCAddresses { get; set; } = string.Empty;
        private string Subject { get; set; } = string.Empty;
        private string HtmlContent { get; set; } = string.Empty;
        private string mailBody;
        private string mailTitle;

        private string _message { get; set; } = string.Empty;
        private bool _isError { get; set; }

        // State variables
        private int ActiveEditorTab { get; set; } = 0;
        private int _previousTab { get; set; } = 0;
        private bool _isProcessingTemplate = false;
        private bool _hasAppliedTableWidths = false;
        private bool _isLoadingEditor = false;
        private bool _isLoadingPreview = false;
        private bool _isSwitchingTabs = false;
        private string _cachedAffiliateID = null;
        private QlmUserGroup _cachedAffiliate = null;
        #endregion
        #endregion

        #region Callback Methods
        /// <summary>
        /// Called from JavaScript through a DotNetObjectReference. Blank or whitespace content is
        /// ignored, so the last good HtmlContent is kept. The method does not call StateHasChanged,
        /// so this call alone does not re-render the component.
        /// </summary>
        [JSInvokable]
        public void UpdateHtmlContentFromJs(string content)
        {
            if (!string.IsNullOrWhiteSpace(content))
            {
                HtmlContent = content;
                LogPortalEvent("HTML content updated from JavaScript callback", QlmConst.QlmSendMail, QlmApp.EventType.Information, "Template Processing", string.Empty, $"Content length: {content.Length}");
            }
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// Returns empty for blank input. If the start marker is missing, or the first end marker
        /// does not come after the first start marker, the whole trimmed input is sanitized
        /// instead. Both marker searches ignore case and use the first occurrence.
        /// </summary>
        private string ExtractSection(string html)
        {
            if (string.IsNullOrWhiteSpace(html))
                return string.Empty;
            const string startMarker = "SECTION_START_MARKER", endMarker = "SECTION_END_MARKER";
            var startIndex = html.IndexOf(startMarker, StringComparison.OrdinalIgnoreCase);
            if (startIndex < 0)
                return SanitizeHtml(html.Trim());
            var endIndex = html.IndexOf(endMarker, StringComparison.OrdinalIgnoreCase);
            if (endIndex <= startIndex)
                return SanitizeHtml(html.Trim());

            // Advances past the start marker so its text is not copied. With the start marker at
            // index 5, the section begins at 5 + 20 = 25, and the Substring length is endIndex
            // minus that value.
            startIndex = startIndex + startMarker.Length;
            var section = html.Substring(startIndex, endIndex - startIndex).Trim();
            // Matches are searched in the full html, not in the cut section, and they are placed
            // before the section text.
            var extracted = ExtractRegexMatches(html);
            if (!string.IsNullOrEmpty(extracted))
                section = extracted + section;

            return SanitizeHtml(section);
        }

        /// <summary>
        /// Returns empty when its own markers are absent or out of order, or when the pattern finds
        /// nothing. Otherwise it returns every match found between the markers, in document order.
        /// </summary>
        private string ExtractRegexMatches(string html)
        {
            if (string.IsNullOrWhiteSpace(html))
                return string.Empty;
            const string startMarker = "MATCH_SECTION_START_MARKER", endMarker = "MATCH_SECTION_END_MARKER";
            const string pattern = "MATCH_PATTERN";
            var startIndex = html.IndexOf(startMarker, StringComparison.OrdinalIgnoreCase);
            if (startIndex < 0)
                return string.Empty;
            var endIndex = html.IndexOf(endMarker, StringComparison.OrdinalIgnoreCase);
            if (endIndex <= startIndex)
                return string.Empty;

            startIndex = startIndex + startMarker.Length;
            var section = html.Substring(startIndex, endIndex - startIndex);
            // Singleline lets "." match newlines, so a single match can span several lines of the
            // section.
            var matches = Regex.Matches(section, pattern, RegexOptions.Singleline);

            if (matches.Count > 0)
            {
                var sb = new System.Text.StringBuilder();
                foreach (Match match in matches)
                {
                    // AppendLine writes Environment.NewLine after each match, so matches A and B
                    // yield "A", newline, "B", newline.
                    sb.AppendLine(match.Value);
                }
                return sb.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Strips wrapper markup in a fixed order, and each step sees the output of the previous
        /// one. Trimming happens only at the end, so leading whitespace before a doctype keeps the
        /// first step from matching.
        /// </summary>
        private string SanitizeHtml(string content)
        {
            if (string.IsNullOrWhiteSpace(content))
                return string.Empty;

            // Without Multiline, ^ anchors to the very start of the string, and the lazy .*? stops
            // at the first closing bracket.
            content = Regex.Replace(content, @"^<!DOCTYPE.*?>", "", RegexOptions.IgnoreCase);

            // Repeatedly removes a leading run of html, body, head, img and p tags, along with the
            // whitespace between them, so the fragment starts at its first real content.
            content = Regex.Replace(content, @"^(\s*(?:<html[^>]*>|</html>|<body[^>]*>|</body>|<head.*?</head>|<img[^>]*>|</?p>\s*)+)+", "", RegexOptions.IgnoreCase);

            // Mirrors the previous step, but anchored with $, so the same wrapper tags are removed
            // only from the tail.
            content = Regex.Replace(content, @"(\s*(?:<img[^>]*>|<html[^>]*>|</html>|<body[^>]*>|</body>|<head.*?</head>|</?p>\s*)+)+$", "", RegexOptions.IgnoreCase);

            content = Regex.Replace(content, "SANITIZE_PATTERN_1", "", RegexOptions.IgnoreCase);

            content = Regex.Replace(content, "SANITIZE_PATTERN_2", "SANITIZE_REPLACEMENT_2", RegexOptions.IgnoreCase);

            content = Regex.Replace(content, "SANITIZE_PATTERN_3", "", RegexOptions.IgnoreCase);

            return content.Trim();
        }

        /// <summary>
        /// Blank input gives empty. Content that already contains "&lt;html" or "&lt;!DOCTYPE
        /// html", in any case, is returned unchanged. Anything else, such as
        /// "&lt;p&gt;Hi&lt;/p&gt;", is placed inside a body with utf-8 charset and viewport meta
        /// tags.
        /// </summary>
        private string EnsureHtmlDocument(string bodyContent)
        {
            if (string.IsNullOrWhiteSpace(bodyContent))
                return string.Empty;

            if ((!bodyContent.Contains("<html", StringComparison.OrdinalIgnoreCase)) &&
                (!bodyContent.Contains("<!DOCTYPE html", StringComparison.OrdinalIgnoreCase)))
            {
                // Single quotes in the attributes avoid escaping double quotes inside the verbatim
                // interpolated string, whose literal line breaks become part of the output.
                return $@"<!DOCTYPE html>
<html>
<head>
    <meta charset='utf-8'>
    <meta name='viewport' content='width=device-width, initial-scale=1.0'>
</head>
<body>
{bodyContent}
</body>
</html>";
            }

            return bodyContent;
        }
        #endregion
    }
}
