/*
 * Runs the Windows WinVerifyTrust check with the generic verify action on one file and returns its
 * raw result; the private constructor leaves the class usable only through its static method.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;


internal sealed class TrustVerifier
{
    [DllImport("wintrust.dll", ExactSpelling = true, SetLastError = false, CharSet = CharSet.Unicode, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
    private static extern TrustResult WinVerifyTrust(
        [In] IntPtr hwnd,
        [In, MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID,
        [In] WinTrustData pWinTrustData
        );

    private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
    private const string WINTRUST_ACTION_GENERIC_VERIFY_V2 = "{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}";

    private TrustVerifier()
    {
    }

    public static TrustResult VerifyFileTrust(string fileName)
    {
        WinTrustData wtd = new WinTrustData(fileName);
        Guid guidAction = new Guid(WINTRUST_ACTION_GENERIC_VERIFY_V2);
        // INVALID_HANDLE_VALUE (-1) as the window handle tells WinVerifyTrust there is no
        // interactive user, matching the WTD_UI_NONE set in WinTrustData.
        TrustResult retVal = WinVerifyTrust(INVALID_HANDLE_VALUE, guidAction, wtd);
        return retVal;
    }
}
