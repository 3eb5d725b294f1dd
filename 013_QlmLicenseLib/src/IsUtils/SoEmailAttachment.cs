/*
 * Holds one email attachment as a name, content type and raw bytes, plus a separate file path
 * field; no member checks or converts its value.
 */
using System.Net.Mail;

namespace IsUtils
{
  public class SoEmailAttachment
  {
    private string _Name;
    private string _ContentType;
    private byte[] _ContentBytes;

    public string Name
    {
      get { return _Name; }
      set { _Name = value; }
    }

    public string ContentType
    {
      get { return _ContentType; }
      set { _ContentType = value; }
    }

    /// <summary>
    /// The array is shared by reference, so a caller editing it changes the stored content.
    /// </summary>
    public byte[] ContentBytes
    {
      get { return _ContentBytes; }
      set { _ContentBytes = value; }
    }
    /// <summary>
    /// 直接存储附件
    /// </summary>
    public string FilePath;
  }
}
