/*
 * Builds the structure that WinVerifyTrust reads, set up to check a single file with no UI, no
 * revocation checks and no state kept between calls.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout keeps the fields in their declared order, which must match the native
/// structure; reordering them changes what the native call reads.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal class WinTrustData
{
    private uint structSize;
    private IntPtr policyCallbackData;
    private IntPtr sipClientData;
    private UiChoice uiChoice;
    private RevocationCheck revocationChecks;
    private UnionChoice unionChoice;
    private IntPtr fileInfoPtr;
    private StateAction stateAction;
    private IntPtr stateData;
    private string urlReference;
    private UiContext provFlags;
    private ProviderFlags uiContext;

    public WinTrustData(string pathName)
    {
        // Stores the marshaled size of this class so the native side can tell which structure
        // layout it received.
        this.structSize = (uint)Marshal.SizeOf(typeof(WinTrustData));
        this.policyCallbackData = IntPtr.Zero;
        this.sipClientData = IntPtr.Zero;
        this.uiChoice = UiChoice.None;
        this.revocationChecks = RevocationCheck.None;
        this.unionChoice = UnionChoice.File;
        this.stateAction = StateAction.Ignore;
        this.stateData = IntPtr.Zero;
        this.urlReference = null;
        this.provFlags = UiContext.SaferFlag;
        this.uiContext = ProviderFlags.Execute;

        LicenseNativeBlock FileInfoObj = new LicenseNativeBlock(pathName);
        // The file-info block is copied into unmanaged memory from AllocCoTaskMem, and only its
        // pointer is kept, because the native structure refers to it by address.
        this.fileInfoPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(LicenseNativeBlock)));

        Marshal.StructureToPtr(FileInfoObj, this.fileInfoPtr, false);
    }
}
