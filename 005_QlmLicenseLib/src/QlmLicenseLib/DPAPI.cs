/*
 * Encrypts strings with the Windows data protection API (crypt32 CryptProtectData and
 * CryptUnprotectData) and decrypts them again, with the encrypted form carried as Base64 text.
 * Each string is encoded as UTF-16 and copied into unmanaged buffers described by DataBlob
 * structs, then passed to the native call. The result is copied back into a managed array before
 * the unmanaged buffers are freed. The same entropy string must be given to ProtectData and
 * UnProtectData for the round trip to work. Null or empty input, bad Base64 or a failed native
 * call gives null instead of an exception.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public class DPAPI
    {
        /// <summary>
        /// P/Invoke declarations for crypt32 and kernel32, plus the sequential struct layouts the
        /// native calls read and fill.
        /// </summary>
        internal class DpapiNative
        {
            /// <summary>
            /// Never assigned in this code, so it stays IntPtr.Zero; it fills both the reserved
            /// native argument and the prompt's parent window.
            /// </summary>
            public static IntPtr Reserved;

            [DllImport("crypt32", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Unicode)]
            public static extern bool CryptProtectData(ref DataBlob pPlainText, String szDescription, ref DataBlob pEntropy, IntPtr pReserved, ref PromptStruct pPrompt, Int32 dwFlags, ref DataBlob pCipherText);


            [DllImport("crypt32", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Unicode)]
            public static extern bool CryptUnprotectData(ref DataBlob pCipherText, System.Text.StringBuilder pszDescription, ref DataBlob pEntropy, IntPtr pReserved, ref PromptStruct pPrompt, Int32 dwFlags, ref DataBlob pPlainText);

            [DllImport("kernel32")]
            public static extern IntPtr LocalFree(IntPtr hMem);

            /// <summary>
            /// Matches the native blob layout: a byte count followed by a pointer to the bytes, in
            /// that field order.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct DataBlob
            {
                public int DataLength;
                public IntPtr DataPointer;
            }

            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct PromptStruct
            {
                /// <summary>
                /// Must hold the marshaled size of this struct; both callers set it with
                /// Marshal.SizeOf.
                /// </summary>
                public int StructSize;
                public int PromptFlags;
                public IntPtr ParentWindow;
                public string PromptText;
            }
        }

        public enum CipherFormat
        {
            Base64 = 0,

            Binary = 1
        }



        /// <summary>
        /// Bit values that are combined with | into the dwFlags argument of the native calls.
        /// </summary>
        public const int PromptOnProtect = 2;

        public const int PromptOnUnprotect = 1;

        public const int UIForbidden = 1;

        public const int LocalMachine = 4;

        public const int PromptStrong = 8;

        public const int Audit = 16;

        public const int VerifyProtection = 64;

        /// <summary>
        /// Has the same value, 8, as PromptStrong, so a combined mask cannot tell the two apart.
        /// </summary>
        public const int CredSync = 8;

        public const int NoRecovery = 32;

        /// <summary>
        /// Passes flags 5, which is UIForbidden | LocalMachine (1 | 4), so no UI is shown and the
        /// data is protected for the machine rather than only the current user. The current time
        /// string is stored as the description.
        /// </summary>
        public static string ProtectData(string p_clearText, string p_entropy)
        {
            string retVal = null;
          
                retVal = ProtectData(p_clearText, p_entropy, System.DateTime.Now.ToString(), 5, CipherFormat.Base64);
           
            return retVal;
        }

        public static string ProtectData(string p_clearText, string p_entropy, string p_description, int p_flags, CipherFormat p_format)
        {
            string retVal = null;
        
                retVal = ProtectDataCore(p_clearText, p_entropy, p_description, p_flags, p_format);
            return retVal;
        }

        /// <summary>
        /// Returns the cipher text as Base64, or null when preparing the buffers fails or the
        /// native call returns false.
        /// </summary>
        private static string ProtectDataCore(string p_clearText, string p_entropy, string p_description, int p_flags, CipherFormat p_format)
        {
            string retVal = null;
            byte[] cipherTextBin = null;
            DpapiNative.DataBlob plainTextBlob;
            DpapiNative.DataBlob entropyBlob;
            DpapiNative.DataBlob cipherTextBlob;
            DpapiNative.PromptStruct prompt;
            try
            {
                byte[] clearTextArray = null;
                // Null or empty text leaves clearTextArray null, so clearTextArray.Length below
                // throws; the catch then makes the method return null. The same path applies to an
                // empty entropy string.
                if ((((p_clearText != null)
                            && (p_clearText.Length > 0))))
                {
                    clearTextArray = System.Text.Encoding.Unicode.GetBytes(p_clearText);
                }
                byte[] entropyArray = null;
                if ((((p_entropy != null)
                            && (p_entropy.Length > 0))))
                {
                    entropyArray = System.Text.Encoding.Unicode.GetBytes(p_entropy);
                }
                plainTextBlob = new DpapiNative.DataBlob();
                plainTextBlob.DataLength = clearTextArray.Length;
                plainTextBlob.DataPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(clearTextArray.Length);
                System.Runtime.InteropServices.Marshal.Copy(clearTextArray, 0, plainTextBlob.DataPointer, clearTextArray.Length);
                entropyBlob = new DpapiNative.DataBlob();
                entropyBlob.DataLength = entropyArray.Length;
                entropyBlob.DataPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(entropyArray.Length);
                System.Runtime.InteropServices.Marshal.Copy(entropyArray, 0, entropyBlob.DataPointer, entropyArray.Length);
                cipherTextBlob = new DpapiNative.DataBlob();
                prompt = new DpapiNative.PromptStruct();
                // The native side reads StructSize to check the prompt struct, so it must match
                // the marshaled size.
                prompt.StructSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(DpapiNative.PromptStruct));
                prompt.PromptFlags = 0;
                prompt.ParentWindow = DpapiNative.Reserved;
                prompt.PromptText = null;
            }
            catch (System.Exception)
            {
                // Nothing has been sent to the native call yet, so the method returns null here.
                return retVal;
            }

            try
            {
                bool apiResult = DpapiNative.CryptProtectData(ref plainTextBlob, p_description, ref entropyBlob, DpapiNative.Reserved, ref prompt, p_flags, ref cipherTextBlob);
                if (apiResult)
                {
                    // The native call allocates the output buffer itself; its bytes are copied
                    // into managed memory before the finally block frees that pointer.
                    cipherTextBin = new byte[cipherTextBlob.DataLength];
                    System.Runtime.InteropServices.Marshal.Copy(cipherTextBlob.DataPointer, cipherTextBin, 0, cipherTextBlob.DataLength);
                }
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(cipherTextBlob.DataPointer);
                // Overwrites the unmanaged clear text with zeros before freeing it, so the plain
                // bytes do not stay in released memory.
                System.Runtime.InteropServices.Marshal.Copy(new byte[plainTextBlob.DataLength], 0, plainTextBlob.DataPointer, plainTextBlob.DataLength);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(plainTextBlob.DataPointer);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(entropyBlob.DataPointer);
            }

            if (((cipherTextBin != null)))
            {
                // Stays null when the native call failed, so callers see null rather than an empty
                // string.
                retVal = System.Convert.ToBase64String(cipherTextBin);
            }

            return retVal;
        }

        /// <summary>
        /// Reverses ProtectData: decodes the Base64 text, decrypts it with the same entropy, and
        /// reads the plain bytes back as UTF-16. It returns null on any failure.
        /// </summary>
        public static string UnProtectData(string p_cipherText, string p_entropy)
        {
            string retVal = null;
            byte[] cipherTextArray = null;
            byte[] plainTextBin = null;
            DpapiNative.DataBlob cipherTextBlob;
            DpapiNative.DataBlob entropyBlob;
            DpapiNative.DataBlob plainTextBlob;
            DpapiNative.PromptStruct prompt;
            try
            {
                if ((((p_cipherText != null)
                            && (p_cipherText.Length > 0))))
                {
                    // Invalid Base64 throws FormatException here, and the catch turns it into a
                    // null return. A null or empty cipher text leaves the array null, and the
                    // Length access below makes it fail the same way.
                    cipherTextArray = System.Convert.FromBase64String(p_cipherText);
                }

                byte[] entropyArray = null;
                if ((((p_entropy != null)
                            && (p_entropy.Length > 0))))
                {
                    entropyArray = System.Text.Encoding.Unicode.GetBytes(p_entropy);
                }

                cipherTextBlob = new DpapiNative.DataBlob();
                cipherTextBlob.DataLength = cipherTextArray.Length;
                cipherTextBlob.DataPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(cipherTextArray.Length);
                System.Runtime.InteropServices.Marshal.Copy(cipherTextArray, 0, cipherTextBlob.DataPointer, cipherTextArray.Length);
                entropyBlob = new DpapiNative.DataBlob();
                entropyBlob.DataLength = entropyArray.Length;
                entropyBlob.DataPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(entropyArray.Length);
                System.Runtime.InteropServices.Marshal.Copy(entropyArray, 0, entropyBlob.DataPointer, entropyArray.Length);
                prompt = new DpapiNative.PromptStruct();
                prompt.StructSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(DpapiNative.PromptStruct));
                prompt.PromptFlags = 0;
                prompt.ParentWindow = DpapiNative.Reserved;
                prompt.PromptText = null;
                plainTextBlob = new DpapiNative.DataBlob();
            }
            catch (System.Exception)
            {
                return retVal;
            }

            try
            {
                // Flags are UIForbidden | LocalMachine | VerifyProtection (1 | 4 | 64 = 69). No
                // description is requested back, so null is passed for it.
                bool apiResult = DpapiNative.CryptUnprotectData(ref cipherTextBlob, null, ref entropyBlob, DpapiNative.Reserved, ref prompt, (UIForbidden | LocalMachine | VerifyProtection), ref plainTextBlob);
                if (apiResult)
                {
                    plainTextBin = new byte[plainTextBlob.DataLength];
                    System.Runtime.InteropServices.Marshal.Copy(plainTextBlob.DataPointer, plainTextBin, 0, plainTextBlob.DataLength);
                }
            }
            finally
            {
                // Frees both buffers even when the native call failed.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(plainTextBlob.DataPointer);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(cipherTextBlob.DataPointer);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(entropyBlob.DataPointer);
            }

            if (((plainTextBin != null)))
            {
                // Uses Encoding.Unicode to match the UTF-16 encoding used by ProtectDataCore; any
                // other encoding would garble the text.
                retVal = System.Text.Encoding.Unicode.GetString(plainTextBin);
            }

            return retVal;
        }
    }
}
