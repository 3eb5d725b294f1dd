/*
 * Sets up the send-mail component's starting state and builds its popup, which has a header form
 * (template picker, To, CC, BCC, Subject), a Design/Preview tab strip, an optional status alert
 * and Send/Cancel buttons. Each text box writes its value back into a field through a small
 * setter, and a chosen template goes straight to RenderTemplateAsync. HTML in HtmlContent is
 * converted to DOCX bytes held in attachmentBytes, which is the document the rich editor shows and
 * also the field the editor writes its edits back to. The loading flags (_isLoadingEditor,
 * _isLoadingPreview, _isProcessingTemplate, _isSwitchingTabs) are shared with the rest of the
 * class and decide which overlays, hidden panels and tab styling appear on each render.
 */
using DocumentFormat.OpenXml.InkML;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json.Linq;
using QlmLicenseLib;
using QlmPortalNetCore.Services;
using QlmServerHelper;
using QlmServerUtils;
using System.Data;
using System.Net.Mail;
using static QlmPortalNetCore.Services.LicenseInfoService;

namespace QlmPortalNetCore.Components.Shared {
    public partial class QlmSendMail : ComponentBase, IAsyncDisposable {
        /// <summary>
        /// Gives every string field bound by the form an empty value, plus an empty attachment-name
        /// list and image map, so the first render never passes null text to the CC, BCC or other
        /// bound boxes.
        /// </summary>
        public QlmSendMail()
        {
            pendingTemplateName = string.Empty;
            attachmentNames = new List<string>();
            OriginalTemplateBody = string.Empty;
            OriginalTemplateSubject = string.Empty;
            ImageUrlToBase64 = new Dictionary<string, string>();
            fromAddress = string.Empty;
            CCAddresses = string.Empty;
            BCCAddresses = string.Empty;
            footerText = string.Empty;
            HtmlContent = string.Empty;
            senderEmail = string.Empty;
            mailBody = string.Empty;
            mailTitle = string.Empty;
            // Any nonzero result from BlobArrayReader.GetInt32(1) starts the Design tab behind its
            // loading overlay and adds tabs-disabled to the tab strip's class. A result of 0
            // starts with the editor shown.
            _isLoadingEditor = BlobArrayReader.GetInt32(1) != 0;
            // Each component instance gets its own QlmSendMailUtils over its own new QlmContext, on the licence database (it had
            // none: the mailer's events were never written).
            mailUtils = new QlmSendMailUtils(new QlmContext(QlmPortalApp.GetConnectionString()));
        }
        /// <summary>
        /// Loads HtmlContent into a short-lived server-side rich-text document and saves it as
        /// Office Open XML bytes. Because attachmentBytes is the editor's DocumentContent, the
        /// Design tab shows the converted document on the next render. For example, HtmlContent
        /// "&lt;p&gt;Hi&lt;/p&gt;" becomes a DOCX holding one paragraph "Hi". The assignment
        /// replaces whatever the user had edited in the editor.
        /// </summary>
        private void ConvertHtmlToDocumentBytes()
        {
            // The using declaration disposes the document server when the method returns, after
            // SaveDocument has already produced the byte array.
            using var document = new DevExpress.XtraRichEdit.RichEditDocumentServer();
            document.HtmlText = HtmlContent;           
            attachmentBytes = document.SaveDocument(DevExpress.XtraRichEdit.DocumentFormat.OpenXml);           
        }

        /// <summary>
        /// Performs the same steps as ConvertHtmlToDocumentBytes, so for the same HtmlContent it
        /// yields equivalent DOCX bytes and likewise overwrites any editor edits.
        /// </summary>
        private void RefreshDocumentBytes()
        {
            using var document = new DevExpress.XtraRichEdit.RichEditDocumentServer();
            document.HtmlText = HtmlContent;
            attachmentBytes = document.SaveDocument(DevExpress.XtraRichEdit.DocumentFormat.OpenXml);
        }

