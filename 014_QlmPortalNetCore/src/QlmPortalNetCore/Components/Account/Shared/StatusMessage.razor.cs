/*
 * Shows a one-time status alert, taking its text from the Message parameter or, if that is null,
 * from a status cookie that is read and deleted during initialization through the cascaded
 * HttpContext.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Http;
using System.Security.Claims;

namespace QlmPortalNetCore.Components.Account.Shared
{
    public class StatusMessage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!string.IsNullOrEmpty(DisplayMessage))
            {
                // An explicit MessageType wins; otherwise text starting with "Error" gets
                // alert-danger and anything else alert-success, so "Error: bad code" renders with
                // class "alert alert-danger".
                string statusType = MessageType ?? (DisplayMessage.StartsWith("Error") ? "danger" : "success");
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "alert alert-" + statusType);
                builder.AddAttribute(2, "role", "alert");
                builder.AddContent(3, DisplayMessage);
                builder.CloseElement();
            }
        }

        [CascadingParameter]
        private HttpContext HttpContext { get; set; } = default!;

        [Parameter]
        public string? Message { get; set; }

        [Parameter]
        public string? MessageType { get; set; }

        private string? _messageFromCookie = string.Empty;

        private string? DisplayMessage => Message ?? _messageFromCookie;

        protected override void OnInitialized()
        {
            _messageFromCookie = HttpContext.Request.Cookies[IdentityRedirectManager.StatusCookieName];
            
            // Deleting the cookie once read means the message shows for this request only; a
            // missing cookie leaves the field null, so nothing renders unless Message is set.
            if (_messageFromCookie != null)
                HttpContext.Response.Cookies.Delete(IdentityRedirectManager.StatusCookieName);
        }
    }
}
