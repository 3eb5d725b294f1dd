/*
 * Implements a ribbon-based email composer form with a rich-text body editor, recipient and
 * subject fields, and template, contact and account selectors. The form can be built two ways:
 * from a list of data rows and columns, or from a plain recipients string. Either way the
 * constructor creates a QlmEmailer that holds the sending configuration, runs InitializeComponent,
 * and records the default account provider and the HTML editor text. The row-based constructor
 * copies its BCC and one-per-customer flags into two ribbon check items, and the BccUserGroupOwner
 * and SendOnePerCustomer properties read those items back. The recipients-based constructor fills
 * the To box and works out whether it holds more than one address. A context-menu hook on the body
 * editor enables the insert-symbols entries and makes them type the current selection back in as
 * keystrokes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Ribbon;
using QlmUtils;
using IsUtils;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraRichEdit;

namespace IsOutlook
{
    public partial class EmailForm : RibbonForm
    {
        private const string HtmlExtension = ".html";
        private const string FormVersionKey = "EmailForm2007";

        private bool isBusy;
        /// <summary>
        /// Sending engine for this form, created once per constructor from the parameters passed
        /// in. The row-based constructor creates it before InitializeComponent; the
        /// recipients-based one creates it afterwards, because that path then reads and writes the
        /// To box.
        /// </summary>
        QlmEmailer emailer;
        private SplashScreenManager splashManager;
        /// <summary>
        /// Only the recipients-based constructor sets this, to the same value as
        /// emailer.MultipleRecipients: true when the To text splits into more than one address. The
        /// row-based constructor leaves it false.
        /// </summary>
        private bool isSending;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Designer-managed ribbon, editor and layout controls. Code in this file reads them only
        /// after InitializeComponent has run in the constructor.
        /// </summary>
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar statusBar;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.Label headerLabel1;
        private System.Windows.Forms.Label headerLabel2;
        private System.Windows.Forms.Label headerLabel3;
        private System.Windows.Forms.Label headerLabel4;
        private System.Windows.Forms.Label headerLabel5;
        private System.Windows.Forms.Label headerLabel6;
        private System.Windows.Forms.Label headerLabel7;
        private DevExpress.XtraRichEdit.UI.FileNewItem fileNewItem;
        private DevExpress.XtraRichEdit.UI.FileOpenItem fileOpenItem;
        private DevExpress.XtraRichEdit.UI.FileSaveItem fileSaveItem;
        private DevExpress.XtraRichEdit.UI.FileSaveAsItem fileSaveAsItem;
        private DevExpress.XtraRichEdit.UI.QuickPrintItem quickPrintItem;
        private DevExpress.XtraRichEdit.UI.PrintItem printItem;
        private DevExpress.XtraRichEdit.UI.PrintPreviewItem printPreviewItem;
        private DevExpress.XtraRichEdit.UI.UndoItem undoItem;
        private DevExpress.XtraRichEdit.UI.RedoItem redoItem;
        private DevExpress.XtraRichEdit.UI.CutItem cutItem;
        private DevExpress.XtraRichEdit.UI.CopyItem copyItem;
        private DevExpress.XtraRichEdit.UI.PasteItem pasteItem;
        private DevExpress.XtraRichEdit.UI.ChangeFontNameItem changeFontNameItem;
        private DevExpress.XtraEditors.Repository.RepositoryItemFontEdit fontNameEdit;
        private DevExpress.XtraRichEdit.UI.ChangeFontSizeItem changeFontSizeItem;
        private DevExpress.XtraRichEdit.Design.RepositoryItemRichEditFontSizeEdit fontSizeEdit;
        private DevExpress.XtraRichEdit.UI.ChangeFontColorItem changeFontColorItem;
        private DevExpress.XtraRichEdit.UI.ChangeFontBackColorItem changeFontBackColorItem;
        private DevExpress.XtraRichEdit.UI.ToggleFontBoldItem toggleFontBoldItem;
        private DevExpress.XtraRichEdit.UI.ToggleFontItalicItem toggleFontItalicItem;
        private DevExpress.XtraRichEdit.UI.ToggleFontUnderlineItem toggleFontUnderlineItem;
        private DevExpress.XtraRichEdit.UI.ToggleFontDoubleUnderlineItem toggleFontDoubleUnderlineItem;
        private DevExpress.XtraRichEdit.UI.ToggleFontStrikeoutItem toggleFontStrikeoutItem;
        private DevExpress.XtraRichEdit.UI.ToggleFontDoubleStrikeoutItem toggleFontDoubleStrikeoutItem;
        private DevExpress.XtraRichEdit.UI.ToggleFontSuperscriptItem toggleFontSuperscriptItem;
        private DevExpress.XtraRichEdit.UI.ToggleFontSubscriptItem toggleFontSubscriptItem;
        private DevExpress.XtraRichEdit.UI.ChangeTextCaseItem changeTextCaseItem;
        private DevExpress.XtraRichEdit.UI.MakeTextUpperCaseItem makeTextUpperCaseItem;
        private DevExpress.XtraRichEdit.UI.MakeTextLowerCaseItem makeTextLowerCaseItem;
        private DevExpress.XtraRichEdit.UI.ToggleTextCaseItem toggleTextCaseItem;
        private DevExpress.XtraRichEdit.UI.FontSizeIncreaseItem fontSizeIncreaseItem;
        private DevExpress.XtraRichEdit.UI.FontSizeDecreaseItem fontSizeDecreaseItem;
        private DevExpress.XtraRichEdit.UI.ClearFormattingItem clearFormattingItem;
        private DevExpress.XtraRichEdit.UI.ShowFontFormItem showFontFormItem;
        private DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentLeftItem toggleAlignLeftItem;
        private DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentCenterItem toggleAlignCenterItem;
        private DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentRightItem toggleAlignRightItem;
        private DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentJustifyItem toggleAlignJustifyItem;
        private DevExpress.XtraRichEdit.UI.ChangeParagraphLineSpacingItem changeLineSpacingItem;
        private DevExpress.XtraRichEdit.UI.SetSingleParagraphSpacingItem setSingleSpacingItem;
        private DevExpress.XtraRichEdit.UI.SetSesquialteralParagraphSpacingItem setSesquialteralSpacingItem;
        private DevExpress.XtraRichEdit.UI.SetDoubleParagraphSpacingItem setDoubleSpacingItem;
        private DevExpress.XtraRichEdit.UI.ShowLineSpacingFormItem showLineSpacingFormItem;
        private DevExpress.XtraRichEdit.UI.AddSpacingBeforeParagraphItem addSpacingBeforeItem;
        private DevExpress.XtraRichEdit.UI.RemoveSpacingBeforeParagraphItem removeSpacingBeforeItem;
        private DevExpress.XtraRichEdit.UI.AddSpacingAfterParagraphItem addSpacingAfterItem;
        private DevExpress.XtraRichEdit.UI.RemoveSpacingAfterParagraphItem removeSpacingAfterItem;
        private DevExpress.XtraRichEdit.UI.ToggleBulletedListItem toggleBulletedListItem;
        private DevExpress.XtraRichEdit.UI.ToggleNumberingListItem toggleNumberingListItem;
        private DevExpress.XtraRichEdit.UI.ToggleMultiLevelListItem toggleMultiLevelListItem;
        private DevExpress.XtraRichEdit.UI.DecreaseIndentItem decreaseIndentItem;
        private DevExpress.XtraRichEdit.UI.IncreaseIndentItem increaseIndentItem;
        private DevExpress.XtraRichEdit.UI.ToggleShowWhitespaceItem toggleShowWhitespaceItem;
        private DevExpress.XtraRichEdit.UI.ShowParagraphFormItem showParagraphFormItem;
        private DevExpress.XtraRichEdit.UI.ChangeStyleItem changeStyleItem;
        private DevExpress.XtraRichEdit.Design.RepositoryItemRichEditStyleEdit styleEdit;
        private DevExpress.XtraRichEdit.UI.FindItem findItem;
        private DevExpress.XtraRichEdit.UI.ReplaceItem replaceItem;
        private DevExpress.XtraRichEdit.UI.InsertPageBreakItem insertPageBreakItem;
        private DevExpress.XtraRichEdit.UI.InsertTableItem insertTableItem;
        private DevExpress.XtraRichEdit.UI.InsertPictureItem insertPictureItem;
        private DevExpress.XtraRichEdit.UI.InsertBookmarkItem insertBookmarkItem;
        private DevExpress.XtraRichEdit.UI.InsertHyperlinkItem insertHyperlinkItem;
        private DevExpress.XtraRichEdit.UI.EditPageHeaderItem editPageHeaderItem;
        private DevExpress.XtraRichEdit.UI.EditPageFooterItem editPageFooterItem;
        private DevExpress.XtraRichEdit.UI.InsertPageNumberItem insertPageNumberItem;
        private DevExpress.XtraRichEdit.UI.InsertPageCountItem insertPageCountItem;
        private DevExpress.XtraRichEdit.UI.InsertSymbolItem insertSymbolItem;
        private DevExpress.XtraRichEdit.UI.ChangeSectionPageMarginsItem changeSectionMarginsItem;
        private DevExpress.XtraRichEdit.UI.SetNormalSectionPageMarginsItem setNormalMarginsItem;
        private DevExpress.XtraRichEdit.UI.SetNarrowSectionPageMarginsItem setNarrowMarginsItem;
        private DevExpress.XtraRichEdit.UI.SetModerateSectionPageMarginsItem setModerateMarginsItem;
        private DevExpress.XtraRichEdit.UI.SetWideSectionPageMarginsItem setWideMarginsItem;
        private DevExpress.XtraRichEdit.UI.ChangeSectionPageOrientationItem changeSectionOrientationItem;
        private DevExpress.XtraRichEdit.UI.SetPortraitPageOrientationItem setPortraitItem;
        private DevExpress.XtraRichEdit.UI.SetLandscapePageOrientationItem setLandscapeItem;
        private DevExpress.XtraRichEdit.UI.ChangeSectionColumnsItem changeSectionColumnsItem;
        private DevExpress.XtraRichEdit.UI.SetSectionOneColumnItem setOneColumnItem;
        private DevExpress.XtraRichEdit.UI.SetSectionTwoColumnsItem setTwoColumnsItem;
        private DevExpress.XtraRichEdit.UI.SetSectionThreeColumnsItem setThreeColumnsItem;
        private DevExpress.XtraRichEdit.UI.InsertMergeFieldItem insertMergeFieldItem;
        private DevExpress.XtraRichEdit.UI.ShowAllFieldCodesItem showAllFieldCodesItem;
        private DevExpress.XtraRichEdit.UI.ShowAllFieldResultsItem showAllFieldResultsItem;
        private DevExpress.XtraRichEdit.UI.ToggleViewMergedDataItem toggleViewMergedDataItem;
        private DevExpress.XtraRichEdit.UI.SwitchToSimpleViewItem switchToSimpleViewItem;
        private DevExpress.XtraRichEdit.UI.SwitchToDraftViewItem switchToDraftViewItem;
        private DevExpress.XtraRichEdit.UI.SwitchToPrintLayoutViewItem switchToPrintLayoutItem;
        private DevExpress.XtraRichEdit.UI.ToggleShowHorizontalRulerItem toggleHorizontalRulerItem;
        private DevExpress.XtraRichEdit.UI.ToggleShowVerticalRulerItem toggleVerticalRulerItem;
        private DevExpress.XtraRichEdit.UI.ZoomOutItem zoomOutItem;
        private DevExpress.XtraRichEdit.UI.ZoomInItem zoomInItem;
        private DevExpress.XtraRichEdit.UI.GoToPageHeaderItem goToPageHeaderItem;
        private DevExpress.XtraRichEdit.UI.GoToPageFooterItem goToPageFooterItem;
        private DevExpress.XtraRichEdit.UI.GoToNextHeaderFooterItem goToNextHeaderFooterItem;
        private DevExpress.XtraRichEdit.UI.GoToPreviousHeaderFooterItem goToPreviousHeaderFooterItem;
        private DevExpress.XtraRichEdit.UI.ToggleLinkToPreviousItem toggleLinkToPreviousItem;
        private DevExpress.XtraRichEdit.UI.ToggleDifferentFirstPageItem toggleDifferentFirstPageItem;
        private DevExpress.XtraRichEdit.UI.ToggleDifferentOddAndEvenPagesItem toggleDifferentOddEvenItem;
        private DevExpress.XtraRichEdit.UI.ClosePageHeaderFooterItem closeHeaderFooterItem;
        private DevExpress.XtraRichEdit.UI.ChangeTableCellsShadingItem changeTableCellsShadingItem;
        private DevExpress.XtraRichEdit.UI.ChangeTableBordersItem changeTableBordersItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsBottomBorderItem toggleCellBottomBorderItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsTopBorderItem toggleCellTopBorderItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsLeftBorderItem toggleCellLeftBorderItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsRightBorderItem toggleCellRightBorderItem;
        private DevExpress.XtraRichEdit.UI.ResetTableCellsAllBordersItem resetCellAllBordersItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsAllBordersItem toggleCellAllBordersItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsOutsideBorderItem toggleCellOutsideBorderItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsInsideBorderItem toggleCellInsideBorderItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsInsideHorizontalBorderItem toggleCellInsideHorizontalBorderItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsInsideVerticalBorderItem toggleCellInsideVerticalBorderItem;
        private DevExpress.XtraRichEdit.UI.ToggleShowTableGridLinesItem toggleTableGridLinesItem;
        private DevExpress.XtraRichEdit.UI.ChangeTableBorderLineStyleItem changeBorderLineStyleItem;
        private DevExpress.XtraRichEdit.Forms.Design.RepositoryItemBorderLineStyle borderLineStyleEdit;
        private DevExpress.XtraRichEdit.UI.ChangeTableBorderLineWeightItem changeBorderLineWeightItem;
        private DevExpress.XtraRichEdit.Forms.Design.RepositoryItemBorderLineWeight borderLineWeightEdit;
        private DevExpress.XtraRichEdit.UI.ChangeTableBorderColorItem changeBorderColorItem;
        private DevExpress.XtraRichEdit.UI.SelectTableElementsItem selectTableElementsItem;
        private DevExpress.XtraRichEdit.UI.SelectTableCellItem selectTableCellItem;
        private DevExpress.XtraRichEdit.UI.SelectTableColumnItem selectTableColumnItem;
        private DevExpress.XtraRichEdit.UI.SelectTableRowItem selectTableRowItem;
        private DevExpress.XtraRichEdit.UI.SelectTableItem selectTableItem;
        private DevExpress.XtraRichEdit.UI.DeleteTableElementsItem deleteTableElementsItem;
        private DevExpress.XtraRichEdit.UI.ShowDeleteTableCellsFormItem showDeleteTableCellsFormItem;
        private DevExpress.XtraRichEdit.UI.DeleteTableColumnsItem deleteTableColumnsItem;
        private DevExpress.XtraRichEdit.UI.DeleteTableRowsItem deleteTableRowsItem;
        private DevExpress.XtraRichEdit.UI.DeleteTableItem deleteTableItem;
        private DevExpress.XtraRichEdit.UI.InsertTableRowAboveItem insertRowAboveItem;
        private DevExpress.XtraRichEdit.UI.InsertTableRowBelowItem insertRowBelowItem;
        private DevExpress.XtraRichEdit.UI.InsertTableColumnToLeftItem insertColumnToLeftItem;
        private DevExpress.XtraRichEdit.UI.InsertTableColumnToRightItem insertColumnToRightItem;
        private DevExpress.XtraRichEdit.UI.ShowInsertTableCellsFormItem showInsertTableCellsFormItem;
        private DevExpress.XtraRichEdit.UI.MergeTableCellsItem mergeTableCellsItem;
        private DevExpress.XtraRichEdit.UI.ShowSplitTableCellsForm showSplitTableCellsForm;
        private DevExpress.XtraRichEdit.UI.SplitTableItem splitTableItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsTopLeftAlignmentItem alignCellTopLeftItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsTopCenterAlignmentItem alignCellTopCenterItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsTopRightAlignmentItem alignCellTopRightItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsMiddleLeftAlignmentItem alignCellMiddleLeftItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsMiddleCenterAlignmentItem alignCellMiddleCenterItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsMiddleRightAlignmentItem alignCellMiddleRightItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsBottomLeftAlignmentItem alignCellBottomLeftItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsBottomCenterAlignmentItem alignCellBottomCenterItem;
        private DevExpress.XtraRichEdit.UI.ToggleTableCellsBottomRightAlignmentItem alignCellBottomRightItem;
        private DevExpress.XtraRichEdit.UI.ProtectDocumentItem protectDocumentItem;
        private DevExpress.XtraRichEdit.UI.ChangeRangeEditingPermissionsItem changeEditingPermissionsItem;
        private DevExpress.XtraRichEdit.UI.UnprotectDocumentItem unprotectDocumentItem;
        private DevExpress.XtraRichEdit.UI.HomeRibbonPage homeRibbonPage;
        private DevExpress.XtraRichEdit.UI.ClipboardRibbonPageGroup clipboardRibbonGroup;
        private DevExpress.XtraRichEdit.UI.FontRibbonPageGroup fontRibbonGroup;
        private DevExpress.XtraRichEdit.UI.ParagraphRibbonPageGroup paragraphRibbonGroup;
        private DevExpress.XtraRichEdit.UI.StylesRibbonPageGroup stylesRibbonGroup;
        private DevExpress.XtraRichEdit.UI.EditingRibbonPageGroup editingRibbonGroup;
        private DevExpress.XtraRichEdit.UI.InsertRibbonPage insertRibbonPage;
        private DevExpress.XtraRichEdit.UI.PagesRibbonPageGroup pagesRibbonGroup;
        private DevExpress.XtraRichEdit.UI.TablesRibbonPageGroup tablesRibbonGroup;
        private DevExpress.XtraRichEdit.UI.IllustrationsRibbonPageGroup illustrationsRibbonGroup;
        private DevExpress.XtraRichEdit.UI.LinksRibbonPageGroup linksRibbonGroup;
        private DevExpress.XtraRichEdit.UI.HeaderFooterRibbonPageGroup headerFooterRibbonGroup;
        private DevExpress.XtraRichEdit.UI.SymbolsRibbonPageGroup symbolsRibbonGroup;
        private DevExpress.XtraRichEdit.UI.PageLayoutRibbonPage pageLayoutRibbonPage;
        private DevExpress.XtraRichEdit.UI.PageSetupRibbonPageGroup pageSetupRibbonGroup;
        private DevExpress.XtraRichEdit.UI.ViewRibbonPage viewRibbonPage;
        private DevExpress.XtraRichEdit.UI.DocumentViewsRibbonPageGroup documentViewsRibbonGroup;
        private DevExpress.XtraRichEdit.UI.ShowRibbonPageGroup showRibbonGroup;
        private DevExpress.XtraRichEdit.UI.ZoomRibbonPageGroup zoomRibbonGroup;
        private DevExpress.XtraRichEdit.UI.RichEditBarController richEditBarController;
        private DevExpress.XtraBars.BarButtonItem barButton;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup;
        private DevExpress.Utils.ToolTipController toolTipController;
        /// <summary>
        /// Rich-text body editor. The row-based constructor hooks its PopupMenuShowing event, and
        /// OnMailMergeChanged reads its current selection.
        /// </summary>
        private DevExpress.XtraRichEdit.RichEditControl bodyEditor;
        private System.Windows.Forms.Panel richEditPanel;
        private DevExpress.Utils.ImageCollection imageCollection;
        private DevExpress.XtraBars.BarButtonItem barButtonSecond;
        private DevExpress.Utils.ImageCollection imageCollectionSecond;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupSecond;
        private DevExpress.XtraEditors.GroupControl groupControl;
        private DevExpress.XtraEditors.TextEdit subjectEdit;
        private DevExpress.XtraEditors.TextEdit bccEdit;
        private DevExpress.XtraEditors.TextEdit ccEdit;
        /// <summary>
        /// Recipient box. The recipients-based constructor fills it, HasMultipleRecipients parses
        /// it, and its tooltip shows the emailer's From value.
        /// </summary>
        private DevExpress.XtraEditors.TextEdit toEdit;
        private DevExpress.XtraEditors.ComboBoxEdit templateCombo;
        private DevExpress.XtraEditors.ComboBoxEdit contactCombo;
        private DevExpress.XtraEditors.ComboBoxEdit accountComboBox;
        private DevExpress.XtraLayout.LayoutControl layoutControl;
        private DevExpress.XtraLayout.LayoutControlGroup layoutGroup;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemOne;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemTwo;
        private DevExpress.XtraLayout.SplitterItem layoutSplitter;
        private DevExpress.XtraEditors.TextEdit attachmentEdit;
        private System.Windows.Forms.Label attachmentLabel;
        /// <summary>
        /// BCC-owner toggle. The row-based constructor seeds it from bccUserGroupOwner, and
        /// BccUserGroupOwner reports its live state.
        /// </summary>
        private DevExpress.XtraBars.BarCheckItem bccOwnerCheck;
        /// <summary>
        /// One-email-per-customer toggle. The row-based constructor seeds it from
        /// sendOnePerCustomer, and SendOnePerCustomer reports its live state.
        /// </summary>
        private DevExpress.XtraBars.BarCheckItem onePerCustomerCheck;

        /// <summary>
        /// Starts as Smtp, but both constructors overwrite it with the defaultEmailProvider
        /// argument. Smtp therefore only holds while a constructor is running.
        /// </summary>
        EmailAccountProvider accountProvider = EmailAccountProvider.Smtp;
        /// <summary>
        /// Stays empty for forms built from data rows. The recipients-based constructor sets it to
        /// the same string it puts in the To box.
        /// </summary>
        private string recipientsText = string.Empty;
        /// <summary>
        /// HTML editor text passed in by the caller. Both constructors store it unchanged as their
        /// last setup step.
        /// </summary>
        private string htmlEditorText = string.Empty;

        /// <summary>
        /// Builds the form for a set of data rows and the columns that describe them. The
        /// QlmEmailer receives the rows, the columns, the template folder, all three mail
        /// back-ends, the mail processor, the two send flags and the date format. The form itself
        /// then mirrors the two flags in its ribbon check items.
        /// </summary>
        public EmailForm(List<DataRow> dgvrows, List<DataColumn> dgvcols, string templatesFolder, SoSmtp soSmtp, SoGraphMail soGraphMail, SoGmailApi soGmail, MailProcessor mailProcessor, bool bccUserGroupOwner, bool sendOnePerCustomer, string emailDateFormat, EmailAccountProvider defaultEmailProvider, string htmlEditor)
        {
            try
            {
                // The wait cursor covers emailer creation and control setup. The finally block
                // puts back the default cursor whether or not construction fails.
                Cursor = Cursors.WaitCursor;
                // Created before InitializeComponent because it needs only the constructor
                // arguments, not any control.
                emailer = new QlmEmailer(dgvrows, dgvcols, templatesFolder, soSmtp, soGraphMail, soGmail, mailProcessor, bccUserGroupOwner, sendOnePerCustomer, emailDateFormat);
                InitializeComponent();
                accountProvider = defaultEmailProvider;

                //**Bcca checkbox only pertains to group UserGroupOwner and is meant to 
                //**keep support from being blindsided by a customer response
                bccOwnerCheck.Checked = bccUserGroupOwner;
                // Seeds the toggle from the argument. From here on, SendOnePerCustomer returns
                // whatever the user leaves checked, not this original argument.
                onePerCustomerCheck.Checked = sendOnePerCustomer;
                htmlEditorText = htmlEditor;
                // Only this constructor subscribes the handler, so forms built from a recipients
                // string get no insert-symbols menu behaviour.
                bodyEditor.PopupMenuShowing += new DevExpress.XtraRichEdit.PopupMenuShowingEventHandler(OnPopupMenuShowing);
            }
            catch (Exception ex)
            {
                // Writes the exception to the application event log with a context label and fixed
                // codes, then rethrows. The caller still receives the construction failure.
                ErrorLogger3.WriteEntry(IsApp.m_evtLog, ex, "EmailForm(7 params)", 120, "GarmeFen");
                throw ex;
            }
            finally
            {
                // Runs on both success and failure, so the form never keeps the wait cursor after
                // the constructor returns.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs each time the body editor's context menu is about to open. It opens each item's
        /// submenu, then finds items whose caption contains RibbonCommands.InsertSymbols. It
        /// enables those items and attaches OnMailMergeChanged to their Click event.
        /// </summary>
        void OnPopupMenuShowing(object sender, DevExpress.XtraRichEdit.PopupMenuShowingEventArgs e)
        {
            try
            {
                // Walks only the top-level items of the menu being shown. Nested submenu entries
                // are not checked against the caption.
                foreach (DevExpress.Utils.Menu.DXMenuItem item in e.Menu.Items)
                {
                    item.OpenSubMenu();
                    // Uses a substring match, so any caption containing the
                    // RibbonCommands.InsertSymbols text qualifies, not only an exact match.
                    if (item.Caption.Contains(RibbonCommands.InsertSymbols))
                    {
                        item.Enabled = true;
                        item.Click += new EventHandler(OnMailMergeChanged);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Click handler for the enabled insert-symbols menu items. It takes the plain text of the
        /// editor's current selection and passes it to SendKeys.Send. SendKeys then types it,
        /// keystroke by keystroke, into whichever control has focus. For example, a selection of
        /// "Name" produces the keys N, a, m, e. An empty selection yields an empty string, and
        /// nothing is typed.
        /// </summary>
        void OnMailMergeChanged(object sender, EventArgs e)
        {
            try
            {
                // SendKeys treats characters such as +, ^, %, ~ and braces as key codes rather
                // than literal text. Any exception from reading the selection or sending the keys
                // is swallowed by the empty catch.
                SendKeys.Send(bodyEditor.Document.GetText(bodyEditor.Document.Selection));
            }
            catch { }
        }
               
        /// <summary>
        /// Builds the form for a plain recipients string. This path has no data rows, no mail
        /// processor and no BCC or one-per-customer flags. The QlmEmailer is created from the
        /// recipients, the template folder, the three mail back-ends and the date format. The To
        /// box is then filled and checked for multiple addresses.
        /// </summary>
        public EmailForm(string recipients, string templatesFolder, SoSmtp soSmtp, SoGraphMail soGraphMail, SoGmailApi soGmail, string emailDateFormat, EmailAccountProvider defaultEmailProvider, string htmlEditor)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // Must come before the lines that set toEdit and read its text.
                InitializeComponent();
                accountProvider = defaultEmailProvider;
                // Created after InitializeComponent, unlike the row-based constructor. Its From
                // value is read two steps later for the To box tooltip.
                emailer = new QlmEmailer(recipients, templatesFolder, soSmtp, soGraphMail, soGmail, emailDateFormat);
                // The chained assignment stores the same string in recipientsText and in the To
                // box.
                toEdit.Text = recipientsText = recipients;
                emailer.MultipleRecipients = isSending = HasMultipleRecipients();
                toEdit.ToolTip = emailer.From;
                htmlEditorText = htmlEditor;
            }
            catch (Exception ex)
            {
                // Logs with this constructor's own context label and code, then rethrows so the
                // caller sees the failure.
                ErrorLogger3.WriteEntry(IsApp.m_evtLog, ex, "EmailForm(8 params)", 125, "GarmeFen");
                throw ex;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private bool HasMultipleRecipients()
        {
            if (String.IsNullOrEmpty(toEdit.Text))
                return false;
            char[] csv = new char[] { ';', ',' };
            string[] recips = toEdit.Text.Split(csv, StringSplitOptions.RemoveEmptyEntries);
            if (recips != null && recips.Length > 1)
                return true;
            return false;
        }

        /// <summary>
        /// Reads the check item live rather than a stored copy. After the user toggles the ribbon
        /// item, this property reflects the new state, not the constructor's bccUserGroupOwner
        /// argument.
        /// </summary>
        public bool BccUserGroupOwner
        {
            get
            {
                return bccOwnerCheck.Checked;
            }
        }

        /// <summary>
        /// Reads the check item live, like BccUserGroupOwner. On a form built from a recipients
        /// string, the item is never seeded by this file's code.
        /// </summary>
        public bool SendOnePerCustomer
        {
            get
            {
                return onePerCustomerCheck.Checked;
            }
        }
    }
}
