using System.Reflection;
using System.Runtime.Versioning;

namespace QlmWebService
{
    /// <summary>
    /// Reads the target framework that each assembly was built against.
    ///
    /// .NET Core assemblies ship with a [TargetFramework] attribute baked in
    /// at compile time (e.g. ".NETCoreApp,Version=v10.0"), so the value always
    /// matches the active build.
    /// </summary>
    public static class TargetFrameworkInfo
    {
        /// <summary>
        /// Returns a human-readable target framework for the supplied assembly,
        /// e.g. ".NETCoreApp,Version=v10.0". Returns "N/A" for a null assembly,
        /// and a text built from the assembly name if the attribute was not emitted.
        /// </summary>
        public static string GetTargetFrameworkName(Assembly assembly)
        {
            if (assembly == null)
                return "N/A";

            // The attribute is optional metadata, so a missing attribute yields null here rather
            // than an exception.
            TargetFrameworkAttribute attribute =
                assembly.GetCustomAttribute<TargetFrameworkAttribute>();

            if (attribute?.FrameworkName != null)
                return attribute.FrameworkName;

            // Reached only when the assembly carries no TargetFramework attribute or it has no
            // framework name; the text is then built from the simple assembly name.
            return $".NET {assembly.GetName().Name}{StringTable.GetResourceString(1873)}";
        }

        /// <summary>
        /// Returns the web-app entry assembly (the one that exposes the MVC
        /// controllers), falling back to the first loaded application assembly
        /// and then to the executing assembly if the entry assembly has not
        /// been resolved yet.
        /// </summary>
        public static Assembly GetWebAppAssembly()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null)
                return entry;

            // Used when no entry assembly is available. Assemblies whose names match any of the
            // excluded name fragments are skipped, and if every loaded assembly matches, this
            // class's own assembly is returned, so the result is never null.
            return AppDomain.CurrentDomain.GetAssemblies()
                            .FirstOrDefault(candidate => !IsFrameworkAssembly(candidate.GetName().Name ?? ""))
                   ?? typeof(TargetFrameworkInfo).Assembly;
        }

        /// <summary>
        /// Convenience wrapper around <see cref="GetTargetFrameworkName"/> for
        /// the web-app entry assembly.
        /// </summary>
        public static string GetWebAppTargetFramework() =>
            GetTargetFrameworkName(GetWebAppAssembly());

        /// <summary>
        /// Convenience wrapper around <see cref="GetTargetFrameworkName"/> for
        /// any type, surfacing the assembly that holds it.
        /// </summary>
        public static string GetTargetFrameworkForType<T>() =>
            GetTargetFrameworkName(typeof(T).Assembly);

        /// <summary>
        /// Matching is a case-insensitive substring test, so any assembly name merely containing
        /// one of the fragments counts as a framework assembly.
        /// </summary>
        private static bool IsFrameworkAssembly(string name) =>
            name.Contains(StringTable.GetResourceString(33559), StringComparison.OrdinalIgnoreCase) ||
            name.Contains(StringTable.GetResourceString(35907), StringComparison.OrdinalIgnoreCase) ||
            name.Contains(StringTable.GetResourceString(35855), StringComparison.OrdinalIgnoreCase);
    }
}
