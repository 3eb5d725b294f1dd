// Written for the build (not part of the first commit): the start of the tray program under .NET 10 with Mono's
// Windows Forms (see MonoWinForms.props). .NET's own System.Drawing is a facade of System.Drawing.Common, which does
// not run here, and it is in the framework's list, so this start loads the program into a load context of its own
// where System.Drawing and System.Windows.Forms are Mono's (with libgdiplus and libX11 found as Mono's dllmap names
// them), then hands on to the first commit's start, GarmeFen.SysTrayFrm.Main.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;

namespace GarmeFen
{
    public sealed class MonoWinForms : AssemblyLoadContext
    {
        static readonly string MonoLib = Environment.GetEnvironmentVariable("MONO_LIB") ?? "/usr/lib/mono/4.5/";
        static readonly string[] MonoAssemblies = { "System.Drawing", "System.Windows.Forms", "Accessibility", "System.Drawing.Design", "Mono.Posix", "Mono.WebBrowser" };
        // Assemblies compiled against Mono's System.Drawing: loaded here, beside it.
        static readonly string[] LocalAssemblies = { "GarmeFen", "DevExpress.WinForms.Standin" };
        static MonoWinForms s_context;

        MonoWinForms() : base("mono-winforms")
        {
            ResolvingUnmanagedDll += (assembly, name) =>
            {
                string target = name switch
                {
                    "gdiplus" or "gdiplus.dll" or "gdi32" or "gdi32.dll" => "libgdiplus.so.0",
                    "libX11" => "libX11.so.6",
                    _ => null
                };
                return target == null ? IntPtr.Zero : NativeLibrary.Load(target);
            };
        }

        /// <summary>The load context (made once); assemblies of the default context find Windows Forms in it.</summary>
        public static MonoWinForms Context
        {
            get
            {
                if (s_context == null)
                {
                    // Mono's X input method styles read a structure .NET can't marshal: the tray types no text.
                    if (Environment.GetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE") == null)
                        Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
                    s_context = new MonoWinForms();
                    Default.Resolving += (ctx, name) => Array.IndexOf(MonoAssemblies, name.Name) >= 0 ? s_context.LoadFromAssemblyName(new AssemblyName(name.Name)) : null;
                }
                return s_context;
            }
        }

        protected override Assembly Load(AssemblyName name)
        {
            string mono = Path.Combine(MonoLib, name.Name + ".dll");
            if (Array.IndexOf(MonoAssemblies, name.Name) >= 0 && File.Exists(mono))
                return LoadFromAssemblyPath(mono);
            string local = Path.Combine(Path.GetDirectoryName(typeof(MonoWinForms).Assembly.Location), name.Name + ".dll");
            if (Array.IndexOf(LocalAssemblies, name.Name) >= 0 && File.Exists(local))
                return LoadFromAssemblyPath(local);
            return null;
        }

        /// <summary>Calls a static method of a GarmeFen type as loaded in the Windows Forms context.</summary>
        public static object Invoke(string typeName, string method, params object[] args)
        {
            Assembly tray = Context.LoadFromAssemblyName(typeof(MonoWinForms).Assembly.GetName());
            MethodInfo m = tray.GetType(typeName, true).GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            // Types named by text (the window's resources) are looked up here too.
            using (Context.EnterContextualReflection())
            try
            {
                return m.Invoke(null, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfoThrow(e.InnerException);
                throw;
            }
        }

        static void ExceptionDispatchInfoThrow(Exception e) => System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();

        [STAThread]
        static int Main(string[] args) => (int)Invoke("GarmeFen.SysTrayFrm", "Main", new object[] { args });
    }
}
