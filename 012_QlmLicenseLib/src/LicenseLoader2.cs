/*
 * Keeps loader options in static fields shared by every instance, so each construction overwrites
 * earlier values. The constructor records four flags, calls UsageTracker.alld, then passes the key
 * field by reference to StringWiper.allf; LicenseKey returns whatever that field holds afterwards.
 * The private helpers pick an architecture-specific metafile name, read a registry value through
 * fallback keys, rewrite a configuration entry with a folder, act on a folder when it exists, and
 * copy a stream into a file in chunks.
 */
using System;
using System.Reflection;
using System.Runtime.Versioning;

internal class LicenseLoader2
{
    private const string pzn = "QlmDynamicLoader";


    static string pzo = string.Empty;
    private static bool pzp;
    private static string pzq;
    private static bool pzr;
    private static bool pzs;
    private static bool pzt;
    private static bool pzu;

    /// <summary>
    /// Before any instance exists, pzr is on and the other three flags are off.
    /// </summary>
    static LicenseLoader2() { pzp = false; pzq = string.Empty; pzr = true; pzs = false; pzt = false; pzu = false; }

    /// <summary>
    /// Initializes a new instance of the LicenseLoader2 class with the specified configuration options.
    /// </summary>
    /// <param name="updateGlobalCache">Value stored as the global cache option.</param>
    /// <param name="enableLogging">Value stored as the logging option.</param>
    /// <param name="isUnattended">Value stored as the unattended option.</param>
    /// <param name="isDebug">Value stored as the debug option.</param>
    [SupportedOSPlatform("windows")]
    public LicenseLoader2(bool updateGlobalCache, bool enableLogging, bool isUnattended, bool isDebug)
    {
        pzr = updateGlobalCache;
        pzs = enableLogging;
        pzt = isUnattended;
        pzu = isDebug;
        UsageTracker.alld();
        StringWiper.allf(ref pzq);
    }

    /// <summary>
    /// Gets the stored key value.
    /// </summary>
    public string LicenseKey { get { return pzq; } }

    /* Helper routine to get 32bit or 64bit metafiles */
    private static string pzw(string inMeta)
    {
        // ArchitectureInfo.zwn is multiplied by 8, so a result of 8 gives 64 and selects the first
        // branch; any other result, such as 4 giving 32, takes the second.
        int wordSize = ArchitectureInfo.zwn() * 8;
        string ourMeta;

        bool isEmpty = StringHelper.tcg(inMeta);

        // When StringHelper.tcg reports true, an empty string is returned without calling
        // SelfHolder145.xhj.
        if (isEmpty)
        {
            ourMeta = string.Empty;
        }
        else
        {
            if (wordSize == 64)
            {
                ourMeta = SelfHolder145.xhj (inMeta, StringTable.Resolve(189151));
            }
            else
            {
                ourMeta = SelfHolder145.xhj (inMeta, StringTable.Resolve(189123));
            }
        }
        return ourMeta;
    }

    /* Read a value from the local machine registry, trying several keys in turn */
    [SupportedOSPlatform("windows")]
    static private string pzx()
    {
        Version ver = AssemblyNameReader.zqx(AssemblyLocator.zqv(Assembly.GetExecutingAssembly())); // Our version
        string versionKey = MessageFormatter2.tad(StringTable.Resolve(195915), ProductIdReader.ahjj(ver), VersionReader.ahjl(ver));
        string machineKey = MachineIdProvider2.albl(IdentifierSource.albf());
        string regVal;

        regVal = RegistryReader.aerj(Microsoft.Win32.Registry.LocalMachine, StringJoiner.szx(StringTable.Resolve(195862), machineKey), StringTable.Resolve(195951));
        bool isEmpty = StringHelper.tcg (regVal);
        // Each fallback runs only when tcg reports true for the previous result, so the first
        // non-empty value wins: machine key, then version key, then the fixed key. All three
        // lookups use the same value name.
        if (isEmpty)
        {
            regVal =
            RegistryReader.aerj
            (Microsoft.Win32.Registry.LocalMachine, StringJoiner.szx(StringTable.Resolve(195862), versionKey), StringTable.Resolve(195951));

            isEmpty = StringHelper.tcg(regVal);
            if (isEmpty)
                regVal = RegistryReader.aerj(Microsoft.Win32.Registry.LocalMachine, StringTable.Resolve(195907), StringTable.Resolve(195951));
        }

        return regVal;
    }

