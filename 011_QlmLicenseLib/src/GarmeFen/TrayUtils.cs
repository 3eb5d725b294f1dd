// Written for the build: helpers that the tray program (SysTrayFrm) calls and no part holds, each with
// the members it calls: images read from the install folder, the working-set trim after start-up, the local database
// service, the secrets of its settings (through the library's IsCrypt text encryption, keyed by the key and salt
// given), the start-up shortcut folder, and the SMTP and Graph mail settings it builds from its settings (the
// library's SoSmtp and SoGraphMail, which IsApp holds, with the arguments in the order the tray gives them; without
// authentication the SMTP client gets no logon). Also: the start-up shortcut (a link file naming the program, put in
// or taken out of the user's and, when asked, the common start-up folder), the Gmail settings (the library's Gmail
// client that IsApp holds: the user and password the settings keep are its client id and secret, the user its
// sender), and the local database update, which no part holds and nothing describes: it reports that it can't run.
using System;
using System.Drawing;
using System.IO;
using System.ServiceProcess;

namespace GarmeFen
{
    public static class IsUtilsImages
    {
        public static Icon GetIconFromFile(string path)
        {
            return new Icon(path);
        }

        public static Bitmap GetBitmapFromFile(string path)
        {
            return new Bitmap(path);
        }
    }
}

namespace IsUtilsSecurity
{
    public static class IsUtilsMemory
    {
        public static void SetProcessWorkingSet(IsUtils.WorkingSetMgr workingSetMgr)
        {
            workingSetMgr?.ReduceWorkingSet();
        }
    }
}

namespace IsUtils
{
    public static class IsUtilsServices
    {
        private static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(30);

        public static ServiceController GetServiceController(string serviceName)
        {
            return new ServiceController(serviceName);
        }

        // Starts the service on the machine and waits for it to run: empty when it runs, else the reason it does not.
        public static string StartService(string machineName, string serviceName)
        {
            try
            {
                using (ServiceController controller = new ServiceController(serviceName, machineName))
                {
                    controller.Start();
                    controller.WaitForStatus(ServiceControllerStatus.Running, StartTimeout);
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }

    public static class IsUtilsCrypto
    {
        public const string DefaultSalt = "IsUtilsCrypto";

        public static string EncryptString(string clearText, string key, string salt)
        {
            return IsCrypt.Encrypt(clearText, key + salt);
        }

        public static string DecryptString(string cipherText, string key)
        {
            return DecryptString(cipherText, key, DefaultSalt);
        }

        public static string DecryptString(string cipherText, string key, string salt)
        {
            return IsCrypt.Decrypt(cipherText, key + salt);
        }
    }

    public static class IsUtilsShellLinks
    {
        public static string GetCommonStartupFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonStartup);
        }

        // Adds (bAdd) or removes the link to the program in the user's start-up folder (bUser) and the common one
        // (bCommon).
        public static void FileShellLinkAdd(string commonLink, string userLink, string targetPath, string description, bool bUser, bool bAdd, bool bCommon)
        {
            foreach (string link in new[] { bUser ? userLink : null, bCommon ? commonLink : null })
            {
                if (string.IsNullOrEmpty(link))
                {
                    continue;
                }
                if (bAdd)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(link));
                    File.WriteAllLines(link, new[] { targetPath, description });
                }
                else if (File.Exists(link))
                {
                    File.Delete(link);
                }
            }
        }
    }

    public static class IsUtilsDatabase
    {
        public static void UpdateDatabase(string installDir)
        {
            throw new NotSupportedException("No update of the local database stands in " + installDir);
        }
    }

    public class SmtpSettings : SoSmtp
    {
        public SmtpSettings(string smtpServer, string from, string user, int port, bool enableSsl, string displayName, string password, bool requiresAuthentication)
            : base(displayName, from, smtpServer, port, enableSsl, requiresAuthentication ? user : string.Empty, requiresAuthentication ? password : string.Empty, true)
        {
        }
    }

    public class GraphMailSettings : SoGraphMail
    {
        public GraphMailSettings(string tenantId, string clientId, string clientSecret, string sender, ImagesEmbedding imagesEmbedding)
            : base(clientId, tenantId, clientSecret, sender, imagesEmbedding)
        {
        }
    }

    public class GmailSettings : SoGmailApi
    {
        public GmailSettings(string user, string password, string displayName, bool enableSsl, ImagesEmbedding imagesEmbedding)
            : base(user, password, user, false, imagesEmbedding)
        {
        }
    }
}
