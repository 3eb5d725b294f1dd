using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using System.Security.Cryptography;
using MimeKit;
using System.Collections.Generic;
using System.Linq;


namespace QlmLicenseLib
{
    public class ResultDataMgr {
		private List<ResultData> m_ListItems = new List<ResultData>();
		private bool m_HasErrors = false;
		private bool m_HasWarning = false;
		private bool m_HasRows = false;
		private int m_NumInfoMessages = 0;
		private int m_NumWarningMessages = 0;
		private int m_NumErrorMessages = 0;

		public List<ResultData> ListItems
		{
			set => m_ListItems = value;
			get
			{
				return m_ListItems;
			}
		}
		public bool HasErrors
		{
			get { return m_HasErrors; }
			set { m_HasErrors = value; }
		}
		public bool HasWarning
		{
			get { return m_HasWarning; }
			set { m_HasWarning = value; }
		}
		public bool HasRows
		{
			get { return m_HasRows; }
			set { m_HasRows = value; }
		}
		public int NumInfoMessages
		{
			get { return m_NumInfoMessages; }
			set { m_NumInfoMessages = value; }
		}
		public int NumWarningMessages
		{
			get { return m_NumWarningMessages; }
			set { m_NumWarningMessages = value; }
		}
		public int NumErrorMessages
		{
			get { return m_NumErrorMessages; }
			set { m_NumErrorMessages = value; }
		}

		/// <summary>
		/// Copies only top-level items by value and type; nested Details of the source are not
		/// carried over, and counters rise as if each item were added anew.
		/// </summary>
		public void MergeItems( ResultDataMgr mgrSource )
		{
			foreach( ResultData rd in mgrSource.ListItems )
				AddItem( rd.ItemValue, rd.ItemType );
		}

		public ResultData AddItem( string item, ResultData.EItemType itemType )
		{
			return AddItem( null,item, itemType );
		}
		public ResultData AddItem( ResultData parent, string item,ResultData.EItemType itemType )
		{
			ResultData rd = null;

			switch(itemType)
			{
				case ResultData.EItemType.Error:
					m_HasErrors = true;
					m_NumErrorMessages++;
					break;
				case ResultData.EItemType.Warning:
					m_HasWarning = true;
					m_NumWarningMessages++;
					break;
				default:
					m_NumInfoMessages++;
					break;
			}

			// Counters and error/warning flags are updated before this check, so a null or blank
			// item still counts but adds no row and returns null.
			if( null !=item && item.Trim().Length > 0 ) {
				m_HasRows = true;
				rd = new ResultData( item, itemType );
				// With a parent, the new item goes into that parent's Details instead of the
				// top-level list, so ListItems holds only roots.
				if( null == parent )
					m_ListItems.Add( rd );
				else
					parent.Details.Add( rd );
			}

			return rd;
		}
	}
	public class ResultData
	{
		public enum EItemType { Information, Warning, Error };

		private string m_ItemValue;

		private int m_ImageIndex = -1;
		private EItemType m_ItemType;
		private List<ResultData> m_Details = new List<ResultData>();

		public const int IMG_OK = 0;
		public const int IMG_WARNING = 1;
		public const int IMG_ERROR = 2;

		public string ItemValue
		{
			set => m_ItemValue = value;
			get
			{
				return m_ItemValue;
			}
		}
		public int ImageIndex
		{
			set => m_ImageIndex = value;
			get
			{
				return m_ImageIndex;
			}
		}
		public EItemType ItemType
		{
			set => m_ItemType = value;
			get
			{
				return m_ItemType;
			}
		}
		public List<ResultData> Details
		{
			set => m_Details = value;
			get
			{
				return m_Details;
			}
		}

		public ResultData( string item, int imageIndex, EItemType itemType )
		{
			this.ItemValue = item;
			this.ItemType = itemType;
			// Passing -1 means "derive from the type"; any other value is kept as given, even if
			// it disagrees with the item type.
			if( imageIndex != -1 )
				m_ImageIndex = imageIndex;
			else
				m_ImageIndex = GetImageIndex();
		}

		public ResultData( string item, EItemType itemType)
		{
			this.ItemValue = item;
			this.ItemType = itemType;
			m_ImageIndex = GetImageIndex();
		}

		/// <summary>
		/// Maps Warning to 1, Error to 2, everything else (Information) to 0.
		/// </summary>
		private int GetImageIndex()
		{
			int rtn = 0;
			if (this.ItemType == ResultData.EItemType.Warning)
			{
				rtn = ResultData.IMG_WARNING;
			}
			else if (this.ItemType == ResultData.EItemType.Error)
			{
				rtn = ResultData.IMG_ERROR;
			}
			return rtn;
		}
	}

