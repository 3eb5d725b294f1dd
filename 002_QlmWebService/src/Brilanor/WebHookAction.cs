/*
 * Holds one webhook action's name, request arguments, mail settings, keys, message and completion
 * flag, plus a list of related actions of the same type.
 */
namespace Brilanor;

using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Xml.Serialization;

public class WebHookAction
{
    public string name;
    public System.Collections.Specialized.NameValueCollection nvc;
    public string urlArgs;
    public bool sendMail;
    public string emailTemplate;
    public string keys;
    public string message;
    public string email;
    public string company;
    public bool actionCompleted;
    public List<WebHookAction> relatedActions = new List<Brilanor.WebHookAction>();
}
