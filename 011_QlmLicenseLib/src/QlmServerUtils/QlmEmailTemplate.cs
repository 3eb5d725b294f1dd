/*
 * Holds one email template's name, file path, subject, body and selection flag, with display text
 * and ordering delegated to outside helpers.
 */
using QlmServerUtils;

namespace QlmServerUtils
{
    public class QlmEmailTemplate
    {
        string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        string _FullPath;

        public string FullPath
        {
            get { return _FullPath; }
            set { _FullPath = value; }
        }

        string _Subject;

        public string Subject
        {
            get { return _Subject; }
            set { _Subject = value; }
        }

        string _Body;

        public string Body
        {
            get { return _Body; }
            set { _Body = value; }
        }

        bool _Selected;

        public bool Selected
        {
            get { return _Selected; }
            set { _Selected = value; }
        }

        public override string ToString()
        {
            // Display text comes from the name alone, passed through Holder244.Strip.
            return Holder244.Strip(_Name);
        }

        public int CompareTo(object x)
        {
            // The as-cast yields null when x is not a QlmEmailTemplate, and that null goes on
            // unchecked.
            QlmEmailTemplate other = x as QlmEmailTemplate;
            return InstanceHolder525.CompareStrings(TemplateText.Of(this), OtherTemplateText.Of(other));
        }
    }
}
