/*
 * Holds one node's activation record as plain fields behind get/set properties, with no checks or
 * links between values, so callers own all consistency.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace DorveTo
{
	public class NodeInfo
	{
		private string nodeName;

		private string computerName;

		private DateTime activationDate;

		private bool offline;

		/// <summary>
		/// Kept apart from the Offline flag: setting one never changes the other, and an unset date
		/// stays at DateTime.MinValue.
		/// </summary>
		private DateTime offlineStartDate;

		/// <summary>
		/// Has no range check, so zero or negative values pass through unchanged.
		/// </summary>
		private int offlineDuration;

		/// <summary>
		/// Stays null until assigned, like nodeName and computerName.
		/// </summary>
		private string userData1;

		public string NodeName
		{
			get
			{
				return nodeName;
			}
			set
			{
				nodeName = value;
			}
		}

		public string ComputerName
		{
			get
			{
				return computerName;
			}
			set
			{
				computerName = value;
			}
		}

		public DateTime ActivationDate
		{
			get
			{
				return activationDate;
			}
			set
			{
				activationDate = value;
			}
		}

		public bool Offline
		{
			get
			{
				return offline;
			}
			set
			{
				offline = value;
			}
		}

		public DateTime OfflineStartDate
		{
			get
			{
				return offlineStartDate;
			}
			set
			{
				offlineStartDate = value;
			}
		}

		public int OfflineDuration
		{
			get
			{
				return offlineDuration;
			}
			set
			{
				offlineDuration = value;
			}
		}

		public string UserData1
		{
			get
			{
				return userData1;
			}
			set
			{
				userData1 = value;
			}
		}
	}
}
