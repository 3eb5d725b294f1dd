/*
 * Keeps run-status records for a scheduled task and for each of its actions, shaped for display in
 * data grids through DataAnnotations attributes. ActionLogger wraps one Action and stores its last
 * run time, status, message and last error. ScheduledTaskLogger wraps a ScheduledTask and holds
 * the same status fields for the task as a whole, plus a next run date and a force flag. It can
 * also hold a list of ActionLoggers built from the task's Actions when asked. The typed logger
 * properties find entries by action type through FindActionLogger, and Reset puts all status
 * fields back to their starting values.
 */
using System;
using System.Collections.Generic;

namespace QlmUIUtils
{
    /// <summary>
    /// Holds one action and its last-run status; the action is fixed at construction, since
    /// LoggerAction has no setter.
    /// </summary>
    public class ActionLogger
    {
        /// <summary>
        /// NeverRun is both the initial value and the one Reset restores; callers record outcomes
        /// through the LastRunStatus setters.
        /// </summary>
        public enum TaskStatus
        {
            NeverRun,
            Succeeded,
            Failed,
            PartiallySucceeded
        }

        #region "Properties"

        Action MyAction;
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public Action LoggerAction { get { return MyAction; } }

        /// <summary>
        /// With no action the getter returns a placeholder text instead of null, and ToString shows
        /// that same text.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public string Name { get { return (MyAction != null) ? MyAction.Name : "Login to Edit."; } set { MyAction.Name = value;  } }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// This is the only property here that asks for a generated column, titled Type; with no
        /// action it shows an empty string.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = true, Name = "Type")]
        public string ActionType
        {
            get
            {
                if (MyAction == null)
                {
                    return String.Empty;
                }
                string nameSpace = (MyAction.GetType().ToString());
                // Takes the second dot-separated segment of the runtime type's full name, so it
                // throws when the name has no dot, and it changes if the
                // namespace depth changes.
                return (nameSpace.Split('.')[1]);
            }
        }

        /// <summary>
        /// MinValue marks that no run has been recorded yet; LastError uses the same starting
        /// value, and ScheduledTaskLogger.Reset restores both.
        /// </summary>
        DateTime MyLastRun = DateTime.MinValue;
        public DateTime LastRun { get { return MyLastRun; } set { MyLastRun = value; } }
        TaskStatus MyLastRunStatus = TaskStatus.NeverRun;
        public TaskStatus LastRunStatus { get { return MyLastRunStatus; } set { MyLastRunStatus = value; } }
        string MyLastRunMessage = String.Empty;
        public string LastRunMessage { get { return MyLastRunMessage; } set { MyLastRunMessage = value; } }
        DateTime MyLastError = DateTime.MinValue;
        public DateTime LastError { get { return MyLastError; } set { MyLastError = value; } }
        string MyLastErrorMessage = String.Empty;
        public string LastErrorMessage { get { return MyLastErrorMessage; } set { MyLastErrorMessage = value; } }

        #endregion

        #region "Constructors"

        public ActionLogger(Action action)
        {
            MyAction = action;

        }

        #endregion
    }

    /// <summary>
    /// holds data on scheduled task status
    /// </summary>
    public class ScheduledTaskLogger
    {
        const string MyClassName = "ScheduledTaskLogger";

        /// <summary>
        /// Shows the task's own text when a task is attached, otherwise a placeholder.
        /// </summary>
        public override string ToString()
        {
            if (MyScheduledTask != null)
            {
                return MyScheduledTask.ToString();
            }

            return "Login to multi-edit.";
        }

        /// <summary>
        /// ActionLoggers is already an empty list from its field initializer when this body runs.
        /// With createActions false it stays empty. With true it gets one logger per entry of
        /// scheduledTask.Actions, in that order, and scheduledTask must then not be null.
        /// </summary>
        public ScheduledTaskLogger(ScheduledTask scheduledTask, bool createActions)
        {
            this.MyScheduledTask = scheduledTask;

            if (createActions)
            {
                foreach (Action actionLogger in scheduledTask.Actions)
                {
                    ActionLoggers.Add(new ActionLogger(actionLogger));
                }
            }
        }

