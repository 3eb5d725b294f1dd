// Stand-in for DevExpress RichEdit (DevExpress.Blazor.RichEdit and DevExpress.XtraRichEdit; not served by NuGet): the
// mail editor of part 014. The stand-in keeps a document as HTML: its "OpenXml" bytes are the document's HTML in
// UTF-8 (no Word file is made or read), so a document saved by one side loads in the other. The editor renders an
// HTML text area and hands every edit back (DocumentContentChanged).
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using DevExpress.Blazor.Office;

namespace DevExpress.Blazor.Office
{
    public interface IRibbon
    {
        IList<string> Tabs { get; }
    }

    public class Ribbon : IRibbon
    {
        public IList<string> Tabs { get; } = new List<string> { "File", "Home", "Insert", "PageLayout", "MailMerge", "View" };
    }
}

namespace DevExpress.Blazor.RichEdit
{
    public enum DocumentFormat { Undefined, PlainText, Rtf, Html, OpenXml }

    public static class RichEditRibbonTabNames
    {
        public const string File = "File";
        public const string MailMerge = "MailMerge";
    }

    /// <summary>The document the editor loaded.</summary>
    public class Document
    {
        public Document(byte[] content) { Content = content ?? Array.Empty<byte>(); }
        public byte[] Content { get; }
    }

    public class DxRichEdit : DxComponentBase
    {
        [Parameter] public bool RibbonVisible { get; set; }
        [Parameter] public object ToolbarVisible { get; set; }
        [Parameter] public byte[] DocumentContent { get; set; }
        [Parameter] public EventCallback<byte[]> DocumentContentChanged { get; set; }
        [Parameter] public EventCallback<IRibbon> CustomizeRibbon { get; set; }
        [Parameter] public EventCallback<Document> DocumentLoaded { get; set; }
        private byte[] loaded;
        private readonly Ribbon ribbon = new Ribbon();

        protected override async Task OnInitializedAsync() => await CustomizeRibbon.InvokeAsync(ribbon);

        protected override async Task OnParametersSetAsync()
        {
            if (!ReferenceEquals(DocumentContent, loaded))
            {
                loaded = DocumentContent;
                await DocumentLoaded.InvokeAsync(new Document(DocumentContent));
            }
        }

        public Task<byte[]> ExportDocumentAsync(DocumentFormat format) => Task.FromResult(DocumentContent ?? Array.Empty<byte>());

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            AddCommonAttributes(b, 1, "dxbl-richedit");
            if (RibbonVisible)
            {
                b.OpenElement(20, "div");
                b.AddAttribute(21, "class", "dxbl-ribbon");
                b.AddContent(22, string.Join(" | ", ribbon.Tabs));
                b.CloseElement();
            }
            b.OpenElement(30, "textarea");
            b.AddAttribute(31, "value", Encoding.UTF8.GetString(DocumentContent ?? Array.Empty<byte>()));
            b.AddAttribute(32, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
            {
                DocumentContent = Encoding.UTF8.GetBytes(e.Value?.ToString() ?? "");
                loaded = DocumentContent;
                return DocumentContentChanged.InvokeAsync(DocumentContent);
            }));
            b.CloseElement();
            b.CloseElement();
        }
    }
}

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat { Undefined, PlainText, Rtf, Html, OpenXml }

    /// <summary>A document held as HTML; LoadDocument/SaveDocument read and write it as UTF-8 bytes.</summary>
    public class RichEditDocumentServer : IDisposable
    {
        public string HtmlText { get; set; } = string.Empty;
        public string Text
        {
            get => System.Text.RegularExpressions.Regex.Replace(HtmlText ?? "", "<[^>]+>", string.Empty);
            set => HtmlText = System.Net.WebUtility.HtmlEncode(value ?? "");
        }

        public void LoadDocument(byte[] bytes, DocumentFormat format)
        {
            string text = Encoding.UTF8.GetString(bytes ?? Array.Empty<byte>());
            if (format == DocumentFormat.PlainText) Text = text; else HtmlText = text;
        }

        public byte[] SaveDocument(DocumentFormat format) => Encoding.UTF8.GetBytes(format == DocumentFormat.PlainText ? Text : HtmlText ?? "");
        public void Dispose() { }
    }
}
