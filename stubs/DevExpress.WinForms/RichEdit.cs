// Stand-in for DevExpress RichEdit (not served by NuGet): the rich text editor that the e-mail composer (011
// IsOutlook.EmailForm) edits its message in, and the ribbon commands it names. The editor is a plain text box on the
// document's HTML source: a document is loaded from an HTML file, its text is the source without tags, its HTML
// export is the source as edited (images stay as the source gives them, so no URI provider is asked). The ribbon
// command items (XtraRichEdit.UI) are bar items with no command of their own.
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Office.Services;

namespace DevExpress.XtraRichEdit
{
    using DevExpress.XtraRichEdit.API.Native;

    public enum DocumentFormat { Undefined, PlainText, Rtf, Html, OpenXml }
    public enum DocumentCapability { Default, Disabled, Enabled, Hidden }

    public class DocumentCapabilitiesOptions
    {
        public DocumentCapability InlinePictures { get; set; }
    }

    public class DocumentSaveOptions
    {
        public DocumentFormat DefaultFormat { get; set; }
    }

    public class RichEditControlOptions
    {
        public DocumentCapabilitiesOptions DocumentCapabilities { get; } = new DocumentCapabilitiesOptions();
        public DocumentSaveOptions DocumentSaveOptions { get; } = new DocumentSaveOptions();
    }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(DevExpress.Utils.Menu.DXPopupMenu menu) { Menu = menu; }
        public DevExpress.Utils.Menu.DXPopupMenu Menu { get; }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class RichEditControl : UserControl
    {
        private readonly TextBox box = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, AcceptsReturn = true, AcceptsTab = true };

        public RichEditControl()
        {
            Controls.Add(box);
            box.KeyDown += (s, e) => OnKeyDown(e);
            Document = new Document(box);
        }

        public Document Document { get; }
        public RichEditControlOptions Options { get; } = new RichEditControlOptions();
        public object MenuManager { get; set; }
        public DevExpress.Utils.ToolTipController ToolTipController { get; set; }
        public bool ReadOnly { get => box.ReadOnly; set => box.ReadOnly = value; }
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        public void CreateNewDocument()
        {
            box.Text = string.Empty;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right)
            {
                PopupMenuShowing?.Invoke(this, new PopupMenuShowingEventArgs(new DevExpress.Utils.Menu.DXPopupMenu()));
            }
        }
    }
}

namespace DevExpress.XtraRichEdit.API.Native
{
    public class DocumentRange
    {
        public DocumentRange(int start, int length) { Start = start; Length = length; }
        public int Start { get; }
        public int Length { get; }
    }

    public class Document
    {
        private readonly TextBox box;

        public Document(TextBox box) { this.box = box; }

        // The source without its tags, the entities read.
        public string Text => WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(box.Text, "<(script|style)[^>]*>.*?</\\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase), "<[^>]*>", string.Empty));
        public DocumentRange Range => new DocumentRange(0, box.Text.Length);
        public DocumentRange Selection => new DocumentRange(box.SelectionStart, box.SelectionLength);

        public void LoadDocument(string fileName, DocumentFormat format, string sourceUri)
        {
            box.Text = File.ReadAllText(fileName);
        }

        public string GetText(DocumentRange range)
        {
            return box.Text.Substring(range.Start, range.Length);
        }

        public string GetHtmlText(DocumentRange range, IUriProvider provider)
        {
            return GetText(range);
        }
    }
}

namespace DevExpress.XtraRichEdit.Design
{
    public class RepositoryItemRichEditFontSizeEdit : DevExpress.XtraEditors.Repository.RepositoryItem
    {
        public RichEditControl Control { get; set; }
    }

    public class RepositoryItemRichEditStyleEdit : DevExpress.XtraEditors.Repository.RepositoryItem
    {
        public RichEditControl Control { get; set; }
    }
}

namespace DevExpress.XtraRichEdit.Forms.Design
{
    public class RepositoryItemBorderLineStyle : DevExpress.XtraEditors.Repository.RepositoryItem
    {
        public RichEditControl Control { get; set; }
    }

