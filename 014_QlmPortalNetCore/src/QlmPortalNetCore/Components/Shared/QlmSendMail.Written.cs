// Written for part 014: the members of the mail component that its pieces call and no piece holds, from their
// callers: the template column, the component's own handlers (each calls the piece that does the work), the
// images inlined into the mail (downloaded and put in as data URIs), and the combo box the decompiled markup builds
// through a builder helper.
using System.Text.RegularExpressions;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmSendMail
    {
        private string pendingTemplateName;
        private List<string> attachmentNames;
        private string fromAddress;
        private string footerText;
        private string senderEmail;

        /// <summary>The columns of the e-mail templates table the component reads.</summary>
        private static class SendMail
        {
            public const string TemplateName = QlmPortalApp.TEMPLATE_COL_TITLE;
        }

        /// <summary>The event id of the component's log lines.</summary>
        private static class QlmConst
        {
            public const int QlmSendMail = 1101;
        }

        private Task RenderTemplateAsync(string templateName) => ChargerLeTemplate(templateName);
        private Task SendToIndexAsync(int index) => OnTabChangedAsync(index);
        /// <summary>The editor's ribbon is kept as the editor builds it.</summary>
        private Task ConfigureRibbonAsync(DevExpress.Blazor.Office.IRibbon ribbon) => Task.CompletedTask;

        /// <summary>The editor has loaded its document: the component stops showing it as loading.</summary>
        private Task NotifyRecipientsAsync(DevExpress.Blazor.RichEdit.Document document)
        {
            _isLoadingEditor = false;
            return InvokeAsync(StateHasChanged);
        }
        private Task ProcessActivationAsync() => SendMailAsync();
        private Task ProcessRegistrationAsync() => NotifyVisibilityChanged(false);
        private Task CloseSessionAsync() => InvokeAsync(StateHasChanged);

        /// <summary>After a send: the form forgets the template and attachments it sent.</summary>
        private Task ProcessRenewalAsync()
        {
            pendingTemplateName = string.Empty;
            attachmentNames.Clear();
            return Task.CompletedTask;
        }

        private void LogFailure(string reason) => LogPortalEvent(nameof(QlmSendMail), 1102, QlmServerUtils.QlmApp.EventType.Warning, "Affiliate", "", reason);

        private static string Base64String(string path)
            => File.Exists(path) ? Convert.ToBase64String(File.ReadAllBytes(path)) : string.Empty;

        private static bool IsImageFileUrl(string url)
        {
            string path = url.Split('?')[0];
            return new[] { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".svg", ".webp" }.Any(e => path.EndsWith(e, StringComparison.OrdinalIgnoreCase));
        }

        private sealed class ImageDownload
        {
            public bool Success;
            public string OriginalUrl;
            public string NewSrc;
            public string base64Img;
            public string Method;
            public string ImageId;
        }

        /// <summary>Downloads one linked image and gives its data URI.</summary>
        private async Task<ImageDownload> DownloadImageAsync(HttpClient httpClient, Match match)
        {
            var result = new ImageDownload { OriginalUrl = match.Value, Method = match.Value, ImageId = Path.GetFileName(match.Value.Split('?')[0]) };
            try
            {
                byte[] bytes = await httpClient.GetByteArrayAsync(match.Value);
                result.base64Img = Convert.ToBase64String(bytes);
                result.NewSrc = $"data:{GetMimeType(match.Value)};base64,{result.base64Img}";
                result.Success = true;
            }
            catch (Exception ex)
            {
                LogPortalEvent(nameof(DownloadImageAsync), 1103, QlmServerUtils.QlmApp.EventType.Warning, match.Value, "", ex.Message);
            }
            return result;
        }

        /// <summary>The line-break and link rewriters the template loading hands to Regex.Replace.</summary>
        private string WrapHrefLink(Match match) => "<br/>";

        private sealed class DelegateCache
        {
            public static readonly DelegateCache Instance = new DelegateCache();

            /// <summary>A stylesheet link is kept as it is written.</summary>
            public string WrapPlainLink(Match match) => match.Value;
        }

        /// <summary>No template: clears the editor's document and content, as the caller's failure branch does.</summary>
        private void SyncRichEditorContent()
        {
            HtmlContent = string.Empty;
            ClearDocumentBytes();
        }

        /// <summary>The builder of the template combo box (Razor's type-inference helper for the markup).</summary>
        private static class SendMailBuilders
        {
            public static void CreateDxComboBox_0<TData, TValue>(RenderTreeBuilder b, int seq, int s1, TValue value, int s2, EventCallback<TValue> valueChanged,
                int s3, IEnumerable<TData> data, int s4, bool allowUserInput, int s5, DataGridFilteringMode filteringMode,
                int s6, DataEditorClearButtonDisplayMode clearButton, int s7, bool enabled)
            {
                b.OpenComponent<DxComboBox<TData, TValue>>(seq);
                b.AddComponentParameter(s1, "Value", value);
                b.AddComponentParameter(s2, "ValueChanged", valueChanged);
                b.AddComponentParameter(s3, "Data", data);
                b.AddComponentParameter(s4, "AllowUserInput", allowUserInput);
                b.AddComponentParameter(s5, "FilteringMode", filteringMode);
                b.AddComponentParameter(s6, "ClearButtonDisplayMode", clearButton);
                b.AddComponentParameter(s7, "Enabled", enabled);
                b.CloseComponent();
            }
        }
    }
}
