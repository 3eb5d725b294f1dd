using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Qlm.Tests.Server;
using Xunit;

// Part 012: the network tester window. Its test button pings the licence server at the address typed in; here a
// port of this machine that nothing listens on, so the window shows the failed call.
public class NetworkTesterTests
{
    [Fact]
    public void TestButtonShowsFailedCallToClosedLocalPort()
    {
        int port = OnThisMachine.FreePort();

        using (var window = new CyreRen.NetworkTester())
        {
            window.Show();
            Control Field(string name) => (Control)typeof(CyreRen.NetworkTester)
                .GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
            Field("hostTextBox").Text = "http://127.0.0.1:" + port + "/qlmservice/qlmservice.asmx";

            ((Button)Field("testButton")).PerformClick();

            Control resultTextBox = Field("resultTextBox");
            Assert.True(resultTextBox.Visible);
            // The log's format strings are hidden (StringTable.Resolve gives their numbers): the address line, the
            // proxy line and one step line, the failed ping; the licence lookup after it is not reached.
            Assert.Equal("36337" + "37317" + "36886", resultTextBox.Text);
            Assert.Equal(Color.Firebrick.ToArgb(), ((Bitmap)((PictureBox)Field("resultPictureBox")).Image).GetPixel(0, 0).ToArgb());
        }
    }
}
