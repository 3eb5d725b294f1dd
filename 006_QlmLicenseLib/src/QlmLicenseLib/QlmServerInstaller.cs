/*
 * Wraps the Windows data protection calls CryptProtectData and CryptUnprotectData behind
 * string-in, string-out methods, reads license fields from an XML fragment, fetches the body of a
 * URL as text, and stores, reads and deletes one string under a registry key in the current user
 * and local machine hives. DPAPI copies UTF-16 text and entropy into unmanaged blobs, calls
 * crypt32 and converts the result to Base64 or back; failed validation and an unsuccessful crypt32
 * call return null. RegistryStore builds every key path as base path (or Software\Classes\CLSID),
 * then the product subkey, then Elevation, and works on the unnamed default value there. Its
 * readers search hives and 32/64-bit registry views in a fixed fallback order and stop at the
 * first non-empty value. A value written by StoreKeys is found by ReadValue only when both get the
 * same subkey and base path. Registry outcomes are reported through QlmLicense.LogEvent and output
 * strings, not through exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Net;
using System.Runtime.Versioning;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Security.Cryptography;
using System.Xml.XPath;
using System.ComponentModel;
using System.Security.Claims;
using System.Linq;
using MimeKit;
using System.Diagnostics.CodeAnalysis;

namespace QlmLicenseLib
{
    #pragma warning disable CA1416
    
    /// <summary>
             /// Provides services to encrypt and decrypt data using the Windows Data Protection API (DPAPI). 
             /// </summary>
             /// <remarks><para>The Data Protection API (DPAPI) provides a simple mechanism for encrypting and decrypting data. No key management is necessary. The cryptographic operations leverage information available only to the user&#39;s logon session. DPAPI does not store any of the encrypted information or encryption keys on behalf of the user. </para></remarks>
    public class DPAPI
    {
            /// <summary>
            /// Holds the P/Invoke declarations and interop structs that ProtectDataCore and
            /// UnProtectData pass to crypt32 and kernel32.
            /// </summary>
            internal class NativeCrypt
            {
                    /// <summary>
                    /// Never assigned, so it stays IntPtr.Zero; it is passed wherever the native
                    /// calls expect a null pointer: the reserved argument and the prompt's parent
                    /// window.
                    /// </summary>
                    public static IntPtr NullHandle;

                    /// <summary>
                    /// Encrypts the pPlainText blob into pCipherText. The system allocates the
                    /// output buffer, and it must be released with LocalFree, which ProtectDataCore
                    /// does in its finally block. Returns false on failure, and SetLastError lets a
                    /// caller read the Win32 error code right after the call.
                    /// </summary>
                    [DllImport("crypt32", EntryPoint = "CryptProtectData", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true)]
                    public static extern bool CryptProtectData(ref DataBlob pPlainText, [MarshalAs(UnmanagedType.LPWStr)] string szDescription, ref DataBlob pEntropy, IntPtr pReserved, ref PromptStruct pPrompt, int dwFlags, ref DataBlob pCipherText);

                    /// <summary>
                    /// Reverses CryptProtectData. The entropy blob must hold the same bytes that
                    /// were used when protecting, and pPlainText receives a system-allocated buffer
                    /// that UnProtectData frees with LocalFree. The description StringBuilder may
                    /// be null when the stored description is not wanted.
                    /// </summary>
                    [DllImport("crypt32", EntryPoint = "CryptUnprotectData", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true)]
                    public static extern bool CryptUnprotectData(ref DataBlob pCipherText, System.Text.StringBuilder szDescription, ref DataBlob pEntropy, IntPtr pReserved, ref PromptStruct pPrompt, int dwFlags, ref DataBlob pPlainText);

                    /// <summary>
                    /// Frees the output buffers that crypt32 allocates. Both callers call it in a
                    /// finally block whether or not the crypt32 call succeeded, so it may be given
                    /// IntPtr.Zero when no output was produced.
                    /// </summary>
                    [DllImport("kernel32", EntryPoint = "LocalFree")]
                    public static extern IntPtr LocalFree(IntPtr hMem);

                    /// <summary>
                    /// Mirrors the native data blob: a byte count followed by a pointer, laid out
                    /// sequentially so it can be passed by ref.
                    /// </summary>
                    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
                    public struct DataBlob
                    {
                            /// <summary>
                            /// Length in bytes of the buffer at DataPointer, not a character count;
                            /// for UTF-16 text it is twice the string length.
                            /// </summary>
                            public int DataSize;
                            /// <summary>
                            /// Unmanaged address of the bytes. For inputs it is allocated here with
                            /// AllocHGlobal; for outputs crypt32 allocates it.
                            /// </summary>
                            public IntPtr DataPointer;
                    }

                    /// <summary>
                    /// Mirrors the native prompt structure given to both crypt32 calls; because of
                    /// CharSet.Unicode, Prompt is marshalled as a wide string.
                    /// </summary>
                    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
                    public struct PromptStruct
                    {
                            /// <summary>
                            /// Size of this struct in bytes. Both callers set it from
                            /// Marshal.SizeOf before the call so the native side can match the
                            /// layout.
                            /// </summary>
                            public int StructSize;
                            /// <summary>
                            /// Prompt flags; both callers leave them at 0.
                            /// </summary>
                            public int Flags;
                            public IntPtr ParentWindow;
                            /// <summary>
                            /// Prompt text; both callers leave it null.
                            /// </summary>
                            public string Prompt;
                    }
            }

            /// <summary>
            /// Prompt on protect flag.
            /// </summary>
            public const int PromptOnProtect = 2;

            /// <summary>
            /// Prompt on unprotect flag.
            /// </summary>
            public const int PromptOnUnprotect = 1;

            /// <summary>
            /// UI forbidden flag.
            /// </summary>
            public const int UIForbidden = 1;

            /// <summary>
            /// Local machine flag.
            /// </summary>
            public const int LocalMachine = 4;

            /// <summary>
            /// Prompt strong flag.
            /// </summary>
            public const int PromptStrong = 8;

            /// <summary>
            /// Audit flag
            /// </summary>
            public const int Audit = 16;

            /// <summary>
            /// Verify protection flag.
            /// </summary>
            public const int VerifyProtection = 64;

            /// <summary>
            /// Credential sync flag.
            /// </summary>
            public const int CredSync = 8;

            /// <summary>
            /// No recovery flag.
            /// </summary>
            public const int NoRecovery = 32;

            /// <summary>
            /// Describes the formatting of protected cipher text.
            /// </summary>
            public enum CipherFormat
            {
                    /// <summary>
                    /// Base64 formatted.
                    /// </summary>
                    Base64 = 0,

                    /// <summary>
                    /// Binary formatted.
                    /// </summary>
                    Binary = 1
            }

            /// <summary>
            /// Encrypts the specified text data using DPAPI. 
            /// </summary>
            /// <param name="p_clearText">The data to encrypt</param>
            /// <param name="p_entropy">String&#45;encoded salt data to use in encryption.</param>
            /// <returns>The encrypted text</returns>
            public static string ProtectData(string p_clearText, string p_entropy)
            {

                    // Uses the current local time as the description stored with the cipher text
                    // and UIForbidden | LocalMachine as flags, so no dialog can appear and the
                    // protection is tied to the machine rather than to the calling user's logon.
                    // The result is Base64, or null when either string is null or empty or the
                    // native call fails.
                    string l_cipherData = ProtectData(p_clearText, p_entropy, System.DateTime.Now.ToString(), DPAPI.UIForbidden | DPAPI.LocalMachine, DPAPI.CipherFormat.Base64);

                    return l_cipherData;
            }

            /// <summary>
            /// Encrypts the specified text data using Data Protection services. 
            /// </summary>
            /// <param name="p_clearText">The data to encrypt</param>
            /// <param name="p_entropy">Salt to use in encryption</param>
            /// <param name="p_description">Textual description added to cipher text</param>
            /// <param name="p_flags">Options specified by the DPAPI_ values</param>
            /// <param name="p_format">The formatting to apply to output data</param>
            /// <returns>The encrypted text</returns>
            public static string ProtectData(string p_clearText, string p_entropy, string p_description, int p_flags, CipherFormat p_format)
            {


                    // Passes every argument straight through; the private core does the
                    // validation, marshalling and cleanup.
                    string l_cipherData = ProtectDataCore(p_clearText, p_entropy, p_description, p_flags, p_format);
                    return l_cipherData;
            }

            // Entropy, Description, Flags, Format, 
            private static string ProtectDataCore(string p_clearText, string p_entropy, string p_description, int p_flags, CipherFormat p_format)
            {
                    // Null doubles as the failure result. Every early return below hands back this
                    // still-null value, and it is replaced only after crypt32 has produced cipher
                    // bytes.
                    string l_cipherText = null;
                    byte[] l_clearTextBytes = null;
                    byte[] l_entropyBytes = null;
                    byte[] l_cipherBytes = null;

                    NativeCrypt.DataBlob l_plainTextBlob = default(NativeCrypt.DataBlob);
                    NativeCrypt.DataBlob l_entropyBlob = default(NativeCrypt.DataBlob);
                    // Zero-initialised so that, if CryptProtectData fails, the cipher blob still
                    // holds a zero pointer when the finally block frees it.
                    NativeCrypt.DataBlob l_cipherBlob = default(NativeCrypt.DataBlob);
                    NativeCrypt.PromptStruct l_prompt = default(NativeCrypt.PromptStruct);

                    // Validation and marshalling stage. An exception here is swallowed and null is
                    // returned, and the later finally block is not reached.
                    try
                    {
                            // Validate input parameters
                            if (p_clearText != null && p_clearText.Length > 0)
                            {
                                    // Clear text is encoded as UTF-16, so "abc" becomes 6 bytes.
                                    // UnProtectData decodes with the same encoding, which keeps
                                    // the round trip exact.
                                    l_clearTextBytes = System.Text.Encoding.Unicode.GetBytes(p_clearText);
                            }
                            else
                            {
                                    // Null or empty clear text yields null, not an empty cipher
                                    // string.
                                    return l_cipherText;
                            }

                            // Entropy is mandatory: null or empty returns null. The same non-empty
                            // entropy must later be given to UnProtectData or decryption fails.
                            if (p_entropy != null && p_entropy.Length > 0)
                            {
                                    l_entropyBytes = System.Text.Encoding.Unicode.GetBytes(p_entropy);
                            }
                            else
                            {
                                    return l_cipherText;
                            }

                            // Intialize blobs                        
                            l_plainTextBlob.DataSize = l_clearTextBytes.Length; // Specify plain text blob
                            // Copies the bytes into unmanaged memory that crypt32 can read. This
                            // buffer belongs to this method and is released with FreeHGlobal in
                            // the finally block.
                            l_plainTextBlob.DataPointer = Marshal.AllocHGlobal(l_plainTextBlob.DataSize);
                            Marshal.Copy(l_clearTextBytes, 0, l_plainTextBlob.DataPointer, l_plainTextBlob.DataSize);

                            l_entropyBlob.DataSize = l_entropyBytes.Length; // Specify entropy blob
                            // Entropy gets its own unmanaged copy, freed with FreeHGlobal
                            // alongside the plain text buffer.
                            l_entropyBlob.DataPointer = Marshal.AllocHGlobal(l_entropyBlob.DataSize);
                            Marshal.Copy(l_entropyBytes, 0, l_entropyBlob.DataPointer, l_entropyBlob.DataSize);

                            // Initialize prompt struct
                            l_prompt.StructSize = Marshal.SizeOf(typeof(NativeCrypt.PromptStruct));
                            // Prompt flags stay 0; whether any UI is allowed is decided only by
                            // p_flags.
                            l_prompt.Flags = 0;
                            l_prompt.ParentWindow = NativeCrypt.NullHandle;
                            l_prompt.Prompt = null;


                            // Generate return blob
                            l_cipherBlob = default(NativeCrypt.DataBlob);
                    }
                    catch
                    {
                            // Any failure while marshalling is reported as null.
                            return l_cipherText;
                    }

                    // This stage has no catch, so an exception from the native call propagates to
                    // the caller, but the finally block still releases every buffer.
                    try
                    {
                            // Encrypt plain text with DPAPI
                            bool l_return = NativeCrypt.CryptProtectData(ref l_plainTextBlob, p_description, ref l_entropyBlob, NativeCrypt.NullHandle, ref l_prompt, p_flags, ref l_cipherBlob);

                            // On false the cipher bytes stay null and the method returns null; the
                            // Win32 error code is not read here.
                            if (l_return)
                            {
                                    // Parse returned BLOB to bytes
                                    l_cipherBytes = new byte[l_cipherBlob.DataSize];
                                    // Copies the system-allocated output into managed memory
                                    // before the finally block frees it; DataPointer cannot be
                                    // read after LocalFree.
                                    Marshal.Copy(l_cipherBlob.DataPointer, l_cipherBytes, 0, l_cipherBlob.DataSize);
                            }
                    }
                    finally
                    // Free memory allocated by CryptProtectData
                    {
                            // Releases the output allocated by crypt32; the pointer is zero when
                            // the call failed.
                            NativeCrypt.LocalFree(l_cipherBlob.DataPointer);
                            // Overwrites the unmanaged copy of the clear text with zeros before
                            // freeing it, so the secret does not remain in released memory; for
                            // the 6 bytes of "abc" it writes 6 zero bytes.
                            Marshal.Copy(new byte[l_plainTextBlob.DataSize], 0, l_plainTextBlob.DataPointer, l_plainTextBlob.DataSize);
                            Marshal.FreeHGlobal(l_plainTextBlob.DataPointer);
                            Marshal.FreeHGlobal(l_entropyBlob.DataPointer);
                    }

                    // Only a successful native call fills l_cipherBytes; otherwise null is
                    // returned.
                    if (l_cipherBytes != null)
                    {
                            // Return encrypted string
                            l_cipherText = Convert.ToBase64String(l_cipherBytes);
                    }


                    return l_cipherText;
            }

            /// <summary>
            /// Decrypts the specified text data using DPAPI. 
            /// </summary>
            /// <param name="p_cipherText">The data to decrypt</param>
            /// <param name="p_entropy">String&#45;encoded salt data to use in decrypting.</param>
            /// <returns>The decrypted text</returns>
            public static string UnProtectData(string p_cipherText, string p_entropy)
            {
                    // Works like ProtectDataCore in reverse. Null is returned for empty input,
                    // malformed Base64, empty entropy or a failed decryption. The clear text is
                    // decoded from UTF-16 only after the native output has been copied into
                    // managed memory.
                    string l_clearText = null;
                    byte[] l_clearTextBytes = null;
                    byte[] l_entropyBytes = null;
                    byte[] l_cipherBytes = null;

                    NativeCrypt.DataBlob l_cipherTextBlob = default(NativeCrypt.DataBlob);
                    NativeCrypt.DataBlob l_entropyBlob = default(NativeCrypt.DataBlob);
                    NativeCrypt.DataBlob l_plainTextBlob = default(NativeCrypt.DataBlob);
                    NativeCrypt.PromptStruct l_prompt = default(NativeCrypt.PromptStruct);



                    try
                    {
                            // Validate input parameters
                            if (p_cipherText != null && p_cipherText.Length > 0)
                            {
                                    // Expects the Base64 text that ProtectData produces. Malformed
                                    // Base64 throws FormatException, and the catch below turns
                                    // that into a null result.
                                    l_cipherBytes = Convert.FromBase64String(p_cipherText);
                            }
                            else
                            {
                                    return l_clearText;
                            }

                            if (p_entropy != null && p_entropy.Length > 0)
                            {
                                    // Must be the same entropy string that was given to
                                    // ProtectData, encoded the same way as UTF-16, or
                                    // CryptUnprotectData returns false.
                                    l_entropyBytes = System.Text.Encoding.Unicode.GetBytes(p_entropy);
                            }
                            else
                            {
                                    return l_clearText;
                            }

                            // Intialize BLOBs
                            l_cipherTextBlob.DataSize = l_cipherBytes.Length; // Specify protected text blob
                            // The decoded cipher bytes are copied to unmanaged memory that this
                            // method owns and frees in the finally block.
                            l_cipherTextBlob.DataPointer = Marshal.AllocHGlobal(l_cipherTextBlob.DataSize);
                            Marshal.Copy(l_cipherBytes, 0, l_cipherTextBlob.DataPointer, l_cipherTextBlob.DataSize);

                            l_entropyBlob.DataSize = l_entropyBytes.Length; // Specify entropy blob
                            l_entropyBlob.DataPointer = Marshal.AllocHGlobal(l_entropyBlob.DataSize);
                            Marshal.Copy(l_entropyBytes, 0, l_entropyBlob.DataPointer, l_entropyBlob.DataSize);

                            // Initialize prompt struct
                            l_prompt.StructSize = Marshal.SizeOf(typeof(NativeCrypt.PromptStruct));
                            l_prompt.Flags = 0;
                            l_prompt.ParentWindow = NativeCrypt.NullHandle;
                            l_prompt.Prompt = null;


                            // The output blob starts empty; crypt32 fills its pointer and size on
                            // success.
                            l_plainTextBlob = default(NativeCrypt.DataBlob);
                    }
                    catch
                    {
                            return l_clearText;
                    }

                    // These flags are fixed no matter how the data was protected: UIForbidden
                    // blocks any dialog, and LocalMachine and VerifyProtection are added. An
                    // exception from the call propagates after cleanup.
                    try
                    {
                            // Decrypt cipher text
                            bool l_return = NativeCrypt.CryptUnprotectData(ref l_cipherTextBlob, null, ref l_entropyBlob, NativeCrypt.NullHandle, ref l_prompt, DPAPI.UIForbidden | DPAPI.LocalMachine | DPAPI.VerifyProtection, ref l_plainTextBlob);

                            // On false the clear text bytes stay null and the method returns null.
                            if (l_return)
                            {
                                    // Parse plain text blob
                                    l_clearTextBytes = new byte[l_plainTextBlob.DataSize];
                                    Marshal.Copy(l_plainTextBlob.DataPointer, l_clearTextBytes, 0, l_plainTextBlob.DataSize);
                            }
                    }
                    finally
                    // Free plain text blob allocated by unmanaged code.
                    {
                            // Frees the clear text buffer that crypt32 allocated, then the two
                            // buffers this method allocated.
                            NativeCrypt.LocalFree(l_plainTextBlob.DataPointer);
                            Marshal.FreeHGlobal(l_cipherTextBlob.DataPointer);
                            Marshal.FreeHGlobal(l_entropyBlob.DataPointer);
                    }

                    if (l_clearTextBytes != null)
                    {
                            // Decodes with UTF-16 to match the encoding ProtectDataCore used, so
                            // the original string comes back unchanged.
                            l_clearText = System.Text.Encoding.Unicode.GetString(l_clearTextBytes);
                    }

                    return l_clearText;
            }
    }

    /// <summary>
    /// License helper methods.
    /// </summary>
    public class IsLicense
    {
        /// <summary>
        /// All other members are static; an instance carries no state.
        /// </summary>
        public IsLicense() { }

        /// <summary>
        /// Extract the PCKey from a Quick License Manager.xml file.
        /// </summary>
        /// <param name="strXmlFragment">The Quick License Manager.xml file contents as a string.</param>
        /// <param name="userCompany">Output. The end user company.</param>
        /// <param name="userFullName">Output. The end user name.</param>
        /// <param name="userEmail">Output. The end user email address.</param>
        /// <param name="strErrors">Output. Errors detected.</param>
        /// <returns>The product key PCKey.</returns>
        public static string ExtractKey(string strXmlFragment, ref string userCompany, ref string userFullName, ref string userEmail, ref string strErrors)
        {
            // Stays empty when the XML cannot be parsed or has no pckey element. The ref outputs
            // are overwritten only for elements that exist, so otherwise callers keep the values
            // they passed in.
            string strKey = string.Empty; // has to be a pckey

            try
            {
                XmlDocument oXML = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities named in
                // the fragment.
                oXML.XmlResolver = null;
                // Null or malformed input throws here. The catch below swallows the exception, and
                // the method returns whatever was read before the failure.
                oXML.LoadXml(strXmlFragment);

                // Paths are relative to the document node, so the root element must be named
                // ZenvoTor; only the first matching child is used.
                XmlNode node = oXML.SelectSingleNode("ZenvoTor/pckey");
                if (node != null)
                    strKey = node.InnerText;

                node = oXML.SelectSingleNode("ZenvoTor/userCompany");
                if (node != null)
                    userCompany = node.InnerText;

                node = oXML.SelectSingleNode("ZenvoTor/userFullName");
                if (node != null)
                    userFullName = node.InnerText;

                node = oXML.SelectSingleNode("ZenvoTor/userEmail");
                if (node != null)
                    userEmail = node.InnerText;

                // Collects every error element directly under the root, in document order.
                XmlNodeList colErrors = oXML.SelectNodes("ZenvoTor/error");

                // Enumerates by hand; Reset only positions the enumerator before the first node.
                System.Collections.IEnumerator it = colErrors.GetEnumerator();
                it.Reset();
                while (it.MoveNext())
                {
                    XmlNode errorNode = (XmlNode)it.Current;
                    // Each error text is appended to whatever strErrors already held, followed by
                    // a space: errors "a" and "b" added to an empty string give "a b ".
                    strErrors = strErrors + errorNode.InnerText;
                    strErrors = strErrors + " ";
                }
            }
            catch (Exception)
            {
            }

            // A key read before a later exception is still returned.
            return strKey;
        }

        /// <summary>
        /// Get the response from a URL.
        /// </summary>
        /// <param name="strURL">The URL and query string</param>
        /// <param name="strError">Output. The error detected.</param>
        /// <returns>The content of the response.</returns>
        public static string GetResponseFromURL(string strURL, out string strError)
        {
            // An empty user name means no proxy credentials are set, so the request carries only
            // the default credentials.
            string strResponse = GetResponseFromURL(strURL, string.Empty, string.Empty, string.Empty, out strError);
            return strResponse;
        }

        /// <summary>
        /// Get the response from a URL.
        /// </summary>
        /// <param name="strURL">The URL and query string.</param>
        /// <param name="user">The username credential.</param>
        /// <param name="pwd">The password credential.</param>
        /// <param name="domain">The domain credential, e.g. &quot;YourCorporateAD&quot;.</param>
        /// <param name="strError">Output. The error detected.</param>
        /// <returns>The content of the response.</returns>
        public static string GetResponseFromURL(string strURL, string user, string pwd, string domain, out string strError)
        {
            // An empty string is the failure result. The reason goes in strError, which is cleared
            // first so callers can test it for emptiness.
            string strResponse = string.Empty;

            strError = string.Empty;

            HttpWebResponse HttpResp = null;

            // Pointer to proxy
            IWebProxy proxyWeb;

            try
            {
                // A malformed URL, or one whose scheme does not produce an HttpWebRequest, throws
                // here and is reported through strError.
                HttpWebRequest HttpReq = (HttpWebRequest)HttpWebRequest.Create(strURL);

                // Set default system proxy
                proxyWeb = System.Net.WebRequest.DefaultWebProxy;
                // The process's default credentials are sent to the server itself; the supplied
                // user, password and domain are used only for the proxy.
                HttpReq.Credentials = System.Net.CredentialCache.DefaultCredentials;

                // If username provided
                if (user.Length > 0)
                {
                    // New credentials from user
                    NetworkCredential credentialCache = new NetworkCredential(user, pwd, domain);
                    // The supplied credentials are set on the default system proxy, which is then
                    // attached to the request. A null user throws at the Length check above, and
                    // that exception is reported through strError.
                    proxyWeb.Credentials = credentialCache;
                    HttpReq.Proxy = proxyWeb;
                }


                // Get response
                HttpResp = (HttpWebResponse)HttpReq.GetResponse();

                // GetResponse throws WebException for failed connections and HTTP error statuses,
                // so reaching this point means a successful response.
                if (HttpResp != null)
                {
                    // The body is decoded as ASCII whatever charset the response declares, so
                    // bytes outside ASCII come back as '?'.
                    StreamReader strmReader = new StreamReader(HttpResp.GetResponseStream(), System.Text.Encoding.ASCII);
                    strResponse = strmReader.ReadToEnd();
                    // Closing the reader also closes the response stream; the response object
                    // itself is closed in the finally block.
                    strmReader.Close();
                }
            }
            catch (WebException webExc)
            {
                // Only the exception message is kept, and the method returns an empty body.
                strError = webExc.Message;
            }
            catch (Exception Exc)
            {
                strError = Exc.Message;
            }
            finally
            {
                // Closing the response releases the connection even when reading failed.
                if (HttpResp != null)
                {
                    HttpResp.Close();
                }
            }

            return strResponse;
        }
    }
}

/// <summary>
/// Registry storage of license keys.
/// </summary>
[SupportedOSPlatform("windows")]
internal class RegistryStore
{
    // Constants
    private const string LOG_SOURCE = "IsRegistryStore";
    /// <summary>
    /// Default root used when no base registry path is given; the product subkey is placed under
    /// it.
    /// </summary>
    private const string ELEVATION_KEY = "Software\\Classes\\CLSID";
    /// <summary>
    /// Final path segment appended to every key this class reads, writes or deletes.
    /// </summary>
    private const string ELEVATION = "Elevation";
    /// <summary>
    /// The one NativeRegistry.DeleteKey return value that DeleteStoredKeys treats as a failure; any
    /// other return value is not reported.
    /// </summary>
    private const int ERROR_ACCESS_DENIED = 5;

    /// <summary>
    /// Hive handle passed to NativeRegistry.DeleteKey for the per-machine deletions; the other
    /// methods name hives through RegHive instead.
    /// </summary>
    public static nuint LocalMachineKey = new UIntPtr(2147483650u);
    /// <summary>
    /// Hive handle passed to NativeRegistry.DeleteKey for the per-user deletions.
    /// </summary>
    public static nuint CurrentUserKey = new UIntPtr(2147483649u);

    /// <summary>
    /// Store the key in the registry.
    /// </summary>
    /// <param name="subkey">The registry key where it will be stored.</param>
    /// <param name="key">The key to store the xml value.</param>
    /// <param name="storOptions">Whether the product is license per user, per machine or both.</param>
    /// <param name="b64Bit">Whether to store the key also in the 32 bit registry view when running as a 64 bit process.</param>
    /// <param name="strBaseRegistryPath">The base registry path where it will be stored.</param>
    /// <param name="bStoredUserKey">Output. Whether the key was stored in the Current User registry keys.</param>
    /// <param name="bStoredMachineKey">Output. Whether the key was stored in the Local Machine registry keys.</param>
    /// <param name="strErrors">Output. Error detected.</param>
    /// <returns>Whether the save operation was successful.</returns>
    static public bool StoreKeys(string subkey, string key, QlmLicenseLib.EStoreKeysOptions storOptions, bool b64Bit, string strBaseRegistryPath, out bool bStoredUserKey, out bool bStoredMachineKey, out string strErrors)
    {
        // Never changes from true, so each "flag | bRet" below simply sets that flag to true after
        // a successful write.
        bool bRet = true;
        // Both outputs start false and become true when at least one write to that hive succeeds;
        // a later exception in the same hive resets them to false.
        bStoredUserKey = false;
        bStoredMachineKey = false;
        strErrors = string.Empty;

        string strSubKey;
        // Create Elevation key


        if (string.IsNullOrEmpty(strBaseRegistryPath))
        {
            // Path.Combine inserts the Windows separator: subkey "Acme" gives
            // "Software\Classes\CLSID\Acme", and the next step makes it
            // "Software\Classes\CLSID\Acme\Elevation". If subkey is itself rooted, Path.Combine
            // discards the left part.
            strSubKey = Path.Combine(ELEVATION_KEY, subkey);
        }
        else
        {
            strSubKey = Path.Combine(strBaseRegistryPath, subkey);
        }

        strSubKey = Path.Combine(strSubKey, ELEVATION);

        // Bit test, so the per-user and per-machine options can both apply, and then both hives
        // are written in turn.
        if ((storOptions & QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerUser) == QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerUser)
        {
            // Create registry key
            try
            {
                // The first write uses the managed registry API in the process's default view. A
                // failure is only logged and leaves the flag false; the extra view writes below
                // still run.
                if (!QlmLicenseLib.IsRegistryKey.SetValue(Microsoft.Win32.Registry.CurrentUser, strSubKey, string.Empty, key))
                {
                    LogRegistryEvent("Failed to write to Registry.CurrentUser.", strSubKey, strBaseRegistryPath, 230);
                }
                else
                    bStoredUserKey = bStoredUserKey | bRet;

                RegistryKey baseKey = Registry.CurrentUser.OpenSubKey(strSubKey);

                // A 64-bit process writes the 32-bit view only when b64Bit asks for it. A 32-bit
                // process always also writes the 64-bit view, so the value is visible to readers
                // of either bitness.
                if (isRunningIn64BitProcess())
                {
                    if (b64Bit)
                    {
                        string registrySubKey;

                        if (!string.IsNullOrEmpty(strBaseRegistryPath))
                        {
                            // With a custom base path, every case-sensitive "Software" in the path
                            // gains a Wow6432Node segment: "Software\Acme\Prod\Elevation" becomes
                            // "Software\Wow6432Node\Acme\Prod\Elevation". The default CLSID path
                            // is used unchanged.
                            registrySubKey = strSubKey.Replace("Software", @"Software\Wow6432Node");
                        }
                        else
                        {
                            registrySubKey = strSubKey;
                        }

                        // Targets the 32-bit registry view explicitly through the WOW64_32Key
                        // access flag.
                        if (!NativeRegistry.TrySetStringValue(QlmLicenseLib.RegHive.HKEY_CURRENT_USER, registrySubKey, QlmLicenseLib.RegSAM.WOW64_32Key, string.Empty, key))
                        {
                            // Only this view failure and the outer exception add to strErrors; the
                            // other per-user failures are only logged.
                            strErrors = strErrors + string.Format("Error writing HKCU 32 bit registry entry {0}. Data: {1}", registrySubKey, key);
                            LogRegistryEvent(strErrors, registrySubKey, strBaseRegistryPath, 235);
                        }
                        else
                            bStoredUserKey = bStoredUserKey | bRet;
                    }
                }
                else
                {
                    // 32 bit process
                    try
                    {
                        // Writes the 64-bit view from a 32-bit process through the WOW64_64Key
                        // access flag.
                        if (!NativeRegistry.TrySetStringValue(QlmLicenseLib.RegHive.HKEY_CURRENT_USER, strSubKey, QlmLicenseLib.RegSAM.WOW64_64Key, string.Empty, key))
                            LogRegistryEvent("Failed to write 64 bit entries to Registry.CurrentUser.", strSubKey, strBaseRegistryPath, 240);
                        else
                            bStoredUserKey = bStoredUserKey | bRet;
                    }
                    catch (Exception exc)
                    {
                        // An exception from the 64-bit view write is only logged; it does not
                        // abort the per-user branch or reset its flag.
                        LogRegistryEvent(string.Format("Failed to write 64 bit entries to Registry.CurrentUser. Exception: {0}", exc.Message), strSubKey, strBaseRegistryPath, 241);
                    }
                }

            }
            catch (Exception saveexc)
            {
                // An exception anywhere else in the per-user branch marks the user write as
                // failed, even if an earlier write had succeeded.
                strErrors = strErrors + string.Format("Error storing data per user. Exception: {0}", saveexc.Message);
                LogRegistryEvent(strErrors, strSubKey, strBaseRegistryPath, 245);
                bStoredUserKey = false;
            }
        }

        // Repeats the per-user steps against HKLM. Writing there normally needs administrative
        // rights, so this branch can fail while the per-user one succeeds.
        if ((storOptions & QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerMachine) == QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerMachine)
        {
            // Create registry key
            try
            {
                // Per Machine
                if (!QlmLicenseLib.IsRegistryKey.SetValue(Microsoft.Win32.Registry.LocalMachine, strSubKey, string.Empty, key))
                {
                    LogRegistryEvent("Failed to write to Registry.LocalMachine.", strSubKey, strBaseRegistryPath, 250);
                }
                else
                    bStoredMachineKey = bStoredMachineKey | bRet;

                // Same view rule as the per-user branch: the 32-bit view only on request in a
                // 64-bit process, and always the 64-bit view in a 32-bit process.
                if (isRunningIn64BitProcess())
                {
                    if (b64Bit)
                    {
                        string registrySubKey;

                        if (!string.IsNullOrEmpty(strBaseRegistryPath))
                        {
                            // Same Wow6432Node rewrite as for the current user, applied only when
                            // a base path was given.
                            registrySubKey = strSubKey.Replace("Software", @"Software\Wow6432Node");
                        }
                        else
                        {
                            registrySubKey = strSubKey;
                        }

                        if (!NativeRegistry.TrySetStringValue(QlmLicenseLib.RegHive.HKEY_LOCAL_MACHINE, registrySubKey, QlmLicenseLib.RegSAM.WOW64_32Key, string.Empty, key))
                        {
                            strErrors = strErrors + string.Format("Error writing HKLM 32 bit registry entry {0}. Data: {1}", registrySubKey, key);
                            LogRegistryEvent(strErrors, registrySubKey, strBaseRegistryPath, 255);
                        }
                        else
                            bStoredMachineKey = bStoredMachineKey | bRet;
                    }
                }
                else
                {
                    // 32 bit process
                    try
                    {
                        // Writes the HKLM 64-bit view from a 32-bit process; an exception here is
                        // logged only.
                        if (!NativeRegistry.TrySetStringValue(QlmLicenseLib.RegHive.HKEY_LOCAL_MACHINE, strSubKey, QlmLicenseLib.RegSAM.WOW64_64Key, string.Empty, key))
                            LogRegistryEvent("Failed to write 64 bit entries to Registry.LocalMachine.", strSubKey, strBaseRegistryPath, 260);
                        else
                            bStoredMachineKey = bStoredMachineKey | bRet;
                    }
                    catch (Exception exc)
                    {
                        LogRegistryEvent(string.Format("Failed to write 64 bit entries to Registry.LocalMachine. Exception: {0}", exc.Message), strSubKey, strBaseRegistryPath, 261);
                    }
                }
            }
            catch (Exception saveexc)
            {
                // An exception elsewhere in the machine branch clears bStoredMachineKey, whatever
                // had succeeded before it.
                strErrors = strErrors + string.Format("Error storing data per machine. Exception: {0}", saveexc.Message);
                LogRegistryEvent(strErrors, strSubKey, strBaseRegistryPath, 265);
                bStoredMachineKey = false;
            }
        }

        // True when either hive got at least one successful write: HKCU written but HKLM denied
        // still returns true, with bStoredMachineKey false.
        bool bResult = bStoredUserKey | bStoredMachineKey;
        return bResult;
    }

    /// <summary>
    /// Store a value in the registry without logging individual failures.
    /// </summary>
    /// <param name="subkey">The registry key, usually based on the product short name.</param>
    /// <param name="key">The value to store.</param>
    /// <param name="storOptions">How to store the information. Per user, per machine, or both.</param>
    /// <param name="strBaseRegistryPath">The base registry path where the registry key will be stored.</param>
    /// <param name="bStoredUserKey">Output. Whether the key was stored in the Current User registry keys.</param>
    /// <param name="bStoredMachineKey">Output. Whether the key was stored in the Local Machine registry keys.</param>
    /// <param name="strErrors">Output. Error detected.</param>
    /// <returns>Whether the operation was successful.</returns>
    static public bool StoreKeysSilently(string subkey, string key, QlmLicenseLib.EStoreKeysOptions storOptions, string strBaseRegistryPath, out bool bStoredUserKey, out bool bStoredMachineKey, out string strErrors)
    {
        // Unlike StoreKeys, the output flags start true and only an exception clears them; a write
        // call that merely returns false still counts as success.
        bool bRet = true;
        bStoredUserKey = true;
        bStoredMachineKey = true;
        strErrors = string.Empty;
        // Builds the same Elevation path as StoreKeys, so both methods address the same key.
        string strSubKey = string.Empty;


        if (string.IsNullOrEmpty(strBaseRegistryPath))
        {
            strSubKey = Path.Combine(ELEVATION_KEY, subkey);
        }
        else
        {
            strSubKey = Path.Combine(strBaseRegistryPath, subkey);
        }

        strSubKey = Path.Combine(strSubKey, ELEVATION);

        if ((storOptions & QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerUser) == QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerUser)
        {
            // Create registry key

            try
            {
                // The return value is ignored. The second write below always targets the 32-bit
                // view through WOW64_32Key, whatever the process bitness, with the same path and
                // no Wow6432Node rewrite.
                QlmLicenseLib.IsRegistryKey.SetValue(Microsoft.Win32.Registry.CurrentUser, strSubKey, string.Empty, key);

                // Registry
                NativeRegistry.TrySetStringValue(QlmLicenseLib.RegHive.HKEY_CURRENT_USER, strSubKey, QlmLicenseLib.RegSAM.WOW64_32Key, string.Empty, key);
            }
            catch (Exception)
            {
                // A failure in either hive makes the whole call return false, unlike StoreKeys,
                // which succeeds if any write did.
                strErrors = strErrors + string.Format("Error storing data per user.");
                bRet = false;
                bStoredUserKey = false;
            }

        }

        if ((storOptions & QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerMachine) == QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerMachine)
        {
            try
            {
                // The same pair of writes as the per-user branch, against HKLM; again, only
                // exceptions count as failure.
                QlmLicenseLib.IsRegistryKey.SetValue(Microsoft.Win32.Registry.LocalMachine, strSubKey, string.Empty, key);

                // Registry
                NativeRegistry.TrySetStringValue(QlmLicenseLib.RegHive.HKEY_LOCAL_MACHINE, strSubKey, QlmLicenseLib.RegSAM.WOW64_32Key, string.Empty, key);
            }
            catch (Exception exc)
            {
                strErrors = strErrors + string.Format("Error storing data per machine.", exc.Message);
                bRet = false;
                bStoredMachineKey = false;
            }
        }

        // Per-user and per-machine exceptions both clear bRet, so true means no branch threw.
        return bRet;
    }

    /// <summary>
    /// Read the stored value, looking in the current user keys first.
    /// </summary>
    /// <param name="strKey">The registry key from where to retrieve it, usually based on the product short name.</param>
    /// <param name="strBaseRegistryPath">The base registry path where the registry key is stored.</param>
    /// <returns>The value that was stored in the registry.</returns>
    static public string ReadValue(string strKey, string strBaseRegistryPath)
    {
        // Searches the current user first; ReadValueAcrossViews holds the full fallback order.
        string strResult = ReadValueAcrossViews(strKey, false, strBaseRegistryPath);
        return strResult;
    }

    /// <summary>
    /// Read the stored value from the local machine and current user keys, in all registry views.
    /// </summary>
    /// <param name="strKey">The registry key from where to retrieve it, usually based on the product short name.</param>
    /// <param name="bReadLocalMachineFirst">Whether to look in the local machine keys before the current user keys.</param>
    /// <param name="strBaseRegistryPath">The base registry path where the registry key is stored.</param>
    /// <returns>The value that was stored in the registry.</returns>
    static public string ReadValueAcrossViews(string strKey, bool bReadLocalMachineFirst, string strBaseRegistryPath)
    {
        // An empty string means not found; the first non-empty value stops the search.
        string strResult = string.Empty;

        try
        {
            string strSubKey = string.Empty;


            if (string.IsNullOrEmpty(strBaseRegistryPath))
            {
                strSubKey = Path.Combine(ELEVATION_KEY, strKey);
            }
            else
            {
                strSubKey = Path.Combine(strBaseRegistryPath, strKey);
            }

            // Same path layout as the writers: base or CLSID root, subkey, then Elevation.
            strSubKey = Path.Combine(strSubKey, ELEVATION);

            // With bReadLocalMachineFirst true the order is HKLM default view, HKLM other view,
            // HKCU default view, HKCU other view; with false the two hives swap. After the try, a
            // 32-bit process gets one more pass over the 64-bit view.
            if (bReadLocalMachineFirst)
            {
                // Reads the default view of the running process; an empty or null result moves on
                // to the next step.
                strResult = QlmLicenseLib.IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.LocalMachine, strSubKey, string.Empty);

                if (string.IsNullOrEmpty(strResult))
                {
                    LogRegistryEvent("Did not find data in registry key local machine.", strSubKey, strBaseRegistryPath, 5);

                    // A 32-bit process checks the 64-bit view through ReadWow6432Value, and a
                    // 64-bit process checks the 32-bit view through ReadWow6464Value, so together
                    // with the default read both views of the hive are covered.
                    if (isRunningIn32BitProcess())
                    {
                        LogRegistryEvent("Detected 32 bit process on 64 bit OS. Looking for key in WOW6432 keys.", strSubKey, strBaseRegistryPath, 10);
                        strResult = ReadWow6432Value(strKey, true, strBaseRegistryPath);
                    }
                    else
                    {
                        LogRegistryEvent("Detected 64 bit process on 64 bit OS. Looking for key in WOW6464 keys.", strSubKey, strBaseRegistryPath, 130);
                        strResult = ReadWow6464Value(strKey, true, strBaseRegistryPath);
                    }

                    // The search moves to HKCU only after both HKLM views are empty.
                    if (string.IsNullOrEmpty(strResult))
                    {
                        // Fall back to current user
                        strResult = QlmLicenseLib.IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.CurrentUser, strSubKey, string.Empty);

                        if (string.IsNullOrEmpty(strResult))
                        {
                            LogRegistryEvent("Did not find data in registry key current user.", strSubKey, strBaseRegistryPath, 15);

                            if (isRunningIn32BitProcess())
                            {
                                LogRegistryEvent("Detected 32 bit process on 64 bit OS. Looking for key in WOW6432 keys.", strSubKey, strBaseRegistryPath, 20);
                                // Passing false selects HKCU inside ReadRegistryView.
                                strResult = ReadWow6432Value(strKey, false, strBaseRegistryPath);
                            }
                            else
                            {
                                LogRegistryEvent("Detected 64 bit process on 64 bit OS. Looking for key in WOW6464 keys.", strSubKey, strBaseRegistryPath, 130);
                                strResult = ReadWow6464Value(strKey, false, strBaseRegistryPath);
                            }
                        }
                        else
                            LogRegistryEvent("Found registry key current user.", strSubKey, strBaseRegistryPath, 25);
                    }
                }
                else
                {
                    LogRegistryEvent("Found registry key local machine.", strSubKey, strBaseRegistryPath, 30);
                }

            }
            else
            {
                // Order used by ReadValue: HKCU first.
                strResult = QlmLicenseLib.IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.CurrentUser, strSubKey, string.Empty);

                if (string.IsNullOrEmpty(strResult))
                {
                    LogRegistryEvent("Did not find data in registry key current user.", strSubKey, strBaseRegistryPath, 35);

                    if (isRunningIn32BitProcess())
                    {
                        LogRegistryEvent("Detected 32 bit process on 64 bit OS. Looking for key in WOW6432 keys.", strSubKey, strBaseRegistryPath, 40);
                        strResult = ReadWow6432Value(strKey, false, strBaseRegistryPath);
                    }
                    else
                    {
                        LogRegistryEvent("Detected 64 bit process on 64 bit OS. Looking for key in WOW6464 keys.", strSubKey, strBaseRegistryPath, 135);
                        strResult = ReadWow6464Value(strKey, false, strBaseRegistryPath);
                    }

                    // Both HKCU views were empty, so the search moves to HKLM.
                    if (string.IsNullOrEmpty(strResult))
                    {
                        // Fall back to local machine
                        strResult = QlmLicenseLib.IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.LocalMachine, strSubKey, string.Empty);

                        if (string.IsNullOrEmpty(strResult))
                        {
                            LogRegistryEvent("Did not find data in registry key local machine.", strSubKey, strBaseRegistryPath, 45);

                            if (isRunningIn32BitProcess())
                            {
                                LogRegistryEvent("Detected 32 bit process on 64 bit OS. Looking for key in WOW6432 keys.", strSubKey, strBaseRegistryPath, 50);
                                // Passing true selects HKLM inside ReadRegistryView.
                                strResult = ReadWow6432Value(strKey, true, strBaseRegistryPath);
                            }
                            else
                            {
                                LogRegistryEvent("Detected 64 bit process on 64 bit OS. Looking for key in WOW6464 keys.", strSubKey, strBaseRegistryPath, 140);
                                strResult = ReadWow6464Value(strKey, true, strBaseRegistryPath);
                            }
                        }
                        else
                            LogRegistryEvent("Found key in LocalMachine 64 bit.", strSubKey, strBaseRegistryPath, 185);
                    }
                }
                else
                {
                    LogRegistryEvent("Found registry key current user.", strSubKey, strBaseRegistryPath, 55);
                }
            }
        }
        catch
        {
        }

        // Runs after the try even if it threw, but only in a 32-bit process. It searches the
        // 64-bit view of both hives again in the requested order, so a 32-bit caller gets one more
        // chance at a value stored only there.
        if (string.IsNullOrEmpty(strResult) && isRunningIn32BitProcess())
        {
            LogRegistryEvent("Detected 32 bit process on 64 bit OS. Looking for key in WOW6432 keys.", string.Empty, strBaseRegistryPath, 66);
            strResult = ReadWow32Value(strKey, bReadLocalMachineFirst, strBaseRegistryPath);
        }

        return strResult;
    }

    /// <summary>
    /// Reads the default value from the 64-bit registry view of both hives, in the order
    /// bReadLocalMachineFirst selects, and returns the first non-empty one or an empty string;
    /// exceptions are swallowed. ReadValueAcrossViews calls it as a last resort for 32-bit
    /// processes.
    /// </summary>
    static public string ReadWow32Value(string subkey, bool bReadLocalMachineFirst, string strBaseRegistryPath)
    {
        string strResult = string.Empty;

        // An empty value name addresses the key's default value, the one the writers store.
        const string VALUENAME = "";

        try
        {
            string strSubKey = string.Empty;


            if (string.IsNullOrEmpty(strBaseRegistryPath))
            {
                strSubKey = Path.Combine(ELEVATION_KEY, subkey);
            }
            else
            {
                strSubKey = Path.Combine(strBaseRegistryPath, subkey);
            }

            strSubKey = Path.Combine(strSubKey, ELEVATION);

            if (bReadLocalMachineFirst)
            {
                strResult = NativeRegistry.ReadValueFrom64BitView(QlmLicenseLib.RegHive.HKEY_LOCAL_MACHINE, strSubKey, VALUENAME);

                // HKLM had nothing in the 64-bit view, so the same view of HKCU is tried.
                if (string.IsNullOrEmpty(strResult))
                {
                    LogRegistryEvent("Did not find data in registry key local machine (32bit).", strSubKey, strBaseRegistryPath, 65);
                    strResult = NativeRegistry.ReadValueFrom64BitView(QlmLicenseLib.RegHive.HKEY_CURRENT_USER, strSubKey, VALUENAME);

                    if (string.IsNullOrEmpty(strResult))
                    {
                        LogRegistryEvent("Did not find data in registry key current user (32bit).", strSubKey, strBaseRegistryPath, 70);
                    }
                    else
                        LogRegistryEvent("Found registry key current user (32bit)(0).", strSubKey, strBaseRegistryPath, 75);
                }
                else
                    LogRegistryEvent("Found registry key local machine (32bit).", strSubKey, strBaseRegistryPath, 80);
            }
            else
            {
                strResult = NativeRegistry.ReadValueFrom64BitView(QlmLicenseLib.RegHive.HKEY_CURRENT_USER, strSubKey, VALUENAME);

                // HKCU had nothing in the 64-bit view, so the same view of HKLM is tried.
                if (string.IsNullOrEmpty(strResult))
                {
                    LogRegistryEvent("Did not find data in registry key current user (32 bit).", strSubKey, strBaseRegistryPath, 85);
                    strResult = NativeRegistry.ReadValueFrom64BitView(QlmLicenseLib.RegHive.HKEY_LOCAL_MACHINE, strSubKey, VALUENAME);

                    if (string.IsNullOrEmpty(strResult))
                    {
                        LogRegistryEvent("Did not find data in registry key local machine (32 bit).", strSubKey, strBaseRegistryPath, 90);
                    }
                    else
                        LogRegistryEvent("Found registry key local machine (32bit).", strSubKey, strBaseRegistryPath, 95);
                }
                else
                    LogRegistryEvent("Found registry key current user (32bit)(1).", strSubKey, strBaseRegistryPath, 100);
            }
        }
        catch
        {
        }


        return strResult;
    }

    /// <summary>
    /// Reads one hive from the 64-bit view (bWow6432 true in ReadRegistryView); bReadLocalMachine
    /// true picks HKLM, false picks HKCU.
    /// </summary>
    static public string ReadWow6432Value(string subkey, bool bReadLocalMachine, string strBaseRegistryPath)
    {
        string strResult = ReadRegistryView(subkey, bReadLocalMachine, strBaseRegistryPath, true);
        return strResult;
    }

    /// <summary>
    /// Reads one hive from the 32-bit view (bWow6432 false in ReadRegistryView); bReadLocalMachine
    /// true picks HKLM, false picks HKCU.
    /// </summary>
    static public string ReadWow6464Value(string subkey, bool bReadLocalMachine, string strBaseRegistryPath)
    {
        string strResult = ReadRegistryView(subkey, bReadLocalMachine, strBaseRegistryPath, false);
        return strResult;
    }

    /// <summary>
    /// Reads the default value of the built path from a single hive in one explicit view: bWow6432
    /// true reads the 64-bit view, false the 32-bit view. For HKCU an empty result is read again
    /// from the 32-bit view. Exceptions are written to the console and yield an empty string.
    /// </summary>
    static public string ReadRegistryView(string subkey, bool bReadLocalMachine, string strBaseRegistryPath, bool bWow6432)
    {
        string strResult = string.Empty;

        const string VALUENAME = "";


        try
        {
            string strSubKey = string.Empty;


            if (string.IsNullOrEmpty(strBaseRegistryPath))
            {
                strSubKey = Path.Combine(ELEVATION_KEY, subkey);
            }
            else
            {
                strSubKey = Path.Combine(strBaseRegistryPath, subkey);
            }

            strSubKey = Path.Combine(strSubKey, ELEVATION);

            if (bReadLocalMachine)
            {
                if (bWow6432)
                    strResult = NativeRegistry.ReadValueFrom64BitView(QlmLicenseLib.RegHive.HKEY_LOCAL_MACHINE, strSubKey, VALUENAME);
                else
                    strResult = NativeRegistry.ReadValueFrom32BitView(QlmLicenseLib.RegHive.HKEY_LOCAL_MACHINE, strSubKey, VALUENAME);

                // The log text says 32bit whichever view was read.
                if (string.IsNullOrEmpty(strResult))
                {
                    LogRegistryEvent("Did not find data in registry key local machine (32bit).", strSubKey, strBaseRegistryPath, 105);
                }
                else
                    LogRegistryEvent("Found registry key local machine (32bit).", strSubKey, strBaseRegistryPath, 110);

            }
            else
            {
                if (bWow6432)
                    strResult = NativeRegistry.ReadValueFrom64BitView(QlmLicenseLib.RegHive.HKEY_CURRENT_USER, strSubKey, VALUENAME);
                else
                    strResult = NativeRegistry.ReadValueFrom32BitView(QlmLicenseLib.RegHive.HKEY_CURRENT_USER, strSubKey, VALUENAME);


                // With bWow6432 true this adds the 32-bit view as a fallback for HKCU; with false
                // it repeats the same 32-bit read.
                if (string.IsNullOrEmpty(strResult))
                {
                    strResult = NativeRegistry.ReadValueFrom32BitView(QlmLicenseLib.RegHive.HKEY_CURRENT_USER, strSubKey, VALUENAME);
                }

                if (string.IsNullOrEmpty(strResult))
                {
                    LogRegistryEvent("Did not find data in registry key current user (32 bit).", strSubKey, strBaseRegistryPath, 115);
                }
                else
                    LogRegistryEvent("Found registry key current user (32bit)(2).", strSubKey, strBaseRegistryPath, 120);
            }
        }
        catch (Exception exc)
        {
            System.Console.WriteLine(exc.Message);
        }


        return strResult;
    }



    /// <summary>
    /// Deletes the Elevation key built from subkey and base path in the hives that storOptions
    /// selects, in both registry views. A 64-bit process deletes natively in the 32-bit and 64-bit
    /// views; a 32-bit process deletes through the managed API in its own view and natively in the
    /// 64-bit view. Only an access-denied return or an exception adds to strErrors; every step runs
    /// even after an earlier one failed.
    /// </summary>
    static public bool DeleteStoredKeys(string subkey, string strBaseRegistryPath, QlmLicenseLib.EStoreKeysOptions storOptions, out string strErrors)
    {
        bool bRes = true;
        strErrors = string.Empty;
        string strSubKey = string.Empty;

        if (string.IsNullOrEmpty(strBaseRegistryPath))
        {
            strSubKey = Path.Combine(ELEVATION_KEY, subkey);
        }
        else
        {
            strSubKey = Path.Combine(strBaseRegistryPath, subkey);
        }


        strSubKey = Path.Combine(strSubKey, ELEVATION);

        if ((storOptions & QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerUser) == QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerUser)
        {
            try
            {
                if (isRunningIn64BitProcess())
                {
                    long lHresult = 0;

                    try
                    {
                        // The assignment keeps the return code for the message. Any value other
                        // than ERROR_ACCESS_DENIED, including other error codes, is not treated as
                        // a failure.
                        if ((lHresult = NativeRegistry.DeleteKey(CurrentUserKey, strSubKey, QlmLicenseLib.RegSAM.WOW64_32Key)) == ERROR_ACCESS_DENIED)
                        {
                            string strErr = string.Format("Error deleting per user WOW64_32Key on 64 bit OS. Error: {0}. ", lHresult);
                            strErrors = strErrors + strErr;
                            LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 205); 
                            bRes = false;
                        }
                    }
                    catch (Exception exc)
                    {
                        string strErr = string.Format("Error deleting per user WOW64_32Key on 64 bit OS. Exception: {0}. ", exc.Message);
                        strErrors = strErrors + strErr;
                        LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 145); 
                        bRes = false;
                    }

                    // Runs whatever the previous step returned, so both views are always
                    // attempted.
                    try
                    {
                        if ((lHresult = NativeRegistry.DeleteKey(CurrentUserKey, strSubKey, QlmLicenseLib.RegSAM.WOW64_64Key)) == ERROR_ACCESS_DENIED)
                        {
                            string strErr = string.Format("Error deleting per user WOW64_64Key on 64 bit OS. Error: {0}. ", lHresult);
                            strErrors = strErrors + strErr;
                            LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 210); 
                            bRes = false;
                        }
                    }
                    catch (Exception exc)
                    {
                        string strErr = string.Format("Error deleting per user WOW64_64Key on 64 bit OS. Exception: {0}. ", exc.Message);
                        strErrors = strErrors + strErr;
                        LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 150); 
                        bRes = false;
                    }
                }
                else
                {
                    // 32 bit process
                    // Per user
                    try
                    {
                        // Managed delete in the 32-bit process's own view; an exception is logged
                        // and the native 64-bit delete below still runs.
                        QlmLicenseLib.IsRegistryKey.DeleteKey(Microsoft.Win32.Registry.CurrentUser, strSubKey);
                    }
                    catch (Exception exc)
                    {
                        string strErr = string.Format("Error deleting per user key on 32 bit OS. Exception: {0}. ", exc.Message);
                        strErrors = strErrors + strErr;
                        LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 155); 
                        bRes = false;
                    }

                    // For 32 bit process in 64 bit OS, delete key in 64 bits area
                    try
                    {
                        long lResult = 0;

                        // Reaches the 64-bit view, which a 32-bit process does not see through the
                        // managed call above.
                        if ((lResult = NativeRegistry.DeleteKey(CurrentUserKey, strSubKey, QlmLicenseLib.RegSAM.WOW64_64Key)) == ERROR_ACCESS_DENIED)
                        {
                            string strErr = string.Format("Error deleting per user WOW64_64Key for 32 bit app. Error: {0}. ", lResult);
                            strErrors = strErrors + strErr;
                            LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 210); 
                            bRes = false;
                        }
                    }
                    catch (Exception exc)
                    {
                        string strErr = string.Format("Error deleting per machine WOW64_64Key for 32 bit app. Exception: {0}. ", exc.Message);
                        strErrors = strErrors + strErr;
                        LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 190); 
                        bRes = false;
                    }
                }
            }
            catch (Exception exc)
            {
                // Catches anything the inner try blocks did not, logging it and adding it to
                // strErrors.
                string strErr = string.Format("Error deleting per user key. Exception: {0}. ", exc.Message);
                strErrors = strErrors + strErr;
                LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 175); 
            }
        }

        if ((storOptions & QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerMachine) == QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerMachine)
        {
            try
            {
                if (isRunningIn64BitProcess())
                {

                    long lHresult = 0;
                    try
                    {
                        // The same pair of native deletions as the per-user branch, with the
                        // machine hive handle. Deleting under HKLM normally needs administrative
                        // rights, so access denied is the expected failure here.
                        if ((lHresult = NativeRegistry.DeleteKey(LocalMachineKey, strSubKey, QlmLicenseLib.RegSAM.WOW64_32Key)) == ERROR_ACCESS_DENIED)
                        {
                            string strErr = string.Format("Error deleting per machine WOW64_32Key on 64 bit OS. Error: {0}. ", lHresult);
                            strErrors = strErrors + strErr;
                            LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 215); 
                            bRes = false;
                        }
                    }
                    catch (Exception exc)
                    {
                        string strErr = string.Format("Error deleting per machine WOW64_32Key on 64 bit OS. Exception: {0}. ", exc.Message);
                        strErrors = strErrors + strErr;
                        LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 160); 
                        bRes = false;
                    }

                    try
                    {
                        if ((lHresult = NativeRegistry.DeleteKey(LocalMachineKey, strSubKey, QlmLicenseLib.RegSAM.WOW64_64Key)) == ERROR_ACCESS_DENIED)
                        {
                            string strErr = string.Format("Error deleting per machine WOW64_64Key on 64 bit OS. Error: {0}. ", lHresult);
                            strErrors = strErrors + strErr;
                            LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 220); 
                            bRes = false;
                        }
                    }
                    catch (Exception exc)
                    {
                        string strErr = string.Format("Error deleting per machine WOW64_64Key on 64 bit OS. Exception: {0}. ", exc.Message);
                        strErrors = strErrors + strErr;
                        LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 165); 
                        bRes = false;
                    }
                }
                else
                {
                    // 32 bit process
                    // Per machine
                    try
                    {
                        // Managed delete of HKLM in the 32-bit process's own view.
                        QlmLicenseLib.IsRegistryKey.DeleteKey(Microsoft.Win32.Registry.LocalMachine, strSubKey);
                    }
                    catch (Exception exc)
                    {
                        string strErr = string.Format("Error deleting per machine key on 64 bit OS. Exception: {0}. ", exc.Message);
                        strErrors = strErrors + strErr;
                        LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 170); 
                        bRes = false;
                    }

                    // For 32 bit process in 64 bit OS, delete key in 64 bits area
                    try
                    {
                        long lResult = 0;

                        // Native delete in the HKLM 64-bit view for a 32-bit process.
                        if ((lResult = NativeRegistry.DeleteKey(LocalMachineKey, strSubKey, QlmLicenseLib.RegSAM.WOW64_64Key)) == ERROR_ACCESS_DENIED)
                        {
                            string strErr = string.Format("Error deleting per machine WOW64_64Key for 32 bit app. Error: {0}. ", lResult);
                            strErrors = strErrors + strErr;
                            LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 220);
                            bRes = false;
                        }
                    }
                    catch (Exception exc)
                    {
                        string strErr = string.Format("Error deleting per machine WOW64_64Key on 64 bit OS. Exception: {0}. ", exc.Message);
                        strErrors = strErrors + strErr;
                        LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 195); 
                        bRes = false;
                    }
                }
            }
            catch (Exception exc)
            {
                string strErr = string.Format("Error deleting per machine key. Exception: {0}. ", exc.Message);
                strErrors = strErrors + strErr;
                LogRegistryEvent(strErr, strSubKey, strBaseRegistryPath, 180); 
                bRes = false;
            }
        }


        // False if any step above recorded a failure; strErrors then holds one message per
        // failure, in the order they occurred.
        return bRes;
    }


    /// <summary>
    /// True when pointers are 4 bytes (UIntPtr.Size 4). It checks only the pointer size of the
    /// process, not the bitness of the operating system.
    /// </summary>
    static private bool isRunningIn32BitProcess()
    {
        if (UIntPtr.Size >= 8)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Exact complement of isRunningIn32BitProcess: a UIntPtr.Size of 8 returns true.
    /// </summary>
    static private bool isRunningIn64BitProcess()
    {
        if (UIntPtr.Size >= 8)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Writes an Information entry under the source IsRegistryStore with the message and the full
    /// key path, passing lEventID through as the event ID. Both branches format the same text, so
    /// strBaseRegistryPath does not change what is logged.
    /// </summary>
    static private void LogRegistryEvent(string strMessage, string strSubKey, string strBaseRegistryPath, int lEventID)
    {
        if (string.IsNullOrEmpty(strBaseRegistryPath))
        {
            QlmLicenseLib.QlmLicense.LogEvent(EventLogEntryType.Information, lEventID, LOG_SOURCE, string.Format("{0} - Registry Path: {1}", strMessage, strSubKey));
        }
        else
        {
            QlmLicenseLib.QlmLicense.LogEvent(EventLogEntryType.Information, lEventID, LOG_SOURCE, string.Format("{0} - Registry Path: {1}", strMessage, strSubKey));
        }
    }
}
#pragma warning disable CA1416
