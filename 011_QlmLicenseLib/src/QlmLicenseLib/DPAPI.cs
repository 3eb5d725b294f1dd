/*
 * Encrypts a string with the Windows Data Protection API (CryptProtectData) into a Base64 string,
 * and decrypts such a string back with CryptUnprotectData, through P/Invoke declarations kept in
 * the nested CryptoNative class. Both directions encode text as UTF-16, copy it into unmanaged
 * buffers described by DataBlob structures, call crypt32, copy the native output back into managed
 * bytes, and free every buffer in a finally block. A non-empty entropy string is required on both
 * sides, and decryption only succeeds when it matches the entropy used to encrypt. Empty input,
 * bad input and native failures all return null instead of throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace QlmLicenseLib
{
    public class DPAPI
    {
        /// <summary>
        /// PromptOnProtect, PromptOnUnprotect and PromptStrong are DPAPI prompt-structure flags,
        /// while the other constants go in the dwFlags argument, so equal values across the two
        /// sets (0x1, 0x8) belong to different fields and do not clash.
        /// </summary>
        public const Int32 PromptOnProtect = 0x2;
        public const Int32 PromptOnUnprotect = 0x1;
        /// <summary>
        /// Tells DPAPI never to show UI; if UI would be needed, the call fails instead.
        /// </summary>
        public const Int32 UIForbidden = 0x1;

        /// <summary>
        /// Ties protection to the machine rather than the current user, so any account on the same
        /// machine can unprotect the result.
        /// </summary>
        public const Int32 LocalMachine = 0x4;
        public const Int32 PromptStrong = 0x8;
        public const Int32 Audit = 0x10;

        public const Int32 VerifyProtection = 0x40;
        public const Int32 CredSync = 0x08;
        public const Int32 NoRecovery = 0x20;

        // Protect string using Data Protection API
        public static String ProtectData(String p_clearText, String p_entropy)
        {
            String l_cipherText = "";
            // The current short time becomes the description stored inside the blob, and the flags
            // 5 are LocalMachine (0x4) | UIForbidden (0x1).
            DateTime dtCurrent = DateTime.Now;
            l_cipherText = ProtectDataCore(p_clearText, p_entropy,
                dtCurrent.ToShortTimeString(), 5, CipherFormat.Base64);
            return l_cipherText;
        }

        public static String ProtectData(String p_clearText,
            String p_entropy, String p_description, Int32 p_flags,
                CipherFormat p_format)
        {
            String l_cipherText = "";
            // p_flags goes unchanged into CryptProtectData's dwFlags, so callers combine the
            // constants above themselves.
            l_cipherText = DPAPI.ProtectDataCore(p_clearText, p_entropy, p_description, p_flags, p_format);
            return l_cipherText;
        }

        private static String ProtectDataCore(String p_clearText, String p_entropy,
            String p_description, Int32 p_flags, CipherFormat p_format)
        {
            // Every early exit returns this null, so callers must check for null rather than catch
            // exceptions.
            String l_cipherText = null;
            byte[] l_clearBytes = null;
            byte[] l_cipherBytes = null;
            byte[] l_entropyBytes = null;
            DPAPI.CryptoNative.DataBlob l_inDataBlob;
            DPAPI.CryptoNative.DataBlob l_outDataBlob;
            DPAPI.CryptoNative.DataBlob l_entropyBlob;

            DPAPI.CryptoNative.PromptStruct l_struct;
            try
            {
                // UTF-16 encoding here matches the Encoding.Unicode decode in UnProtectData, so
                // text round-trips exactly.
                if ((p_clearText != null) && (p_clearText.Length > 0))
                    l_clearBytes = Encoding.Unicode.GetBytes(p_clearText);
                else return l_cipherText;

                // Empty or null entropy returns null before any native call, so DPAPI is never
                // asked to protect without entropy.
                if ((p_entropy != null) && (p_entropy.Length > 0))
                    l_entropyBytes = Encoding.Unicode.GetBytes(p_entropy);
                else return l_cipherText;

                l_inDataBlob = new DPAPI.CryptoNative.DataBlob();
                l_inDataBlob.DataSize = l_clearBytes.Length;
                // The native API reads raw pointers, so the bytes are copied into unmanaged memory
                // that the finally block below releases.
                l_inDataBlob.DataPointer = Marshal.AllocHGlobal(l_inDataBlob.DataSize);

                l_outDataBlob = new DPAPI.CryptoNative.DataBlob();

                l_entropyBlob = new DPAPI.CryptoNative.DataBlob();
                l_entropyBlob.DataSize = l_entropyBytes.Length;
                l_entropyBlob.DataPointer = Marshal.AllocHGlobal(l_entropyBlob.DataSize);

                l_struct = new DPAPI.CryptoNative.PromptStruct();
                // The native side checks this size field, so it must equal the marshalled size of
                // PromptStruct.
                l_struct.StructSize = Marshal.SizeOf(typeof(DPAPI.CryptoNative.PromptStruct));
                l_struct.PromptFlags = 0;
                // ReservedPointer is never assigned in this code, so it stays zero and no parent
                // window is given.
                l_struct.ParentWindow = DPAPI.CryptoNative.ReservedPointer;
                l_struct.PromptText = null;

                Marshal.Copy(l_clearBytes, 0, l_inDataBlob.DataPointer, l_inDataBlob.DataSize);
                Marshal.Copy(l_entropyBytes, 0, l_entropyBlob.DataPointer, l_entropyBlob.DataSize);
            }
            catch (Exception)
            {
                // Returning here also lets the compiler treat the blobs and prompt struct as
                // assigned in the blocks that follow.
                return l_cipherText;
            }

            try
            {
                // On success DPAPI allocates the output buffer itself and reports its size in
                // l_outDataBlob.
                if (DPAPI.CryptoNative.CryptProtectData(ref l_inDataBlob, p_description, ref l_entropyBlob,
                        DPAPI.CryptoNative.ReservedPointer, ref l_struct, p_flags, ref l_outDataBlob))
                {
                    l_cipherBytes = new byte[l_outDataBlob.DataSize];
                    Marshal.Copy(l_outDataBlob.DataPointer, l_cipherBytes, 0, l_outDataBlob.DataSize);
                }
            }
            finally
            {
                // Output memory comes from DPAPI and is released with LocalFree, while the input
                // buffers came from AllocHGlobal and need FreeHGlobal; the finally block frees
                // them even if the copy throws.
                DPAPI.CryptoNative.LocalFree(l_outDataBlob.DataPointer);
                Marshal.FreeHGlobal(l_inDataBlob.DataPointer);
                Marshal.FreeHGlobal(l_entropyBlob.DataPointer);
            }

            // A false return from CryptProtectData leaves l_cipherBytes null, so the method
            // returns null.
            if (l_cipherBytes != null)
                l_cipherText = Convert.ToBase64String(l_cipherBytes);

            return l_cipherText;
        }

        ////////////////////////////////////////////////////////////////////////////
        // Un-Protect string using DPAPI
        public static String UnProtectData(String p_cipherText, String p_entropy)
        {
            // Reverses ProtectData: Base64 text to bytes, CryptUnprotectData with the same
            // entropy, then a UTF-16 decode; it returns null on any failure.
            String l_clearText = null;
            byte[] l_clearBytes = null;
            byte[] l_cipherBytes = null;
            byte[] l_entropyBytes = null;
            DPAPI.CryptoNative.DataBlob l_inDataBlob;
            DPAPI.CryptoNative.DataBlob l_outDataBlob;
            DPAPI.CryptoNative.DataBlob l_entropyBlob;

            DPAPI.CryptoNative.PromptStruct l_struct;
            try
            {
                // Decoding sits inside the try, so malformed Base64 throws FormatException, the
                // catch takes it, and the result is null.
                if ((p_cipherText != null) && (p_cipherText.Length > 0))
                    l_cipherBytes = Convert.FromBase64String(p_cipherText);
                else return l_clearText;

                // The entropy must be the same string given to ProtectData, or CryptUnprotectData
                // returns false.
                if ((p_entropy != null) && (p_entropy.Length > 0))
                    l_entropyBytes = Encoding.Unicode.GetBytes(p_entropy);
                else return l_clearText;

                l_inDataBlob = new DPAPI.CryptoNative.DataBlob();
                l_inDataBlob.DataSize = l_cipherBytes.Length;
                l_inDataBlob.DataPointer = Marshal.AllocHGlobal(l_inDataBlob.DataSize);

                l_outDataBlob = new DPAPI.CryptoNative.DataBlob();

                l_entropyBlob = new DPAPI.CryptoNative.DataBlob();
                l_entropyBlob.DataSize = l_entropyBytes.Length;
                l_entropyBlob.DataPointer = Marshal.AllocHGlobal(l_entropyBlob.DataSize);

                l_struct = new DPAPI.CryptoNative.PromptStruct();
                l_struct.StructSize = Marshal.SizeOf(typeof(DPAPI.CryptoNative.PromptStruct));
                l_struct.PromptFlags = 0;
                l_struct.ParentWindow = DPAPI.CryptoNative.ReservedPointer;
                l_struct.PromptText = null;

                Marshal.Copy(l_cipherBytes, 0, l_inDataBlob.DataPointer, l_inDataBlob.DataSize);
                Marshal.Copy(l_entropyBytes, 0, l_entropyBlob.DataPointer, l_entropyBlob.DataSize);
            }
            catch (Exception)
            {
                return l_clearText;
            }

            try
            {
                // The flags evaluate to 0x45 (0x1 | 0x4 | 0x40), and the null description argument
                // means the stored description is not read back.
                if (DPAPI.CryptoNative.CryptUnprotectData(ref l_inDataBlob, null, ref l_entropyBlob,
                        DPAPI.CryptoNative.ReservedPointer, ref l_struct, UIForbidden | LocalMachine | VerifyProtection, ref l_outDataBlob))
                {
                    l_clearBytes = new byte[l_outDataBlob.DataSize];
                    Marshal.Copy(l_outDataBlob.DataPointer, l_clearBytes, 0, l_outDataBlob.DataSize);
                }
            }
            finally
            {
                DPAPI.CryptoNative.LocalFree(l_outDataBlob.DataPointer);
                Marshal.FreeHGlobal(l_inDataBlob.DataPointer);
                Marshal.FreeHGlobal(l_entropyBlob.DataPointer);
            }

            // The bytes are decoded as UTF-16 to mirror the encoding used when protecting.
            if (l_clearBytes != null)
                l_clearText = Encoding.Unicode.GetString(l_clearBytes);

            return l_clearText;
        }

        /// <summary>
        /// Holds the crypt32 and kernel32 entry points and the structures laid out to match their
        /// native parameters.
        /// </summary>
        internal class CryptoNative
        {

            /// <summary>
            /// Sequential layout mirrors the native DATA_BLOB, a byte count followed by a pointer
            /// to the bytes.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct DataBlob
            {
                public Int32 DataSize;
                public IntPtr DataPointer;
            }

            /// <summary>
            /// Field order mirrors CRYPTPROTECT_PROMPTSTRUCT, and CharSet.Unicode makes PromptText
            /// marshal as a wide-string pointer.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct PromptStruct
            {
                public Int32 StructSize;
                public Int32 PromptFlags;
                public IntPtr ParentWindow;
                public String PromptText;
            }

            /// <summary>
            /// A static IntPtr defaults to zero, which is what the reserved native parameters are
            /// passed here.
            /// </summary>
            public static IntPtr ReservedPointer;

            /// <summary>
            /// SetLastError = true lets Marshal.GetLastWin32Error give the reason after a false
            /// return.
            /// </summary>
            [DllImport("crypt32", CharSet = CharSet.Unicode,
                 EntryPoint = "CryptProtectData", SetLastError = true,
                 ExactSpelling = true)]
            public static extern bool CryptProtectData(
                 ref DataBlob pDataIn,
                 String szDataDescr,
                 ref DataBlob pOptionalEntropy,
                 IntPtr pvReserved,
                 ref PromptStruct pPromptStruct,
                  Int32 dwFlags,
                 ref DataBlob pDataOut
                 );

            [DllImport("crypt32", CharSet = CharSet.Unicode,
                EntryPoint = "CryptUnprotectData", SetLastError = true,
                ExactSpelling = true)]
            public static extern bool CryptUnprotectData(
                ref DataBlob pDataIn,
                StringBuilder szDataDescr,
                ref DataBlob pOptionalEntropy,
                IntPtr pvReserved,
                ref PromptStruct pPromptStruct,
                System.Int32 dwFlags,
                ref DataBlob pDataOut
                );

            /// <summary>
            /// Frees memory that DPAPI allocated for its output blob.
            /// </summary>
            [DllImport("kernel32", EntryPoint = "LocalFree")]
            public static extern IntPtr LocalFree(
                IntPtr hMem
                );

        }

        /// <summary>
        /// Base64 and Binary are the values a caller passes as p_format to the five-argument
        /// ProtectData overload.
        /// </summary>
        public enum CipherFormat { Base64, Binary };
    }
}
