// Written for the build: the texts and file names of QlmUIUtils that ScheduledTasksMgr reads from its
// resources, which no part holds (plain strings; the placeholders follow each caller's arguments).
namespace QlmUIUtils.Properties
{
	internal static class Resources
	{
		// files in the user folder: the tasks, and the logs the background and the UI passes write and read back
		internal const string QLM_DIR_USER_TASK = "ScheduledTasks.xml";
		internal const string IS_FILE_SCHEDULETASK = "ScheduledTasks.xml";
		internal const string IS_OUTPUT_FILENAME_FORMATTED_HTML = "ScheduledTasksLogs.xml";
		internal const string IS_OUTPUT_FILENAME_FORMATTED_HTML_UI = "ScheduledTasksLogsUI.xml";
		internal const string IS_OUTPUT_FORMATTED_HTML_RENDERING = "ScheduledTasksLogs.xml";
		internal const string IS_OUTPUT_FORMATTED_HTML_RENDERING_UI = "ScheduledTasksLogsUI.xml";
		internal const string BACKUP_FILE_EXTENSION = ".bak";
		// the form of a task's start time in the tasks file (read back with the "T" pattern)
		internal const string SCHEDULEDTASK_STARTAT = "T";

		internal const string SCHEDULEDTASK_01 = "Scheduled Task ";
		internal const string OBJECTPROP_DUPLICATENAMEPOSTFIX = " - Copy";

		internal const string STARTINGTASKLOOP = "Starting the scheduled tasks loop {0}";
		internal const string ENDINGTASKLOOP = "Ending the scheduled tasks loop {0}";
		internal const string SCHEDULEDTASK_AVAILABLE = "{0} scheduled task(s) loaded";
		internal const string SCHEDULEDTASK_LOGGER_LASTSTARTED_FORMAT = "{0}: last started on {1}";
		internal const string SCHEDULEDTASK_CANTRUNNOW = "{0}: cannot run now, it starts at {1}";
		internal const string SCHEDULEDTASK_CANTRUNNOW_RUNEVERY = "{0}: not due yet, {1} elapsed since the last start";
		internal const string SCHEDULEDTASK_NEXTTASKTIME = "{0}: next run on {1}";
		internal const string SCHEDULEDTASK_NEXTTIMEINTERVALMUSTBECHANGED = "{0}: the next pass is in {1} seconds, on {2}";
		internal const string PROCESSINGTASK01 = "Processing the task {0} (query {1})";
		internal const string SENDEMAILSON = "{0}: running the actions of the query {1} on {2}";
		internal const string SENDEMAILSFAILED = "{0}: the action {3} of the query {1} on {2} does not run in a {4} pass";
		internal const string SENDEMAILSON_QUERYNOTFOUND = "{0}: the query {1} was not found";
		internal const string SENDEMAILSON_WEBPROFILENOTFOUND = "{0}: the licence server profile was not found";
		internal const string SENDEMAILSON_WEBPROFILEMGRNOTFOUND = "{0}: the licence server profiles could not be loaded";
		internal const string DEBUG_37 = "Reading the task logs {0} ({1})";
		internal const string DEBUG_38 = "The task logs {0} ({1}) do not exist";

		internal const string ERROR_READINGTASKS = "Error while reading the scheduled tasks from {0}";
		internal const string ERROR_SAVINGTASKS = "Error while saving the scheduled tasks to {0}";
		internal const string ERROR_SAVING_LOGS = "Error while saving the task logs to {0}";
		internal const string ERROR_READING_FORMATTEDHTMLFILE = "Error while reading the task logs {0}";
		internal const string ERROR_CANNOT_FIND_TASK = "Cannot find the task {0}";
		internal const string ERROR_PROCESSING_TASK = "Error while scheduling the task {0}";
		internal const string ERROR_PROCESSING_SENDEMAILSON_FORMAT = "Error while running the task {0}";
		internal const string ERROR_MERGING_TASKS = "Error while merging the tasks of {0} into {1}";
	}
}
