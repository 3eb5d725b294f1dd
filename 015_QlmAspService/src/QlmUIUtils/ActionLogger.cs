using System.Text.Json.Serialization;

namespace QlmUIUtils
{
    /// <summary>
    /// Tracks the run status of an action
    /// </summary>
    public class ActionLogger
    {
        /// <summary>
        /// Object for holding the status of a task
        /// </summary>
        public enum TaskStatus
        {
            /// <summary>
            /// NeverRun is the first member, so it has the value 0 and is what a fresh TaskStatus
            /// field holds before anything is assigned.
            /// </summary>
            NeverRun,
            Succeeded,
            Failed,
            PartiallySucceeded
        }

        private Action? adtl;
        private TaskStatus adtn;
        /// <summary>
        /// DateTime.MinValue stands for "no run yet"; ScheduledTaskLogger.Reset writes the same
        /// value back.
        /// </summary>
        private DateTime adtm = DateTime.MinValue;
        private string adto = String.Empty;
        private DateTime adtp = DateTime.MinValue;
        private string adtq = String.Empty;
        public ActionLogger(Action action)
        {
            adtl = action;
        }
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public Action LoggerAction => adtl;
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public string Name
        {
            get
            {
                // The getter gives an empty string for a null action, while the setter writes
                // straight through to the action's Name, so renaming here renames the action
                // itself.
                return adtl is null ? "" : adtl.Name;
            }
            set
            {
                adtl!.Name = value;
            }
        }
        public override string ToString()
        {
            return Name;
        }
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = true, Name = "Type")]
        public string ActionType
        {
            get
            {
                // Splits the runtime type's full name on dots and takes the second segment, so
                // "QlmUIUtils.ActionLogger" yields "ActionLogger".
                string[] st = GetType().ToString().Split('.');
                return st[1];
            }
        }
        public DateTime LastRun
        {
            get
            {
                return adtm;
            }
            set
            {
                adtm = value;
            }
        }
        public TaskStatus LastRunStatus
        {
            get
            {
                return adtn;
            }
            set
            {
                adtn = value;
            }
        }
        public string LastRunMessage
        {
            get
            {
                return adto;
            }
            set
            {
                adto = value;
            }
        }
        /// <summary>
        /// Independent of LastRun: setting one never changes the other, so a failure's time stays
        /// until it is set again or reset.
        /// </summary>
        public DateTime LastError
        {
            get
            {
                return adtp;
            }
            set
            {
                adtp = value;
            }
        }
        public string LastErrorMessage
        {
            get
            {
                return adtq;
            }
            set
            {
                adtq = value;
            }
        }
    }
}
