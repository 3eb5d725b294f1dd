// Written for the build: the result of one table's backup or restore, as BackupJob makes it and
// BackupJobMgr reports it to the administrators (no part holds the class); GetAggregateMessages (called by BackupJob
// as BackupLogger's, which no copy holds) joins the results into the job's last-run message.
using System.Collections.Generic;
using System.Text;

namespace QlmUIUtils
{
	public class BackupResult
	{
		// None results are left out of the report
		public enum BackupResultType
		{
			None,
			Information,
			Warning,
			Error
		}

		// prefix: the job or profile the result belongs to; table: the table backed up or restored
		public BackupResult(string prefix, string table, string summary, BackupResultType resultType)
		{
			Prefix = prefix;
			Table = table;
			Summary = summary;
			ResultType = resultType;
		}

		public string Prefix { get; }
		public string Table { get; }
		public string Summary { get; }
		public BackupResultType ResultType { get; }

		// one line per result that is not None: "<table>: <summary>"
		public static string GetAggregateMessages(List<BackupResult> results)
		{
			StringBuilder sb = new StringBuilder();
			foreach (BackupResult result in results)
			{
				if (result.ResultType != BackupResultType.None)
				{
					sb.AppendLine(string.IsNullOrEmpty(result.Table) ? result.Summary : result.Table + ": " + result.Summary);
				}
			}
			return sb.ToString();
		}
	}
}
