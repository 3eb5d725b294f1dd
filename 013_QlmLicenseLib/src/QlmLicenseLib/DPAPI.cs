/*
 * Encrypts and decrypts strings with the Windows data protection API by calling crypt32's
 * CryptProtectData and CryptUnprotectData through P/Invoke. The text and the entropy are turned
 * into UTF-16 bytes and copied into unmanaged blocks described by DataBlob structs, which are then
 * passed to the native call. The native output is copied back into a managed array and released
 * with LocalFree. ProtectData returns the ciphertext as Base64, and UnProtectData takes that
 * Base64 with the same entropy and returns the clear text. Empty or bad input, and a failed native
 * call, yield null.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// Wraps the DPAPI encryption methods
    /// </summary>
    public class DPAPI
    {
        #region DPAPI structures and consts
        /// <summary>
        /// Holds the P/Invoke declarations and the structs they marshal; ProtectDataCore and
        /// UnProtectData fill the same DataBlob and PromptStruct shapes before each native call.
        /// </summary>
        internal class NativeMethods
        {
            #region Structures
            /// <summary>
            /// Sequential layout keeps a length followed by a pointer, the shape the crypt32 calls
            /// read for every input, entropy and output buffer; DataSize counts bytes, not
            /// characters.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct DataBlob
            {
                public int DataSize;
                public IntPtr DataPointer;
            }

            /// <summary>
            /// Both callers set PromptSize to the marshalled size and leave the flags, window and
            /// text empty, so no prompt details reach the native call.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct PromptStruct
            {
                public int PromptSize;
                public int PromptFlags;
                public IntPtr WindowHandle;
                public String PromptText;
            }
            #endregion

            #region DllImports
            // Import DLL File
            [System.Runtime.InteropServices.DllImport("crypt32",
                EntryPoint = "CryptProtectData",
                ExactSpelling = true,
                CharSet = System.Runtime.InteropServices.CharSet.Unicode,
                SetLastError = true)]
            public static extern bool CryptProtectData(ref DataBlob p0, String p1,
                ref DataBlob p2, IntPtr p3, ref PromptStruct p4, int p5, ref DataBlob p6);

            // crypt32.dll DLL File
            [System.Runtime.InteropServices.DllImport("crypt32",
                EntryPoint = "CryptUnprotectData",
                ExactSpelling = true,
                CharSet = System.Runtime.InteropServices.CharSet.Unicode,
                SetLastError = true)]
            public static extern bool CryptUnprotectData(ref DataBlob p0, System.Text.StringBuilder p1,
                ref DataBlob p2, IntPtr p3, ref PromptStruct p4, int p5, ref DataBlob p6);

            // Kernel 32.dll DLL File
            [System.Runtime.InteropServices.DllImport("kernel32",
                EntryPoint = "LocalFree")]
            public static extern IntPtr LocalFree(IntPtr p0);

            #endregion

            #region Consts
            /// <summary>
            /// A zero pointer, passed wherever the native calls take a reserved argument and used
            /// as the prompt window handle.
            /// </summary>
            public static IntPtr ReservedPointer = (IntPtr)0;
            #endregion
        }
        #endregion

        #region Enums
        /// <summary>Format of the protected output</summary>
        public enum CipherFormat
        {
            Base64 = 0,
            Binary = 1
        }
        #endregion

        #region Constants
        /// <summary>Prompt on protect flag</summary>
        public const int PromptOnProtect = 0x2;

        /// <summary>Prompt on Unprotect flag</summary>
        public const int PromptOnUnprotect = 0x1;

        /// <summary>Forbid UI flag</summary>
        public const int UIForbidden = 0x1;

        /// <summary>Place LocalMachine Store flag</summary>
        public const int LocalMachine = 0x4;

        /// <summary>Prompt Strong flag</summary>
        public const int PromptStrong = 0x8;

        /// <summary>Audit flag</summary>
        public const int Audit = 0x10;

        /// <summary>Verify Protection flag</summary>
        public const int VerifyProtection = 0x40;

        /// <summary>Credentials Sync flag</summary>
        public const int CredSync = 0x8;

        /// <summary>No Recovery flag</summary>
        public const int NoRecovery = 0x20;
        #endregion

        #region Public methods
        public static string ProtectData(String p_clearText, String p_entropy)
        {
            // The current local time, formatted by the thread's culture, becomes the description
            // stored with the protected data; flags 5 combine LocalMachine (0x4) with 0x1
            // (UIForbidden) from the constants below.
            DateTime now = DateTime.Now;
            return ProtectDataCore(p_clearText, p_entropy, now.ToString(), 5, CipherFormat.Base64);
        }

        /// <summary>
        /// The caller chooses the description and the flag bits, built by OR-ing the constants
        /// above; for example, LocalMachine | Audit gives 0x14.
        /// </summary>
        public static string ProtectData(string p_clearText, string p_entropy, string p_description, int p_flags, CipherFormat p_format)
        {
            return ProtectDataCore(p_clearText, p_entropy, p_description, p_flags, p_format);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Returns null when either string is null or empty, or when setting up the unmanaged
        /// buffers throws, or when the native call reports failure; otherwise it returns the Base64
        /// of the bytes CryptProtectData produced.
        /// </summary>
        private static string ProtectDataCore(string clearText, string entropy,
                string description, int flags,
                CipherFormat format)
        {
            String encryptedText = null;
            byte[] cipherBlob = null;
            byte[] entBlob = null;
            byte[] encryptedBytes = null;
            NativeMethods.DataBlob dataIn = new NativeMethods.DataBlob();
            NativeMethods.DataBlob entropyBlock = new NativeMethods.DataBlob();
            NativeMethods.PromptStruct flagsStruct;
            NativeMethods.DataBlob dataOut;

            // Can't have nulls
            if (clearText == null || clearText.Length == 0)
                return null;
            // Entropy is required here, and UnProtectData must later be given the same string,
            // because DPAPI mixes it into the protection.
            if (entropy == null || entropy.Length == 0)
                return null;

            try
            {
                // UTF-16 encoding gives two bytes per character, so "abc" becomes a 6-byte block;
                // UnProtectData decodes with the same encoding.
                cipherBlob = Encoding.Unicode.GetBytes(clearText);
                entBlob = Encoding.Unicode.GetBytes(entropy);

                // -----------------------------
                // Create/populate structure for data in
                dataIn = new NativeMethods.DataBlob();
                dataIn.DataSize = cipherBlob.Length;
                // The native call reads bytes through this pointer, so the array gets its own
                // unmanaged copy; this block and the entropy block are owned here and must be
                // freed with FreeHGlobal.
                dataIn.DataPointer = Marshal.AllocHGlobal(cipherBlob.Length);

                // -----------------------------
                // Create/populate structure for entropy block
                entropyBlock = new NativeMethods.DataBlob();
                entropyBlock.DataSize = entBlob.Length;
                entropyBlock.DataPointer = Marshal.AllocHGlobal(entBlob.Length);

                // -----------------------------
                // Create/populate the flags structure
                flagsStruct = new NativeMethods.PromptStruct();
                // PromptSize must hold the struct's marshalled size, which Marshal.SizeOf computes
                // for the current pointer width.
                flagsStruct.PromptSize = Marshal.SizeOf(typeof(NativeMethods.PromptStruct));
                flagsStruct.PromptFlags = 0;
                flagsStruct.WindowHandle = NativeMethods.ReservedPointer;
                flagsStruct.PromptText = null;

                // -----------------------------
                // Create structure to retrieve data out
                dataOut = new NativeMethods.DataBlob();

                // -----------------------------
                // Copy the ciphertext and entropy into unmanaged blocks.
                Marshal.Copy(cipherBlob, 0, dataIn.DataPointer, cipherBlob.Length);
                Marshal.Copy(entBlob, 0, entropyBlock.DataPointer, entBlob.Length);
            }
            catch
            {
                // dataIn and entropyBlock were created before the try, so a block whose allocation
                // was never reached still holds a zero pointer here; encryptedText is still null,
                // so the early return gives null.
                Marshal.FreeHGlobal(dataIn.DataPointer);
                Marshal.FreeHGlobal(entropyBlock.DataPointer);
                return encryptedText;
            }

            // Use try-finally in case the operation fails.
            try
            {
                // On success DPAPI fills dataOut with a buffer it allocated itself; a false return
                // leaves encryptedBytes null, and that null flows through to the result.
                if (NativeMethods.CryptProtectData(ref dataIn, description, ref entropyBlock, NativeMethods.ReservedPointer, ref flagsStruct, flags, ref dataOut))
                {
                    // -----------------------------
                    // Allocate array to hold ciphertext.
                    encryptedBytes = new byte[dataOut.DataSize];

                    // -----------------------------
                    // Copy encrypted text from unmanaged block to managed array.
                    Marshal.Copy(dataOut.DataPointer, encryptedBytes, 0, dataOut.DataSize);
                }
            }
            finally
            {
                // Free dataOut.pbData
                NativeMethods.LocalFree(dataOut.DataPointer);
                // The output buffer comes from the native call and is released with LocalFree just
                // above, while the two input blocks came from AllocHGlobal and go back through
                // FreeHGlobal; the finally runs this whether the call succeeded, failed or threw.
                Marshal.FreeHGlobal(dataIn.DataPointer);
                Marshal.FreeHGlobal(entropyBlock.DataPointer);
            }

            // -----------------------------
            // Convert encryptedText to base 64
            // Returns NULL iff encryptedBytes is NULL
            if (encryptedBytes != null)
                encryptedText = Convert.ToBase64String(encryptedBytes);

            // Null here means the native call failed; otherwise the ciphertext is Base64 text that
            // UnProtectData can take as is.
            return encryptedText;
        }

        /// <summary>
        /// Reverses ProtectData: the Base64 ciphertext plus the same entropy string yields the
        /// original text, or null when decoding, setup or the native call fails. A null or empty
        /// ciphertext or entropy leaves its byte array null, so reading its Length throws inside
        /// the first try, and the catch returns null.
        /// </summary>
        public static string UnProtectData(String p_cipherText, String p_entropy)
        {
            String clearText = null;

            // Holds the base64 encrypted string in binary form
            byte[] cipherBlob = null;

            // Holds the entropy in binary form
            byte[] entBlob = null;

            // Holds the decrypted clear text in binary form
            byte[] byteDecryptedText = null;

            NativeMethods.DataBlob cipherBlock = new NativeMethods.DataBlob();
            NativeMethods.DataBlob entropyBlock = new NativeMethods.DataBlob();
            NativeMethods.PromptStruct flagsStruct;
            NativeMethods.DataBlob dataOut;

            // Invalid Base64 makes Convert.FromBase64String throw, and the catch below turns that
            // into a null result.
            try
            {
                // -----------------------------
                // Convert input from base 64 to binary byte array.
                if (p_cipherText != null && p_cipherText.Length > 0)
                    cipherBlob = Convert.FromBase64String(p_cipherText);

                // -----------------------------
                // Convert entropy to binary byte array.
                if (p_entropy != null && p_entropy.Length > 0)
                    entBlob = Encoding.Unicode.GetBytes(p_entropy);

                // -----------------------------
                // Create/populate structure for data in
                cipherBlock = new NativeMethods.DataBlob();
                cipherBlock.DataSize = cipherBlob.Length;
                cipherBlock.DataPointer = Marshal.AllocHGlobal(cipherBlob.Length);

                // -----------------------------
                // Create/populate structure for entropy block
                entropyBlock = new NativeMethods.DataBlob();
                entropyBlock.DataSize = entBlob.Length;
                entropyBlock.DataPointer = Marshal.AllocHGlobal(entBlob.Length);

                // -----------------------------
                // Create/populate the flags structure
                flagsStruct = new NativeMethods.PromptStruct();
                flagsStruct.PromptSize = Marshal.SizeOf(typeof(NativeMethods.PromptStruct));
                flagsStruct.PromptFlags = 0;
                flagsStruct.WindowHandle = NativeMethods.ReservedPointer;
                flagsStruct.PromptText = null;

                // -----------------------------
                // Create structure to retrieve data out
                dataOut = new NativeMethods.DataBlob();

                // -----------------------------
                // Copy the ciphertext and entropy into unmanaged blocks.
                Marshal.Copy(cipherBlob, 0, cipherBlock.DataPointer, cipherBlob.Length);
                Marshal.Copy(entBlob, 0, entropyBlock.DataPointer, entBlob.Length);
            }
            catch
            {
                // Frees whatever input blocks were allocated before the exception; clearText is
                // still null, so null is returned.
                Marshal.FreeHGlobal(cipherBlock.DataPointer);
                Marshal.FreeHGlobal(entropyBlock.DataPointer);
                return clearText;
            }

            // Use try-finally in case the operation fails.
            try
            {
                // 0x45 combines VerifyProtection (0x40), LocalMachine (0x4) and UIForbidden (0x1);
                // the description argument is null, so the description stored by ProtectData is
                // not read back.
                if (NativeMethods.CryptUnprotectData(ref cipherBlock, null, ref entropyBlock, NativeMethods.ReservedPointer, ref flagsStruct, 0x45, ref dataOut))
                {
                    // -----------------------------
                    // Allocate array to hold clear text
                    byteDecryptedText = new byte[dataOut.DataSize];

                    // -----------------------------
                    // Copy decrypted clear text array from unmanaged block
                    Marshal.Copy(dataOut.DataPointer, byteDecryptedText, 0, dataOut.DataSize);
                }
            }
            finally
            {
                // -----------------------------
                // Free dataOut.pbData
                NativeMethods.LocalFree(dataOut.DataPointer);
                // As in ProtectDataCore, the native output is released with LocalFree and the
                // AllocHGlobal input blocks go through FreeHGlobal, on every path out of the try.
                Marshal.FreeHGlobal(cipherBlock.DataPointer);
                Marshal.FreeHGlobal(entropyBlock.DataPointer);
            }

            // Decoding as UTF-16 matches the encoding ProtectDataCore used, so the bytes turn back
            // into the original string.
            if (byteDecryptedText != null)
                clearText = Encoding.Unicode.GetString(byteDecryptedText);

            return clearText;
        }
        #endregion
    }
}
