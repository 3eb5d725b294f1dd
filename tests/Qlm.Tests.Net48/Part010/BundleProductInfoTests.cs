using System;
using System.Reflection;
using System.Windows.Forms;
using DorleNor.v10;
using Xunit;

// Part 010: the wizard's bundle product information dialog (DorleNor.v10.QlmBundleProductInfo) shows a product's name,
// its expiry date ("Unlimited" when it has none) and its number of licences.
public class BundleProductInfoTests
{
    private static string LabelText(QlmBundleProductInfo dialog, string field) =>
        ((Label)typeof(QlmBundleProductInfo).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text;

    [Fact]
    public void InformationDialogShowsProductExpiryAndLicences()
    {
        var unlimited = new BundleProduct { name = "Reader", numLicenses = 3, expiryDate = DateTime.MinValue };
        using (var dialog = new QlmBundleProductInfo(unlimited, true))
        {
            Assert.Equal("Reader", LabelText(dialog, "nameValueLabel"));
            Assert.Equal("Unlimited", LabelText(dialog, "expiryValueLabel"));
            Assert.Equal("3", LabelText(dialog, "licensesValueLabel"));
            Assert.Equal("Number of licenses:", LabelText(dialog, "licensesCaption")); // beside the count (it was beside the name)
        }

        var expiring = new BundleProduct { name = "Editor", numLicenses = 1, expiryDate = new DateTime(2027, 3, 1) };
        using (var dialog = new QlmBundleProductInfo(expiring, true))
            Assert.Equal(expiring.expiryDate.ToShortDateString(), LabelText(dialog, "expiryValueLabel"));
    }
}
