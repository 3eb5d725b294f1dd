using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Mono's Windows Forms (fontconfig underneath) is not safe for two windows on two threads at once: the
// window tests of this assembly run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Part 003: the hardware diagnostics window (needs a display: .ci/run starts Xvfb). WMI is not to be had
// under mono, so the readings that rest on it stay empty and the window goes on with the rest.
public class DiagToolTests
{
    [Fact]
    public void FindButtonReportsThisMachine()
    {
        using (var window = new QlmDiagTool.HardwareForm())
        {
            window.Show();
            Control Field(string name) => (Control)typeof(QlmDiagTool.HardwareForm)
                .GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);

            ((Button)Field("bFind")).PerformClick();

            string report = Field("tbSE").Text;
            Assert.StartsWith("Operating System Name: ", report);
            Assert.Contains(Environment.NewLine + "Machine Name: " + Environment.MachineName + Environment.NewLine, report);
            Assert.Contains(Environment.NewLine + "Is Virtual Machine: False" + Environment.NewLine, report);
            Assert.Contains(Environment.NewLine + "SystemVolume Serial: ", report);
        }
    }
}
