// Stand-in for DevExpress's WinForms PDF viewer (not served by NuGet), with the members part 010's PDF reader
// (LanviTia.QlmPdfReader) calls: the viewer, its ribbon page, bar items and bar controller, XtraForm and the bar and docking
// controller. The viewer reads a PDF file or stream with the served PDF reader (PdfPig): its pages and their words, and
// shows one page's text at a time with "Page n of N"; it draws no graphics or fonts. The bar controller makes the navigation and zoom items turn the
// page and set the text size; the right-click menu is offered to PopupMenuShowing before it shows.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Docking2010.Views
{
    public enum DockingViewStyle { Default, Light }
}

namespace DevExpress.XtraBars.Ribbon
{
    public enum RibbonControlStyle { Default, Office2007, Office2010, Office2013 }
    public enum RibbonQuickAccessToolbarLocation { Default, Above, Below, Hidden }
}

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form { }
}

namespace DevExpress.XtraBars
{
    using DevExpress.XtraBars.Docking2010.Views;

    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }

    public class BarShortcut
    {
        public BarShortcut(Keys key) { Key = key; }
        public Keys Key { get; }
    }

    public class DockingProperties
    {
        public DockingViewStyle ViewStyle { get; set; }
    }

    public class BarAndDockingController : Component, ISupportInitialize
    {
        public BarAndDockingController(IContainer container) { container?.Add(this); }
        public DockingProperties PropertiesDocking { get; } = new DockingProperties();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class BarItemLink
    {
        public BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; }
        public bool Visible { get; set; } = true;
    }

    public class BarItemLinks : List<BarItemLink> { }

    public class PopupMenu
    {
        public BarItemLinks ItemLinks { get; } = new BarItemLinks();
    }
}

namespace DevExpress.XtraPdfViewer
{
    using DevExpress.XtraBars;

    public enum PdfCursorMode { SelectTool, HandTool, MarqueeZoom, Custom }

    public class PdfDocumentChangedEventArgs : EventArgs
    {
        public PdfDocumentChangedEventArgs(string documentFilePath) { DocumentFilePath = documentFilePath; }
        public string DocumentFilePath { get; }
    }

    public delegate void PdfDocumentChangedEventHandler(object sender, PdfDocumentChangedEventArgs e);

    public class PdfPopupMenuShowingEventArgs : EventArgs
    {
        public PdfPopupMenuShowingEventArgs(PopupMenu menu) { Menu = menu; }
        public PopupMenu Menu { get; }
        public BarItemLinks ItemLinks => Menu.ItemLinks;
    }

    public delegate void PdfPopupMenuShowingEventHandler(object sender, PdfPopupMenuShowingEventArgs e);

    public class PdfViewer : UserControl
    {
        private readonly TextBox pageBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, BackColor = Color.White };
        private readonly List<string> pages = new List<string>();
        private int currentPage;
        private float zoomFactor = 100f;

