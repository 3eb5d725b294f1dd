/*
 * Represents a single network share as a server, share name, local path, type flags and remark.
 * From those values it works out whether the share is a file-system share, builds a DirectoryInfo
 * for its root, and checks whether a given path falls under it. ToString produces the share's name
 * with the server part, and Root falls back to that name when there is no usable local path.
 */
using System;
using System.IO;

namespace QlmLicenseLib
{
	public class Share
	{
		public Share(string server, string netName, string path, ShareType shareType, string remark)
		{
			// When the type is exactly Special and the name equals the resource string, the IPC
			// flag is added. That makes IsFileSystem return false for such a share.
			bool flag = ShareType.Special == shareType && StringResources.GetString(17812) == netName;
			if (flag)
			{
				shareType |= ShareType.IPC;
			}
			this.server = server;
			this.netName = netName;
			this.path = path;
			this.shareType = shareType;
			this.remark = remark;
		}

		public string Server
		{
			get
			{
				return this.server;
			}
		}

		public string NetName
		{
			get
			{
				return this.netName;
			}
		}

		public string Path
		{
			get
			{
				return this.path;
			}
		}

		public ShareType ShareType
		{
			get
			{
				return this.shareType;
			}
		}

		public string Remark
		{
			get
			{
				return this.remark;
			}
		}

		public bool IsFileSystem
		{
			get
			{
				// A Device, IPC or Printer flag always rules the share out. With none of these, a
				// share without the Special flag counts as a file system. A share with the Special
				// flag counts only if its type is exactly Special and it has a non-empty name.
				bool flag = (this.shareType & ShareType.Device) != 0;
				bool flag2;
				if (flag)
				{
					flag2 = false;
				}
				else
				{
					bool flag3 = (this.shareType & ShareType.IPC) != 0;
					if (flag3)
					{
						flag2 = false;
					}
					else
					{
						bool flag4 = (this.shareType & ShareType.Printer) != 0;
						if (flag4)
						{
							flag2 = false;
						}
						else
						{
							bool flag5 = (this.shareType & ShareType.Special) == 0;
							bool flag6 = flag5;
							if (flag6)
							{
								flag2 = true;
							}
							else
							{
								bool flag7 = ShareType.Special == this.shareType && this.netName != null && this.netName.Length != 0;
								flag2 = flag7;
							}
						}
					}
				}
				return flag2;
			}
		}

		public DirectoryInfo Root
		{
			get
			{
				bool flag = this.IsFileSystem;
				DirectoryInfo result;
				if (!flag)
				{
					result = null;
				}
				else
				{
					// Only a local share (no server) with a known path uses that path directly.
					// Every other file-system share uses the formatted name from ToString.
					bool flag2 = this.server == null || this.server.Length == 0;
					bool flag3 = flag2;
					if (flag3)
					{
						bool flag4 = this.path == null || this.path.Length == 0;
						bool flag5 = flag4;
						if (flag5)
						{
							result = new DirectoryInfo(this.ToString());
						}
						else
						{
							result = new DirectoryInfo(this.path);
						}
					}
					else
					{
						result = new DirectoryInfo(this.ToString());
					}
				}
				return result;
			}
		}

		public override string ToString()
		{
			// An empty or null server is replaced by the local machine name, so the result always
			// names a machine.
			bool flag = this.server == null || this.server.Length == 0;
			string result;
			if (flag)
			{
				result = string.Format(StringResources.GetString(18138), Environment.MachineName, this.netName);
			}
			else
			{
				result = string.Format(StringResources.GetString(18138), this.server, this.netName);
			}
			return result;
		}

		public bool MatchesPath(string path)
		{
			bool flag = !this.IsFileSystem;
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				// An empty or null argument matches any file-system share.
				bool flag2 = path == null || path.Length == 0;
				bool flag3 = flag2;
				if (flag3)
				{
					result = true;
				}
				else
				{
					// This is a case-insensitive containment test: the argument must contain the
					// share's path. For example, a share path of "C:\Data" matches the argument
					// "c:\data\sub".
					result = null != this.path && path.ToUpper().Contains(this.path.ToUpper());
				}
			}
			return result;
		}

		private string server;

		private string netName;

		private string path;

		private ShareType shareType;

		private string remark;
	}
}
