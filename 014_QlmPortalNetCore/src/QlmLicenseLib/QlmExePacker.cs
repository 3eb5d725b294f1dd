/*
 * Appends byte blocks to the end of an existing file and reads them back by walking backwards from
 * the end. Each appended record is the payload, then its length as a 4-byte integer, then a 4-byte
 * counter, then a 48-byte marker chosen at construction. ReadData finds a record by checking for a
 * marker, then steps back over the counter and length to reach the payload. Its ref offset lets a
 * caller carry on below the last record read. The keyed overloads pass the data through
 * IsLangResource before it is appended or after it is read.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public  class QlmExePacker : IDisposable 
    {  
        /// <summary>
        /// Win32 access, sharing and creation-disposition flag values, matching the parameters of
        /// the CreateFileW import below.
        /// </summary>
        public const int GENERIC_WRITE = 0x40000000;
        public const int FILE_SHARE_DELETE = 0x00000004;
        public const int FILE_SHARE_WRITE = 0x00000002;
        public const int FILE_SHARE_READ = 0x00000001;
        public const int OPEN_ALWAYS = 4;
        [DllImport("kernel32.dll", EntryPoint = "CreateFileW")]
        public static extern IntPtr CreateFileW(
       [In][MarshalAs(UnmanagedType.LPWStr)] string lpFileName,
       uint dwDesiredAccess,
       uint dwShareMode,
       [In] IntPtr lpSecurityAttributes,
       uint dwCreationDisposition,
       uint dwFlagsAndAttributes,
       [In] IntPtr hTemplateFile
       );
        
         
        /// <summary>
        /// A record ends with one of these two 48-byte markers, and readers learn which one was
        /// found through the eval flag.
        /// </summary>
        static byte[] EvalMagicNumber = new byte[]
	    {	170, 14, 52, 51, 206, 43, 150, 172, 130, 53, 216, 56, 255, 1, 12, 2,
		    154, 29, 146, 31, 65, 89, 24, 116, 90, 6, 186, 37, 43, 40, 34, 63,
		    65, 57, 100, 102, 224, 229, 23, 149, 4, 238, 100, 162, 20, 51, 126, 11	};
        
         
        static byte[] MagicNumber = new byte[]
	    {94, 212, 75, 238, 29, 235, 160, 27, 94, 68, 146, 206, 180, 234, 121, 196, 
		 241, 196, 14, 67, 79, 107, 230, 85, 122, 253, 115, 126, 187, 152, 42, 89,
		 120, 253, 100, 162, 20, 102, 224, 229, 23, 149, 4, 17, 234, 201, 47, 148	};

        private Stream stream;
        /// <summary>
        /// Counter written into each record; it starts at 0 for every instance, so it numbers only
        /// the records added since this object was created.
        /// </summary>
        private int count = 0;
        private byte[] mn;
        public QlmExePacker(string filename,bool eval,bool openReadonly)
        {
            // With openReadonly the stream can only be read, so AddData would throw when it
            // writes; other processes may read the file while it is open but not write to it.
            stream = System.IO.File.Open(filename,FileMode.Open,openReadonly ? FileAccess.Read : FileAccess.ReadWrite,FileShare.Read);
            // When eval is true, AddData appends MagicNumber as the marker; ReadData reports eval
            // as true when it finds that same marker.
            if (eval == true)
            {
                mn = MagicNumber;
            }
            else
            {
                mn = EvalMagicNumber;
            }
        }

        /// <summary>
        /// Returns the payload of the record index positions below the point streamOffset bytes
        /// before the end; index 0 is the nearest record. On return streamOffset holds the distance
        /// from the end to that payload's start, so passing it back with index 0 reads the next
        /// lower record.
        /// </summary>
        public byte[] ReadData(int index, ref long streamOffset, out bool eval)
        {
            eval = false;
            byte[] buf_mn = new byte[EvalMagicNumber.Length];
            byte[] buf_length = new byte[4];
            byte[] buf_count = new byte[4];
            int len = 0;
            stream.Seek(0, SeekOrigin.End);
            // Start streamOffset bytes before the end; 0 means the search begins at the last
            // record in the file.
            stream.Seek(-streamOffset, SeekOrigin.Current);
            for (int num = 0; num <= index; num++)
            {
                stream.Seek(-EvalMagicNumber.Length, SeekOrigin.Current);
                stream.Read(buf_mn, 0, EvalMagicNumber.Length);
                stream.Seek(-EvalMagicNumber.Length, SeekOrigin.Current);
                // If neither marker sits at the expected place, the fallback scans the whole file
                // from its end for the last marker and continues from there; if there is no marker
                // anywhere, the read throws.
                if (!isFileEquals(buf_mn, EvalMagicNumber))
                {
                    if (isFileEquals(buf_mn, MagicNumber))
                    {
                        eval = true;
                    }
                    else if (!isFileEquals(buf_mn, out eval))
                    {
                        throw new IndexOutOfRangeException(StringLookup.GetString(165904));
                    }
                }
                // Step back over the 4-byte counter, then read the 4-byte length that comes before
                // it, leaving the position at the start of the length field.
                stream.Seek(-4, SeekOrigin.Current);
                stream.Read(buf_count, 0, 4);
                stream.Seek(-4, SeekOrigin.Current);
                stream.Seek(-4, SeekOrigin.Current);
                stream.Read(buf_length, 0, 4);
                stream.Seek(-4, SeekOrigin.Current);
                len = BitConverter.ToInt32(buf_length, 0);
                // Jump back to the payload start, where the next pass of the loop looks for the
                // previous record's marker.
                stream.Seek(-len, SeekOrigin.Current);
            }
            byte[] arr = new byte[len];
            stream.Read(arr, 0, len);
            stream.Seek(-len, SeekOrigin.Current);
            // Example: one 10-byte record at the very end, read with streamOffset 0, gives 48 + 4
            // + 4 + 10 = 66.
            streamOffset = stream.Length - stream.Position;
            return arr;
        }
        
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

        public void AddData(byte[] data)
        {
            {
                // Records are always written at the end, so the newest record is index 0 when
                // ReadData is called with offset 0.
                stream.Seek(0, SeekOrigin.End);
                stream.Write(data, 0, data.Length);
                // BitConverter writes in host byte order, the same order ReadData decodes with
                // ToInt32.
                stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
                stream.Write(BitConverter.GetBytes(count), 0, 4);
                stream.Write(mn, 0, mn.Length);
                count += 1;
            }
        }

        public void AddFile(string filename, string encryptionKey)
        {
            byte[] data = ReadFile(filename);
            if (data != null)
            {
                // With a null or empty key the file bytes are appended unchanged, as in the
                // one-argument overload.
                if (!string.IsNullOrEmpty(encryptionKey))
                {
                    data = IsLangResource.GetResource(data, encryptionKey);
                }
                AddData(data);
            }
        }

        public void AddFile(string filename)
        {
            byte[] data = ReadFile(filename);
            if (data != null)
            {
                AddData(data);
            }
        }

        public void Dispose()
        {
            {
                stream.Dispose();
            }
        }

        /// <summary>
        /// Reads the whole file into one buffer with a single Read call; the finally block closes
        /// the file even if reading throws.
        /// </summary>
        private byte[] ReadFile(string filename)
	    {
		    System.IO.FileStream fr = null;
		    byte[] buf = null;
		    try {
			    fr = System.IO.File.OpenRead(filename);
                buf = new byte[fr.Length];
                fr.Read(buf, 0, System.Convert.ToInt32(fr.Length));
            }
            finally
            {
                if (fr != null)
                {
                    fr.Close();
                }
            }
            
            return buf;
	    }

        /// <summary>
        /// Compares only the first mn.Length bytes, so buf must be at least that long.
        /// </summary>
        private bool isFileEquals(byte[] buf, byte[] mn)
        {
            int count = 0; 
            while (count < mn.Length)
            {
                if (buf[count] != mn[count])
                {
                    return false;

                }
                count++;
            }
               
            return true;
        }

        /// <summary>
        /// Scans backwards one byte at a time from the end for either marker; on success the stream
        /// is left at the marker's start, which ReadData's next seeks rely on. Each window read
        /// overwrites mn_buf.
        /// </summary>
        private bool isFileEquals(byte[] mn_buf, out bool eval)
        {
            int n = 0;
            bool b = false;
            stream.Seek(0, SeekOrigin.End);
            eval = false;
            // The bound keeps the start of each 48-byte window above position 0.
            while (n < stream.Length - EvalMagicNumber.Length)
            {
                stream.Seek(-n, SeekOrigin.End);
                stream.Seek(-EvalMagicNumber.Length, SeekOrigin.Current);
                stream.Read(mn_buf, 0, EvalMagicNumber.Length);
                stream.Seek(-EvalMagicNumber.Length, SeekOrigin.Current);
                if (isFileEquals(mn_buf, EvalMagicNumber))
                {
                    b = true;
                    break;
                }
                if (isFileEquals(mn_buf, MagicNumber))
                {
                    b = true;
                    eval = true;
                    break;
                }
                n += 1;
            }
            return b;
        }
    }
}
