/*
 * A WinForms ribbon form that shows a PDF read-only in a QlmXtraPdfViewer, with the license key
 * and the PDF bytes both read from data packed into the file at exePath. The constructor reads the
 * arguments, builds the controls and sets the icon. The Load event then runs LoadPackedData,
 * ApplyTitle and CheckLicenseAndLoadDocument in that order, because the later steps read
 * licenseValidator, documentData and warningRequired, which the first step sets. A failed product
 * check opens the about form and ends the process if the check still fails. Form size and location
 * come from application settings, which are saved on closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraPdfViewer;
using DevExpress.XtraPdfViewer.Bars;
using QLM;
using QlmLicenseLib;

namespace LanviTia
{
    public class QlmPdfReader : XtraForm
    {
        private string[] args;
        /// <summary>
        /// When true, each loading step reports its progress in a message box; it is set only by
        /// the /licpos: argument.
        /// </summary>
        private bool showDiagnostics;
        /// <summary>
        /// Holds the PDF bytes from the second packed read, after SetResource has transformed them
        /// with the document key; stays null when nothing was packed.
        /// </summary>
        private byte[] documentData;
        /// <summary>
        /// Collects, by OR, the flag returned from each ReadData call; if either read set it,
        /// OnFormLoad shows ShowWarning once after loading.
        /// </summary>
        private bool warningRequired;
        /// <summary>
        /// Stays null when no license data is found; CheckLicenseAndLoadDocument dereferences it,
        /// so a null here ends up in that method's catch block.
        /// </summary>
        private LicenseValidator licenseValidator;
        private string licenseKey;
        /// <summary>
        /// Path of the assembly that called the constructor; LoadPackedData and LoadLicenseFromFile
        /// read their data from this file.
        /// </summary>
        private string exePath;
        private System.ComponentModel.IContainer components;
        private QlmXtraPdfViewer pdfViewer;
        private RibbonControl ribbonControl;
        private PdfFileOpenBarItem fileOpenItem;
        private PdfFileSaveAsBarItem fileSaveAsItem;
        private PdfFilePrintBarItem filePrintItem;
        private PdfPreviousPageBarItem previousPageItem;
        private PdfNextPageBarItem nextPageItem;
        private PdfFindTextBarItem findTextItem;
        private PdfZoomOutBarItem zoomOutItem;
        private PdfZoomInBarItem zoomInItem;
        private PdfExactZoomListBarSubItem exactZoomListItem;
        private PdfZoom10CheckItem zoom10Item;
        private PdfZoom25CheckItem zoom25Item;
        private PdfZoom50CheckItem zoom50Item;
        private PdfZoom75CheckItem zoom75Item;
        private PdfZoom100CheckItem zoom100Item;
        private PdfZoom125CheckItem zoom125Item;
        private PdfZoom150CheckItem zoom150Item;
        private PdfZoom200CheckItem zoom200Item;
        private PdfZoom400CheckItem zoom400Item;
        private PdfZoom500CheckItem zoom500Item;
        private PdfSetActualSizeZoomModeCheckItem actualSizeZoomItem;
        private PdfSetPageLevelZoomModeCheckItem pageLevelZoomItem;
        private PdfSetFitWidthZoomModeCheckItem fitWidthZoomItem;
        private PdfSetFitVisibleZoomModeCheckItem fitVisibleZoomItem;
        private PdfExportFormDataBarItem exportFormDataItem;
        private PdfImportFormDataBarItem importFormDataItem;
        private PdfRibbonPage pdfRibbonPage;
        private PdfFileRibbonPageGroup fileGroup;
        private PdfNavigationRibbonPageGroup navigationGroup;
        private PdfZoomRibbonPageGroup zoomGroup;
        private PdfFormDataRibbonPage formDataPage;
        private PdfFormDataBarPageGroup formDataGroup;
        private PdfBarController pdfBarController;
        private BarAndDockingController barAndDockingController;
        private OpenFileDialog openFileDialog;
        private BarButtonItem aboutButton;
        private RibbonPageGroup aboutGroup;
        private BarAndDockingController barAndDockingController1;
        private BarAndDockingController barAndDockingController2;
        private BarAndDockingController barAndDockingController3;
        private BarAndDockingController barAndDockingController4;
        private BarAndDockingController barAndDockingController5;
        /// <summary>
        /// Any licPos value other than -1 after parsing turns on diagnostics; the number itself is
        /// not kept. A failure during setup is shown in an error box, but the form is still
        /// constructed.
        /// </summary>
        public QlmPdfReader(string[] _args)
        {
            args = _args;
            try
            {
                int licPos = -1;
                Util.ParseIntArgument(args, "/licpos:", ref licPos);
                if (licPos != -1)
                {
                    showDiagnostics = true;
                    licPos = -1;
                }

                // GetCallingAssembly returns the assembly whose code called this constructor,
                // which can differ from the one holding this class.
                exePath = Assembly.GetCallingAssembly().Location;
                InitializeComponent();
                // Hides the open/save/print group right after the ribbon is built, so those
                // buttons are not shown on the page.
                fileGroup.Visible = false;
                LoadApplicationIcon();
            }
            catch (Exception exception_0)
            {
                MessageBox.Show(this, Info.GetError(exception_0), StringResources.GetString(6990), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Replaces the shown document with a PDF the user picks; a cancelled dialog leaves the
        /// current one in place.
        /// </summary>
        private void OnOpenItemClick(object sender, ItemClickEventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
                pdfViewer.LoadDocument(openFileDialog.FileName);
        }
        private void OnDocumentChanged(object sender, PdfDocumentChangedEventArgs e)
        {
        }
        /// <summary>
        /// Reads two blocks through the same packer with the same index: the first result is used
        /// as the license key and the second as the document. Swapping the calls would swap their
        /// roles. If the first block is null, the method returns before the validator or the
        /// document is set.
        /// </summary>
        private void LoadPackedData()
        {
            long _licenseDate = 0L;
            bool _isAL = false;
            byte[] _licenseData = null;
            using QlmExePacker _p = new QlmExePacker(exePath, false, true);

            _licenseDate = 0L;
            _isAL = false;
            _licenseData = _p.ReadData(0, ref _licenseDate, out _isAL);
            warningRequired |= _isAL;

            if (_licenseData == null)
            {
                if (showDiagnostics)
                {
                    QlmMessageBox.Show(this, StringResources.GetString(6727));
                }
                return;
            }
            licenseKey = Encoding.UTF8.GetString(_licenseData);
            if (showDiagnostics)
            {
                QlmMessageBox.Show(this, StringResources.GetString(5279) + licenseKey);
            }

            // The validator must exist before the document is processed, because the document key
            // comes from its Settings.
            licenseValidator = new LicenseValidator(licenseKey, true);

            documentData = _p.ReadData(0, ref _licenseDate, out _isAL);
            warningRequired |= _isAL;
            if (showDiagnostics)
            {
                QlmMessageBox.Show(this, StringResources.GetString(4674));
            }

            if (documentData != null)
            {
                licenseValidator.Settings.GetDocumentKey();
                // The viewer later loads only this transformed array, not the bytes as they were
                // packed.
                documentData = IsLangResource.SetResource(documentData, licenseValidator.Settings.GetDocumentKey());
                if (showDiagnostics)
                {
                    QlmMessageBox.Show(this, StringResources.GetString(4718));
                }

                return;
            }
            if (showDiagnostics)
            {
                if (documentData == null)
                {
                    QlmMessageBox.Show(this, StringResources.GetString(3542));
                }
            }
        }
        private void ShowWarning()
        {
            QlmMessageBox.Show(this, StringResources.GetString(3171), StringResources.GetString(3902), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        /// <summary>
        /// Reads license bytes through Util.ReadLicenseData using exePath. On null it leaves
        /// licenseKey and licenseValidator unchanged; otherwise it replaces both the same way
        /// LoadPackedData does.
        /// </summary>
        private void LoadLicenseFromFile()
        {
            byte[] _d = Util.ReadLicenseData(exePath, string.Empty, StringResources.GetString(3881));
            if (_d == null)
            {
                if (showDiagnostics)
                {
                    QlmMessageBox.Show(this, StringResources.GetString(3671));
                }

                return;
            }
            licenseKey = Encoding.UTF8.GetString(_d);
            if (showDiagnostics)
            {
                QlmMessageBox.Show(this, StringResources.GetString(1897) + licenseKey);
            }

            licenseValidator = new LicenseValidator(licenseKey, true);
        }
        private void OnFormLoad(object sender, EventArgs e)
        {
            LoadPackedData();
            ApplyTitle();
            CheckLicenseAndLoadDocument();
            if (warningRequired)
            {
                ShowWarning();
            }
        }
        /// <summary>
        /// Changes the caption only when a validator with Settings and a non-empty Title exists;
        /// otherwise the text set in InitializeComponent remains.
        /// </summary>
        private void ApplyTitle()
        {
            if (licenseValidator != null && licenseValidator.Settings != null && !string.IsNullOrEmpty(licenseValidator.Settings.Title))
            {
                Text = licenseValidator.Settings.Title;
            }
        }
        /// <summary>
        /// Uses the executing assembly rather than exePath. Any failure is swallowed, so the
        /// resource icon set in InitializeComponent stays.
        /// </summary>
        private void LoadApplicationIcon()
        {
            System.Drawing.Icon icon = null;
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            try
            {
                icon = System.Drawing.Icon.ExtractAssociatedIcon(executingAssembly.Location);
                if (icon != null)
                {
                    Icon = icon;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The product is checked first. On failure the about form opens, the check runs again, and
        /// a second failure ends the process. If checkExpiration returns true, the about form and a
        /// product recheck also run when the days valid after expiration are at most
        /// GetLastValidIndex: for example, 2 days against an index of 3 gives 2 &lt;= 3, so the
        /// form opens. An index of 1 would skip it. Any exception, including a null validator, is
        /// shown in an error box, and the document is then not loaded.
        /// </summary>
        private void CheckLicenseAndLoadDocument()
        {
            bool flag = false;
            string message = string.Empty;
            try
            {
                if (!licenseValidator.checkProduct(licenseValidator.Settings.ProductCode, ref flag, ref message))
                {
                    ShowAboutForm();
                    if (!licenseValidator.checkProduct(licenseValidator.Settings.ProductCode, ref flag, ref message))
                    {
                        if (showDiagnostics)
                        {
                            QlmMessageBox.Show(this, StringResources.GetString(16308));
                        }

                        // Ends the whole process at once rather than closing only this form.
                        Environment.Exit(0);
                    }
                }

                if (licenseValidator.checkExpiration())
                {
                    int lastValidIndex = licenseValidator.Settings.GetLastValidIndex();
                    if (licenseValidator.getValidDaysAfterExpiration() <= lastValidIndex)
                    {
                        ShowAboutForm();
                        if (!licenseValidator.checkProduct(licenseValidator.Settings.ProductCode, ref flag, ref message))
                        {
                            if (showDiagnostics)
                            {
                                QlmMessageBox.Show(this, StringResources.GetString(16308));
                            }

                            Environment.Exit(0);
                        }
                    }
                }

                if (documentData != null)
                {
                    // The stream wraps the documentData array directly.
                    MemoryStream stream = new MemoryStream(documentData);
                    pdfViewer.LoadDocument(stream);
                    if (showDiagnostics)
                    {
                        QlmMessageBox.Show(this, StringResources.GetString(16189));
                    }
                }
            }
            catch (Exception _e3)
            {
                QlmMessageBox.Show(this, Info.GetError(_e3), StringResources.GetString(14824), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Opens modally with the current licenseKey, which can be null. Callers run checkProduct
        /// again only after it closes.
        /// </summary>
        private void ShowAboutForm()
        {
            QlmAboutForm _fr = new QlmAboutForm(licenseKey);
            _fr.ShowDialog();
        }
        private void OnAboutItemClick(object sender, ItemClickEventArgs e)
        {
            ShowAboutForm();
        }
        /// <summary>
        /// Saves Properties.Settings.Default, whose FormSize and FormLocation give the window's
        /// starting size and position.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Hides every link whose item is named "miZoomMode", in both e.Menu and e.ItemLinks. An
        /// exception on one link is ignored, so the remaining links are still checked.
        /// </summary>
        private void OnPopupMenuShowing(object sender, PdfPopupMenuShowingEventArgs e)
        {
            if (e.Menu != null)
            {
                foreach (BarItemLink _a in e.Menu.ItemLinks)
                {
                    try
                    {
                        if (_a.Item.Name == "miZoomMode")
                        {
                            _a.Visible = false;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            if (e.ItemLinks != null)
            {
                foreach (BarItemLink _link in e.ItemLinks)
                {
                    try
                    {
                        if (_link.Item.Name == "miZoomMode")
                        {
                            _link.Visible = false;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        /// <summary>
        /// The components container owns the docking controllers and pdfBarController, so disposing
        /// it releases them as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds and wires the viewer and ribbon between BeginInit/EndInit and
        /// SuspendLayout/ResumeLayout. Ribbon item Ids run from 0 to 26, with MaxItemId at 27, one
        /// above the highest. The viewer is read-only in hand-tool mode, and save-as and print are
        /// set never to be visible. Form size and location come from settings, and the Load and
        /// FormClosing handlers are attached last.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = null;
            components = new System.ComponentModel.Container();
            componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(QlmPdfReader));
            barAndDockingController5 = new BarAndDockingController(components);
            barAndDockingController4 = new BarAndDockingController(components);
            barAndDockingController3 = new BarAndDockingController(components);
            barAndDockingController2 = new BarAndDockingController(components);
            barAndDockingController1 = new BarAndDockingController(components);
            barAndDockingController = new BarAndDockingController(components);
            pdfViewer = new QlmXtraPdfViewer();
            ribbonControl = new RibbonControl();
            fileOpenItem = new PdfFileOpenBarItem();
            fileSaveAsItem = new PdfFileSaveAsBarItem();
            filePrintItem = new PdfFilePrintBarItem();
            previousPageItem = new PdfPreviousPageBarItem();
            nextPageItem = new PdfNextPageBarItem();
            findTextItem = new PdfFindTextBarItem();
            zoomOutItem = new PdfZoomOutBarItem();
            zoomInItem = new PdfZoomInBarItem();
            exactZoomListItem = new PdfExactZoomListBarSubItem();
            zoom10Item = new PdfZoom10CheckItem();
            zoom25Item = new PdfZoom25CheckItem();
            zoom50Item = new PdfZoom50CheckItem();
            zoom75Item = new PdfZoom75CheckItem();
            zoom100Item = new PdfZoom100CheckItem();
            zoom125Item = new PdfZoom125CheckItem();
            zoom150Item = new PdfZoom150CheckItem();
            zoom200Item = new PdfZoom200CheckItem();
            zoom400Item = new PdfZoom400CheckItem();
            zoom500Item = new PdfZoom500CheckItem();
            actualSizeZoomItem = new PdfSetActualSizeZoomModeCheckItem();
            pageLevelZoomItem = new PdfSetPageLevelZoomModeCheckItem();
            fitWidthZoomItem = new PdfSetFitWidthZoomModeCheckItem();
            fitVisibleZoomItem = new PdfSetFitVisibleZoomModeCheckItem();
            exportFormDataItem = new PdfExportFormDataBarItem();
            importFormDataItem = new PdfImportFormDataBarItem();
            aboutButton = new BarButtonItem();
            pdfRibbonPage = new PdfRibbonPage();
            fileGroup = new PdfFileRibbonPageGroup();
            navigationGroup = new PdfNavigationRibbonPageGroup();
            zoomGroup = new PdfZoomRibbonPageGroup();
            aboutGroup = new RibbonPageGroup();
            formDataPage = new PdfFormDataRibbonPage();
            formDataGroup = new PdfFormDataBarPageGroup();
            pdfBarController = new PdfBarController(components);
            openFileDialog = new OpenFileDialog();
            ((ISupportInitialize)barAndDockingController5).BeginInit();
            ((ISupportInitialize)barAndDockingController4).BeginInit();
            ((ISupportInitialize)barAndDockingController3).BeginInit();
            ((ISupportInitialize)barAndDockingController2).BeginInit();
            ((ISupportInitialize)barAndDockingController1).BeginInit();
            ((ISupportInitialize)barAndDockingController).BeginInit();
            ((ISupportInitialize)ribbonControl).BeginInit();
            ((ISupportInitialize)pdfBarController).BeginInit();
            SuspendLayout();
            barAndDockingController5.PropertiesDocking.ViewStyle = DockingViewStyle.Light;
            barAndDockingController4.PropertiesDocking.ViewStyle = DockingViewStyle.Light;
            barAndDockingController3.PropertiesDocking.ViewStyle = DockingViewStyle.Light;
            barAndDockingController2.PropertiesDocking.ViewStyle = DockingViewStyle.Light;
            barAndDockingController1.PropertiesDocking.ViewStyle = DockingViewStyle.Light;
            barAndDockingController.PropertiesDocking.ViewStyle = DockingViewStyle.Light;
            pdfViewer.CursorMode = PdfCursorMode.HandTool;
            pdfViewer.Dock = DockStyle.Fill;
            pdfViewer.Location = new Point(0, 116);
            pdfViewer.MenuManager = ribbonControl;
            pdfViewer.Name = StringResources.GetString(22539);
            pdfViewer.ReadOnly = true;
            pdfViewer.Size = new Size(1024, 652);
            pdfViewer.TabIndex = 0;
            pdfViewer.DocumentChanged += OnDocumentChanged;
            pdfViewer.PopupMenuShowing += OnPopupMenuShowing;
            ribbonControl.Controller = barAndDockingController5;
            ribbonControl.ExpandCollapseItem.Id = 0;
            ribbonControl.Items.AddRange(new BarItem[] { ribbonControl.ExpandCollapseItem, fileOpenItem, fileSaveAsItem, filePrintItem, previousPageItem, nextPageItem, findTextItem, zoomOutItem, zoomInItem, exactZoomListItem, zoom10Item, zoom25Item, zoom50Item, zoom75Item, zoom100Item, zoom125Item, zoom150Item, zoom200Item, zoom400Item, zoom500Item, actualSizeZoomItem, pageLevelZoomItem, fitWidthZoomItem, fitVisibleZoomItem, exportFormDataItem, importFormDataItem, aboutButton });
            ribbonControl.Location = new Point(0, 0);
            ribbonControl.MaxItemId = 27;
            ribbonControl.Name = "pdfRibbonController1";
            ribbonControl.Pages.AddRange(new RibbonPage[] { pdfRibbonPage, formDataPage });
            ribbonControl.RibbonStyle = RibbonControlStyle.Office2010;
            ribbonControl.ShowApplicationButton = DefaultBoolean.False;
            ribbonControl.ShowExpandCollapseButton = DefaultBoolean.False;
            ribbonControl.ShowQatLocationSelector = false;
            ribbonControl.ShowToolbarCustomizeItem = false;
            ribbonControl.Size = new Size(1024, 116);
            ribbonControl.Toolbar.ShowCustomizeItem = false;
            ribbonControl.ToolbarLocation = RibbonQuickAccessToolbarLocation.Hidden;
            fileOpenItem.Id = 1;
            fileOpenItem.ItemShortcut = new BarShortcut(Keys.O | Keys.Control);
            fileOpenItem.Name = StringResources.GetString(20460);
            fileOpenItem.ItemClick += OnOpenItemClick;
            fileSaveAsItem.Id = 2;
            fileSaveAsItem.ItemShortcut = new BarShortcut(Keys.S | Keys.Control);
            fileSaveAsItem.Name = StringResources.GetString(20373);
            fileSaveAsItem.Visibility = BarItemVisibility.Never;
            filePrintItem.Id = 3;
            filePrintItem.ItemShortcut = new BarShortcut(Keys.P | Keys.Control);
            filePrintItem.Name = StringResources.GetString(20403);
            filePrintItem.Visibility = BarItemVisibility.Never;
            previousPageItem.Id = 4;
            previousPageItem.Name = StringResources.GetString(20319);
            nextPageItem.Id = 5;
            nextPageItem.Name = StringResources.GetString(23108);
            findTextItem.Id = 6;
            findTextItem.ItemShortcut = new BarShortcut(Keys.F | Keys.Control);
            findTextItem.Name = StringResources.GetString(23068);
            zoomOutItem.Id = 7;
            zoomOutItem.Name = StringResources.GetString(23047);
            zoomInItem.Id = 8;
            zoomInItem.Name = StringResources.GetString(21476);
            exactZoomListItem.Id = 9;
            exactZoomListItem.LinksPersistInfo.AddRange(new LinkPersistInfo[]
            {
                new LinkPersistInfo(zoom10Item, true),
                new LinkPersistInfo(zoom25Item),
                new LinkPersistInfo(zoom50Item),
                new LinkPersistInfo(zoom75Item),
                new LinkPersistInfo(zoom100Item),
                new LinkPersistInfo(zoom125Item),
                new LinkPersistInfo(zoom150Item),
                new LinkPersistInfo(zoom200Item),
                new LinkPersistInfo(zoom400Item),
                new LinkPersistInfo(zoom500Item),
                new LinkPersistInfo(actualSizeZoomItem, true),
                new LinkPersistInfo(pageLevelZoomItem),
                new LinkPersistInfo(fitWidthZoomItem),
                new LinkPersistInfo(fitVisibleZoomItem)
            });
            exactZoomListItem.Name = StringResources.GetString(23537);
            exactZoomListItem.PaintStyle = BarItemPaintStyle.CaptionInMenu;
            zoom10Item.Id = 10;
            zoom10Item.Name = StringResources.GetString(23461);
            zoom25Item.Id = 11;
            zoom25Item.Name = StringResources.GetString(23437);
            zoom50Item.Id = 12;
            zoom50Item.Name = StringResources.GetString(23360);
            zoom75Item.Id = 13;
            zoom75Item.Name = StringResources.GetString(8813);
            zoom100Item.Id = 14;
            zoom100Item.Name = StringResources.GetString(8721);
            zoom125Item.Id = 15;
            zoom125Item.Name = StringResources.GetString(8743);
            zoom150Item.Id = 16;
            zoom150Item.Name = StringResources.GetString(24012);
            zoom200Item.Id = 17;
            zoom200Item.Name = StringResources.GetString(11176);
            zoom400Item.Id = 18;
            zoom400Item.Name = StringResources.GetString(11101);
            zoom500Item.Id = 19;
            zoom500Item.Name = StringResources.GetString(11074);
            actualSizeZoomItem.Id = 20;
            actualSizeZoomItem.Name = StringResources.GetString(11127);
            pageLevelZoomItem.Id = 21;
            pageLevelZoomItem.Name = StringResources.GetString(11018);
            fitWidthZoomItem.Id = 22;
            fitWidthZoomItem.Name = StringResources.GetString(21255);
            fitVisibleZoomItem.Id = 23;
            fitVisibleZoomItem.Name = StringResources.GetString(21203);
            exportFormDataItem.Id = 24;
            exportFormDataItem.Name = StringResources.GetString(21121);
            importFormDataItem.Id = 25;
            importFormDataItem.Name = StringResources.GetString(19502);
            aboutButton.Caption = StringResources.GetString(10988);
            aboutButton.Id = 26;
            aboutButton.ImageOptions.Image = Properties.Resources.License;
            aboutButton.Name = "barButtonItem1";
            aboutButton.PaintStyle = BarItemPaintStyle.CaptionInMenu;
            aboutButton.ItemClick += OnAboutItemClick;
            pdfRibbonPage.Groups.AddRange(new RibbonPageGroup[] { fileGroup, navigationGroup, zoomGroup, aboutGroup });
            pdfRibbonPage.Name = StringResources.GetString(21334);
            fileGroup.ItemLinks.Add(fileOpenItem);
            fileGroup.ItemLinks.Add(fileSaveAsItem);
            fileGroup.ItemLinks.Add(filePrintItem);
            fileGroup.Name = StringResources.GetString(23278);
            navigationGroup.ItemLinks.Add(previousPageItem);
            navigationGroup.ItemLinks.Add(nextPageItem);
            navigationGroup.ItemLinks.Add(findTextItem);
            navigationGroup.Name = StringResources.GetString(23221);
            zoomGroup.ItemLinks.Add(zoomOutItem);
            zoomGroup.ItemLinks.Add(zoomInItem);
            zoomGroup.ItemLinks.Add(exactZoomListItem);
            zoomGroup.Name = StringResources.GetString(11052);
            aboutGroup.ItemLinks.Add(aboutButton);
            aboutGroup.Name = "ribbonPageGroup1";
            aboutGroup.Text = StringResources.GetString(10988);
            formDataPage.Groups.AddRange(new RibbonPageGroup[] { formDataGroup });
            formDataPage.Name = StringResources.GetString(8797);
            formDataGroup.ItemLinks.Add(exportFormDataItem);
            formDataGroup.ItemLinks.Add(importFormDataItem);
            formDataGroup.Name = StringResources.GetString(8772);
            pdfBarController.BarItems.Add(fileOpenItem);
            pdfBarController.BarItems.Add(fileSaveAsItem);
            pdfBarController.BarItems.Add(filePrintItem);
            pdfBarController.BarItems.Add(previousPageItem);
            pdfBarController.BarItems.Add(nextPageItem);
            pdfBarController.BarItems.Add(findTextItem);
            pdfBarController.BarItems.Add(zoomOutItem);
            pdfBarController.BarItems.Add(zoomInItem);
            pdfBarController.BarItems.Add(exactZoomListItem);
            pdfBarController.BarItems.Add(zoom10Item);
            pdfBarController.BarItems.Add(zoom25Item);
            pdfBarController.BarItems.Add(zoom50Item);
            pdfBarController.BarItems.Add(zoom75Item);
            pdfBarController.BarItems.Add(zoom100Item);
            pdfBarController.BarItems.Add(zoom125Item);
            pdfBarController.BarItems.Add(zoom150Item);
            pdfBarController.BarItems.Add(zoom200Item);
            pdfBarController.BarItems.Add(zoom400Item);
            pdfBarController.BarItems.Add(zoom500Item);
            pdfBarController.BarItems.Add(actualSizeZoomItem);
            pdfBarController.BarItems.Add(pageLevelZoomItem);
            pdfBarController.BarItems.Add(fitWidthZoomItem);
            pdfBarController.BarItems.Add(fitVisibleZoomItem);
            pdfBarController.BarItems.Add(exportFormDataItem);
            pdfBarController.BarItems.Add(importFormDataItem);
            pdfBarController.Control = pdfViewer;
            openFileDialog.Filter = StringResources.GetString(23246);
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = Properties.Settings.Default.FormSize;
            Controls.Add(pdfViewer);
            Controls.Add(ribbonControl);
            DataBindings.Add(new Binding(StringResources.GetString(23952), Properties.Settings.Default, StringResources.GetString(23952), true, DataSourceUpdateMode.OnPropertyChanged));
            DataBindings.Add(new Binding(StringResources.GetString(23904), Properties.Settings.Default, StringResources.GetString(24424), true, DataSourceUpdateMode.OnPropertyChanged));
            Icon = (System.Drawing.Icon)componentResourceManager.GetObject(StringResources.GetString(22611));
            Location = Properties.Settings.Default.FormLocation;
            Name = StringResources.GetString(12641);
            Text = StringResources.GetString(11149);
            FormClosing += OnFormClosing;
            Load += OnFormLoad;
            ((ISupportInitialize)barAndDockingController5).EndInit();
            ((ISupportInitialize)barAndDockingController4).EndInit();
            ((ISupportInitialize)barAndDockingController3).EndInit();
            ((ISupportInitialize)barAndDockingController2).EndInit();
            ((ISupportInitialize)barAndDockingController1).EndInit();
            ((ISupportInitialize)barAndDockingController).EndInit();
            ((ISupportInitialize)ribbonControl).EndInit();
            ((ISupportInitialize)pdfBarController).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