        /// <summary>
        /// Performs the same conversion as the two methods above. Any of the three can be used
        /// wherever HtmlContent must be pushed into the editor.
        /// </summary>
        private void SaveHtmlAsDocumentBytes()
        {
            using var document = new DevExpress.XtraRichEdit.RichEditDocumentServer();
            document.HtmlText = HtmlContent;
            attachmentBytes = document.SaveDocument(DevExpress.XtraRichEdit.DocumentFormat.OpenXml);
        }

        /// <summary>
        /// Saves an empty document instead of setting attachmentBytes to null, so the editor is
        /// handed a well-formed empty DOCX rather than no content.
        /// </summary>
        private void ClearDocumentBytes()
        {
            using var document = new DevExpress.XtraRichEdit.RichEditDocumentServer();
            document.HtmlText = string.Empty;
            attachmentBytes = document.SaveDocument(DevExpress.XtraRichEdit.DocumentFormat.OpenXml);
        }

        /// <summary>
        /// IsVisible is not assigned here. The popup's new visibility goes to the parent through
        /// IsVisibleChanged, so whether the popup stays closed depends on the value the parent
        /// passes back in.
        /// </summary>
        private Task NotifyVisibilityChanged(bool visible)
        {
            return IsVisibleChanged.InvokeAsync(visible);
        }

        /// <summary>
        /// The picked template name is not stored in this method. It is handed directly to
        /// RenderTemplateAsync, and the returned task lets the event pipeline await the template
        /// render.
        /// </summary>
        private Task OnTemplateSelected(string value)
        {
            return RenderTemplateAsync(value);
        }

        /// <summary>
        /// The TextChanged handlers for the header boxes use this setter and the three after it.
        /// Each EventCallback is created with this component as receiver, so ComponentBase
        /// re-renders once the field is set and the box shows the stored value.
        /// </summary>
        private void SetToAddresses(string __value)
        {
            ToAddresses = __value;
        }

        private void SetCcAddresses(string __value)
        {
            CCAddresses = __value;
        }

        private void SetBccAddresses(string __value)
        {
            BCCAddresses = __value;
        }

        private void SetSubject(string __value)
        {
            Subject = __value;
        }

        /// <summary>
        /// The editor pushes its current content back through this setter, so attachmentBytes holds
        /// the user's edits as well as converted HTML. Sending code that reads attachmentBytes
        /// therefore sees what the user typed.
        /// </summary>
        private void SetDocumentBytes(byte[] __value)
        {
            attachmentBytes = __value;
        }

        /// <summary>
        /// Reference captures run after a render, so richEditor stays null until the Design tab's
        /// editor has rendered once. Code that calls into the editor must run after that point.
        /// </summary>
        private void SetRichEditorReference(object __value)
        {
            richEditor = (DevExpress.Blazor.RichEdit.DxRichEdit)__value;
        }

