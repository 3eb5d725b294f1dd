/*
 * Appends data chunks to the end of a file and reads them back by walking backwards from the end.
 * AddData writes each chunk as its bytes, a 4-byte length, a 4-byte running index and one of two
 * marker arrays chosen in the constructor. ReadData undoes that layout in reverse and uses the
 * length field to jump to the previous chunk. The caller-held streamOffset carries the position
 * between calls, so successive reads can continue further back. Every method shares one open
 * stream, which Dispose closes.
 */
using System;
using System.IO;
using System.Text;

namespace QlmLicenseLib {
    public class QlmExePacker : IDisposable {
        // This is the flag we have added as a marker at the exe
        private static byte[] flag_byte1 = new byte[] { 
      ((byte) 0XBD), ((byte) 0x76), ((byte) 0xD3), ((byte) 0xF1), ((byte) 0X4A), ((byte) 0XCD), ((byte) 0x4D), ((byte) 0xA7), ((byte) 0XCD), ((byte) 0x67), 
      ((byte) 0x33), ((byte) 0X18), ((byte) 0XFD), ((byte) 0x62), ((byte) 0xD3), ((byte) 0x93), ((byte) 0X78), ((byte) 0x93), ((byte) 0XD7), 
      ((byte) 0x12) };
        // This is the flag we have added as a marker at the exe
        private static byte[] flag_byte2 = new byte[] { 
      ((byte) 0XBD), ((byte) 0xBC), ((byte) 0xD5), ((byte) 0x3A), ((byte) 0XDE), ((byte) 149), ((byte) 0xA2), ((byte) 0X82), ((byte) 0X96), ((byte) 0X35), 
      ((byte) 0x10), ((byte) 0x55), ((byte) 0x8B), ((byte) 200), ((byte) 0X34), ((byte) 0XF3), ((byte) 0X82), ((byte) 0x60), ((byte) 0xF8), ((byte) 0XDC), 
      ((byte) 0xE9), ((byte) 0X48) };
        public const int GENERIC_WRITE = 0x40000000;
        public const int FILE_SHARE_DELETE = 0x00000004;
        public const int FILE_SHARE_WRITE = 0x00000002;
        public const int FILE_SHARE_READ = 0x00000001;
        public const int OPEN_ALWAYS = 0x00000004;
        /// <summary>
        /// P/Invoke declaration of the Win32 CreateFileW function; the constants above are the
        /// matching Win32 access, share and creation-disposition values.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "CreateFileW")]
        public static extern IntPtr CreateFileW([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr), System.Runtime.InteropServices.In()] string lpFileName, uint dwDesiredAccess, uint dwShareMode,
            [System.Runtime.InteropServices.In()] IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, [System.Runtime.InteropServices.In()] IntPtr hTemplateFile);


        /// <summary>
        /// Single stream over the target file, opened by the constructor and used by every read and
        /// write until Dispose.
        /// </summary>
        Stream m_stream;
        /// <summary>
        /// Index written into each appended chunk; it starts at 0 for each instance and rises by
        /// one per AddData call.
        /// </summary>
        int m_index;
        /// <summary>
        /// Marker that AddData appends after each chunk: flag_byte2 when the constructor's eval is
        /// true, otherwise flag_byte1.
        /// </summary>
        byte[] m_flag_byte;

