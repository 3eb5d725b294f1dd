/*
 * Collects result messages, each typed as error, warning or info, into a tree of ResultData items
 * whose top level lives in mlistResults. AddItem is the one path that both stores an item and
 * keeps the error and warning flags and the per-type counters current. MergeItems sends another
 * manager's items through AddItem, so the totals are recounted here rather than copied.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QlmLicenseLib
{
   public class ResultDataMgr
   {
      #region Members
      /// <summary>
      /// Holds only top-level items; nested items live in each item's Children.
      /// </summary>
      List<ResultData>  mlistResults = new List<ResultData>();
      bool mHasErrors = false;
      bool mHasWarning = false;
      bool mHasRows = false;
      int  mNumInfoMessages = 0;
      int  mNumWarningMessages = 0;
      int  mNumErrorMessages = 0;

      #endregion Members

      #region Data Accessor

      public List<ResultData> ListItems
      {
         get { return mlistResults; }
         set { mlistResults = value; }
      }

      public bool HasErrors
      {
         get { return mHasErrors; }
         set { mHasErrors = value; }
      }

      public bool HasWarning
      {
         get { return mHasWarning; }
         set { mHasWarning = value; }
      }

      public bool HasRows
      {
         get { return mHasRows; }
         set { mHasRows = value; }
      }

      public int NumInfoMessages
      {
         get { return mNumInfoMessages; }
         set { mNumInfoMessages = value; }
      }

      public int NumWarningMessages
      {
         get { return mNumWarningMessages; }
         set { mNumWarningMessages = value; }
      }

      public int NumErrorMessages
      {
         get { return mNumErrorMessages; }
         set { mNumErrorMessages = value; }
      }
      #endregion Data Accessor

      #region Methods
      /// <summary>
      /// Only the source's top-level items are re-added, each as a new top-level entry here; their
      /// Children are not walked, so nested items are not copied.
      /// </summary>
      public void MergeItems(ResultDataMgr mgrSource)
      {
         foreach (ResultData rd in mgrSource.ListItems)
         {
            AddItem(rd.ResultText, rd.ItemType);
         }
      }
      public ResultData AddItem(string item, ResultData.EItemType itemType)
      {
         ResultData irrd = null;

         irrd = AddItem(null, item, itemType);

         return irrd;
      }

      public ResultData AddItem(ResultData parent, string item, ResultData.EItemType itemType) 
      {
         ResultData irrd = null;
         bool bErrorMessage = false;
         bool bIsParentItem = false;

         bErrorMessage = (itemType == ResultData.EItemType.Error);

         if (mHasErrors == false && bErrorMessage == true)
         {
            mHasErrors = true;
         }

         if (mHasWarning == false && itemType == ResultData.EItemType.Warning)
         {
            mHasWarning = true;
         }

         // Any type other than Error or Warning counts as info. Counting happens before the text
         // check, so a null or empty item still raises a counter and may set HasErrors or
         // HasWarning.
         if (itemType == ResultData.EItemType.Error)
         {
            ++mNumErrorMessages;
         }
         else if (itemType == ResultData.EItemType.Warning)
         {
            ++mNumWarningMessages;
         }
         else
         {
            ++mNumInfoMessages;
         }

         
         // Blank text stores nothing, leaves HasRows unchanged and returns null; for example,
         // AddItem("", Error) makes NumErrorMessages 1 and HasErrors true while ListItems stays
         // empty.
         if (String.IsNullOrEmpty(item) == false)
         {
            mHasRows = true;

            irrd = new ResultData(item, itemType);

            // A null parent puts the item at the top level; otherwise it is added to parent's
            // Children.
            bIsParentItem = (parent == null);

            if (bIsParentItem == true)
            {
               mlistResults.Add(irrd);
            }
            else
            {
               parent.Children.Add(irrd);
            }
         }
         return irrd;
      }

      #endregion Methods
   }
}
