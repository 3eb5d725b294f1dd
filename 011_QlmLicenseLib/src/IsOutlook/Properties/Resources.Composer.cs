// Written for the build: the four images of the e-mail composer's ribbon (EmailForm.InitializeComponent)
// that the resource class lacks. The first commit holds none of them (the class's resources are named by a hidden
// string and not in the repository): each is blank, and the ribbon shows the items' captions.
namespace IsOutlook.Properties
{
    internal partial class Resources
    {
        internal static global::System.Drawing.Bitmap ApplicationButton => null;
        internal static global::System.Drawing.Bitmap SendMail => null;
        internal static global::System.Drawing.Bitmap BccOwner => null;
        internal static global::System.Drawing.Bitmap OnePerCustomer => null;
    }
}
