/*
 * Stores byte blocks appended to the end of an executable file and reads them back. Each block is
 * written as its payload, a 4-byte length, a 4-byte running count and a marker chosen by the eval
 * flag, so its trailer can be walked backwards from the end of the file. ReadData steps back over
 * these trailers one block at a time and updates a caller-held offset so that later calls continue
 * further back. The key overloads encrypt on write and decrypt on read. A single stream, opened in
 * the constructor, is shared by all calls and closed by Dispose.
 */
namespace QlmLicenseLib
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    /// <summary> 
    /// Class to read/write data from a .Net self-extracting executable that was
    /// created using QlmExePack.
    /// </summary> 
    public class QlmExePacker : IDisposable
    {
        /// <summary>
        /// Win32 access, share and creation-disposition values in the numeric form taken by the
        /// CreateFileW import below.
        /// </summary>
        public const int GENERIC_WRITE = unchecked((int)0x40000000);
        public const int FILE_SHARE_DELETE = (0x00000004);
        public const int FILE_SHARE_WRITE = (0x00000002);
        public const int FILE_SHARE_READ = (0x00000001);
        public const int OPEN_ALWAYS = 4;

        private static byte[] versionBytes;
        private static byte[] evalVersionBytes;
        private Stream stream;

        [DllImport("kernel32.dll", EntryPoint = "CreateFileW")]
        public static extern IntPtr CreateFileW(
                      [In, MarshalAs(UnmanagedType.LPWStr)] string lpFileName,
                      uint dwDesiredAccess,
                      uint dwShareMode,
                      [In] IntPtr lpSecurityAttributes,
                      uint dwCreationDisposition,
                      uint dwFlagsAndAttributes,
                      [In] IntPtr hTemplateFile
        );

        /// <summary>
        /// Per-instance counter written into each trailer. It starts at zero for every new packer,
        /// so it does not continue numbering from blocks already in the file.
        /// </summary>
        private int fileCount = 0;
        private byte[] markerBytes = null;

        /// <summary> 
        /// Constructor
        /// </summary>
        public QlmExePacker(string filename, bool eval, bool openReadonly)
        {
            // FileShare.Read lets other processes read the file while this instance holds it open,
            // but stops them from writing to it.
            this.stream = File.Open(filename, FileMode.Open, openReadonly == true ? FileAccess.Read : FileAccess.ReadWrite, FileShare.Read);

            if (eval)
            {
                // The chosen marker is used only when appending; ReadData accepts either marker.
                this.markerBytes = evalVersionBytes;
            }
            else
            {
                this.markerBytes = versionBytes;
            }
        }

        /// <summary> 
        /// Return data stored at a supplied index within the stream of the EXE.
        /// </summary> 
        public byte[] ReadData(int index, ref long streamOffset, out bool eval)
        {
            byte[] versionBytesFound = new byte[versionBytes.Length];
            byte[] lenBytes1 = new byte[4];
            byte[] lenBytes2 = new byte[4];
            int len = 0;
            eval = false;

            this.stream.Seek(0, SeekOrigin.End);

            // Skips the bytes consumed by earlier calls. A streamOffset of 0 starts at the last
            // block in the file.
            this.stream.Seek(-streamOffset, SeekOrigin.Current);

            // Runs index+1 times, so index counts blocks back from the current offset, with 0
            // meaning the nearest block.
            for (int dataStorageOffset = 0; dataStorageOffset <= index; dataStorageOffset++)
            {
                this.stream.Seek(-versionBytes.Length, SeekOrigin.Current);

                this.stream.Read(versionBytesFound, 0, versionBytes.Length);

                this.stream.Seek(-versionBytes.Length, SeekOrigin.Current);

                // A regular marker passes, and an eval marker sets eval. Otherwise the whole file
                // is scanned from its end for either marker, which moves the stream to that
                // marker; if none is found, an exception is thrown.
                if (!CompareByteArrays(versionBytesFound, versionBytes))
                {
                    if (CompareByteArrays(versionBytesFound, evalVersionBytes))
                    {
                        eval = true;
                    }
                    else if (!TryGetDataExcludingLast(versionBytesFound, out eval))
                    {
                        throw new Exception(StringTable.Lookup(74254));
                    }
                }

                // Steps back over the count field into lenBytes2, then over the length field into
                // lenBytes1, leaving the position just after the payload.
                this.stream.Seek(-4, SeekOrigin.Current);

                this.stream.Read(lenBytes2, 0, 4);

                this.stream.Seek(-4, SeekOrigin.Current);

                this.stream.Seek(-4, SeekOrigin.Current);

                this.stream.Read(lenBytes1, 0, 4);

                this.stream.Seek(-4, SeekOrigin.Current);

                len = BitConverter.ToInt32(lenBytes1, 0);

                // Example: with a 10-byte payload, a read starting at the end backs up M marker
                // bytes, 4 count bytes and 4 length bytes, and then 10 more to reach the payload
                // start.
                this.stream.Seek(-len, SeekOrigin.Current);
            }

            byte[] data = new byte[len];

            this.stream.Read(data, 0, len);

            this.stream.Seek(-len, SeekOrigin.Current);

            // Distance from the end of the file to the start of the returned payload. In the
            // example it is 10+8+M, so the next call with index 0 reads the preceding block.
            streamOffset = (this.stream.Length - this.stream.Position);

            return data;
        }

        /// <summary> 
        /// Return data stored at a supplied index within the stream of the EXE.
        /// </summary> 
        public byte[] ReadData(int index, string encryptionKey, ref long streamOffset, out bool eval)
        {
            byte[] data = ReadData(index, ref streamOffset, out eval);

            // The decryption key applies to every block read, so blocks added without a key should
            // not be read through this overload.
            if (data != null)
            {
                data = Decryptor.DecryptData(data, encryptionKey);
            }

            return data;
        }

        /// <summary> 
        /// Add data to the self-extracting EXE.
        /// </summary> 
        public void AddData(byte[] data)
        {
            this.stream.Seek(0, SeekOrigin.End);

            this.stream.Write(data, 0, data.Length);

            // BitConverter writes in machine byte order, and ReadData decodes with the same order.
            this.stream.Write(BitConverter.GetBytes(data.Length), 0, 4);

            this.stream.Write(BitConverter.GetBytes(this.fileCount), 0, 4);

            this.stream.Write(this.markerBytes, 0, this.markerBytes.Length);

            this.fileCount++;
        }

        /// <summary> 
        /// Add data to the self-extracting EXE.
        /// </summary> 
        public void AddFile(string filename, string encryptionKey)
        {
            byte[] data = ReadFileToMemory(filename);

            if (data != null)
            {
                // With a null or blank key, the file is stored unencrypted.
                if (!StringChecks.IsNullOrBlank(encryptionKey))
                {
                    data = Encryptor.EncryptData(data, encryptionKey);
                }

                AddData(data);
            }
        }

        /// <summary> 
        /// Add data to the self-extracting EXE.
        /// </summary> 
        public void AddFile(string filename)
        {
            byte[] data = ReadFileToMemory(filename);

            if (data != null)
            {
                AddData(data);
            }
        }

        /// <summary> 
        /// Dispose the object and release resources.
        /// </summary> 
        public void Dispose()
        {
            this.stream.Close();
        }

        /// <summary>
        /// Reads the whole file into one array. Convert.ToInt32 throws for lengths over
        /// int.MaxValue, and the finally block closes the file even then.
        /// </summary>
        private byte[] ReadFileToMemory(string fileName)
        {
            byte[] data = null;
            FileStream fileStream = null;

            try
            {
                fileStream = File.OpenRead(fileName);

                data = new byte[fileStream.Length];

                fileStream.Read(data, 0, Convert.ToInt32(fileStream.Length));
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            return data;
        }

        private bool CompareByteArrays(byte[] a, byte[] b)
        {
            // Compares only the first b.Length bytes, so a must be at least as long as b.
            for (int index = 0; index < b.Length; index++)
            {
                if (a[index] != b[index])
                {
                    return false;
                }
            }

            return true;
        }

        private bool TryGetDataExcludingLast(byte[] data, out bool eval)
        {
            eval = false;

            this.stream.Seek(0, SeekOrigin.End);

            // Checks each end offset in turn, reading marker-sized windows into the caller's
            // array. On a match it leaves the stream positioned at the start of that marker.
            for (int streamOffsetReverse = 0; streamOffsetReverse < this.stream.Length - versionBytes.Length; streamOffsetReverse++)
            {
                this.stream.Seek(-streamOffsetReverse, SeekOrigin.End);

                this.stream.Seek(-versionBytes.Length, SeekOrigin.Current);

                this.stream.Read(data, 0, versionBytes.Length);

                this.stream.Seek(-versionBytes.Length, SeekOrigin.Current);

                if (CompareByteArrays(data, versionBytes))
                {
                    return true;
                }

                if (CompareByteArrays(data, evalVersionBytes))
                {
                    eval = true;
                    return true;
                }
            }

            return false;
        }
    }
}
