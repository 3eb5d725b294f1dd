/*
 * Shows a restore-layout confirmation popup whose markup is built in code rather than a Razor
 * template. Visibility is two-way bound: the component keeps its own IsVisible copy and reports
 * every change through IsVisibleChanged. OK closes the popup and then raises OnRestoreConfirmed,
 * while Cancel, Escape and the close button only close it. All visible text comes from resource
 * keys through a lookup that falls back to a second resource set and finally to the key itself.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QlmPortalNetCore.Resources;

namespace QlmPortalNetCore.Components.Shared;

/// <summary>
/// 復元レイアウト確認ダイアログコンポーネント
/// リソースキー: pcConfirmAction.HeaderText, txtConfirmRestoreLayout, btnConfirmOkResource1.Text, btnConfirmCancelResource1.Text
/// DevExpress.Blazor.DxPopup + DevExpress.Blazor.DxButtonコンポーネントを使用（OK: Primary, キャンセル: Secondary）
/// </summary>
public class QlmRestoreLayout : ComponentBase
{
    /// <summary>
    /// 表示状態のパラメータ
    /// </summary>
    [Parameter]
    public bool IsVisible { get; set; }

    /// <summary>
    /// 表示状態変更時のイベントコールバック
    /// </summary>
    [Parameter]
    public EventCallback<bool> IsVisibleChanged { get; set; }

    /// <summary>
    /// 復元が確認された時のイベントコールバック
    /// </summary>
    [Parameter]
    public EventCallback OnRestoreConfirmed { get; set; }

    /// <summary>
    /// 安全なリソース取得メソッド
    /// </summary>
    private string GetResourceString(string key)
    {
        // A first-source result is accepted only when it is non-empty and differs from the key, so
        // a lookup that echoes the key back counts as a miss and moves on to SharedResources.
        try
        {
            var resource = QlmPortalResources.GetString(key);
            if (!string.IsNullOrEmpty(resource) && resource != key)
            {
                return resource;
            }
        }
        catch
        {
            // QlmPortalResources が失敗した場合は何もしない
        }

        // Whatever SharedResources returns is used as is, even if empty; only an exception there
        // makes the raw key the displayed text.
        try
        {
            // フォールバック: SharedResources
            return QlmPortalNetCore.Resources.SharedResources.GetString(key);
        }
        catch
        {
            return key;
        }
    }

    /// <summary>
    /// ポップアップ表示状態の変更を処理
    /// </summary>
    private async Task OnVisibleChanged(bool isVisible)
    {
        // The local copy is updated before notifying the parent, so the popup still closes when no
        // parent handler is bound, since invoking an unbound EventCallback does nothing.
        IsVisible = isVisible;
        await IsVisibleChanged.InvokeAsync(isVisible);
    }

    /// <summary>
    /// OKボタンイベント
    /// </summary>
    private async Task OnConfirmOk()
    {
        // The dialog is closed and the parent told before the confirmation is raised, so the
        // restore handler runs with the popup already hidden.
        IsVisible = false;
        await IsVisibleChanged.InvokeAsync(false);
        await OnRestoreConfirmed.InvokeAsync();
    }

    /// <summary>
    /// キャンセルボタンイベント
    /// </summary>
    private async Task OnConfirmCancel()
    {
        // Cancel reports only the visibility change; OnRestoreConfirmed is not raised.
        IsVisible = false;
        await IsVisibleChanged.InvokeAsync(false);
    }

    /// <summary>
    /// 確認ダイアログの描画
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DxPopup>(0);
        builder.AddComponentParameter(1, "Visible", IsVisible);
        // Closing by Escape or the close button arrives here through DxPopup's VisibleChanged, so
        // those paths behave like Cancel.
        builder.AddComponentParameter(2, "VisibleChanged", EventCallback.Factory.Create<bool>(this, OnVisibleChanged));
        builder.AddComponentParameter(3, "HeaderText", GetResourceString("pcConfirmAction.HeaderText"));
        builder.AddComponentParameter(4, "Width", "500px");
        builder.AddComponentParameter(5, "MinWidth", "450px");
        builder.AddComponentParameter(6, "CloseOnEscape", true);
        builder.AddComponentParameter(7, "ShowCloseButton", true);
        builder.AddComponentParameter(8, "AllowDrag", true);
        builder.AddComponentParameter(9, "BodyCssClass", "restore-layout-popup-body");
        builder.AddAttribute(10, "BodyContentTemplate", (RenderFragment<IPopupElementInfo>)(info => body =>
        {
            body.OpenElement(11, "div");
            body.AddAttribute(12, "class", "restore-layout-content");

            body.OpenElement(13, "p");
            body.AddAttribute(14, "style", "font-size: 14px; margin-bottom: 15px; line-height: 1.5;");
            // Backslash-escaped quotes in the resource text are turned into plain quotes, so \'
            // becomes ' and \" becomes ".
            var message = GetResourceString("txtConfirmRestoreLayout").Replace("\\'", "'").Replace("\\\"", "\"");
            // Because the text is cast to MarkupString, any HTML in the resource value is rendered
            // as markup rather than encoded.
            body.AddContent(15, (MarkupString)message);
            body.CloseElement();

            body.OpenElement(17, "div");
            body.AddAttribute(18, "class", "restore-layout-buttons");
            body.AddAttribute(19, "style", "display: flex; gap: 10px; justify-content: center;");

            body.OpenComponent<DxButton>(20);
            body.AddComponentParameter(21, "Text", GetResourceString("btnConfirmOkResource1.Text"));
            body.AddComponentParameter(22, "RenderStyle", ButtonRenderStyle.Primary);
            // The button's MouseEventArgs is discarded; the callback is built from a parameterless
            // handler.
            body.AddComponentParameter(23, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnConfirmOk));
            body.AddComponentParameter(24, "CssClass", "restore-ok-btn");
            body.AddComponentParameter(25, "style", "min-width: 80px;");
            body.CloseComponent();

            body.OpenComponent<DxButton>(27);
            body.AddComponentParameter(28, "Text", GetResourceString("btnConfirmCancelResource1.Text"));
            body.AddComponentParameter(29, "RenderStyle", ButtonRenderStyle.Secondary);
            body.AddComponentParameter(30, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnConfirmCancel));
            body.AddComponentParameter(31, "CssClass", "restore-cancel-btn");
            body.AddComponentParameter(32, "style", "min-width: 80px;");
            body.CloseComponent();

            body.CloseElement();
            body.CloseElement();
        }));
        builder.CloseComponent();
    }
}