        /// <summary>
        /// Renderer sequence numbers (0 to 127) are fixed constants that Blazor uses to diff
        /// successive renders. A new element needs its own number, and numbers must not be reused
        /// between branches, or the diff can mismatch elements.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The whole UI lives inside one popup whose visibility is driven only by the IsVisible
            // parameter. The popup is resizable and draggable, and its minimum width of 900px is
            // below its starting width of 990px.
            __builder.OpenComponent<DevExpress.Blazor.DxPopup>(0);
            __builder.AddComponentParameter(1, "Visible", (bool)(IsVisible));
            __builder.AddComponentParameter(2, "VisibleChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, NotifyVisibilityChanged));
            __builder.AddComponentParameter(3, "HeaderText", ("Send Mail"));
            __builder.AddComponentParameter(4, "Width", ("990px"));
            __builder.AddComponentParameter(5, "MinWidth", ("900px"));
            __builder.AddComponentParameter(6, "Height", ("900px"));
            __builder.AddComponentParameter(7, "ShowCloseButton", (bool)(true));
            __builder.AddComponentParameter(8, "AllowResize", (bool)(true));
            __builder.AddComponentParameter(9, "AllowDrag", (bool)(true));
            __builder.AddComponentParameter(10, "BodyCssClass", ("send-mail-popup-body"));
            // The popup body is built as a template: the header form comes first, then the tab
            // strip, then the alert (only when _message has text), then the footer buttons, all
            // inside one send-mail-content div.
            __builder.AddAttribute(11, "BodyTemplate", 
                (Microsoft.AspNetCore.Components.RenderFragment<DevExpress.Blazor.IPopupElementInfo>)((DevExpress.Blazor.IPopupElementInfo a) => (__builder2) => {
                    __builder2.OpenElement(12, "div");
                    __builder2.AddAttribute(13, "class", ("send-mail-content"));
                    __builder2.AddAttribute(14, "b-ocwbb0zpyk");
                        __builder2.OpenElement(15, "div");
                        __builder2.AddAttribute(16, "class", ("send-mail-header"));
                        __builder2.AddAttribute(17, "b-ocwbb0zpyk");
                            // The form layout splits rows into 12 columns. Template spans 12 and
                            // takes a full row, To (6) plus CC (3) plus BCC (3) fill the next row
                            // exactly, and Subject spans 12 again.
                            __builder2.OpenComponent<DevExpress.Blazor.DxFormLayout>(18);
                            __builder2.AddComponentParameter(19, "CssClass", ("send-mail-form"));
                                __builder2.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                                        __builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(21);
                                        __builder3.AddComponentParameter(22, "Caption", ("Template"));
                                        __builder3.AddComponentParameter(23, "ColSpanMd", (int)(12));
                                        __builder3.AddAttribute(24, "Template", 
                                            (Microsoft.AspNetCore.Components.RenderFragment<object>)((object templateContext) => (__builder4) => {
                                                // The template combo box is built by the
                                                // SendMailBuilders helper from the value
                                                // SelectedTemplate, the OnTemplateSelected callback
                                                // and the Templates list. Items are filtered by
                                                // "contains" matching, and a clear button is
                                                // displayed automatically. The numbers 25 to 32
                                                // interleaved with the arguments are the sequence
                                                // numbers the helper writes each attribute under.
                                                SendMailBuilders.CreateDxComboBox_0<string, string>(__builder4, 25, 26, SelectedTemplate, 27, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, OnTemplateSelected), 28, Templates, 29, (bool)(true), 30, DevExpress.Blazor.DataGridFilteringMode.Contains, 31, DevExpress.Blazor.DataEditorClearButtonDisplayMode.Auto, 32, (bool)(true));
                                            })
                                        );
                                        __builder3.CloseComponent();
                                        __builder3.AddMarkupContent(33, "\r\n                    ");

                                        __builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(34);
                                        __builder3.AddComponentParameter(35, "Caption", ("To"));
                                        __builder3.AddComponentParameter(36, "ColSpanMd", (int)(6));
                                        __builder3.AddAttribute(37, "Template", 
                                            (Microsoft.AspNetCore.Components.RenderFragment<object>)((object toContext) => (__builder4) => {
                                                __builder4.OpenComponent<DevExpress.Blazor.DxTextBox>(38);
                                                __builder4.AddComponentParameter(39, "Text", (string)(ToAddresses));
                                                __builder4.AddComponentParameter(40, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, SetToAddresses));
                                                // The expression hands the text box the bound member
                                                // itself, alongside Text and TextChanged, as two-way
                                                // binding of a DevExpress editor expects. The CC,
                                                // BCC and Subject boxes below follow the same
                                                // pattern.
                                                __builder4.AddComponentParameter(41, "TextExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(() => ToAddresses));
                                                __builder4.CloseComponent();
                                            })
                                        );
                                        __builder3.CloseComponent();
                                        __builder3.AddMarkupContent(42, "\r\n                    ");
                                        __builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(43);
                                        __builder3.AddComponentParameter(44, "Caption", ("CC"));
                                        __builder3.AddComponentParameter(45, "ColSpanMd", (int)(3));
                                        __builder3.AddAttribute(46, "Template", 
                                            (Microsoft.AspNetCore.Components.RenderFragment<object>)((object ccContext) => (__builder4) => {
                                                __builder4.OpenComponent<DevExpress.Blazor.DxTextBox>(47);
                                                __builder4.AddComponentParameter(48, "Text", (string)(CCAddresses));
                                                __builder4.AddComponentParameter(49, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, SetCcAddresses));
                                                __builder4.AddComponentParameter(50, "TextExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(() => CCAddresses));
                                                __builder4.CloseComponent();
                                            })
                                        );
                                        __builder3.CloseComponent();
                                        __builder3.AddMarkupContent(51, "\r\n                    ");
                                        __builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(52);
                                        __builder3.AddComponentParameter(53, "Caption", ("BCC"));
                                        __builder3.AddComponentParameter(54, "ColSpanMd", (int)(3));
                                        __builder3.AddAttribute(55, "Template", 
                                            (Microsoft.AspNetCore.Components.RenderFragment<object>)((object bccContext) => (__builder4) => {
                                                __builder4.OpenComponent<DevExpress.Blazor.DxTextBox>(56);
                                                __builder4.AddComponentParameter(57, "Text", (string)(BCCAddresses));
                                                __builder4.AddComponentParameter(58, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, SetBccAddresses));
                                                __builder4.AddComponentParameter(59, "TextExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(() => BCCAddresses));
                                                __builder4.CloseComponent();
                                            })
                                        );
                                        __builder3.CloseComponent();
                                        __builder3.AddMarkupContent(60, "\r\n                    ");
                                        __builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(61);
                                        __builder3.AddComponentParameter(62, "Caption", ("Subject"));
                                        __builder3.AddComponentParameter(63, "ColSpanMd", (int)(12));
                                        __builder3.AddAttribute(64, "Template", 
                                            (Microsoft.AspNetCore.Components.RenderFragment<object>)((object subjectContext) => (__builder4) => {
                                                __builder4.OpenComponent<DevExpress.Blazor.DxTextBox>(65);
                                                __builder4.AddComponentParameter(66, "Text", (string)(Subject));
                                                __builder4.AddComponentParameter(67, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, SetSubject));
                                                __builder4.AddComponentParameter(68, "TextExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(() => Subject));
                                                __builder4.CloseComponent();
                                            })
                                        );                                  
                                        __builder3.CloseComponent();
                                })
                            );
                            __builder2.CloseComponent();
                        __builder2.CloseElement();

