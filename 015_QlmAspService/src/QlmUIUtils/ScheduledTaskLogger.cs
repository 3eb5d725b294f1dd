/*
 * Keeps the run record of a ScheduledTask together with one ActionLogger per action, so the task's
 * status and each action's status can be read and reset as one unit. The constructor can seed the
 * list from the task's Actions, and lookups by action type then scan that list for an exact
 * runtime type match, giving the first hit or null. Reset returns the task and every action record
 * to the never-run state, with DateTime.MinValue for past times and DateTime.MaxValue for the next
 * run date. All other state is plain fields exposed through properties for outside code to fill
 * in.
 */
namespace QlmUIUtils
{
    /// <summary>
    /// Tracks the run status of a scheduled task and its actions
    /// </summary>
    public partial class ScheduledTaskLogger
    {
        private const string _eventLogSource = "ScheduledTaskLogger";
        private ScheduledTask adts;
        private bool adtw;
        /// <summary>
        /// Starts with room for two entries and grows as the constructor or callers add loggers.
        /// </summary>
        private List<ActionLogger> adtt = new List<ActionLogger>(2);
        private DateTime adtu = DateTime.MinValue;
        /// <summary>
        /// DateTime.MaxValue is the "no next run" value, the same one Reset restores.
        /// </summary>
        private DateTime adtv = DateTime.MaxValue;
        private string adtx = String.Empty;
        private DateTime adtz = DateTime.MinValue;
        private string adua = String.Empty;
        private ActionLogger.TaskStatus adty;
        public override string ToString()
        {
            // adts is declared non-nullable but the ScheduledTask setter accepts null, so this
            // check keeps ToString from throwing.
            return adts is null ? "" : adts.Name;
        }

        public ScheduledTaskLogger(ScheduledTask scheduledTask, bool createActions)
        {
            adts = scheduledTask;
            // When createActions is false the list stays empty, and every type lookup returns null
            // until loggers are added.
            if( createActions )
            {
                foreach (Action action in scheduledTask.Actions)
                {
                    // One logger per action in the task's order; if two actions share a type both
                    // get loggers, but FindActionLogger only ever returns the first.
                    ActionLoggers.Add(new ActionLogger(action));
                }
            }
        }
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public ActionLogger? AlertLogger
        {
            get
            {
                // Null when the task has no ActionAlert, when createActions was false, or after
                // DeleteActionLogger removed it.
                return FindActionLogger(typeof(ActionAlert));
            }
        }
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public ActionLogger? EmailLogger
        {
            get
            {
                return FindActionLogger(typeof(ActionEmail));
            }
        }
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public ActionLogger? ClearMaintenancePlanLogger
        {
            get
            {
                return FindActionLogger(typeof(ActionClearMaintenancePlan));
            }
        }
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public ActionLogger? WebhookLogger
        {
            get
            {
                return FindActionLogger(typeof(ActionWebhook));
            }
        }

        public void Reset()
        {
            // The empty catch swallows any exception; one thrown part way, for example by a null
            // entry in ActionLoggers, leaves everything before it reset and the rest unchanged.
            try
            {
                LastError = LastRun = DateTime.MinValue;
                LastErrorMessage = LastRunMessage = String.Empty;
                LastRunStatus = ActionLogger.TaskStatus.NeverRun;
                // MaxValue, not MinValue, marks the next run as not scheduled.
                NextRunDate = DateTime.MaxValue;
                foreach( ActionLogger al in ActionLoggers )
                {
                    al.LastError = al.LastRun = DateTime.MinValue;
                    al.LastErrorMessage = al.LastRunMessage = String.Empty;
                    al.LastRunStatus = ActionLogger.TaskStatus.NeverRun;
                }
            }
            catch
            {
            }
        }

        public ActionLogger? FindActionLogger(Type tp)
        {
            foreach (ActionLogger al in this.ActionLoggers)
            {
                // Compares the exact runtime type, so a logger whose action is a subclass of tp
                // does not match; a null entry in the list throws here.
                if (al.LoggerAction.GetType().Equals(tp))
                {
                    return al;
                }
            }
            // Null rather than an exception when no logger matches or the list is empty.
            return null;
        }
        /// <summary>
        /// Like FindActionLogger, the loop stops at the first match, so only the first matching
        /// logger is removed and any later duplicates stay. Exceptions are swallowed and nothing is
        /// reported.
        /// </summary>
        public void DeleteActionLogger(Type tp)
        {
            try
            {
                ActionLogger? ta = null;
                foreach( ActionLogger al in this.ActionLoggers )
                {
                    if( al.LoggerAction.GetType().Equals(tp))
                    {
                        ta = al;
                        break;
                    }
                }
                if( ta != null )
                {
                    ActionLoggers.Remove(ta);
                }
            }
            catch 
            {
            }
        }
        public List<ActionLogger> ActionLoggers
        {
            get
            {
                return adtt;
            }
            // Replacing the list changes what FindActionLogger, DeleteActionLogger, Reset and the
            // type-specific getters walk.
            set
            {
                adtt = value;
            }
        }
        public ScheduledTask? ScheduledTask
        {
            get
            {
                return adts;
            }
            set
            {
                adts = value;
            }
        }
        public ActionLogger.TaskStatus LastRunStatus
        {
            get
            {
                return adty;
            }
            set
            {
                adty = value;
            }
        }
        public DateTime LastRun
        {
            get
            {
                return adtu;
            }
            set
            {
                adtu = value;
            }
        }
        public string LastRunMessage
        {
            get
            {
                return adtx;
            }
            set
            {
                adtx = value;
            }
        }
        public DateTime LastError
        {
            get
            {
                return adtz;
            }
            set
            {
                adtz = value;
            }
        }
        public string LastErrorMessage
        {
            get
            {
                return adua;
            }
            set
            {
                adua = value;
            }
        }
        public DateTime NextRunDate
        {
            get
            {
                return adtv;
            }
            set
            {
                adtv = value;
            }
        }
        /// <summary>
        /// A plain flag that nothing in this class reads, and Reset leaves it unchanged.
        /// </summary>
        public bool ForceRunNow
        {
            get
            {
                return adtw;
            }
            set
            {
                adtw = value;
            }
        }
    }
}
