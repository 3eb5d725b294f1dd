// Stand-in for DevExpress WinForms (not served by NuGet): the ribbon form, bar items, editors, layout control and
// tooltips that the e-mail composer (011 IsOutlook.EmailForm) names, on plain Windows Forms. The ribbon shows the
// items of its pages' groups that carry a caption as buttons (a click raises the item's ItemClick; a check item
// toggles); an editor is the Windows Forms box of its kind; the layout control places each item's control at the
// item's location; tooltips keep their texts. Images and skins are not drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum ToolTipType { Default, Standard, SuperTip, Flyout }

    public class ToolTipItemBase
    {
        public string Text { get; set; }
    }

    public class ToolTipTitleItem : ToolTipItemBase { }
    public class ToolTipSeparatorItem : ToolTipItemBase { }

    public class ToolTipItem : ToolTipItemBase
    {
        public int LeftIndent { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class ToolTipItemCollection : List<ToolTipItemBase>
    {
        public void AddTitle(string text) { Add(new ToolTipTitleItem { Text = text }); }
        public void AddSeparator() { Add(new ToolTipSeparatorItem()); }
    }

    public class SuperToolTip
    {
        public ToolTipItemCollection Items { get; } = new ToolTipItemCollection();
    }

    // The tips of each control: title, text and the super tip built from them (shown as a Windows Forms tooltip).
    public class ToolTipController : Component
    {
        private readonly Dictionary<Control, string> titles = new Dictionary<Control, string>();
        private readonly Dictionary<Control, string> tips = new Dictionary<Control, string>();
        private readonly ToolTip toolTip = new ToolTip();

        public ToolTipController() { }
        public ToolTipController(IContainer container) { container?.Add(this); }

        public bool AllowHtmlText { get; set; }
        public int AutoPopDelay { get => toolTip.AutoPopDelay; set => toolTip.AutoPopDelay = Math.Min(value, 32767); }
        public bool Rounded { get; set; }
        public bool ShowBeak { get; set; }
        public ToolTipType ToolTipType { get; set; }

        public void SetTitle(Control control, string title) { titles[control] = title; }
        public void SetToolTip(Control control, string text) { tips[control] = text; toolTip.SetToolTip(control, text); }
        public string GetTitle(Control control) { return titles.TryGetValue(control, out string s) ? s : string.Empty; }
        public string GetToolTip(Control control) { return tips.TryGetValue(control, out string s) ? s : string.Empty; }
        public void HideHint() { toolTip.Hide(Form.ActiveForm ?? new Form()); }

        public void SetSuperTip(Control control, SuperToolTip superTip)
        {
            List<string> lines = new List<string>();
            foreach (ToolTipItemBase item in superTip.Items)
            {
                lines.Add(item is ToolTipSeparatorItem ? "----" : item.Text);
            }
            toolTip.SetToolTip(control, string.Join(Environment.NewLine, lines));
        }
    }

    public class ImageCollectionStreamer { }

    public class ImageKeyedCollection : List<Image>
    {
        private readonly Dictionary<int, string> keys = new Dictionary<int, string>();
        public void SetKeyName(int index, string name) { keys[index] = name; }
    }

    public class ImageCollection : Component, ISupportInitialize
    {
        public ImageCollection() { }
        public ImageCollection(IContainer container) { container?.Add(this); }
        public ImageCollectionStreamer ImageStream { get; set; }
        public Size ImageSize { get; set; } = new Size(16, 16);
        public ImageKeyedCollection Images { get; } = new ImageKeyedCollection();
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
        public event EventHandler Click;
        public virtual void OpenSubMenu() { }
        public void PerformClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class DXPopupMenu : DXMenuItem
    {
        public List<DXMenuItem> Items { get; } = new List<DXMenuItem>();
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, Ellipsis, Combo, Plus, Minus, Delete, OK, Search, Clear, DropDown }
    public enum TextEditStyles { Standard, HideTextEditor, DisableTextEditor }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; }
    }

    public class EditorButtonCollection : List<EditorButton> { }
}

namespace DevExpress.XtraEditors.Repository
{
    using DevExpress.XtraEditors.Controls;

    public class RepositoryItem : Component, ISupportInitialize
    {
        public bool AutoHeight { get; set; } = true;
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public string Name { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemFontEdit : RepositoryItem { }

    // The properties of a text box: read-only goes to the box.
    public class RepositoryItemTextEdit : RepositoryItem
    {
        private readonly TextBoxBase owner;
        public RepositoryItemTextEdit(TextBoxBase owner) { this.owner = owner; }
        public bool ReadOnly { get => owner.ReadOnly; set => owner.ReadOnly = value; }
    }

    // The properties of a combo box: the items are the box's own; a disabled text editor is a drop-down list.
    public class RepositoryItemComboBox : RepositoryItem
    {
        private readonly ComboBox owner;
        public RepositoryItemComboBox(ComboBox owner) { this.owner = owner; }
        public ComboBox.ObjectCollection Items => owner.Items;
        public bool Sorted { get => owner.Sorted; set => owner.Sorted = value; }
        public TextEditStyles TextEditStyle
        {
            get => owner.DropDownStyle == ComboBoxStyle.DropDownList ? TextEditStyles.DisableTextEditor : TextEditStyles.Standard;
            set => owner.DropDownStyle = value == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
        }
    }

    public class RepositoryItemCollection : List<RepositoryItem> { }
}

namespace DevExpress.XtraEditors
{
    using DevExpress.XtraEditors.Repository;

