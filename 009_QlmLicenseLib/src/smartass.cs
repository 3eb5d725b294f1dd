/*
 * Builds and caches a SecureString once. It joins three fixed four-character fragments into one
 * string and passes it, with a fixed string and Unicode encoding, to
 * IsLangResource.SetResourceEncoding.
 */
using System.Security;
using System.Runtime.InteropServices;

internal class SecureTextComposer
{
    private static SecureString composedText;

    internal static SecureString GetSecureText()
    {
        if (composedText == null)
        {
            // Fragment order matters, because the three fragments are concatenated into a single
            // argument.
            composedText = QlmLicenseLib.IsLangResource.SetResourceEncoding(@"P0T2vSmLFQrQ93XnsHuAAYQa0n0izqILelA3dWa2h0hI5gs3KHQfYRChCeLVGQtz", SecureTextToString(CanadaSecureText.Build()) + SecureTextToString(EnglishSecureText.Build()) + SecureTextToString(EncodingSecureText.Build()), System.Text.Encoding.Unicode);
        }
        return composedText;
    }

    /// <summary>
    /// Copies the secure text into an unmanaged Unicode buffer, reads it into a managed string, and
    /// zeroes and frees the buffer in finally even when the read fails.
    /// </summary>
    internal static string SecureTextToString(SecureString all)
    {
        IntPtr back = IntPtr.Zero;
        try
        {
            back = Marshal.SecureStringToGlobalAllocUnicode(all);
            return Marshal.PtrToStringUni(back);
        }
        finally
        {
            Marshal.ZeroFreeGlobalAllocUnicode(back);
        }
    }
}

internal class CanadaSecureText
{
    /// <summary>
    /// Each call returns a new instance holding the four appended characters.
    /// </summary>
    internal static SecureString Build()
    {
        SecureString all = new SecureString();
        all.AppendChar('K');
        all.AppendChar('E');
        all.AppendChar('Y');
        all.AppendChar('A');
        return all;
    }
}

internal class EnglishSecureText
{
    internal static SecureString Build()
    {
        SecureString all = new SecureString();
        all.AppendChar('K');
        all.AppendChar('E');
        all.AppendChar('Y');
        all.AppendChar('B');
        return all;
    }
}

internal class EncodingSecureText
{
    internal static SecureString Build()
    {
        SecureString all = new SecureString();
        all.AppendChar('K');
        all.AppendChar('E');
        all.AppendChar('Y');
        all.AppendChar('C');
        return all;
    }
}