    [SupportedOSPlatform("windows")]
    static private bool pzy(out string mkGacCfg)
    {
        bool isOkay = false;

        // The out value is always empty and the method always returns false.
        mkGacCfg = string.Empty;

        return isOkay;
    }

    /* Write the given folder into the configuration file */
    private static void pzz(string inFolder)
    {
        // One resolved key is used for reading and writing, so the rewritten text replaces the
        // text it was built from.
        string configText = SelfHolder042.wzl(StringTable.Resolve(195981));
        configText = SelfHolder323.uik(configText, StringTable.Resolve(195968), inFolder);
        SelfHolder043.wzn(StringTable.Resolve(195981), configText);
        EventLogger.zbo(4, 25, StringTable.Resolve(196080), MessageFormatter.szv(StringTable.Resolve(196071), configText));
    }

    static private void qaa (string inFolder)
    {
        bool exists = SelfHolder1752.txa(inFolder);
        if (exists)
        {
            // Any exception from uhc is discarded, so callers continue either way.
            try
            {
                SelfHolder306.uhc(inFolder);
            }
            catch
            {
            }
        }
    }

    /* Copy a stream into a file unless that file is already there */
    static private bool qab(string inFilename, string inBase, System.IO.Stream inMSIL, out string outTempFile, ref string inFileList)
    {
        int byteCount = 0;
        bool isSuccess = false;

        // Set before the try so the out parameter is assigned even if the first call throws.
        outTempFile = string.Empty;

        try
        {
            outTempFile = SelfHolder145.xhj (inFilename, StringTable.Resolve(195630));

            bool isPresent = SelfHolder1752.txa(outTempFile);
            // An existing target counts as success but leaves pzp unchanged, since pzp is set only
            // after an actual copy.
            if (isPresent)
            {
                EventLogger.zbo(4, 20, StringTable.Resolve(195614), MessageFormatter.szv(StringTable.Resolve(195584), outTempFile));
                return true;
            }

            if (!SelfHolder4782.yha(inFilename))
            {
                try
                {
                    SelfHolder4792.yhc(inFilename);
                }
                catch
                {
                    // If yhc throws, the target path is rebuilt from inBase.
                    inFilename = inBase;
                    outTempFile = SelfHolder145.xhj(inFilename, StringTable.Resolve(195630));
                }
            }

            EventLogger.zbo(4, 30, StringTable.Resolve(195614), MessageFormatter.szv(StringTable.Resolve(195709), outTempFile));
            System.IO.Stream fs = FileOpener2.allh(outTempFile);
            try
            {
                byte[] buffer = new byte[4096];
                while (true)
                {
                    byteCount = SelfHolder283.ufi(inMSIL, buffer, 0, 4096);
                    // A count below 1 ends the loop; each write passes only byteCount bytes, so a
                    // short final chunk is not padded.
                    if (byteCount < 1)
                    {
                        break;
                    }

                    SelfHolder284.ufk(fs, buffer, 0, byteCount);
                }
            }
            finally
            {
                // The stream is disposed even when a read or write throws, before the outer catch
                // records the error.
                if (fs != null)
                    StreamDisposer.Dispose(fs);
            }

            pzp = true;
            isSuccess = true;
        }
        catch (Exception ex)
        {
            // Failures are appended to inFileList instead of thrown, and the method returns false.
            inFileList = StringJoiner.szx(inFileList, ExceptionFormatter.taw (ex));
        }

        return isSuccess;
    }

}