                        __builder2.AddMarkupContent(69, "\r\n\r\n            \r\n            ");
                        __builder2.OpenElement(70, "div");
                        __builder2.AddAttribute(71, "class", ("send-mail-tabs-container"));
                        __builder2.AddAttribute(72, "b-ocwbb0zpyk");
                            __builder2.OpenComponent<DevExpress.Blazor.DxTabs>(73);
                            // Tab indexes follow the order of the pages below: 0 is Design and 1
                            // is Preview. ActiveEditorTab is not changed here. The requested index
                            // goes to SendToIndexAsync, which decides whether and how the switch
                            // happens.
                            __builder2.AddComponentParameter(74, "ActiveTabIndex", (int)(ActiveEditorTab));
                            __builder2.AddComponentParameter(75, "ActiveTabIndexChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, SendToIndexAsync));
                            // If any of the three busy flags is set, the class becomes
                            // "send-mail-tabs tabs-disabled"; with all three false it is just
                            // "send-mail-tabs". Only the CSS class changes here, and the tabs
                            // still raise ActiveTabIndexChanged.
                            __builder2.AddComponentParameter(76, "CssClass", ("send-mail-tabs" + (_isLoadingEditor || _isLoadingPreview || _isSwitchingTabs ? " tabs-disabled" : "")));
                            __builder2.AddAttribute(77, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                                    __builder3.OpenComponent<DevExpress.Blazor.DxTabPage>(78);
                                    __builder3.AddComponentParameter(79, "Text", ("Design"));
                                        __builder3.AddAttribute(80, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                                                __builder4.OpenElement(81, "div");
                                                __builder4.AddAttribute(82, "class", ("tab-page-content"));
                                                __builder4.AddAttribute(83, "b-ocwbb0zpyk");
                                                // While a template is being processed or the editor
                                                // is loading, a spinner overlay is drawn over the
                                                // Design page.
                                                if (_isProcessingTemplate || _isLoadingEditor) {
                                                    __builder4.AddMarkupContent(84, "<div class=\"editor-loading-overlay\" b-ocwbb0zpyk><div class=\"loading-spinner\" b-ocwbb0zpyk></div>\r\n                                    <span class=\"loading-text\" b-ocwbb0zpyk>Loading...</span></div>");
                                                }
                                                    __builder4.OpenElement(85, "div");
                                                    // The editor is hidden with a CSS class rather than
                                                    // left out of the tree. The DxRichEdit instance, its
                                                    // loaded document and the richEditor reference
                                                    // therefore survive every loading phase instead of
                                                    // being recreated.
                                                    __builder4.AddAttribute(86, "class", (_isProcessingTemplate || _isLoadingEditor ? "editor-hidden" : ""));
                                                    __builder4.AddAttribute(87, "b-ocwbb0zpyk");
                                                        __builder4.OpenComponent<DevExpress.Blazor.RichEdit.DxRichEdit>(88);
                                                        __builder4.AddComponentParameter(89, "RibbonVisible", (bool)(true));
                                                        __builder4.AddComponentParameter(90, "ToolbarVisible", ("false"));
                                                        __builder4.AddComponentParameter(91, "CssClass", ("rich-editor"));
                                                        // ConfigureRibbonAsync receives the ribbon to adjust
                                                        // before display, and NotifyRecipientsAsync runs
                                                        // each time the editor reports that a document has
                                                        // loaded, including after attachmentBytes is
                                                        // replaced.
                                                        __builder4.AddComponentParameter(92, "CustomizeRibbon", (Microsoft.AspNetCore.Components.EventCallback<DevExpress.Blazor.Office.IRibbon>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<DevExpress.Blazor.Office.IRibbon>(this, ConfigureRibbonAsync)));
                                                        __builder4.AddComponentParameter(93, "DocumentLoaded", (Microsoft.AspNetCore.Components.EventCallback<DevExpress.Blazor.RichEdit.Document>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<DevExpress.Blazor.RichEdit.Document>(this, NotifyRecipientsAsync)));
                                                        // This pair binds attachmentBytes both ways. New
                                                        // bytes from a conversion method reach the editor on
                                                        // the next render, and the editor's edits come back
                                                        // through SetDocumentBytes.
                                                        __builder4.AddComponentParameter(94, "DocumentContent", (byte[])(attachmentBytes));
                                                        __builder4.AddComponentParameter(95, "DocumentContentChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<byte[]>(this, SetDocumentBytes));
                                                        __builder4.AddComponentReferenceCapture(96, SetRichEditorReference);
                                                        __builder4.CloseComponent();
                                                    __builder4.CloseElement();
                                                __builder4.CloseElement();
                                        })
                                    );
                                    __builder3.CloseComponent();
                                    __builder3.AddMarkupContent(97, "\r\n                    ");
                                    __builder3.OpenComponent<DevExpress.Blazor.DxTabPage>(98);
                                    __builder3.AddComponentParameter(99, "Text", ("Preview"));
                                        __builder3.AddAttribute(100, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                                                __builder4.OpenElement(101, "div");
                                                __builder4.AddAttribute(102, "class", ("tab-page-content"));
                                                __builder4.AddAttribute(103, "b-ocwbb0zpyk");
                                                // The Preview page shows its own overlay driven only
                                                // by _isLoadingPreview, independent of the Design
                                                // page's flags.
                                                if (_isLoadingPreview) {
                                                    __builder4.AddMarkupContent(104, "<div class=\"editor-loading-overlay\" b-ocwbb0zpyk><div class=\"loading-spinner\" b-ocwbb0zpyk></div>\r\n                                    <span class=\"loading-text\" b-ocwbb0zpyk>Loading...</span></div>");
                                                }
                                                    __builder4.OpenElement(105, "div");
                                                    // The class is "preview-area editor-hidden" while
                                                    // the preview loads and "preview-area " otherwise.
                                                    // The trailing space does not affect styling.
                                                    __builder4.AddAttribute(106, "class", ("preview-area " + (_isLoadingPreview ? "editor-hidden" : "")));
                                                    __builder4.AddAttribute(107, "b-ocwbb0zpyk");
                                                    // The preview div has no child content in the render
                                                    // tree. Its ElementReference is captured into
                                                    // previewDiv so other code can reach the element
                                                    // after render.
                                                    __builder4.AddElementReferenceCapture(108, 
                                                        (__value) => {
	                                                    previewDiv = __value;
                                                    });
                                                    __builder4.CloseElement();
                                                __builder4.CloseElement();
                                        })
                                    );
                                    __builder3.CloseComponent();
                            })
                            );
                            __builder2.CloseComponent();
                        __builder2.CloseElement();
                        // The alert appears only when _message is non-empty. _isError chooses the
                        // danger style for true and the success style for false, so clearing
                        // _message is what hides the alert.
                        if (!string.IsNullOrEmpty(_message))
                        {
                            __builder2.OpenElement(109, "div");
                            __builder2.AddAttribute(110, "class", (_isError ? "alert alert-danger" : "alert alert-success"));
                            __builder2.AddAttribute(111, "role", "alert");
                            __builder2.AddAttribute(112, "b-ocwbb0zpyk");
                            __builder2.AddContent(113, (string)(_message));
                            __builder2.CloseElement();
                        }
                        __builder2.OpenElement(114, "div");
                        __builder2.AddAttribute(115, "class", ("popup-footer"));
                        __builder2.AddAttribute(116, "b-ocwbb0zpyk");
                            __builder2.OpenComponent<DevExpress.Blazor.DxButton>(117);
                            __builder2.AddComponentParameter(118, "Text", ("Send"));
                            __builder2.AddComponentParameter(119, "RenderStyle", (DevExpress.Blazor.ButtonRenderStyle)(DevExpress.Blazor.ButtonRenderStyle.Primary));
                            // Send's click runs ProcessActivationAsync. These handlers, not the
                            // button text, decide what happens when the buttons are pressed.
                            __builder2.AddComponentParameter(120, "Click", (Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ProcessActivationAsync)));
                            __builder2.AddComponentParameter(121, "CssClass", ("footer-btn send-btn"));
                            __builder2.CloseComponent();
                            __builder2.AddMarkupContent(122, "\r\n                ");
                            __builder2.OpenComponent<DevExpress.Blazor.DxButton>(123);
                            __builder2.AddComponentParameter(124, "Text", ("Cancel"));
                            __builder2.AddComponentParameter(125, "RenderStyle", (DevExpress.Blazor.ButtonRenderStyle)(DevExpress.Blazor.ButtonRenderStyle.Secondary));
                            // Cancel's click runs ProcessRegistrationAsync, and the mouse event
                            // arguments are passed through to it unchanged.
                            __builder2.AddComponentParameter(126, "Click", (Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ProcessRegistrationAsync)));
                            __builder2.AddComponentParameter(127, "CssClass", ("footer-btn cancel-btn"));
                            __builder2.CloseComponent();
                        __builder2.CloseElement();
                    __builder2.CloseElement();
                })
            );
            __builder.CloseComponent();
        }
    }
}
