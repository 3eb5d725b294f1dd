/*
 * Builds a process-wide key once and keeps it in a static SecureString. A fixed phrase, the joined
 * text of three character sequences and a salt from SecureDataDecoder.GetSalt are passed to
 * SecureDataDecoder.SecureStringFromData. ToPlainString turns each sequence into an ordinary
 * string for that call.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

internal class SecureStringHelper
{
    private static SecureString secureKey;

    internal static SecureString GetOrCreateSecureKey()
    {
        // Later calls return the cached instance without rebuilding it, so the inputs are read
        // only on the first call.
        if (secureKey == null)
        {
            // The sequences are joined in the order A, B, C, and changing the order or any
            // character changes the resulting key.
            secureKey = SecureDataDecoder.SecureStringFromData("Welcome to Quick License Manager", string.Concat(ToPlainString(SecureSequenceBuilderA.BuildSequenceA()), ToPlainString(SecureSequenceBuilderB.BuildSequenceB()), ToPlainString(SecureSequenceBuilderC.BuildSequenceC())), SecureDataDecoder.GetSalt());
        }
        return secureKey;
    }

    internal static string ToPlainString(SecureString value)
    {
        IntPtr intPtr = IntPtr.Zero;
        try
        {
            // The SecureString is copied to an unmanaged BSTR and then to a managed string; the
            // finally block frees the BSTR even when the conversion fails.
            intPtr = Marshal.SecureStringToBSTR(value);
            return Marshal.PtrToStringBSTR(intPtr);
        }
        finally
        {
            Marshal.FreeBSTR(intPtr);
        }
    }
}

internal class SecureSequenceBuilderA
{
    internal static SecureString BuildSequenceA()
    {
        // Each builder returns a new SecureString filled one character at a time.
        SecureString secureString = new SecureString();
        secureString.AppendChar('C');
        secureString.AppendChar('a');
        secureString.AppendChar('n');
        secureString.AppendChar('a');
        secureString.AppendChar('d');
        secureString.AppendChar('a');
        return secureString;
    }
}

internal class SecureSequenceBuilderB
{
    internal static SecureString BuildSequenceB()
    {
        SecureString secureString = new SecureString();
        secureString.AppendChar('E');
        secureString.AppendChar('n');
        secureString.AppendChar('g');
        secureString.AppendChar('l');
        secureString.AppendChar('i');
        secureString.AppendChar('s');
        secureString.AppendChar('h');
        return secureString;
    }
}

internal class SecureSequenceBuilderC
{
    internal static SecureString BuildSequenceC()
    {
        SecureString secureString = new SecureString();
        secureString.AppendChar('E');
        secureString.AppendChar('n');
        secureString.AppendChar('c');
        secureString.AppendChar('o');
        secureString.AppendChar('d');
        secureString.AppendChar('i');
        secureString.AppendChar('n');
        secureString.AppendChar('g');
        return secureString;
    }
}
