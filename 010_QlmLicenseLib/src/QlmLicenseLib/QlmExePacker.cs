/*
 * Appends data records to the end of an existing file and reads them back by walking backwards
 * from the file's end. Each record is the payload, a 4-byte length, a 4-byte running index and a
 * marker byte sequence (release or eval), so the last record written is found first. ReadData uses
 * the marker to locate a record, steps back over the index and length, and returns the payload. It
 * hands back a stream offset so that repeated calls move further toward the file's start. The
 * caller must dispose the instance to close the file.
 */
using System;
using System.IO;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// A class to pack an executable with data.
    /// </summary>
    public partial class QlmExePacker : IDisposable
    {
        #region Private Static Variables

        public const int GENERIC_WRITE = 0x40000000;
        public const int FILE_SHARE_DELETE = 0x00000004;
        public const int FILE_SHARE_WRITE = 0x00000002;
        public const int FILE_SHARE_READ = 0x00000001;
        public const int OPEN_ALWAYS = 4;

        [DllImport("kernel32.dll", EntryPoint = "CreateFileW")]
        public static extern IntPtr
            CreateFileW(
            [In, MarshalAs(UnmanagedType.LPWStr)] string lpFileName,
            uint dwDesiredAccess,
            uint dwShareMode,
            [In] IntPtr lpSecurityAttributes,
            uint dwCreationDisposition,
            uint dwFlagsAndAttributes,
            [In] IntPtr hTemplateFile
        );

        /// <summary>
        /// Markers that end every record. Readers size their buffers and seeks by the release
        /// marker's length, so the eval marker is expected to be the same length.
        /// </summary>
        static byte[] _idBytesRelease = VarsIdLicGetRelease();
        static byte[] _idBytesEval = VarsIdLicGetEval();

        #endregion Private Static Variables

        #region Private Variables
        
        /// <summary>
        /// The underlying file stream.
        /// </summary>
        private Stream            _stream;
        
        /// <summary>
        /// The read index.
        /// </summary>
        private int               _readStreamIndex;

        /// <summary>
        /// Ths current ID bytes.
        /// </summary>
        private byte[]            _idBytes;
        
        #endregion Private Variables

       #region Constructor
        
        /// <summary>
        /// The class constructor.
        /// </summary>
        public QlmExePacker(
            string filename,
            bool eval,
            bool openReadonly)
        {
            // The file must already exist. Other openers are allowed to read it but not to write
            // to it while this stream is open.
            _stream = File.Open(
                filename,
                FileMode.Open,
                openReadonly ?
                    FileAccess.Read :
                    FileAccess.ReadWrite,
                FileShare.Read);
            // The eval flag only chooses which marker AddData writes. ReadData accepts either
            // marker.
            if (eval)
                _idBytes = _idBytesEval;
            else
                _idBytes = _idBytesRelease;
        }

        #endregion Constructor
        
        #region Public Methods

        /// <summary>
        /// Reads data.
        /// 
        /// Set streamOffset to 0 the first time you enter the function and don't
        /// modify it afterwars; the variable is used to track the position in the stream.
        /// </summary>
        public byte[] ReadData(
            int            index,
            ref long streamOffset,
            out bool eval)
        {
            // Reports whether the marker of the last record stepped over was the eval marker.
            eval = false;

            byte[] readbuf = new byte[_idBytesRelease.Length];
            byte[] signature = new byte[4];
            byte[] sizebytes = new byte[4];
            int dataSize = 0;
            // Moves to the end of the file, then back by streamOffset, to where the previous call
            // stopped. A streamOffset of 0 starts at the true end.
            _stream.Seek(0, SeekOrigin.End);
            _stream.Seek(-streamOffset, SeekOrigin.Current);
            // Steps back over index+1 records. For example, index 0 with streamOffset 0 returns
            // the last record appended.
            for (int readIndex = 0; readIndex <= index; readIndex++)
            {
                // Read signature.
                _stream.Seek(-_idBytesRelease.Length, SeekOrigin.Current);
                _stream.Read(readbuf, 0, _idBytesRelease.Length);
                _stream.Seek(-_idBytesRelease.Length, SeekOrigin.Current);
                // If neither marker sits at the current position, FindId scans backward from the
                // very end of the file. On success it leaves the stream at the start of the marker
                // it found.
                if (!VarsEquals(readbuf, _idBytesRelease))
                {
                    if (VarsEquals(readbuf, _idBytesEval))
                        eval = true;
                    else if (!FindId(readbuf, out eval))
                        throw new Exception(QlmLicenseLib.Strings.ErrorNotFound);
                }

                // Layout before the marker is [data][length][index]. These reads step back over
                // the index and then the length, leaving the stream at the start of the payload.
                _stream.Seek(-4, SeekOrigin.Current);
                _stream.Read(signature, 0, 4);
                _stream.Seek(-4, SeekOrigin.Current);
                _stream.Seek(-4, SeekOrigin.Current);
                _stream.Read(sizebytes, 0, 4);
                _stream.Seek(-4, SeekOrigin.Current);
                // Reads the length in BitConverter's native byte order, which must match the order
                // AddData wrote it in.
                dataSize = BitConverter.ToInt32(sizebytes, 0);
                _stream.Seek(-dataSize, SeekOrigin.Current);
            }

            byte[] data = new byte[dataSize];
            _stream.Read(data, 0, dataSize);
            // Rewinds to the payload start so the offset below marks where the next call resumes.
            // For a 10-byte payload and a marker of N bytes at the file end, streamOffset becomes
            // 18+N.
            _stream.Seek(-dataSize, SeekOrigin.Current);
            streamOffset = _stream.Length - _stream.Position;
            return data;
        }

        /// <summary>
        /// Overloaded. Reads encrypted data.
        /// 
        /// Set streamOffset to 0 the first time you enter the function and don't
        /// modify it afterwars; the variable is used to track the position in the stream.
        /// </summary>
        public byte[] ReadData(
            int            index,
            string    encryptionKey,
            ref long streamOffset,
            out bool eval)
        {
            eval = false;
            byte[] data = ReadData(
                index,
                ref streamOffset,
                out eval);

            // The payload is decrypted with the given key. It should be one that AddFile encrypted
            // with the same key.
            if (data != null)
                data = QlmEncryption.DecryptDataString(data, encryptionKey);

            return data;
        }

       /// <summary>
        /// Adds data.
        /// </summary>
        public void AddData(byte[] data)
        {
            // Appending always happens at the end, so records are stacked in write order and read
            // back in reverse.
            _stream.Seek(0, SeekOrigin.End);

            _stream.Write(data, 0, data.Length);
            _stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
            _stream.Write(BitConverter.GetBytes(_readStreamIndex), 0, 4);
            _stream.Write(_idBytes, 0, _idBytes.Length);
            // Numbers each record after it is written, so the first record gets 0.
            _readStreamIndex++;
        }

        /// <summary>
        /// Overloaded. Adds an encrypted resource.
        /// </summary>
        public void AddFile(string filename, string encryptionKey)
        {
            byte[] data = ReadBinaryFile(filename);
            if (data != null)
            {
                // A null or empty key stores the file's bytes as they are.
                if (!QlmMisc.IsNullOrEmpty(encryptionKey))
                    data = QlmEncryption.EncryptData(data, encryptionKey);
                AddData(data);
            }
        }

        /// <summary>
        /// Overloaded. Adds an unencrypted resource.
        /// </summary>
        public void AddFile(string filename)
        {
            byte[] data = ReadBinaryFile(filename);
            if (data != null)
                AddData(data);
        }

        /// <summary>
        /// Closes the underlying stream.
        /// </summary>
        public void Dispose()
        {
            // Closing ends all further reads and writes through this instance.
            _stream.Close();
        }
        
        #endregion Public Methods

       #region Private Methods

        /// <summary>
        /// Loads a whole file into memory with one Read call. The length is cast to int, and the
        /// file is closed even if reading throws.
        /// </summary>
        private byte[] ReadBinaryFile(string name)
        {
            FileStream file = null;
            byte[] binaryFile = null;
            try
            {
                file = File.OpenRead(name);
                binaryFile = new byte[file.Length];
                file.Read(binaryFile, 0, (int)file.Length);
            }
            finally
            {
                if (file != null)
                    file.Close();
            }
            return binaryFile;
        }

        /// <summary>
        /// Returns true when the first b.Length bytes of a equal b, stopping at the first mismatch.
        /// It reads b.Length bytes of a.
        /// </summary>
        private bool VarsEquals(byte[] a, byte[] b)
        {
            int i = 0;
            for(; i < b.Length && a[i] == b[i]; i++);    
            return i == b.Length;
        }

        /// <summary>
        /// Tries each byte offset from the end of the file, moving one byte toward the start each
        /// time, until the release or eval marker is found there. The search stops before offsets
        /// where a full marker would run past the file's start.
        /// </summary>
        private bool FindId(byte[] readbuf, out bool eval)
        {
            bool found = false;
            eval = false;

            _stream.Seek(0, SeekOrigin.End);
            int offset = 0;
            // Try to find the signature.
            while (offset < _stream.Length - _idBytesRelease.Length)
            {
                // Each attempt repositions relative to the file end, so the scan does not depend
                // on where the stream was before.
                _stream.Seek(-offset, SeekOrigin.End);

                // Read signature.
                bool idFound = false;
                _stream.Seek(-_idBytesRelease.Length, SeekOrigin.Current);
                _stream.Read(readbuf, 0, _idBytesRelease.Length);
                _stream.Seek(-_idBytesRelease.Length, SeekOrigin.Current);
                if (VarsEquals(readbuf, _idBytesRelease))
                    idFound = true;
                if (!idFound)
                {
                    if(VarsEquals(readbuf, _idBytesEval))
                        eval = true;
                    else
                    {
                        offset++;
                        continue;
                    }
                }

                found = true;
                break;
            }
            
            return found;
        }
        
        #endregion Private Methods
    }
}
