// Written for part 010: the offline activation page's boxes under the names the wizard's pieces use (its computer ID
// box and its computer key box); they stand nowhere else in the code base under these names.
namespace DorleNor.v10
{
    public partial class wizardPageOfflineActivation
    {
        /// <summary>The computer ID shown to the user (the page's result box).</summary>
        internal TextField statusBox => ResultTextBox;

        /// <summary>The computer key the user enters or the activation fills in.</summary>
        internal TextField serialTextBox => SecondaryTextBox;
    }
}