    public class TextEdit : TextBox
    {
        private readonly ToolTip tip = new ToolTip();
        private string toolTip;

        public TextEdit() { Properties = new RepositoryItemTextEdit(this); }
        public RepositoryItemTextEdit Properties { get; }
        public object MenuManager { get; set; }
        public string ToolTip { get => toolTip; set { toolTip = value; tip.SetToolTip(this, value); } }
    }

    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit() { Properties = new RepositoryItemComboBox(this); }
        public RepositoryItemComboBox Properties { get; }
        public object MenuManager { get; set; }
    }

    public class GroupControl : Panel, ISupportInitialize
    {
        public bool ShowCaption { get; set; } = true;
        public void BeginInit() { }
        public void EndInit() { }
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }
}

namespace DevExpress.XtraLayout
{
    using DevExpress.Utils;

    public class BaseLayoutItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public string CustomizationFormText { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public bool TextVisible { get; set; } = true;
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
        public Size TextSize { get; set; }
    }

    public class SplitterItem : BaseLayoutItem
    {
        public bool AllowHotTrack { get; set; }
    }

    public class LayoutItemCollection : List<BaseLayoutItem> { }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public LayoutItemCollection Items { get; } = new LayoutItemCollection();
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public bool GroupBordersVisible { get; set; } = true;
    }

    // Places the control of each item of its root group at the item's location, with the group's indent.
    public class LayoutControl : Panel, ISupportInitialize
    {
        private const int Indent = 10;
        public LayoutControlGroup Root { get; set; }
        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (Root == null)
            {
                return;
            }
            foreach (BaseLayoutItem item in Root.Items)
            {
                if (item is LayoutControlItem controlItem && controlItem.Control != null)
                {
                    controlItem.Control.Bounds = new Rectangle(item.Location.X + Indent, item.Location.Y + Indent,
                        Math.Max(0, ClientSize.Width - 2 * Indent), item.Size.Height - 4);
                }
            }
        }
    }
}

namespace DevExpress.XtraBars
{
    using DevExpress.Utils;

    public enum BarCheckStyles { Standard, Radio }
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
    public enum BarLinkUserDefines { None, Caption, KeyTip, PaintStyle, Width }

    public class BarItemImageOptions
    {
        public Image Image { get; set; }
        public Image LargeImage { get; set; }
        public int ImageIndex { get; set; } = -1;
        public int LargeImageIndex { get; set; } = -1;
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItem : Component
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();
        public SuperToolTip SuperTip { get; set; }
        public int LargeWidth { get; set; }
        public BarShortcut ItemShortcut { get; set; }
        public BarItemVisibility Visibility { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }
        public event ItemClickEventHandler ItemClick;

        public virtual void PerformClick()
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }
    }

    public class BarButtonItem : BarItem { }

    public class BarCheckItem : BarItem
    {
        private bool isChecked;
        public bool Checked { get => isChecked; set { isChecked = value; CheckedChanged?.Invoke(this, EventArgs.Empty); } }
        public bool BindableChecked { get => Checked; set => Checked = value; }
        public event EventHandler CheckedChanged;
        public BarCheckStyles CheckStyle { get; set; }

        public override void PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
        }
    }

    public class BarEditItem : BarItem
    {
        public DevExpress.XtraEditors.Repository.RepositoryItem Edit { get; set; }
        public int EditWidth { get; set; }
        public object EditValue { get; set; }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) { Item = item; }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; }
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool visible,
            bool mostRecentlyUsed, int width, object image, BarItemPaintStyle paintStyle, string keyTip, string dropDownKeyTip)
        {
            Item = item;
        }
        public BarItem Item { get; }
    }

    public class LinksInfo : List<LinkPersistInfo> { }

    public class BarSubItem : BarItem
    {
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();
    }

    public class BarItems : List<BarItem> { }
}

namespace DevExpress.XtraBars.Ribbon
{
    using DevExpress.Utils;
    using DevExpress.XtraBars;

    public class BarItemLinkCollection : List<BarItem>
    {
        public void Add(BarItem item, string keyTip) { Add(item); }
    }