        #region "Reset stuff"
        /// <summary>
        /// Returns every status field of the task and of each action logger to its initial value,
        /// with NextRunDate set back to MaxValue. The action list, the task and ForceRunNow are
        /// left as they are, and any exception is swallowed.
        /// </summary>
        public void Reset()
        {
            try
            {

                this.LastRun = DateTime.MinValue;
                this.LastRunStatus = ActionLogger.TaskStatus.NeverRun;
                this.LastRunMessage = String.Empty;
                this.LastError = DateTime.MinValue;
                this.LastErrorMessage = String.Empty;
                this.NextRunDate = DateTime.MaxValue;

                foreach (ActionLogger actionLogger in ActionLoggers)
                {
                    actionLogger.LastRun = DateTime.MinValue;
                    actionLogger.LastRunStatus = ActionLogger.TaskStatus.NeverRun;
                    actionLogger.LastRunMessage = String.Empty;
                    actionLogger.LastError = DateTime.MinValue;
                    actionLogger.LastErrorMessage = String.Empty;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Matches on the exact runtime type, so an action of a derived type does not match its
        /// base type; returns the first match, or null when none matches or the list is empty.
        /// </summary>
        public ActionLogger FindActionLogger(Type tp)
        {
            foreach (ActionLogger logger in ActionLoggers)
            {
                if (logger.LoggerAction.GetType() == tp)
                {
                    return logger;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the match first and removes it after the loop, because removing inside the foreach
        /// would make the enumerator throw. An unknown type leaves the list unchanged, and any
        /// exception is swallowed.
        /// </summary>
        public void DeleteActionLogger(Type tp)
        {
            try
            {
                ActionLogger result = null;

                // The loop stops at the first match, so when several loggers share the
                // type the first one is removed, as FindActionLogger returns the first.
                foreach (ActionLogger logger in ActionLoggers)
                {
                    if (logger.LoggerAction.GetType() == tp)
                    {
                        result = logger;
                        break;
                    }
                }

                if (result != null)
                {
                    ActionLoggers.Remove(result);
                }
            }
            catch
            { }
        }
        #endregion

        #region "Properties"
        /// <summary>
        /// The setter can swap in another list; the typed logger properties and Reset read
        /// whichever list is current.
        /// </summary>
        List<ActionLogger> MyActionLoggers = new List<ActionLogger>();
        public List<ActionLogger> ActionLoggers { get { return MyActionLoggers; } set { MyActionLoggers = value; } }
        ScheduledTask MyScheduledTask;
        public ScheduledTask ScheduledTask { get { return MyScheduledTask; } set { MyScheduledTask = value; } }

        /// <summary>
        /// Each of these four getters searches the list on every read, so it returns null once its
        /// logger is deleted, or when the list was never filled because createActions was false.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public ActionLogger AlertLogger { get { return (FindActionLogger(typeof(ActionAlert))); } }
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public ActionLogger EmailLogger { get { return (FindActionLogger(typeof(ActionEmail))); } }
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public ActionLogger ClearMaintenancePlanLogger { get { return (FindActionLogger(typeof(ActionClearMaintenancePlan))); } }
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public ActionLogger WebhookLogger { get { return (FindActionLogger(typeof(ActionWebhook))); } }

        ActionLogger.TaskStatus MyLastRunStatus = ActionLogger.TaskStatus.NeverRun;
        public ActionLogger.TaskStatus LastRunStatus { get { return MyLastRunStatus; } set { MyLastRunStatus = value; } }
        DateTime MyLastRun = DateTime.MinValue;
        public DateTime LastRun { get { return MyLastRun; } set { MyLastRun = value; } }
        string MyLastRunMessage = String.Empty;
        public string LastRunMessage { get { return MyLastRunMessage; } set { MyLastRunMessage = value; } }
        DateTime MyLastError = DateTime.MinValue;
        public DateTime LastError { get { return MyLastError; } set { MyLastError = value; } }
        string MyLastErrorMessage = String.Empty;
        public string LastErrorMessage { get { return MyLastErrorMessage; } set { MyLastErrorMessage = value; } }
        /// <summary>
        /// MaxValue is the initial next run date and the value Reset restores.
        /// </summary>
        DateTime MyNextRunDate = DateTime.MaxValue;
        public DateTime NextRunDate { get { return MyNextRunDate; } set { MyNextRunDate = value; } }
        bool MyForceRunNow = false;
        public bool ForceRunNow { get { return MyForceRunNow; } set { MyForceRunNow = value; } }


        #endregion
    }
}
