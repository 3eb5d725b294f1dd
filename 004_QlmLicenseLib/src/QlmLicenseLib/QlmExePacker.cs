/*
 * Appends byte blocks to the end of an existing file and reads them back from the end. Each
 * AddData call writes the data, then its length as a 4-byte int, then a running count, then an
 * 8-byte marker chosen by the constructor's eval flag. ReadData walks these trailers backward from
 * the end, using streamOffset to resume where an earlier call stopped, and falls back to
 * SearchPattern when the expected marker is missing. The keyed overloads pass data through
 * IsLangResource with the key on the way in and out.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using QlmServerUtils;

namespace QlmLicenseLib
{
    public class QlmExePacker : IDisposable
    {
        public const int GENERIC_WRITE = 1073741824;
        public const int FILE_SHARE_DELETE = 4;
        public const int FILE_SHARE_WRITE = 2;
        public const int FILE_SHARE_READ = 1;
        public const int OPEN_ALWAYS = 4;
        private Stream packedStream;
        /// <summary>
        /// Running count written into each block's trailer; it starts at zero for each new packer
        /// instance.
        /// </summary>
        private int dataCount;
        /// <summary>
        /// Marker that AddData writes; reading accepts either of the two static markers.
        /// </summary>
        private byte[] currentMagicNumber;
        private static byte[] magicNumber = new byte[] { 68, 97, 108, 101, 107, 76, 117, 99 };
        private static byte[] evalMagicNumber = new byte[] { 67, 98, 109, 98, 106, 65, 115, 97 };
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateFileW([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(UnmanagedType.LPWStr)] string lpFileName, uint dwDesiredAccess, uint dwShareMode, [System.Runtime.InteropServices.InAttribute()] IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, [System.Runtime.InteropServices.InAttribute()] IntPtr hTemplateFile);
        public QlmExePacker(String filename, bool eval, bool openReadonly)
        {
            // FileShare.Read lets other readers open the file but blocks writers while this packer
            // holds it; with openReadonly set, AddData's writes throw NotSupportedException.
            packedStream = File.Open(filename, FileMode.Open, (openReadonly) ? FileAccess.Read : FileAccess.ReadWrite, FileShare.Read);
            if (eval)
            {
                currentMagicNumber = evalMagicNumber;
            }
            else
            {
                currentMagicNumber = magicNumber;
            }
        }
        /// <summary>
        /// Steps back over index+1 trailers, starting streamOffset bytes before the end, and
        /// returns the block reached last, so index 0 is the block just before streamOffset.
        /// Example: a 100-byte block appended to an 884-byte file ends at 1000; with streamOffset 0
        /// the marker is at 992, the count at 988, the length 100 at 984 and the data at 884, so
        /// streamOffset becomes 116 and the next call with index 0 reads the block before it.
        /// </summary>
        public byte[] ReadData(int index, ref long streamOffset, out bool eval)
        {
            byte[] mn_buf = new byte[magicNumber.Length];
            byte[] mo_buf = new byte[4];
            byte[] mp_buf = new byte[4];
            int len = 0;
            int i;

            eval = false;

            packedStream.Seek(0, SeekOrigin.End);
            packedStream.Seek(-streamOffset, SeekOrigin.Current);

            for (i = 0; i <= index; i++)
            {
                packedStream.Seek(-magicNumber.Length, SeekOrigin.Current);
                packedStream.Read(mn_buf, 0, magicNumber.Length);
                packedStream.Seek(-magicNumber.Length, SeekOrigin.Current);

                // When the trailer has neither marker, SearchPattern moves the stream to the last
                // marker in the whole file, regardless of streamOffset; if there is none, the read
                // ends with IndexOutOfRangeException.
                if (Memcmp(mn_buf, magicNumber) == false)
                {
                    if (Memcmp(mn_buf, evalMagicNumber))
                    {
                        eval = true;
                    }
                    else if (SearchPattern(mn_buf, out eval) == false)
                    {
                        throw new IndexOutOfRangeException();
                    }
                }

                // The two ints sit just before the marker: the count is reached first and read
                // past, then the length, which decides how far back the data starts.
                packedStream.Seek(-4, SeekOrigin.Current);
                packedStream.Read(mp_buf, 0, 4);
                packedStream.Seek(-4, SeekOrigin.Current);
                packedStream.Seek(-4, SeekOrigin.Current);
                packedStream.Read(mo_buf, 0, 4);
                packedStream.Seek(-4, SeekOrigin.Current);
                len = BitConverter.ToInt32(mo_buf, 0);
                packedStream.Seek(-len, SeekOrigin.Current);
            }

            var data = new byte[len];
            packedStream.Read(data, 0, len);
            packedStream.Seek(-len, SeekOrigin.Current);
            // Leaves the stream at the block's start and records that distance from the end so a
            // later call can continue backward.
            streamOffset = packedStream.Length - packedStream.Position;
            return data;
        }
        /// <summary>
        /// Does the same backward walk, then passes the block through IsLangResource.SetResource
        /// with the key; the keyed AddFile uses GetResource when writing.
        /// </summary>
        public byte[] ReadData(int index, string encryptionKey, ref long streamOffset, out bool eval)
        {
            eval = false;
            byte[] data = ReadData(index, ref streamOffset, out eval);
            if (data != null)
            {
                data = IsLangResource.SetResource(data, encryptionKey);
            }
            return data;
        }
        /// <summary>
        /// The 16-byte trailer follows the data, so readers can find each block by starting from
        /// the file's end.
        /// </summary>
        public void AddData(byte[] data)
        {
            packedStream.Seek(0, SeekOrigin.End);

            packedStream.Write(data, 0, data.Length);
            packedStream.Write(BitConverter.GetBytes(data.Length), 0, 4);
            packedStream.Write(BitConverter.GetBytes(dataCount), 0, 4);
            packedStream.Write(currentMagicNumber, 0, currentMagicNumber.Length);
            dataCount++;
        }
        public void AddFile(String filename, String encryptionKey)
        {
            var data = GetDataFromFile(filename);
            if (data != null)
            {
                // A null or empty key stores the file's bytes unchanged.
                if (string.IsNullOrEmpty(encryptionKey) == false)
                {
                    data = IsLangResource.GetResource(data, encryptionKey);
                }
                AddData(data);
            }
        }
        public void AddFile(String filename)
        {
            var data = GetDataFromFile(filename);
            if (data != null)
            {
                AddData(data);
            }
        }
        public void Dispose()
        {
            packedStream.Dispose();
        }
        /// <summary>
        /// Reads the whole file into one array; Convert.ToInt32 throws OverflowException for files
        /// longer than int.MaxValue bytes.
        /// </summary>
        byte[] GetDataFromFile(String filename)
        {
            FileStream stream = null;
            byte[] data = null;
            try
            {
                stream = File.OpenRead(filename);

                data = new byte[stream.Length];
                stream.Read(data, 0, System.Convert.ToInt32(stream.Length));
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return data;
        }
        /// <summary>
        /// Compares only the first mn.Length bytes, so buf must be at least that long.
        /// </summary>
        bool Memcmp(byte[] buf, byte[] mn)
        {
            for (var j = 0; j < mn.Length; j++)
            {
                if (buf[j] != mn[j])
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Scans backward from the end one byte at a time until either marker matches, leaving the
        /// stream at that marker's start, because the loop condition stops on found before another
        /// seek. eval reports which marker matched, and mn_buf is overwritten.
        /// </summary>
        bool SearchPattern(byte[] mn_buf, out bool eval)
        {
            int i;
            var found = false;
            eval = false;
            packedStream.Seek(0, SeekOrigin.End);
            for (i = 0; (found == false) && (i < packedStream.Length - magicNumber.Length); i++)
            {
                packedStream.Seek(-i, SeekOrigin.End);
                packedStream.Seek(-magicNumber.Length, SeekOrigin.Current);
                packedStream.Read(mn_buf, 0, magicNumber.Length);
                packedStream.Seek(-magicNumber.Length, SeekOrigin.Current);
                if (Memcmp(mn_buf, magicNumber))
                {
                    found = true;
                }
                else if (Memcmp(mn_buf, evalMagicNumber))
                {
                    found = true;
                    eval = true;
                }
            }
            return found;
        }
    }
    /// <summary>
    /// Carries the activation status and error message for a floating-license violation; both stay
    /// settable after construction, and the fixed Guid with ComVisible gives the type a stable COM
    /// identity.
    /// </summary>
    [ComVisible(true), Guid("54AD5651-9810-4B4E-8A4E-07B4ADEB2311"), DesignTimeVisible(false), ToolboxItem(false)]
    public class QlmFloatingLicenseViolationEventArgs : EventArgs, IQlmFloatingLicenseViolationEventArgs
    {
        QlmActivationStatus _status;
        String _errorMessage = String.Empty;
        
        public QlmFloatingLicenseViolationEventArgs(QlmActivationStatus _status, String errorMessage)
        {
            this._status = _status;
            this._errorMessage = errorMessage;
        }
        
        public QlmActivationStatus Status
        {
            set
            {
                _status = value;
            }
            
            get
            {
                return _status;
            }
        }
        
        public String ErrorMessage
        {
            set
            {
                _errorMessage = value;
            }
            
            get
            {
                return _errorMessage;
            }
        }
    }
}
