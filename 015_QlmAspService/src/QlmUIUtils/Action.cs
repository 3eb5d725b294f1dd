// Written for the build: the action of a scheduled task (e-mail, alert, clearing maintenance plans,
// webhook), which no part holds, from its callers: ScheduledTasksMgr loads each action from the tasks file, runs
// it with the task's query on a licence server, duplicates and saves it; ScheduledTaskLogger keeps one logger per
// action.
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Xml;

namespace QlmUIUtils
{
	public abstract class Action
	{
		protected Action(string name, bool enabled)
		{
			Name = name;
			Enabled = enabled;
		}

		// the name of the task the action belongs to
		public string Name { get; set; }

		public bool Enabled { get; set; }

		// the text of the action's last run, which a window shows with the alert (the tray's pop-up)
		public string MessageContents { get; set; }

		public abstract bool Execute(BackgroundWorker worker, ScheduledTask scheduledTask,
			QlmServerUtils.WebServiceProfile wsProfile, QlmServerUtils.IsQuery query, DateTime startedAt);

		public abstract Action Duplicate();

		// write the action as the element that ScheduledTasksMgr.Load reads back
		public abstract void Save(XmlTextWriter tw);

		// read an enabled flag as the tasks file holds it; none means enabled
		protected static bool ParseEnabled(string enabled)
		{
			return string.IsNullOrEmpty(enabled) || Convert.ToBoolean(enabled);
		}

		// run the task's query on the licence server of the profile and return its rows; its date placeholders
		// ([date], [today_start]...) are filled from the run's start, as the scheduled pass prepares and logs it
		protected static DataTable RunQuery(QlmServerUtils.WebServiceProfile wsProfile, QlmServerUtils.IsQuery query, DateTime startedAt)
		{
			QlmServerUtils.IsQueriesMgr queryMgr = new QlmServerUtils.IsQueriesMgr();
			queryMgr.InitializeSqlSettings(wsProfile.DbEngine, wsProfile.SQLSettings.sqlDateTimeFormat);
			QlmDataConnection connection = new QlmDataConnection(wsProfile, QlmLicenseLib.QlmProxyData.proxyData);
			if (!connection.ExecuteQuery(query.Table, queryMgr.ParseSql(query.Sql, startedAt), false, false, false, out string dataSet, out string result))
			{
				throw new InvalidOperationException(result);
			}
			DataSet ds = new DataSet();
			if (!string.IsNullOrEmpty(dataSet))
			{
				ds.ReadXml(new StringReader(dataSet));
			}
			return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
		}

		// record the run's start as the task's last start and its outcome in the action's logger of the task
		protected void LogRun(ScheduledTask scheduledTask, DateTime started, bool success, string message)
		{
			scheduledTask.ScheduledTaskLogger.LastRun = started;
			ActionLogger logger = scheduledTask.FindActionLogger(this);
			if (logger == null)
			{
				return;
			}
			logger.LastRun = started;
			logger.LastRunStatus = success ? ActionLogger.TaskStatus.Succeeded : ActionLogger.TaskStatus.Failed;
			logger.LastRunMessage = message;
			if (!success)
			{
				logger.LastError = DateTime.Now;
				logger.LastErrorMessage = message;
			}
		}
	}
}
