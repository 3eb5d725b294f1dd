/*
 * Appends data blocks to the end of an existing file and reads them back by walking backwards from
 * the end. AddData writes each block as the payload, its length, a running count and a 20-byte
 * marker. A reader therefore finds the tail marker, steps back over the two 4-byte fields, and
 * then steps back over the payload. ReadData uses streamOffset as a cursor: it returns where the
 * block it read begins, so passing that value back with index 0 yields the next earlier block.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public class QlmExePacker : IDisposable
    {
        [DllImport("kernel32.dll", EntryPoint = "CreateFileW")]
        public static extern nint CreateFileW([In] [MarshalAs(UnmanagedType.LPWStr)] string lpFileName, uint dwDesiredAccess, uint dwShareMode, [In] nint lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, [In] nint hTemplateFile);

        /// <summary>
        /// FileShare.Read lets other processes read the file but not write it while it is open. The
        /// eval flag only selects which marker AddData writes; reading accepts either marker.
        /// </summary>
        public QlmExePacker(string filename, bool eval, bool openReadonly)
        {
            this.stream = File.Open(filename, FileMode.Open, openReadonly ? FileAccess.Read : FileAccess.ReadWrite, FileShare.Read);
            if (eval)
            {
                this.marker = QlmExePacker.evalMarker;
                return;
            }
            this.marker = QlmExePacker.releaseMarker;
        }

        /// <summary>
        /// Index counts back from the cursor, with 0 being the block just before it. Each loop step
        /// moves the position from a block's end to its payload start, so after index+1 steps the
        /// wanted payload is read and the position is restored. Example: a 1000-byte file ending in
        /// one 10-byte block, read with streamOffset 0, has its marker at 980, count at 976, length
        /// at 972 and payload at 962, and streamOffset comes back as 38. eval reports the marker of
        /// the last block passed.
        /// </summary>
        public byte[] ReadData(int index, ref long streamOffset, out bool eval)
        {
            eval = false;
            byte[] markerBuffer = new byte[QlmExePacker.releaseMarker.Length];
            byte[] lengthBuffer = new byte[4];
            byte[] countBuffer = new byte[4];
            int length = 0;
            this.stream.Seek(0L, SeekOrigin.End);
            this.stream.Seek(-streamOffset, SeekOrigin.Current);
            int entry = 0;
            while (entry <= index)
            {
                this.stream.Seek(-QlmExePacker.releaseMarker.Length, SeekOrigin.Current);
                this.stream.Read(markerBuffer, 0, QlmExePacker.releaseMarker.Length);
                this.stream.Seek(-QlmExePacker.releaseMarker.Length, SeekOrigin.Current);
                // When the marker is not at the expected place, FindMarker scans for one and
                // leaves the position at its start. If neither marker is found, the read throws.
                if (!this.BytesMatch(markerBuffer, QlmExePacker.releaseMarker))
                {
                    if (this.BytesMatch(markerBuffer, QlmExePacker.evalMarker))
                    {
                        eval = true;
                    }
                    else if (!this.FindMarker(markerBuffer, out eval))
                    {
                        throw new Exception(StringDecoder.GetMessage(351467));
                    }
                }
                // The count field sits just before the marker and is stepped over; the length
                // field before it gives the payload size to step back by.
                this.stream.Seek(-4L, SeekOrigin.Current);
                this.stream.Read(countBuffer, 0, 4);
                this.stream.Seek(-4L, SeekOrigin.Current);
                this.stream.Seek(-4L, SeekOrigin.Current);
                this.stream.Read(lengthBuffer, 0, 4);
                this.stream.Seek(-4L, SeekOrigin.Current);
                length = BitConverter.ToInt32(lengthBuffer, 0);
                this.stream.Seek(-(long)length, SeekOrigin.Current);
                entry++;
            }
            byte[] data = new byte[length];
            this.stream.Read(data, 0, length);
            this.stream.Seek(-(long)length, SeekOrigin.Current);
            // Distance from the payload start to the file end; passed back in, it makes the next
            // call begin just before this block.
            streamOffset = this.stream.Length - this.stream.Position;
            return data;
        }

        /// <summary>
        /// Reads the raw bytes as above, then decrypts them with the given key, which must match
        /// the one AddFile used to encrypt.
        /// </summary>
        public byte[] ReadData(int index, string encryptionKey, ref long streamOffset, out bool eval)
        {
            eval = false;
            byte[] array = this.ReadData(index, ref streamOffset, out eval);
            if (array != null)
            {
                array = DataDecryptor.Decrypt(array, encryptionKey);
            }
            return array;
        }

        /// <summary>
        /// Layout written is payload, its length, this instance's count, then the marker, with each
        /// 4-byte field in BitConverter's machine byte order. Writing at the end leaves existing
        /// blocks intact.
        /// </summary>
        public void AddData(byte[] data)
        {
            this.stream.Seek(0L, SeekOrigin.End);
            this.stream.Write(data, 0, data.Length);
            this.stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
            this.stream.Write(BitConverter.GetBytes(this.dataCount), 0, 4);
            this.stream.Write(this.marker, 0, this.marker.Length);
            this.dataCount++;
        }

        /// <summary>
        /// A null or empty key stores the file bytes unencrypted.
        /// </summary>
        public void AddFile(string filename, string encryptionKey)
        {
            byte[] array = this.ReadFileBytes(filename);
            if (array != null)
            {
                if (!string.IsNullOrEmpty(encryptionKey))
                {
                    array = DataEncryptor.Encrypt(array, encryptionKey);
                }
                this.AddData(array);
            }
        }

        public void AddFile(string filename)
        {
            byte[] array = this.ReadFileBytes(filename);
            if (array != null)
            {
                this.AddData(array);
            }
        }

        public void Dispose()
        {
            this.stream.Close();
        }

        /// <summary>
        /// Reads the whole file in one call; the finally block closes it even if opening or reading
        /// throws.
        /// </summary>
        private byte[] ReadFileBytes(string filename)
        {
            byte[] result = null;
            FileStream fileStream = null;
            try
            {
                fileStream = File.OpenRead(filename);
                result = new byte[fileStream.Length];
                fileStream.Read(result, 0, Convert.ToInt32(fileStream.Length));
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// True when actual begins with every byte of expected; actual must be at least as long as
        /// expected.
        /// </summary>
        private bool BytesMatch(byte[] actual, byte[] expected)
        {
            int num = 0;
            while (num < expected.Length && actual[num] == expected[num])
            {
                num++;
            }
            return num >= expected.Length;
        }

        /// <summary>
        /// Searches backward from the file end one byte at a time, checking the release marker
        /// before the eval marker at each spot. On success the position is left at the marker's
        /// start, which ReadData's following seeks rely on.
        /// </summary>
        private bool FindMarker(byte[] buffer, out bool eval)
        {
            eval = false;
            this.stream.Seek(0L, SeekOrigin.End);
            bool found = false;
            int offset = 0;
            while (offset < this.stream.Length - QlmExePacker.releaseMarker.Length)
            {
                this.stream.Seek(-offset, SeekOrigin.End);
                this.stream.Seek(-QlmExePacker.releaseMarker.Length, SeekOrigin.Current);
                this.stream.Read(buffer, 0, QlmExePacker.releaseMarker.Length);
                this.stream.Seek(-QlmExePacker.releaseMarker.Length, SeekOrigin.Current);
                if (this.BytesMatch(buffer, QlmExePacker.releaseMarker))
                {
                    found = true;
                    break;
                }
                if (this.BytesMatch(buffer, QlmExePacker.evalMarker))
                {
                    found = true;
                    eval = true;
                    break;
                }
                offset++;
            }
            return found;
        }

        /// <summary>
        /// Win32 access, share and creation values for the CreateFileW parameters.
        /// </summary>
        public const int GENERIC_WRITE = 1073741824;

        public const int FILE_SHARE_DELETE = 4;

        public const int FILE_SHARE_WRITE = 2;

        public const int FILE_SHARE_READ = 1;

        public const int OPEN_ALWAYS = 4;

        private static byte[] releaseMarker = new byte[]
        {
            80,
            75,
            5,
            7,
            7,
            78,
            9,
            5,
            9,
            52,
            5,
            4,
            78,
            4,
            7,
            7,
            6,
            6,
            7,
            5
        };

        /// <summary>
        /// Built from releaseMarker's elements, so it must stay declared after it: static
        /// initializers run in text order, and an earlier one would read a null array. Its length
        /// equals releaseMarker's, which the buffer sizes in ReadData assume.
        /// </summary>
        private static byte[] evalMarker = new byte[]
        {
            QlmExePacker.releaseMarker[3],
            QlmExePacker.releaseMarker[15],
            QlmExePacker.releaseMarker[3],
            QlmExePacker.releaseMarker[14],
            11,
            QlmExePacker.releaseMarker[14],
            QlmExePacker.releaseMarker[15],
            QlmExePacker.releaseMarker[11],
            QlmExePacker.releaseMarker[9],
            QlmExePacker.releaseMarker[7],
            QlmExePacker.releaseMarker[15],
            QlmExePacker.releaseMarker[13],
            QlmExePacker.releaseMarker[7],
            QlmExePacker.releaseMarker[11],
            QlmExePacker.releaseMarker[4],
            11,
            QlmExePacker.releaseMarker[13],
            12,
            6,
            QlmExePacker.releaseMarker[14]
        };

        /// <summary>
        /// Shared by every method, and reads, writes and scans all move its position, so the order
        /// of calls matters.
        /// </summary>
        private Stream stream;

        /// <summary>
        /// Not persisted, so a new packer on a file that already holds blocks starts again at 0.
        /// </summary>
        private int dataCount = 0;

        private byte[] marker;
    }
}
