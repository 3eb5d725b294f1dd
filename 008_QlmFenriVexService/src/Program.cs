using System;
using System.IO;
using log4net.Config;

/// <summary>
/// Start of the FenriVex event handler. In the product it is a COM local server that QuickBooks
/// starts and calls through IQBEventCallback.inform; there is no COM here, so each event file named
/// on the command line (a qbXML QBXMLEvents message) is handed to a new handler object in turn.
/// </summary>
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        XmlConfigurator.Configure();

        foreach (var path in args)
        {
            var handler = new ZenvoTor.EventHandlerObj();
            handler.inform(File.ReadAllText(path));
        }
    }
}
