// The WinVerifyTrust types that TrustVerifier, TrustChecker and TrustData use and that no copy holds:
// the status it returns and the option fields of its WINTRUST_DATA argument, with the members the
// callers set (values of the Windows API).
internal enum TrustResult : uint
{
    Success = 0,
}

internal enum UiOption : uint
{
    None = 2,
}

internal enum RevocationOption : uint
{
    None = 0,
}

internal enum UnionOption : uint
{
    File = 1,
}

internal enum StateOption : uint
{
    Ignore = 0,
}

internal enum ProviderOption : uint
{
    WTD_SAFER_FLAG = 0x100,
}

internal enum UiContextOption : uint
{
    Execute = 0,
}

// The allocation of the file path that NativeUnicodeString hands to WinVerifyTrust (a Unicode string
// in task memory).
internal static class InstanceHolder454
{
    internal static System.IntPtr AllocateString(string value)
    {
        return System.Runtime.InteropServices.Marshal.StringToCoTaskMemUni(value);
    }
}
