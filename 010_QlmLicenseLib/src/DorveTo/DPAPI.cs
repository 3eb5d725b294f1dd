/*
 * Encrypts a string into Base64 text with the Windows data protection calls in crypt32 and
 * decrypts it back, mixing a required entropy string into both directions. ProtectData copies the
 * ASCII bytes of text and entropy into unmanaged blobs, calls CryptProtectData, copies the output
 * blob out and frees every buffer; UnProtectData reverses this with CryptUnprotectData. Decryption
 * needs the same entropy that was used to protect, and null comes back for empty input, setup
 * failure or a rejected call.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

using IntPtr = System.IntPtr;

namespace DorveTo {
    /// <summary>
    /// The flag constants are plain ints to be OR'd into p_flags; UIForbidden and PromptOnUnprotect
    /// share 0x01, and PromptStrong and CredSync share 0x08, so a combined value cannot tell those
    /// pairs apart.
    /// </summary>
    public class DPAPI {
        public const int PromptOnProtect = 0x02;
        public const int PromptOnUnprotect = 0x01;
        public const int UIForbidden = 0x01;
        public const int LocalMachine = 0x04;
        public const int PromptStrong = 0x08;
        public const int Audit = 0x10;
        public const int VerifyProtection = 0x40;
        public const int CredSync = 0x8;
        public const int NoRecovery = 0x20;

        public enum CipherFormat
        {
            Base64,
            Binary
        }

        // Uses default flags for Methods that do not specify flags
        public static string ProtectData(string p_clearText, string p_entropy)
        {
            // The default flags 5 equal UIForbidden (0x01) OR LocalMachine (0x04), and the current
            // time text is stored as the blob's description.
            return ProtectData(p_clearText, p_entropy, global::System.DateTime.Now.ToString(), 5, DPAPI.CipherFormat.Base64);
        }

        public static string ProtectData(string p_clearText, string p_entropy, string p_description, int p_flags, DPAPI.CipherFormat p_format)
        {
            return ProtectDataCore(p_clearText, p_entropy, p_description, p_flags, p_format);
        }
        /// <summary>
        /// Returns null, not an empty string, when either input is null or empty; the ASCII encoder
        /// turns characters outside ASCII into '?', so they cannot be recovered after decryption.
        /// </summary>
        static private string ProtectDataCore(string p_clearText, string p_entropy, string p_description, int p_flags, DPAPI.CipherFormat p_format)
        {
            byte[] array = null;
            byte[] array2 = null;
            byte[] array3 = null;
            string result = null;
            DPAPI.NativeMethods.DataBlob cE;
            DPAPI.NativeMethods.DataBlob cE2;
            DPAPI.NativeMethods.DataBlob cE3;
            DPAPI.NativeMethods.PromptStruct prompt;
            // Setup has its own try whose catch returns, so the native call below runs only after
            // every blob and the prompt struct have been assigned.
            try
            {
                if (p_clearText != null && p_clearText.Length > 0)
                {
                    array = Encoding.ASCII.GetBytes(p_clearText);
                }
                else
                {
                    return result;
                }
                if (p_entropy != null && p_entropy.Length > 0)
                {
                    array2 = Encoding.ASCII.GetBytes(p_entropy);
                }
                else
                {
                    return result;
                }
                // Each input blob points at HGlobal memory holding a copy of the bytes; this
                // method owns those buffers and frees them in the finally block.
                cE = default(DPAPI.NativeMethods.DataBlob);
                cE.Size = array.Length;
                cE.Data = Marshal.AllocHGlobal(cE.Size);
                global::System.Runtime.InteropServices.Marshal.Copy(array, 0, cE.Data, cE.Size);
                cE2 = default(DPAPI.NativeMethods.DataBlob);
                cE2.Size = array2.Length;
                cE2.Data = Marshal.AllocHGlobal(cE2.Size);
                global::System.Runtime.InteropServices.Marshal.Copy(array2, 0, cE2.Data, cE2.Size);
                prompt = default(DPAPI.NativeMethods.PromptStruct);
                // StructSize must hold the marshaled size of the struct; with zero flags, no
                // parent window and no text, no prompt is configured.
                prompt.StructSize = Marshal.SizeOf(typeof(DPAPI.NativeMethods.PromptStruct));
                prompt.PromptFlags = 0;
                prompt.ParentWindow = DPAPI.NativeMethods.NullPointer;
                prompt.PromptText = null;
                cE3 = default(DPAPI.NativeMethods.DataBlob);
            }
            catch
            {
                return result;
            }
            try
            {
                // If the call returns false, array3 stays null and the method returns null.
                if (DPAPI.NativeMethods.CryptProtectData(ref cE, p_description, ref cE2, DPAPI.NativeMethods.NullPointer, ref prompt, p_flags, ref cE3))
                {
                    array3 = new byte[cE3.Size];
                    global::System.Runtime.InteropServices.Marshal.Copy(cE3.Data, array3, 0, cE3.Size);
                }
            }
            finally
            {
                // The output blob's memory was allocated by the native call and goes back through
                // LocalFree, while the input buffers came from AllocHGlobal and go through
                // FreeHGlobal.
                DPAPI.NativeMethods.LocalFree(cE3.Data);
                // Zeroes the unmanaged copy of the clear text before freeing it, so the plaintext
                // does not linger in freed memory.
                global::System.Runtime.InteropServices.Marshal.Copy(new byte[cE.Size], 0, cE.Data, cE.Size);
                Marshal.FreeHGlobal(cE.Data);
                Marshal.FreeHGlobal(cE2.Data);
            }
            if (array3 != null)
            {
                result = Convert.ToBase64String(array3);
            }
            return result;
        }

        /// <summary>
        /// Expects Base64 produced by ProtectData; malformed Base64 throws inside the setup try and
        /// yields null, as do empty text or entropy, a different entropy, or a failed native call.
        /// </summary>
        public static string UnProtectData(string p_cipherText, string p_entropy)
        {
            byte[] array = null;
            byte[] array2 = null;
            byte[] array3 = null;
            string result = null;
            DPAPI.NativeMethods.DataBlob cE;
            DPAPI.NativeMethods.DataBlob cE2;
            DPAPI.NativeMethods.DataBlob cE3;
            DPAPI.NativeMethods.PromptStruct prompt;
            try
            {
                if (p_cipherText != null && p_cipherText.Length > 0)
                {
                    array3 = Convert.FromBase64String(p_cipherText);
                }
                else
                {
                    return result;
                }
                if (p_entropy != null && p_entropy.Length > 0)
                {
                    array = Encoding.ASCII.GetBytes(p_entropy);
                }
                else
                {
                    return result;
                }
                cE = default(DPAPI.NativeMethods.DataBlob);
                cE.Size = array3.Length;
                cE.Data = Marshal.AllocHGlobal(cE.Size);
                global::System.Runtime.InteropServices.Marshal.Copy(array3, 0, cE.Data, cE.Size);
                cE2 = default(DPAPI.NativeMethods.DataBlob);
                cE2.Size = array.Length;
                cE2.Data = Marshal.AllocHGlobal(cE2.Size);
                global::System.Runtime.InteropServices.Marshal.Copy(array, 0, cE2.Data, cE2.Size);
                prompt = default(DPAPI.NativeMethods.PromptStruct);
                prompt.StructSize = Marshal.SizeOf(typeof(DPAPI.NativeMethods.PromptStruct));
                prompt.PromptFlags = 0;
                prompt.ParentWindow = DPAPI.NativeMethods.NullPointer;
                prompt.PromptText = null;
                cE3 = default(DPAPI.NativeMethods.DataBlob);
            }
            catch
            {
                return result;
            }
            try
            {
                // Flags 69 (0x45) are UIForbidden 0x01, LocalMachine 0x04 and VerifyProtection
                // 0x40 OR'd together; null for the description output means the stored description
                // is not read back.
                if (DPAPI.NativeMethods.CryptUnprotectData(ref cE, null, ref cE2, DPAPI.NativeMethods.NullPointer, ref prompt, 69, ref cE3))
                {
                    array2 = new byte[cE3.Size];
                    global::System.Runtime.InteropServices.Marshal.Copy(cE3.Data, array2, 0, cE3.Size);
                }
            }
            finally
            {
                DPAPI.NativeMethods.LocalFree(cE3.Data);
                Marshal.FreeHGlobal(cE.Data);
                Marshal.FreeHGlobal(cE2.Data);
            }
            if (array2 != null)
            {
                result = Encoding.ASCII.GetString(array2);
            }
            return result;
        }
        /// <summary>
        /// Parameter order follows the native signatures: input blob, description, entropy blob, a
        /// reserved pointer passed as zero, prompt struct, flags and output blob.
        /// </summary>
        internal class NativeMethods
        {
            [global::System.Runtime.InteropServices.DllImport("crypt32", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall, CharSet = global::System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public extern static bool CryptProtectData(ref DPAPI.NativeMethods.DataBlob p0, string p1, ref DPAPI.NativeMethods.DataBlob p2, IntPtr p3, ref DPAPI.NativeMethods.PromptStruct p4, int p5, ref DPAPI.NativeMethods.DataBlob p6);

            [global::System.Runtime.InteropServices.DllImport("crypt32", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall, CharSet = global::System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public extern static bool CryptUnprotectData(ref DPAPI.NativeMethods.DataBlob p0, StringBuilder p1, ref DPAPI.NativeMethods.DataBlob p2, IntPtr p3, ref DPAPI.NativeMethods.PromptStruct p4, int p5, ref DPAPI.NativeMethods.DataBlob p6);

            [global::System.Runtime.InteropServices.DllImport("kernel32")]
            public extern static IntPtr LocalFree(IntPtr p0);
            public static IntPtr NullPointer = global::System.IntPtr.Zero;
            /// <summary>
            /// Sequential layout makes DataBlob a byte count followed by a data pointer, where Size
            /// is the number of bytes at Data.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct DataBlob
            {
                public int Size;
                public IntPtr Data;
            }

            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct PromptStruct
            {
                public int StructSize;
                public int PromptFlags;
                public IntPtr ParentWindow;
                [MarshalAs(UnmanagedType.LPWStr)]
                public string PromptText;
            }
        }
    }
}
