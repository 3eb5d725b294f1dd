// Part 011, job 4, from behind the tray's licence check: the e-mail composer (IsOutlook.EmailForm) is made in
// the tray's load context on a row of customer data, with the SMTP account the tray set up from its settings; a
// template is chosen and the send button clicked, and the message reaches an SMTP server on this machine.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GarmeFen;
using Xunit;

namespace Qlm.Tests.Part011
{
	public class ComposerTests
	{
		static readonly Assembly s_tray = MonoWinForms.Context.LoadFromAssemblyName(new AssemblyName("GarmeFen"));

		static object Member(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		}

		static void Set(object o, string property, object value)
		{
			o.GetType().GetProperty(property).SetValue(o, value);
		}

		// the composer on the rows, as a caller opens it (templates folder, the program's mail accounts, date format)
		static dynamic Open(DataTable data, string templates)
		{
			Type form = s_tray.GetType("IsOutlook.EmailForm", true);
			object[] args = { data.Rows.Cast<DataRow>().ToList(), data.Columns.Cast<DataColumn>().ToList(), templates,
				IsUtils.IsApp.soSmtp, IsUtils.IsApp.soGraphMail, IsUtils.IsApp.soGmail, null, false, false, "yyyy-MM-dd",
				IsUtils.EmailAccountProvider.Smtp, string.Empty };
			return form.GetConstructors().Single(c => c.GetParameters().Length == args.Length).Invoke(args);
		}

		[Fact]
		public void TemplatedMail_GoesToEachRowWithItsVariablesFilled()
		{
			SmtpOnThisMachine smtp = new SmtpOnThisMachine();
			smtp.SetForTray();
			using (TrayUnderTest tray = new TrayUnderTest().Start())
			{
				string templates = Directory.CreateDirectory(Path.Combine(tray.UserDir, "Templates")).FullName;
				// the composer lists the templates of the folder by a hidden search pattern: under the stand-in, its key
				File.WriteAllText(Path.Combine(templates, "38468"),
					"<html><head><title>Renewal for %Name%</title></head><body><p>Dear %Name%, your licence ends on %ExpiryDate%.</p></body></html>");
				DataTable data = new DataTable();
				data.Columns.Add("Name");
				// the column each row's e-mail goes to is named by a hidden string (19077): under the stand-in, its key
				data.Columns.Add("19077");
				data.Columns.Add("ExpiryDate", typeof(DateTime));
				data.Rows.Add("Ada Buyer", "ada@example.test", new DateTime(2027, 3, 31));

				dynamic form = Open(data, templates);
				form.Show();
				dynamic templateBox = Member(form, "accountComboBox");
				Assert.Equal(2, templateBox.Items.Count);
				templateBox.SelectedIndex = 1;
				Assert.Equal("Renewal for %Name%", ((dynamic)Member(form, "subjectEdit")).Text);
				Assert.False(smtp.Mail.IsCompleted);

				((dynamic)Member(form, "barButton")).PerformClick();

				Assert.True(smtp.Mail.Wait(10000));
				Assert.Contains("RCPT TO:<ada@example.test>", smtp.Mail.Result);
				string received = smtp.Mail.Result;
				string message = received.Substring(received.IndexOf('\n', received.IndexOf("DATA")) + 1);
				MimeKit.MimeMessage mail = MimeKit.MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(message)));
				Assert.Equal("Renewal for Ada Buyer", mail.Subject);
				Assert.Contains("Dear Ada Buyer, your licence ends on 2027-03-31.", mail.HtmlBody);
				Assert.True(form.IsDisposed);

				// the composer on a list of two addresses (its other form), the template chosen: the list is mailed
				SmtpOnThisMachine list = new SmtpOnThisMachine();
				object[] listArgs = { "ada@example.test;bob@example.test", templates,
					new IsUtils.SoSmtp("Tray", "tray@localhost", "127.0.0.1", list.Port, false, "", "", true), null, null,
					"yyyy-MM-dd", IsUtils.EmailAccountProvider.Smtp, string.Empty };
				dynamic listForm = s_tray.GetType("IsOutlook.EmailForm", true).GetConstructors()
					.Single(c => c.GetParameters().Length == listArgs.Length).Invoke(listArgs);
				listForm.Show();
				((dynamic)Member(listForm, "accountComboBox")).SelectedIndex = 1;
				((dynamic)Member(listForm, "barButton")).PerformClick();
				Assert.True(list.Mail.Wait(10000), "the composer closed without mailing the list");
				Assert.Contains("RCPT TO:<bob@example.test>", list.Mail.Result);
				// The subject is the template's title (the head's whole text was read: its style rule shown and mailed)
				File.WriteAllText(Path.Combine(templates, "38468"), "<html><head><title>Renewal</title><style>p { color: navy; }</style></head></html>");
				dynamic titled = Open(data, templates);
				titled.Show();
				((dynamic)Member(titled, "accountComboBox")).SelectedIndex = 1;
				Assert.Equal("Renewal", ((dynamic)Member(titled, "subjectEdit")).Text);
				titled.Close();

