/*
 * Holds one email template's display name, file path, subject, body and a selection flag, and
 * shows and orders templates by that name.
 */
using System;

namespace QlmServerUtils
{
    public class QlmEmailTemplate
    {
        string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        string path;
        public string FullPath
        {
            get { return path; }
            set { path = value; }
        }

        string subject;
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        string body;
        public string Body
        {
            get { return body; }
            set { body = value; }
        }

        bool selected;
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        public override string ToString()
        {
            // Strips any directory and extension from the name, so a name of "renewal.txt"
            // displays as "renewal".
            return System.IO.Path.GetFileNameWithoutExtension(name);
        }

        /// <summary>
        /// Compares the full Name values, extensions included, using the current culture's string
        /// ordering.
        /// </summary>
        public int CompareTo(object x)
        {
            QlmEmailTemplate other = x as QlmEmailTemplate;
            return Name.CompareTo(other.Name);
        }

    }
}
