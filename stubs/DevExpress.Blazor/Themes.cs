// Stand-in for DevExpress Blazor themes (not served by NuGet): a theme is the name of its stylesheet, which
// DxResourceManager.RegisterTheme links (css/themes/<name>.css); a cloned Fluent theme adds its mode and accent.
using System;

namespace DevExpress.Blazor
{
    public enum ThemeMode { Light, Dark }
    public enum ThemeFluentAccentColor { Blue, CoolBlue, Desert, Mint, Moss, Orchid, Purple }

    public class ThemeFluentProperties
    {
        public ThemeMode Mode { get; set; }
        public ThemeFluentAccentColor AccentColor { get; set; }
    }

    public class Theme
    {
        public Theme(string name) { Name = name; }
        public string Name { get; }

        public Theme Clone(Action<ThemeFluentProperties> configure)
        {
            var properties = new ThemeFluentProperties();
            configure?.Invoke(properties);
            return new Theme(Name + "-" + properties.Mode.ToString().ToLowerInvariant() + "-" + properties.AccentColor.ToString().ToLowerInvariant());
        }

        public override string ToString() => Name;
    }

    public static class Themes
    {
        public static readonly Theme BlazingBerry = new Theme("blazing-berry");
        public static readonly Theme BlazingDark = new Theme("blazing-dark");
        public static readonly Theme Purple = new Theme("purple");
        public static readonly Theme OfficeWhite = new Theme("office-white");
        public static readonly Theme Fluent = new Theme("fluent");
    }
}
