/*
 * Keeps the list of scheduled tasks, reads and writes it as XML, and runs the tasks that are due
 * against the license server profiles. A pass goes through ProcessScheduledTasks: it loads the
 * task file with Load, which also merges in the per-task run logs through LoadLogs and LogParse,
 * then checks each enabled task's interval and start criteria, runs its actions with
 * ProcessScheduledTask and sets each next run time with CalculateNextRuntime. The logs are written
 * back with SaveLogs, and the number of seconds to wait until the next pass goes back to the
 * caller. Background passes first run a once-a-day purge of old server records. The static
 * settings are shared by every instance.
 */
using IsUtils;
using QlmLicenseLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;

namespace QlmUIUtils
{
	public partial class ScheduledTasksMgr
	{
		/// <summary>
		/// Source name used for every event log entry. The constructor appends ".Service" or ".UI"
		/// to this static field, so the suffix depends on whether a parent form was given.
		/// </summary>
		static private string m_appName = "ScheduledTasksMgr";
		/// <summary>
		/// Tasks in the order they were loaded or added. Names are compared case-insensitively by
		/// TaskExists and FindScheduledTask.
		/// </summary>
		public List<ScheduledTask> scheduledTasks = null;
		/// <summary>
		/// Only ever assigned through the ProgressMonitor setter.
		/// </summary>
		private IProgressMonitor         progressMonitor = null;
		/// <summary>
		/// Null when the manager runs without a window. It is handed to each new ScheduledTask
		/// created by the short AddScheduledTask overloads.
		/// </summary>
		private System.Windows.Forms.Form m_frmParent = null;

		/// <summary>
		/// These static settings are shared by all instances, so a value set by one manager is seen
		/// by every other.
		/// </summary>
		static private string m_itemCommunicationEncryptionKey = null;
		static private string m_itemAdminEncryptionKey = null;
		static private string m_itemProductPropertiesFilename = null;
		static private string m_itemLicenseFileName = null;
		static private string m_itemEmailDateFormat = null;
		static private bool m_bDoNotSendEmptyEmails = false;
		/// <summary>
		/// Read and written only through FeaturesSeparatorInEmails.
		/// </summary>
		static private string m_itemFeaturesSeparatorInEmails = "";
		/// <summary>
		/// When true, RunSpecialDailyTasks returns at once and no purge of old server records is
		/// made.
		/// </summary>
		static private bool m_bSkipSpecialDailyTasks = false; // false to run the special daily tasks

		/// <summary>
		/// Created here, so LoadWebServiceProfileMgr only builds a new one if this field has been
		/// set to null.
		/// </summary>
		private QlmServerUtils.WebServiceProfileMgr m_wsProfileMgr = new QlmServerUtils.WebServiceProfileMgr();
		/// <summary>
		/// MinValue means that no simulated time is set, and CurrentTime then returns the real
		/// clock.
		/// </summary>
		private DateTime m_dtSimulatedTime = DateTime.MinValue;
		/// <summary>
		/// SaveLogs writes this value as the last_run_special_tasks attribute only when it is not
		/// MinValue.
		/// </summary>
		private DateTime m_dtLastRunSpecialTasks = DateTime.MinValue;

		public ScheduledTasksMgr(
			System.Windows.Forms.Form parentControl)
		{
			// A null parent marks the service side and a form marks the UI side, which picks the
			// event log source suffix below.
			m_frmParent = parentControl;
			if (parentControl == null)
			{
				m_appName = m_appName + ".Service";
			}
			else
			{
				m_appName = m_appName + ".UI";
			}

			scheduledTasks = new List<ScheduledTask>();
		}

		/// <summary>
		/// Write-only. The monitor is stored but is not read anywhere in this class.
		/// </summary>
		public IProgressMonitor ProgressMonitor
		{
			set
			{
				progressMonitor = value;
			}
		}

		public static String CommunicationEncryptionKey
		{
			get { return m_itemCommunicationEncryptionKey; }
			set { m_itemCommunicationEncryptionKey = value; }
		}

		public static String AdminEncryptionKey
		{
			get { return m_itemAdminEncryptionKey; }
			set { m_itemAdminEncryptionKey = value; }
		}

		public static String LicenseFileName
		{
			get { return m_itemLicenseFileName; }
			set { m_itemLicenseFileName = value; }
		}

		public static String FeaturesSeparatorInEmails
		{
			get { return m_itemFeaturesSeparatorInEmails; }
			set { m_itemFeaturesSeparatorInEmails = value; }
		}

		public static String ProductPropertiesFileName
		{
			get { return m_itemProductPropertiesFilename; }
			set { m_itemProductPropertiesFilename = value; }
		}

		public static String EmailDateFormat
		{
			// The getter returns ScheduledTaskLogger.DefaultFormatDate, while a value given to the
			// setter is kept in m_itemEmailDateFormat and is passed only to the email actions
			// built by Load.
			get {
            return ScheduledTaskLogger.DefaultFormatDate;
			}
			set { m_itemEmailDateFormat = value; }
		}

		public static bool DoNotSendEmptyEmails
		{
			get { return m_bDoNotSendEmptyEmails; }
			set { m_bDoNotSendEmptyEmails = value; }
		}

		public static bool SkipSpecialDailyTasks
		{
			get { return m_bSkipSpecialDailyTasks; }
			set { m_bSkipSpecialDailyTasks = value; }
		}

