/*
 * Keeps the loader and licensing state in static fields, so all instances share one loader path,
 * copy flag, last error and set of four flags, and each constructor call overwrites those flags
 * for every instance. The constructor makes two SingletonHolder calls, passing lastError by
 * reference to the second, and LastError2 exposes that field. The private helpers pick a platform
 * subpath, read a path from the local machine registry through fallbacks, stream a DLL into a
 * file, delete that file and record startup errors.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace QlmLicenseLib;

internal class LicenseChecker
{
    private const string LoaderName = "QlmDynamicLoader";

    private static string loaderPath;

    private static bool dllCopied;

    private static string lastError;

    private static bool isFire;

    private static bool isMobile;

    private static bool isPm;

    private static bool isNm;

    public string LastError2 => lastError;

    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public LicenseChecker(bool fire, bool mobile, bool pm, bool nm)
    {
        isFire = fire;
        isMobile = mobile;
        isPm = pm;
        isNm = nm;
        SingletonHolder2494.bwlr();
        SingletonHolder2504.bwlt(ref lastError);
    }

    private static string GetPlatformPath(string path)
    {
        // The value from bqma is multiplied by 8 and compared with 64; only an exact 64 selects
        // the first resource subpath, and any other value selects the second.
        int num = SingletonHolder4543.bqma() * 8;
        // When StringChecker.apvn flags the input, string.Empty is returned and no subpath is
        // appended.
        if (StringChecker.apvn(path))
        {
            return string.Empty;
        }
        if (num == 64)
        {
            return PathCombiner.apsx(path, ResourceStrings.GetMessage(506840));
        }
        return PathCombiner.apsx(path, ResourceStrings.GetMessage(506860));
    }

    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private static string GetRegistryPath()
    {
        Version version = Assembly.GetExecutingAssembly().GetName().Version;
        string text = MessageFormatter3.apuj(ResourceStrings.GetMessage(500783), version.Major, version.Minor);
        string text2 = SingletonHolder1404.bwdh(CurrentProcessProvider.avle());
        // Three HKLM keys are read for the same value name in order: one built from text2 (from
        // the current process), then one built from the assembly's major.minor version text, then
        // a fixed key; a later key is read only when apvn flags the previous result.
        string text3 = SingletonHolder4443.bqlg(Registry.LocalMachine, MessageBuilder.aqon(ResourceStrings.GetMessage(506864), text2), ResourceStrings.GetMessage(500759));
        if (StringChecker.apvn(text3))
        {
            text3 = SingletonHolder4443.bqlg(Registry.LocalMachine, MessageBuilder.aqon(ResourceStrings.GetMessage(506864), text), ResourceStrings.GetMessage(500759));
            if (StringChecker.apvn(text3))
            {
                text3 = SingletonHolder4443.bqlg(Registry.LocalMachine, ResourceStrings.GetMessage(500775), ResourceStrings.GetMessage(500759));
            }
        }
        return text3;
    }

    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private static bool TryGetLocalPath(out string path)
    {
        // Always returns false with an empty path.
        bool result = false;
        path = string.Empty;
        return result;
    }

    private static void WriteStartupLog(string error)
    {
        // Reads the text stored under a resource key, merges the error into it, writes it back
        // under the same key, and also logs it with codes 4 and 25.
        string strA = InstanceHolder040.bsnu(ResourceStrings.GetMessage(500829));
        strA = MessageFormatter2.apuh(strA, ResourceStrings.GetMessage(500818), error);
        SingletonHolder2514.bwlv(ResourceStrings.GetMessage(500829), strA);
        SingletonHolder1253.bpms(4, 25, ResourceStrings.GetMessage(500820), MessageFormatter.appv(ResourceStrings.GetMessage(500837), strA));
    }

    private static void DeleteTempFile(string tempPath)
    {
        if (FileChecker.asko(tempPath))
        {
            try
            {
                FileDeleter.ateg(tempPath);
            }
            catch
            {
            }
        }
    }

    private static bool CopyDll(string dllpath, string orgpath, Stream st, out string tempPath, ref string cfg)
    {
        tempPath = string.Empty;
        bool result = false;
        try
        {
            tempPath = PathCombiner.apsx(dllpath, ResourceStrings.GetMessage(500867));
            // An existing file counts as success: it is logged and kept, nothing is copied, and
            // dllCopied is left unchanged.
            if (FileChecker.asko(tempPath))
            {
                SingletonHolder1253.bpms(4, 20, ResourceStrings.GetMessage(500883), MessageFormatter.appv(ResourceStrings.GetMessage(500900), tempPath));
                return true;
            }
            // If dllpath fails PathValidator.askw, ContentSink.asky is tried on it; if that
            // throws, dllpath and tempPath both switch to orgpath, so the file is written there
            // instead.
            if (!PathValidator.askw(dllpath))
            {
                try
                {
                    ContentSink.asky(dllpath);
                }
                catch
                {
                    dllpath = orgpath;
                    tempPath = PathCombiner.apsx(dllpath, ResourceStrings.GetMessage(500867));
                }
            }
            SingletonHolder1253.bpms(4, 30, ResourceStrings.GetMessage(500883), MessageFormatter.appv(ResourceStrings.GetMessage(500927), tempPath));
            using (Stream stream = SingletonHolder2524.bwlx(tempPath))
            {
                byte[] aWd = new byte[4096];
                while (true)
                {
                    int num;
                    // Reads up to 4096 bytes per pass and writes exactly the count read; a
                    // 10000-byte stream goes out as 4096, 4096 and 1808 bytes, and the next read
                    // returning below 1 ends the loop.
                    if ((num = StreamReadHelper.awcs(st, aWd, 0, 4096)) < 1)
                    {
                        break;
                    }
                    StreamWriterHelper.awcw(stream, aWd, 0, num);
                }
            }
            dllCopied = true;
            result = true;
        }
        catch (Exception ex)
        {
            cfg = MessageBuilder.aqon(cfg, ExceptionFormatter.apud(ex));
        }
        return result;
    }

    /// <summary>
    /// isFire starts true while the other three flags start false; the strings start empty rather
    /// than null.
    /// </summary>
    static LicenseChecker()
    {
        loaderPath = string.Empty;
        lastError = string.Empty;
        isFire = true;
        isMobile = false;
        isPm = false;
        isNm = false;
        dllCopied = false;
    }
}
