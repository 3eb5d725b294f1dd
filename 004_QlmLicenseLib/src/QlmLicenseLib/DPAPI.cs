/*
 * Encrypts strings to Base64 and decrypts them back through the Windows Data Protection API
 * (crypt32 CryptProtectData and CryptUnprotectData). Each public method encodes its text and
 * entropy as UTF-16 and copies them into unmanaged buffers described by DATA_BLOB structs. It then
 * calls the native function, copies the output blob into a managed array and frees all three
 * buffers in a finally block. The output buffer is released with LocalFree because the native call
 * allocated it, while the input buffers use FreeHGlobal because AllocHGlobal created them.
 * Decryption needs the same entropy string that was used for encryption.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
namespace QlmLicenseLib
{
    public class DPAPI
    {
        //A simple class for Hiding/Encrypting/Protecting data

        // Just pass your clear (ie unencrypted) string and an entropy string
        // to this routine and it will be encrypted via the DPAPI.
        // The description is the current date and time, and the flags are
        // UIForbidden | LocalMachine.
        public static string ProtectData( string p_clearText, string p_entropy )
        {
            // The description is culture-formatted local time; it is stored in the blob but
            // UnProtectData never reads it back. With LocalMachine set, protection is tied to the
            // machine rather than the user account, so the entropy string is what separates
            // callers.
            return ProtectData( p_clearText, p_entropy, System.DateTime.Now.ToString(), 0x5, CipherFormat.Base64 );
        }

        // p_description is stored with the encrypted data.
        // p_flags are passed unchanged to CryptProtectData.
        // The result is always returned as a Base64 string.
        public static string ProtectData ( string p_clearText,
                                    string p_entropy,
                                    string p_description,
                                    int    p_flags,
                                    CipherFormat p_format )
        {
            // All blobs start zeroed, so the finally block below can pass their pointers to
            // FreeHGlobal and LocalFree even when the native call fails and leaves them unset.
            PInvoke.DATA_BLOB plainText = default(PInvoke.DATA_BLOB);
            PInvoke.DATA_BLOB cipherData = default(PInvoke.DATA_BLOB);
            PInvoke.DATA_BLOB entropy = default(PInvoke.DATA_BLOB);
            PInvoke.CRYPTPROTECT_PROMPTSTRUCT promptStruct = default(PInvoke.CRYPTPROTECT_PROMPTSTRUCT);
            byte[] cipherText = null;
            byte[] clearText = null;
            byte[] entropyText = null;
            string cipherString = null;

            try
            {
                // Null or empty text returns null before any unmanaged memory is allocated.
                if ( p_clearText != null && p_clearText.Length > 0 )
                    clearText = Encoding.Unicode.GetBytes(p_clearText);
                else
                    return cipherString;

                // Entropy is mandatory here: a null or empty entropy string also makes the method
                // return null.
                if ( p_entropy != null && p_entropy.Length > 0 )
                    entropyText = Encoding.Unicode.GetBytes(p_entropy);
                else
                    return cipherString;

                // Size is the UTF-16 byte count, so "abc" gives 6 bytes.
                plainText.Size = clearText.Length;
                plainText.Buffer = Marshal.AllocHGlobal(plainText.Size);
                Marshal.Copy(clearText, 0, plainText.Buffer, plainText.Size);

                entropy.Size = entropyText.Length;
                entropy.Buffer = Marshal.AllocHGlobal( entropy.Size );
                Marshal.Copy(entropyText, 0, entropy.Buffer, entropy.Size);

                // Size must hold the struct's marshaled size for the native side to read it; no
                // prompt flags and no parent window means no prompt is requested.
                promptStruct.Size = Marshal.SizeOf(typeof(PInvoke.CRYPTPROTECT_PROMPTSTRUCT));
                promptStruct.Flags = 0x0;
                promptStruct.UIElement = IntPtr.Zero;
                promptStruct.Help = null;
            }
            catch
            {
                // Any exception while encoding, allocating or copying turns into a null result
                // instead of propagating.
                return cipherString;
            }

            //encrypt the data
            try
            {
                // On success the API allocates cipherData.Buffer and sets cipherData.Size; on
                // failure it returns false, cipherData stays zeroed and cipherText stays null.
                if (PInvoke.CryptProtectData(ref plainText,
                                      p_description,
                                      ref entropy,
                                      PInvoke.Reserved,
                                      ref promptStruct,
                                      p_flags,
                                      ref cipherData))
                {
                    cipherText = new byte[cipherData.Size];

                    Marshal.Copy(cipherData.Buffer, cipherText, 0, cipherData.Size);
                }
            }
            finally
            {
                // The copy into cipherText has already happened, so the native buffer can be
                // released here on both the success and failure paths.
                PInvoke.LocalFree(cipherData.Buffer);
                Marshal.FreeHGlobal(plainText.Buffer);
                Marshal.FreeHGlobal(entropy.Buffer);
            }

            // A null cipherText means the native call failed, and null is returned to the caller.
            if (cipherText != null )
            {
                cipherString = Convert.ToBase64String(cipherText);
            }
            return cipherString;
        }

        // This is the opposite of the call above, this takes your encrypted 
        // data and turns it into clear text.
        // p_cipherText = encrypted data as a Base64 string.
        public static string UnProtectData(string p_cipherText,
                                           string p_entropy )
        {
            PInvoke.DATA_BLOB plainText = default(PInvoke.DATA_BLOB);
            PInvoke.DATA_BLOB cipherData = default(PInvoke.DATA_BLOB);
            PInvoke.DATA_BLOB entropy = default(PInvoke.DATA_BLOB);
            PInvoke.CRYPTPROTECT_PROMPTSTRUCT promptStruct = default(PInvoke.CRYPTPROTECT_PROMPTSTRUCT);

            byte[] plainTextBytes = null;
            byte[] cipherText = null;
            byte[] entropyText = null;
            string clearText = null;

            try
            {
                // Malformed Base64 throws a FormatException, which the catch below turns into a
                // null result.
                if ( p_cipherText != null && p_cipherText.Length > 0 )
                    cipherText = Convert.FromBase64String(p_cipherText);
                else
                    return clearText;

                // The entropy must encode to the same bytes as at protection time, which means the
                // same string, since both methods use UTF-16.
                if ( p_entropy != null && p_entropy.Length > 0 )
                    entropyText = Encoding.Unicode.GetBytes(p_entropy);
                else
                    return clearText;

        	    cipherData.Size = cipherText.Length;
            	cipherData.Buffer = Marshal.AllocHGlobal(cipherData.Size);
            	Marshal.Copy(cipherText, 0, cipherData.Buffer, cipherData.Size);

            	entropy.Size = entropyText.Length;
            	entropy.Buffer = Marshal.AllocHGlobal( entropy.Size );
            	Marshal.Copy(entropyText, 0, entropy.Buffer, entropy.Size);

        	promptStruct.Size = Marshal.SizeOf(typeof(PInvoke.CRYPTPROTECT_PROMPTSTRUCT));
        	promptStruct.Flags = 0x0;
        	promptStruct.UIElement = IntPtr.Zero;
        	promptStruct.Help = null;
            }
            catch
            {
                return clearText;
            }

            try
            {
                // Passing null for the description means the text stored by ProtectData is not
                // retrieved. 0x45 is 0x01 | 0x04 | 0x40.
                if (PInvoke.CryptUnprotectData(ref cipherData,
                                               null,
                        			        	   ref entropy,
                                        		   PInvoke.Reserved,
                                        		   ref promptStruct,
                                        		   0x45, // UIForbidden | LocalMachine | VerifyProtection
                                        		   ref plainText))
                {
                        plainTextBytes = new byte[plainText.Size];
                        Marshal.Copy(plainText.Buffer, plainTextBytes, 0, plainText.Size);
                }
            }
            finally
            {
                    // plainText.Buffer was allocated by the API and holds the decrypted bytes; it
                    // is freed only after they have been copied out.
                    PInvoke.LocalFree(plainText.Buffer);
                    Marshal.FreeHGlobal(cipherData.Buffer);
                    Marshal.FreeHGlobal(entropy.Buffer);
            }

            if (plainTextBytes != null )
            {
                // Decoding as UTF-16 mirrors ProtectData's encoding, so a round trip returns the
                // original string.
                clearText = Encoding.Unicode.GetString(plainTextBytes);
            }
            return clearText;
        }

        public enum CipherFormat
        {
            Base64=0,
            Binary=1
        };

        /// <summary>
        /// The Prompt* values belong to the prompt struct's Flags field and the rest to dwFlags.
        /// Because these are two separate flag sets, PromptOnUnprotect and UIForbidden can share
        /// 0x01, and PromptStrong and CredSync can share 0x08.
        /// </summary>
        public const int PromptOnProtect    = 0x02;
        public const int PromptOnUnprotect  = 0x01;
        public const int UIForbidden        = 0x01;
        public const int LocalMachine       = 0x04;
        public const int PromptStrong       = 0x08;
        public const int Audit              = 0x10;
        public const int VerifyProtection   = 0x40;
        public const int CredSync           = 0x08;
        public const int NoRecovery         = 0x20;

        internal class PInvoke
        {
            /// <summary>
            /// It is never assigned, so it stays zero, which is the value the pvReserved argument
            /// requires.
            /// </summary>
            public static nint Reserved;

            /// <summary>
            /// CharSet.Unicode marshals szDataDescr as a UTF-16 string. SetLastError keeps the
            /// Win32 error code available through Marshal.GetLastWin32Error after a false return.
            /// </summary>
            [DllImport("crypt32", EntryPoint = "CryptProtectData", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Unicode)]
            public static extern bool CryptProtectData(
            								ref DATA_BLOB pDataInput,
                                      		string szDataDescr,
                                    		ref DATA_BLOB pOptionalEntropy,
                                      		IntPtr pvReserved,
                                      		ref CRYPTPROTECT_PROMPTSTRUCT pPromptStruct,
                                      		int dwFlags,
                                      		ref DATA_BLOB pDataOut);

            [DllImport("crypt32", EntryPoint = "CryptUnprotectData", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Unicode)]
            public static extern bool CryptUnprotectData(
            								ref DATA_BLOB pDataIn,
                                      		StringBuilder ppszDataDescr,
                                      		ref DATA_BLOB pOptionalEntropy,
                                      		IntPtr pvReserved,
                                      		ref CRYPTPROTECT_PROMPTSTRUCT pPromptStruct,
                                      		int dwFlags,
                                      		ref DATA_BLOB pDataOut);

            /// <summary>
            /// This releases the pDataOut buffer that the DPAPI functions allocate.
            /// </summary>
            [DllImport("kernel32", EntryPoint = "LocalFree")]
            public static extern IntPtr LocalFree(IntPtr hMem);

            /// <summary>
            /// Sequential layout keeps the native field order, and CharSet.Unicode marshals Help as
            /// a pointer to a wide string.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct CRYPTPROTECT_PROMPTSTRUCT
            {
                public int Size;
                public int Flags;
                public IntPtr UIElement;
                public string Help;
            };

            /// <summary>
            /// The fields follow the native cbData and pbData order: a byte count, then a pointer
            /// to the bytes.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct DATA_BLOB
            {
                public int Size;
                public IntPtr Buffer;
            };
        }
    }
}
