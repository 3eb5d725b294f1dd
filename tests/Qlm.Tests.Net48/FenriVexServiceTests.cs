using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Config;
using Newtonsoft.Json.Linq;
using Xunit;
using ZenvoTor;

// Part 008: QuickBooks payment events handed to EventHandlerObj, with the stand-in QuickBooks
// answering from stubs/QuickBooksSdk/sample/company.xml.
public class FenriVexServiceTests
{
    static readonly string Qb = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qb");

    public FenriVexServiceTests()
    {
        Environment.SetEnvironmentVariable("QBFC_COMPANY_FILE", Path.Combine(Qb, "company.xml"));
    }

    // getSalesOrder is the part of inform that reads QuickBooks; the post behind it waits on the
    // licence check, which stays in force.
    static object SalesOrder(string txnID)
    {
        var get = typeof(EventHandlerObj).GetMethod("getSalesOrder", BindingFlags.NonPublic | BindingFlags.Instance,
            null, new[] { typeof(string) }, null);
        return get.Invoke(new EventHandlerObj(), new object[] { txnID });
    }

    static SettingsBase Settings()
    {
        return (SettingsBase)Type.GetType("QlmFenriVexService.Properties.Settings, QlmFenriVexService")
            .GetProperty("Instance").GetValue(null);
    }

    [Fact]
    public void PaymentBecomesAnOrderWithTheInvoiceLines()
    {
        // The JSON that inform posts, in the form the server's FenriVex provider reads.
        var order = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(SalesOrder("PAY-1001")));

        var statement = order["Orders"].Single();
        Assert.Equal(new[] { "Orders" }, order.Properties().Select(p => p.Name).ToArray());
        Assert.Equal("1042", (string)statement["OrderNumber"]);
        Assert.Equal("Paid", (string)statement["OrderStatus"]);
        Assert.Equal("ada@analytical.test", (string)statement["BillingAddress"]["Email"]);
        var lines = statement["OrderDetails"].Select(l => ((string)l["Sku"], (double)l["Quantity"])).ToArray();
        Assert.Equal(new[] { ("Pro Licence", 3.0), ("Maintenance Plan", 1.0), ("Training Day", 1.0) }, lines);

        // A line of another item kind first (an inventory part): QuickBooks' item query answers it too, and the lines after it stay.
        string company = Path.Combine(Path.GetTempPath(), "qb-inventory.xml");
        File.WriteAllText(company, File.ReadAllText(Path.Combine(Qb, "company.xml")).Replace("<InvoiceLineRet><TxnLineID>L-1", "<InvoiceLineRet><ItemRef>" +
            "<ListID>ITEM-USB</ListID></ItemRef><Quantity>1</Quantity></InvoiceLineRet><InvoiceLineRet><TxnLineID>L-1")
            .Replace("</Company>", "<ItemInventoryRet><ListID>ITEM-USB</ListID></ItemInventoryRet></Company>"));
        Environment.SetEnvironmentVariable("QBFC_COMPANY_FILE", company);
        order = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(SalesOrder("PAY-1001")));
        Assert.Equal(lines, order["Orders"].Single()["OrderDetails"].Select(l => ((string)l["Sku"], (double)l["Quantity"])).ToArray());

        // An invoice without a bill address (it is optional) is still an order, with no billing address.
        File.WriteAllText(company, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(Path.Combine(Qb, "company.xml")), "<BillAddress>.*</BillAddress>", ""));
        order = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(SalesOrder("PAY-1001")));
        Assert.Equal(lines, order["Orders"].Single()["OrderDetails"].Select(l => ((string)l["Sku"], (double)l["Quantity"])).ToArray());
    }

    [Fact]
    public void WithQlmItemsOnlyTheItemsWithoutTheQlmFieldAreLeftOut()
    {
        var settings = Settings();
        settings["processQlmItemsOnly"] = true;
        try
        {
            var order = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(SalesOrder("PAY-1001")));
            var names = order["Orders"].Single()["OrderDetails"].Select(l => (string)l["Name"]).ToArray();
            Assert.Equal(new[] { "Pro Licence", "Maintenance Plan" }, names);

            // An inventory part (no QLM field) after a QLM line is left out too: each line is judged on its own item.
            string company = Path.Combine(Path.GetTempPath(), "qb-inventory-after.xml");
            File.WriteAllText(company, File.ReadAllText(Path.Combine(Qb, "company.xml")).Replace("<InvoiceLineRet><TxnLineID>L-2", "<InvoiceLineRet>" +
                "<ItemRef><ListID>ITEM-USB</ListID><FullName>USB Dongle</FullName></ItemRef><Quantity>1</Quantity></InvoiceLineRet><InvoiceLineRet><TxnLineID>L-2")
                .Replace("</Company>", "<ItemInventoryRet><ListID>ITEM-USB</ListID><FullName>USB Dongle</FullName></ItemInventoryRet></Company>"));
            Environment.SetEnvironmentVariable("QBFC_COMPANY_FILE", company);
            order = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(SalesOrder("PAY-1001")));
            Assert.Equal(names, order["Orders"].Single()["OrderDetails"].Select(l => (string)l["Name"]).ToArray());
        }
        finally
        {
            settings["processQlmItemsOnly"] = false;
        }
    }

    [Fact]
    public void PaymentWhoseInvoiceIsMissingMakesNoOrder()
    {
        Assert.Null(SalesOrder("PAY-1002"));
    }

    [Fact]
    public void WithoutTheEnterpriseLicenceNothingIsPosted()
    {
        Settings()["serviceURL"] = "http://127.0.0.1:9/QlmLicenseServerNetCore/api/v1/QlmApi";
        var memory = new MemoryAppender();
        BasicConfigurator.Configure(LogManager.GetRepository(typeof(EventHandlerObj).Assembly), memory);

        new EventHandlerObj().inform(File.ReadAllText(Path.Combine(Qb, "payment-1001.xml")));

        var logged = memory.GetEvents().Select(e => e.RenderedMessage).ToList();
        Assert.Contains("Posting order.", logged);
        Assert.Contains("The license is not valid.", logged);
        Assert.DoesNotContain(logged, m => m.StartsWith("POST to server"));
    }
}
