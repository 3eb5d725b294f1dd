// Written for the build: pieces of the server's user-account classes that part 015's agent
// (QlmUIUtils.QlmDataConnection.InitializeUserAccounts) calls and no copy holds, written from that caller: the agent
// keeps the user accounts it downloads from the licence server (DownloadUserAccounts: a data set, one row per account)
// in the manager, marks the list filled, finds the signed-in user's account by name and keeps it in the profile.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;

namespace QlmServerUtils
{
	public partial class QlmUserAccountsMgr
	{
		private readonly List<QlmUserAccount> importedAccounts = new List<QlmUserAccount>();
		private bool filled;

		// true once FinishFill marked the downloaded list complete
		public bool IsLoaded()
		{
			return filled;
		}

		public void FinishFill(bool loaded)
		{
			filled = loaded;
		}

		// reads the downloaded data set: each row becomes an account, its columns set the account's properties of the same
		// name; false (and the reason) when the text is no data set
		public bool ImportUserAccounts(string userAccountsXml, out string errorMessage)
		{
			errorMessage = string.Empty;
			try
			{
				DataSet ds = new DataSet();
				ds.ReadXml(new StringReader(userAccountsXml));
				foreach (DataTable table in ds.Tables)
				{
					foreach (DataRow row in table.Rows)
					{
						QlmUserAccount account = new QlmUserAccount();
						foreach (DataColumn column in table.Columns)
						{
							PropertyInfo property = typeof(QlmUserAccount).GetProperty(column.ColumnName,
								BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
							if (property != null && property.CanWrite && row[column] != DBNull.Value)
							{
								Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
								object value = type.IsEnum ? Enum.Parse(type, Convert.ToString(row[column]), true)
									: Convert.ChangeType(row[column], type);
								property.SetValue(account, value);
							}
						}
						importedAccounts.Add(account);
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
				return false;
			}
		}

		public QlmUserAccount GetQlmUserAccount(string userName)
		{
			return importedAccounts.Find(a => string.Equals(a.UserName, userName, StringComparison.OrdinalIgnoreCase));
		}
	}

	public partial class QlmUserAccount
	{
		// the account as the query filter that selects it ("UserName = '<name>'")
		public string writeToQuery()
		{
			return string.Format("UserName = '{0}'", (UserName ?? string.Empty).Replace("'", "''"));
		}
	}

	public partial class WebServiceProfile
	{
		// the signed-in user's account (QlmUserAccount.writeToQuery), kept by the agent
		public string LoggedAccount { get; set; }
	}
}