    public class RibbonPageGroup : Component
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public DefaultBoolean CaptionButtonVisible { get; set; }
        // Hiding a group hides the ribbon's buttons of its items.
        private bool visible = true;
        internal readonly List<Control> Buttons = new List<Control>();
        public bool Visible { get => visible; set { visible = value; Buttons.ForEach(b => b.Visible = value); } }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
    }

    public class RibbonPageGroupCollection : List<RibbonPageGroup> { }

    public class RibbonPage : Component
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public RibbonPageGroupCollection Groups { get; } = new RibbonPageGroupCollection();
    }

    public class RibbonPageCollection : List<RibbonPage> { }

    public class RibbonQuickAccessToolbar
    {
        public bool ShowCustomizeItem { get; set; }
    }

    public class RibbonApplicationButtonImageOptions
    {
        public Image Image { get; set; }
    }

    // The ribbon: the captioned items of its first page's groups as buttons, in their groups' order.
    public class RibbonControl : FlowLayoutPanel, ISupportInitialize
    {
        public RibbonControl()
        {
            Dock = DockStyle.Top;
            Height = 40;
        }

        public RibbonApplicationButtonImageOptions ApplicationButtonImageOptions { get; } = new RibbonApplicationButtonImageOptions();
        public string ApplicationButtonText { get; set; }
        public BarButtonItem ExpandCollapseItem { get; } = new BarButtonItem();
        public object Images { get; set; }
        public object LargeImages { get; set; }
        public BarItems Items { get; } = new BarItems();
        public int MaxItemId { get; set; }
        public RibbonPageCollection Pages { get; } = new RibbonPageCollection();
        public DevExpress.XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemCollection();
        public DefaultBoolean ShowDisplayOptionsMenuButton { get; set; }
        public BarAndDockingController Controller { get; set; }
        public RibbonControlStyle RibbonStyle { get; set; }
        public DefaultBoolean ShowApplicationButton { get; set; }
        public RibbonQuickAccessToolbarLocation ToolbarLocation { get; set; }
        public DefaultBoolean ShowExpandCollapseButton { get; set; }
        public DefaultBoolean ShowFullScreenButton { get; set; }
        public DefaultBoolean ShowPageHeadersInFormCaption { get; set; }
        public bool ShowQatLocationSelector { get; set; }
        public bool ShowToolbarCustomizeItem { get; set; }
        public RibbonStatusBar StatusBar { get; set; }
        public RibbonQuickAccessToolbar Toolbar { get; } = new RibbonQuickAccessToolbar();

        public void BeginInit() { }

        public void EndInit()
        {
            Controls.Clear();
            if (Pages.Count == 0)
            {
                return;
            }
            foreach (RibbonPageGroup group in Pages[0].Groups)
            {
                foreach (BarItem item in group.ItemLinks)
                {
                    if (string.IsNullOrEmpty(item.Caption) || item.Visibility == BarItemVisibility.Never)
                    {
                        continue;
                    }
                    Control button;
                    if (item is BarCheckItem check)
                    {
                        CheckBox box = new CheckBox { Text = item.Caption, Checked = check.Checked, AutoSize = true };
                        box.Click += (s, e) => { item.PerformClick(); box.Checked = check.Checked; };
                        check.CheckedChanged += (s, e) => box.Checked = check.Checked;
                        button = box;
                    }
                    else if (item is BarSubItem sub)
                    {
                        // A sub-item drops down its links' items.
                        Button drop = new Button { Text = item.Caption, AutoSize = true };
                        drop.Click += (s, e) =>
                        {
                            ContextMenuStrip menu = new ContextMenuStrip();
                            foreach (LinkPersistInfo link in sub.LinksPersistInfo)
                            {
                                BarItem linked = link.Item;
                                menu.Items.Add(linked.Caption, null, (s2, e2) => linked.PerformClick());
                            }
                            menu.Show(drop, new Point(0, drop.Height));
                        };
                        button = drop;
                    }
                    else
                    {
                        Button plain = new Button { Text = item.Caption, AutoSize = true };
                        plain.Click += (s, e) => item.PerformClick();
                        button = plain;
                    }
                    button.Name = item.Name;
                    button.Visible = group.Visible;
                    group.Buttons.Add(button);
                    Controls.Add(button);
                }
            }
        }
    }

    public class RibbonStatusBar : Panel
    {
        public RibbonStatusBar() { Dock = DockStyle.Bottom; Height = 24; }
        public RibbonControl Ribbon { get; set; }
    }

    public class FormIconOptions
    {
        public Icon Icon { get; set; }
    }

    public class RibbonForm : Form
    {
        public RibbonControl Ribbon { get; set; }
        public RibbonStatusBar StatusBar { get; set; }
        public DefaultBoolean AllowFormGlass { get; set; }
        public FormIconOptions IconOptions { get; } = new FormIconOptions();
    }
}

namespace DevExpress.XtraSplashScreen
{
    public class SplashScreenManager : System.ComponentModel.Component { }
}
