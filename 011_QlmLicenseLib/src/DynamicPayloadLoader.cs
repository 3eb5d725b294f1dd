/*
 * Locates an install folder and copies a stream to a fixed file name there, keeping all state in
 * static fields shared by every instance. The instance constructor sets four static flags, then
 * runs two helper calls; the second fills the payload path that PayloadPath returns.
 * FindInstallFolder reads LocalMachine registry values, GetPlatformFolder adds a subfolder chosen
 * by bitness, and AppendToEnvironmentVariable adds a folder to an environment variable and logs
 * the result.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Versioning;
using System.Windows;
using Microsoft.Win32;
using QlmLicenseLib;

internal class DynamicPayloadLoader {
    const string LoaderName = "QlmDynamicLoader";
    static string message;
    static bool payloadExtracted;
    static string payloadPath;
    static bool firstFlag;
    static bool secondFlag;
    static bool thirdFlag;
    static bool fourthFlag;
    /// <summary>
    /// Runs once per type: firstFlag starts true, the other three flags false.
    /// </summary>
    static DynamicPayloadLoader() {
        message = string.Empty;
        payloadExtracted = false;
        fourthFlag = false;
        firstFlag = true;
        payloadPath = string.Empty;
        thirdFlag = false;
        secondFlag = false;
    }
    [SupportedOSPlatform("windows")]
    public DynamicPayloadLoader(bool first, bool second, bool third, bool fourth) {
        secondFlag = second;
        thirdFlag = third;
        fourthFlag = fourth;
        firstFlag = first;
        mcc.bdad();
        mcd.bdaf(ref payloadPath);
    }
    public string PayloadPath { get { string path = payloadPath;; return path; } }
    static string GetPlatformFolder(string folder) {
        int bits;
        bool isEmpty;
        {
            string result;
            // Only exactly 64 picks the first subfolder name; any other value, e.g. 4 times 8 =
            // 32, picks the second.
            bits = StaticHolder466.awra() * 8;
            isEmpty = StringChecks.aelr(folder);
            {
                result = isEmpty ? string.Empty : (bits == 64 ? PathCombiner.aeeb(folder, StringTable.Lookup(118939)) : PathCombiner.aeeb(folder, StringTable.Lookup(119678)));
                return result;
            }
        }
    }
    [SupportedOSPlatform("windows")]
    static string FindInstallFolder() {
        Version version;
        string versionKey;
        string processPath, folder;
        bool notFound, stillNotFound;
        {
            string result;
            version = Holder431.agcd(Holder430.agcb(Assembly.GetExecutingAssembly()));
            versionKey = ErrorFormatter.aent(StringTable.Lookup(120292), gta.asiq(version), gtb.asis(version));
            processPath = ProcessPathReader.bcrp(CurrentProcessGetter.aren());
            folder = ega.aniz(Registry.LocalMachine, Holder242.afnp(StringTable.Lookup(120286), processPath), StringTable.Lookup(120223));
            notFound = StringChecks.aelr(folder);
            if (notFound)
            {
                folder = ega.aniz(Registry.LocalMachine, Holder242.afnp(StringTable.Lookup(120286), versionKey), StringTable.Lookup(120223));
                stillNotFound = StringChecks.aelr(folder);
                if (stillNotFound)
                {
                    folder = ega.aniz(Registry.LocalMachine, StringTable.Lookup(116938), StringTable.Lookup(120223));
                }
            }
            {
                result = folder;
                return result;
            }
        }
    }
    [SupportedOSPlatform("windows")]
    static bool TryGetAlternateFolder(out string folder) {
        bool found;
        bool result;
        found = false;
        folder = string.Empty;
        result = found;
        return result;
    }
    static void AppendToEnvironmentVariable(string folder) {
        string value;
        value = EnvironmentVariableReader.anbd(StringTable.Lookup(117543));
        // Joins the current value, a separator and the folder, then writes the combined value
        // back.
        value = Holder109.afdj(value, StringTable.Lookup(117587), folder);
        mce.bdah(StringTable.Lookup(117543), value);
        StaticHolder118.avqg(4, 25, StringTable.Lookup(116887), MessageFormatter2.aepn(StringTable.Lookup(117617), value));
    }
    static void DeleteFileIfExists(string path) {
        if (Holder048.aeyr(path))
        {
            // Delete errors are swallowed so cleanup never throws.
            try { Holder407.agah(path); } catch { }
        }
    }
    /// <summary>
    /// An existing file returns true without writing or setting payloadExtracted; on any exception
    /// the message is appended to error and false is returned.
    /// </summary>
    static bool ExtractPayload(string folder, string fallbackFolder, Stream source, out string filePath, ref string error) {
        bool result;
        bool extracted = false;
        bool writing = false;
        filePath = string.Empty;
        try
        {
            filePath = PathCombiner.aeeb(folder, StringTable.Lookup(117737));
            if (Holder048.aeyr(filePath))
            {
                StaticHolder118.avqg(4, 20, StringTable.Lookup(117662), MessageFormatter2.aepn(StringTable.Lookup(117315), filePath));
                result = true;
                return result;
            }
            if (!Holder247.afnz(folder))
            {
                // If creating the folder throws, the file path moves to fallbackFolder, which is
                // not created here.
                try { Holder406.agaf(folder); } catch { folder = fallbackFolder; filePath = PathCombiner.aeeb(folder, StringTable.Lookup(117737)); }
            }
            StaticHolder118.avqg(4, 30, StringTable.Lookup(117662), MessageFormatter2.aepn(StringTable.Lookup(117331), filePath));
            writing = true;
            using (Stream target = dzu.amwn(filePath))
            {
                byte[] buffer = new byte[0x1000];
                // Copies in chunks of up to 4096 bytes until Read returns 0, e.g. 10000 bytes as
                // 4096, 4096, 1808.
                while (true)
                {
                    int count = source.Read(buffer, 0, 0x1000);
                    bool flag = count < 1;
                    if (flag)
                    {
                        break;
                    }
                    target.Write(buffer, 0, count);
                }
            }
            payloadExtracted = true;
            extracted = true;
        }
        catch (Exception exception)
        {
            error = string.Concat(error, exception.Message);
            // Only deletes once the write step has begun, so a partial file is not left behind.
            if (writing)
            {
                DeleteFileIfExists(filePath);
            }
        }
        result = extracted;
        return result;
    }
}
