using System;
using System.IO;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// Provides methods for embedding package data securely inside a Windows executable file.
    /// </summary>
	public class QlmExePacker : IDisposable
	{
        // Parameters for CreateFileW
        public const int GENERIC_WRITE      = 0x40000000;
        public const int FILE_SHARE_DELETE  = 0x00000004;
        public const int FILE_SHARE_WRITE   = 0x00000002;
        public const int FILE_SHARE_READ    = 0x00000001;
        public const int OPEN_ALWAYS        = 4;

		/// <summary>
		/// Both markers are 44 bytes long. ReadData sizes and steps by s_Actual.Length for either
		/// marker, so the two must stay the same length.
		/// </summary>
		private static byte[] s_Actual = new byte[] {
			(byte)'Q', (byte)'L', (byte)'M', (byte)'[', 
			(byte)':', (byte)'6', (byte)'8', (byte)'F', 
			(byte)'2', (byte)'0', (byte)'0', (byte)'8', 
			(byte)'-', (byte)'B', (byte)'A', (byte)'E', 
			(byte)'9', (byte)'-', (byte)'4', (byte)'4', 
			(byte)'2', (byte)'7', (byte)'-', (byte)'9', 
			(byte)'F', (byte)'A', (byte)'5', (byte)'-', 
			(byte)'3', (byte)'B', (byte)'D', (byte)'D', 
			(byte)'3', (byte)'3', (byte)'1', (byte)'9', 
			(byte)'8', (byte)'4', (byte)'E', (byte)'1', 
			(byte)']', (byte)'Q', (byte)'L', (byte)'M' };

        private static byte[] s_EvalMarker = new byte[] {
            (byte)'Q', (byte)'L', (byte)'M', (byte)'[', 
            (byte)':', (byte)'4', (byte)'3', (byte)'1', 
            (byte)'7', (byte)'D', (byte)'1', (byte)'0', 
            (byte)'5', (byte)'-', (byte)'5', (byte)'7', 
            (byte)'3', (byte)'9', (byte)'-', (byte)'4', 
            (byte)'3', (byte)'A', (byte)'E', (byte)'-', 
            (byte)'A', (byte)'9', (byte)'8', (byte)'8', 
            (byte)'-', (byte)'E', (byte)'E', (byte)'6', 
            (byte)'5', (byte)'6', (byte)'8', (byte)'6', 
            (byte)'E', (byte)'3', (byte)'A', (byte)'9', 
            (byte)']', (byte)'Q', (byte)'L', (byte)'M' };

        /// <summary>
        /// The dwDesiredAccess parameter can be GENERIC_READ, GENERIC_WRITE,
        ///  or GENERIC_READ | GENERIC_WRITE.
        /// The dwShareMode parameter can be FILE_SHARE_DELETE, FILE_SHARE_WRITE,
        ///  or FILE_SHARE_READ.
        /// The dwCreationDisposition parameter can be OPEN_ALWAYS.
        /// </summary>
        [DllImport("kernel32")]
        public static extern IntPtr CreateFileW([In][MarshalAs(UnmanagedType.LPWStr)] string lpFileName,
                                                uint dwDesiredAccess, uint dwShareMode, [In]IntPtr lpSecurityAttributes,
                                                uint dwCreationDisposition, uint dwFlagsAndAttributes, [In]IntPtr hTemplateFile);

		private Stream m_Stream;
        private int m_NumDataItems = 0;
        private byte[] m_Marker = null;

		/// <summary>
		/// Base constructor used by other constructors to create a stream to the open existing executable file
		/// </summary>
		/// <param name="filename">File name of Windows executable file</param>
		/// <param name="eval">Is this an evaluation?</param>
		/// <param name="openReadonly">Open the file with readonly access</param>
		public QlmExePacker(string filename, bool eval, bool openReadonly)
		{
			// Open the windows exe.  false means allow re-write
			m_Stream = QlmFile.OpenStream(filename, FileMode.Open, (openReadonly == true) ? FileAccess.Read : FileAccess.ReadWrite, FileShare.Read);
			// The marker chosen here only tags blocks written by AddData. ReadData accepts either
			// marker whatever this flag is.
			if (eval == false)
			{
				m_Marker = s_Actual;
			}
			else
			{
				m_Marker = s_EvalMarker;
			}
		}


        /// <summary>
        /// Read the 'data item' from the open file, walking backwards from the end of the file.
        /// Note that the stream will be positioned at the first byte of the data item that was read
        /// </summary>
        /// <param name="index">The data index we are trying to get to</param>
        /// <param name="streamOffset">Offset from the end of the stream where reading starts; receives the offset of the data item read</param>
        /// <param name="eval">Is this read from an eval executable?</param>
        /// <returns>The array of bytes read from the executable file</returns>
        public byte[] ReadData(int index, ref long streamOffset, out bool eval)
        {
            // Get our marker values
            byte[] buffer = new byte[s_Actual.Length];
            byte[] count = new byte[4];
            byte[] itemNumber = new byte[4];
            int length = 0;

            eval = false;

            // Start at the end of the file
            m_Stream.Seek(0, SeekOrigin.End);

            // Skip what was already read
            m_Stream.Seek(-streamOffset, SeekOrigin.Current);

            // This walks index + 1 blocks backwards from streamOffset. Index 0 is the block
            // closest to that point.
            for (int i = 0; i <= index; i++)
            {
                // Read the marker
                m_Stream.Seek(-s_Actual.Length, SeekOrigin.Current);
                // Each block is laid out as data, then a 4-byte length, then a 4-byte item number,
                // then the marker. It is read back to front from the marker. A 100-byte block
                // takes 100 + 4 + 4 + 44 = 152 bytes.
                m_Stream.Read(buffer, 0, s_Actual.Length);

                // REWIND to the start of the marker
                m_Stream.Seek(-s_Actual.Length, SeekOrigin.Current);

                // Verify the marker.
                if (!CompareBytes(buffer, s_Actual))
                {
                    // A block counts as eval only through its own marker. The eval flag returned
                    // describes the last block walked.
                    if (CompareBytes(buffer, s_EvalMarker))
                    {
                        eval = true;
                    }
                    else if (!FindMarker(buffer, out eval))
                    {
                        // FindMarker rescans from the true end of the file and ignores
                        // streamOffset. When it succeeds, the stream is left at the start of the
                        // marker it found, and reading goes on from there.
                        throw new Exception(ResourceStringLookup.jkz(16087));
                    }
                }

                // Read the data item number
                m_Stream.Seek(-4, SeekOrigin.Current);
                m_Stream.Read(itemNumber, 0, 4);
                m_Stream.Seek(-4, SeekOrigin.Current);

                // Read the package length
                m_Stream.Seek(-4, SeekOrigin.Current);
                m_Stream.Read(count, 0, 4);
                m_Stream.Seek(-4, SeekOrigin.Current);
                // The length is decoded with BitConverter, so it must match the byte order AddData
                // writes through QlmReverseBytes.
                length = BitConverter.ToInt32(count, 0);

                // The package must lie entirely between the start of the file and its length field
                if (length < 0 || length > m_Stream.Position)
                {
                    // This rejects a negative or too-large length before seeking. Without it the
                    // seek could go before the start of the file.
                    throw new Exception(ResourceStringLookup.jkz(16087));
                }

                // REWIND The length of the package
                m_Stream.Seek(-length, SeekOrigin.Current);
            }

            // Read the package
            byte[] data = new byte[length];
            m_Stream.Read(data, 0, length);

            // REWIND to the start of this entry
            m_Stream.Seek(-length, SeekOrigin.Current);

            // We know how much data is left to read..
            streamOffset = m_Stream.Length - m_Stream.Position;

            return data;
        }

        /// <summary>
        /// Read the 'data item' from the open file and decrypt
        /// </summary>
        /// <param name="index">The data index we are trying to get to</param>
        /// <param name="encryptionKey">The symmetric encryption key to use</param>
        /// <param name="streamOffset">Offset from the end of the stream where reading starts; receives the offset of the data item read</param>
        /// <param name="eval">Is this read from an eval executable?</param>
        /// <returns>The array of bytes read from the executable file</returns>
        public byte[] ReadData(int index, string encryptionKey, ref long streamOffset, out bool eval)
        {
            // streamOffset is updated even though the data is then decrypted.
            byte[] data = ReadData(index, ref streamOffset, out eval);

            if (data != null)
                data = QlmCryptography.DecryptSymmetric(data, encryptionKey);
            return data;
        }

        /// <summary>
        /// Adds an additional block of data to the end of the file.
        /// </summary>
        /// <param name="data">Byte-array that will be appended to the end of the executable</param>
        public void AddData(byte[] data)
        {
            // Seek to the end
            m_Stream.Seek(0, SeekOrigin.End);

            m_Stream.Write(data, 0, data.Length);
            // The write order here must mirror the backward read in ReadData: length first, then
            // item number, then marker.
            m_Stream.Write(QlmReverseBytes.ReverseInt32(data.Length), 0, 4);
            m_Stream.Write(QlmReverseBytes.ReverseInt32(m_NumDataItems), 0, 4);
            m_Stream.Write(m_Marker, 0, m_Marker.Length);

            // The counter starts at 0 for each instance. Blocks added through a new packer on a
            // file that already has blocks are numbered from 0 again. ReadData reads this number
            // but never checks it.
            m_NumDataItems++;
        }


        /// <summary>
        /// Read the data from the file, encrypt it and append it onto the end of this .exe
        /// </summary>
        /// <param name="filename">The file to read from and encrypt</param>
        /// <param name="encryptionKey">The symmetric encryption key to use when encrypting each file</param>
        public void AddFile(string filename, string encryptionKey)
        {
            byte[] data = ReadFile(filename);
            if (data != null)
            {
                // With a null or empty key the file is appended unencrypted. The reader must then
                // use the ReadData overload without a key.
                if (!string.IsNullOrEmpty(encryptionKey))
                    data = QlmCryptography.EncryptSymmetric(data, encryptionKey);
                AddData(data);
            }
        }
        /// <summary>
        /// Read the data from the file and append it onto the end of this in binary
        /// </summary>
        /// <param name="filename">The file to read from</param>
		public void AddFile(string filename)
		{
			byte[] data = ReadFile(filename);
			if (data != null)
				AddData(data);
		}

		/// <summary>
		/// Dispose to close the file
		/// </summary>
        public void Dispose()
        {
            QlmFile.CloseStream(m_Stream);
        }

		/// <summary>
		/// Read the entire file
		/// </summary>
		/// <param name="filename">The filename to read</param>
		/// <returns>byte array containing the data from the file</returns>
		private byte[] ReadFile(string filename)
		{
			FileStream fs = null;
			byte[] data = null;
			try
			{
				fs = QlmFile.OpenStream(filename);
				data = new byte[fs.Length];
				// This reads the whole file with a single Read call, and the length is cast to
				// int.
				fs.Read(data, 0, (int)fs.Length);
			}
			finally
			{
				if (fs != null)
					QlmFile.CloseStream(fs);
			}
			return data;
		}

		/// <summary>
		/// Compare the bytes of two arrays
		/// </summary>
		/// <param name="right">The right array to compare against</param>
		/// <param name="left">The left of to compare against</param>
		/// <returns>True if the byte arrays are the same</returns>
		private bool CompareBytes(byte[] left, byte[] right)
		{
			int i = 0;
			// Only right.Length bytes are compared, so left must be at least that long.
			while (i < right.Length)
			{
				if (left[i] != right[i])
				{
					return false;
				}
				i++;
			}
			return true;
		}

		/// <summary>
		/// Search backwards from the end of the file for a package marker
		/// </summary>
		/// <param name="id">Buffer that receives the marker that was read</param>
		/// <param name="eval">Is the found marker an eval marker?</param>
		/// <returns>true/false</returns>
		private bool FindMarker(byte[] id, out bool eval)
		{
			bool found = false;
			eval = false;

			// Move to the end of the exe...
			m_Stream.Seek(0, SeekOrigin.End);

			// Find the start of the secure data
			for (int offset = 0; offset < m_Stream.Length - s_Actual.Length; offset++)
			{
				// The search moves one byte at a time, so it also matches a marker lying inside
				// block data.
				m_Stream.Seek(-offset, SeekOrigin.End);

				// Read the candidate marker
				m_Stream.Seek(-s_Actual.Length, SeekOrigin.Current);
				m_Stream.Read(id, 0, s_Actual.Length);

				// Rewind to the start of the candidate marker
				m_Stream.Seek(-s_Actual.Length, SeekOrigin.Current);

				// See if this is the marker boundary
				if (CompareBytes(id, s_Actual))
				{
					found = true;
					break;
				}
				else if (CompareBytes(id, s_EvalMarker))
				{
					found = true;
					eval = true;
					break;
				}
			}

			return found;
		}
	}
}
