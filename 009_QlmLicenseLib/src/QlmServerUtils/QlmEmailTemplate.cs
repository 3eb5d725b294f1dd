using System;

namespace QlmServerUtils
{
    public class QlmEmailTemplate
    {
        private string name;

        /// <summary>
        /// The email template's name, with no path and no extension
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string fullPath;

        /// <summary>
        /// Template file full path
        /// </summary>
        public string FullPath
        {
            get { return fullPath; }
            set { fullPath = value; }
        }

        private string subject;

        /// <summary>
        /// The email subject text
        /// </summary>
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        private string body;

        /// <summary>
        /// The email body text
        /// </summary>
        public string Body
        {
            get { return body; }
            set { body = value; }
        }

        private bool selected;

        /// <summary>
        /// Whether the template is selected
        /// </summary>
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        /// <summary>
        /// This value appears on the front-end dropdowns
        /// </summary>
        public override string ToString()
        {
            // Strips any directory and extension from the stored name, so "templates/welcome.txt"
            // is shown as "welcome".
            return System.IO.Path.GetFileNameWithoutExtension(name);
        }

        /// <summary>
        /// Compares templates by name
        /// </summary>
        public int CompareTo(object x)
        {
            // Throws if the argument is null or not a QlmEmailTemplate, because the cast gives
            // null and Name is then read from it.
            QlmEmailTemplate eT = x as QlmEmailTemplate;
            // Ordering uses culture-sensitive string comparison of Name, and throws if this
            // template's Name is null.
            return this.Name.CompareTo(eT.Name);
        }
    }
}
