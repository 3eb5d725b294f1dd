/*
 * Gathers result messages as error, warning or info into a list where messages can nest under a
 * parent, and keeps a count and flag for each kind. Every add goes through the three-argument
 * AddItem.
 */
using System;
using System.Collections.Generic;

namespace QlmLicenseLib
{
    public class ResultDataMgr
    {
        public List<ResultData> ListItems { get; set; } = new List<ResultData>();

        public bool HasErrors { get; set; }
        public bool HasWarning { get; set; }
        public bool HasRows { get; set; } = false;

        public int NumInfoMessages { get; set; }
        public int NumWarningMessages { get; set; }
        public int NumErrorMessages { get; set; }

        public void MergeItems(ResultDataMgr mgrSource)
        {
            // Each of the source's top-level items is re-added by its text and type, so this
            // manager's counts and flags rise as well.
            foreach (ResultData item in mgrSource.ListItems)
            {
                AddItem(item.Item, item.ItemType);
            }
        }

        public ResultData AddItem(string item, ResultData.EItemType itemType)
        {
            ResultData myItem = AddItem(null, item, itemType);
            return myItem;
        }

        /// <summary>
        /// Counting comes before the empty check, so a null or empty message still raises its
        /// counter and may set a flag, yet stores nothing and returns null. Any type that is not
        /// Error or Warning counts as info.
        /// </summary>
        public ResultData AddItem(ResultData parent, string item, ResultData.EItemType itemType)
        {
            ResultData myContact = null;

            if (itemType == ResultData.EItemType.Error)
            {
                HasErrors = true;
                NumErrorMessages++;
            }
            else if (itemType == ResultData.EItemType.Warning)
            {
                HasWarning = true;
                NumWarningMessages++;
            }
            else
            {
                NumInfoMessages++;
            }

            if (!String.IsNullOrEmpty(item))
            {
                HasRows = true;
                myContact = new ResultData(item, itemType);

                // With no parent the item goes to the top level; otherwise it is added only to the
                // parent's Children.
                if (parent == null)
                {
                    ListItems.Add(myContact);
                }
                else
                {
                    parent.Children.Add(myContact);
                }
            }

            return myContact;
        }
    }
}
