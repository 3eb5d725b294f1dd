// Written for the build: the alert action of a scheduled task (see Action.cs). Alerts are shown by a
// window (ScheduledTasksMgr runs them only in a UI pass); run elsewhere, the alert is written to the event log.
using System;
using System.ComponentModel;
using System.Data;
using System.Xml;

namespace QlmUIUtils
{
	public class ActionAlert : Action
	{
		public ActionAlert(string name)
			: base(name, true)
		{
		}

		public override bool Execute(BackgroundWorker worker, ScheduledTask scheduledTask,
			QlmServerUtils.WebServiceProfile wsProfile, QlmServerUtils.IsQuery query, DateTime startedAt)
		{
			DateTime started = DateTime.Now;
			try
			{
				DataTable rows = RunQuery(wsProfile, query, startedAt);
				string message = string.Format("{0}: {1} record(s) match the query {2}", Name, rows.Rows.Count, query.Name);
				MessageContents = message;
				worker?.ReportProgress(0, this);
				IsUtils.IsApp.m_evtLog?.WriteInformation(message);
				LogRun(scheduledTask, started, true, message);
				return true;
			}
			catch (Exception ex)
			{
				LogRun(scheduledTask, started, false, ex.Message);
				return false;
			}
		}

		public override Action Duplicate()
		{
			return new ActionAlert(Name);
		}

		public override void Save(XmlTextWriter tw)
		{
			tw.WriteStartElement("action-alert");
			tw.WriteElementString("name", Name);
			tw.WriteEndElement();
		}
	}
}