		/// <summary>
		/// Compares names without regard to case, so "Task1" and "TASK1" count as the same task.
		/// Returns false on an empty list.
		/// </summary>
		public bool TaskExists(
			String name)
		{
			foreach (ScheduledTask st in scheduledTasks)
			{
				if (String.Compare(st.Name,
					name, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True as soon as any email action of any task names "Outlook" as its provider, in any
		/// case. Any exception while walking the tasks makes the answer false.
		/// </summary>
		public bool TasksUsingOutlook()
		{
			try
			{
				foreach (ScheduledTask st in scheduledTasks)
				{
					foreach (Action a in st.Actions)
					{
						if (a is ActionEmail &&
							String.Equals(((ActionEmail)a).EmailProvider, "Outlook", StringComparison.OrdinalIgnoreCase))
						{
							return true;
						}
					}
				}
			}
			catch {}

			return false;
		}

		/// <summary>
		/// Builds a free default name by appending 1, 2, 3 and so on to the base resource text. If
		/// the names ending in 1 and 2 are taken, the loop stops at 3. The new task gets an empty
		/// email action so it always has one action.
		/// </summary>
		public ScheduledTask AddScheduledTask()
		{
			ActionEmail emptyActionEmail = null;
			String baseName = Properties.Resources.SCHEDULEDTASK_01;
			String name;
			for (int n = 1; ; n++)
			{
				name = baseName + n.ToString();
				if (!TaskExists(name)) { break; }
			}
			ScheduledTask st = new ScheduledTask(name, m_frmParent);
			scheduledTasks.Add(st);
			emptyActionEmail = new ActionEmail(name);
			st.AddAction(emptyActionEmail);

			return st;
		}

		/// <summary>
		/// Copies every setting and every action through each action's Duplicate method, and
		/// appends the resource postfix to the name. This overload does not check the new name with
		/// TaskExists. A null argument returns null and adds nothing.
		/// </summary>
		public ScheduledTask Duplicate(ScheduledTask taskToDuplicate)
		{
			if (taskToDuplicate != null)
			{
				ScheduledTask st = new ScheduledTask(taskToDuplicate.Name +
					Properties.Resources.OBJECTPROP_DUPLICATENAMEPOSTFIX,
					taskToDuplicate.Query,
					taskToDuplicate.Enabled,
					taskToDuplicate.RunEvery,
					taskToDuplicate.RunTimeUnit,
					taskToDuplicate.StartingAt,
					taskToDuplicate.StartingOn,
					taskToDuplicate.WebServiceProfile,
					taskToDuplicate.SendMailTo,
					taskToDuplicate.AggregateEmails,
					taskToDuplicate.WebHookUrl,
					taskToDuplicate.ForceStartTime,
					taskToDuplicate.Notes);

				foreach (Action a in taskToDuplicate.Actions)
				{
					st.Actions.Add(a.Duplicate());
				}
				scheduledTasks.Add(st);
				return st;
			}
			return null;
		}

		/// <summary>
		/// Returns null without adding anything when a task with the same name exists in any case.
		/// Otherwise the task gets an empty email action and is appended to the list.
		/// </summary>
		public ScheduledTask AddScheduledTask(
			String name)
		{
			if (!TaskExists(name))
			{
				ScheduledTask st = new ScheduledTask(name, m_frmParent);
				ActionEmail emptyActionEmail = new ActionEmail(name);
				st.AddAction(emptyActionEmail);
				scheduledTasks.Add(st);
				return st;
			}
			return null;
		}

		/// <summary>
		/// Builds a task from the text values read from the task file. Empty strings give the
		/// defaults: enabled true, run every 0, unit Days, and the current time for both start
		/// values. Non-empty text that Convert cannot read throws for enabled, run_every or
		/// run_unit. Under Load this ends the rest of the load, because only Load's outer catch
		/// handles it. The emailFrom and emailFromDisplayName arguments are not passed on to the
		/// task.
		/// </summary>
		public ScheduledTask AddScheduledTask(
			String name,
			String query,
			String benabled,
			String srunEvery,
			String srunUnit,
			String startingAt,
			String startingOn,
			String webServiceProfile,
			int sendMailTo,
			String emailFrom,
			String emailFromDisplayName,
			int aggregateEmails,
			bool forceStartTime,
			String notes)
		{
			// A duplicate name returns null, so Load skips a repeated task and its actions.
			if (!TaskExists(name))
			{
				bool bEnabled = true;
				if (benabled.Length > 0)
				{
					bEnabled = Convert.ToBoolean(benabled);
				}

				int nRunEvery = 0;
				if (srunEvery.Length > 0)
				{
					nRunEvery = Convert.ToInt32(srunEvery);
				}

				ScheduledTask.RunUnits runUnit = ScheduledTask.RunUnits.Days;
				if (srunUnit.Length > 0)
				{
					// run_unit is stored as the enum's integer value by Save, so it is cast back
					// here without a range check.
					runUnit = (ScheduledTask.RunUnits)Convert.ToInt32(srunUnit);
				}

				DateTime dtTimeStartingAt = DateTime.Now;
				if (startingAt.Length > 0)
				{
					try
					{
						// "T" is the long time pattern of the current culture.
						// NoCurrentDateDefault leaves the date part at the minimum date instead of
						// today, so only the time of day carries meaning. If both patterns fail,
						// the value stays at DateTime.Now.
						dtTimeStartingAt = DateTime.ParseExact(startingAt, "T", null, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
					}
					catch
					{
						try
						{
							// Second attempt with the RFC1123 pattern. A failure here is
							// swallowed.
							dtTimeStartingAt = DateTime.ParseExact(startingAt, "R", null, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
						}
						catch {}
					}
				}

				DateTime dtDateStartingOn = DateTime.Now;
				if (startingOn.Length > 0)
				{
					try
					{
						// "d" is the short date pattern of the current culture, the same pattern
						// Save uses, so the file reads back only under a culture with the same
						// pattern.
						dtDateStartingOn = DateTime.ParseExact(startingOn, "d", null, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
					}
					catch
					{
						try
						{
							dtDateStartingOn = DateTime.ParseExact(startingOn, "q", null, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
						}
						catch {}
					}
				}

				ScheduledTask st = new ScheduledTask(name,
					query,
					bEnabled,
					nRunEvery,
					runUnit,
					dtTimeStartingAt,
					dtDateStartingOn,
					webServiceProfile,
					sendMailTo,
					aggregateEmails,
					String.Empty,
					forceStartTime,
					notes);
				scheduledTasks.Add(st);
				return st;
			}
			return null;
		}

		/// <summary>
		/// Sets the new name without checking it against the other tasks with TaskExists. Returns
		/// false only if the setter throws, and that exception is logged.
		/// </summary>
		public bool RenameScheduledTask(
			ScheduledTask scheduledTask,
			String newName)
		{
			bool bSuccess = false;
			try
			{
				scheduledTask.Name = newName;
				bSuccess = true;
			}
			catch (Exception eTop)
			{
				IsApp.m_evtLog.WriteEntry(eTop, "Error while renaming the scheduled task", 15, m_appName);
			}
			return bSuccess;
		}

		/// <summary>
		/// The name check uses TaskExists, but List.Remove then removes by reference. A task that
		/// is not in the list yet shares a name with one that is removes nothing and still returns
		/// true. A null argument throws inside the try, is logged, and gives false.
		/// </summary>
		public bool RemoveScheduledTask(
			ScheduledTask scheduledTaskToRemove)
		{
			bool bSuccess = false;
			try
			{
				if (TaskExists(scheduledTaskToRemove.Name))
				{
					scheduledTasks.Remove(scheduledTaskToRemove);
					bSuccess = true;
				}
			}
			catch (Exception eTop)
			{
				IsApp.m_evtLog.WriteEntry(eTop, "Error while removing the scheduled task", 15, m_appName);
			}
			return bSuccess;
		}

		/// <summary>
		/// Replaces the current tasks with those in the file and returns true only if the file had
		/// at least one task node. A missing file returns false with an empty list. Any exception
		/// is logged and ends the load, leaving the tasks read so far in place. The caller's
		/// actionsToProcess is passed on to LoadLogs and SaveLogs.
		/// </summary>
		public bool Load(
			String filename,
			ScheduledTask.ActionType actionsToProcess)
		{
			String sValue = null;
			int nSendMailTo = 0;
			bool bWebhookEnabled = false;
			String sWebhookEnabled = null;
			bool bLoaded = false;
			try
			{
				// Cleared before the existence check, so a missing file also leaves the manager
				// with no tasks.
				scheduledTasks.Clear();
				if (!File.Exists(filename)) { return false; }

				XmlDocument x = new XmlDocument();
				using (FileStream fs = File.OpenRead(filename)) { x.Load(fs); }
				bool bModified = false;
				foreach (XmlNode xnstask in x.SelectNodes("task_list/task"))
				{
					// send_mail_to is a bit mask. When it is absent, the three older boolean
					// elements are turned into bits: customer gives 1, admin gives 2, other gives
					// 16. So customer and other both true give 17.
					sValue = IsXmlNode.GetValue(xnstask, "send_mail_to");
					nSendMailTo = 0;
					if (String.IsNullOrEmpty(sValue))
					{
						// Older files keep one flag per recipient
						sValue = IsXmlNode.GetValue(xnstask, "send_mail_to_customer");
						try
						{
							if (Convert.ToBoolean(sValue))
							{
								nSendMailTo |= 1;
							}
						}
						catch {}

						sValue = IsXmlNode.GetValue(xnstask, "send_mail_to_admin");
						try
						{
							if (Convert.ToBoolean(sValue))
							{
								nSendMailTo |= 2;
							}
						}
						catch {}

						sValue = IsXmlNode.GetValue(xnstask, "send_mail_to_other");
						try
						{
							if (Convert.ToBoolean(sValue))
							{
								nSendMailTo |= 16;
							}
						}
						catch {}
					}
					else
					{
						try
						{
							// Text that is not an integer leaves the mask at 0.
							nSendMailTo = Convert.ToInt32(sValue);
						}
						catch {}
					}

					int nAggregateEmails = IsXmlNode.GetValue(xnstask, "aggregate_emails", 0);

					ScheduledTask scheduledTask =
						AddScheduledTask(
						IsXmlNode.GetValue(xnstask, "name"),
						IsXmlNode.GetValue(xnstask, "query"),
						IsXmlNode.GetValue(xnstask, "enabled"),
						IsXmlNode.GetValue(xnstask, "run_every"),
						IsXmlNode.GetValue(xnstask, "run_unit"),
						IsXmlNode.GetValue(xnstask, "starting_at"),
						IsXmlNode.GetValue(xnstask, "starting_on"),
						IsXmlNode.GetValue(xnstask, "webserver_uid"),
						nSendMailTo,
						IsXmlNode.GetValue(xnstask, "email_from"),
						IsXmlNode.GetValue(xnstask, "email_from_displayname"),
						nAggregateEmails,
						IsXmlNode.GetValue(xnstask, "force_start_time", false),
						IsXmlNode.GetValue(xnstask, "notes"));

					if (scheduledTask != null)
					{
						// Parse the actions for that task
						foreach (XmlNode xnaction in xnstask.SelectNodes("actions/action-email"))
						{
							// Each email action is named after its task, not after the action
							// node, and it receives the task-level recipient mask and the stored
							// email date format.
							ActionEmail ae = new ActionEmail(
								IsXmlNode.GetValue(xnstask, "name"),
								IsXmlNode.GetValue(xnaction, "enabled"),
								IsXmlNode.GetValue(xnaction, "email_to"),
								IsXmlNode.GetValue(xnaction, "email_cc"),
								IsXmlNode.GetValue(xnaction, "execute_before"),
								IsXmlNode.GetValue(xnaction, "execute_before_path"),
								IsXmlNode.GetValue(xnaction, "move2sentitemsfolder"),
								nSendMailTo,
								IsXmlNode.GetValue(xnaction, "email_from"),
								IsXmlNode.GetValue(xnaction, "email_from_displayname"),
								m_itemEmailDateFormat);
							scheduledTask.AddAction(ae);
						}

						foreach (XmlNode xnaction in xnstask.SelectNodes("actions/action-alert"))
						{
							ActionAlert aa = new ActionAlert(
								IsXmlNode.GetValue(xnaction, "name"));
							scheduledTask.AddAction(aa);
						}

						foreach (XmlNode xnaction in xnstask.SelectNodes("actions/action-clearmaintenanceplan"))
						{
							ActionClearMaintenancePlan acmp =
								new ActionClearMaintenancePlan(
									IsXmlNode.GetValue(xnstask, "name"),
									IsXmlNode.GetValue(xnaction, "enabled"));
							scheduledTask.AddAction(acmp);
						}

						foreach (XmlNode xnaction in xnstask.SelectNodes("actions/action-webhook"))
						{
							// A webhook action is enabled unless its enabled element holds text
							// that parses to false. A missing or empty element gives true. Text
							// that is not a boolean throws and ends the load.
							bWebhookEnabled = true;
							sWebhookEnabled = IsXmlNode.GetValue(xnaction, "enabled");
							if (!String.IsNullOrEmpty(sWebhookEnabled))
							{
								bWebhookEnabled = Convert.ToBoolean(sWebhookEnabled);
							}

							ActionWebhook awh = new ActionWebhook(
								IsXmlNode.GetValue(xnstask, "name"),
								IsXmlNode.GetValue(xnaction, "endpoint"),
								IsXmlNode.GetValue(xnaction, "method"),
								IsXmlNode.GetValue(xnaction, "payload"),
								bWebhookEnabled);
							scheduledTask.AddAction(awh);
						}

						// Older task files may keep last_started in the task itself. When it
						// parses, it is copied to the task's logger and bModified is set, so the
						// logs and the task file are written again below.
						sValue = IsXmlNode.GetValue(xnstask, "last_started");
						if (!String.IsNullOrEmpty(sValue))
						{
							DateTime dtLastStarted = DateTime.MinValue;
							try
							{
								// A null provider means the current culture is used with the
								// shared log date format. Text that does not match leaves MinValue
								// and the value is ignored.
								dtLastStarted = DateTime.ParseExact(sValue, ScheduledTaskLogger.DefaultFormatDate, null);
							}
							catch {}

							if (dtLastStarted != DateTime.MinValue)
							{
								if (scheduledTask.ScheduledTaskLogger != null)
								{
									scheduledTask.ScheduledTaskLogger.LastRun = dtLastStarted;
									bModified = true;
								}
							}
						}
					}
					bLoaded = true;
				}

				// The logs are read before the migration below, so the newest last start wins and
				// the logs of the other tasks are written back with it.
				LoadLogs(actionsToProcess);

				// Save writes no last_started element, so after this rewrite the start time lives
				// only in the logs and this step does not run again for that task. The task file
				// is backed up first because Save is called with backup set.
				if (bModified)
				{
					SaveLogs(0, actionsToProcess);
					Save(filename, true);
				}
			}
			catch(Exception e)
			{
				IsApp.m_evtLog.WriteEntry(e,
					String.Format(Properties.Resources.ERROR_READINGTASKS,
					filename), 5, m_appName);
			}

			return bLoaded;
		}

		/// <summary>
		/// Writes every task and its actions to the file as UTF-8 XML and returns true on success.
		/// With backup set, a copy is made first through IsFile.Backup using the resource
		/// extension. Errors are logged and give false.
		/// </summary>
		public bool Save(
			String filename,
			bool backup)
		{
			String sBackupFilename = null;
			bool bSave = false;
			try
			{
				if (backup)
				{
					IsFile.Backup(filename, Properties.Resources.BACKUP_FILE_EXTENSION, ref sBackupFilename);
				}

				// XmlTextWriter overwrites the file, so a failure part way leaves it incomplete.
				// The backup is the copy to fall back on.
				XmlTextWriter tw = new XmlTextWriter(filename, Encoding.UTF8);
				tw.Formatting = Formatting.Indented;
				tw.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

				tw.WriteStartElement("task_list");
				foreach (ScheduledTask scheduledTask in scheduledTasks)
				{
					tw.WriteStartElement("task");
					tw.WriteElementString("name",
						scheduledTask.Name);
					tw.WriteElementString("query",
						scheduledTask.Query);
					tw.WriteElementString("enabled",
						scheduledTask.Enabled.ToString());
					tw.WriteElementString("run_every",
						scheduledTask.RunEvery.ToString());
					tw.WriteElementString("run_unit",
						((int)scheduledTask.RunTimeUnit).ToString());
					// Written with the current culture's short date and read back by
					// AddScheduledTask with the same "d" pattern.
					tw.WriteElementString("starting_on",
						scheduledTask.StartingOn.ToString("d"));
					// Written with a format from the resources, while AddScheduledTask reads it
					// with "T" and then "R". If neither matches, the start time becomes the load
					// time.
					tw.WriteElementString("starting_at",
						scheduledTask.StartingAt.ToString(Properties.Resources.SCHEDULEDTASK_STARTAT));
					tw.WriteElementString("webserver_uid",
						scheduledTask.WebServiceProfile);
					tw.WriteElementString("send_mail_to",
						scheduledTask.SendMailTo.ToString());
					tw.WriteElementString("aggregate_emails",
						scheduledTask.AggregateEmails.ToString());
					tw.WriteElementString("force_start_time",
						scheduledTask.ForceStartTime.ToString());
					// Notes must not be null here, because ToString is called on it.
					tw.WriteElementString("notes",
						scheduledTask.Notes.ToString());
					tw.WriteStartElement("actions");

					foreach (Action ac in scheduledTask.Actions)
					{
						// Each action writes its own element inside "actions". Load reads back
						// only the action-email, action-alert, action-clearmaintenanceplan and
						// action-webhook elements.
						ac.Save(tw);
					}
					tw.WriteEndElement(); // for the Actions
					tw.WriteEndElement(); // for the Task
				}
				tw.WriteEndElement();
				tw.Close();
				bSave = true;
			}
			catch(Exception e)
			{
				IsApp.m_evtLog.WriteEntry(e,
					String.Format(Properties.Resources.ERROR_SAVINGTASKS,
					filename), 10, m_appName);
			}

			return bSave;
		}

		/// <summary>
		/// Loads the log file of the given action type
		/// </summary>
		private XmlDocument LoadLogsFile(
			ScheduledTask.ActionType a)
		{
			// Picks the log file for the action type, checks that it exists and parses it. Returns
			// null if no file exists or on an outer error. The UI prefers its own file and falls
			// back to the shared one, while every other type reads only the shared one.
			XmlDocument xDoc = null;
			String sFilename = String.Empty;
			try
			{
				if (a == ScheduledTask.ActionType.UI)
				{
					sFilename = Path.Combine(IsApp.UserDir,
						Properties.Resources.IS_OUTPUT_FORMATTED_HTML_RENDERING_UI);
					if (!File.Exists(sFilename))
					{
						sFilename = Path.Combine(IsApp.UserDir,
							Properties.Resources.IS_OUTPUT_FORMATTED_HTML_RENDERING);
					}
				}
				else
				{
					sFilename = Path.Combine(IsApp.UserDir,
						Properties.Resources.IS_OUTPUT_FORMATTED_HTML_RENDERING);
				}

				IsApp.m_evtLog.WriteEntry(
					String.Format(Properties.Resources.DEBUG_37, sFilename, a.ToString()), 125, m_appName);
				if (!File.Exists(sFilename))
				{
					IsApp.m_evtLog.WriteEntry(
						String.Format(Properties.Resources.DEBUG_38, sFilename, a.ToString()), 130, m_appName);
					return null;
				}

				// Waits one second after each failed attempt, so a file that stays locked or
				// unreadable costs about five seconds. A successful load breaks out before the
				// sleep. After five failures the returned document is a fresh one with no nodes,
				// so callers find no tasks in it.
				for (int i = 0; i < 5; i++) // try up to 5 times to load it
				{
					try
					{
						xDoc = new XmlDocument();
						using (FileStream fs = File.OpenRead(sFilename)) { xDoc.Load(fs); }
						break;
					}
					catch {} // the file may be locked while it is being written, retry
					Thread.Sleep(1000);
				}
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteEntry(e,
					String.Format(Properties.Resources.ERROR_READING_FORMATTEDHTMLFILE,
					sFilename), 45, m_appName);
			}
			return xDoc;
		}

		/// <summary>
		/// Reads the last_run_special_tasks attribute of the task_logs root. It returns MinValue
		/// when there is no file, no root, no attribute, or text that does not match the log format
		/// in the invariant culture, and the daily purge then counts as due.
		/// </summary>
		public DateTime GetLastRunSpecialTasks(
			ScheduledTask.ActionType actionTypesToProcess)
		{
			DateTime dtLastRun = DateTime.MinValue;
			try
			{
				XmlDocument xDoc = LoadLogsFile(actionTypesToProcess);
				if (xDoc == null)
				{
					return DateTime.MinValue;
				}

				XmlNode xnSpecialTasks = xDoc.SelectSingleNode("task_logs");
				if (xnSpecialTasks != null)
				{
					XmlAttribute xaLastRun = xnSpecialTasks.Attributes["last_run_special_tasks"];
					String sLastRun = (xaLastRun != null) ? xaLastRun.Value : "";
					if (!String.IsNullOrEmpty(sLastRun))
					{
						dtLastRun = DateTime.ParseExact(sLastRun, ScheduledTaskLogger.DefaultFormatDate, CultureInfo.InvariantCulture);
					}
				}
			}
			catch {};
			return dtLastRun;
		}

		/// <summary>
		/// Copies the run state kept in a log document into the loggers of the tasks already
		/// loaded. A null document counts as success. Log entries for unknown task names are
		/// skipped. Any parse error stops the walk, is logged and gives false, leaving the earlier
		/// tasks updated.
		/// </summary>
		private bool LogParse(
			XmlDocument xDocLogs,
			ScheduledTask.ActionType actionsToProcess)
		{
			String taskName = null;
			ScheduledTask st = null;
			String sTempLog = null;
			bool bLastStartedUpdated = false;
			bool retVal = false;
			try
			{
				if (xDocLogs == null)
				{
					return true;
				}

				foreach (XmlNode xn in xDocLogs.SelectNodes("task_logs/task"))
				{
					taskName = IsXmlNode.GetValue(xn, "name");

					st = FindScheduledTask(taskName);
					if (st == null)
					{
						continue;
					}

					IsApp.m_evtLog.WriteEntry(
						String.Format("Loading the logs of task {0}", taskName), 95, m_appName);
					ScheduledTaskLogger stl = st.ScheduledTaskLogger;
					if (stl == null)
					{
						// Tasks without a logger get a new one here, so SaveLogs and the scheduler
						// later find a logger on every task that had a log entry.
						stl = new ScheduledTaskLogger(st, false);
						st.ScheduledTaskLogger = stl;
					}
					stl.ForceRunNow = IsXmlNode.GetValue(xn, "run_now", false);

					bLastStartedUpdated = false;
					sTempLog = IsXmlNode.GetValue(xn, "last_started");
					if (!String.IsNullOrEmpty(sTempLog))
					{
						DateTime dtLastStarted = DateTime.ParseExact(sTempLog,
							ScheduledTaskLogger.DefaultFormatDate, null);
						// The later of the two start times wins, whether it came from the task
						// file in Load or from this log. Only when the log supplied the newer time
						// are its status, message and error fields taken below, so they stay
						// consistent with that start.
						if (stl.LastRun == DateTime.MinValue ||
							dtLastStarted > stl.LastRun)
						{
							stl.LastRun = dtLastStarted;
							bLastStartedUpdated = true;
						}
						IsApp.m_evtLog.WriteEntry(
							String.Format("{0}: last started on {1}", taskName,
							stl.LastRun.ToString(ScheduledTaskLogger.DefaultFormatDate)), 100, m_appName);
					}
					else
					{
						IsApp.m_evtLog.WriteError(
							String.Format("{0}: no last start time found in the logs", taskName), 110, m_appName);
					}

					sTempLog = IsXmlNode.GetValue(xn, "expected_time_to_run");
					if (!String.IsNullOrEmpty(sTempLog))
					{
						stl.NextRunDate = DateTime.ParseExact(sTempLog,
							ScheduledTaskLogger.DefaultFormatDate, null);
						// A planned run that is already past is not replayed here.
						// ComputeNextRunDate works out a new date from now, and the missed time is
						// logged unless the task is hidden.
						if (stl.NextRunDate < DateTime.Now)
						{
							DateTime dtMissedRun = stl.NextRunDate;
							StringBuilder sbMsg = new StringBuilder();
							st.ComputeNextRunDate(DateTime.Now, sbMsg);
							if (!st.IsHidden)
							{
								IsApp.m_evtLog.WriteEntry(
									String.Format("{0}: the run expected on {1} was missed. {2}", taskName,
									dtMissedRun.ToString(ScheduledTaskLogger.DefaultFormatDate), sbMsg.ToString()),
									113, m_appName);
							}
						}
						else
						{
							IsApp.m_evtLog.WriteEntry(
								String.Format("{0}: next run expected on {1}", taskName,
								stl.NextRunDate.ToString(ScheduledTaskLogger.DefaultFormatDate)),
								111, m_appName);
						}
					}
					else
					{
						// Without a stored expected time, the next run date is computed from now.
						StringBuilder sbMsg = new StringBuilder();
						st.ComputeNextRunDate(DateTime.Now, sbMsg);
						IsApp.m_evtLog.WriteError(
							String.Format("{0}: no expected run time found in the logs. {1}", taskName, sbMsg.ToString()),
							112, m_appName);
					}

					if (bLastStartedUpdated)
					{
						sTempLog = IsXmlNode.GetValue(xn, "status");
						if (!String.IsNullOrEmpty(sTempLog))
						{
							stl.LastRunStatus = (ActionLogger.TaskStatus)Enum.Parse(
								typeof(ActionLogger.TaskStatus), sTempLog);
						}
						stl.LastRunMessage = IsXmlNode.GetValue(xn, "message");

						sTempLog = IsXmlNode.GetValue(xn, "finished_on");
						// Unlike the other fields, an empty string is tested only by length here.
						// A missing element must therefore come back from GetValue as an empty
						// string, not null.
						if (sTempLog.Length > 0)
						{
							stl.LastError = DateTime.ParseExact(sTempLog,
								ScheduledTaskLogger.DefaultFormatDate, null);
						}
						stl.LastErrorMessage = IsXmlNode.GetValue(xn, "error_message");
					}

					// Email actions are run in the background
					if ((actionsToProcess & ScheduledTask.ActionType.Background) == ScheduledTask.ActionType.Background)
					{
						XmlNode xnEmail = xn.SelectSingleNode("action_loggers/" + typeof(ActionEmail).ToString());
						if (xnEmail != null)
						{
							if (stl.EmailLogger == null)
							{
								// The lines below read the logger back through EmailLogger, so the
								// logger added here must be the one that property returns.
								stl.ActionLoggers.Add(new ActionLogger(new ActionEmail(st.Name)));
							}
							else
							{
								stl.EmailLogger.Name = st.Name;
							}

							sTempLog = IsXmlNode.GetValue(xnEmail, "last_started");
							if (!String.IsNullOrEmpty(sTempLog))
							{
								stl.EmailLogger.LastRun = DateTime.ParseExact(sTempLog,
									ScheduledTaskLogger.DefaultFormatDate, null);
							}

							sTempLog = IsXmlNode.GetValue(xnEmail, "status");
							if (!String.IsNullOrEmpty(sTempLog))
							{
								stl.EmailLogger.LastRunStatus = (ActionLogger.TaskStatus)Enum.Parse(
									typeof(ActionLogger.TaskStatus), sTempLog);
							}
							stl.EmailLogger.LastRunMessage = IsXmlNode.GetValue(xnEmail, "message");

							sTempLog = IsXmlNode.GetValue(xnEmail, "finished_on");
							if (!String.IsNullOrEmpty(sTempLog))
							{
								stl.EmailLogger.LastError = DateTime.ParseExact(sTempLog,
									ScheduledTaskLogger.DefaultFormatDate, null);
							}
							stl.EmailLogger.LastErrorMessage = IsXmlNode.GetValue(xnEmail, "error_message");
						}
					}
					else
					{
						stl.DeleteActionLogger(typeof(ActionEmail));
					}

					// Alert actions are run in the UI
					if ((actionsToProcess & ScheduledTask.ActionType.UI) == ScheduledTask.ActionType.UI)
					{
						XmlNode xnAlert = xn.SelectSingleNode("action_loggers/" + typeof(ActionAlert).ToString());
						if (xnAlert != null)
						{
							if (stl.AlertLogger == null)
							{
								stl.ActionLoggers.Add(new ActionLogger(new ActionAlert(st.Name)));
							}
							else
							{
								stl.AlertLogger.Name = st.Name;
							}

							sTempLog = IsXmlNode.GetValue(xnAlert, "last_started");
							if (!String.IsNullOrEmpty(sTempLog))
							{
								stl.AlertLogger.LastRun = DateTime.ParseExact(sTempLog,
									ScheduledTaskLogger.DefaultFormatDate, null);
							}

							sTempLog = IsXmlNode.GetValue(xnAlert, "status");
							if (!String.IsNullOrEmpty(sTempLog))
							{
								stl.AlertLogger.LastRunStatus = (ActionLogger.TaskStatus)Enum.Parse(
									typeof(ActionLogger.TaskStatus), sTempLog);
							}
							stl.AlertLogger.LastRunMessage = IsXmlNode.GetValue(xnAlert, "message");

							sTempLog = IsXmlNode.GetValue(xnAlert, "finished_on");
							if (!String.IsNullOrEmpty(sTempLog))
							{
								stl.AlertLogger.LastError = DateTime.ParseExact(sTempLog,
									ScheduledTaskLogger.DefaultFormatDate, null);
							}
							stl.AlertLogger.LastErrorMessage = IsXmlNode.GetValue(xnAlert, "error_message");
						}
					}
					else
					{
						stl.DeleteActionLogger(typeof(ActionAlert));
					}
				}
				retVal = true;
			}
			catch(Exception e)
			{
				IsApp.m_evtLog.WriteEntry(e, "Error while parsing the task logs", 96, m_appName);
			}
			return retVal;
		}

		/// <summary>
		/// All and UI read the UI log file, which LoadLogsFile falls back to the shared file when
		/// missing. Any other type reads the file for that type. The requested types are still
		/// passed to LogParse, which decides which action loggers to keep.
		/// </summary>
		public bool LoadLogs(
			ScheduledTask.ActionType actionTypesToProcess)
		{
			if (actionTypesToProcess == ScheduledTask.ActionType.All ||
				actionTypesToProcess == ScheduledTask.ActionType.UI)
			{
				XmlDocument xDocUI = LoadLogsFile(ScheduledTask.ActionType.UI);
				return LogParse(xDocUI, actionTypesToProcess);
			}
			XmlDocument xDoc = LoadLogsFile(actionTypesToProcess);
			return LogParse(xDoc, actionTypesToProcess);
		}

		/// <summary>
		/// Builds a new list on each call with the loggers of the tasks that have one, in task
		/// order. Tasks without a logger are left out.
		/// </summary>
		public List<ScheduledTaskLogger> Loggers
		{
			get
			{
				List<ScheduledTaskLogger> loggers = new List<ScheduledTaskLogger>(scheduledTasks.Count);
				foreach (ScheduledTask st in scheduledTasks)
				{
					if (st.ScheduledTaskLogger != null)
					{
						loggers.Add(st.ScheduledTaskLogger);
					}
				}
				return loggers;
			}
		}

		/// <summary>
		/// Records in the logs when the special daily tasks were run
		/// </summary>
		public void SaveSpecialTaskToLogs()
		{
			String filename = Path.Combine(IsApp.UserDir,
				Properties.Resources.IS_OUTPUT_FILENAME_FORMATTED_HTML);
			try
			{
				XmlDocument x = new XmlDocument();
				using (FileStream fs = File.OpenRead(filename)) { x.Load(fs); }
				XmlNode xnSpecialTasks = x.SelectSingleNode("task_logs");
				if (xnSpecialTasks != null)
				{
					XmlAttribute xaLastRun = xnSpecialTasks.Attributes["last_run_special_tasks"];
					DateTime dtNow = DateTime.Now;
					String sLastRun = dtNow.ToString(ScheduledTaskLogger.DefaultFormatDate, CultureInfo.InvariantCulture);
					if (xaLastRun == null)
					{
						xaLastRun = x.CreateAttribute("last_run_special_tasks");
						xaLastRun.Value = sLastRun;
						xnSpecialTasks.Attributes.Append(xaLastRun);
					}
					else
					{
						xaLastRun.Value = sLastRun;
					}
					x.Save(filename);
				}
			}
			catch {}
		}

		/// <summary>
		/// Rewrites a whole log file from the in-memory loggers. UI and All write the UI file, and
		/// any other type writes the shared file. nextRunTask is the wait in seconds until the next
		/// pass. Every task must have a ScheduledTaskLogger, or writing its entry throws. On
		/// failure the error is logged and rethrown to the caller.
		/// </summary>
		public bool SaveLogs(
			int nextRunTask,
			ScheduledTask.ActionType actionTypesToProcess)
		{
			bool retVal = false;
			String filename = String.Empty;
			if (actionTypesToProcess == ScheduledTask.ActionType.UI ||
				actionTypesToProcess == ScheduledTask.ActionType.All)
			{
				filename = Path.Combine(IsApp.UserDir,
					Properties.Resources.IS_OUTPUT_FILENAME_FORMATTED_HTML_UI);
			}
			else
			{
				filename = Path.Combine(IsApp.UserDir,
					Properties.Resources.IS_OUTPUT_FILENAME_FORMATTED_HTML);
			}

			// Record Task Logs
			try
			{
				XmlTextWriter tw = new XmlTextWriter(filename, Encoding.UTF8);
				tw.Formatting = Formatting.Indented;
				tw.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

				tw.WriteStartElement("task_logs");
				tw.WriteAttributeString("next_run",
					nextRunTask.ToString());
				try
				{
					// next_run_date is now plus the wait. A wait of 300 seconds at 10:00:00 gives
					// 10:05:00.
					DateTime dtNextRun = DateTime.Now.AddSeconds(nextRunTask);
					tw.WriteAttributeString("next_run_date",
						dtNextRun.ToString(ScheduledTaskLogger.DefaultFormatDate));
				}
				catch {}

				if (m_dtLastRunSpecialTasks != DateTime.MinValue)
				{
					tw.WriteAttributeString("last_run_special_tasks",
						LastRunSpecialTasks.ToString(ScheduledTaskLogger.DefaultFormatDate, CultureInfo.InvariantCulture));
				}

				foreach (ScheduledTask scheduledTask in scheduledTasks)
				{
					tw.WriteStartElement("task");
					tw.WriteElementString("name",
						scheduledTask.Name);
					tw.WriteElementString("last_started",
						scheduledTask.ScheduledTaskLogger.LastRun.ToString(ScheduledTaskLogger.DefaultFormatDate));
					tw.WriteElementString("status",
						scheduledTask.ScheduledTaskLogger.LastRunStatus.ToString());
					tw.WriteElementString("message",
						scheduledTask.ScheduledTaskLogger.LastRunMessage);
					tw.WriteElementString("finished_on",
						scheduledTask.ScheduledTaskLogger.LastError.ToString(ScheduledTaskLogger.DefaultFormatDate));
					tw.WriteElementString("error_message",
						scheduledTask.ScheduledTaskLogger.LastErrorMessage);
					tw.WriteElementString("run_now",
						scheduledTask.ScheduledTaskLogger.ForceRunNow.ToString());
					tw.WriteElementString("expected_time_to_run",
						scheduledTask.ScheduledTaskLogger.NextRunDate.ToString(ScheduledTaskLogger.DefaultFormatDate));

					tw.WriteStartElement("action_loggers");
					foreach (ActionLogger al in scheduledTask.ScheduledTaskLogger.ActionLoggers)
					{
						bool isAlert = al.LoggerAction is ActionAlert;
						// The UI only records the alerts and the background everything else
						if (actionTypesToProcess == ScheduledTask.ActionType.UI &&
							!isAlert)
						{
							continue;
						}

						if (!(actionTypesToProcess == ScheduledTask.ActionType.Background && isAlert))
						{
							// The element name is the full type name of the action, which is the
							// name LogParse looks up under action_loggers.
							tw.WriteStartElement(al.LoggerAction.GetType().ToString());
							tw.WriteElementString("last_started",
								al.LastRun.ToString(ScheduledTaskLogger.DefaultFormatDate));
							tw.WriteElementString("status",
								al.LastRunStatus.ToString());
							tw.WriteElementString("message",
								al.LastRunMessage);
							tw.WriteElementString("finished_on",
								al.LastError.ToString(ScheduledTaskLogger.DefaultFormatDate));
							tw.WriteElementString("error_message",
								al.LastErrorMessage);
							tw.WriteEndElement();
						}
					}
					tw.WriteEndElement(); // action loggers

					tw.WriteEndElement(); // the "task"
				}

				tw.WriteEndElement();
				tw.Close();

				retVal = true;
			}
			catch(Exception e)
			{
				IsApp.m_evtLog.WriteEntry(e,
					String.Format(Properties.Resources.ERROR_SAVING_LOGS,
					filename), 55, m_appName);
				throw e;
			}

			return retVal;
		}

		/// <summary>
		/// Returns the failed action runs, the latest first
		/// </summary>
		public List<ActionLogger> FindErrors(
			bool useAgentAsService,
			int maxErrors,
			int lastXDays)
		{
			List<ActionLogger> errors = new List<ActionLogger>();
			DateTime dtToday = DateTime.Today;
			foreach (ScheduledTaskLogger stl in Loggers)
			{
				foreach (ActionLogger al in stl.ActionLoggers)
				{
					if (al.LastRunStatus == ActionLogger.TaskStatus.Failed)
					{
						// A failure with no recorded time cannot be dated or sorted, so it is only
						// logged and skipped.
						if (al.LastError != DateTime.MinValue)
						{
							if (lastXDays != -1) // All Time
							{
								if (al.LastError < dtToday.AddDays(-lastXDays)) // prior to last x days
								{
									IsApp.m_evtLog.WriteEntry(
										String.Format("{0}: failure on {1} is too old, skipping", stl.ScheduledTask.Name,
										al.LastError.ToString()),
										135, m_appName);
									continue;
								}
							}
							errors.Add(al);
						}
						else
						{
							IsApp.m_evtLog.WriteEntry(
								String.Format("{0}: skipping a failure without a date", stl.ScheduledTask.Name),
								140, m_appName);
						}
					}
				}
			}
			IsApp.m_evtLog.WriteEntry(
				String.Format("Errors found: {0}", errors.Count),
				145, m_appName);
			errors.Sort(delegate(ActionLogger a, ActionLogger b)
			{
				// b is compared to a to put the most recent failure first.
				return DateTime.Compare(b.LastError, a.LastError);
			});
			if (maxErrors != -1)
			{
				if (errors.Count > maxErrors)
				{
					errors = errors.Take(maxErrors).ToList();
				}
			}
			return errors;
		}

		/// <summary>
		/// First task whose name matches in any case, or null when none does.
		/// </summary>
		public ScheduledTask FindScheduledTask(
			String taskName)
		{
			ScheduledTask scheduledTask = null;
			try
			{
				foreach (ScheduledTask st in scheduledTasks)
				{
					if (String.Compare(st.Name, taskName, true) == 0)
					{
						scheduledTask = st;
						break;
					}
				}
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteEntry(e,
					String.Format(Properties.Resources.ERROR_CANNOT_FIND_TASK, taskName), 20, m_appName);
			}
			return scheduledTask;
		}

		/// <summary>
		/// Throws an exception if file is not valid.
		/// </summary>
		public void ValidateFile(
			String filename)
		{
			XmlDocument xScheduledTasks = new XmlDocument();
			xScheduledTasks.Load(filename);
			xScheduledTasks.Save(filename);
		}

		/// <summary>
		/// Turns the task's RunEvery and unit into a span, so RunEvery 2 with Hours gives 2 hours.
		/// Any unit other than Days, Hours or Minutes keeps the 30 second default.
		/// </summary>
		public TimeSpan CalculateNextIteration(
			ScheduledTask scheduledTask)
		{
			// Default is 30 seconds
			TimeSpan ts = new TimeSpan(0, 0, 30);
			ScheduledTask.RunUnits runUnit = scheduledTask.RunTimeUnit;
			switch(runUnit)
			{
				case ScheduledTask.RunUnits.Days:
					ts = new TimeSpan(scheduledTask.RunEvery, 0, 0, 0);
					break;
				case ScheduledTask.RunUnits.Hours:
					ts = new TimeSpan(0, scheduledTask.RunEvery, 0, 0);
					break;
				case ScheduledTask.RunUnits.Minutes:
					ts = new TimeSpan(0, 0, scheduledTask.RunEvery, 0);
					break;
			}

			return ts;
		}

		/// <summary>
		/// Sets nextTask to the seconds from now until the earliest NextRunDate among all tasks, so
		/// it reflects the task run soonest, not only st. st is used only when the list is empty.
		/// Both times are converted to UTC before subtracting. With a next run at 10:05:00 and now
		/// at 10:00:00 the result is 300.
		/// </summary>
		public void CalculateNextTimerInterval(
			DateTime now,
			ScheduledTask st,
			ref long nextTask)
		{
			DateTime dtTime = DateTime.MaxValue;
			if (scheduledTasks.Count == 0 &&
				st != null)
			{
				dtTime = st.ScheduledTaskLogger.NextRunDate;
			}
			else
			{
				// Find the next task to run
				foreach (ScheduledTask scheduledTask in scheduledTasks)
				{
					if (scheduledTask.ScheduledTaskLogger.NextRunDate < dtTime)
					{
						dtTime = scheduledTask.ScheduledTaskLogger.NextRunDate;
					}
				}
			}

			TimeSpan tsNextTask = dtTime.ToUniversalTime() - now.ToUniversalTime();
			// The fraction of a second is dropped by the cast.
			nextTask = (long)tsNextTask.TotalSeconds;

			// Minimum 30 seconds
			if (nextTask <= 0)
			{
				// A due or overdue task gives zero or a negative value, which is raised to 30 so
				// the timer is never set to a non-positive wait.
				nextTask = (long)30;
			}
		}

		/// <summary>
		/// Calculate the next Run time
		/// </summary>
		public void CalculateNextRuntime(
			ScheduledTask scheduledTask,
			DateTime now,
			bool forceStartTimeJustRan,
			ref long nextTask)
		{
			try
			{
				// Daily tasks with a forced start time take their next date from
				// ComputeNextRunDate. Everything else either starts from the start settings, when
				// never run, or adds one interval to the last run.
				if (scheduledTask.ForceStartTime &&
					scheduledTask.RunTimeUnit == ScheduledTask.RunUnits.Days)
				{
					StringBuilder sbMsg = new StringBuilder();
					scheduledTask.ComputeNextRunDate(now, sbMsg);
				}
				else if (scheduledTask.ScheduledTaskLogger.LastRun == DateTime.MinValue)
				{
					// A start day still in the future gives that day at the start hour and minute.
					if (scheduledTask.StartingOn.Date > now.Date)
					{
						scheduledTask.ScheduledTaskLogger.NextRunDate = new DateTime(scheduledTask.StartingOn.Year,
							scheduledTask.StartingOn.Month,
							scheduledTask.StartingOn.Day,
							scheduledTask.StartingAt.Hour,
							scheduledTask.StartingAt.Minute,
							0);
					}
					else if (scheduledTask.RunTimeUnit == ScheduledTask.RunUnits.Days)
					{
						// With a start time of 09:30 and now at 08:00, the next run is today at
						// 09:30. Once 09:30 has passed, the next run is at the start minute of the
						// following hour.
						if (now.Hour > scheduledTask.StartingAt.Hour ||
							(now.Hour == scheduledTask.StartingAt.Hour && now.Minute > scheduledTask.StartingAt.Minute))
						{
							scheduledTask.ScheduledTaskLogger.NextRunDate = new DateTime(now.Year,
								now.Month,
								now.Day,
								now.Hour,
								scheduledTask.StartingAt.Minute,
								0).AddHours(1);
						}
						else
						{
							scheduledTask.ScheduledTaskLogger.NextRunDate = new DateTime(now.Year,
								now.Month,
								now.Day,
								scheduledTask.StartingAt.Hour,
								scheduledTask.StartingAt.Minute,
								0);
						}
					}
					else if (scheduledTask.RunTimeUnit == ScheduledTask.RunUnits.Hours)
					{
						// For hourly tasks with start minute 15, now at 10:20 gives 11:15.
						if (now.Minute > scheduledTask.StartingAt.Minute)
						{
							scheduledTask.ScheduledTaskLogger.NextRunDate = new DateTime(now.Year,
								now.Month,
								now.Day,
								now.Hour,
								scheduledTask.StartingAt.Minute,
								0).AddHours(1);
						}
						else
						{
							scheduledTask.ScheduledTaskLogger.NextRunDate = new DateTime(now.Year,
								now.Month,
								now.Day,
								scheduledTask.StartingAt.Hour,
								scheduledTask.StartingAt.Minute,
								0);
						}
					}
					else if (scheduledTask.RunTimeUnit == ScheduledTask.RunUnits.Minutes)
					{
						// Rounds up to the next whole minute, so 10:20:45 gives 10:21:00.
						scheduledTask.ScheduledTaskLogger.NextRunDate = new DateTime(now.Year,
							now.Month,
							now.Day,
							now.Hour,
							now.Minute,
							0).AddMinutes(1);
					}
				}
				else
				{
					// With a last run of 10:00 and RunEvery 2 in Hours, the next run becomes
					// 12:00.
					TimeSpan ts = CalculateNextIteration(scheduledTask);
					scheduledTask.ScheduledTaskLogger.NextRunDate =
						scheduledTask.ScheduledTaskLogger.LastRun.Add(ts);
				}

				IsApp.m_evtLog.WriteEntry(
					String.Format(Properties.Resources.SCHEDULEDTASK_NEXTTASKTIME,
					scheduledTask.Name,
					scheduledTask.ScheduledTaskLogger.NextRunDate.ToString(ScheduledTaskLogger.DefaultFormatDate)), 119, m_appName);

				CalculateNextTimerInterval(now, scheduledTask, ref nextTask);

				IsApp.m_evtLog.WriteEntry(
					String.Format(Properties.Resources.SCHEDULEDTASK_NEXTTIMEINTERVALMUSTBECHANGED,
					scheduledTask.Name, nextTask,
					now.AddSeconds(nextTask).ToString(ScheduledTaskLogger.DefaultFormatDate)), 120, m_appName);
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteEntry(e,
					String.Format(Properties.Resources.ERROR_PROCESSING_TASK,
					scheduledTask.Name), 60, m_appName);
			}
		}

		/// <summary>
		/// The time used by ProcessScheduledTasks for its due checks. It is the simulated time when
		/// one is set, so runs can be tested at chosen moments, and otherwise the real clock.
		/// </summary>
		public DateTime CurrentTime
		{
			get
			{
				if (SimulatedTime != DateTime.MinValue)
				{
					return SimulatedTime;
				}
				return DateTime.Now;
			}
		}

		public DateTime SimulatedTime
		{
			get { return m_dtSimulatedTime; }
			set { m_dtSimulatedTime = value; }
		}

		/// <summary>
		/// Set by RunSpecialDailyTasks before the purge. SaveLogs writes it only when it is not
		/// MinValue.
		/// </summary>
		public DateTime LastRunSpecialTasks
		{
			get { return m_dtLastRunSpecialTasks; }
			set { m_dtLastRunSpecialTasks = value; }
		}

		/// <summary>
		/// Gives the shared profile manager, building and loading it if the field is null. It
		/// reloads the profiles while none are held, so a failed or empty load is retried on the
		/// next call.
		/// </summary>
		private QlmServerUtils.WebServiceProfileMgr LoadWebServiceProfileMgr()
		{
			if (m_wsProfileMgr == null)
			{
				m_wsProfileMgr = new QlmServerUtils.WebServiceProfileMgr();
				m_wsProfileMgr.Load();
				return m_wsProfileMgr;
			}
			if (m_wsProfileMgr.WebServiceProfiles.Count == 0)
			{
				m_wsProfileMgr.Load();
			}
			return m_wsProfileMgr;
		}

		/// <summary>
		/// Loads the tasks and runs the ones that are due
		/// </summary>
		public void ProcessScheduledTasks(
			BackgroundWorker worker,
			ScheduledTask.ActionType actionTypesToProcess,
			ref int nextRunTask)
		{
			int nMaxInterval = 0;
			long nextTask = 0;
			DateTime dtNow = DateTime.MinValue;
			String reason = null;
			if (actionTypesToProcess == ScheduledTask.ActionType.None)
			{
				return;
			}

			String sTaskFilename = Path.Combine(IsApp.UserDir,
				Properties.Resources.QLM_DIR_USER_TASK);
			String loggerId = Guid.NewGuid().ToString();

			// The daily purge runs only on pure Background passes and before the task file is
			// read.
			if (actionTypesToProcess == ScheduledTask.ActionType.Background)
			{
				RunSpecialDailyTasks();
			}

			IsApp.m_evtLog.WriteEntry(
				String.Format(Properties.Resources.STARTINGTASKLOOP, loggerId), 60, m_appName);
			// 86400 seconds is one day. It is the upper limit of the wait and the start value of
			// nextTask.
			nMaxInterval = 86400; // one day in seconds
			nextTask = nMaxInterval;
			if (Load(sTaskFilename, actionTypesToProcess))
			{
				IsApp.m_evtLog.WriteEntry(
					String.Format(Properties.Resources.SCHEDULEDTASK_AVAILABLE, scheduledTasks.Count),
					65, m_appName);
				bool bLogsChanged = false;
				foreach (ScheduledTask scheduledTask in scheduledTasks)
				{
					// Taken again for each task, so a long task run moves the clock for the tasks
					// after it.
					dtNow = CurrentTime;
					// May lower RunEvery before the due checks below, for tasks using a demo
					// license server.
					CheckMinimumInterval(scheduledTask);
					IsApp.m_evtLog.WriteEntry(
						String.Format(Properties.Resources.SCHEDULEDTASK_LOGGER_LASTSTARTED_FORMAT,
						scheduledTask.Name,
						scheduledTask.ScheduledTaskLogger.LastRun.ToString(ScheduledTaskLogger.DefaultFormatDate)),
						70, m_appName);

					// Process only enabled tasks with actions
					if (!scheduledTask.Enabled ||
						scheduledTask.Actions.Count <= 0)
					{
						continue;
					}

					// Each side runs only tasks that hold actions it can execute. An All pass
					// skips neither check.
					if (actionTypesToProcess == ScheduledTask.ActionType.UI &&
						!scheduledTask.ContainsUIActions)
					{
						continue;
					}

					if (actionTypesToProcess == ScheduledTask.ActionType.Background &&
						!scheduledTask.ContainsBackgroundActions)
					{
						continue;
					}

					bool bLastStartedSet = false;
					TimeSpan tsTimeBeforeRerunning;
					switch (scheduledTask.RunTimeUnit)
					{
						case ScheduledTask.RunUnits.Days:
							// A never-run task has LastRun at MinValue, so the elapsed days are
							// huge and the task counts as due by interval.
							tsTimeBeforeRerunning = dtNow - scheduledTask.ScheduledTaskLogger.LastRun;
							bool bForcedRun = scheduledTask.CheckForceStartTimeCriteria(dtNow, out reason);
							if (bForcedRun)
							{
								IsApp.m_evtLog.WriteEntry(reason, 116, m_appName);
							}
							else
							{
								IsApp.m_evtLog.WriteEntry(reason, 117, m_appName);
							}

							// Due when enough whole days have passed, when a run now was requested
							// through the logs, or when the forced start time criteria say so.
							// Even then CheckStartCriteria must agree before the task runs.
							if (tsTimeBeforeRerunning.TotalDays >= scheduledTask.RunEvery ||
								scheduledTask.ScheduledTaskLogger.ForceRunNow ||
								bForcedRun)
							{
								if (scheduledTask.CheckStartCriteria(dtNow, true, true))
								{
									ProcessScheduledTask(worker, scheduledTask, actionTypesToProcess);
									bLogsChanged = true;
								}
								else
								{
									IsApp.m_evtLog.WriteEntry(
										String.Format(Properties.Resources.SCHEDULEDTASK_CANTRUNNOW,
										scheduledTask.Name, scheduledTask.StartingAt), 115, m_appName);
								}
							}
							else
							{
								IsApp.m_evtLog.WriteEntry(
									String.Format(Properties.Resources.SCHEDULEDTASK_CANTRUNNOW_RUNEVERY,
									scheduledTask.Name, tsTimeBeforeRerunning.TotalDays),
									71, m_appName);
							}
							CalculateNextRuntime(scheduledTask, dtNow, bForcedRun, ref nextTask);
							break;
						case ScheduledTask.RunUnits.Hours:
							// A never-run hourly task whose start time has been reached today gets
							// LastRun backdated by one interval, which makes it due at once. With
							// RunEvery 3 and now at 10:00, LastRun becomes 07:00 and 3 hours have
							// passed.
							if (scheduledTask.ScheduledTaskLogger.LastRun == DateTime.MinValue)
							{
								TimeSpan tsSinceStartAt = DateTime.Now - new DateTime(dtNow.Year,
									dtNow.Month,
									dtNow.Day,
									scheduledTask.StartingAt.Hour,
									scheduledTask.StartingAt.Minute,
									0);
								if ((long)tsSinceStartAt.TotalMinutes >= 0)
								{
									// Setting LastRun changes the logs, so bLogsChanged is set and
									// the logs are saved even if the task does not run.
									scheduledTask.ScheduledTaskLogger.LastRun = dtNow.Subtract(new TimeSpan(0, scheduledTask.RunEvery, 0, 0));
									bLogsChanged = true;
									bLastStartedSet = true;
								}
							}

							tsTimeBeforeRerunning = dtNow - scheduledTask.ScheduledTaskLogger.LastRun;
							if (tsTimeBeforeRerunning.TotalHours >= scheduledTask.RunEvery ||
								scheduledTask.ScheduledTaskLogger.ForceRunNow)
							{
								if (scheduledTask.CheckStartCriteria(dtNow, bLastStartedSet, true))
								{
									ProcessScheduledTask(worker, scheduledTask, actionTypesToProcess);
									bLogsChanged = true;
								}
							}
							else
							{
								IsApp.m_evtLog.WriteEntry(
									String.Format(Properties.Resources.SCHEDULEDTASK_CANTRUNNOW_RUNEVERY,
									scheduledTask.Name, tsTimeBeforeRerunning.TotalHours),
									72, m_appName);
							}
							CalculateNextRuntime(scheduledTask, dtNow, false, ref nextTask);
							break;
						case ScheduledTask.RunUnits.Minutes:
							// A never-run minute task is backdated without looking at the start
							// time, so it is due on the first pass.
							if (scheduledTask.ScheduledTaskLogger.LastRun == DateTime.MinValue)
							{
								scheduledTask.ScheduledTaskLogger.LastRun = dtNow.Subtract(new TimeSpan(0, 0, scheduledTask.RunEvery, 0));
								bLogsChanged = true;
								bLastStartedSet = true;
							}

							tsTimeBeforeRerunning = dtNow - scheduledTask.ScheduledTaskLogger.LastRun;
							if (tsTimeBeforeRerunning.TotalMinutes >= scheduledTask.RunEvery ||
								scheduledTask.ScheduledTaskLogger.ForceRunNow)
							{
								if (scheduledTask.CheckStartCriteria(dtNow, bLastStartedSet, bLastStartedSet))
								{
									ProcessScheduledTask(worker, scheduledTask, actionTypesToProcess);
									bLogsChanged = true;
								}
							}
							else
							{
								IsApp.m_evtLog.WriteEntry(
									String.Format(Properties.Resources.SCHEDULEDTASK_CANTRUNNOW_RUNEVERY,
									scheduledTask.Name, tsTimeBeforeRerunning.TotalMinutes),
									73, m_appName);
							}
							CalculateNextRuntime(scheduledTask, dtNow, false, ref nextTask);
							break;
					}
				}

				// Caps the wait at one day, which also keeps the cast to int in range.
				if (nextTask > nMaxInterval)
				{
					nextRunTask = nMaxInterval;
				}
				else
				{
					nextRunTask = (int)nextTask;
				}

				// The logs are rewritten only when a task ran or a start time was backdated, and
				// the next_run values are written with them.
				if (bLogsChanged)
				{
					SaveLogs(nextRunTask, actionTypesToProcess);
				}
			}
			IsApp.m_evtLog.WriteEntry(
				String.Format(Properties.Resources.ENDINGTASKLOOP, loggerId), 61, m_appName);
		}

		/// <summary>
		/// Tasks querying a demo license server may not run more often than every 5 minutes
		/// </summary>
		private void CheckMinimumInterval(
			ScheduledTask scheduledTask)
		{
			try
			{
				if (scheduledTask == null ||
					scheduledTask.Enabled == false)
				{
					return;
				}

				QlmServerUtils.WebServiceProfileMgr wsProfileMgr =
					LoadWebServiceProfileMgr();
				if (wsProfileMgr == null)
				{
					return;
				}

				QlmServerUtils.WebServiceProfile wsProfile =
					wsProfileMgr.Find(scheduledTask.WebServiceProfile);
				if (wsProfile == null)
				{
					return;
				}

				if (!QlmServerUtils.QlmApp.IsDemoLicenseServer(wsProfile.Url))
				{
					return;
				}

				if (scheduledTask.RunTimeUnit == ScheduledTask.RunUnits.Minutes &&
					scheduledTask.RunEvery < 5)
				{
					scheduledTask.RunEvery = 5;
				}
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteEntry(e, "Error while checking the run interval of the task", 150, m_appName);
			}
		}

		/// <summary>
		/// Decides whether an action runs on this pass. Alerts run on UI and All passes, while
		/// email, maintenance-plan clearing and webhook actions run on Background and All passes.
		/// Any other action type never runs.
		/// </summary>
		private bool ActionIsRunnable(
			Action action,
			ScheduledTask.ActionType actionType)
		{
			if (action is ActionAlert)
			{
				// Alert Actions are only relevant in the UI
				if (actionType == ScheduledTask.ActionType.UI ||
					actionType == ScheduledTask.ActionType.All)
				{
					return true;
				}
			}
			if (action is ActionEmail)
			{
				// Email Actions are only relevant in the Background
				if (actionType == ScheduledTask.ActionType.Background ||
					actionType == ScheduledTask.ActionType.All)
				{
					return true;
				}
			}
			if (action is ActionClearMaintenancePlan)
			{
				if (actionType == ScheduledTask.ActionType.Background ||
					actionType == ScheduledTask.ActionType.All)
				{
					return true;
				}
			}
			if (action is ActionWebhook)
			{
				if (actionType == ScheduledTask.ActionType.Background ||
					actionType == ScheduledTask.ActionType.All)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The client gets the profile's URL and is routed through the global proxy settings with
		/// the profile's credentials.
		/// </summary>
		private LicenseWebClient CreateLicenseWebClient(
			QlmServerUtils.WebServiceProfile wsProfile)
		{
			LicenseWebClient client = new LicenseWebClient();
			client.LicenseServerUrl = wsProfile.Url;
			QlmDataConnection.SetupProxyServer(client, QlmProxyData.proxyData, wsProfile.WSCredentials);
			return client;
		}

		/// <summary>
		/// Once a day, removes the old records of the license servers
		/// </summary>
		private void RunSpecialDailyTasks()
		{
			String sServerMsg = null;
			DateTime dtServer = DateTime.MinValue;
			String sSql = null;
			String sResponse = null;
			String sMsg = null;
			// If configured not to run special tasks, then do nothing
			if (m_bSkipSpecialDailyTasks)
			{
				return;
			}

			try
			{
				DateTime dtLastRun = GetLastRunSpecialTasks(ScheduledTask.ActionType.Background);
				TimeSpan tsSinceLastRun = DateTime.Now - dtLastRun;
				// A missing or unreadable last run time is MinValue, which makes the span huge, so
				// the purge runs.
				if (tsSinceLastRun.TotalHours < 24d)
				{
					return;
				}

				// Set before the profiles are processed, so the next SaveLogs records this run
				// even if a profile fails.
				LastRunSpecialTasks = DateTime.Now;
				QlmServerUtils.WebServiceProfileMgr wsProfileMgr = LoadWebServiceProfileMgr();
				int nProfile = 0;
				foreach (QlmServerUtils.WebServiceProfile wsProfile in wsProfileMgr.WebServiceProfiles)
				{
					nProfile++;
					if (wsProfile.DeleteLogsAfterXDays < 0)
					{
						continue;
					}

					LicenseWebClient client = CreateLicenseWebClient(wsProfile);
					// Asking for the server time checks that the server answers before the delete
					// is sent. A MinValue time is treated as no answer.
					if (!client.GetServerTime(wsProfile.Url, ref sServerMsg, ref dtServer))
					{
						continue;
					}

					if (dtServer == DateTime.MinValue)
					{
						continue;
					}

					sServerMsg = String.Empty;
					sSql = GetPurgeQuery(wsProfile);
					sMsg = String.Format("{0} ({1}/{2}): removing the records older than {3} days. ",
						wsProfile.Name, nProfile, wsProfileMgr.WebServiceProfiles.Count, wsProfile.DeleteLogsAfterXDays);
					// The outcome is only logged, as an entry on success or a warning with the
					// server response on failure. Other profiles are still processed either way.
					if (client.ExecuteSql(String.Empty, sSql, ref sResponse))
					{
						IsApp.m_evtLog.WriteEntry(sMsg + sResponse, 76, m_appName);
					}
					else
					{
						IsApp.m_evtLog.WriteWarning(
							String.Format("{0}failed: {1}", sMsg, sResponse), 86, m_appName);
					}
				}
				// Reached only when the loop ends without an exception.
				SaveSpecialTaskToLogs();
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteEntry(e, "Error while running the daily tasks", 80, m_appName);
			}
		}

		/// <summary>
		/// Builds the history delete statement with the profile's database engine, date format and
		/// query file. With 30 retention days the cutoff is today's midnight minus 30 days, and
		/// older records match. A negative retention or any error gives an empty string.
		/// </summary>
		private String GetPurgeQuery(
			QlmServerUtils.WebServiceProfile wsProfile)
		{
			if (wsProfile.DeleteLogsAfterXDays > -1)
			{
				try
				{
					QlmServerUtils.IsQueriesMgr queryMgr = new QlmServerUtils.IsQueriesMgr();
					queryMgr.InitializeSqlSettings(wsProfile.DbEngine,
						wsProfile.SQLSettings.sqlDateTimeFormat);
					queryMgr.LoadQueries(wsProfile.QueriesFile);
					DateTime dtOldest = DateTime.Today;
					dtOldest = dtOldest.Subtract(new TimeSpan(wsProfile.DeleteLogsAfterXDays, 0, 0, 0));
					String sOldest = dtOldest.ToString(queryMgr.sqlSettings.sqlDateTimeFormat);
					return "DELETE FROM LicenseHistory WHERE" + queryMgr.FormatSql("System.DateTime", "Date", "<", sOldest);
				}
				catch (Exception e)
				{
					IsApp.m_evtLog.WriteEntry(e, "Error while building the purge query", 30, m_appName);
				}
			}
			return String.Empty;
		}

		/// <summary>
		/// Resolves the task's profile and named query, fills the query with the task's start time,
		/// and runs each action allowed on this pass. A missing query, profile or profile manager
		/// is recorded on the task's logger as a failed run at the current time with the message.
		/// ForceRunNow is cleared after any of these paths, but not when an exception escapes to
		/// the catch.
		/// </summary>
		public bool ProcessScheduledTask(BackgroundWorker worker,
			ScheduledTask scheduledTask, ScheduledTask.ActionType actionType)
		{
			DateTime dtStartedAt = DateTime.MinValue;
			String sQuery = null;
			bool retVal = false;
			String sMsg = String.Empty;
			try
			{
				IsApp.m_evtLog.WriteEntry(
					String.Format(Properties.Resources.PROCESSINGTASK01,
					scheduledTask.Name, scheduledTask.Query),
					45, m_appName);

				QlmServerUtils.WebServiceProfileMgr wsProfileMgr =
					LoadWebServiceProfileMgr();
				if (wsProfileMgr != null)
				{
					QlmServerUtils.WebServiceProfile wsProfile =
						wsProfileMgr.Find(scheduledTask.WebServiceProfile);
					if (wsProfile != null)
					{
						QlmServerUtils.IsQueriesMgr queryMgr =
							new QlmServerUtils.IsQueriesMgr();
						if (queryMgr != null)
						{
							queryMgr.InitializeSqlSettings(wsProfile.DbEngine,
								wsProfile.SQLSettings.sqlDateTimeFormat);
							queryMgr.LoadQueries(wsProfile.QueriesFile);
							QlmServerUtils.IsQuery query =
								queryMgr.GetQuery(scheduledTask.Query);
							if (query != null)
							{
								// A never-run task is treated as started now, so the query gets a
								// real start time instead of MinValue.
								if (scheduledTask.ScheduledTaskLogger.LastRun == DateTime.MinValue)
								{
									scheduledTask.ScheduledTaskLogger.LastRun = DateTime.Now;
								}
								DateTime dtLastStarted = scheduledTask.ScheduledTaskLogger.LastRun;
								// The start time handed to ParseSql and to every action is the
								// last run converted to UTC.
								dtStartedAt = dtLastStarted.ToUniversalTime();
								sQuery = queryMgr.ParseSql(query.Sql, dtStartedAt);
								foreach (Action a in scheduledTask.Actions)
								{
									if (ActionIsRunnable(a, actionType))
									{
										IsApp.m_evtLog.WriteEntry(
											String.Format(Properties.Resources.SENDEMAILSON,
											scheduledTask.Name, sQuery, wsProfile.Name),
											50, m_appName);
										// Each action receives the worker, the task, the profile,
										// the query and the UTC start time, and keeps its own
										// logger state.
										retVal &= a.Execute(worker,
											scheduledTask, wsProfile, query, dtStartedAt);
									}
									else
									{
										// Actions not allowed on this side are only logged as
										// skipped.
										IsApp.m_evtLog.WriteEntry(
											String.Format(Properties.Resources.SENDEMAILSFAILED,
											scheduledTask.Name, sQuery, wsProfile.Name, a.GetType().ToString(), actionType.ToString()),
											51, m_appName);
									}
								}
							}
							else
							{
								sMsg = String.Format(Properties.Resources.SENDEMAILSON_QUERYNOTFOUND,
									scheduledTask.Name, scheduledTask.Query);
								IsApp.m_evtLog.WriteWarning(
									sMsg,
									35, m_appName);
								scheduledTask.ScheduledTaskLogger.LastError = DateTime.Now;
								scheduledTask.ScheduledTaskLogger.LastRun = scheduledTask.ScheduledTaskLogger.LastError;
								scheduledTask.ScheduledTaskLogger.LastRunMessage = sMsg;
								scheduledTask.ScheduledTaskLogger.LastErrorMessage = sMsg;
								scheduledTask.ScheduledTaskLogger.LastRunStatus = ActionLogger.TaskStatus.Failed;
							}
						}
					}
					else
					{
						sMsg = String.Format(Properties.Resources.SENDEMAILSON_WEBPROFILENOTFOUND,
							scheduledTask.Name);
						IsApp.m_evtLog.WriteWarning(
							sMsg,
							25, m_appName);
						scheduledTask.ScheduledTaskLogger.LastError = DateTime.Now;
						scheduledTask.ScheduledTaskLogger.LastRun = scheduledTask.ScheduledTaskLogger.LastError;
						scheduledTask.ScheduledTaskLogger.LastErrorMessage = sMsg;
						scheduledTask.ScheduledTaskLogger.LastRunStatus = ActionLogger.TaskStatus.Failed;
					}
				}
				else
				{
					sMsg = String.Format(Properties.Resources.SENDEMAILSON_WEBPROFILEMGRNOTFOUND,
						scheduledTask.Name);
					IsApp.m_evtLog.WriteWarning(
						sMsg,
						30, m_appName);
					scheduledTask.ScheduledTaskLogger.LastError = DateTime.Now;
					scheduledTask.ScheduledTaskLogger.LastRun = scheduledTask.ScheduledTaskLogger.LastError;
					scheduledTask.ScheduledTaskLogger.LastErrorMessage = sMsg;
					scheduledTask.ScheduledTaskLogger.LastRunStatus = ActionLogger.TaskStatus.Failed;
				}

				// Reset
				scheduledTask.ScheduledTaskLogger.ForceRunNow = false;
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteEntry(e,
					String.Format(Properties.Resources.ERROR_PROCESSING_SENDEMAILSON_FORMAT,
						scheduledTask.Name), 20, m_appName);
			}
			return retVal;
		}

		/// <summary>
		/// Adds to the target file the tasks of the source file that it does not have yet
		/// </summary>
		public static bool MergeTasks(
			String srcTaskFile,
			String tgtTaskFile)
		{
			bool retVal = false;
			ScheduledTasksMgr tgtTaskMgr;
			try
			{
				if (!File.Exists(srcTaskFile) ||
					!File.Exists(tgtTaskFile))
				{
					return false;
				}

				// Each new manager built with a null parent appends ".Service" again to the static
				// event log source name.
				ScheduledTasksMgr taskMgr = new ScheduledTasksMgr(null);
				taskMgr.Load(srcTaskFile, ScheduledTask.ActionType.All);

				tgtTaskMgr = new ScheduledTasksMgr(null);
				tgtTaskMgr.Load(tgtTaskFile, ScheduledTask.ActionType.All);

				bool bRecordable = false;

				foreach (ScheduledTask st in taskMgr.scheduledTasks)
				{
					if (!tgtTaskMgr.TaskExists(st.Name))
					{
						tgtTaskMgr.scheduledTasks.Add(st);
						bRecordable = true;
					}
				}

				if (bRecordable)
				{
					tgtTaskMgr.Save(tgtTaskFile, true);
				}
				retVal = true;
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.WriteEntry(e,
					String.Format(Properties.Resources.ERROR_MERGING_TASKS,
					srcTaskFile, tgtTaskFile),
					255, m_appName);
			}
			return retVal;
		}

		/// <summary>
		/// Points every task whose profile URL is a demo license server at the new server through
		/// ScheduledTask.SetLicenseServer. Tasks with unknown profiles are skipped. The task file
		/// is saved with a backup only when at least one task changed.
		/// </summary>
		public void UpdateDemoLicenseServer(
			String newLicenseServer)
		{
			QlmServerUtils.WebServiceProfileMgr wsProfileMgr = LoadWebServiceProfileMgr();
			bool bIsDemoLS = false;
			foreach (ScheduledTask st in scheduledTasks)
			{
				QlmServerUtils.WebServiceProfile wsProfile =
					wsProfileMgr.Find(st.WebServiceProfile);
				if (wsProfile == null)
				{
					continue;
				}

				if (!QlmServerUtils.QlmApp.IsDemoLicenseServer(
					wsProfile.Url))
				{
					continue;
				}
				ScheduledTask.SetLicenseServer(st, newLicenseServer);
				bIsDemoLS = true;
			}

			if (bIsDemoLS)
			{
				String filename = Path.Combine(IsApp.UserDir,
					Properties.Resources.IS_FILE_SCHEDULETASK);
				Save(filename, true);
			}
		}
	}
}
