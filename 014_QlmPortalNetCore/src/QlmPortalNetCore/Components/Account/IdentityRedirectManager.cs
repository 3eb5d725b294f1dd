// Written for the build (the part names it and holds no copy): redirects of the account pages, and the cookie
// that carries a status message to the next page (read by StatusMessage).
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;

namespace QlmPortalNetCore.Components.Account
{
    public sealed class IdentityRedirectManager
    {
        public const string StatusCookieName = "Identity.StatusMessage";

        private static readonly CookieBuilder StatusCookieBuilder = new CookieBuilder
        {
            SameSite = SameSiteMode.Strict,
            HttpOnly = true,
            IsEssential = true,
            MaxAge = TimeSpan.FromSeconds(5),
        };

        private readonly NavigationManager navigationManager;

        public IdentityRedirectManager(NavigationManager navigationManager)
        {
            this.navigationManager = navigationManager;
        }

        /// <summary>Only addresses under the base are followed (another host throws). One that is not a well-formed relative
        /// address, such as a return address with a space or a letter outside ASCII, is taken against the base, escaped, and
        /// stays under it (a leading '//' left by the base would name another host).</summary>
        [DoesNotReturn]
        public void RedirectTo(string uri)
        {
            uri ??= "";
            if (!Uri.IsWellFormedUriString(uri, UriKind.Relative))
                uri = navigationManager.ToBaseRelativePath(navigationManager.ToAbsoluteUri(uri).AbsoluteUri).TrimStart('/');
            // During static rendering NavigateTo throws a NavigationException, which the framework handles as a redirect.
            navigationManager.NavigateTo(uri);
            throw new InvalidOperationException($"{nameof(IdentityRedirectManager)} can only be used during static rendering.");
        }

        [DoesNotReturn]
        public void RedirectTo(string uri, Dictionary<string, object> queryParameters)
        {
            string uriWithoutQuery = navigationManager.ToAbsoluteUri(uri).GetLeftPart(UriPartial.Path);
            RedirectTo(navigationManager.GetUriWithQueryParameters(uriWithoutQuery, queryParameters));
        }

        [DoesNotReturn]
        public void RedirectToWithStatus(string uri, string message, HttpContext context)
        {
            context.Response.Cookies.Append(StatusCookieName, message, StatusCookieBuilder.Build(context));
            RedirectTo(uri);
        }
    }
}
