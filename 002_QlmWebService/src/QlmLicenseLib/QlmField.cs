using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace QlmLicenseLib
{
	/// <summary>
	/// Object that representing a custom field that has been included in the license file. This
	/// field can be used to store any custom data you may need for implementation of the software using
	/// the QLM.
	/// </summary>
	[ProgId("Bratelor.QlmField"), Guid("F40096B9-4732-40E1-996F-7DA6F89B23B7"), ComVisible(true)]
	[ToolboxItem(false)]
	public class QlmField
	{
		private string name;

		private string dbType;

		private string value;

		/// <summary>
		/// Unique field name, with no spaces, used to identify the value stored in order to perform license checking.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		/// <summary>
		/// Data type denoting database type, such as integer, text.
		/// </summary>
		public string DbType
		{
			get
			{
				return dbType;
			}
			set
			{
				dbType = value;
			}
		}

		/// <summary>
		/// Field value.
		/// </summary>
		public string Value
		{
			get
			{
				return value;
			}
			set
			{
				this.value = value;
			}
		}

		/// <summary>
		/// Values are stored without checks, so a name containing spaces or a null name is
		/// accepted.
		/// </summary>
		public QlmField(string name, string dbtype, string value)
		{
			this.name = name;
			dbType = dbtype;
			this.value = value;
		}

		/// <summary>
		/// Copies the name, database type and value. A null argument throws
		/// NullReferenceException.
		/// </summary>
		public QlmField(QlmField fi)
		{
			name = fi.Name;
			dbType = fi.DbType;
			value = fi.Value;
		}

		/// <summary>
		/// Returns the field name.
		/// </summary>
		public override string ToString()
		{
			// Returns the name, which may be null when the field was built with a null name.
			return name;
		}
	}
}
