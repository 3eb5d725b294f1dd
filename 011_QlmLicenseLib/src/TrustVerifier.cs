/*
 * Wraps the Windows WinVerifyTrust call so that a file path can be checked with the generic verify
 * action, and hands back the raw result.
 */
using System;
using System.Runtime.InteropServices;

internal sealed class TrustVerifier
{
    private const string WintrustActionGenericVerifyV2 = "{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}";
    private static readonly IntPtr InvalidHandle = new IntPtr(-1);

    [DllImport("wintrust.dll", EntryPoint = "WinVerifyTrust", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = false)]
    private static extern TrustResult WinVerifyTrust([In] IntPtr windowHandle, [In, MarshalAs(UnmanagedType.LPStruct)] Guid actionId, [In] WinTrustData data);

    public static TrustResult VerifyFileTrust(string pathName)
    {
        WinTrustData WinTrustDataObj = new WinTrustData(pathName);
        Guid actionGuid = new Guid(WintrustActionGenericVerifyV2);
        // The handle value -1 is passed in place of a window, so no interactive user is involved.
        // The result is returned unchanged for the caller to judge.
        TrustResult cResult = WinVerifyTrust(InvalidHandle, actionGuid, WinTrustDataObj);
        return cResult;
    }
    /// <summary>
    /// The private constructor blocks instances, so the class is used only through its static
    /// method.
    /// </summary>
    private TrustVerifier()
    {
    }
}