    public class RepositoryItemBorderLineWeight : DevExpress.XtraEditors.Repository.RepositoryItem
    {
        public RichEditControl Control { get; set; }
    }
}

namespace DevExpress.XtraRichEdit.UI
{
    using DevExpress.XtraBars;
    using DevExpress.XtraBars.Ribbon;

    public class RichEditBarController : Component, ISupportInitialize
    {
        public RichEditBarController() { }
        public RichEditBarController(IContainer container) { container?.Add(this); }
        public BarItems BarItems { get; } = new BarItems();
        public RichEditControl Control { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class AddSpacingAfterParagraphItem : BarButtonItem { }
    public class AddSpacingBeforeParagraphItem : BarButtonItem { }
    public class ChangeFontBackColorItem : BarButtonItem { }
    public class ChangeFontColorItem : BarButtonItem { }
    public class ChangeFontHighlightColorItem : ChangeFontBackColorItem { }
    public class ChangeFontNameItem : BarEditItem { }
    public class ChangeFontSizeItem : BarEditItem { }
    public class ChangeParagraphLineSpacingItem : BarSubItem { }
    public class ChangeRangeEditingPermissionsItem : BarButtonItem { }
    public class ChangeSectionColumnsItem : BarSubItem { }
    public class ChangeSectionPageMarginsItem : BarSubItem { }
    public class ChangeSectionPageOrientationItem : BarSubItem { }
    public class ChangeStyleItem : BarEditItem { }
    public class ChangeTableBorderColorItem : BarButtonItem { }
    public class ChangeTableBorderLineStyleItem : BarEditItem { }
    public class ChangeTableBorderLineWeightItem : BarEditItem { }
    public class ChangeTableBordersItem : BarSubItem { }
    public class ChangeTableCellsShadingItem : BarButtonItem { }
    public class ChangeTextCaseItem : BarSubItem { }
    public class ClearFormattingItem : BarButtonItem { }
    public class ClipboardRibbonPageGroup : RibbonPageGroup { }
    public class ClosePageHeaderFooterItem : BarButtonItem { }
    public class CopyItem : BarButtonItem { }
    public class CutItem : BarButtonItem { }
    public class DecreaseIndentItem : BarButtonItem { }
    public class DeleteTableColumnsItem : BarButtonItem { }
    public class DeleteTableElementsItem : BarSubItem { }
    public class DeleteTableItem : BarButtonItem { }
    public class DeleteTableRowsItem : BarButtonItem { }
    public class DocumentViewsRibbonPageGroup : RibbonPageGroup { }
    public class EditPageFooterItem : BarButtonItem { }
    public class EditPageHeaderItem : BarButtonItem { }
    public class EditingRibbonPageGroup : RibbonPageGroup { }
    public class FileNewItem : BarButtonItem { }
    public class FileOpenItem : BarButtonItem { }
    public class FileSaveAsItem : BarButtonItem { }
    public class FileSaveItem : BarButtonItem { }
    public class FindItem : BarButtonItem { }
    public class FontRibbonPageGroup : RibbonPageGroup { }
    public class FontSizeDecreaseItem : BarButtonItem { }
    public class FontSizeIncreaseItem : BarButtonItem { }
    public class GoToNextHeaderFooterItem : BarButtonItem { }
    public class GoToPageFooterItem : BarButtonItem { }
    public class GoToPageHeaderItem : BarButtonItem { }
    public class GoToPreviousHeaderFooterItem : BarButtonItem { }
    public class HeaderFooterRibbonPageGroup : RibbonPageGroup { }
    public class HomeRibbonPage : RibbonPage { }
    public class IllustrationsRibbonPageGroup : RibbonPageGroup { }
    public class IncreaseIndentItem : BarButtonItem { }
    public class InsertBookmarkItem : BarButtonItem { }
    public class InsertHyperlinkItem : BarButtonItem { }
    public class InsertMergeFieldItem : BarButtonItem { }
    public class InsertPageBreakItem : BarButtonItem { }
    public class InsertPageCountItem : BarButtonItem { }
    public class InsertPageNumberItem : BarButtonItem { }
    public class InsertPictureItem : BarButtonItem { }
    public class InsertRibbonPage : RibbonPage { }
    public class InsertSymbolItem : BarButtonItem { }
    public class InsertTableColumnToLeftItem : BarButtonItem { }
    public class InsertTableColumnToRightItem : BarButtonItem { }
    public class InsertTableItem : BarButtonItem { }
    public class InsertTableRowAboveItem : BarButtonItem { }
    public class InsertTableRowBelowItem : BarButtonItem { }
    public class LinksRibbonPageGroup : RibbonPageGroup { }
    public class MakeTextLowerCaseItem : BarButtonItem { }
    public class MakeTextUpperCaseItem : BarButtonItem { }
    public class MergeTableCellsItem : BarButtonItem { }
    public class PageLayoutRibbonPage : RibbonPage { }
    public class PageSetupRibbonPageGroup : RibbonPageGroup { }
    public class PagesRibbonPageGroup : RibbonPageGroup { }
    public class ParagraphRibbonPageGroup : RibbonPageGroup { }
    public class PasteItem : BarButtonItem { }
    public class PrintItem : BarButtonItem { }
    public class PrintPreviewItem : BarButtonItem { }
    public class ProtectDocumentItem : BarButtonItem { }
    public class QuickPrintItem : BarButtonItem { }
    public class RedoItem : BarButtonItem { }
    public class RemoveSpacingAfterParagraphItem : BarButtonItem { }
    public class RemoveSpacingBeforeParagraphItem : BarButtonItem { }
    public class ReplaceItem : BarButtonItem { }
    public class ResetTableCellsAllBordersItem : BarButtonItem { }
    public class SelectTableCellItem : BarButtonItem { }
    public class SelectTableColumnItem : BarButtonItem { }
    public class SelectTableElementsItem : BarSubItem { }
    public class SelectTableItem : BarButtonItem { }
    public class SelectTableRowItem : BarButtonItem { }
    public class SetDoubleParagraphSpacingItem : BarButtonItem { }
    public class SetLandscapePageOrientationItem : BarButtonItem { }
    public class SetModerateSectionPageMarginsItem : BarButtonItem { }
    public class SetNarrowSectionPageMarginsItem : BarButtonItem { }
    public class SetNormalSectionPageMarginsItem : BarButtonItem { }
    public class SetPortraitPageOrientationItem : BarButtonItem { }
    public class SetSectionOneColumnItem : BarButtonItem { }
    public class SetSectionThreeColumnsItem : BarButtonItem { }
    public class SetSectionTwoColumnsItem : BarButtonItem { }
    public class SetSesquialteralParagraphSpacingItem : BarButtonItem { }
    public class SetSingleParagraphSpacingItem : BarButtonItem { }
    public class SetWideSectionPageMarginsItem : BarButtonItem { }
    public class ShowAllFieldCodesItem : BarButtonItem { }
    public class ShowAllFieldResultsItem : BarButtonItem { }
    public class ShowDeleteTableCellsFormItem : BarButtonItem { }
    public class ShowFontFormItem : BarButtonItem { }
    public class ShowInsertTableCellsFormItem : BarButtonItem { }
    public class ShowLineSpacingFormItem : BarButtonItem { }
    public class ShowParagraphFormItem : BarButtonItem { }
    public class ShowRibbonPageGroup : RibbonPageGroup { }
    public class ShowSplitTableCellsForm : BarButtonItem { }
    public class SplitTableItem : BarButtonItem { }
    public class StylesRibbonPageGroup : RibbonPageGroup { }
    public class SwitchToDraftViewItem : BarButtonItem { }
    public class SwitchToPrintLayoutViewItem : BarButtonItem { }
    public class SwitchToSimpleViewItem : BarButtonItem { }
    public class SymbolsRibbonPageGroup : RibbonPageGroup { }
    public class TablesRibbonPageGroup : RibbonPageGroup { }
    public class ToggleBulletedListItem : BarCheckItem { }
    public class ToggleDifferentFirstPageItem : BarCheckItem { }
    public class ToggleDifferentOddAndEvenPagesItem : BarCheckItem { }
    public class ToggleFontBoldItem : BarCheckItem { }
    public class ToggleFontDoubleStrikeoutItem : BarCheckItem { }
    public class ToggleFontDoubleUnderlineItem : BarCheckItem { }
    public class ToggleFontItalicItem : BarCheckItem { }
    public class ToggleFontStrikeoutItem : BarCheckItem { }
    public class ToggleFontSubscriptItem : BarCheckItem { }
    public class ToggleFontSuperscriptItem : BarCheckItem { }
    public class ToggleFontUnderlineItem : BarCheckItem { }
    public class ToggleHeaderFooterLinkToPreviousItem : ToggleLinkToPreviousItem { }
    public class ToggleLinkToPreviousItem : BarCheckItem { }
    public class ToggleMultiLevelListItem : BarCheckItem { }
    public class ToggleNumberingListItem : BarCheckItem { }
    public class ToggleParagraphAlignmentCenterItem : BarCheckItem { }
    public class ToggleParagraphAlignmentJustifyItem : BarCheckItem { }
    public class ToggleParagraphAlignmentLeftItem : BarCheckItem { }
    public class ToggleParagraphAlignmentRightItem : BarCheckItem { }
    public class ToggleShowHorizontalRulerItem : BarCheckItem { }
    public class ToggleShowTableGridLinesItem : BarCheckItem { }
    public class ToggleShowVerticalRulerItem : BarCheckItem { }
    public class ToggleShowWhitespaceItem : BarCheckItem { }
    public class ToggleTableCellsAllBordersItem : BarCheckItem { }
    public class ToggleTableCellsBottomBorderItem : BarCheckItem { }
    public class ToggleTableCellsBottomCenterAlignmentItem : BarCheckItem { }
    public class ToggleTableCellsBottomLeftAlignmentItem : BarCheckItem { }
    public class ToggleTableCellsBottomRightAlignmentItem : BarCheckItem { }
    public class ToggleTableCellsInsideBorderItem : BarCheckItem { }
    public class ToggleTableCellsInsideHorizontalBorderItem : BarCheckItem { }
    public class ToggleTableCellsInsideVerticalBorderItem : BarCheckItem { }
    public class ToggleTableCellsLeftBorderItem : BarCheckItem { }
    public class ToggleTableCellsMiddleCenterAlignmentItem : BarCheckItem { }
    public class ToggleTableCellsMiddleLeftAlignmentItem : BarCheckItem { }
    public class ToggleTableCellsMiddleRightAlignmentItem : BarCheckItem { }
    public class ToggleTableCellsOutsideBorderItem : BarCheckItem { }
    public class ToggleTableCellsRightBorderItem : BarCheckItem { }
    public class ToggleTableCellsTopBorderItem : BarCheckItem { }
    public class ToggleTableCellsTopCenterAlignmentItem : BarCheckItem { }
    public class ToggleTableCellsTopLeftAlignmentItem : BarCheckItem { }
    public class ToggleTableCellsTopRightAlignmentItem : BarCheckItem { }
    public class ToggleTextCaseItem : BarCheckItem { }
    public class ToggleViewMergedDataItem : BarCheckItem { }
    public class UndoItem : BarButtonItem { }
    public class UnprotectDocumentItem : BarButtonItem { }
    public class ViewRibbonPage : RibbonPage { }
    public class ZoomInItem : BarButtonItem { }
    public class ZoomOutItem : BarButtonItem { }
    public class ZoomRibbonPageGroup : RibbonPageGroup { }
}