	/// <summary>
	/// A single share served by a server name.
	/// </summary>
	public class Share
	{
		private string m_Server;
		private string m_NetName;
		private string m_Path;
		private ShareType m_ShareType;
		private string m_Remark;

		/// <summary>
		/// Creates a new Share instance corresponding to the specified 
		/// NetShareEnumItemBase information.
		/// </summary>
		/// <param name="server">Server name the item came from.</param>
		/// <param name="netName">Network name of the share.</param>
		/// <param name="path">Local path the share serves.</param>
		/// <param name="shareType">Type of the share.</param>
		/// <param name="remark">Share's remark.</param>
		public Share( string server, string netName, string path, ShareType shareType, string remark )
		{
			// Only a share whose type is exactly Special and named "IPC$" gains the IPC flag,
			// which makes IsFileSystem treat it as non-file-system.
			if( ShareType.Special == shareType )
			{
				if( "IPC$" == netName )
					shareType |= ShareType.IPC;
			}

			m_Server = server;
			m_NetName = netName;
			m_Path = path;
			m_ShareType = shareType;
			m_Remark = remark;
		}

		/// <summary>
		/// Server the share was read from.
		/// </summary>
		public string Server
		{
			get { return m_Server; }
		}
		/// <summary>
		/// Network name of the share.
		/// </summary>
		public string NetName
		{
			get { return m_NetName; }
		}
		/// <summary>
		/// Local path the share serves.
		/// </summary>
		public string Path
		{
			get { return m_Path; }
		}
		/// <summary>
		/// Type of the share.
		/// </summary>
		public ShareType ShareType
		{
			get { return m_ShareType; }
		}
		/// <summary>
		/// Share's remark.
		/// </summary>
		public string Remark
		{
			get { return m_Remark; }
		}
		/// <summary>
		/// Indicates if the share is a file system or disk share.
		/// </summary>
		public bool IsFileSystem
		{
			get
			{
				if( ( m_ShareType & ShareType.Device ) != 0 )
					return false;
				if( ( m_ShareType & ShareType.IPC ) != 0 )
					return false;
				if( ( m_ShareType & ShareType.Printer ) != 0 )
					return false;

				// A Special share counts as file system only when no other flag is set and it has
				// a non-empty name.
				if( ( m_ShareType & ShareType.Special ) != 0 )
				{
					if( ShareType.Special == m_ShareType )
					{
						if( null != m_NetName && m_NetName.Length != 0 )
						{
							return true;
						}
					}

					return false;
				}

				return true;
			}
		}
		/// <summary>
		/// Gets a DirectoryInfo instance that represents the root
		/// of the share (\\server\netname).
		/// </summary>
		public DirectoryInfo Root
		{
			get
			{
				if( !this.IsFileSystem )
					return null;

				// With no server, a non-empty local path is used as the root; otherwise the root
				// comes from ToString, which supplies a default server name.
				if( null == m_Server || string.IsNullOrEmpty( m_Server ) ) {
					if( null == m_Path || string.IsNullOrEmpty( m_Path ) )
						return new DirectoryInfo( ToString() );
					
					return new DirectoryInfo( m_Path );
				}
				
				return new DirectoryInfo( ToString() );
			}
		}
		/// <summary>
		/// Gets a string which represents the Share object.
		/// </summary>
		/// <returns>String representation of the Share.</returns>
		public override string ToString()
		{
			if( null == m_Server || string.IsNullOrEmpty( m_Server ) ) {
				// Server and name are joined with no separator, so the server string must already
				// end with whatever prefix is needed, e.g. "\\host\" + "docs".
				return string.Format( "{0}{1}", DefaultServerNameProvider.GetServerName(), m_NetName );
			}
			else {
				return string.Format( @"\\{0}\{1}", m_Server.Trim( '\\' ), m_NetName );
			}
		}
		/// <summary>
		/// Checks if a given path matches that of a Share.
		/// </summary>
		/// <param name="path">Path to check.</param>
		/// <returns>True if it is this share, false if not.</returns>
		public bool MatchesPath( string path )
		{
			if( !this.IsFileSystem )
				return false;

			// A null or empty path matches any file-system share.
			if( null == path || string.IsNullOrEmpty( path ) )
				return true;

			// Leading and trailing backslashes are ignored, e.g. "\data\" matches "data"; the
			// comparison is culture-sensitive and case-sensitive.
			return null != m_Path && string.Compare( path.Trim( '\\' ), m_Path.Trim( '\\' ) ) == 0;
		}
	}
}
