/*
 * Carries the settings for one provider entry as plain string and nullable properties: a name, a
 * Class and Dll name, User and Pwd strings, a URL and several keys. No accessor transforms,
 * validates or encrypts what it stores, so each value reads back exactly as it was set.
 */
namespace QlmDbContext.Models
{
    public class CommerceProvider
    {

        string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }


        /// <summary>
        /// The trailing underscore is needed because class is a C# keyword; the public property is
        /// still called Class.
        /// </summary>
        string class_;
        public string Class
        {
            get { return class_; }
            set { class_ = value; }
        }


        string dll;
        public string Dll
        {
            get { return dll; }
            set { dll = value; }
        }


        string user;
        public string User
        {
            get { return user; }
            set { user = value; }
        }


        string pwd;
        public string Pwd
        {
            get { return pwd; }
            set { pwd = value; }
        }


        /// <summary>
        /// Nullable int and bool here let a missing value stay null instead of collapsing to 0 or
        /// false, so readers must handle three states: for example, Enabled == true is false when
        /// Enabled is null.
        /// </summary>
        int? pwdEncrypted;
        public int? PwdEncrypted
        {
            get { return pwdEncrypted; }
            set { pwdEncrypted = value; }
        }


        bool? enabled;
        public bool? Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }


        string url;
        public string Url
        {
            get { return url; }
            set { url = value; }
        }


        string apiKey;
        public string ApiKey
        {
            get { return apiKey; }
            set { apiKey = value; }
        }


        string sharedKey;
        public string SharedKey
        {
            get { return sharedKey; }
            set { sharedKey = value; }
        }


        string qlmActivationKey;
        public string QlmActivationKey
        {
            get { return qlmActivationKey; }
            set { qlmActivationKey = value; }
        }


        string qlmComputerKey;
        public string QlmComputerKey
        {
            get { return qlmComputerKey; }
            set { qlmComputerKey = value; }
        }


    }

}