				// under tr-TR a template's picture in an upper-case IMG tag goes as a linked image too (as under en-US)
				System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
				System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
				File.WriteAllText(Path.Combine(templates, "38468"), "<html><body><IMG SRC=\"data:image/png;base64,iVBORw0KGgo=\"></body></html>");
				SmtpOnThisMachine pictured = new SmtpOnThisMachine();
				listArgs[2] = new IsUtils.SoSmtp("Tray", "tray@localhost", "127.0.0.1", pictured.Port, false, "", "", true);
				dynamic pictureForm = s_tray.GetType("IsOutlook.EmailForm", true).GetConstructors().Single(c => c.GetParameters().Length == listArgs.Length).Invoke(listArgs);
				pictureForm.Show();
				((dynamic)Member(pictureForm, "accountComboBox")).SelectedIndex = 1;
				((dynamic)Member(pictureForm, "barButton")).PerformClick();
				System.Globalization.CultureInfo.CurrentCulture = culture;
				Assert.Contains("cid:", pictured.Mail.Result);

				// Quoted names with commas keep their recipients (they were lost: the pieces were rejoined in Hashtable order)
				SmtpOnThisMachine named = new SmtpOnThisMachine();
				listArgs[0] = "\"Lee, Ann\" <ann@example.test>, \"Doe, Bob\" <bob@example.test>, \"Roe, Cy\" <cy@example.test>, \"Poe, Di\" <di@example.test>";
				listArgs[2] = new IsUtils.SoSmtp("Tray", "tray@localhost", "127.0.0.1", named.Port, false, "", "", true);
				dynamic namedForm = s_tray.GetType("IsOutlook.EmailForm", true).GetConstructors().Single(c => c.GetParameters().Length == listArgs.Length).Invoke(listArgs);
				namedForm.Show();
				((dynamic)Member(namedForm, "accountComboBox")).SelectedIndex = 1;
				((dynamic)Member(namedForm, "barButton")).PerformClick();
				Assert.True(named.Mail.Wait(10000), "the composer closed without mailing the named list");
				foreach (string to in new[] { "ann", "bob", "cy", "di" })
					Assert.Contains("RCPT TO:<" + to + "@example.test>", named.Mail.Result);
			}
		}

		// rows mailed separately, the first without an address: the send fails with that row's error, though a later row is mailed
		[Fact]
		public void SeparateMails_KeepTheErrorOfARowThatFailed()
		{
			SmtpOnThisMachine smtp = new SmtpOnThisMachine();
			using (TrayUnderTest tray = new TrayUnderTest().Start())
			{
				DataTable data = new DataTable();
				data.Columns.Add("19077");
				data.Rows.Add(string.Empty);
				data.Rows.Add("ada@example.test");
				Type emailerType = s_tray.GetType("QlmUtils.QlmEmailer", true);
				object[] ctorArgs = { data.Rows.Cast<DataRow>().ToList(), data.Columns.Cast<DataColumn>().ToList(), tray.UserDir,
					null, null, null, null, false, false, "yyyy-MM-dd" };
				object emailer = emailerType.GetConstructors().Single(c => c.GetParameters().Length == ctorArgs.Length).Invoke(ctorArgs);
				object account = Activator.CreateInstance(s_tray.GetType("QlmUtils.SoSmtpEmailAccount", true),
					new IsUtils.SoSmtp("Tray", "tray@localhost", "127.0.0.1", smtp.Port, false, "", "", true));
				object[] args = { "Renewal", "Your licence ends soon.", account, string.Empty, string.Empty, 0, 1, string.Empty, string.Empty, 0, null, null };
				bool sent = (bool)emailerType.GetMethods().Single(m => m.Name == "SendMail" && m.GetParameters().Length == args.Length).Invoke(emailer, args);

				Assert.True(smtp.Mail.Wait(10000));
				Assert.Contains("RCPT TO:<ada@example.test>", smtp.Mail.Result);
				Assert.False(sent);
				Assert.NotEmpty((string)args[10]);
			}
		}

		// a template chosen after the blank entry (which the composer selects first, and which turns the editor off)
		// is shown in an editor that can be edited
		[Fact]
		public void ChosenTemplate_CanBeEdited()
		{
			using (TrayUnderTest tray = new TrayUnderTest().Start())
			{
				string templates = Directory.CreateDirectory(Path.Combine(tray.UserDir, "Templates")).FullName;
				File.WriteAllText(Path.Combine(templates, "38468"), "<html><head><title>Hello</title></head><body>Hello %Name%</body></html>");
				DataTable data = new DataTable();
				data.Columns.Add("Name");
				data.Rows.Add("Ada Buyer");

				dynamic form = Open(data, templates);
				form.Show();
				dynamic editor = Member(form, "bodyEditor");
				Assert.False(editor.Enabled);
				((dynamic)Member(form, "accountComboBox")).SelectedIndex = 1;

				Assert.True(editor.Enabled);
				Assert.Contains("Hello %Name%", (string)editor.Document.Text);

				// Ctrl+C with nothing selected in the editor copies nothing (the key handler threw: the clipboard takes no empty text)
				Assembly winForms = MonoWinForms.Context.LoadFromAssemblyName(new AssemblyName("System.Windows.Forms"));
				object ctrlC = Activator.CreateInstance(winForms.GetType("System.Windows.Forms.KeyEventArgs", true),
					Enum.ToObject(winForms.GetType("System.Windows.Forms.Keys", true), 0x20000 | 0x43));
				((object)form).GetType().GetMethod("HandleKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { editor, ctrlC });
				Assert.True(((dynamic)ctrlC).SuppressKeyPress);
				form.Close();
			}
		}
	}
}
