// Written for part 010: InitStartPage, which 010's wizard piece QlmWizardControl.PageImages.cs calls when the bundle file is
// set and which no file of the code base holds: the bundle file decides whether the bundle page comes first, so the
// step numbers are worked out again and, once the pages exist, the page list is rebuilt in the new order.
namespace DorleNor.v10
{
    public partial class QlmWizardControl
    {
        private void InitStartPage()
        {
            InitializeStepIndexes();
            if (allPages.Count > 0)
            {
                AddPages();
            }
        }
    }
}
