/*
 * Holds one action's data as public mutable fields with no logic; actions can nest other actions
 * through relatedActions.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Brilanor
{
    public class WebHookAction
    {
        public string name;
        /// <summary>
        /// Starts as an empty list, so items can be added without a null check.
        /// </summary>
        public List<WebHookAction> relatedActions = new();
        /// <summary>
        /// Starts null, unlike relatedActions.
        /// </summary>
        public NameValueCollection NameValues;
        public string urlArgs;
        public bool sendMail;
        public string emailTemplate;
        public string keys;
        public string message;
        public string email;
        public string company;
        public bool actionCompleted = false;
    }
}
