// Written for the build: the action of a scheduled task that clears the maintenance plans of the
// licences its query selects, through the licence server's CancelMaintenancePlanByFilter (see Action.cs).
using System;
using System.ComponentModel;
using System.Xml;

namespace QlmUIUtils
{
	public class ActionClearMaintenancePlan : Action
	{
		public ActionClearMaintenancePlan(string name, string enabled)
			: base(name, ParseEnabled(enabled))
		{
		}

		public override bool Execute(BackgroundWorker worker, ScheduledTask scheduledTask,
			QlmServerUtils.WebServiceProfile wsProfile, QlmServerUtils.IsQuery query, DateTime startedAt)
		{
			DateTime started = DateTime.Now;
			if (!Enabled)
			{
				scheduledTask.ScheduledTaskLogger.LastRun = started;
				return true;
			}
			try
			{
				QlmLicenseLib.QlmLicense license = new QlmDataConnection(wsProfile, QlmLicenseLib.QlmProxyData.proxyData).GetLicenseObject(wsProfile);
				bool success = license.CancelMaintenancePlanByFilter(wsProfile.Url, query.Sql, out string response);
				LogRun(scheduledTask, started, success, response);
				return success;
			}
			catch (Exception ex)
			{
				LogRun(scheduledTask, started, false, ex.Message);
				return false;
			}
		}

		public override Action Duplicate()
		{
			return new ActionClearMaintenancePlan(Name, Enabled.ToString());
		}

		public override void Save(XmlTextWriter tw)
		{
			tw.WriteStartElement("action-clearmaintenanceplan");
			tw.WriteElementString("enabled", Enabled.ToString());
			tw.WriteEndElement();
		}
	}
}
