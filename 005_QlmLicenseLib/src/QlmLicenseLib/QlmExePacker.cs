/*
 * Appends byte packs to the end of an existing file and reads them back by walking backward from
 * the file's end. Each pack is written as its bytes, then a 4-byte length, then a 4-byte pack
 * number, then one of two signature byte tables chosen at construction. ReadData uses the
 * signature to find a trailer and the length to jump to the pack's start, repeating this for each
 * older pack. One stream, opened by the constructor and released by Dispose, is shared by every
 * method, and both reading and appending first seek relative to the end. Overloads that take a key
 * encrypt on add and decrypt on read through EncryptDecrypt.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace QlmLicenseLib
{
	/// <summary>
	/// Provides functions to manipulate packed files
	/// </summary>
			
	public class QlmExePacker: IDisposable
	{
        /// <summary>
        /// GENERIC_WRITE
        /// </summary>
        public const Int32 GENERIC_WRITE = 0x40000000;
        /// <summary>
        /// FILE_SHARE_DELETE
        /// </summary>
        public const Int32 FILE_SHARE_DELETE = 0x00000004;
        /// <summary>
        /// FILE_SHARE_WRITE
        /// </summary>
        public const Int32 FILE_SHARE_WRITE = 0x00000002;
        /// <summary>
        /// FILE_SHARE_READ
        /// </summary>
        public const Int32 FILE_SHARE_READ = 0x00000001;
        /// <summary>
        /// OPEN_ALWAYS
        /// </summary>
        public const Int32 OPEN_ALWAYS = 4;
        /// <summary>
        /// The constants above hold the Win32 values used by CreateFileW's access, share and
        /// disposition parameters.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFileW")]
        public static extern IntPtr CreateFileW(
            [MarshalAsAttribute(UnmanagedType.LPWStr)] [In] String lpFileName,
            [In] UInt32 dwDesiredAccess,
            [In] UInt32 dwShareMode,
            [In] IntPtr lpSecurityAttributes,
            [In] UInt32 dwCreationDisposition,
            [In] UInt32 dwFlagsAndAttributes,
            [In] IntPtr hTemplateFile);

        /// <summary>
        /// Trailer signature written when the instance is in eval mode. It is 29 bytes, two fewer
        /// than FullSign, and the reader relies on that difference.
        /// </summary>
        private static byte[] EvalSign = 
		{ 123, 22, 184, 121, 184, 121, 76, 76, 70, 70, 36, 36, 85, 85, 41, 41, 114, 114, 121, 121, 184, 184, 121, 121, 114, 114, 184, 184, 184 };
		
		private static byte[] FullSign =   
		{ 184, 121, 76, 70, 36, 85, 41, 114, 121, 114, 184, 121, 121, 184, 0, 1, 5, 6, 7, 6, 5, 1, 0, 184, 12, 36, 0, 6, 114, 121, 184 };

		/// <summary>
		/// Pack number written into each trailer. It counts from zero for each instance, whatever
		/// packs the file already holds.
		/// </summary>
		private Int32 numPacks = 0;
		private System.IO.Stream stream;
		/// <summary>
		/// The signature chosen in the constructor. AddData appends it to every pack, while
		/// ReadData accepts either table.
		/// </summary>
		private byte[] Sign;
		
		/// <summary>
		/// Provides access to a QLM Pack
		/// </summary>
		/// <param name="filename">The full path to the pack</param>
		/// <param name="eval">Eval (non encrypted pack)?</param>
		/// <param name="openReadonly">Open in Readonly mode</param>
		public QlmExePacker(string filename, bool eval, bool openReadonly)
		{
			// FileMode.Open requires the file to exist. While this instance is open,
			// FileShare.Read lets other handles read the file but not write to it.
			stream = File.Open(filename, System.IO.FileMode.Open, openReadonly ? System.IO.FileAccess.Read : System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
			if (eval)
				Sign = EvalSign;
			else
				Sign = FullSign;
		}
			
			/// <summary>
			/// Reads a data pack from a file
			/// </summary>
			/// <param name="index">The pack to read</param>
			/// <param name="streamOffset">The offset from the end of the file where reading starts; receives the offset from the end of the file to the pack that was read</param>
			/// <param name="eval">Is this an eval (decrypted) pack?</param>
			/// <returns>The pack content</returns>
			public byte[] ReadData(Int32 index, ref long streamOffset, out bool eval)
			{
				eval = false;

				// Sized to the longer FullSign so the same buffer can hold either signature.
				byte[] sign = new byte[FullSign.Length];				
				byte[] num = new byte[4];
				byte[] packNumber = new byte[4];

				Int32 dataLen = 0;

                stream.Seek(0, System.IO.SeekOrigin.End);
				// A streamOffset of 0 starts at the last pack. Passing the value returned by a
				// previous call continues with the packs before that one.
				stream.Seek(-streamOffset, System.IO.SeekOrigin.Current);
				
				Int32 p = 0;
				bool noFullSign = false;
							
				// index counts backward from the start point: 0 is the nearest pack, 1 is the one
				// before it, and so on.
				while (p <= index)
				{
					stream.Seek(-FullSign.Length, System.IO.SeekOrigin.Current);
                    stream.Read(sign, 0, FullSign.Length);
					stream.Seek(-FullSign.Length, System.IO.SeekOrigin.Current);

					noFullSign = !ArraysMatch(sign, FullSign); 

					if (noFullSign)
					{
						// Moving forward by the two-byte length difference places the position at
						// the start of the final 29 bytes, where an eval signature would begin.
						stream.Seek(FullSign.Length - EvalSign.Length, System.IO.SeekOrigin.Current);
						stream.Read(sign, 0, EvalSign.Length);
						stream.Seek(-EvalSign.Length, System.IO.SeekOrigin.Current);

						if (!ArraysMatch(sign, EvalSign))
						{
							// Fallback that scans the whole file; on success it leaves the
							// position at the start of the signature it found.
							if (!FindSignature(sign, out eval))
								throw new Exception("The file supplied does not appear to be a QLM protected executable/library");
						}
						else
							eval = true;
					}

					// Steps back over the 4-byte pack number so that the next read reaches the
					// length field.
					stream.Seek(-4, System.IO.SeekOrigin.Current);
					stream.Read(packNumber, 0, 4);
					stream.Seek(-4, System.IO.SeekOrigin.Current);

					stream.Seek(-4, System.IO.SeekOrigin.Current);
					stream.Read(num, 0, 4);
					stream.Seek(-4, System.IO.SeekOrigin.Current);

					dataLen = Lib.BytesToInt32(num, 0);

					// Rejects a negative length, or one that would place the pack's start before
					// the beginning of the file.
					if (dataLen < 0 || dataLen > stream.Position)
						throw new Exception("The file supplied does not appear to be a QLM protected executable/library");

					// Example: a 100-byte pack with a full signature takes 100+4+4+31=139 bytes,
					// so this leaves the position 139 bytes before the end.
					stream.Seek(-dataLen, System.IO.SeekOrigin.Current);
					p++;
				}

			byte[] data = new byte[dataLen];

			stream.Read(data, 0, dataLen);

			stream.Seek(-dataLen, System.IO.SeekOrigin.Current);

			// The position is back at the pack's start, so the returned offset (139 in the example
			// above) lets a next call with index 0 read the preceding pack.
			streamOffset = stream.Length - stream.Position;
            return data;
        }
			
			public byte[] ReadData(Int32 index, string encryptionKey, ref long streamOffset, out bool eval)
			{
				eval = false;
				byte[] packData = ReadData(index, ref streamOffset, out eval);
				
				// The decryption key is applied whatever eval flag the read reports.
				if (packData != null)
					packData = EncryptDecrypt.Decrypt(packData, encryptionKey);
				
				return packData;
			}
			
			/// <summary>
			/// Adds a data pack to a file
			/// </summary>
			/// <param name="data">The content to add</param>
			/// <example>
			/// <code>
			/// using(QlmExePacker QlmZip = new QlmExePacker(@"c:\temp\packed.dll", false, false))
			/// {
			///		QlmZip.AddFile(@"c:\temp\qlmli130.exe"); 
			///		QlmZip.AddFile(@"c:\temp\qlm130comp.exe"); 
			///		QlmZip.AddFile(@"c:\temp\qlm130devstp.exe");
			/// }
			/// </code>
			/// </example>		
			public void AddData(byte[] data)
			{
				stream.Seek(0, SeekOrigin.End);
				stream.Write(data, 0, data.Length);
				// The trailer order of length, pack number and signature is the reverse of the
				// order ReadData reads while walking backward.
				stream.Write(Lib.Int32ToBytes(data.Length), 0, 4);
                stream.Write(Lib.Int32ToBytes(numPacks), 0, 4);
				stream.Write(Sign, 0, Sign.Length);
                numPacks++;
			}			

			private byte[] openFile(string filename)
			{				
				FileStream fileStream = null;
				byte[] fileData = null;				
				
				try
				{		
					// Loads the whole file into memory. FileShare.ReadWrite allows reading a file
					// that other handles hold open for writing.
					fileStream = System.IO.File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					
					fileData = new byte[fileStream.Length];
					fileStream.Read(fileData, 0, (Int32)fileStream.Length);
				}
				finally
				{
					if (fileStream != null)
						fileStream.Close();
				}
				
				return fileData;
			}
			
			public void AddFile(string filename, string encryptionKey)
			{
				byte[] fileData = openFile(filename);
				
				if (fileData != null)
				{
					// Encrypts only when the key is neither empty nor null; otherwise the bytes
					// are stored as they are.
					if (encryptionKey != "")
					if (encryptionKey != null)
						fileData = EncryptDecrypt.Encrypt(fileData, encryptionKey);

					AddData(fileData);
				}
			}
			
			/// <summary>
			/// Adds a regular file to the container
			/// </summary>
			/// <param name="filename">Path to the file to add</param>
			/// <example>
			/// <code>
			/// QlmZip.AddFile(@"c:\temp\qlm130.exe");
			/// </code>
			/// </example>
			public void AddFile(string filename)
			{
				byte[] fileData = openFile(filename);
			
				if (fileData != null)
					AddData(fileData);				
			}
				
				/// <summary>
				/// Closes the shared stream, so no read or add can follow on this instance.
				/// </summary>
				public void Dispose() { stream.Dispose(); }

            /// <summary>
            /// Compares only the first signature.Length bytes of data, which lets a 31-byte buffer
            /// be tested against the 29-byte EvalSign.
            /// </summary>
            private bool ArraysMatch(byte[] data, byte[] signature)
            {
                for (int i = 0; i < signature.Length; i++)
                {
                    if (data[i] != signature[i])
                        return false;
                }

                return true;
            }

            private bool FindSignature(byte[] data, out bool eval)
            {
                bool ok = false;

                eval = false;
                stream.Seek(0, SeekOrigin.End);

                // Slides a FullSign-sized window one byte at a time from the end toward the start.
                // Each window is tested against FullSign, then its first 29 bytes against
                // EvalSign.
                for (int offset = 0; offset < stream.Length - FullSign.Length; offset++)
                {
                    stream.Seek(-offset, SeekOrigin.End);
                    stream.Seek(-FullSign.Length, SeekOrigin.Current);
                    stream.Read(data, 0, FullSign.Length);
                    stream.Seek(-FullSign.Length, SeekOrigin.Current);

                    if (!ArraysMatch(data, FullSign))
                    {
                        if (ArraysMatch(data, EvalSign))
                        {
                            ok = true;
                            eval = true;
                            break;
                        }
                    }
                    else
                    {
                        ok = true;
                        break;
                    }
                }

                // Returns false when no window matches, and in that case eval stays false.
                return ok;
            }
        }
    }
