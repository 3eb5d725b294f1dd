/*
 * Appends byte blocks to the end of an existing file and reads them back by walking backwards from
 * the end. Each block is written as its data, a 4-byte length, a 4-byte index and then an 8-byte
 * signature, where eval selects which of two signatures is used. ReadData works back block by
 * block from a caller-supplied distance from the end and returns the new distance, so calls can be
 * chained. The key overloads pass bytes through IsLangResource on the way in and out, and Dispose
 * closes the shared stream.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace QlmLicenseLib
{
  /// <summary>
  /// Appends data blocks to the end of a file and reads them back.
  /// </summary>
  public class QlmExePacker : IDisposable
  {
    public const int GENERIC_WRITE = 0x40000000;
    public const int FILE_SHARE_DELETE = 0x00000004;
    public const int FILE_SHARE_WRITE = 0x00000002;
    public const int FILE_SHARE_READ = 0x00000001;
    public const int OPEN_ALWAYS = 4;
    [DllImport("kernel32.dll")]
    public static extern IntPtr CreateFileW([In][MarshalAs(UnmanagedType.LPWStr)] string lpFileName, uint dwDesiredAccess, uint dwShareMode, [In] IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, [In] IntPtr hTemplateFile);


    /// <summary>
    /// A single stream whose position every read and write moves, so calls must not interleave.
    /// </summary>
    private System.IO.Stream me;
    /// <summary>
    /// Trailer signature for normal blocks. ReadData reports eval false when this one matches.
    /// </summary>
    private static byte[] mc = new byte[] { 0x44, 0x61, 0x6C, 0x65, 0x6B, 0x4C, 0x75, 0x63 };
    /// <summary>
    /// Trailer signature for eval blocks. The constructor's eval flag selects it, and ReadData
    /// reports eval true when it matches.
    /// </summary>
    private static byte[] md = new byte[] { 0x43, 0x62, 0x6D, 0x62, 0x6A, 0x41, 0x73, 0x61 };
    /// <summary>
    /// Index written into each block's trailer. It starts at 0 for every instance, so a second
    /// packer on the same file restarts the numbering.
    /// </summary>
    private int dataCount = 0;
    private byte[] currentSignature = null;

    public QlmExePacker(string filename, bool eval, bool openReadonly)
    {
      // FileMode.Open needs the file to exist already. Other openers may only read while this one
      // is open.
      me = System.IO.File.Open(filename, FileMode.Open, openReadonly == true ? FileAccess.Read : FileAccess.ReadWrite, FileShare.Read);
      if (eval == true)
      {
        this.currentSignature = md;
      }
      else
      {
        this.currentSignature = mc;
      }
    }

    /// <summary>
    /// Starts streamOffset bytes before the end and steps back over index + 1 trailers, then reads
    /// that block. For example, with offset 0 and index 0, a final 100-byte block is read, and
    /// streamOffset becomes 100 + 4 + 4 + 8 = 116. eval reflects only the last signature examined.
    /// </summary>
    public byte[] ReadData(int index, ref long streamOffset, out bool eval)
    {
      eval = false;
      byte[] signatureBuffer = new byte[mc.Length];
      byte[] lengthBuffer = new byte[4];
      byte[] indexBuffer = new byte[4];
      int length = 0;
      me.Seek(0L, SeekOrigin.End);
      me.Seek(-streamOffset, SeekOrigin.Current);
      for (int i = 0; i <= index; i++)
      {
        me.Seek(-(long)mc.Length, SeekOrigin.Current);
        me.Read(signatureBuffer, 0, mc.Length);
        // Each read is followed by a seek back, so the position stays at the start of the field
        // just read.
        me.Seek(-(long)mc.Length, SeekOrigin.Current);
        if (!this.MatchesSignature(signatureBuffer, mc))
        {
          if (!this.MatchesSignature(signatureBuffer, md))
          {
            // When the expected trailer is missing, the file before the current position is scanned
            // backwards for either signature.
            if (!this.FindSignature(signatureBuffer, out eval))
            {
              throw new IndexOutOfRangeException("No valid signature was found.");
            }
          }
          else
          {
            eval = true;
          }
        }
        // The stored index is read and skipped; only the length is used.
        me.Seek(-4L, SeekOrigin.Current);
        me.Read(indexBuffer, 0, 4);
        me.Seek(-4L, SeekOrigin.Current);
        me.Seek(-4L, SeekOrigin.Current);
        me.Read(lengthBuffer, 0, 4);
        me.Seek(-4L, SeekOrigin.Current);
        length = BitConverter.ToInt32(lengthBuffer, 0);
        me.Seek(-length, SeekOrigin.Current);
      }
      byte[] data = new byte[length];
      me.Read(data, 0, length);
      me.Seek(-length, SeekOrigin.Current);
      // This is the distance from the returned block's start to the end of the file, and it is
      // where the next call continues.
      streamOffset = me.Length - me.Position;
      return data;
    }

    /// <summary>
    /// ReadData never returns null; it either throws or returns an array. So this always applies
    /// SetResource, even with an empty key.
    /// </summary>
    public byte[] ReadData(int index, string encryptionKey, ref long streamOffset, out bool eval)
    {
      eval = false;
      byte[] array = ReadData(index, ref streamOffset, out eval);
      if (array != null)
      {
        array = QlmLicenseLib.IsLangResource.SetResource(array, encryptionKey);
      }
      return array;
    }

    /// <summary>
    /// Writes data, then its length, its index and the signature, in that order. The reverse walk
    /// in ReadData depends on that order.
    /// </summary>
    public void AddData(byte[] data)
    {
      me.Seek(0L, SeekOrigin.End);
      me.Write(data, 0, data.Length);
      me.Write(BitConverter.GetBytes(data.Length), 0, 4);
      me.Write(BitConverter.GetBytes(dataCount), 0, 4);
      me.Write(currentSignature, 0, currentSignature.Length);
      dataCount++;
    }

    /// <summary>
    /// Applies GetResource only for a non-empty key. ReadData's key overload applies SetResource to
    /// the data it reads back.
    /// </summary>
    public void AddFile(string filename, string encryptionKey)
    {
      byte[] array = this.ReadFileBytes(filename);

      if (array != null)
      {
        if (!string.IsNullOrEmpty(encryptionKey))
          array = QlmLicenseLib.IsLangResource.GetResource(array, encryptionKey);

        AddData(array);
      }
    }
    public void AddFile(string filename)
    {
      byte[] array = this.ReadFileBytes(filename);
      if (array != null)
      {
        AddData(array);
      }
    }

    public void Dispose()
    {
      me.Dispose();
    }

    /// <summary>
    /// Reads the whole file with one Read call. A missing file throws, so the result is never null.
    /// </summary>
    private byte[] ReadFileBytes(string filename)
    {
      FileStream fileStream = null;
      byte[] result;
      try
      {
        fileStream = System.IO.File.OpenRead(filename);
        byte[] array = new byte[fileStream.Length];
        fileStream.Read(array, 0, Convert.ToInt32(fileStream.Length));
        result = array;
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
    /// Compares only the first signature.Length bytes, so data must be at least that long.
    /// </summary>
    private bool MatchesSignature(byte[] data, byte[] signature)
    {
      for (int i = 0; i < signature.Length; i++)
      {
        if (data[i] != signature[i])
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Moves back one byte at a time from the current position, testing an 8-byte window each time.
    /// On a match, it leaves the position at the signature start and the matched bytes in data. At
    /// the same offset, mc is checked before md.
    /// </summary>
    private bool FindSignature(byte[] data, out bool eval)
    {
      eval = false;
      bool result = false;
      long length = me.Position;
      me.Seek(length, SeekOrigin.Begin);
      // Offsets are tried from the current position towards the start, so the signature closest to
      // that position is found first.
      for (int i = 0; i < length - mc.Length; i++)
      {
        me.Seek(length - i, SeekOrigin.Begin);
        me.Seek(-mc.Length, SeekOrigin.Current);
        me.Read(data, 0, mc.Length);
        me.Seek(-mc.Length, SeekOrigin.Current);
        if (!this.MatchesSignature(data, mc))
        {
          bool flag = this.MatchesSignature(data, md);
          if (flag)
          {
            result = true;
            eval = true;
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
