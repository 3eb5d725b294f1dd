using System;
using QlmServerHelper;
using QlmServerUtils;
using Xunit;

namespace Qlm.Tests.Server
{
    [Collection("ZallaTraEngine")]
    public class EmailTemplatesMgrTests
    {
        // The e-mail templates that the server mails licences and notices with: QlmEmailTemplatesMgr loads a template
        // stored in MariaDB by its name (the .html one first, as HTML) with its subject.
        [Fact]
        public void TemplateIsLoadedFromTheDatabaseByName()
        {
            ServerDb.LoadSchema(odbc: true);
            string name = "Welcome" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ServerDb.Scalar("INSERT INTO EmailTemplates (TemplateName, EmailSubject, EmailBody) VALUES (@n, 'Your licence', '<p>Dear %%CustomerName%%</p>')",
                ("@n", name + ".html"));
            var mgr = new QlmEmailTemplatesMgr(new QlmContext(ServerDb.OdbcConnectionString), "ek", "yyyy-MM-dd");

            string body = mgr.LoadTemplate("tester", name, out bool html, out string subject);

            Assert.Equal("<p>Dear %%CustomerName%%</p>", body);
            Assert.True(html);
            Assert.Equal("Your licence", subject);
            // One stored without ".html" is found under its own name, as plain text
            ServerDb.Scalar("INSERT INTO EmailTemplates (TemplateName, EmailSubject, EmailBody) VALUES (@n, 'Plain', 'Dear you')", ("@n", name + ".txt"));
            Assert.Equal("Dear you", mgr.LoadTemplate("tester", name + ".txt", out html, out _));
            Assert.False(html);
            // A name differing by an accent only does not load the other's template (collation)
            ServerDb.Scalar("INSERT INTO EmailTemplates (TemplateName, EmailSubject, EmailBody) VALUES (@n, 'Grin', 'grin')", ("@n", name + "\u00E9.txt"));
            Assert.NotEqual("grin", mgr.LoadTemplate("tester", name + "e.txt", out _, out _));
        }
    }
}
