/*
 * Describes one network share and decides whether it exposes a file-system directory. The type
 * flags, checked in IsFileSystem, decide what Root and MatchesPath return. ToString builds the UNC
 * name and falls back to this machine's name when no server is set.
 */
using System;
using System.IO;

namespace QlmLicenseLib
{
	public class Share
	{
		public Share(string server, string netName, string path, ShareType shareType, string remark)
		{
			// A share whose type is only Special and whose name is IPC$ (case-insensitive) also
			// gets the IPC flag, so IsFileSystem rejects it.
			if(ShareType.Special == shareType && 0 == String.Compare("IPC$", netName, true))
				shareType |= ShareType.IPC;

			m_server	= server;
			m_netName	= netName;
			m_path		= path;
			m_shareType	= shareType;
			m_remark	= remark;
		}

		private string m_server;
		public string Server
		{
			get{return m_server;}
		}

		private string m_netName;
		public string NetName
		{
			get{return m_netName;}	
		}

		private string m_path;
		public string Path
		{
			get{return m_path;}
		}

		private ShareType m_shareType;
		public ShareType ShareType
		{
			get{return m_shareType;}
		}

		private string m_remark;
		public string Remark
		{
			get{return m_remark;}
		}

		public bool IsFileSystem
		{
			get
			{
				if((ShareType & ShareType.Device) != 0)
					return false;

				if((ShareType & ShareType.IPC) != 0)
					return false;

				if((ShareType & ShareType.Printer) != 0)
					return false;

				if((ShareType & ShareType.Special) == 0)
					return true;

				// A share with only the Special flag and a non-empty name still counts as a file
				// system.
				if(ShareType.Special == m_shareType && m_netName != null && m_netName.Length > 0)
					return true;
				
				return false;
			}
		}

		public DirectoryInfo Root
		{
			get
			{
				if(IsFileSystem)
				{
					// File System
					if(m_server == null || m_server.Length == 0)
					{
						// Local shares open their path directly; remote shares, and local shares
						// without a path, go through the UNC name.
						if(m_path == null || m_path.Length == 0)
							return new DirectoryInfo(ToString());
						else
							return new DirectoryInfo(m_path);
					}
					else
						return new DirectoryInfo(ToString());
				}
				else
				{
					// Not a file system
					return null;
				}
			}
		}

		public override string ToString()
		{
			// Server may be null for local shares
			if(m_server != null && m_server.Length > 0)
				return String.Format(@"\\{0}\{1}", m_server, m_netName);

			return @"\\" + Environment.MachineName + "\\" + m_netName;
		}

		public bool MatchesPath(string path)
		{
			if(false == IsFileSystem)
				return false;

			// An empty path matches every file-system share. Otherwise the full path must start
			// with the share's full path, ignoring case.
			if(path == null || path.Length == 0)
				return true;

			return null != m_path && System.IO.Path.GetFullPath(path).StartsWith(System.IO.Path.GetFullPath(m_path), StringComparison.OrdinalIgnoreCase);
		}
	}
}
