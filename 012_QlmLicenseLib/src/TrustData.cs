using System;
using System.Runtime.InteropServices;

/// <summary>
/// Data passed to WinVerifyTrust describing the file whose signature is verified.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
internal class TrustData
{
    /// <summary>
    /// The field order and types follow the native WINTRUST_DATA layout, which the sequential
    /// layout passes as is; reordering or inserting fields breaks the call.
    /// </summary>
    private uint cbStruct = (uint)Marshal.SizeOf(typeof(TrustData));
    private IntPtr pPolicyCallbackData = IntPtr.Zero;
    private IntPtr pSIPClientData = IntPtr.Zero;
    private UiOption UiChoice = UiOption.None;
    private RevocationOption RevocationChecks = RevocationOption.None;
    /// <summary>
    /// With File chosen, pInfoStruct must point at file information rather than a catalog or blob.
    /// </summary>
    private UnionOption UnionChoice = UnionOption.File; // Structure which identifies what is being verified, a file, catalog, blob etc 
    private IntPtr pInfoStruct;   // file information which depends on union choice above
    private StateOption StateAction = StateOption.Ignore; // No state is maintained; a call to a Cryptographic Service Provider (CSP) is made in every action.
    private IntPtr StateData = IntPtr.Zero;
    private string CwDisplayType = null;
    private ProviderOption ProvFlags = ProviderOption.WTD_SAFER_FLAG;
    private UiContextOption UIContext = UiContextOption.Execute;

    /// <summary>
    /// The memory allocated here is never freed in this class, so each instance leaves one block of
    /// task memory allocated.
    /// </summary>
    public TrustData(string filePath)
    {
        NativeUnicodeString fileInfo = new NativeUnicodeString(filePath);

        // Allocate memory for the file information and copy the structure there
        pInfoStruct = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(NativeUnicodeString)));
        // The false argument means no earlier contents at the pointer are released, which fits
        // freshly allocated memory.
        Marshal.StructureToPtr(fileInfo, pInfoStruct, false);
    }
}
