// Stand-in for NetOffice.OutlookApi (Outlook's automation; Outlook is a host program this machine lacks): the members
// that part 011's QlmUtils.OutlookAccountData calls. The MAPI session of any profile holds no account, and a mail item
// can be filled but not sent: Send says that no Outlook is there to send it.
using System;
using System.Collections;
using System.Collections.Generic;
using NetOffice.OutlookApi.Enums;

namespace NetOffice.OutlookApi.Enums
{
    public enum OlItemType { olMailItem = 0 }
    public enum OlBodyFormat { olFormatUnspecified = 0, olFormatPlain = 1, olFormatHTML = 2, olFormatRichText = 3 }
    public enum OlAttachmentType { olByValue = 1, olByReference = 4, olEmbeddeditem = 5, olOLE = 6 }
}

namespace NetOffice.OutlookApi
{
    public class Account
    {
        public string DisplayName { get; set; }
    }

    public class Accounts : IEnumerable
    {
        private readonly List<Account> accounts = new List<Account>();
        public int Count => accounts.Count;
        public IEnumerator GetEnumerator() { return accounts.GetEnumerator(); }
    }

    public class _NameSpace
    {
        public string Profile { get; private set; }
        public Accounts Accounts { get; } = new Accounts();

        public void Logon(object profile, object password, object showDialog, object newSession)
        {
            Profile = Convert.ToString(profile);
        }
    }

    public class PropertyAccessor
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public void SetProperty(string schemaName, object value) { properties[schemaName] = value; }
    }

    public class Attachment
    {
        public Attachment(string source) { Source = source; }
        public string Source { get; }
        public PropertyAccessor PropertyAccessor { get; } = new PropertyAccessor();
    }

    public class Attachments : List<Attachment>
    {
        public Attachment Add(object source)
        {
            return Add(source, null, null, null);
        }

        public Attachment Add(object source, object type, object position, object displayName)
        {
            Attachment attachment = new Attachment(Convert.ToString(source));
            base.Add(attachment);
            return attachment;
        }
    }

    public class MailItem
    {
        public Account SendUsingAccount { get; set; }
        public string SentOnBehalfOfName { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string Subject { get; set; }
        public string HTMLBody { get; set; }
        public OlBodyFormat BodyFormat { get; set; }
        public Attachments Attachments { get; } = new Attachments();

        public void Send()
        {
            throw new InvalidOperationException("Outlook is not installed on this machine: the message to " + To + " was not sent.");
        }
    }

    public class Application
    {
        public _NameSpace GetNamespace(string type)
        {
            return new _NameSpace();
        }

        public object CreateItem(OlItemType itemType)
        {
            return new MailItem();
        }
    }
}