        public QlmExePacker(string filename, bool eval, bool openReadonly) {
            // FileMode.Open requires the file to already exist; FileShare.Read lets other handles
            // read but not write while this instance holds it.
            m_stream = File.Open(filename, FileMode.Open, openReadonly ? FileAccess.Read : FileAccess.ReadWrite,
                FileShare.Read); // If we wish not to share the file, set to 0.
            // Check the Exception help for a full list of exceptions that could be thrown
            if (eval) {
                m_flag_byte = flag_byte2;
            }
            else {
                m_flag_byte = flag_byte1;
            }
        }
        /// <summary>
        /// Reads the existing datachunck
        /// set EOF pointer to start of loaded data
        /// </summary>
        public byte[] ReadData(int index, ref long streamOffset, out bool eval) {
            eval = false;
            int curr_index = 0;
            int length = 0;
            // Read backwards for the flag, starting at the given offset from the end of the stream.
            byte[] mn, buf, ihd;
            buf = new byte[flag_byte1.Length];
            mn = new byte[4];
            ihd = new byte[4];
            // streamOffset counts bytes back from the end; 0 starts at the very end, and a value
            // returned by an earlier call starts just before the chunk that call read.
            m_stream.Seek(0, SeekOrigin.End);
            m_stream.Seek(-streamOffset, SeekOrigin.Current);
            // Runs index + 1 times, each pass stepping back over one whole chunk, so index 0
            // returns the chunk nearest the offset.
            while (curr_index <= index) {
                // Each read is followed by a seek back by the same amount, so the position ends at
                // the start of the field just inspected.
                m_stream.Seek(-flag_byte1.Length, SeekOrigin.Current);
                m_stream.Read(buf, 0, flag_byte1.Length);
                m_stream.Seek(-flag_byte1.Length, SeekOrigin.Current);
                if (IsEvalFlagPresent(buf, flag_byte1))
                {
                }
                else if (IsEvalFlagPresent(buf, flag_byte2))
                {
                    eval = true;
                }
                else if (IsLicensedFlagPresent(buf, out eval))
                {
                }
                else
                    throw new Exception("invalid flag");
                // Fields before the marker come in reverse of the order AddData wrote them: first
                // the 4-byte index, then the 4-byte length.
                m_stream.Seek(-4, SeekOrigin.Current);
                m_stream.Read(ihd, 0, 4);
                m_stream.Seek(-4, SeekOrigin.Current);
                m_stream.Seek(-4, SeekOrigin.Current);
                m_stream.Read(mn, 0, 4);
                m_stream.Seek(-4, SeekOrigin.Current);
                length = BitConverter.ToInt32(mn, 0);
                // Rejects a length that would seek before the start of the stream.
                if (length < 0 || length > m_stream.Position)
                    throw new Exception("invalid length");
                m_stream.Seek(-length, SeekOrigin.Current);
                curr_index++;
            }

            // Example: a 100-byte chunk with a 20-byte marker occupies 100 + 4 + 4 + 20 = 128
            // bytes; read from the end with offset 0, the position lands 128 bytes before the end.
            byte[] buff = new byte[length];
            m_stream.Read(buff, 0, length);
            m_stream.Seek(-length, SeekOrigin.Current);

            // Distance from the end to the start of the data just read, 128 in the example above,
            // so the next call can begin there.
            streamOffset = m_stream.Length - m_stream.Position;

            return buff;
        }
        /// <summary>
        /// Reads the existing datachunck
        /// return null if none found, set EOF pointer to start of loaded data
        /// </summary>
        public byte[] ReadData(int index, string encryptionKey, ref long streamOffset, out bool eval) {
            eval = false;
            // Reads the raw chunk, then passes it with the key through IsLangResource.SetResource
            // before returning it.
            byte[] data = this.ReadData(index, ref streamOffset, out eval);
            if (data != null) {
                data = IsLangResource.SetResource(data, encryptionKey);
            }
            return data;
        }
        public void AddData(byte[] data) {
            // Always appends at the end, whatever position an earlier read left the stream at.
            m_stream.Position = m_stream.Length;

            m_stream.Write(data, 0, data.Length);

            // Length and index use BitConverter, so they are in the machine's byte order, matching
            // BitConverter.ToInt32 in ReadData.
            m_stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
            // write index
            m_stream.Write(BitConverter.GetBytes(m_index), 0, 4);

            m_stream.Write(m_flag_byte, 0, m_flag_byte.Length);
            ++m_index;
        }

        public void AddFile(string filename, string encryptionKey) {
            byte[] data = ReadFile(filename);
            if (data != null) {
                // A null or empty key stores the file bytes unchanged; otherwise they go through
                // IsLangResource.GetResource first.
                if (!String.IsNullOrEmpty(encryptionKey))
                    data = IsLangResource.GetResource(data, encryptionKey);
                AddData(data);
            }

        }
        public void AddFile(string filename) {
            byte[] data = ReadFile(filename);
            if (data != null)
                AddData(data);
        }
        #region IDisposable Members

        public void Dispose() {
            // After this, no other method can use the stream.
            m_stream.Close();
        }

        #endregion

        /// <summary>
        /// Loads a whole file into memory with one Read call and closes it even when reading
        /// throws; the exception still reaches the caller.
        /// </summary>
        private byte[] ReadFile(string filename) {
            FileStream fs = null;
            byte[] data = null;
            try {
                fs = File.OpenRead(filename);
                data = new byte[fs.Length];
                fs.Read(data, 0, (int)fs.Length);
            }
            finally {
                if (fs != null)
                    fs.Close();
            }
            return data;
        }



        /// <summary>
        /// Compares the first mn.Length bytes of buf with mn; true only when all of them match.
        /// </summary>
        private bool IsEvalFlagPresent(byte[] buf, byte[] mn) {
            for (int i = 0; i < mn.Length; ++i)
                if (buf[i] != mn[i])
                    return false;
            return true;
        }
        private bool IsLicensedFlagPresent(byte[] mn_buf, out bool eval) {
            // fallback to scan backwards from the end for either flag
            eval = false;
            int offs = 0;
            bool found = false;
            m_stream.Seek(0, SeekOrigin.End);
            // Tries every offset from the end one byte at a time and stops at the first match
            // nearest the end.
            while (offs < m_stream.Length - flag_byte1.Length) {
                m_stream.Seek(-offs, SeekOrigin.End);
                m_stream.Seek(-flag_byte1.Length, SeekOrigin.Current);
                m_stream.Read(mn_buf, 0, flag_byte1.Length);
                m_stream.Seek(-flag_byte1.Length, SeekOrigin.Current);
                if (IsEvalFlagPresent(mn_buf, flag_byte1))
                {
                    found = true;
                    break;
                }
                if (IsEvalFlagPresent(mn_buf, flag_byte2))
                {
                    found = true;
                    // Reports through eval which of the two markers matched.
                    eval = true;
                    break;
                }

                ++offs;
            }
            return found;
        }
    }
}
