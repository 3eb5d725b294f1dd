using System.Linq;
using System.Windows.Forms;
using Xunit;

// Part 007: the window of the contact synchroniser (needs a display: .ci/run starts Xvfb).
public class Office365Tests
{
    [Fact]
    public void MainWindowOffersBothCopies()
    {
        using (var window = new QlmOffice365.MainFrm())
        {
            window.Show();
            Application.DoEvents();

            var texts = window.Controls.Cast<Control>().Where(c => c.Visible).Select(c => c.Text).ToList();
            Assert.Contains("Copy Office 365 contacts to QLM customers", texts);
            Assert.Contains("Copy QLM customers to Office 365 contacts", texts);
            Assert.Contains("Overwrite existing entries", texts);
        }
    }
}
