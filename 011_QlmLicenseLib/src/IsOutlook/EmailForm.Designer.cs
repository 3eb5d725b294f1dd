using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Design;
using DevExpress.XtraRichEdit.Forms.Design;
using DevExpress.XtraRichEdit.UI;

namespace IsOutlook
{
    public partial class EmailForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailForm));
            SuperToolTip sendSuperTip = new SuperToolTip();
            ToolTipTitleItem sendTipTitle = new ToolTipTitleItem();
            ToolTipItem sendTipItem = new ToolTipItem();
            SuperToolTip bccSuperTip = new SuperToolTip();
            ToolTipTitleItem bccTipTitle = new ToolTipTitleItem();
            ToolTipItem bccTipItem = new ToolTipItem();
            SuperToolTip perCustomerSuperTip = new SuperToolTip();
            ToolTipTitleItem perCustomerTipTitle = new ToolTipTitleItem();
            ToolTipItem perCustomerTipItem = new ToolTipItem();
            this.ribbon = new RibbonControl();
            this.imageCollection = new ImageCollection(this.components);
            this.fileNewItem = new FileNewItem();
            this.fileOpenItem = new FileOpenItem();
            this.fileSaveItem = new FileSaveItem();
            this.fileSaveAsItem = new FileSaveAsItem();
            this.quickPrintItem = new QuickPrintItem();
            this.printItem = new PrintItem();
            this.printPreviewItem = new PrintPreviewItem();
            this.undoItem = new UndoItem();
            this.redoItem = new RedoItem();
            this.cutItem = new CutItem();
            this.copyItem = new CopyItem();
            this.pasteItem = new PasteItem();
            this.changeFontNameItem = new ChangeFontNameItem();
            this.fontNameEdit = new RepositoryItemFontEdit();
            this.changeFontSizeItem = new ChangeFontSizeItem();
            this.fontSizeEdit = new RepositoryItemRichEditFontSizeEdit();
            this.bodyEditor = new RichEditControl();
            this.toolTipController = new ToolTipController(this.components);
            this.headerLabel1 = new System.Windows.Forms.Label();
            this.headerLabel2 = new System.Windows.Forms.Label();
            this.headerLabel3 = new System.Windows.Forms.Label();
            this.headerLabel4 = new System.Windows.Forms.Label();
            this.headerLabel5 = new System.Windows.Forms.Label();
            this.headerLabel6 = new System.Windows.Forms.Label();
            this.headerLabel7 = new System.Windows.Forms.Label();
            this.attachmentLabel = new System.Windows.Forms.Label();
            this.changeFontColorItem = new ChangeFontColorItem();
            this.changeFontBackColorItem = new ChangeFontHighlightColorItem();
            this.toggleFontBoldItem = new ToggleFontBoldItem();
            this.toggleFontItalicItem = new ToggleFontItalicItem();
            this.toggleFontUnderlineItem = new ToggleFontUnderlineItem();
            this.toggleFontDoubleUnderlineItem = new ToggleFontDoubleUnderlineItem();
            this.toggleFontStrikeoutItem = new ToggleFontStrikeoutItem();
            this.toggleFontDoubleStrikeoutItem = new ToggleFontDoubleStrikeoutItem();
            this.toggleFontSuperscriptItem = new ToggleFontSuperscriptItem();
            this.toggleFontSubscriptItem = new ToggleFontSubscriptItem();
            this.changeTextCaseItem = new ChangeTextCaseItem();
            this.makeTextUpperCaseItem = new MakeTextUpperCaseItem();
            this.makeTextLowerCaseItem = new MakeTextLowerCaseItem();
            this.toggleTextCaseItem = new ToggleTextCaseItem();
            this.fontSizeIncreaseItem = new FontSizeIncreaseItem();
            this.fontSizeDecreaseItem = new FontSizeDecreaseItem();
            this.clearFormattingItem = new ClearFormattingItem();
            this.showFontFormItem = new ShowFontFormItem();
            this.toggleAlignLeftItem = new ToggleParagraphAlignmentLeftItem();
            this.toggleAlignCenterItem = new ToggleParagraphAlignmentCenterItem();
            this.toggleAlignRightItem = new ToggleParagraphAlignmentRightItem();
            this.toggleAlignJustifyItem = new ToggleParagraphAlignmentJustifyItem();
            this.changeLineSpacingItem = new ChangeParagraphLineSpacingItem();
            this.setSingleSpacingItem = new SetSingleParagraphSpacingItem();
            this.setSesquialteralSpacingItem = new SetSesquialteralParagraphSpacingItem();
            this.setDoubleSpacingItem = new SetDoubleParagraphSpacingItem();
            this.showLineSpacingFormItem = new ShowLineSpacingFormItem();
            this.addSpacingBeforeItem = new AddSpacingBeforeParagraphItem();
            this.removeSpacingBeforeItem = new RemoveSpacingBeforeParagraphItem();
            this.addSpacingAfterItem = new AddSpacingAfterParagraphItem();
            this.removeSpacingAfterItem = new RemoveSpacingAfterParagraphItem();
            this.toggleBulletedListItem = new ToggleBulletedListItem();
            this.toggleNumberingListItem = new ToggleNumberingListItem();
            this.toggleMultiLevelListItem = new ToggleMultiLevelListItem();
            this.decreaseIndentItem = new DecreaseIndentItem();
            this.increaseIndentItem = new IncreaseIndentItem();
            this.toggleShowWhitespaceItem = new ToggleShowWhitespaceItem();
            this.showParagraphFormItem = new ShowParagraphFormItem();
            this.changeStyleItem = new ChangeStyleItem();
            this.styleEdit = new RepositoryItemRichEditStyleEdit();
            this.findItem = new FindItem();
            this.replaceItem = new ReplaceItem();
            this.insertPageBreakItem = new InsertPageBreakItem();
            this.insertTableItem = new InsertTableItem();
            this.insertPictureItem = new InsertPictureItem();
            this.insertBookmarkItem = new InsertBookmarkItem();
            this.insertHyperlinkItem = new InsertHyperlinkItem();
            this.editPageHeaderItem = new EditPageHeaderItem();
            this.editPageFooterItem = new EditPageFooterItem();
            this.insertPageNumberItem = new InsertPageNumberItem();
            this.insertPageCountItem = new InsertPageCountItem();
            this.insertSymbolItem = new InsertSymbolItem();
            this.changeSectionMarginsItem = new ChangeSectionPageMarginsItem();
            this.setNormalMarginsItem = new SetNormalSectionPageMarginsItem();
            this.setNarrowMarginsItem = new SetNarrowSectionPageMarginsItem();
            this.setModerateMarginsItem = new SetModerateSectionPageMarginsItem();
            this.setWideMarginsItem = new SetWideSectionPageMarginsItem();
            this.changeSectionOrientationItem = new ChangeSectionPageOrientationItem();
            this.setPortraitItem = new SetPortraitPageOrientationItem();
            this.setLandscapeItem = new SetLandscapePageOrientationItem();
            this.changeSectionColumnsItem = new ChangeSectionColumnsItem();
            this.setOneColumnItem = new SetSectionOneColumnItem();
            this.setTwoColumnsItem = new SetSectionTwoColumnsItem();
            this.setThreeColumnsItem = new SetSectionThreeColumnsItem();
            this.insertMergeFieldItem = new InsertMergeFieldItem();
            this.showAllFieldCodesItem = new ShowAllFieldCodesItem();
            this.showAllFieldResultsItem = new ShowAllFieldResultsItem();
            this.toggleViewMergedDataItem = new ToggleViewMergedDataItem();
            this.switchToSimpleViewItem = new SwitchToSimpleViewItem();
            this.switchToDraftViewItem = new SwitchToDraftViewItem();
            this.switchToPrintLayoutItem = new SwitchToPrintLayoutViewItem();
            this.toggleHorizontalRulerItem = new ToggleShowHorizontalRulerItem();
            this.toggleVerticalRulerItem = new ToggleShowVerticalRulerItem();
            this.zoomOutItem = new ZoomOutItem();
            this.zoomInItem = new ZoomInItem();
            this.goToPageHeaderItem = new GoToPageHeaderItem();
            this.goToPageFooterItem = new GoToPageFooterItem();
            this.goToNextHeaderFooterItem = new GoToNextHeaderFooterItem();
            this.goToPreviousHeaderFooterItem = new GoToPreviousHeaderFooterItem();
            this.toggleLinkToPreviousItem = new ToggleHeaderFooterLinkToPreviousItem();
            this.toggleDifferentFirstPageItem = new ToggleDifferentFirstPageItem();
            this.toggleDifferentOddEvenItem = new ToggleDifferentOddAndEvenPagesItem();
            this.closeHeaderFooterItem = new ClosePageHeaderFooterItem();
            this.changeTableCellsShadingItem = new ChangeTableCellsShadingItem();
            this.changeTableBordersItem = new ChangeTableBordersItem();
            this.toggleCellBottomBorderItem = new ToggleTableCellsBottomBorderItem();
            this.toggleCellTopBorderItem = new ToggleTableCellsTopBorderItem();
            this.toggleCellLeftBorderItem = new ToggleTableCellsLeftBorderItem();
            this.toggleCellRightBorderItem = new ToggleTableCellsRightBorderItem();
            this.resetCellAllBordersItem = new ResetTableCellsAllBordersItem();
            this.toggleCellAllBordersItem = new ToggleTableCellsAllBordersItem();
            this.toggleCellOutsideBorderItem = new ToggleTableCellsOutsideBorderItem();
            this.toggleCellInsideBorderItem = new ToggleTableCellsInsideBorderItem();
            this.toggleCellInsideHorizontalBorderItem = new ToggleTableCellsInsideHorizontalBorderItem();
            this.toggleCellInsideVerticalBorderItem = new ToggleTableCellsInsideVerticalBorderItem();
            this.toggleTableGridLinesItem = new ToggleShowTableGridLinesItem();
            this.changeBorderLineStyleItem = new ChangeTableBorderLineStyleItem();
            this.borderLineStyleEdit = new RepositoryItemBorderLineStyle();
            this.changeBorderLineWeightItem = new ChangeTableBorderLineWeightItem();
            this.borderLineWeightEdit = new RepositoryItemBorderLineWeight();
            this.changeBorderColorItem = new ChangeTableBorderColorItem();
            this.selectTableElementsItem = new SelectTableElementsItem();
            this.selectTableCellItem = new SelectTableCellItem();
            this.selectTableColumnItem = new SelectTableColumnItem();
            this.selectTableRowItem = new SelectTableRowItem();
            this.selectTableItem = new SelectTableItem();
            this.deleteTableElementsItem = new DeleteTableElementsItem();
            this.showDeleteTableCellsFormItem = new ShowDeleteTableCellsFormItem();
            this.deleteTableColumnsItem = new DeleteTableColumnsItem();
            this.deleteTableRowsItem = new DeleteTableRowsItem();
            this.deleteTableItem = new DeleteTableItem();
            this.insertRowAboveItem = new InsertTableRowAboveItem();
            this.insertRowBelowItem = new InsertTableRowBelowItem();
            this.insertColumnToLeftItem = new InsertTableColumnToLeftItem();
            this.insertColumnToRightItem = new InsertTableColumnToRightItem();
            this.showInsertTableCellsFormItem = new ShowInsertTableCellsFormItem();
            this.mergeTableCellsItem = new MergeTableCellsItem();
            this.showSplitTableCellsForm = new ShowSplitTableCellsForm();
            this.splitTableItem = new SplitTableItem();
            this.alignCellTopLeftItem = new ToggleTableCellsTopLeftAlignmentItem();
            this.alignCellTopCenterItem = new ToggleTableCellsTopCenterAlignmentItem();
            this.alignCellTopRightItem = new ToggleTableCellsTopRightAlignmentItem();
            this.alignCellMiddleLeftItem = new ToggleTableCellsMiddleLeftAlignmentItem();
            this.alignCellMiddleCenterItem = new ToggleTableCellsMiddleCenterAlignmentItem();
            this.alignCellMiddleRightItem = new ToggleTableCellsMiddleRightAlignmentItem();
            this.alignCellBottomLeftItem = new ToggleTableCellsBottomLeftAlignmentItem();
            this.alignCellBottomCenterItem = new ToggleTableCellsBottomCenterAlignmentItem();
            this.alignCellBottomRightItem = new ToggleTableCellsBottomRightAlignmentItem();
            this.protectDocumentItem = new ProtectDocumentItem();
            this.changeEditingPermissionsItem = new ChangeRangeEditingPermissionsItem();
            this.unprotectDocumentItem = new UnprotectDocumentItem();
            this.barButton = new BarButtonItem();
            this.barButtonSecond = new BarButtonItem();
            this.bccOwnerCheck = new BarCheckItem();
            this.onePerCustomerCheck = new BarCheckItem();
            this.imageCollectionSecond = new ImageCollection(this.components);
            this.homeRibbonPage = new HomeRibbonPage();
            this.ribbonPageGroup = new RibbonPageGroup();
            this.fontRibbonGroup = new FontRibbonPageGroup();
            this.paragraphRibbonGroup = new ParagraphRibbonPageGroup();
            this.stylesRibbonGroup = new StylesRibbonPageGroup();
            this.editingRibbonGroup = new EditingRibbonPageGroup();
            this.clipboardRibbonGroup = new ClipboardRibbonPageGroup();
            this.ribbonPageGroupSecond = new RibbonPageGroup();
            this.insertRibbonPage = new InsertRibbonPage();
            this.pagesRibbonGroup = new PagesRibbonPageGroup();
            this.tablesRibbonGroup = new TablesRibbonPageGroup();
            this.illustrationsRibbonGroup = new IllustrationsRibbonPageGroup();
            this.linksRibbonGroup = new LinksRibbonPageGroup();
            this.headerFooterRibbonGroup = new HeaderFooterRibbonPageGroup();
            this.symbolsRibbonGroup = new SymbolsRibbonPageGroup();
            this.pageLayoutRibbonPage = new PageLayoutRibbonPage();
            this.pageSetupRibbonGroup = new PageSetupRibbonPageGroup();
            this.viewRibbonPage = new ViewRibbonPage();
            this.documentViewsRibbonGroup = new DocumentViewsRibbonPageGroup();
            this.showRibbonGroup = new ShowRibbonPageGroup();
            this.zoomRibbonGroup = new ZoomRibbonPageGroup();
            this.statusBar = new RibbonStatusBar();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.richEditPanel = new System.Windows.Forms.Panel();
            this.layoutControl = new LayoutControl();
            this.groupControl = new GroupControl();
            this.attachmentEdit = new TextEdit();
            this.subjectEdit = new TextEdit();
            this.bccEdit = new TextEdit();
            this.ccEdit = new TextEdit();
            this.toEdit = new TextEdit();
            this.senderCombo = new ComboBoxEdit();
            this.contactCombo = new ComboBoxEdit();
            this.accountComboBox = new ComboBoxEdit();
            this.layoutGroup = new LayoutControlGroup();
            this.layoutItemOne = new LayoutControlItem();
            this.layoutItemTwo = new LayoutControlItem();
            this.layoutSplitter = new SplitterItem();
            this.richEditBarController = new RichEditBarController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontNameEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontSizeEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.styleEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderLineStyleEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderLineWeightEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollectionSecond)).BeginInit();
            this.mainPanel.SuspendLayout();
            this.richEditPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).BeginInit();
            this.layoutControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl)).BeginInit();
            this.groupControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.attachmentEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.subjectEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bccEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ccEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.senderCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.contactCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.accountComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemOne)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemTwo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutSplitter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.richEditBarController)).BeginInit();
            this.SuspendLayout();
            BarItem[] commandItems = new BarItem[] {
            this.fileNewItem, this.fileOpenItem, this.fileSaveItem, this.fileSaveAsItem, this.quickPrintItem,
            this.printItem, this.printPreviewItem, this.undoItem, this.redoItem, this.cutItem, this.copyItem,
            this.pasteItem, this.changeFontNameItem, this.changeFontSizeItem, this.changeFontColorItem,
            this.changeFontBackColorItem, this.toggleFontBoldItem, this.toggleFontItalicItem,
            this.toggleFontUnderlineItem, this.toggleFontDoubleUnderlineItem, this.toggleFontStrikeoutItem,
            this.toggleFontDoubleStrikeoutItem, this.toggleFontSuperscriptItem, this.toggleFontSubscriptItem,
            this.changeTextCaseItem, this.makeTextUpperCaseItem, this.makeTextLowerCaseItem, this.toggleTextCaseItem,
            this.fontSizeIncreaseItem, this.fontSizeDecreaseItem, this.clearFormattingItem, this.showFontFormItem,
            this.toggleAlignLeftItem, this.toggleAlignCenterItem, this.toggleAlignRightItem, this.toggleAlignJustifyItem,
            this.changeLineSpacingItem, this.setSingleSpacingItem, this.setSesquialteralSpacingItem,
            this.setDoubleSpacingItem, this.showLineSpacingFormItem, this.addSpacingBeforeItem,
            this.removeSpacingBeforeItem, this.addSpacingAfterItem, this.removeSpacingAfterItem,
            this.toggleBulletedListItem, this.toggleNumberingListItem, this.toggleMultiLevelListItem,
            this.decreaseIndentItem, this.increaseIndentItem, this.toggleShowWhitespaceItem, this.showParagraphFormItem,
            this.changeStyleItem, this.findItem, this.replaceItem, this.insertPageBreakItem, this.insertTableItem,
            this.insertPictureItem, this.insertBookmarkItem, this.insertHyperlinkItem, this.editPageHeaderItem,
            this.editPageFooterItem, this.insertPageNumberItem, this.insertPageCountItem, this.insertSymbolItem,
            this.changeSectionMarginsItem, this.setNormalMarginsItem, this.setNarrowMarginsItem,
            this.setModerateMarginsItem, this.setWideMarginsItem, this.changeSectionOrientationItem,
            this.setPortraitItem, this.setLandscapeItem, this.changeSectionColumnsItem, this.setOneColumnItem,
            this.setTwoColumnsItem, this.setThreeColumnsItem, this.insertMergeFieldItem, this.showAllFieldCodesItem,
            this.showAllFieldResultsItem, this.toggleViewMergedDataItem, this.switchToSimpleViewItem,
            this.switchToDraftViewItem, this.switchToPrintLayoutItem, this.toggleHorizontalRulerItem,
            this.toggleVerticalRulerItem, this.zoomOutItem, this.zoomInItem, this.goToPageHeaderItem,
            this.goToPageFooterItem, this.goToNextHeaderFooterItem, this.goToPreviousHeaderFooterItem,
            this.toggleLinkToPreviousItem, this.toggleDifferentFirstPageItem, this.toggleDifferentOddEvenItem,
            this.closeHeaderFooterItem, this.changeTableCellsShadingItem, this.changeTableBordersItem,
            this.toggleCellBottomBorderItem, this.toggleCellTopBorderItem, this.toggleCellLeftBorderItem,
            this.toggleCellRightBorderItem, this.resetCellAllBordersItem, this.toggleCellAllBordersItem,
            this.toggleCellOutsideBorderItem, this.toggleCellInsideBorderItem, this.toggleCellInsideHorizontalBorderItem,
            this.toggleCellInsideVerticalBorderItem, this.toggleTableGridLinesItem, this.changeBorderLineStyleItem,
            this.changeBorderLineWeightItem, this.changeBorderColorItem, this.selectTableElementsItem,
            this.selectTableCellItem, this.selectTableColumnItem, this.selectTableRowItem, this.selectTableItem,
            this.deleteTableElementsItem, this.showDeleteTableCellsFormItem, this.deleteTableColumnsItem,
            this.deleteTableRowsItem, this.deleteTableItem, this.insertRowAboveItem, this.insertRowBelowItem,
            this.insertColumnToLeftItem, this.insertColumnToRightItem, this.showInsertTableCellsFormItem,
            this.mergeTableCellsItem, this.showSplitTableCellsForm, this.splitTableItem, this.alignCellTopLeftItem,
            this.alignCellTopCenterItem, this.alignCellTopRightItem, this.alignCellMiddleLeftItem,
            this.alignCellMiddleCenterItem, this.alignCellMiddleRightItem, this.alignCellBottomLeftItem,
            this.alignCellBottomCenterItem, this.alignCellBottomRightItem, this.protectDocumentItem,
            this.changeEditingPermissionsItem, this.unprotectDocumentItem};
            // 
            // ribbon
            // 
            this.ribbon.ApplicationButtonImageOptions.Image = global::IsOutlook.Properties.Resources.ApplicationButton;
            this.ribbon.ApplicationButtonText = null;
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Images = this.imageCollection;
            this.ribbon.Items.AddRange(new BarItem[] { this.ribbon.ExpandCollapseItem });
            this.ribbon.Items.AddRange(commandItems);
            this.ribbon.Items.AddRange(new BarItem[] {
            this.barButton,
            this.barButtonSecond,
            this.bccOwnerCheck,
            this.onePerCustomerCheck});
            this.ribbon.LargeImages = this.imageCollectionSecond;
            this.ribbon.Location = new Point(0, 0);
            this.ribbon.MaxItemId = 150;
            this.ribbon.Name = StringTable.Lookup(75171);
            this.ribbon.Pages.AddRange(new RibbonPage[] {
            this.homeRibbonPage,
            this.insertRibbonPage,
            this.pageLayoutRibbonPage,
            this.viewRibbonPage});
            this.ribbon.RepositoryItems.AddRange(new RepositoryItem[] {
            this.fontNameEdit,
            this.fontSizeEdit,
            this.styleEdit,
            this.borderLineStyleEdit,
            this.borderLineWeightEdit});
            this.ribbon.ShowDisplayOptionsMenuButton = DefaultBoolean.False;
            this.ribbon.ShowExpandCollapseButton = DefaultBoolean.False;
            this.ribbon.ShowFullScreenButton = DefaultBoolean.False;
            this.ribbon.ShowPageHeadersInFormCaption = DefaultBoolean.False;
            this.ribbon.ShowQatLocationSelector = false;
            this.ribbon.ShowToolbarCustomizeItem = false;
            this.ribbon.Size = new Size(970, 158);
            this.ribbon.StatusBar = this.statusBar;
            this.ribbon.Toolbar.ShowCustomizeItem = false;
            // 
            // imageCollection
            // 
            this.imageCollection.ImageStream = ((ImageCollectionStreamer)(resources.GetObject(StringTable.Lookup(73781))));
            this.imageCollection.Images.SetKeyName(0, StringTable.Lookup(73866));
            // 
            // fileNewItem
            // 
            this.fileNewItem.Id = 1;
            this.fileNewItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(73831))));
            this.fileNewItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(73799))));
            this.fileNewItem.Name = StringTable.Lookup(74699);
            // 
            // fileOpenItem
            // 
            this.fileOpenItem.Id = 2;
            this.fileOpenItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(74313))));
            this.fileOpenItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(74480))));
            this.fileOpenItem.Name = StringTable.Lookup(75235);
            // 
            // fileSaveItem
            // 
            this.fileSaveItem.Id = 3;
            this.fileSaveItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(73884))));
            this.fileSaveItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(74588))));
            this.fileSaveItem.Name = StringTable.Lookup(74502);
            // 
            // fileSaveAsItem
            // 
            this.fileSaveAsItem.Id = 4;
            this.fileSaveAsItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(142197))));
            this.fileSaveAsItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(141198))));
            this.fileSaveAsItem.Name = StringTable.Lookup(135300);
            // 
            // quickPrintItem
            // 
            this.quickPrintItem.Id = 5;
            this.quickPrintItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(134520))));
            this.quickPrintItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(134897))));
            this.quickPrintItem.Name = StringTable.Lookup(134806);
            // 
            // printItem
            // 
            this.printItem.Id = 6;
            this.printItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(131443))));
            this.printItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(131416))));
            this.printItem.Name = StringTable.Lookup(131526);
            // 
            // printPreviewItem
            // 
            this.printPreviewItem.Id = 7;
            this.printPreviewItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(131538))));
            this.printPreviewItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(131109))));
            this.printPreviewItem.Name = StringTable.Lookup(194801);
            // 
            // undoItem
            // 
            this.undoItem.Id = 8;
            this.undoItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(196127))));
            this.undoItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(196338))));
            this.undoItem.Name = StringTable.Lookup(190694);
            // 
            // redoItem
            // 
            this.redoItem.Id = 9;
            this.redoItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(190602))));
            this.redoItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(191271))));
            this.redoItem.Name = StringTable.Lookup(191256);
            // 
            // cutItem
            // 
            this.cutItem.Id = 10;
            this.cutItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(188919))));
            this.cutItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(188851))));
            this.cutItem.Name = StringTable.Lookup(188513);
            // 
            // copyItem
            // 
            this.copyItem.Id = 11;
            this.copyItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(188520))));
            this.copyItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(188582))));
            this.copyItem.Name = StringTable.Lookup(190123);
            // 
            // pasteItem
            // 
            this.pasteItem.Id = 12;
            this.pasteItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(186836))));
            this.pasteItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(186462))));
            this.pasteItem.Name = StringTable.Lookup(186583);
            // 
            // changeFontNameItem
            // 
            this.changeFontNameItem.Edit = this.fontNameEdit;
            this.changeFontNameItem.Id = 13;
            this.changeFontNameItem.Name = StringTable.Lookup(186552);
            // 
            // fontNameEdit
            // 
            this.fontNameEdit.AutoHeight = false;
            this.fontNameEdit.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.fontNameEdit.Name = StringTable.Lookup(187244);
            // 
            // changeFontSizeItem
            // 
            this.changeFontSizeItem.Edit = this.fontSizeEdit;
            this.changeFontSizeItem.Id = 14;
            this.changeFontSizeItem.Name = StringTable.Lookup(187173);
            // 
            // fontSizeEdit
            // 
            this.fontSizeEdit.AutoHeight = false;
            this.fontSizeEdit.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.fontSizeEdit.Control = this.bodyEditor;
            this.fontSizeEdit.Name = StringTable.Lookup(187155);
            // 
            // bodyEditor
            // 
            this.bodyEditor.Location = new Point(12, 130);
            this.bodyEditor.MenuManager = this.ribbon;
            this.bodyEditor.Name = StringTable.Lookup(187345);
            this.bodyEditor.Options.DocumentCapabilities.InlinePictures = DocumentCapability.Enabled;
            this.bodyEditor.Options.DocumentSaveOptions.DefaultFormat = DocumentFormat.Html;
            this.bodyEditor.Size = new Size(946, 370);
            this.bodyEditor.TabIndex = 0;
            this.bodyEditor.ToolTipController = this.toolTipController;
            this.bodyEditor.KeyDown += new KeyEventHandler(this.HandleKeyDown);
            // 
            // toolTipController
            // 
            this.toolTipController.AllowHtmlText = true;
            this.toolTipController.AutoPopDelay = 30000;
            this.toolTipController.Rounded = true;
            this.toolTipController.ShowBeak = true;
            this.toolTipController.ToolTipType = ToolTipType.SuperTip;
            // 
            // headerLabel1
            // 
            this.headerLabel1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.headerLabel1.AutoSize = true;
            this.headerLabel1.Location = new Point(641, 48);
            this.headerLabel1.Name = StringTable.Lookup(127880);
            this.headerLabel1.Size = new Size(27, 13);
            this.headerLabel1.TabIndex = 10;
            this.headerLabel1.Text = StringTable.Lookup(128320);
            this.toolTipController.SetTitle(this.headerLabel1, StringTable.Lookup(128349));
            this.toolTipController.SetToolTip(this.headerLabel1, StringTable.Lookup(128286));
            // 
            // headerLabel2
            // 
            this.headerLabel2.Location = new Point(5, 19);
            this.headerLabel2.Name = StringTable.Lookup(128427);
            this.headerLabel2.Size = new Size(105, 17);
            this.headerLabel2.TabIndex = 0;
            this.headerLabel2.Text = StringTable.Lookup(128914);
            this.toolTipController.SetTitle(this.headerLabel2, StringTable.Lookup(128543));
            this.toolTipController.SetToolTip(this.headerLabel2, StringTable.Lookup(128676));
            // 
            // headerLabel3
            // 
            this.headerLabel3.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.headerLabel3.AutoSize = true;
            this.headerLabel3.Location = new Point(352, 48);
            this.headerLabel3.Name = StringTable.Lookup(128665);
            this.headerLabel3.Size = new Size(23, 13);
            this.headerLabel3.TabIndex = 8;
            this.headerLabel3.Text = StringTable.Lookup(125257);
            this.toolTipController.SetTitle(this.headerLabel3, StringTable.Lookup(125387));
            this.toolTipController.SetToolTip(this.headerLabel3, StringTable.Lookup(125035));
            // 
            // headerLabel4
            // 
            this.headerLabel4.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.headerLabel4.AutoSize = true;
            this.headerLabel4.Location = new Point(641, 19);
            this.headerLabel4.Name = StringTable.Lookup(125178);
            this.headerLabel4.Size = new Size(77, 13);
            this.headerLabel4.TabIndex = 4;
            this.headerLabel4.Text = StringTable.Lookup(125130);
            this.toolTipController.SetTitle(this.headerLabel4, StringTable.Lookup(125807));
            this.toolTipController.SetToolTip(this.headerLabel4, StringTable.Lookup(125698));
            // 
            // headerLabel5
            // 
            this.headerLabel5.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.headerLabel5.Location = new Point(352, 19);
            this.headerLabel5.Name = StringTable.Lookup(125462);
            this.headerLabel5.Size = new Size(46, 17);
            this.headerLabel5.TabIndex = 2;
            this.headerLabel5.Text = StringTable.Lookup(125624);
            this.toolTipController.SetTitle(this.headerLabel5, StringTable.Lookup(125580));
            this.toolTipController.SetToolTip(this.headerLabel5, StringTable.Lookup(123095));
            // 
            // headerLabel6
            // 
            this.headerLabel6.AutoSize = true;
            this.headerLabel6.Location = new Point(5, 48);
            this.headerLabel6.Name = StringTable.Lookup(123018);
            this.headerLabel6.Size = new Size(23, 13);
            this.headerLabel6.TabIndex = 6;
            this.headerLabel6.Text = StringTable.Lookup(125257);
            this.toolTipController.SetTitle(this.headerLabel6, StringTable.Lookup(202855));
            this.toolTipController.SetToolTip(this.headerLabel6, StringTable.Lookup(201206));
            // 
            // headerLabel7
            // 
            this.headerLabel7.AutoSize = true;
            this.headerLabel7.Location = new Point(5, 83);
            this.headerLabel7.Name = StringTable.Lookup(201096);
            this.headerLabel7.Size = new Size(47, 13);
            this.headerLabel7.TabIndex = 12;
            this.headerLabel7.Text = StringTable.Lookup(202346);
            this.toolTipController.SetTitle(this.headerLabel7, StringTable.Lookup(200180));
            this.toolTipController.SetToolTip(this.headerLabel7, resources.GetString(StringTable.Lookup(199779)));
            // 
            // attachmentLabel
            // 
            this.attachmentLabel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.attachmentLabel.AutoSize = true;
            this.attachmentLabel.Location = new Point(641, 79);
            this.attachmentLabel.Name = StringTable.Lookup(199774);
            this.attachmentLabel.Size = new Size(35, 13);
            this.attachmentLabel.TabIndex = 14;
            this.attachmentLabel.Text = StringTable.Lookup(199702);
            this.toolTipController.SetTitle(this.attachmentLabel, StringTable.Lookup(128349));
            this.toolTipController.SetToolTip(this.attachmentLabel, StringTable.Lookup(128286));
            // 
            // changeFontColorItem
            // 
            this.changeFontColorItem.Id = 15;
            this.changeFontColorItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(200363))));
            this.changeFontColorItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(197452))));
            this.changeFontColorItem.Name = StringTable.Lookup(197621);
            // 
            // changeFontBackColorItem
            // 
            this.changeFontBackColorItem.Id = 16;
            this.changeFontBackColorItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(197504))));
            this.changeFontBackColorItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(197187))));
            this.changeFontBackColorItem.Name = StringTable.Lookup(197285);
            // 
            // toggleFontBoldItem
            // 
            this.toggleFontBoldItem.Id = 17;
            this.toggleFontBoldItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(197308))));
            this.toggleFontBoldItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(198547))));
            this.toggleFontBoldItem.Name = StringTable.Lookup(198173);
            // 
            // toggleFontItalicItem
            // 
            this.toggleFontItalicItem.Id = 18;
            this.toggleFontItalicItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(261249))));
            this.toggleFontItalicItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(261950))));
            this.toggleFontItalicItem.Name = StringTable.Lookup(261703);
            // 
            // toggleFontUnderlineItem
            // 
            this.toggleFontUnderlineItem.Id = 19;
            this.toggleFontUnderlineItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(261851))));
            this.toggleFontUnderlineItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(258376))));
            this.toggleFontUnderlineItem.Name = StringTable.Lookup(258283);
            // 
            // toggleFontDoubleUnderlineItem
            // 
            this.toggleFontDoubleUnderlineItem.Id = 20;
            this.toggleFontDoubleUnderlineItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(258900))));
            this.toggleFontDoubleUnderlineItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(256480))));
            this.toggleFontDoubleUnderlineItem.Name = StringTable.Lookup(256094);
            // 
            // toggleFontStrikeoutItem
            // 
            this.toggleFontStrikeoutItem.Id = 21;
            this.toggleFontStrikeoutItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(257835))));
            this.toggleFontStrikeoutItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(257967))));
            this.toggleFontStrikeoutItem.Name = StringTable.Lookup(257654);
            // 
            // toggleFontDoubleStrikeoutItem
            // 
            this.toggleFontDoubleStrikeoutItem.Id = 22;
            this.toggleFontDoubleStrikeoutItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(254462))));
            this.toggleFontDoubleStrikeoutItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(254177))));
            this.toggleFontDoubleStrikeoutItem.Name = StringTable.Lookup(254090);
            // 
            // toggleFontSuperscriptItem
            // 
            this.toggleFontSuperscriptItem.Id = 23;
            this.toggleFontSuperscriptItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(254740))));
            this.toggleFontSuperscriptItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(254926))));
            this.toggleFontSuperscriptItem.Name = StringTable.Lookup(215574);
            // 
            // toggleFontSubscriptItem
            // 
            this.toggleFontSubscriptItem.Id = 24;
            this.toggleFontSubscriptItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(215719))));
            this.toggleFontSubscriptItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(216568))));
            this.toggleFontSubscriptItem.Name = StringTable.Lookup(213836);
            // 
            // changeTextCaseItem
            // 
            this.changeTextCaseItem.Id = 25;
            this.changeTextCaseItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(214013))));
            this.changeTextCaseItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(213940))));
            this.changeTextCaseItem.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
            new LinkPersistInfo(this.makeTextUpperCaseItem),
            new LinkPersistInfo(this.makeTextLowerCaseItem),
            new LinkPersistInfo(this.toggleTextCaseItem)});
            this.changeTextCaseItem.Name = StringTable.Lookup(213603);
            // 
            // makeTextUpperCaseItem
            // 
            this.makeTextUpperCaseItem.Id = 26;
            this.makeTextUpperCaseItem.Name = StringTable.Lookup(213626);
            // 
            // makeTextLowerCaseItem
            // 
            this.makeTextLowerCaseItem.Id = 27;
            this.makeTextLowerCaseItem.Name = StringTable.Lookup(211265);
            // 
            // toggleTextCaseItem
            // 
            this.toggleTextCaseItem.Id = 28;
            this.toggleTextCaseItem.Name = StringTable.Lookup(211203);
            // 
            // fontSizeIncreaseItem
            // 
            this.fontSizeIncreaseItem.Id = 29;
            this.fontSizeIncreaseItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(212921))));
            this.fontSizeIncreaseItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(212548))));
            this.fontSizeIncreaseItem.Name = StringTable.Lookup(212507);
            // 
            // fontSizeDecreaseItem
            // 
            this.fontSizeDecreaseItem.Id = 30;
            this.fontSizeDecreaseItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(207103))));
            this.fontSizeDecreaseItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(207712))));
            this.fontSizeDecreaseItem.Name = StringTable.Lookup(207660);
            // 
            // clearFormattingItem
            // 
            this.clearFormattingItem.Id = 31;
            this.clearFormattingItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(207633))));
            this.clearFormattingItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(207454))));
            this.clearFormattingItem.Name = StringTable.Lookup(207978);
            // 
            // showFontFormItem
            // 
            this.showFontFormItem.Id = 32;
            this.showFontFormItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(207911))));
            this.showFontFormItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(208107))));
            this.showFontFormItem.Name = StringTable.Lookup(208022);
            // 
            // toggleAlignLeftItem
            // 
            this.toggleAlignLeftItem.Id = 33;
            this.toggleAlignLeftItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(208677))));
            this.toggleAlignLeftItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(208893))));
            this.toggleAlignLeftItem.Name = StringTable.Lookup(208796);
            // 
            // toggleAlignCenterItem
            // 
            this.toggleAlignCenterItem.Id = 34;
            this.toggleAlignCenterItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(208455))));
            this.toggleAlignCenterItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(208392))));
            this.toggleAlignCenterItem.Name = StringTable.Lookup(208566);
            // 
            // toggleAlignRightItem
            // 
            this.toggleAlignRightItem.Id = 35;
            this.toggleAlignRightItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(205061))));
            this.toggleAlignRightItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(205185))));
            this.toggleAlignRightItem.Name = StringTable.Lookup(204833);
            // 
            // toggleAlignJustifyItem
            // 
            this.toggleAlignJustifyItem.Id = 36;
            this.toggleAlignJustifyItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(204827))));
            this.toggleAlignJustifyItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(204962))));
            this.toggleAlignJustifyItem.Name = StringTable.Lookup(206731);
            // 
            // changeLineSpacingItem
            // 
            this.changeLineSpacingItem.Id = 37;
            this.changeLineSpacingItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(206345))));
            this.changeLineSpacingItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(206555))));
            this.changeLineSpacingItem.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
            new LinkPersistInfo(this.setSingleSpacingItem),
            new LinkPersistInfo(this.setSesquialteralSpacingItem),
            new LinkPersistInfo(this.setDoubleSpacingItem),
            new LinkPersistInfo(this.showLineSpacingFormItem),
            new LinkPersistInfo(BarLinkUserDefines.KeyTip, this.addSpacingBeforeItem, "", false, true, true, 0, null, BarItemPaintStyle.Standard, StringTable.Lookup(70858), ""),
            new LinkPersistInfo(this.removeSpacingBeforeItem),
            new LinkPersistInfo(this.addSpacingAfterItem),
            new LinkPersistInfo(this.removeSpacingAfterItem)});
            this.changeLineSpacingItem.Name = StringTable.Lookup(203074);
            // 
            // setSingleSpacingItem
            // 
            this.setSingleSpacingItem.Id = 38;
            this.setSingleSpacingItem.Name = StringTable.Lookup(203025);
            // 
            // setSesquialteralSpacingItem
            // 
            this.setSesquialteralSpacingItem.Id = 39;
            this.setSesquialteralSpacingItem.Name = StringTable.Lookup(187271);
            // 
            // setDoubleSpacingItem
            // 
            this.setDoubleSpacingItem.Id = 40;
            this.setDoubleSpacingItem.Name = StringTable.Lookup(187043);
            // 
            // showLineSpacingFormItem
            // 
            this.showLineSpacingFormItem.Id = 41;
            this.showLineSpacingFormItem.Name = StringTable.Lookup(187728);
            // 
            // addSpacingBeforeItem
            // 
            this.addSpacingBeforeItem.Id = 42;
            this.addSpacingBeforeItem.Name = StringTable.Lookup(187668);
            // 
            // removeSpacingBeforeItem
            // 
            this.removeSpacingBeforeItem.Id = 43;
            this.removeSpacingBeforeItem.Name = StringTable.Lookup(187582);
            // 
            // addSpacingAfterItem
            // 
            this.addSpacingAfterItem.Id = 44;
            this.addSpacingAfterItem.Name = StringTable.Lookup(188180);
            // 
            // removeSpacingAfterItem
            // 
            this.removeSpacingAfterItem.Id = 45;
            this.removeSpacingAfterItem.Name = StringTable.Lookup(188382);
            // 
            // toggleBulletedListItem
            // 
            this.toggleBulletedListItem.Id = 46;
            this.toggleBulletedListItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(187950))));
            this.toggleBulletedListItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(188142))));
            this.toggleBulletedListItem.Name = StringTable.Lookup(185495);
            // 
            // toggleNumberingListItem
            // 
            this.toggleNumberingListItem.Id = 47;
            this.toggleNumberingListItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(186152))));
            this.toggleNumberingListItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(186345))));
            this.toggleNumberingListItem.Name = StringTable.Lookup(186289);
            // 
            // toggleMultiLevelListItem
            // 
            this.toggleMultiLevelListItem.Id = 48;
            this.toggleMultiLevelListItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(185976))));
            this.toggleMultiLevelListItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(182763))));
            this.toggleMultiLevelListItem.Name = StringTable.Lookup(182704);
            // 
            // decreaseIndentItem
            // 
            this.decreaseIndentItem.Id = 49;
            this.decreaseIndentItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(182516))));
            this.decreaseIndentItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(182461))));
            this.decreaseIndentItem.Name = StringTable.Lookup(183163);
            // 
            // increaseIndentItem
            // 
            this.increaseIndentItem.Id = 50;
            this.increaseIndentItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(183062))));
            this.increaseIndentItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(183214))));
            this.increaseIndentItem.Name = StringTable.Lookup(183819);
            // 
            // toggleShowWhitespaceItem
            // 
            this.toggleShowWhitespaceItem.Id = 51;
            this.toggleShowWhitespaceItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(184010))));
            this.toggleShowWhitespaceItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(183955))));
            this.toggleShowWhitespaceItem.Name = StringTable.Lookup(180556);
            // 
            // showParagraphFormItem
            // 
            this.showParagraphFormItem.Id = 52;
            this.showParagraphFormItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(180540))));
            this.showParagraphFormItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(180670))));
            this.showParagraphFormItem.Name = StringTable.Lookup(180344);
            // 
            // changeStyleItem
            // 
            this.changeStyleItem.Edit = this.styleEdit;
            this.changeStyleItem.Id = 53;
            this.changeStyleItem.Name = StringTable.Lookup(180245);
            // 
            // styleEdit
            // 
            this.styleEdit.AutoHeight = false;
            this.styleEdit.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.styleEdit.Control = this.bodyEditor;
            this.styleEdit.Name = StringTable.Lookup(180425);
            // 
            // findItem
            // 
            this.findItem.Id = 54;
            this.findItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(181099))));
            this.findItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(181082))));
            this.findItem.Name = StringTable.Lookup(181233);
            // 
            // replaceItem
            // 
            this.replaceItem.Id = 55;
            this.replaceItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(181203))));
            this.replaceItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(123699))));
            this.replaceItem.Name = StringTable.Lookup(123862);
            // 
            // insertPageBreakItem
            // 
            this.insertPageBreakItem.Id = 56;
            this.insertPageBreakItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(123804))));
            this.insertPageBreakItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(123421))));
            this.insertPageBreakItem.Name = StringTable.Lookup(124281);
            // 
            // insertTableItem
            // 
            this.insertTableItem.Id = 57;
            this.insertTableItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(124181))));
            this.insertTableItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(124401))));
            this.insertTableItem.Name = StringTable.Lookup(124302);
            // 
            // insertPictureItem
            // 
            this.insertPictureItem.Id = 58;
            this.insertPictureItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(123935))));
            this.insertPictureItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(124091))));
            this.insertPictureItem.Name = StringTable.Lookup(124768);
            // 
            // insertBookmarkItem
            // 
            this.insertBookmarkItem.Id = 59;
            this.insertBookmarkItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(124737))));
            this.insertBookmarkItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(124672))));
            this.insertBookmarkItem.Name = StringTable.Lookup(119244);
            // 
            // insertHyperlinkItem
            // 
            this.insertHyperlinkItem.Id = 60;
            this.insertHyperlinkItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(119517))));
            this.insertHyperlinkItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(119445))));
            this.insertHyperlinkItem.Name = StringTable.Lookup(120131);
            // 
            // editPageHeaderItem
            // 
            this.editPageHeaderItem.Id = 61;
            this.editPageHeaderItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(118011))));
            this.editPageHeaderItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(115656))));
            this.editPageHeaderItem.Name = StringTable.Lookup(115303);
            // 
            // editPageFooterItem
            // 
            this.editPageFooterItem.Id = 62;
            this.editPageFooterItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(116140))));
            this.editPageFooterItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(113634))));
            this.editPageFooterItem.Name = StringTable.Lookup(113599);
            // 
            // insertPageNumberItem
            // 
            this.insertPageNumberItem.Id = 63;
            this.insertPageNumberItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(113220))));
            this.insertPageNumberItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(113175))));
            this.insertPageNumberItem.Name = StringTable.Lookup(113401);
            // 
            // insertPageCountItem
            // 
            this.insertPageCountItem.Id = 64;
            this.insertPageCountItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(113372))));
            this.insertPageCountItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(113284))));
            this.insertPageCountItem.Name = StringTable.Lookup(114037);
            // 
            // insertSymbolItem
            // 
            this.insertSymbolItem.Id = 65;
            this.insertSymbolItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(111512))));
            this.insertSymbolItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(111171))));
            this.insertSymbolItem.Name = StringTable.Lookup(111109);
            // 
            // changeSectionMarginsItem
            // 
            this.changeSectionMarginsItem.Id = 66;
            this.changeSectionMarginsItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(111724))));
            this.changeSectionMarginsItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(111677))));
            this.changeSectionMarginsItem.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
            new LinkPersistInfo(this.setNormalMarginsItem),
            new LinkPersistInfo(this.setNarrowMarginsItem),
            new LinkPersistInfo(this.setModerateMarginsItem),
            new LinkPersistInfo(this.setWideMarginsItem)});
            this.changeSectionMarginsItem.Name = StringTable.Lookup(111820);
            // 
            // setNormalMarginsItem
            // 
            this.setNormalMarginsItem.Id = 67;
            this.setNormalMarginsItem.Name = StringTable.Lookup(111772);
            // 
            // setNarrowMarginsItem
            // 
            this.setNarrowMarginsItem.Id = 68;
            this.setNarrowMarginsItem.Name = StringTable.Lookup(112444);
            // 
            // setModerateMarginsItem
            // 
            this.setModerateMarginsItem.Id = 69;
            this.setModerateMarginsItem.Name = StringTable.Lookup(112636);
            // 
            // setWideMarginsItem
            // 
            this.setWideMarginsItem.Id = 70;
            this.setWideMarginsItem.Name = StringTable.Lookup(112213);
            // 
            // changeSectionOrientationItem
            // 
            this.changeSectionOrientationItem.Id = 71;
            this.changeSectionOrientationItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(161360))));
            this.changeSectionOrientationItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(161421))));
            this.changeSectionOrientationItem.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
            new LinkPersistInfo(this.setPortraitItem),
            new LinkPersistInfo(this.setLandscapeItem)});
            this.changeSectionOrientationItem.Name = StringTable.Lookup(158032);
            // 
            // setPortraitItem
            // 
            this.setPortraitItem.Id = 72;
            this.setPortraitItem.Name = StringTable.Lookup(158187);
            // 
            // setLandscapeItem
            // 
            this.setLandscapeItem.Id = 73;
            this.setLandscapeItem.Name = StringTable.Lookup(157843);
            // 
            // changeSectionColumnsItem
            // 
            this.changeSectionColumnsItem.Id = 74;
            this.changeSectionColumnsItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(158590))));
            this.changeSectionColumnsItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(158699))));
            this.changeSectionColumnsItem.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
            new LinkPersistInfo(this.setOneColumnItem),
            new LinkPersistInfo(this.setTwoColumnsItem),
            new LinkPersistInfo(this.setThreeColumnsItem)});
            this.changeSectionColumnsItem.Name = StringTable.Lookup(158828);
            // 
            // setOneColumnItem
            // 
            this.setOneColumnItem.Id = 75;
            this.setOneColumnItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(158812))));
            this.setOneColumnItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(158745))));
            this.setOneColumnItem.Name = StringTable.Lookup(158903);
            // 
            // setTwoColumnsItem
            // 
            this.setTwoColumnsItem.Id = 76;
            this.setTwoColumnsItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(154498))));
            this.setTwoColumnsItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(149782))));
            this.setTwoColumnsItem.Name = StringTable.Lookup(149982);
            // 
            // setThreeColumnsItem
            // 
            this.setThreeColumnsItem.Id = 77;
            this.setThreeColumnsItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(149568))));
            this.setThreeColumnsItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(151043))));
            this.setThreeColumnsItem.Name = StringTable.Lookup(151204);
            // 
            // insertMergeFieldItem
            // 
            this.insertMergeFieldItem.Id = 78;
            this.insertMergeFieldItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(148963))));
            this.insertMergeFieldItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(148889))));
            this.insertMergeFieldItem.Name = StringTable.Lookup(148564);
            // 
            // showAllFieldCodesItem
            // 
            this.showAllFieldCodesItem.Id = 79;
            this.showAllFieldCodesItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(148526))));
            this.showAllFieldCodesItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(148500))));
            this.showAllFieldCodesItem.Name = StringTable.Lookup(148695);
            // 
            // showAllFieldResultsItem
            // 
            this.showAllFieldResultsItem.Id = 80;
            this.showAllFieldResultsItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(148640))));
            this.showAllFieldResultsItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(148628))));
            this.showAllFieldResultsItem.Name = StringTable.Lookup(149315);
            // 
            // toggleViewMergedDataItem
            // 
            this.toggleViewMergedDataItem.Id = 81;
            this.toggleViewMergedDataItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(149259))));
            this.toggleViewMergedDataItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(149411))));
            this.toggleViewMergedDataItem.Name = StringTable.Lookup(149028);
            // 
            // switchToSimpleViewItem
            // 
            this.switchToSimpleViewItem.Id = 82;
            this.switchToSimpleViewItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(149173))));
            this.switchToSimpleViewItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(145780))));
            this.switchToSimpleViewItem.Name = StringTable.Lookup(145714);
            // 
            // switchToDraftViewItem
            // 
            this.switchToDraftViewItem.Id = 83;
            this.switchToDraftViewItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(147449))));
            this.switchToDraftViewItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(147348))));
            this.switchToDraftViewItem.Name = StringTable.Lookup(141724);
            // 
            // switchToPrintLayoutItem
            // 
            this.switchToPrintLayoutItem.Id = 84;
            this.switchToPrintLayoutItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(141398))));
            this.switchToPrintLayoutItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(141561))));
            this.switchToPrintLayoutItem.Name = StringTable.Lookup(141502);
            // 
            // toggleHorizontalRulerItem
            // 
            this.toggleHorizontalRulerItem.Id = 85;
            this.toggleHorizontalRulerItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(112325))));
            this.toggleHorizontalRulerItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(112307))));
            this.toggleHorizontalRulerItem.Name = StringTable.Lookup(108887);
            // 
            // toggleVerticalRulerItem
            // 
            this.toggleVerticalRulerItem.Id = 86;
            this.toggleVerticalRulerItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(108817))));
            this.toggleVerticalRulerItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(110140))));
            this.toggleVerticalRulerItem.Name = StringTable.Lookup(107209);
            // 
            // zoomOutItem
            // 
            this.zoomOutItem.Id = 87;
            this.zoomOutItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(105232))));
            this.zoomOutItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(106024))));
            this.zoomOutItem.Name = StringTable.Lookup(102870);
            // 
            // zoomInItem
            // 
            this.zoomInItem.Id = 88;
            this.zoomInItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(102784))));
            this.zoomInItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(102481))));
            this.zoomInItem.Name = StringTable.Lookup(103028);
            // 
            // goToPageHeaderItem
            // 
            this.goToPageHeaderItem.Id = 89;
            this.goToPageHeaderItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(103032))));
            this.goToPageHeaderItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(102945))));
            this.goToPageHeaderItem.Name = StringTable.Lookup(103167);
            // 
            // goToPageFooterItem
            // 
            this.goToPageFooterItem.Id = 90;
            this.goToPageFooterItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(103099))));
            this.goToPageFooterItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(103735))));
            this.goToPageFooterItem.Name = StringTable.Lookup(100522);
            // 
            // goToNextHeaderFooterItem
            // 
            this.goToNextHeaderFooterItem.Id = 91;
            this.goToNextHeaderFooterItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(101283))));
            this.goToNextHeaderFooterItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(100986))));
            this.goToNextHeaderFooterItem.Name = StringTable.Lookup(101117);
            // 
            // goToPreviousHeaderFooterItem
            // 
            this.goToPreviousHeaderFooterItem.Id = 92;
            this.goToPreviousHeaderFooterItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(98713))));
            this.goToPreviousHeaderFooterItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(98348))));
            this.goToPreviousHeaderFooterItem.Name = StringTable.Lookup(98501);
            // 
            // toggleLinkToPreviousItem
            // 
            this.toggleLinkToPreviousItem.Id = 93;
            this.toggleLinkToPreviousItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(100236))));
            this.toggleLinkToPreviousItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(162879))));
            this.toggleLinkToPreviousItem.Name = StringTable.Lookup(163561);
            // 
            // toggleDifferentFirstPageItem
            // 
            this.toggleDifferentFirstPageItem.Id = 94;
            this.toggleDifferentFirstPageItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(163493))));
            this.toggleDifferentFirstPageItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(160122))));
            this.toggleDifferentFirstPageItem.Name = StringTable.Lookup(160063);
            // 
            // toggleDifferentOddEvenItem
            // 
            this.toggleDifferentOddEvenItem.Id = 95;
            this.toggleDifferentOddEvenItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(160196))));
            this.toggleDifferentOddEvenItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(159873))));
            this.toggleDifferentOddEvenItem.Name = StringTable.Lookup(160739);
            // 
            // closeHeaderFooterItem
            // 
            this.closeHeaderFooterItem.Id = 96;
            this.closeHeaderFooterItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(160411))));
            this.closeHeaderFooterItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(161079))));
            this.closeHeaderFooterItem.Name = StringTable.Lookup(161216);
            // 
            // changeTableCellsShadingItem
            // 
            this.changeTableCellsShadingItem.Id = 97;
            this.changeTableCellsShadingItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(160833))));
            this.changeTableCellsShadingItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(160962))));
            this.changeTableCellsShadingItem.Name = StringTable.Lookup(160927);
            // 
            // changeTableBordersItem
            // 
            this.changeTableBordersItem.Id = 98;
            this.changeTableBordersItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(161614))));
            this.changeTableBordersItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(161544))));
            this.changeTableBordersItem.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
            new LinkPersistInfo(this.toggleCellBottomBorderItem),
            new LinkPersistInfo(this.toggleCellTopBorderItem),
            new LinkPersistInfo(this.toggleCellLeftBorderItem),
            new LinkPersistInfo(this.toggleCellRightBorderItem),
            new LinkPersistInfo(this.resetCellAllBordersItem),
            new LinkPersistInfo(this.toggleCellAllBordersItem),
            new LinkPersistInfo(this.toggleCellOutsideBorderItem),
            new LinkPersistInfo(this.toggleCellInsideBorderItem),
            new LinkPersistInfo(this.toggleCellInsideHorizontalBorderItem),
            new LinkPersistInfo(this.toggleCellInsideVerticalBorderItem),
            new LinkPersistInfo(BarLinkUserDefines.KeyTip, this.toggleTableGridLinesItem, "", false, true, true, 0, null, BarItemPaintStyle.Standard, StringTable.Lookup(161377), "")});
            this.changeTableBordersItem.Name = StringTable.Lookup(89325);
            // 
            // toggleCellBottomBorderItem
            // 
            this.toggleCellBottomBorderItem.Id = 99;
            this.toggleCellBottomBorderItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(89285))));
            this.toggleCellBottomBorderItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(89264))));
            this.toggleCellBottomBorderItem.Name = StringTable.Lookup(89933);
            // 
            // toggleCellTopBorderItem
            // 
            this.toggleCellTopBorderItem.Id = 100;
            this.toggleCellTopBorderItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(89671))));
            this.toggleCellTopBorderItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(89608))));
            this.toggleCellTopBorderItem.Name = StringTable.Lookup(86272);
            // 
            // toggleCellLeftBorderItem
            // 
            this.toggleCellLeftBorderItem.Id = 101;
            this.toggleCellLeftBorderItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(86268))));
            this.toggleCellLeftBorderItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(86185))));
            this.toggleCellLeftBorderItem.Name = StringTable.Lookup(86881);
            // 
            // toggleCellRightBorderItem
            // 
            this.toggleCellRightBorderItem.Id = 102;
            this.toggleCellRightBorderItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(86849))));
            this.toggleCellRightBorderItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(86845))));
            this.toggleCellRightBorderItem.Name = StringTable.Lookup(87028);
            // 
            // resetCellAllBordersItem
            // 
            this.resetCellAllBordersItem.Id = 103;
            this.resetCellAllBordersItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(86958))));
            this.resetCellAllBordersItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(86569))));
            this.resetCellAllBordersItem.Name = StringTable.Lookup(86754);
            // 
            // toggleCellAllBordersItem
            // 
            this.toggleCellAllBordersItem.Id = 104;
            this.toggleCellAllBordersItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(86710))));
            this.toggleCellAllBordersItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(87361))));
            this.toggleCellAllBordersItem.Name = StringTable.Lookup(84475);
            // 
            // toggleCellOutsideBorderItem
            // 
            this.toggleCellOutsideBorderItem.Id = 105;
            this.toggleCellOutsideBorderItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(84035))));
            this.toggleCellOutsideBorderItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(84181))));
            this.toggleCellOutsideBorderItem.Name = StringTable.Lookup(84485);
            // 
            // toggleCellInsideBorderItem
            // 
            this.toggleCellInsideBorderItem.Id = 106;
            this.toggleCellInsideBorderItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(84706))));
            this.toggleCellInsideBorderItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(84699))));
            this.toggleCellInsideBorderItem.Name = StringTable.Lookup(85359);
            // 
            // toggleCellInsideHorizontalBorderItem
            // 
            this.toggleCellInsideHorizontalBorderItem.Id = 107;
            this.toggleCellInsideHorizontalBorderItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(85325))));
            this.toggleCellInsideHorizontalBorderItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(85490))));
            this.toggleCellInsideHorizontalBorderItem.Name = StringTable.Lookup(82001);
            // 
            // toggleCellInsideVerticalBorderItem
            // 
            this.toggleCellInsideVerticalBorderItem.Id = 108;
            this.toggleCellInsideVerticalBorderItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(81931))));
            this.toggleCellInsideVerticalBorderItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(82084))));
            this.toggleCellInsideVerticalBorderItem.Name = StringTable.Lookup(82797);
            // 
            // toggleTableGridLinesItem
            // 
            this.toggleTableGridLinesItem.Id = 109;
            this.toggleTableGridLinesItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(82771))));
            this.toggleTableGridLinesItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(82920))));
            this.toggleTableGridLinesItem.Name = StringTable.Lookup(80505);
            // 
            // changeBorderLineStyleItem
            // 
            this.changeBorderLineStyleItem.Edit = this.borderLineStyleEdit;
            this.changeBorderLineStyleItem.EditWidth = 130;
            this.changeBorderLineStyleItem.Id = 110;
            this.changeBorderLineStyleItem.Name = StringTable.Lookup(80608);
            // 
            // borderLineStyleEdit
            // 
            this.borderLineStyleEdit.AutoHeight = false;
            this.borderLineStyleEdit.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.borderLineStyleEdit.Control = this.bodyEditor;
            this.borderLineStyleEdit.Name = StringTable.Lookup(80541);
            // 
            // changeBorderLineWeightItem
            // 
            this.changeBorderLineWeightItem.Edit = this.borderLineWeightEdit;
            this.changeBorderLineWeightItem.EditValue = 20;
            this.changeBorderLineWeightItem.EditWidth = 130;
            this.changeBorderLineWeightItem.Id = 111;
            this.changeBorderLineWeightItem.Name = StringTable.Lookup(225823);
            // 
            // borderLineWeightEdit
            // 
            this.borderLineWeightEdit.AutoHeight = false;
            this.borderLineWeightEdit.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.borderLineWeightEdit.Control = this.bodyEditor;
            this.borderLineWeightEdit.Name = StringTable.Lookup(225977);
            // 
            // changeBorderColorItem
            // 
            this.changeBorderColorItem.Id = 112;
            this.changeBorderColorItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(223270))));
            this.changeBorderColorItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(223468))));
            this.changeBorderColorItem.Name = StringTable.Lookup(224106);
            // 
            // selectTableElementsItem
            // 
            this.selectTableElementsItem.Id = 113;
            this.selectTableElementsItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(224095))));
            this.selectTableElementsItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(224024))));
            this.selectTableElementsItem.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
            new LinkPersistInfo(this.selectTableCellItem),
            new LinkPersistInfo(this.selectTableColumnItem),
            new LinkPersistInfo(this.selectTableRowItem),
            new LinkPersistInfo(this.selectTableItem)});
            this.selectTableElementsItem.Name = StringTable.Lookup(224986);
            // 
            // selectTableCellItem
            // 
            this.selectTableCellItem.Id = 114;
            this.selectTableCellItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(224896))));
            this.selectTableCellItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(222386))));
            this.selectTableCellItem.Name = StringTable.Lookup(223008);
            // 
            // selectTableColumnItem
            // 
            this.selectTableColumnItem.Id = 115;
            this.selectTableColumnItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(223214))));
            this.selectTableColumnItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(219528))));
            this.selectTableColumnItem.Name = StringTable.Lookup(219171);
            // 
            // selectTableRowItem
            // 
            this.selectTableRowItem.Id = 116;
            this.selectTableRowItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(219909))));
            this.selectTableRowItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(220081))));
            this.selectTableRowItem.Name = StringTable.Lookup(219721);
            // 
            // selectTableItem
            // 
            this.selectTableItem.Id = 117;
            this.selectTableItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(220813))));
            this.selectTableItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(217394))));
            this.selectTableItem.Name = StringTable.Lookup(217865);
            // 
            // deleteTableElementsItem
            // 
            this.deleteTableElementsItem.Id = 118;
            this.deleteTableElementsItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(218521))));
            this.deleteTableElementsItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(218346))));
            this.deleteTableElementsItem.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
            new LinkPersistInfo(this.showDeleteTableCellsFormItem),
            new LinkPersistInfo(this.deleteTableColumnsItem),
            new LinkPersistInfo(this.deleteTableRowsItem),
            new LinkPersistInfo(this.deleteTableItem)});
            this.deleteTableElementsItem.Name = StringTable.Lookup(218299);
            // 
            // showDeleteTableCellsFormItem
            // 
            this.showDeleteTableCellsFormItem.Id = 119;
            this.showDeleteTableCellsFormItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(219115))));
            this.showDeleteTableCellsFormItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(219036))));
            this.showDeleteTableCellsFormItem.Name = StringTable.Lookup(218668);
            // 
            // deleteTableColumnsItem
            // 
            this.deleteTableColumnsItem.Id = 120;
            this.deleteTableColumnsItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(218834))));
            this.deleteTableColumnsItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(215538))));
            this.deleteTableColumnsItem.Name = StringTable.Lookup(215430);
            // 
            // deleteTableRowsItem
            // 
            this.deleteTableRowsItem.Id = 121;
            this.deleteTableRowsItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(215119))));
            this.deleteTableRowsItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(215274))));
            this.deleteTableRowsItem.Name = StringTable.Lookup(215177);
            // 
            // deleteTableItem
            // 
            this.deleteTableItem.Id = 122;
            this.deleteTableItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(215877))));
            this.deleteTableItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(215820))));
            this.deleteTableItem.Name = StringTable.Lookup(215954);
            // 
            // insertRowAboveItem
            // 
            this.insertRowAboveItem.Id = 123;
            this.insertRowAboveItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(215636))));
            this.insertRowAboveItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(181177))));
            this.insertRowAboveItem.Name = StringTable.Lookup(180884);
            // 
            // insertRowBelowItem
            // 
            this.insertRowBelowItem.Id = 124;
            this.insertRowBelowItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(178568))));
            this.insertRowBelowItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(179069))));
            this.insertRowBelowItem.Name = StringTable.Lookup(178957);
            // 
            // insertColumnToLeftItem
            // 
            this.insertColumnToLeftItem.Id = 125;
            this.insertColumnToLeftItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(179191))));
            this.insertColumnToLeftItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(178762))));
            this.insertColumnToLeftItem.Name = StringTable.Lookup(178941);
            // 
            // insertColumnToRightItem
            // 
            this.insertColumnToRightItem.Id = 126;
            this.insertColumnToRightItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(178843))));
            this.insertColumnToRightItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(179468))));
            this.insertColumnToRightItem.Name = StringTable.Lookup(179615);
            // 
            // showInsertTableCellsFormItem
            // 
            this.showInsertTableCellsFormItem.Id = 127;
            this.showInsertTableCellsFormItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(179313))));
            this.showInsertTableCellsFormItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(179213))));
            this.showInsertTableCellsFormItem.Name = StringTable.Lookup(180037);
            // 
            // mergeTableCellsItem
            // 
            this.mergeTableCellsItem.Id = 128;
            this.mergeTableCellsItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(177549))));
            this.mergeTableCellsItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(177246))));
            this.mergeTableCellsItem.Name = StringTable.Lookup(177378);
            // 
            // showSplitTableCellsForm
            // 
            this.showSplitTableCellsForm.Id = 129;
            this.showSplitTableCellsForm.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(172451))));
            this.showSplitTableCellsForm.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(172111))));
            this.showSplitTableCellsForm.Name = StringTable.Lookup(172269);
            // 
            // splitTableItem
            // 
            this.splitTableItem.Id = 130;
            this.splitTableItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(172211))));
            this.splitTableItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(172915))));
            this.splitTableItem.Name = StringTable.Lookup(173795);
            // 
            // alignCellTopLeftItem
            // 
            this.alignCellTopLeftItem.Id = 131;
            this.alignCellTopLeftItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(173741))));
            this.alignCellTopLeftItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(172007))));
            this.alignCellTopLeftItem.Name = StringTable.Lookup(171930);
            // 
            // alignCellTopCenterItem
            // 
            this.alignCellTopCenterItem.Id = 132;
            this.alignCellTopCenterItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(171751))));
            this.alignCellTopCenterItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(171688))));
            this.alignCellTopCenterItem.Name = StringTable.Lookup(168226);
            // 
            // alignCellTopRightItem
            // 
            this.alignCellTopRightItem.Id = 133;
            this.alignCellTopRightItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(168024))));
            this.alignCellTopRightItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(168181))));
            this.alignCellTopRightItem.Name = StringTable.Lookup(168824);
            // 
            // alignCellMiddleLeftItem
            // 
            this.alignCellMiddleLeftItem.Id = 134;
            this.alignCellMiddleLeftItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(168735))));
            this.alignCellMiddleLeftItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(168883))));
            this.alignCellMiddleLeftItem.Name = StringTable.Lookup(168504);
            // 
            // alignCellMiddleCenterItem
            // 
            this.alignCellMiddleCenterItem.Id = 135;
            this.alignCellMiddleCenterItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(165903))));
            this.alignCellMiddleCenterItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(166026))));
            this.alignCellMiddleCenterItem.Name = StringTable.Lookup(166533);
            // 
            // alignCellMiddleRightItem
            // 
            this.alignCellMiddleRightItem.Id = 136;
            this.alignCellMiddleRightItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(164581))));
            this.alignCellMiddleRightItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(165232))));
            this.alignCellMiddleRightItem.Name = StringTable.Lookup(165182);
            // 
            // alignCellBottomLeftItem
            // 
            this.alignCellBottomLeftItem.Id = 137;
            this.alignCellBottomLeftItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(81407))));
            this.alignCellBottomLeftItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(81329))));
            this.alignCellBottomLeftItem.Name = StringTable.Lookup(80929);
            // 
            // alignCellBottomCenterItem
            // 
            this.alignCellBottomCenterItem.Id = 138;
            this.alignCellBottomCenterItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(81128))));
            this.alignCellBottomCenterItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(81491))));
            this.alignCellBottomCenterItem.Name = StringTable.Lookup(81572);
            // 
            // alignCellBottomRightItem
            // 
            this.alignCellBottomRightItem.Id = 139;
            this.alignCellBottomRightItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(78300))));
            this.alignCellBottomRightItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(77937))));
            this.alignCellBottomRightItem.Name = StringTable.Lookup(77828);
            // 
            // protectDocumentItem
            // 
            this.protectDocumentItem.Id = 140;
            this.protectDocumentItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(78635))));
            this.protectDocumentItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(78800))));
            this.protectDocumentItem.Name = StringTable.Lookup(78743);
            // 
            // changeEditingPermissionsItem
            // 
            this.changeEditingPermissionsItem.Id = 141;
            this.changeEditingPermissionsItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(78398))));
            this.changeEditingPermissionsItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(78551))));
            this.changeEditingPermissionsItem.Name = StringTable.Lookup(76350);
            // 
            // unprotectDocumentItem
            // 
            this.unprotectDocumentItem.Id = 142;
            this.unprotectDocumentItem.ImageOptions.Image = ((Image)(resources.GetObject(StringTable.Lookup(76518))));
            this.unprotectDocumentItem.ImageOptions.LargeImage = ((Image)(resources.GetObject(StringTable.Lookup(76492))));
            this.unprotectDocumentItem.Name = StringTable.Lookup(76472);
            // 
            // barButton
            // 
            this.barButton.Caption = StringTable.Lookup(77121);
            this.barButton.Id = 143;
            this.barButton.ImageOptions.Image = global::IsOutlook.Properties.Resources.SendMail;
            this.barButton.ImageOptions.LargeImage = global::IsOutlook.Properties.Resources.SendMail;
            this.barButton.Name = StringTable.Lookup(77264);
            sendTipTitle.Text = StringTable.Lookup(77121);
            sendTipItem.LeftIndent = 6;
            sendTipItem.Text = StringTable.Lookup(77239);
            sendSuperTip.Items.Add(sendTipTitle);
            sendSuperTip.Items.Add(sendTipItem);
            this.barButton.SuperTip = sendSuperTip;
            this.barButton.ItemClick += new ItemClickEventHandler(this.OnSendClick);
            // 
            // barButtonSecond
            // 
            this.barButtonSecond.Caption = StringTable.Lookup(76814);
            this.barButtonSecond.Id = 144;
            this.barButtonSecond.ImageOptions.ImageIndex = 0;
            this.barButtonSecond.ImageOptions.LargeImageIndex = 0;
            this.barButtonSecond.LargeWidth = 80;
            this.barButtonSecond.Name = StringTable.Lookup(76993);
            this.barButtonSecond.ItemClick += new ItemClickEventHandler(this.OnRibbonItemClick);
            // 
            // bccOwnerCheck
            // 
            this.bccOwnerCheck.BindableChecked = true;
            this.bccOwnerCheck.Caption = StringTable.Lookup(77023);
            this.bccOwnerCheck.Checked = true;
            this.bccOwnerCheck.CheckStyle = BarCheckStyles.Radio;
            this.bccOwnerCheck.Id = 148;
            this.bccOwnerCheck.ImageOptions.Image = global::IsOutlook.Properties.Resources.BccOwner;
            this.bccOwnerCheck.Name = StringTable.Lookup(77574);
            bccTipTitle.Text = StringTable.Lookup(77023);
            bccTipItem.LeftIndent = 6;
            bccTipItem.Text = StringTable.Lookup(77596);
            bccSuperTip.Items.Add(bccTipTitle);
            bccSuperTip.Items.Add(bccTipItem);
            this.bccOwnerCheck.SuperTip = bccSuperTip;
            // 
            // onePerCustomerCheck
            // 
            this.onePerCustomerCheck.Caption = StringTable.Lookup(254866);
            this.onePerCustomerCheck.Id = 149;
            this.onePerCustomerCheck.ImageOptions.Image = global::IsOutlook.Properties.Resources.OnePerCustomer;
            this.onePerCustomerCheck.Name = StringTable.Lookup(251950);
            perCustomerTipTitle.Text = StringTable.Lookup(254866);
            perCustomerTipItem.LeftIndent = 6;
            perCustomerTipItem.Text = StringTable.Lookup(253238);
            perCustomerSuperTip.Items.Add(perCustomerTipTitle);
            perCustomerSuperTip.Items.Add(perCustomerTipItem);
            this.onePerCustomerCheck.SuperTip = perCustomerSuperTip;
            // 
            // imageCollectionSecond
            // 
            this.imageCollectionSecond.ImageSize = new Size(32, 32);
            this.imageCollectionSecond.ImageStream = ((ImageCollectionStreamer)(resources.GetObject(StringTable.Lookup(250588))));
            this.imageCollectionSecond.Images.SetKeyName(0, StringTable.Lookup(249397));
            // 
            // homeRibbonPage
            // 
            this.homeRibbonPage.Groups.AddRange(new RibbonPageGroup[] {
            this.ribbonPageGroup,
            this.fontRibbonGroup,
            this.paragraphRibbonGroup,
            this.stylesRibbonGroup,
            this.editingRibbonGroup,
            this.clipboardRibbonGroup,
            this.ribbonPageGroupSecond});
            this.homeRibbonPage.Name = StringTable.Lookup(246082);
            // 
            // ribbonPageGroup
            // 
            this.ribbonPageGroup.ItemLinks.Add(this.barButton);
            this.ribbonPageGroup.ItemLinks.Add(this.bccOwnerCheck);
            this.ribbonPageGroup.ItemLinks.Add(this.onePerCustomerCheck);
            this.ribbonPageGroup.Name = StringTable.Lookup(246210);
            this.ribbonPageGroup.Text = StringTable.Lookup(246158);
            // 
            // fontRibbonGroup
            // 
            this.fontRibbonGroup.CaptionButtonVisible = DefaultBoolean.True;
            this.fontRibbonGroup.ItemLinks.Add(this.changeFontNameItem, StringTable.Lookup(246162));
            this.fontRibbonGroup.ItemLinks.Add(this.changeFontSizeItem);
            this.fontRibbonGroup.ItemLinks.Add(this.changeFontColorItem, StringTable.Lookup(245820));
            this.fontRibbonGroup.ItemLinks.Add(this.changeFontBackColorItem, StringTable.Lookup(68482));
            this.fontRibbonGroup.ItemLinks.Add(this.toggleFontBoldItem);
            this.fontRibbonGroup.ItemLinks.Add(this.toggleFontItalicItem);
            this.fontRibbonGroup.ItemLinks.Add(this.toggleFontUnderlineItem);
            this.fontRibbonGroup.ItemLinks.Add(this.toggleFontDoubleUnderlineItem);
            this.fontRibbonGroup.ItemLinks.Add(this.toggleFontStrikeoutItem);
            this.fontRibbonGroup.ItemLinks.Add(this.toggleFontDoubleStrikeoutItem);
            this.fontRibbonGroup.ItemLinks.Add(this.toggleFontSuperscriptItem);
            this.fontRibbonGroup.ItemLinks.Add(this.toggleFontSubscriptItem);
            this.fontRibbonGroup.ItemLinks.Add(this.changeTextCaseItem);
            this.fontRibbonGroup.ItemLinks.Add(this.fontSizeIncreaseItem, StringTable.Lookup(247524));
            this.fontRibbonGroup.ItemLinks.Add(this.fontSizeDecreaseItem, StringTable.Lookup(244079));
            this.fontRibbonGroup.ItemLinks.Add(this.clearFormattingItem, StringTable.Lookup(127229));
            this.fontRibbonGroup.ItemLinks.Add(this.showFontFormItem);
            this.fontRibbonGroup.Name = StringTable.Lookup(244171);
            // 
            // paragraphRibbonGroup
            // 
            this.paragraphRibbonGroup.CaptionButtonVisible = DefaultBoolean.True;
            this.paragraphRibbonGroup.ItemLinks.Add(this.toggleAlignLeftItem, StringTable.Lookup(244378));
            this.paragraphRibbonGroup.ItemLinks.Add(this.toggleAlignCenterItem, StringTable.Lookup(245191));
            this.paragraphRibbonGroup.ItemLinks.Add(this.toggleAlignRightItem, StringTable.Lookup(244816));
            this.paragraphRibbonGroup.ItemLinks.Add(this.toggleAlignJustifyItem, StringTable.Lookup(244913));
            this.paragraphRibbonGroup.ItemLinks.Add(this.changeLineSpacingItem, StringTable.Lookup(68567));
            this.paragraphRibbonGroup.ItemLinks.Add(this.toggleBulletedListItem, StringTable.Lookup(127245));
            this.paragraphRibbonGroup.ItemLinks.Add(this.toggleNumberingListItem, StringTable.Lookup(241990));
            this.paragraphRibbonGroup.ItemLinks.Add(this.toggleMultiLevelListItem, StringTable.Lookup(127420));
            this.paragraphRibbonGroup.ItemLinks.Add(this.decreaseIndentItem, StringTable.Lookup(241736));
            this.paragraphRibbonGroup.ItemLinks.Add(this.increaseIndentItem, StringTable.Lookup(241884));
            this.paragraphRibbonGroup.ItemLinks.Add(this.toggleShowWhitespaceItem);
            this.paragraphRibbonGroup.ItemLinks.Add(this.showParagraphFormItem);
            this.paragraphRibbonGroup.Name = StringTable.Lookup(241849);
            // 
            // stylesRibbonGroup
            // 
            this.stylesRibbonGroup.CaptionButtonVisible = DefaultBoolean.True;
            this.stylesRibbonGroup.ItemLinks.Add(this.changeStyleItem);
            this.stylesRibbonGroup.Name = StringTable.Lookup(75176);
            // 
            // editingRibbonGroup
            // 
            this.editingRibbonGroup.CaptionButtonVisible = DefaultBoolean.False;
            this.editingRibbonGroup.ItemLinks.Add(this.findItem, StringTable.Lookup(75149));
            this.editingRibbonGroup.ItemLinks.Add(this.replaceItem, StringTable.Lookup(75162));
            this.editingRibbonGroup.Name = StringTable.Lookup(74852);
            // 
            // clipboardRibbonGroup
            // 
            this.clipboardRibbonGroup.CaptionButtonVisible = DefaultBoolean.False;
            this.clipboardRibbonGroup.ItemLinks.Add(this.cutItem, StringTable.Lookup(72564));
            this.clipboardRibbonGroup.ItemLinks.Add(this.copyItem, StringTable.Lookup(72578));
            this.clipboardRibbonGroup.ItemLinks.Add(this.pasteItem, StringTable.Lookup(72397));
            this.clipboardRibbonGroup.Name = StringTable.Lookup(72392);
            // 
            // ribbonPageGroupSecond
            // 
            this.ribbonPageGroupSecond.ItemLinks.Add(this.barButtonSecond);
            this.ribbonPageGroupSecond.Name = StringTable.Lookup(72364);
            this.ribbonPageGroupSecond.Text = StringTable.Lookup(69837);
            // 
            // insertRibbonPage
            // 
            this.insertRibbonPage.Groups.AddRange(new RibbonPageGroup[] {
            this.pagesRibbonGroup,
            this.tablesRibbonGroup,
            this.illustrationsRibbonGroup,
            this.linksRibbonGroup,
            this.headerFooterRibbonGroup,
            this.symbolsRibbonGroup});
            this.insertRibbonPage.Name = StringTable.Lookup(69852);
            // 
            // pagesRibbonGroup
            // 
            this.pagesRibbonGroup.CaptionButtonVisible = DefaultBoolean.False;
            this.pagesRibbonGroup.ItemLinks.Add(this.insertPageBreakItem, StringTable.Lookup(70858));
            this.pagesRibbonGroup.Name = StringTable.Lookup(71217);
            // 
            // tablesRibbonGroup
            // 
            this.tablesRibbonGroup.CaptionButtonVisible = DefaultBoolean.False;
            this.tablesRibbonGroup.ItemLinks.Add(this.insertTableItem, StringTable.Lookup(71198));
            this.tablesRibbonGroup.Name = StringTable.Lookup(71398);
            // 
            // illustrationsRibbonGroup
            // 
            this.illustrationsRibbonGroup.CaptionButtonVisible = DefaultBoolean.False;
            this.illustrationsRibbonGroup.ItemLinks.Add(this.insertPictureItem, StringTable.Lookup(67910));
            this.illustrationsRibbonGroup.Name = StringTable.Lookup(68597);
            // 
            // linksRibbonGroup
            // 
            this.linksRibbonGroup.CaptionButtonVisible = DefaultBoolean.False;
            this.linksRibbonGroup.ItemLinks.Add(this.insertBookmarkItem, StringTable.Lookup(68567));
            this.linksRibbonGroup.ItemLinks.Add(this.insertHyperlinkItem, StringTable.Lookup(68482));
            this.linksRibbonGroup.Name = StringTable.Lookup(68163);
            // 
            // headerFooterRibbonGroup
            // 
            this.headerFooterRibbonGroup.CaptionButtonVisible = DefaultBoolean.False;
            this.headerFooterRibbonGroup.ItemLinks.Add(this.editPageHeaderItem, StringTable.Lookup(68189));
            this.headerFooterRibbonGroup.ItemLinks.Add(this.editPageFooterItem, StringTable.Lookup(68187));
            this.headerFooterRibbonGroup.ItemLinks.Add(this.insertPageNumberItem, StringTable.Lookup(127337));
            this.headerFooterRibbonGroup.ItemLinks.Add(this.insertPageCountItem);
            this.headerFooterRibbonGroup.Name = StringTable.Lookup(127314);
            // 
            // symbolsRibbonGroup
            // 
            this.symbolsRibbonGroup.CaptionButtonVisible = DefaultBoolean.False;
            this.symbolsRibbonGroup.ItemLinks.Add(this.insertSymbolItem, StringTable.Lookup(127245));
            this.symbolsRibbonGroup.Name = StringTable.Lookup(127463);
            // 
            // pageLayoutRibbonPage
            // 
            this.pageLayoutRibbonPage.Groups.AddRange(new RibbonPageGroup[] {
            this.pageSetupRibbonGroup});
            this.pageLayoutRibbonPage.Name = StringTable.Lookup(127427);
            // 
            // pageSetupRibbonGroup
            // 
            this.pageSetupRibbonGroup.CaptionButtonVisible = DefaultBoolean.True;
            this.pageSetupRibbonGroup.ItemLinks.Add(this.changeSectionMarginsItem, StringTable.Lookup(127420));
            this.pageSetupRibbonGroup.ItemLinks.Add(this.changeSectionOrientationItem, StringTable.Lookup(68187));
            this.pageSetupRibbonGroup.ItemLinks.Add(this.changeSectionColumnsItem, StringTable.Lookup(127386));
            this.pageSetupRibbonGroup.Name = StringTable.Lookup(127049);
            // 
            // viewRibbonPage
            // 
            this.viewRibbonPage.Groups.AddRange(new RibbonPageGroup[] {
            this.documentViewsRibbonGroup,
            this.showRibbonGroup,
            this.zoomRibbonGroup});
            this.viewRibbonPage.Name = StringTable.Lookup(127023);
            // 
            // documentViewsRibbonGroup
            // 
            this.documentViewsRibbonGroup.CaptionButtonVisible = DefaultBoolean.False;
            this.documentViewsRibbonGroup.ItemLinks.Add(this.switchToSimpleViewItem, StringTable.Lookup(126978));
            this.documentViewsRibbonGroup.ItemLinks.Add(this.switchToDraftViewItem, StringTable.Lookup(127229));
            this.documentViewsRibbonGroup.ItemLinks.Add(this.switchToPrintLayoutItem, StringTable.Lookup(67910));
            this.documentViewsRibbonGroup.Name = StringTable.Lookup(127755);
            // 
            // showRibbonGroup
            // 
            this.showRibbonGroup.CaptionButtonVisible = DefaultBoolean.False;
            this.showRibbonGroup.ItemLinks.Add(this.toggleHorizontalRulerItem);
            this.showRibbonGroup.ItemLinks.Add(this.toggleVerticalRulerItem);
            this.showRibbonGroup.Name = StringTable.Lookup(127997);
            // 
            // zoomRibbonGroup
            // 
            this.zoomRibbonGroup.CaptionButtonVisible = DefaultBoolean.False;
            this.zoomRibbonGroup.ItemLinks.Add(this.zoomOutItem);
            this.zoomRibbonGroup.ItemLinks.Add(this.zoomInItem);
            this.zoomRibbonGroup.Name = StringTable.Lookup(165318);
            // 
            // statusBar
            // 
            this.statusBar.Location = new Point(0, 670);
            this.statusBar.Name = StringTable.Lookup(228302);
            this.statusBar.Ribbon = this.ribbon;
            this.statusBar.Size = new Size(970, 24);
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.richEditPanel);
            this.mainPanel.Dock = DockStyle.Fill;
            this.mainPanel.Location = new Point(0, 158);
            this.mainPanel.Name = StringTable.Lookup(227957);
            this.mainPanel.Size = new Size(970, 512);
            this.mainPanel.TabIndex = 2;
            // 
            // richEditPanel
            // 
            this.richEditPanel.Controls.Add(this.layoutControl);
            this.richEditPanel.Dock = DockStyle.Fill;
            this.richEditPanel.Location = new Point(0, 0);
            this.richEditPanel.Name = StringTable.Lookup(225479);
            this.richEditPanel.Size = new Size(970, 512);
            this.richEditPanel.TabIndex = 1;
            // 
            // layoutControl
            // 
            this.layoutControl.Controls.Add(this.groupControl);
            this.layoutControl.Controls.Add(this.bodyEditor);
            this.layoutControl.Dock = DockStyle.Fill;
            this.layoutControl.Location = new Point(0, 0);
            this.layoutControl.Name = StringTable.Lookup(225910);
            this.layoutControl.Root = this.layoutGroup;
            this.layoutControl.Size = new Size(970, 512);
            this.layoutControl.TabIndex = 2;
            this.layoutControl.Text = StringTable.Lookup(225910);
            // 
            // groupControl
            // 
            this.groupControl.Controls.Add(this.attachmentEdit);
            this.groupControl.Controls.Add(this.attachmentLabel);
            this.groupControl.Controls.Add(this.subjectEdit);
            this.groupControl.Controls.Add(this.bccEdit);
            this.groupControl.Controls.Add(this.ccEdit);
            this.groupControl.Controls.Add(this.toEdit);
            this.groupControl.Controls.Add(this.senderCombo);
            this.groupControl.Controls.Add(this.contactCombo);
            this.groupControl.Controls.Add(this.accountComboBox);
            this.groupControl.Controls.Add(this.headerLabel4);
            this.groupControl.Controls.Add(this.headerLabel1);
            this.groupControl.Controls.Add(this.headerLabel7);
            this.groupControl.Controls.Add(this.headerLabel6);
            this.groupControl.Controls.Add(this.headerLabel2);
            this.groupControl.Controls.Add(this.headerLabel5);
            this.groupControl.Controls.Add(this.headerLabel3);
            this.groupControl.Location = new Point(12, 12);
            this.groupControl.Name = StringTable.Lookup(225830);
            this.groupControl.ShowCaption = false;
            this.groupControl.Size = new Size(946, 104);
            this.groupControl.TabIndex = 1;
            this.groupControl.Text = StringTable.Lookup(225830);
            // 
            // attachmentEdit
            // 
            this.attachmentEdit.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.attachmentEdit.Location = new Point(724, 76);
            this.attachmentEdit.MenuManager = this.ribbon;
            this.attachmentEdit.Name = StringTable.Lookup(225803);
            this.attachmentEdit.Size = new Size(201, 20);
            this.attachmentEdit.TabIndex = 15;
            // 
            // subjectEdit
            // 
            this.subjectEdit.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.subjectEdit.Location = new Point(89, 80);
            this.subjectEdit.MenuManager = this.ribbon;
            this.subjectEdit.Name = StringTable.Lookup(242555);
            this.subjectEdit.Size = new Size(516, 20);
            this.subjectEdit.TabIndex = 13;
            this.subjectEdit.TextChanged += new System.EventHandler(this.OnFormClosing);
            // 
            // bccEdit
            // 
            this.bccEdit.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.bccEdit.Location = new Point(724, 45);
            this.bccEdit.MenuManager = this.ribbon;
            this.bccEdit.Name = StringTable.Lookup(240869);
            this.bccEdit.Size = new Size(201, 20);
            this.bccEdit.TabIndex = 11;
            // 
            // ccEdit
            // 
            this.ccEdit.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.ccEdit.Location = new Point(404, 49);
            this.ccEdit.MenuManager = this.ribbon;
            this.ccEdit.Name = StringTable.Lookup(240810);
            this.ccEdit.Size = new Size(201, 20);
            this.ccEdit.TabIndex = 9;
            this.ccEdit.TextChanged += new System.EventHandler(this.OnSelectionChanged);
            // 
            // toEdit
            // 
            this.toEdit.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.toEdit.Location = new Point(89, 45);
            this.toEdit.MenuManager = this.ribbon;
            this.toEdit.Name = StringTable.Lookup(241499);
            this.toEdit.Size = new Size(245, 20);
            this.toEdit.TabIndex = 7;
            // 
            // senderCombo
            // 
            this.senderCombo.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.senderCombo.Location = new Point(724, 16);
            this.senderCombo.MenuManager = this.ribbon;
            this.senderCombo.Name = StringTable.Lookup(241296);
            this.senderCombo.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.senderCombo.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.senderCombo.Size = new Size(201, 20);
            this.senderCombo.TabIndex = 5;
            this.senderCombo.SelectedIndexChanged += new System.EventHandler(this.OnAccountSelected);
            this.senderCombo.TextChanged += new System.EventHandler(this.OnAttachmentsChanged);
            // 
            // contactCombo
            // 
            this.contactCombo.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.contactCombo.Location = new Point(404, 16);
            this.contactCombo.MenuManager = this.ribbon;
            this.contactCombo.Name = StringTable.Lookup(237899);
            this.contactCombo.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.contactCombo.Properties.Sorted = true;
            this.contactCombo.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.contactCombo.Size = new Size(201, 20);
            this.contactCombo.TabIndex = 3;
            this.contactCombo.TextChanged += new System.EventHandler(this.OnEditorLoaded);
            // 
            // accountComboBox
            // 
            this.accountComboBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.accountComboBox.Location = new Point(89, 16);
            this.accountComboBox.MenuManager = this.ribbon;
            this.accountComboBox.Name = StringTable.Lookup(237853);
            this.accountComboBox.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.accountComboBox.Properties.Sorted = true;
            this.accountComboBox.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.accountComboBox.Size = new Size(245, 20);
            this.accountComboBox.TabIndex = 1;
            this.accountComboBox.SelectedIndexChanged += new System.EventHandler(this.RefreshPreview);
            // 
            // layoutGroup
            // 
            this.layoutGroup.CustomizationFormText = StringTable.Lookup(77547);
            this.layoutGroup.EnableIndentsWithoutBorders = DefaultBoolean.True;
            this.layoutGroup.GroupBordersVisible = false;
            this.layoutGroup.Items.AddRange(new BaseLayoutItem[] {
            this.layoutItemOne,
            this.layoutItemTwo,
            this.layoutSplitter});
            this.layoutGroup.Name = StringTable.Lookup(77547);
            this.layoutGroup.Size = new Size(970, 512);
            this.layoutGroup.TextVisible = false;
            // 
            // layoutItemOne
            // 
            this.layoutItemOne.Control = this.groupControl;
            this.layoutItemOne.CustomizationFormText = StringTable.Lookup(74048);
            this.layoutItemOne.Location = new Point(0, 0);
            this.layoutItemOne.Name = StringTable.Lookup(74048);
            this.layoutItemOne.Size = new Size(950, 108);
            this.layoutItemOne.TextSize = new Size(0, 0);
            this.layoutItemOne.TextVisible = false;
            // 
            // layoutItemTwo
            // 
            this.layoutItemTwo.Control = this.bodyEditor;
            this.layoutItemTwo.CustomizationFormText = StringTable.Lookup(74046);
            this.layoutItemTwo.Location = new Point(0, 118);
            this.layoutItemTwo.Name = StringTable.Lookup(74046);
            this.layoutItemTwo.Size = new Size(950, 374);
            this.layoutItemTwo.TextSize = new Size(0, 0);
            this.layoutItemTwo.TextVisible = false;
            // 
            // layoutSplitter
            // 
            this.layoutSplitter.AllowHotTrack = true;
            this.layoutSplitter.CustomizationFormText = StringTable.Lookup(74159);
            this.layoutSplitter.Location = new Point(0, 108);
            this.layoutSplitter.Name = StringTable.Lookup(74159);
            this.layoutSplitter.Size = new Size(950, 10);
            // 
            // richEditBarController
            // 
            foreach (BarItem commandItem in commandItems)
            {
                this.richEditBarController.BarItems.Add(commandItem);
            }
            this.richEditBarController.Control = this.bodyEditor;
            // 
            // EmailForm
            // 
            this.AllowFormGlass = DefaultBoolean.False;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1000, 850);
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.ribbon);
            this.IconOptions.Icon = ((Icon)(resources.GetObject(StringTable.Lookup(237957))));
            this.Name = StringTable.Lookup(237706);
            this.Ribbon = this.ribbon;
            this.StartPosition = FormStartPosition.CenterParent;
            this.StatusBar = this.statusBar;
            this.Text = StringTable.Lookup(238578);
            this.Load += new System.EventHandler(this.LoadRecipients);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontNameEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontSizeEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.styleEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderLineStyleEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderLineWeightEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollectionSecond)).EndInit();
            this.mainPanel.ResumeLayout(false);
            this.richEditPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).EndInit();
            this.layoutControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl)).EndInit();
            this.groupControl.ResumeLayout(false);
            this.groupControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.attachmentEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.subjectEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bccEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ccEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.senderCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.contactCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.accountComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemOne)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemTwo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutSplitter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.richEditBarController)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
