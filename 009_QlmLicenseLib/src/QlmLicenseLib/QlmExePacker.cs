/*
 * Appends data blocks to the end of a file and reads them back by walking backwards from the end.
 * AddData writes each block followed by a trailer: its 4-byte length, a 4-byte counter and an
 * 8-byte signature. ReadData finds a signature, steps back over the counter and length, and reads
 * the block before them. The streamOffset argument carries the distance from the end of the file
 * between ReadData calls, so repeated calls move towards the start. The constructor's eval flag
 * chooses which of two signatures AddData writes, and the keyed overloads pass block bytes through
 * IsLangResource with the key.
 */
using System.IO;
using System;
using System.Text;


namespace QlmLicenseLib
{
    public class QlmExePacker : IDisposable
    {
        // GENERIC CONSTANTS
        public const int GENERIC_WRITE = 0x40000000;
        /// <summary>
        /// Win32 share and creation-disposition values matching the parameters of the CreateFileW
        /// import below.
        /// </summary>
        public const int FILE_SHARE_DELETE = 0x00000004;
        public const int FILE_SHARE_WRITE = 0x00000002;
        public const int FILE_SHARE_READ = 0x00000001;
        public const int OPEN_ALWAYS = 4;

        // The stream containing the files
        private System.IO.Stream inputStream;
        /// <summary>
        /// Signature written after each block when eval is false; its length of 8 sets how far
        /// every signature read steps back.
        /// </summary>
        private static byte[] gc_signature = new byte[] { 0x44, 0x61, 0x6C, 0x65, 0x6B, 0x4C, 0x75, 0x63 };
        /// <summary>
        /// Signature written when eval is true; it has the same length as gc_signature, which
        /// ReadData and checkAtHome assume when they compare either one against an 8-byte buffer.
        /// </summary>
        private static byte[] gc_evalsignature = new byte[] { 0x43, 0x62, 0x6D, 0x62, 0x6A, 0x41, 0x73, 0x61 };
        private int dataCounter = 0;
        /// <summary>
        /// Set once by the constructor and appended by AddData after every block.
        /// </summary>
        private byte[] usedSignatureBlock = null;

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "CreateFileW")]
        public static extern IntPtr CreateFileW(
            [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
            string lpFileName,
            uint dwDesiredAccess,
            uint dwShareMode,
            [System.Runtime.InteropServices.In] IntPtr lpSecurityAttributes,
            uint dwCreationDisposition,
            uint dwFlagsAndAttributes,
            [System.Runtime.InteropServices.In] IntPtr hTemplateFile);


        /// <summary>
        /// Initializes a new instance of the ExePacker class.
        /// </summary>
        /// <param name="filename">The file to open</param>
        public QlmExePacker(string filename, bool eval, bool openReadonly)
        {
            // FileShare.Read lets other handles read but not write while this packer is open;
            // AddData writes to this stream, so it needs openReadonly set to false.
            this.inputStream = File.Open(filename, FileMode.Open, openReadonly ? FileAccess.Read : FileAccess.ReadWrite, FileShare.Read);
            if (eval)
            {
                this.usedSignatureBlock = gc_evalsignature;
            }
            else
            {
                this.usedSignatureBlock = gc_signature;
            }
        }

        /// <summary>
        /// Blocks are counted back from streamOffset: index 0 is the block whose trailer ends
        /// there, index 1 the one before it. Example: a 100-byte block appended to a 1000-byte file
        /// fills bytes 1000-1099, with the length at 1100, the counter at 1104 and the signature at
        /// 1108-1115. With streamOffset 0 the walk reads length 100 at 1100, reads bytes 1000-1099
        /// and sets streamOffset to 1116 - 1000 = 116.
        /// </summary>
        public byte[] ReadData(int index, ref long streamOffset, out bool eval)
        {
            // This method looks for the signature and reads out the file from it.
            eval = false;
            byte[] indata = new byte[gc_signature.Length];
            byte[] arrlenght = new byte[4];
            byte[] arrCounter = new byte[4];

            int arrtReadLength = 0;


            // Positions the stream streamOffset bytes before the end of the file, where the next
            // trailer should end.
            inputStream.Seek(0, SeekOrigin.End);
            inputStream.Seek(-streamOffset, SeekOrigin.Current);
         
            // Each pass steps back over one whole block; only the last pass's length is used for
            // the read below.
            for (int k = 0; k <= index; k++)
            {
                inputStream.Seek(-gc_signature.Length, SeekOrigin.Current);
                inputStream.Read(indata, 0, gc_signature.Length);
                inputStream.Seek(-gc_signature.Length, SeekOrigin.Current);

                //check for signature
                if (checkSame(indata, gc_signature) == false)
                {
                    // When neither signature sits at the current position, checkAtHome scans from
                    // the end of the file. On a match it leaves the stream at the start of the
                    // nearest signature, so the trailer reads below continue from there.
                    if (checkSame(indata, gc_evalsignature) == false)
                    {
                        //do AT HOME evaluation end data check
                        if (checkAtHome(indata, out eval) == false)
                        {
                            //no signature found on the last 8 bytes of the file.
                            // file not found in list.
                            throw new IndexOutOfRangeException("No valid signature was found.");
                        }
                    }
                    else
                    {
                        eval = true;
                    }
                }

                // The counter lies directly before the signature and the length directly before
                // the counter; each read is followed by a seek back so the position keeps moving
                // towards the start.
                inputStream.Seek(-4, SeekOrigin.Current);
                inputStream.Read(arrCounter, 0, 4);
                inputStream.Seek(-4, SeekOrigin.Current);

                inputStream.Seek(-4, SeekOrigin.Current);
                inputStream.Read(arrlenght, 0, 4);
                inputStream.Seek(-4, SeekOrigin.Current);

                // Decoded in BitConverter's platform byte order, the same order AddData writes it
                // in.
                arrtReadLength = BitConverter.ToInt32(arrlenght, 0);
                inputStream.Seek(-arrtReadLength, SeekOrigin.Current);
            }

            byte[] retVal = new byte[arrtReadLength];
           
            inputStream.Read(retVal, 0, arrtReadLength);
           
            // Rewinding after the read leaves the position at the block start, so the new
            // streamOffset points at the end of the preceding block's trailer.
            inputStream.Seek(-arrtReadLength, SeekOrigin.Current);

            streamOffset = (inputStream.Length - inputStream.Position);


            return retVal;
        }

        /// <summary>
        /// This method reads a file in the exe file.
        /// </summary>
        /// <param name="index">Which file to return.  The first file is 0</param>
        /// <param name="encryptionKey">The key used to decode the data</param>
        public byte[] ReadData(int index, string encryptionKey, ref long streamOffset, out bool eval)
        {
            eval = false;
            byte[] retResult = ReadData(index, ref streamOffset, out eval);
            if (retResult != null)
            {
                retResult = IsLangResource.SetResource(retResult, encryptionKey);
            }
            return retResult;
        }

        /// <summary>
        /// Adds a file to the exe.
        /// </summary>
        /// <param name="data">The file's data that is to be added</param>
        public void AddData(byte[] data)
        {
            // Always appends at the end, whatever position earlier reads left the stream at.
            inputStream.Seek(0, SeekOrigin.End);
            inputStream.Write(data, 0, data.Length);
            inputStream.Write(BitConverter.GetBytes(data.Length), 0, 4);
            // The counter starts at 0 for each packer instance, so it numbers only the blocks
            // added through this instance.
            inputStream.Write(BitConverter.GetBytes(dataCounter), 0, 4);
            inputStream.Write(usedSignatureBlock, 0, usedSignatureBlock.Length);
            dataCounter++;
        }

        /// <summary>
        /// Adds a file to the exe.
        /// </summary>
        /// <param name="filename">The file's name (Full name incl. directory)</param>
        public void AddFile(string filename, string encryptionKey)
        {
            byte[] data = fileBytes(filename);
            if (data != null)
            {
                // With a null or empty key the bytes are appended unchanged, the same as the
                // keyless AddFile.
                if (!string.IsNullOrEmpty(encryptionKey))
                {
                    data = IsLangResource.GetResource(data, encryptionKey);
                }
                this.AddData(data);
            }
        }

        /// <summary>
        /// Adds a file to the exe.
        /// </summary>
        /// <param name="filename">The file's name (Full name incl. directory)</param>
        public void AddFile(string filename)
        {
            byte[] data = fileBytes(filename);
            if (data != null)
            {
                AddData(data);
            }
        }

        /// <summary>
        /// Closes the file.
        /// </summary>
        public void Dispose()
        {
            inputStream.Dispose();
        }

        byte[] fileBytes(string filename)
        {
            // Reads the whole file in one call; the finally block closes the stream even if the
            // read throws.
            var stream = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            byte[] result;
            try
            {
                result = new byte[stream.Length];
                stream.Read(result, 0, System.Convert.ToInt32(stream.Length));
            }
            finally
            {
                stream.Close();
            }
            return result;
        }
        /// <summary>
        /// Compares only as many bytes as the signature has, so gc_indata must be at least that
        /// long.
        /// </summary>
        bool checkSame(byte[] gc_indata, byte[] gc_signature)
        {
            for (int k = 0; k < gc_signature.Length; k++)
            {
                if (gc_indata[k] != gc_signature[k])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Steps one byte at a time from the end of the file towards its start, testing the 8 bytes
        /// that end k bytes before the end against both signatures. Returns false when neither
        /// appears; isEval is true only for an eval-signature match.
        /// </summary>
        bool checkAtHome(byte[] buffer, out bool isEval)
        {
            bool result = false;
            isEval = false;
            inputStream.Seek(0, SeekOrigin.End);
            for (int k = 0; k < inputStream.Length - gc_signature.Length; k++)
            {
                inputStream.Seek(-k, SeekOrigin.End);
                inputStream.Seek(-gc_signature.Length, SeekOrigin.Current);
                inputStream.Read(buffer, 0, gc_signature.Length);
                // Moving back after the read means a match leaves the stream at the signature's
                // start, which ReadData relies on.
                inputStream.Seek(-gc_signature.Length, SeekOrigin.Current);
                if (checkSame(buffer, gc_signature) == false)
                {
                    if (checkSame(buffer, gc_evalsignature) == false)
                    {
                        continue;
                    }
                    else
                    {
                        result = true;
                        isEval = true;
                        break;
                    }
                }
                else
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }
}
