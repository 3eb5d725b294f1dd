// Written for part 014: the type-inference helpers that the Razor compiler generates for QlmActivateControl's markup
// (namespace __Blazor.<component>) and that the decompiled BuildRenderTree calls: each opens the editor and sets the
// parameters the markup gives, in the order the call passes them.
using System.Linq.Expressions;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace __Blazor.QlmPortalNetCore.Components.Pages.QlmActivateControl
{
    internal static class ActivateControlBuilders
    {
        public static void CreateDxComboBox_0<TData, TValue>(RenderTreeBuilder b, int seq, int s1, IEnumerable<TData> data, int s2, bool allowUserInput,
            int s3, bool readOnly, int s4, ListRenderMode renderMode, int s5, ListSearchMode searchMode, int s6, DataEditorClearButtonDisplayMode clearButton,
            int s7, string cssClass, int s8, TValue value, int s9, EventCallback<TValue> valueChanged, int s10, Expression<Func<TValue>> valueExpression)
        {
            b.OpenComponent<DxComboBox<TData, TValue>>(seq);
            b.AddComponentParameter(s1, "Data", data);
            b.AddComponentParameter(s2, "AllowUserInput", allowUserInput);
            b.AddComponentParameter(s3, "ReadOnly", readOnly);
            b.AddComponentParameter(s4, "ListRenderMode", renderMode);
            b.AddComponentParameter(s5, "SearchMode", searchMode);
            b.AddComponentParameter(s6, "ClearButtonDisplayMode", clearButton);
            b.AddComponentParameter(s7, "CssClass", cssClass);
            b.AddComponentParameter(s8, "Value", value);
            b.AddComponentParameter(s9, "ValueChanged", valueChanged);
            b.AddComponentParameter(s10, "ValueExpression", valueExpression);
            b.CloseComponent();
        }

        public static void CreateDxComboBox_1<TData, TValue>(RenderTreeBuilder b, int seq, int s1, IEnumerable<TData> data, int s2, bool readOnly,
            int s3, string cssClass, int s4, TValue value, int s5, EventCallback<TValue> valueChanged, int s6, Expression<Func<TValue>> valueExpression)
        {
            b.OpenComponent<DxComboBox<TData, TValue>>(seq);
            b.AddComponentParameter(s1, "Data", data);
            b.AddComponentParameter(s2, "ReadOnly", readOnly);
            b.AddComponentParameter(s3, "CssClass", cssClass);
            b.AddComponentParameter(s4, "Value", value);
            b.AddComponentParameter(s5, "ValueChanged", valueChanged);
            b.AddComponentParameter(s6, "ValueExpression", valueExpression);
            b.CloseComponent();
        }

        public static void CreateDxComboBox_2<TData, TValue>(RenderTreeBuilder b, int seq, int s1, IEnumerable<TData> data, int s2, bool readOnly,
            int s3, string cssClass, int s4, TValue value, int s5, EventCallback<TValue> valueChanged, int s6, Expression<Func<TValue>> valueExpression)
            => CreateDxComboBox_1(b, seq, s1, data, s2, readOnly, s3, cssClass, s4, value, s5, valueChanged, s6, valueExpression);

        public static void CreateDxComboBox_3<TData, TValue>(RenderTreeBuilder b, int seq, int s1, IEnumerable<TData> data, int s2, bool readOnly,
            int s3, string cssClass, int s4, TValue value, int s5, EventCallback<TValue> valueChanged, int s6, Expression<Func<TValue>> valueExpression)
            => CreateDxComboBox_1(b, seq, s1, data, s2, readOnly, s3, cssClass, s4, value, s5, valueChanged, s6, valueExpression);

        public static void CreateDxCheckBox_4<T>(RenderTreeBuilder b, int seq, int s1, bool enabled, int s2, string cssClass, int s3, T value,
            int s4, EventCallback<T> valueChanged, int s5, Expression<Func<T>> valueExpression, int s6, RenderFragment childContent)
        {
            b.OpenComponent<DxCheckBox<T>>(seq);
            b.AddComponentParameter(s1, "Enabled", enabled);
            b.AddComponentParameter(s2, "CssClass", cssClass);
            b.AddComponentParameter(s3, "Checked", value);
            b.AddComponentParameter(s4, "CheckedChanged", valueChanged);
            b.AddComponentParameter(s5, "CheckedExpression", valueExpression);
            b.AddComponentParameter(s6, "ChildContent", childContent);
            b.CloseComponent();
        }

        public static void CreateDxCheckBox_5<T>(RenderTreeBuilder b, int seq, int s1, bool enabled, int s2, string cssClass, int s3, T value,
            int s4, EventCallback<T> valueChanged, int s5, Expression<Func<T>> valueExpression, int s6, RenderFragment childContent)
            => CreateDxCheckBox_4(b, seq, s1, enabled, s2, cssClass, s3, value, s4, valueChanged, s5, valueExpression, s6, childContent);
    }
}
