/*
 * A plain data holder for one email attachment, keeping its name, MIME content type, raw bytes and
 * a file path, each read and written without checks.
 */
namespace IsUtils
{
	public class SoEmailAttachment
	{
		string name;
		string contentType;
		byte[] contentBytes;
		public string FilePath;

		public SoEmailAttachment()
		{
		}

		public string Name
		{
			get { return name; }
			set { this.name = value; }
		}
		public string ContentType
		{
			get { return contentType; }
			set { this.contentType = value; }
		}
		public byte[] ContentBytes
		{
			get { return contentBytes; }
			set { this.contentBytes = value; }
		}
	}
}
