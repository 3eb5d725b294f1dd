/*
 * Managed form of the native structure WinVerifyTrust reads; because the layout is sequential,
 * fields marshal in declaration order, so their order must not change. Defaults request no UI, no
 * revocation checks, the file choice and no state kept between calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal class WinTrustData
{
    /// <summary>
    /// Holds the marshalled size of this class itself, which the native call reads as the structure
    /// size.
    /// </summary>
    private uint cbStruct = Convert.ToUInt32(Marshal.SizeOf(typeof(WinTrustData)));
    private IntPtr pPolicyCallbackData = IntPtr.Zero;
    private IntPtr pSIPCallbackData = IntPtr.Zero;
    private UiChoiceKind winUICHoice = UiChoiceKind.WTD_UI_NONE;
    private RevocationKind fdwRevocationChecks = RevocationKind.WTD_REVOKE_NONE;
    private UnionKind dwUnionChoice = UnionKind.WTD_CHOICE_FILE;
    private IntPtr pFile = new IntPtr(0);
    private StateActionKind dwStateAction = StateActionKind.WTD_STATE_IGNORE;
    private IntPtr hWVTStateData = IntPtr.Zero;
    private string pwszURLReference = null;
    private UiContextKind dwProvFlags = UiContextKind.WTD_SAFER_FLAG;
    private ProviderFlagKind dwUIContext = ProviderFlagKind.WTD_UICONTEXT_EXECUTE;

    public WinTrustData(string fileName)
    {
        UnicodeNativeInfo wfi = new UnicodeNativeInfo(fileName);
        // Copies the file info into COM task memory and keeps the pointer in pFile, the member
        // read when dwUnionChoice is WTD_CHOICE_FILE.
        pFile = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UnicodeNativeInfo)));
        Marshal.StructureToPtr(wfi, pFile, false);
    }
}
