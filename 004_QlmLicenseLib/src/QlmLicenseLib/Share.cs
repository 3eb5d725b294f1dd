/*
 * Describes one network share by server, share name, local path, type flags and remark, all fixed
 * at construction. From these it works out whether the share holds files, a DirectoryInfo for its
 * root, and whether a given local path lies under it.
 */
using System;
using System.IO;

namespace QlmLicenseLib
{
	public class Share
	{
		private string server;

		private string netName;

		private string path;

		private ShareType shareType;

		private string remark;

		public string Server => server;

		public string NetName => netName;

		public string Path => path;

		public ShareType ShareType => shareType;

		public string Remark => remark;

		public bool IsFileSystem
		{
			get
			{
				// Any Device, IPC or Printer bit rules the share out. Without the Special bit it
				// counts. With Special, it counts only if Special is the sole bit and the name is
				// non-empty.
				if ((shareType & ShareType.Device) != 0)
				{
					return false;
				}
				if ((shareType & ShareType.IPC) != 0)
				{
					return false;
				}
				if ((shareType & ShareType.Printer) != 0)
				{
					return false;
				}
				if ((shareType & ShareType.Special) == 0)
				{
					return true;
				}
				if (shareType == ShareType.Special && !string.IsNullOrEmpty(netName))
				{
					return true;
				}
				return false;
			}
		}

		public DirectoryInfo Root
		{
			get
			{
				if (!IsFileSystem)
				{
					return null;
				}
				// With no server and a known path, the local path is used. Otherwise the root is
				// the ToString form built from a machine name and the share name.
				if (string.IsNullOrEmpty(server))
				{
					if (string.IsNullOrEmpty(path))
					{
						return new DirectoryInfo(ToString());
					}
					return new DirectoryInfo(path);
				}
				return new DirectoryInfo(ToString());
			}
		}

		public Share(string server, string netName, string path, ShareType shareType, string remark)
		{
			// Adding IPC to a Special share with this name makes IsFileSystem return false for it.
			if (ShareType.Special == shareType && ik.a(3598) == netName)
			{
				shareType |= ShareType.IPC;
			}
			this.server = server;
			this.netName = netName;
			this.path = path;
			this.shareType = shareType;
			this.remark = remark;
		}

		public override string ToString()
		{
			// An empty server stands for the local machine, so its name is used instead.
			if (string.IsNullOrEmpty(server))
			{
				return string.Format(ik.a(3658), Environment.MachineName, netName);
			}
			return string.Format(ik.a(3658), server, netName);
		}

		public bool MatchesPath(string path)
		{
			if (!IsFileSystem)
			{
				return false;
			}
			// An empty path matches any file-system share. Otherwise the test is a
			// case-insensitive prefix, so a share path "C:\Data" matches "c:\data\x".
			if (string.IsNullOrEmpty(path))
			{
				return true;
			}
			return null != this.path && path.ToLower().StartsWith(this.path.ToLower());
		}
	}
}
