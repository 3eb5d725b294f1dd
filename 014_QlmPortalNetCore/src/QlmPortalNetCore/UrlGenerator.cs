/*
 * Builds portal URLs that carry the sidebar toggle state as a query parameter named by
 * ToggleSidebarName, with the bool written as True or False. The first overload appends a
 * separator and the parameter to a base URL as given. The second rebuilds a return URL with the
 * parameter first, followed by the URL's existing query parameters and its fragment.
 */
using System;
using System.Text;

namespace QlmPortalNetCore
{
    public static class UrlGenerator
    {
        public const string ToggleSidebarName = "toggledSidebar";


        public static string GetUrl(string baseUrl, bool toggledSidebar)
        {

            StringBuilder url = new StringBuilder();

            url.Append(baseUrl);

            url.Append(ResourceStrings.GetString(47268));

            url.Append($"{ToggleSidebarName}{ResourceStrings.GetString(39177)}{toggledSidebar}");

            return url.ToString();
        }

        public static string GetUrl(bool toggledSidebar, string returnUrl)
        {
            var uriBuilder = new UriBuilder(returnUrl);

            var queryCollection = System.Web.HttpUtility.ParseQueryString(uriBuilder.Query);

            // Scheme, authority and path of an absolute returnUrl are kept here; a relative one keeps
            // its host and path. The fragment is appended last.
            var urlPath = Uri.IsWellFormedUriString(returnUrl, UriKind.Absolute)
                ? uriBuilder.Uri.GetLeftPart(UriPartial.Path)
                : $"{uriBuilder.Host}{uriBuilder.Path}";

            StringBuilder url = new StringBuilder();

            url.Append($"{urlPath}{ResourceStrings.GetString(47467)}");

            url.Append($"{ToggleSidebarName}{ResourceStrings.GetString(47159)}{toggledSidebar}");

            url.Append($"{ResourceStrings.GetString(47130)}{queryCollection}");

            url.Append(uriBuilder.Fragment);



            return url.ToString();
        }
    }
}
