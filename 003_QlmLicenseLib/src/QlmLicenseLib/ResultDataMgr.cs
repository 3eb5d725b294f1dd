using System.Collections.Generic;

#nullable disable
namespace QlmLicenseLib
{
    /// <summary>
    /// Manage Diagnostic results that are stored to the log output file
    /// </summary>
    public class ResultDataMgr
    {
        #region " Accessors "

        /// <summary>
        /// The list of result nodes containing all the diagnostic information
        /// </summary>
        public List<ResultData> ListItems { get => ListItemsRef; set => ListItemsRef = value; }
        /// <summary>
        /// Flag indicate if errors were encountered
        /// </summary>
        public bool HasErrors { get => HasErrorsRef; set => HasErrorsRef = value; }
        /// <summary>
        /// Flag indicating if a warning was detected
        /// </summary>
        public bool HasWarning { get => HasWarningRef; set => HasWarningRef = value; }
        /// <summary>
        /// Flag indicating if there are any 'rows' to output
        /// </summary>
        public bool HasRows { get => HasRowsRef; set => HasRowsRef = value; }
        /// <summary>
        /// Number of info messages
        /// </summary>
        public int NumInfoMessages { get => NumInfoMessagesRef; set => NumInfoMessagesRef = value; }
        /// <summary>
        /// Number of warning messages
        /// </summary>
        public int NumWarningMessages { get => NumWarningMessagesRef; set => NumWarningMessagesRef = value; }
        /// <summary>
        /// Number of error messages
        /// </summary>
        public int NumErrorMessages { get => NumErrorMessagesRef; set => NumErrorMessagesRef = value; }
        #endregion
        #region " Methods "
        /// <summary>
        /// Add the top-level nodes of the source result data manager to this one
        /// </summary>
        public void MergeItems(ResultDataMgr mgrSource)
        {
            // Only top-level nodes are copied, and only by text and type, so their children are
            // not carried over. Counters and flags of this manager are raised again for each
            // copied node, while the source's own counts are ignored.
            foreach (ResultData item in mgrSource.ListItems)
                AddItem(item.Item, item.ItemType);
        }
        /// <summary>
        /// Add a top-level result node to the list of results
        /// </summary>
        public ResultData AddItem(string item, ResultData.EItemType itemType)
        {
            // A null parent makes the node top-level in ListItems.
            return AddItem(null, item, itemType);
        }
        /// <summary>
        /// Add a result node to the list of results (potentially being a child result node)
        /// </summary>
        public ResultData AddItem(ResultData parent, string item, ResultData.EItemType itemType)
        {
            ResultData rd = null;
            bool IsError;
            bool IsToplevel;

            // Anything that is not Error or Warning is counted as an info message.
            IsError = (itemType == ResultData.EItemType.Error);

            // Provide additional count based on the message type
            if (IsError)
            {
                HasErrorsRef = true;
                NumErrorMessagesRef++;
            }
            else if (itemType == ResultData.EItemType.Warning)
            {
                HasWarningRef = true;
                NumWarningMessagesRef++;
            }
            else
                NumInfoMessagesRef++;

            // Counting happens before this check, so an empty or whitespace-only message still
            // raises the counters and error/warning flags but adds no node and returns null.
            // Callers that pass the result on as a parent must handle null.
            if (!string.IsNullOrWhiteSpace(item))
            {
                // HasRows only becomes true when a node is actually stored, so it can stay false
                // even though the message counters are non-zero.
                HasRowsRef = true;

                rd = new(item, itemType);

                IsToplevel = (parent == null);
                if (IsToplevel)
                    ListItemsRef.Add(rd);
                else
                    parent.Children.Add(rd);
            }

            return rd;
        }
        #endregion

        #region " Data Members "
        /// <summary>
        /// Starts as an empty list so AddItem can append without a null check. Assigning null
        /// through ListItems would break AddItem and MergeItems.
        /// </summary>
        List<ResultData> ListItemsRef = new();
        bool HasErrorsRef = false;
        bool HasWarningRef = false;
        bool HasRowsRef = false;
        int NumInfoMessagesRef = 0;
        int NumWarningMessagesRef = 0;
        int NumErrorMessagesRef = 0;
        #endregion

    }
}
