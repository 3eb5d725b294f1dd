// Stand-in for DevExpress Blazor (not served by NuGet): buttons, editors, popups, tabs and layout components that
// part 014's pages use, each rendering the plain HTML element it stands for and raising the events the pages bind.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace DevExpress.Blazor
{
    public class DxButton : DxComponentBase
    {
        [Parameter] public string Text { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string Tooltip { get; set; }
        [Parameter] public string IconCssClass { get; set; }
        [Parameter] public ButtonRenderStyle RenderStyle { get; set; } = ButtonRenderStyle.Primary;
        [Parameter] public ButtonRenderStyleMode RenderStyleMode { get; set; }
        [Parameter] public bool SubmitFormOnClick { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> Click { get; set; }
        /// <summary>The button's content: the pages hand a RenderFragment, or a RenderFragment&lt;RenderFragment&gt; (a
        /// template, as the Razor markup's Context names it; the stand-in passes it no context).</summary>
        [Parameter] public RenderFragment<RenderFragment> ChildContent { get; set; }
        private object content;

        protected RenderFragment Content => content as RenderFragment ?? (content as RenderFragment<RenderFragment>)?.Invoke(null);

        public override Task SetParametersAsync(ParameterView parameters)
        {
            var values = parameters.ToDictionary().ToDictionary(p => p.Key, p => p.Value);
            content = values.Remove(nameof(ChildContent), out object given) ? given : null;
            return base.SetParametersAsync(ParameterView.FromDictionary(values));
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            int s = AddCommonAttributes(b, 1, "dxbl-btn dxbl-btn-" + RenderStyle.ToString().ToLowerInvariant());
            b.AddAttribute(s++, "type", SubmitFormOnClick ? "submit" : "button");
            if (!string.IsNullOrEmpty(Title ?? Tooltip)) b.AddAttribute(s++, "title", Title ?? Tooltip);
            if (Click.HasDelegate) b.AddAttribute(s++, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => Click.InvokeAsync(e)));
            if (!string.IsNullOrEmpty(IconCssClass)) { b.OpenElement(30, "span"); b.AddAttribute(31, "class", IconCssClass); b.CloseElement(); }
            if (content != null) b.AddContent(32, Content); else b.AddContent(33, Text);
            b.CloseElement();
        }
    }

    /// <summary>An input element whose text is bound two-way (Text/TextChanged).</summary>
    public class DxTextBox : DxComponentBase
    {
        [Parameter] public string Text { get; set; }
        [Parameter] public EventCallback<string> TextChanged { get; set; }
        [Parameter] public Expression<Func<string>> TextExpression { get; set; }
        [Parameter] public bool Password { get; set; }
        [Parameter] public string NullText { get; set; }
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public BindValueMode BindValueMode { get; set; }
        [Parameter] public DataEditorClearButtonDisplayMode ClearButtonDisplayMode { get; set; }
        [Parameter] public object InputAttributes { get; set; }
        [Parameter] public RenderFragment Buttons { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "span");
            b.AddAttribute(1, "class", "dxbl-text-edit");
            b.OpenElement(2, "input");
            int s = AddCommonAttributes(b, 3, "dxbl-text-edit-input");
            if (InputAttributes is IEnumerable<KeyValuePair<string, object>> extra) b.AddMultipleAttributes(s++, extra);
            b.AddAttribute(s++, "type", Password ? "password" : "text");
            b.AddAttribute(s++, "value", Text);
            if (!string.IsNullOrEmpty(Placeholder ?? NullText)) b.AddAttribute(s++, "placeholder", Placeholder ?? NullText);
            b.AddAttribute(s++, BindValueMode == BindValueMode.OnInput ? "oninput" : "onchange",
                EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetText(e.Value?.ToString())));
            b.SetUpdatesAttributeName("value");
            b.CloseElement();
            if (Buttons != null) b.AddContent(40, Buttons);
            b.CloseElement();
        }

        private Task SetText(string value)
        {
            Text = value;
            return TextChanged.InvokeAsync(value);
        }
    }

    public class DxTextBoxButton : DxButton { }

    public class DxMemo : DxTextBox
    {
        [Parameter] public int Rows { get; set; } = 3;

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "textarea");
            int s = AddCommonAttributes(b, 1, "dxbl-memo");
            b.AddAttribute(s++, "rows", Rows);
            b.AddAttribute(s++, "value", Text);
            b.AddAttribute(s++, BindValueMode == BindValueMode.OnInput ? "oninput" : "onchange",
                EventCallback.Factory.Create<ChangeEventArgs>(this, e => { Text = e.Value?.ToString(); return TextChanged.InvokeAsync(Text); }));
            b.SetUpdatesAttributeName("value");
            b.CloseElement();
        }
    }

    /// <summary>An input element bound to a value of type T, converted with the invariant culture.</summary>
    public class DxValueEditor<T> : DxComponentBase
    {
        [Parameter] public T Value { get; set; }
        [Parameter] public EventCallback<T> ValueChanged { get; set; }
        [Parameter] public Expression<Func<T>> ValueExpression { get; set; }
        [Parameter] public string NullText { get; set; }
        [Parameter] public object InputAttributes { get; set; }
        [Parameter] public DataEditorClearButtonDisplayMode ClearButtonDisplayMode { get; set; }
        protected virtual string InputType => "text";

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "input");
            int s = AddCommonAttributes(b, 1, "dxbl-text-edit-input");
            if (InputAttributes is IEnumerable<KeyValuePair<string, object>> extra) b.AddMultipleAttributes(s++, extra);
            b.AddAttribute(s++, "type", InputType);
            b.AddAttribute(s++, "value", Format(Value));
            if (!string.IsNullOrEmpty(NullText)) b.AddAttribute(s++, "placeholder", NullText);
            b.AddAttribute(s++, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValue(e.Value?.ToString())));
            b.CloseElement();
        }

        protected virtual string Format(T value) => Convert.ToString(value, CultureInfo.InvariantCulture);

        private Task SetValue(string text)
        {
            Type t = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            object v = string.IsNullOrEmpty(text) ? default(T) : Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
            Value = (T)v;
            return ValueChanged.InvokeAsync(Value);
        }
    }

    public class DxSpinEdit<T> : DxValueEditor<T>
    {
        [Parameter] public T MinValue { get; set; }
        [Parameter] public T MaxValue { get; set; }
        protected override string InputType => "number";
    }

    public class DxMaskedInput<T> : DxValueEditor<T>
    {
        [Parameter] public string Mask { get; set; }
    }

    public class DxDateEdit<T> : DxComponentBase
    {
        [Parameter] public T Date { get; set; }
        [Parameter] public EventCallback<T> DateChanged { get; set; }
        [Parameter] public Expression<Func<T>> DateExpression { get; set; }
        [Parameter] public string DisplayFormat { get; set; }
        [Parameter] public string NullText { get; set; }
        [Parameter] public DataEditorClearButtonDisplayMode ClearButtonDisplayMode { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "input");
            int s = AddCommonAttributes(b, 1, "dxbl-date-edit");
            b.AddAttribute(s++, "type", "date");
            b.AddAttribute(s++, "value", Date is DateTime d ? d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : "");
            b.AddAttribute(s++, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
            {
                object v = DateTime.TryParse(e.Value?.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime p) ? p : null;
                Date = v == null ? default : (T)v;
                return DateChanged.InvokeAsync(Date);
            }));
            b.SetUpdatesAttributeName("value");
            b.CloseElement();
        }
    }

    public class DxCheckBox<T> : DxComponentBase
    {
        [Parameter] public T Checked { get; set; }
        [Parameter] public EventCallback<T> CheckedChanged { get; set; }
        [Parameter] public Expression<Func<T>> CheckedExpression { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "label");
            int s = AddCommonAttributes(b, 1, "dxbl-checkbox");
            b.OpenElement(20, "input");
            b.AddAttribute(21, "type", "checkbox");
            b.AddAttribute(22, "checked", Checked is bool c && c);
            if (!Enabled) b.AddAttribute(23, "disabled", true);
            b.AddAttribute(24, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
            {
                Checked = (T)(object)(e.Value is bool v && v);
                return CheckedChanged.InvokeAsync(Checked);
            }));
            b.CloseElement();
            b.AddContent(25, ChildContent);
            b.CloseElement();
        }
    }

    /// <summary>A select element over Data; the value is the item itself.</summary>
    public class DxComboBox<TData, TValue> : DxComponentBase
    {
        [Parameter] public IEnumerable<TData> Data { get; set; }
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public string NullText { get; set; }
        [Parameter] public bool AllowUserInput { get; set; }
        [Parameter] public string TextFieldName { get; set; }
        [Parameter] public DataGridFilteringMode FilteringMode { get; set; }
        [Parameter] public ListRenderMode ListRenderMode { get; set; }
        [Parameter] public ListSearchMode SearchMode { get; set; }
        [Parameter] public DataEditorClearButtonDisplayMode ClearButtonDisplayMode { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "select");
            int s = AddCommonAttributes(b, 1, "dxbl-combobox");
            b.AddAttribute(s++, "value", Convert.ToString(Value, CultureInfo.InvariantCulture));
            b.AddAttribute(s++, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Select(e.Value?.ToString())));
            b.SetUpdatesAttributeName("value");
            b.OpenElement(30, "option");
            b.AddAttribute(31, "value", "");
            b.AddContent(32, NullText);
            b.CloseElement();
            foreach (TData item in Data ?? Enumerable.Empty<TData>())
            {
                string text = Convert.ToString(item, CultureInfo.InvariantCulture);
                b.OpenElement(40, "option");
                b.AddAttribute(41, "value", text);
                if (Equals(item, Value)) b.AddAttribute(42, "selected", true);
                b.AddContent(43, text);
                b.CloseElement();
            }
            b.CloseElement();
        }

        private Task Select(string text)
        {
            object item = (Data ?? Enumerable.Empty<TData>()).FirstOrDefault(d => Convert.ToString(d, CultureInfo.InvariantCulture) == text);
            Value = item is TValue v ? v : (typeof(TValue) == typeof(string) ? (TValue)(object)text : default);
            return ValueChanged.InvokeAsync(Value);
        }
    }

    /// <summary>What a popup hands to its templates.</summary>
    public interface IPopupElementInfo
    {
        EventCallback CloseCallback { get; }
    }

    public class PopupClosedEventArgs : EventArgs
    {
        public bool CloseReason { get; set; }
    }

    /// <summary>A dialog element shown while Visible is true.</summary>
    public class DxPopup : DxComponentBase, IPopupElementInfo
    {
        [Parameter] public bool Visible { get; set; }
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        [Parameter] public EventCallback<PopupClosedEventArgs> Closed { get; set; }
        [Parameter] public string HeaderText { get; set; }
        [Parameter] public bool ShowCloseButton { get; set; }
        [Parameter] public bool CloseOnEscape { get; set; }
        [Parameter] public bool CloseOnOutsideClick { get; set; }
        [Parameter] public bool AllowDrag { get; set; }
        [Parameter] public bool AllowResize { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string MinWidth { get; set; }
        [Parameter] public string MinHeight { get; set; }
        [Parameter] public string MaxWidth { get; set; }
        [Parameter] public string MaxHeight { get; set; }
        [Parameter] public string BodyCssClass { get; set; }
        [Parameter] public RenderFragment<IPopupElementInfo> BodyContentTemplate { get; set; }
        [Parameter] public RenderFragment<IPopupElementInfo> BodyTemplate { get; set; }
        [Parameter] public RenderFragment<IPopupElementInfo> FooterContentTemplate { get; set; }
        [Parameter] public RenderFragment<IPopupElementInfo> FooterTemplate { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        public EventCallback CloseCallback => EventCallback.Factory.Create(this, CloseAsync);

        public async Task CloseAsync()
        {
            Visible = false;
            await VisibleChanged.InvokeAsync(false);
            await Closed.InvokeAsync(new PopupClosedEventArgs());
        }

        public Task ShowAsync()
        {
            Visible = true;
            StateHasChanged();
            return VisibleChanged.InvokeAsync(true);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible) return;
            b.OpenElement(0, "div");
            int s = AddCommonAttributes(b, 1, "dxbl-popup");
            b.AddAttribute(s++, "role", "dialog");
            b.AddAttribute(s++, "style", "width:" + Width + ";height:" + Height + ";max-height:" + MaxHeight + ";overflow:auto");
            if (CloseOnEscape) b.AddAttribute(s++, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => e.Key == "Escape" ? CloseAsync() : Task.CompletedTask));
            b.OpenElement(20, "div");
            b.AddAttribute(21, "class", "dxbl-popup-header");
            b.AddContent(22, HeaderText);
            if (ShowCloseButton)
            {
                b.OpenElement(23, "button");
                b.AddAttribute(24, "type", "button");
                b.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
                b.AddContent(26, "\u00d7");
                b.CloseElement();
            }
            b.CloseElement();
            b.OpenElement(30, "div");
            b.AddAttribute(31, "class", "dxbl-popup-body " + BodyCssClass);
            if (BodyContentTemplate != null) b.AddContent(32, BodyContentTemplate(this));
            else if (BodyTemplate != null) b.AddContent(33, BodyTemplate(this));
            b.AddContent(34, ChildContent);
            b.CloseElement();
            RenderFragment<IPopupElementInfo> footer = FooterContentTemplate ?? FooterTemplate;
            if (footer != null)
            {
                b.OpenElement(40, "div");
                b.AddAttribute(41, "class", "dxbl-popup-footer");
                b.AddContent(42, footer(this));
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    public class DxDropDown : DxComponentBase, IPopupElementInfo
    {
        [Parameter] public bool IsOpen { get; set; }
        [Parameter] public EventCallback<bool> IsOpenChanged { get; set; }
        [Parameter] public Action Opening { get; set; }
        [Parameter] public DropDownCloseMode CloseMode { get; set; }
        [Parameter] public DropDownPositionMode PositionMode { get; set; }
        [Parameter] public string PositionTarget { get; set; }
        [Parameter] public RenderFragment<IPopupElementInfo> BodyTemplate { get; set; }
        private bool wasOpen;

        public EventCallback CloseCallback => EventCallback.Factory.Create(this, () => { IsOpen = false; return IsOpenChanged.InvokeAsync(false); });

        protected override void OnParametersSet()
        {
            if (IsOpen && !wasOpen) Opening?.Invoke();
            wasOpen = IsOpen;
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!IsOpen) return;
            b.OpenElement(0, "div");
            AddCommonAttributes(b, 1, "dxbl-dropdown");
            if (BodyTemplate != null) b.AddContent(20, BodyTemplate(this));
            b.CloseElement();
        }
    }

    /// <summary>A button with a list of item buttons under it.</summary>
    public class DxDropDownButton : DxButton
    {
        [Parameter] public RenderFragment Items { get; set; }
        [Parameter] public string SplitButton { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "dxbl-dropdown-button " + CssClass);
            b.OpenElement(2, "span");
            b.AddContent(3, Content);
            b.AddContent(4, Text);
            b.CloseElement();
            b.OpenElement(5, "div");
            b.AddAttribute(6, "class", "dxbl-dropdown-items");
            b.AddContent(7, Items);
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class DxDropDownButtonItem : DxButton { }

    /// <summary>A row of tab buttons; the tabs register with it through a cascading value.</summary>
    public class DxTabs : DxComponentBase
    {
        [Parameter] public int ActiveTabIndex { get; set; }
        [Parameter] public EventCallback<int> ActiveTabIndexChanged { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        internal readonly List<DxTab> Tabs = new List<DxTab>();

        internal int Register(DxTab tab)
        {
            if (!Tabs.Contains(tab)) Tabs.Add(tab);
            return Tabs.IndexOf(tab);
        }

        internal Task Select(DxTab tab)
        {
            ActiveTabIndex = Tabs.IndexOf(tab);
            StateHasChanged();
            return ActiveTabIndexChanged.InvokeAsync(ActiveTabIndex);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            AddCommonAttributes(b, 1, "dxbl-tabs");
            b.OpenComponent<CascadingValue<DxTabs>>(20);
            b.AddComponentParameter(21, "Value", this);
            b.AddComponentParameter(22, "IsFixed", true);
            b.AddComponentParameter(23, "ChildContent", ChildContent);
            b.CloseComponent();
            b.CloseElement();
        }
    }

    public class DxTab : DxComponentBase
    {
        [CascadingParameter] public DxTabs Owner { get; set; }
        [Parameter] public string Text { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public EventCallback<TabClickEventArgs> Click { get; set; }

        protected bool IsActive => Owner == null || Owner.Tabs.IndexOf(this) == Owner.ActiveTabIndex;

        protected override void OnInitialized() => Owner?.Register(this);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            int s = AddCommonAttributes(b, 1, IsActive ? "dxbl-tab dxbl-active" : "dxbl-tab");
            b.AddAttribute(s++, "type", "button");
            b.AddAttribute(s++, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async e =>
            {
                if (Owner != null) await Owner.Select(this);
                await Click.InvokeAsync(new TabClickEventArgs { TabIndex = Owner?.Tabs.IndexOf(this) ?? 0, MouseEventArgs = e });
            }));
            b.AddContent(30, Text);
            b.CloseElement();
            if (IsActive && ChildContent != null) b.AddContent(31, ChildContent);
        }
    }

    public class DxTabPage : DxTab { }

    /// <summary>What a tab's Click hands on: the index of the tab clicked.</summary>
    public class TabClickEventArgs : EventArgs
    {
        public int TabIndex { get; set; }
        public MouseEventArgs MouseEventArgs { get; set; }
    }

    public class DxFormLayout : DxComponentBase
    {
        [Parameter] public CaptionPosition CaptionPosition { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            AddCommonAttributes(b, 1, "dxbl-fl");
            b.AddContent(20, ChildContent);
            b.CloseElement();
        }
    }

    public class DxFormLayoutItem : DxComponentBase
    {
        [Parameter] public string Caption { get; set; }
        [Parameter] public bool BeginRow { get; set; }
        [Parameter] public int ColSpanMd { get; set; }
        [Parameter] public RenderFragment<object> ChildContent { get; set; }
        [Parameter] public RenderFragment<object> Template { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            AddCommonAttributes(b, 1, "dxbl-fl-item");
            b.OpenElement(20, "label");
            b.AddContent(21, Caption);
            b.CloseElement();
            RenderFragment<object> content = ChildContent ?? Template;
            if (content != null) b.AddContent(22, content(this));
            b.CloseElement();
        }
    }

    public class DxLoadingPanel : DxComponentBase
    {
        [Parameter] public bool Visible { get; set; }
        [Parameter] public bool ApplyBackgroundShading { get; set; }
        [Parameter] public bool IndicatorAreaVisible { get; set; }
        [Parameter] public string Text { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            AddCommonAttributes(b, 1, "dxbl-loading-panel");
            if (Visible) { b.OpenElement(20, "div"); b.AddAttribute(21, "class", "dxbl-loading-indicator"); b.AddContent(22, Text ?? "Loading..."); b.CloseElement(); }
            b.AddContent(23, ChildContent);
            b.CloseElement();
        }
    }

    public class DxDrawer : DxComponentBase
    {
        [Parameter] public bool IsOpen { get; set; }
        [Parameter] public DrawerMode Mode { get; set; }
        [Parameter] public bool ApplyBackgroundShading { get; set; }
        [Parameter] public string PanelWidth { get; set; }
        [Parameter] public string OpenCssClass { get; set; }
        [Parameter] public string ClosedCssClass { get; set; }
        [Parameter] public RenderFragment HeaderTemplate { get; set; }
        [Parameter] public RenderFragment BodyTemplate { get; set; }
        [Parameter] public RenderFragment FooterTemplate { get; set; }
        [Parameter] public RenderFragment TargetContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            AddCommonAttributes(b, 1, "dxbl-drawer " + (IsOpen ? OpenCssClass : ClosedCssClass));
            b.OpenElement(20, "aside");
            b.AddAttribute(21, "style", "width:" + PanelWidth);
            b.AddContent(22, HeaderTemplate);
            b.AddContent(23, BodyTemplate);
            b.AddContent(24, FooterTemplate);
            b.CloseElement();
            b.OpenElement(25, "main");
            b.AddContent(26, TargetContent);
            b.CloseElement();
            b.CloseElement();
        }
    }
}
