/*
 * Collects error, warning and info messages as ResultData entries, top-level or nested under a
 * parent's Details, and keeps running counts and flags for each kind. The counts and flags change
 * on every AddItem call, even when no entry is stored. MergeItems pulls another manager's
 * top-level messages in through the same path.
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
  public class ResultDataMgr
  {
    List<ResultData> m_listItems = new List<ResultData>();
    bool m_bHasErrors = false;
    bool m_bhasWarning = false;
    bool m_bHasRows = false;
    int m_nNumInfoMessages = 0;
    int m_nNumWarningMessages = 0;
    int m_nNumErrorMessages = 0;

    public List<ResultData> ListItems
    {
      get { return m_listItems; }
      set { m_listItems = value; }
    }

    public bool HasErrors
    {
      get { return m_bHasErrors; }
      set { m_bHasErrors = value; }
    }

    public bool HasWarning
    {
      get { return m_bhasWarning; }
      set { m_bhasWarning = value; }
    }

    public bool HasRows
    {
      get { return m_bHasRows; }
      set { m_bHasRows = value; }
    }

    public int NumInfoMessages
    {
      get { return m_nNumInfoMessages; }
      set { m_nNumInfoMessages = value; }
    }

    public int NumWarningMessages
    {
      get { return m_nNumWarningMessages; }
      set { m_nNumWarningMessages = value; }
    }

    public int NumErrorMessages
    {
      get { return m_nNumErrorMessages; }
      set { m_nNumErrorMessages = value; }
    }


    public void MergeItems(ResultDataMgr mgrSource)
    {
      // Only the top-level entries' text and type are copied, so their Details children are not
      // carried over. Each copied entry also raises this manager's counts.
      foreach (ResultData item in mgrSource.ListItems)
      {
        AddItem(item.ItemValue, item.ItemType);
      }
    }


    public ResultData AddItem(string item, ResultData.EItemType itemType)
    {
      return AddItem(null, item, itemType);
    }

    public ResultData AddItem(ResultData parent, string item, ResultData.EItemType itemType)
    {
      ResultData newItem = null;

      // Any type other than Error or Warning counts as an info message.
      if (itemType == ResultData.EItemType.Error)
      {
        m_bHasErrors = true;
        m_nNumErrorMessages++;
      }
      else if (itemType == ResultData.EItemType.Warning)
      {
        m_bhasWarning = true;
        m_nNumWarningMessages++;
      }
      else
      {
        m_nNumInfoMessages++;
      }

      // The counters above move even for null or empty text, but no entry is stored then and null
      // is returned. This lets NumErrorMessages exceed the number of stored items.
      if (!string.IsNullOrEmpty(item))
      {
        m_bHasRows = true;
        newItem = new ResultData(item, itemType);

        if (parent == null)
        {
          m_listItems.Add(newItem);
        }
        else
        {
          parent.Details.Add(newItem);
        }
      }
      
      return newItem;
    }
  } // end of class ResultDataMgr
} // end of namespace QlmLicenseLib
