using System;
using System.Configuration;
using System.Data.Odbc;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GraphContacts;
using Newtonsoft.Json.Linq;
using QlmOffice365;
using Qlm.Tests.Server;
using Xunit;

// Part 007: the two copies behind the enterprise check (which stays in force: the tests call the code it
// guards). Office 365 is the Graph contacts stand-in (stubs/GraphContacts) on this machine; the sign-in is
// the ADAL stand-in (stubs/AdalSignIn).
public class Office365JobsTests : IDisposable
{
    readonly GraphContactsServer graph;
    readonly HttpClient client = new HttpClient();

    public Office365JobsTests()
    {
        graph = new GraphContactsServer("http://127.0.0.1:" + OnThisMachine.FreePort() + "/");
        graph.Start();
        client.DefaultRequestHeaders.Add("Authorization", "Bearer test");
        Settings()["graphUrl"] = graph.Prefix.TrimEnd('/');
    }

    static Office365JobsTests()
    {
        // Program.InitializeApp registers the AutoMapper maps (once a process) before any copy runs.
        typeof(MainFrm).Assembly.GetType("Program").GetMethod("InitializeApp", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
    }

    public void Dispose()
    {
        graph.Dispose();
        client.Dispose();
    }

    static SettingsBase Settings()
    {
        return (SettingsBase)typeof(MainFrm).Assembly.GetType("QlmOffice365.Properties.Settings")
            .GetProperty("Default").GetValue(null);
    }

    JObject AddToMailbox(string name, string email, string city)
    {
        var contact = new JObject
        {
            ["givenName"] = name,
            ["emailAddresses"] = email == null ? new JArray() : new JArray(new JObject { ["address"] = email, ["name"] = name }),
            ["businessPhones"] = new JArray("+44 20 7946 0001"),
            ["mobilePhone"] = "+44 7700 900001",
            ["companyName"] = name + " Ltd",
            ["businessAddress"] = new JObject { ["street"] = "1 High St", ["city"] = city, ["state"] = "", ["postalCode"] = "N1 9GU", ["countryOrRegion"] = "UK" },
            ["homeAddress"] = new JObject { ["street"] = "2 Low St" },
            ["personalNotes"] = "",
        };
        var reply = client.PostAsync(graph.Prefix + "v1.0/me/contacts", new StringContent(contact.ToString(), Encoding.UTF8, "application/json")).Result;
        Assert.Equal(HttpStatusCode.Created, reply.StatusCode);
        return JObject.Parse(reply.Content.ReadAsStringAsync().Result);
    }

    // The library encrypts the arguments with a key embedded in it that does not decrypt here (see the README,
    // QlmCli): the copies send them plain, as the library does when EncryptArgs is off.
    static AddContacts NewCopy()
    {
        var form = new AddContacts();
        var license = (QlmLicenseLib.QlmLicense)typeof(AddContacts).GetField("_license", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        var utils = typeof(QlmLicenseLib.QlmLicense).GetProperty("WebServiceUtils", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(license);
        utils.GetType().GetProperty("EncryptArgs").SetValue(utils, false);
        return form;
    }

    static string[] Results(AddContacts form)
    {
        return form.Controls.OfType<ListBox>().Single().Items.Cast<string>().ToArray();
    }

    // Job 1: every contact of the mailbox (over two pages of the listing) is handed to the licence server. No server
    // of part 002 serves its routes yet, and nothing listens at the address: the library's transport reports the
    // refusal, and the copy lists it for each contact.
    [Fact]
    public void Job1_EveryMailboxContactIsHandedToTheLicenceServer()
    {
        for (int i = 0; i < 12; i++)
            AddToMailbox("Contact " + i, "contact" + i + "@example.test", "London");
        AddToMailbox("No Mail", null, "London"); // a contact without an e-mail address is handed on too
        Settings()["licenseServerUrl"] = "http://127.0.0.1:" + OnThisMachine.FreePort() + "/api/v1/QlmApi";

        using (var form = NewCopy())
        {
            form.AddContastsAsync(false).Wait();

            var results = Results(form);
            Assert.Equal(Enumerable.Range(0, 12).Select(i => "contact" + i + "@example.test").Concat(new[] { "" }), results.Select(r => r.Split(':')[0]));
            Assert.All(results, r => Assert.Contains("ConnectFailure (Connection refused) - ConnectFailure - URL: " + Settings()["licenseServerUrl"], r));
        }
    }

    // Job 1 against part 002's own licence server, started from its build output as a process of its own (on a free
    // port of this machine, arguments read plain, its appsettings.json: MariaDB qlm). AddUserEx5 does not call the
    // server's licence check. The contact becomes a customer of the server's database.
    [Fact]
    public void Job1_AMailboxContactBecomesACustomerOfTheLicenceServer()
    {
        var email = "o365-" + Guid.NewGuid().ToString("N") + "@example.test";
        AddToMailbox("Grace", email, "Arlington");
        using (var server = new LicenceServerProcess(" --encryptArgs false"))
        {
            Settings()["licenseServerUrl"] = server.Url + "/api/v1/QlmApi";
            using (var form = NewCopy())
            {
                form.AddContastsAsync(false).Wait();
                var reply = Results(form).Single();
                Assert.StartsWith(email + ": ", reply);
                Assert.Contains("<result>Res_CustomerAdded</result>", reply);
            }
            using (var db = new OdbcConnection("Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=qlm;User=qlm;Password=qlm"))
            using (var query = new OdbcCommand("SELECT City FROM Customers WHERE Email = ?", db))
            {
                db.Open();
                query.Parameters.AddWithValue("@e", email);
                Assert.Equal("Arlington", query.ExecuteScalar());
            }
        }
    }

    // A licence server's address on this machine that takes each call (request line, headers, body) and answers
    // it with an empty reply.
    static System.Collections.Concurrent.ConcurrentQueue<string> Listen(TcpListener server)
    {
        var requests = new System.Collections.Concurrent.ConcurrentQueue<string>();
        System.Threading.Tasks.Task.Run(() =>
        {
            try
            {
                while (true)
                {
                    using (var connection = server.AcceptTcpClient())
                    {
                        var stream = connection.GetStream();
                        var text = new StringBuilder();
                        var buffer = new byte[8192];
                        int length = -1;
                        while (true)
                        {
                            var head = text.ToString();
                            var end = head.IndexOf("\r\n\r\n");
                            if (end >= 0)
                            {
                                if (length < 0)
                                {
                                    var m = System.Text.RegularExpressions.Regex.Match(head, @"Content-Length:\s*(\d+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                    length = m.Success ? int.Parse(m.Groups[1].Value) : 0;
                                }
                                if (Encoding.UTF8.GetByteCount(head.Substring(end + 4)) >= length)
                                    break;
                            }
                            var read = stream.Read(buffer, 0, buffer.Length);
                            if (read <= 0)
                                break;
                            text.Append(Encoding.UTF8.GetString(buffer, 0, read));
                        }
                        requests.Enqueue(text.ToString());
                        // An empty answer: a connection closed unanswered reached mono's client now as an end of
                        // stream, now as an abort, which the library does not catch.
                        var empty = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(empty, 0, empty.Length);
                    }
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        });
        return requests;
    }

    // Job 2 asks the licence server for its customers. No server of part 002 answers here yet: a listener on this
    // machine takes the call and answers it empty, and the copy, given no customers, writes no contact.
    [Fact]
    public void Job2_TheCustomersAreAskedOfTheLicenceServer()
    {
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        Settings()["licenseServerUrl"] = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/api/v1/QlmApi";
        var requests = Listen(server);
        try
        {
            using (var form = NewCopy())
            {
                form.ImportContactFromQLMAsync(true).Wait();

                Assert.Contains(requests, r => r.StartsWith("POST /api/v1/QlmApi/GetCustomersInfo HTTP/1.1"));
                Assert.Empty(Results(form));
                Assert.Empty(graph.Contacts);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    static Customer Customer(string email, string city, string office365Id = null)
    {
        return new Customer { FullName = "Ada Lovelace", Email = email, Phone = "+44 20 7946 0002", Fax = "+44 20 7946 0003",
            Mobile = "+44 7700 900002", Company = "Analytical Engines", Address1 = "12 St James's Sq", Address2 = "Flat 3",
            City = city, State = "", Zip = "SW1Y 4JH", Country = "UK", Notes = "from QLM", Office365Id = office365Id };
    }

    // Without /overwrite a customer whose email the mailbox holds is left as it stands, and the copy names the
    // contact it found; a new email becomes a new contact.
    [Fact]
    public void ExportLeavesAnExistingContactAndCreatesANewOne()
    {
        var existing = AddToMailbox("Ada", "ada@example.test", "London");
        var office365 = new ImportToOffice365(Settings()["o365AuthorityUrl"].ToString(), "");

        var same = office365.ExportToOffice365(Customer("ada@example.test", "Cambridge")).Result;
        var added = office365.ExportToOffice365(Customer("charles@example.test", "Cambridge")).Result;

        Assert.True(same.ItemExists);
        Assert.Equal("Email Already Exists;" + (string)existing["id"], same.Message);
        Assert.False(added.ItemExists);
        var contacts = graph.Contacts;
        Assert.Equal(new[] { "London", "Cambridge" }, contacts.Select(c => (string)c["businessAddress"]["city"]));
    }

    // With /overwrite the contact found is replaced in place (signed in, as the other calls are), and the copy
    // reports the contact as it now stands.
    [Fact]
    public void OverrideReplacesTheExistingContact()
    {
        var existing = AddToMailbox("Ada", "ada@example.test", "London");
        var office365 = new ImportToOffice365(Settings()["o365AuthorityUrl"].ToString(), "");

        var reply = office365.OverRideContacts(Customer("ada@example.test", "Cambridge", (string)existing["id"])).Result;

        var contact = graph.Contacts.Single();
        Assert.Equal((string)existing["id"], (string)contact["id"]);
        Assert.Equal("Cambridge", (string)contact["businessAddress"]["city"]);
        Assert.Equal("Analytical Engines", (string)contact["companyName"]);
        Assert.Equal("Cambridge", (string)JObject.Parse(reply)["businessAddress"]["city"]);
    }

    // A customer copied to Office 365 reads back, on the copy the other way, as the customer it was: phone and
    // fax each in its place, both address lines.
    [Fact]
    public void ACustomerCopiedToOffice365ReadsBackTheSame()
    {
        var office365 = new ImportToOffice365(Settings()["o365AuthorityUrl"].ToString(), "");
        var customer = Customer("ada@example.test", "London");

        office365.ExportToOffice365(customer).Wait();
        var back = office365.GetAllContacts().Result.Single();

        Assert.Equal(new[] { customer.Email, customer.Phone, customer.Fax, customer.Mobile, customer.Address1, customer.Address2, customer.City, customer.Zip },
            new[] { back.Email, back.Phone, back.Fax, back.Mobile, back.Address1, back.Address2, back.City, back.Zip });
    }
}
