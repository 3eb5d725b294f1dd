using System.Collections.Generic;
namespace QlmUIUtils
{
    /// <summary>
    /// This comparer sorts by descending version number.
    /// </summary>
    public class BackupTableVersionInformationComparer : IComparer<BackupTableVersionInformation>
    {
        public int Compare(BackupTableVersionInformation x, BackupTableVersionInformation y)
        {
            // The arguments are swapped to sort in descending order. For example, version 5 sorts
            // before version 3.
            return y.Version.CompareTo(x.Version);
        }
    }
}
