/*
 * Stores a chosen culture in the standard ASP.NET Core localization cookie for one year, or
 * deletes that cookie when no culture is given, then redirects back to a local URL.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;

namespace QlmPortalNetCore.Controllers {
    [Route("[controller]/[action]")]
    public class CultureController : Controller {
        public IActionResult Set(string culture, string redirectUri) {
            if (!string.IsNullOrEmpty(culture)) {
                // Culture and UI culture get the same value, and IsEssential lets the cookie be
                // written even where consent checks would block other cookies.
                HttpContext.Response.Cookies.Append(CookieRequestCultureProvider.DefaultCookieName,
                    CookieRequestCultureProvider.MakeCookieValue(new RequestCulture(culture, culture)),
                    new CookieOptions { Expires = DateTimeOffset.UtcNow.AddYears(1), IsEssential = true, Path = "/" });
            } else {
                HttpContext.Response.Cookies.Delete(CookieRequestCultureProvider.DefaultCookieName);
            }

            return LocalRedirect(redirectUri);
        }
    }
}
