using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DorleNor.v10;
using Xunit;

// Part 010: the wizard's bundle dialog (DorleNor.v10.QlmAddBundleProduct) offers only the bundle's products that have
// no activation key yet, and hands back on OK the one chosen.
public class BundleDialogTests
{
    [Fact]
    public void BundleDialogOffersOnlyProductsNotYetActivated()
    {
        var products = new List<BundleProduct>
        {
            new BundleProduct { name = "Reader", activationKey = "A1B2C-D3E4F" },
            new BundleProduct { name = "Editor" }
        };
        using (var dialog = new QlmAddBundleProduct(products))
        {
            object Field(string name) => typeof(QlmAddBundleProduct).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            var offered = new List<string>();
            dialog.Shown += (s, e) =>
            {
                foreach (object item in ((ComboBox)Field("productComboBox")).Items)
                    offered.Add((string)item);
                ((Button)Field("okButton")).PerformClick();
            };

            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            Assert.Equal(new[] { "Editor" }, offered);
            Assert.Same(products[1], dialog.SelectedProduct);
        }
    }
}