        public PdfViewer()
        {
            Controls.Add(pageBox);
            pageBox.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) ShowPopupMenu(e.Location); };
        }

        public PdfCursorMode CursorMode { get; set; }
        public object MenuManager { get; set; }
        public bool ReadOnly { get; set; }
        public int PageCount => pages.Count;
        public int CurrentPageNumber { get => currentPage; set { currentPage = Math.Max(1, Math.Min(pages.Count, value)); ShowPage(); } }
        public float ZoomFactor { get => zoomFactor; set { zoomFactor = Math.Max(10f, Math.Min(500f, value)); ShowPage(); } }

        public event PdfDocumentChangedEventHandler DocumentChanged;
        public event PdfPopupMenuShowingEventHandler PopupMenuShowing;

        public void LoadDocument(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                Load(stream, path);
            }
        }

        public void LoadDocument(Stream stream) => Load(stream, null);

        private void Load(Stream stream, string path)
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            pages.Clear();
            pages.AddRange(PdfText.ReadPages(copy.ToArray()));
            currentPage = pages.Count > 0 ? 1 : 0;
            ShowPage();
            DocumentChanged?.Invoke(this, new PdfDocumentChangedEventArgs(path));
        }

        private void ShowPage()
        {
            pageBox.Font = new Font(FontFamily.GenericSansSerif, 9f * zoomFactor / 100f);
            pageBox.Text = pages.Count == 0 ? string.Empty
                : "Page " + currentPage + " of " + pages.Count + Environment.NewLine + Environment.NewLine + pages[currentPage - 1].Replace("\n", Environment.NewLine);
        }

        private void ShowPopupMenu(Point location)
        {
            PopupMenu menu = new PopupMenu();
            BarButtonItem handTool = new BarButtonItem { Name = "miHandTool", Caption = "Hand Tool" };
            handTool.ItemClick += (s, e) => CursorMode = PdfCursorMode.HandTool;
            BarButtonItem selectTool = new BarButtonItem { Name = "miSelectTool", Caption = "Select Tool" };
            selectTool.ItemClick += (s, e) => CursorMode = PdfCursorMode.SelectTool;
            BarButtonItem zoomMode = new BarButtonItem { Name = "miZoomMode", Caption = "Actual Size" };
            zoomMode.ItemClick += (s, e) => ZoomFactor = 100f;
            menu.ItemLinks.AddRange(new[] { new BarItemLink(handTool), new BarItemLink(selectTool), new BarItemLink(zoomMode) });
            PopupMenuShowing?.Invoke(this, new PdfPopupMenuShowingEventArgs(menu));
            ContextMenuStrip strip = new ContextMenuStrip();
            foreach (BarItemLink link in menu.ItemLinks)
            {
                if (link.Visible)
                {
                    BarItem item = link.Item;
                    strip.Items.Add(item.Caption, null, (s, e) => item.PerformClick());
                }
            }
            strip.Show(pageBox, location);
        }
    }

    // The pages and their text, read by the served PDF reader (PdfPig).
    internal static class PdfText
    {
        public static List<string> ReadPages(byte[] data)
        {
            List<string> pages = new List<string>();
            using (UglyToad.PdfPig.PdfDocument document = UglyToad.PdfPig.PdfDocument.Open(data))
            {
                foreach (UglyToad.PdfPig.Content.Page page in document.GetPages())
                {
                    pages.Add(UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor.ContentOrderTextExtractor.GetText(page));
                }
            }
            return pages;
        }
    }
}

namespace DevExpress.XtraPdfViewer.Bars
{
    using DevExpress.XtraBars;
    using DevExpress.XtraBars.Ribbon;

    // A bar item that acts on the viewer its bar controller is given.
    public interface IPdfViewerCommand
    {
        void Execute(PdfViewer viewer);
    }

    public class PdfFileOpenBarItem : BarButtonItem { public PdfFileOpenBarItem() { Caption = "Open"; } }
    public class PdfFileSaveAsBarItem : BarButtonItem { public PdfFileSaveAsBarItem() { Caption = "Save As"; } }
    public class PdfFilePrintBarItem : BarButtonItem { public PdfFilePrintBarItem() { Caption = "Print"; } }
    public class PdfFindTextBarItem : BarButtonItem { public PdfFindTextBarItem() { Caption = "Find"; } }
    public class PdfExportFormDataBarItem : BarButtonItem { public PdfExportFormDataBarItem() { Caption = "Export"; } }
    public class PdfImportFormDataBarItem : BarButtonItem { public PdfImportFormDataBarItem() { Caption = "Import"; } }

    public class PdfPreviousPageBarItem : BarButtonItem, IPdfViewerCommand
    {
        public PdfPreviousPageBarItem() { Caption = "Previous Page"; }
        public void Execute(PdfViewer viewer) => viewer.CurrentPageNumber--;
    }

    public class PdfNextPageBarItem : BarButtonItem, IPdfViewerCommand
    {
        public PdfNextPageBarItem() { Caption = "Next Page"; }
        public void Execute(PdfViewer viewer) => viewer.CurrentPageNumber++;
    }

    public class PdfZoomOutBarItem : BarButtonItem, IPdfViewerCommand
    {
        public PdfZoomOutBarItem() { Caption = "Zoom Out"; }
        public void Execute(PdfViewer viewer) => viewer.ZoomFactor -= 25f;
    }

    public class PdfZoomInBarItem : BarButtonItem, IPdfViewerCommand
    {
        public PdfZoomInBarItem() { Caption = "Zoom In"; }
        public void Execute(PdfViewer viewer) => viewer.ZoomFactor += 25f;
    }

