/*
 * Builds the whole HTML document for the app: the head with base URL, icons, the DevExpress theme
 * and scripts, stylesheets and HeadOutlet, then a body whose CSS classes carry the current font
 * size and theme, followed by Routes and the scripts that start Blazor by hand. The path base is
 * resolved in the same order everywhere: the request's PathBase first, then the "App:PathBase"
 * configuration value, then the site root. It feeds the base href, icon URLs, versioned stylesheet
 * paths and the SignalR hub URL written into the inline script. ThemeService is the shared state:
 * OnInitializedAsync loads it, and BuildRenderTree reads it twice, once for the theme registration
 * and once for the body classes.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.Configuration;
using QlmPortalNetCore.Services;

namespace QlmPortalNetCore.Components
{
    /// <summary>
    /// Root component; combines the injected HttpContextAccessor, Configuration, ThemeService and
    /// FileVersionProvider to produce the document markup.
    /// </summary>
    public class App : ComponentBase
    {
        /// <summary>
        /// Backing field for the injected ThemeService property; nothing else in this class assigns
        /// it.
        /// </summary>
        private ThemeService themeService;

        // The user's saved theme and font size (the options popup's choice) before the document is rendered.
        protected override async System.Threading.Tasks.Task OnInitializedAsync()
        {
            // The theme load is awaited before the font size load starts, so the two run one after
            // the other, never side by side.
            await ThemeService.LoadThemeFromDatabaseAsync();
            await ThemeService.LoadFontSizeFromDatabaseAsync();
        }

        /// <summary>
        /// Each sequence number here is a fixed, unique value in source order that Blazor's diffing
        /// uses to match frames between renders; inserted elements need new unique numbers, and
        /// existing ones should not be renumbered.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<!DOCTYPE html>\r\n");
            __builder.OpenElement(1, "html");
            __builder.AddAttribute(2, "lang", "en");
            __builder.OpenElement(3, "head");
            __builder.AddMarkupContent(4, "<meta charset=\"utf-8\">\r\n    <meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\">\r\n    ");
            __builder.OpenElement(5, "base");
            // Relative URLs in the document resolve against this value. With a request PathBase of
            // "/portal" it is "/portal/"; with no path base anywhere it is "/".
            __builder.AddAttribute(6, "href", this.GetBaseHref());
            __builder.CloseElement();
            __builder.AddMarkupContent(7, "\r\n    ");
            __builder.OpenElement(8, "link");
            __builder.AddAttribute(9, "rel", "icon");
            __builder.AddAttribute(10, "type", "image/png");
            __builder.AddAttribute(11, "sizes", "32x32");
            // Icon URLs are the base href with a relative path appended, so "/portal/" gives
            // "/portal/images/qlmportal.png?v=2".
            __builder.AddAttribute(12, "href", this.GetBaseHref() + "images/qlmportal.png?v=2");
            __builder.CloseElement();
            __builder.AddMarkupContent(13, "\r\n    ");
            __builder.OpenElement(14, "link");
            __builder.AddAttribute(15, "rel", "icon");
            __builder.AddAttribute(16, "type", "image/png");
            __builder.AddAttribute(17, "sizes", "16x16");
            __builder.AddAttribute(18, "href", this.GetBaseHref() + "images/qlmportal.png?v=2");
            __builder.CloseElement();
            __builder.AddMarkupContent(19, "\r\n    ");
            __builder.OpenElement(20, "link");
            __builder.AddAttribute(21, "rel", "shortcut icon");
            __builder.AddAttribute(22, "type", "image/x-icon");
            __builder.AddAttribute(23, "href", this.GetBaseHref() + "favicon.ico?v=3");
            __builder.CloseElement();
            __builder.AddMarkupContent(24, "\r\n    \r\n    \r\n    ");
            // The theme stylesheet goes in before site.css and the scoped styles, so on equal
            // specificity the app's own rules, coming later in the cascade, win over the theme's.
            __builder.AddContent(25, this.GetThemeRegistration());
            __builder.AddMarkupContent(26, "\r\n    \r\n    ");
            __builder.AddContent(27, DxResourceManager.RegisterScripts(null));
            __builder.AddMarkupContent(28, "\r\n    ");
            __builder.OpenElement(29, "link");
            // Routed through GetVersionedPath, so the URL gets the base href and a version query
            // taken from the file.
            __builder.AddAttribute(30, "href", this.GetVersionedPath("_content/DevExpress.Blazor.RichEdit/dx-blazor-richedit.css"));
            __builder.AddAttribute(31, "rel", "stylesheet");
            __builder.CloseElement();
            __builder.AddMarkupContent(32, "\r\n    ");
            __builder.OpenElement(33, "link");
            __builder.AddAttribute(34, "href", this.GetVersionedPath("css/site.css"));
            __builder.AddAttribute(35, "rel", "stylesheet");
            __builder.CloseElement();
            __builder.AddMarkupContent(36, "\r\n    ");
            __builder.OpenElement(37, "link");
            __builder.AddAttribute(38, "href", this.GetVersionedPath("QlmPortalNetCore.styles.css"));
            __builder.AddAttribute(39, "rel", "stylesheet");
            __builder.CloseElement();
            __builder.AddMarkupContent(40, "\r\n    <link href=\"https://cdn.jsdelivr.net/npm/bootstrap-icons@1.11.3/font/bootstrap-icons.css\" rel=\"stylesheet\">\r\n\r\n    ");
            // HeadOutlet renders head content that pages supply through PageTitle or HeadContent.
            __builder.OpenComponent<HeadOutlet>(41);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(42, "\r\n");
            __builder.OpenElement(43, "body");
            // The class names follow the pattern "font-size-{size} theme-{theme}". For example,
            // the theme "purple" with a font size "small" gives "font-size-small theme-purple".
            // Stylesheets keyed to these classes depend on both values being loaded in
            // OnInitializedAsync.
            __builder.AddAttribute(44, "class", "font-size-" + ThemeService.GetCurrentFontSize() + " theme-" + ThemeService.GetCurrentTheme());
            __builder.OpenComponent<Routes>(45);
            __builder.CloseComponent();
            // blazor.web.js is loaded with autostart="false", so Blazor does not connect until the
            // inline script below calls Blazor.start. That script must therefore stay after this
            // tag.
            __builder.AddMarkupContent(46, "\r\n    <script src=\"_framework/blazor.web.js\" autostart=\"false\"></script>\r\n    <script src=\"js/file-download.js\"></script>\r\n    <script src=\"js/gridHelper.js\"></script>\r\n    <script src=\"js/sidebarResize.js\"></script>\r\n    ");
            __builder.OpenElement(47, "script");
            __builder.AddMarkupContent(48, "\r\n        // Configure Blazor to use the correct path base for SignalR connections\r\n        var pathBase = '");
            // Written between quotes inside a JavaScript string literal, without a trailing slash.
            // The script appends "/_blazor", so "/portal" gives "/portal/_blazor". An empty string
            // is falsy in JavaScript, so it falls back to "/_blazor".
            __builder.AddContent(49, this.GetPathBase());
            __builder.AddMarkupContent(50, "';\r\n        var hubUrl = pathBase ? pathBase + '/_blazor' : '/_blazor';\r\n        \r\n        console.log('Blazor PathBase:', pathBase);\r\n        console.log('Blazor Hub URL:', hubUrl);\r\n        \r\n        Blazor.start({\r\n            circuit: {\r\n                configureSignalR: function (builder) {\r\n                    builder.withUrl(hubUrl);\r\n                }\r\n            }\r\n        });\r\n\r\n        // Helper function for QlmSendMail preview\r\n        window.setInnerHTML = (element, html) => {\r\n            if (element) {\r\n                element.innerHTML = html || '';\r\n            }\r\n        };\r\n    ");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Uses the base href as the path base, so IFileVersionProvider can find the file under the
        /// web root and append a content-based version query. A new file content yields a new URL.
        /// </summary>
        private string GetVersionedPath(string path)
        {
            string pathBase = this.GetBaseHref();
            return FileVersionProvider.AddFileVersionToPath(pathBase, path);
        }

        /// <summary>
        /// Always ends with "/". When HttpContext is null, the null-conditional chain gives null
        /// and the configuration value is tried next. For example, a configured "/portal" gives
        /// "/portal/".
        /// </summary>
        private string GetBaseHref()
        {
            string requestPathBase = this.HttpContextAccessor.HttpContext?.Request.PathBase.Value;
            if (!string.IsNullOrEmpty(requestPathBase))
            {
                return requestPathBase + "/";
            }
            // Reached when there is no request PathBase, including when no HttpContext is
            // available; an absent or empty key falls through to "/".
            string configPathBase = ConfigurationBinder.GetValue<string>(this.Configuration, "App:PathBase");
            if (!string.IsNullOrEmpty(configPathBase))
            {
                return configPathBase + "/";
            }
            return "/";
        }

        /// <summary>
        /// Same precedence as GetBaseHref but without the trailing slash, and "" for the root,
        /// because the inline script adds "/_blazor" itself. If the precedence changes in one
        /// method and not the other, the base href and the hub URL can disagree.
        /// </summary>
        private string GetPathBase()
        {
            string requestPathBase = this.HttpContextAccessor.HttpContext?.Request.PathBase.Value;
            if (!string.IsNullOrEmpty(requestPathBase))
            {
                return requestPathBase;
            }
            string config = ConfigurationBinder.GetValue<string>(this.Configuration, "App:PathBase");
            if (!string.IsNullOrEmpty(config))
            {
                return config;
            }
            return "";
        }

        /// <summary>
        /// Maps the current theme string to a DevExpress theme registration through an exact,
        /// case-sensitive string match. Null, empty or unrecognised values fall to the default
        /// case.
        /// </summary>
        private RenderFragment GetThemeRegistration()
        {
            string currentTheme = ThemeService.GetCurrentTheme();
            RenderFragment result;
            switch (currentTheme)
            {
                case "blazing-berry":
                    result = DxResourceManager.RegisterTheme(Themes.BlazingBerry);
                    break;
                case "purple":
                    result = DxResourceManager.RegisterTheme(Themes.Purple);
                    break;
                case "office-white":
                    result = DxResourceManager.RegisterTheme(Themes.OfficeWhite);
                    break;
                case "fluent-dark-blue":
                    // The fluent-dark-* cases all use the Fluent theme in dark mode and differ
                    // only in the accent colour set in the Clone callback.
                    result = DxResourceManager.RegisterTheme(
                        Themes.Fluent.Clone(delegate(ThemeFluentProperties config)
                        {
                            config.Mode = ThemeMode.Dark;
                            config.AccentColor = ThemeFluentAccentColor.Blue;
                        }));
                    break;
                case "fluent-dark-cool-blue":
                    result = DxResourceManager.RegisterTheme(
                        Themes.Fluent.Clone(delegate(ThemeFluentProperties config)
                        {
                            config.Mode = ThemeMode.Dark;
                            config.AccentColor = ThemeFluentAccentColor.CoolBlue;
                        }));
                    break;
                case "fluent-dark-desert":
                    result = DxResourceManager.RegisterTheme(
                        Themes.Fluent.Clone(delegate(ThemeFluentProperties config)
                        {
                            config.Mode = ThemeMode.Dark;
                            config.AccentColor = ThemeFluentAccentColor.Desert;
                        }));
                    break;
                case "fluent-dark-mint":
                    result = DxResourceManager.RegisterTheme(
                        Themes.Fluent.Clone(delegate(ThemeFluentProperties config)
                        {
                            config.Mode = ThemeMode.Dark;
                            config.AccentColor = ThemeFluentAccentColor.Mint;
                        }));
                    break;
                case "fluent-dark-moss":
                    result = DxResourceManager.RegisterTheme(
                        Themes.Fluent.Clone(delegate(ThemeFluentProperties config)
                        {
                            config.Mode = ThemeMode.Dark;
                            config.AccentColor = ThemeFluentAccentColor.Moss;
                        }));
                    break;
                case "fluent-dark-orchid":
                    result = DxResourceManager.RegisterTheme(
                        Themes.Fluent.Clone(delegate(ThemeFluentProperties config)
                        {
                            config.Mode = ThemeMode.Dark;
                            config.AccentColor = ThemeFluentAccentColor.Orchid;
                        }));
                    break;
                case "fluent-dark-purple":
                    result = DxResourceManager.RegisterTheme(
                        Themes.Fluent.Clone(delegate(ThemeFluentProperties config)
                        {
                            config.Mode = ThemeMode.Dark;
                            config.AccentColor = ThemeFluentAccentColor.Purple;
                        }));
                    break;
                default:
                    // Covers every value not listed above, including null, so a theme is always
                    // registered.
                    result = DxResourceManager.RegisterTheme(Themes.BlazingDark);
                    break;
            }

            return result;
        }

        /// <summary>
        /// HttpContext can be null when no HTTP request is in scope; both path methods guard it
        /// with the null-conditional operator.
        /// </summary>
        [Microsoft.AspNetCore.Components.Inject]
        private IHttpContextAccessor HttpContextAccessor { get; set; }

        [Microsoft.AspNetCore.Components.Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Shared theme state: loaded in OnInitializedAsync and read during rendering by both
        /// GetThemeRegistration and the body class.
        /// </summary>
        [Microsoft.AspNetCore.Components.Inject]
        private ThemeService ThemeService
        {
            get
            {
                return this.themeService;
            }
            set
            {
                this.themeService = value;
            }
        }

        /// <summary>
        /// Used only by GetVersionedPath to add version queries to stylesheet paths.
        /// </summary>
        [Microsoft.AspNetCore.Components.Inject]
        private IFileVersionProvider FileVersionProvider { get; set; }
    }
}