    public class PdfExactZoomListBarSubItem : BarSubItem { public PdfExactZoomListBarSubItem() { Caption = "Zoom"; } }

    // A fixed zoom: the percentage it sets (the actual size and the fit modes set 100%: the text has no page size).
    public class PdfZoomCheckItem : BarCheckItem, IPdfViewerCommand
    {
        private readonly float zoom;
        protected PdfZoomCheckItem(float zoom, string caption) { this.zoom = zoom; Caption = caption; }
        public void Execute(PdfViewer viewer) => viewer.ZoomFactor = zoom;
    }

    public class PdfZoom10CheckItem : PdfZoomCheckItem { public PdfZoom10CheckItem() : base(10f, "10%") { } }
    public class PdfZoom25CheckItem : PdfZoomCheckItem { public PdfZoom25CheckItem() : base(25f, "25%") { } }
    public class PdfZoom50CheckItem : PdfZoomCheckItem { public PdfZoom50CheckItem() : base(50f, "50%") { } }
    public class PdfZoom75CheckItem : PdfZoomCheckItem { public PdfZoom75CheckItem() : base(75f, "75%") { } }
    public class PdfZoom100CheckItem : PdfZoomCheckItem { public PdfZoom100CheckItem() : base(100f, "100%") { } }
    public class PdfZoom125CheckItem : PdfZoomCheckItem { public PdfZoom125CheckItem() : base(125f, "125%") { } }
    public class PdfZoom150CheckItem : PdfZoomCheckItem { public PdfZoom150CheckItem() : base(150f, "150%") { } }
    public class PdfZoom200CheckItem : PdfZoomCheckItem { public PdfZoom200CheckItem() : base(200f, "200%") { } }
    public class PdfZoom400CheckItem : PdfZoomCheckItem { public PdfZoom400CheckItem() : base(400f, "400%") { } }
    public class PdfZoom500CheckItem : PdfZoomCheckItem { public PdfZoom500CheckItem() : base(500f, "500%") { } }
    public class PdfSetActualSizeZoomModeCheckItem : PdfZoomCheckItem { public PdfSetActualSizeZoomModeCheckItem() : base(100f, "Actual Size") { } }
    public class PdfSetPageLevelZoomModeCheckItem : PdfZoomCheckItem { public PdfSetPageLevelZoomModeCheckItem() : base(100f, "Zoom to Page Level") { } }
    public class PdfSetFitWidthZoomModeCheckItem : PdfZoomCheckItem { public PdfSetFitWidthZoomModeCheckItem() : base(100f, "Fit Width") { } }
    public class PdfSetFitVisibleZoomModeCheckItem : PdfZoomCheckItem { public PdfSetFitVisibleZoomModeCheckItem() : base(100f, "Fit Visible") { } }

    public class PdfRibbonPage : RibbonPage { public PdfRibbonPage() { Text = "PDF Viewer"; } }
    public class PdfFormDataRibbonPage : RibbonPage { public PdfFormDataRibbonPage() { Text = "Interactive Form"; } }
    public class PdfFileRibbonPageGroup : RibbonPageGroup { public PdfFileRibbonPageGroup() { Text = "File"; } }
    public class PdfNavigationRibbonPageGroup : RibbonPageGroup { public PdfNavigationRibbonPageGroup() { Text = "Navigation"; } }
    public class PdfZoomRibbonPageGroup : RibbonPageGroup { public PdfZoomRibbonPageGroup() { Text = "Zoom"; } }
    public class PdfFormDataBarPageGroup : RibbonPageGroup { public PdfFormDataBarPageGroup() { Text = "Form Data"; } }

    // Hands each item's click on to the viewer: the items that are commands act on it.
    public class PdfBarController : Component, ISupportInitialize
    {
        public PdfBarController(IContainer container) { container?.Add(this); }
        public BarItems BarItems { get; } = new BarItems();
        public PdfViewer Control { get; set; }
        public void BeginInit() { }

        public void EndInit()
        {
            foreach (BarItem item in BarItems)
            {
                if (item is IPdfViewerCommand command)
                {
                    item.ItemClick += (s, e) => { if (Control != null) command.Execute(Control); };
                }
            }
        }
    }
}
