/*
 * Keeps an in-memory, bindable list of computer property records (activation key, computer ID,
 * user group, hidden flag) and moves it between XML text, XML files, a DataSet XML string and a
 * SQL database through generated table adapters. The loaders fill the shared list:
 * LoadFromXmlDocument clears it first, while LoadFromDb and LoadFromDataSet append to it through
 * GetComputerProperty, and successful loads stamp LastUpdate. Each database call builds a fresh
 * adapter and swaps in the context's connection string when one is set.
 * TransferComputerPropertiesToDb writes the list back, inserting unknown key/computer pairs and
 * updating known ones, and two query methods read the UserLock column to decide whether a computer
 * is blocked or assigned. Most methods catch failures and log them, but the query, insert,
 * transfer and blocked-check methods let exceptions propagate.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml; // System.Xml.dll
using CalneLio.ComputerPropertiesDsTableAdapters;
using CalneLio.EventLogDsTableAdapters;
using QlmServerHelper;

namespace QlmServerUtils
{
  public class QlmComputerPropertyMgr
  {
    private const string Category = "QlmComputerPropertyMgr";
    /// <summary>
    /// Static bitmask shared by every instance: an event is written only when all bits of its type
    /// value are set here. With the default 3, a type whose value is 2 passes (3 &amp; 2 == 2) and
    /// one whose value is 4 is dropped (3 &amp; 4 == 0).
    /// </summary>
    public static int loggingLevel = 3;
    /// <summary>
    /// May be null; every adapter then keeps the connection string it was generated with.
    /// </summary>
    private QlmContext qlmContext;
    private BindingList<QlmComputerProperty> _computerProperties = new BindingList<QlmComputerProperty>();
    /// <summary>
    /// Stays at DateTime.MinValue until a load succeeds, so callers can use it to tell that nothing
    /// has been loaded yet.
    /// </summary>
    private DateTime _lastUpdate = DateTime.MinValue;
            
    public QlmComputerPropertyMgr(QlmContext qlmContext)
    {
      this.qlmContext = qlmContext;
      // Only sets the list's edit permissions; no data is read here, so a Load method must be
      // called before the list holds anything.
      Refresh();
    }
    
    /// <summary>
    /// Writes one row to the event log table, using the context's connection when one is set. A
    /// blank user becomes the current system user, and null details become an empty string. Every
    /// exception is swallowed so that a logging failure never breaks the caller.
    /// </summary>
    public void LogEvent (string source, int eventID, QlmApp.EventType type, string category, string user, string details)
    {
      try
      {
        if ((loggingLevel & (int)type) != (int)type) return;
        EventLogTableAdapter ad = new EventLogTableAdapter();
        if (qlmContext != null)
        {
          if (!String.IsNullOrWhiteSpace(qlmContext.SqlConnectionString))
          {
            ad.Connection.ConnectionString = qlmContext.SqlConnectionString;
          }
        }
        if (String.IsNullOrWhiteSpace(user))
        {
          user = SystemInfo.User;
        }
        ad.Insert (
          source,
          (int)eventID,
          (short)type,
          DateTime.UtcNow,
          category,
          user,
          QlmStringUtils.NulToEmpty(details));
      }
      catch {}
    }

    /// <summary>
    /// Same as the instance overload, but the given connection string is always assigned, even when
    /// it is blank.
    /// </summary>
    public static void LogEvent (string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
    {
      try
      {
        if ((loggingLevel & (int)type) != (int)type) return;
        EventLogTableAdapter ad = new EventLogTableAdapter();
        ad.Connection.ConnectionString = sqlConnectionString;
        if (String.IsNullOrWhiteSpace(user))
        {
          user = SystemInfo.User;
        }
        ad.Insert (
          source,
          (int)eventID,
          (short)type,
          DateTime.UtcNow,
          category,
          user,
          QlmStringUtils.NulToEmpty(details));
      }
      catch {}
    }
    
    private static string StackTrace()
    {
      return String.Empty;
    }
    
    private void Refresh()
    {
      _computerProperties.AllowNew = true;
      _computerProperties.AllowEdit = true;
      _computerProperties.AllowRemove = true;
    }
    
    /// <summary>
    /// LastUpdate is the DateTime timestamp of the last successful load
    /// of the computer properties
    /// </summary>
    public DateTime LastUpdate
    {
      get { return _lastUpdate; }
      set { _lastUpdate = value; }
    }
    
    /// <summary>
    /// Returns a new DataSet holding a copy of every computer property row, or null after logging
    /// event 80 when the table is empty. Database exceptions are not caught here.
    /// </summary>
    public System.Data.DataSet DbGetAllComputerProperties()
    {
      ComputerPropertiesTableAdapter ad = new ComputerPropertiesTableAdapter();
      if (qlmContext != null)
      {
        if (!String.IsNullOrWhiteSpace(qlmContext.SqlConnectionString))
        {
          ad.Connection.ConnectionString = qlmContext.SqlConnectionString;
        }
      }
      CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt = ad.GetAllComputerProperties();
      if (dt.Rows.Count > 0)
      {
        // Marks the fetched rows as unchanged before they are copied, so they merge in as current
        // data and not as pending inserts.
        dt.AcceptChanges();
        // Create new DataSet
        DataSet dataSet = new DataSet();
        // DataSet.Merge takes an array of rows, so the table's rows are copied into one; the merge
        // adds a matching table to the new DataSet.
        DataRow[] rowsToMerge = new DataRow[dt.Rows.Count];
        int i = 0;
        foreach (DataRow row in dt.Rows)
        {
          rowsToMerge[i] = row;
          i++;
        }
        dataSet.Merge(rowsToMerge);
        return dataSet;
      }
      else
      {
        LogEvent (QlmApp.LogSource,
           80,
           QlmApp.EventType.Information,
           "DbGetAllComputerProperties",
           "",
           "No record found in Database");
      }
      return null;
    }

    /// <summary>
    /// Same as DbGetAllComputerProperties, but filtered by activation key; an empty result logs
    /// event 90 and returns null.
    /// </summary>
    public System.Data.DataSet DbGetComputerProperties(string activationKey)
    {
      ComputerPropertiesTableAdapter ad = new ComputerPropertiesTableAdapter();
      if (qlmContext != null)
      {
        if (!String.IsNullOrWhiteSpace(qlmContext.SqlConnectionString))
        {
          ad.Connection.ConnectionString = qlmContext.SqlConnectionString;
        }
      }
      CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt = ad.GetComputerProperties(activationKey);
      if (dt.Rows.Count > 0)
      {
        dt.AcceptChanges();
        // Create new DataSet
        DataSet dataSet = new DataSet();
        DataRow[] rowsToMerge = new DataRow[dt.Rows.Count];
        int i = 0;
        foreach (DataRow row in dt.Rows)
        {
          rowsToMerge[i] = row;
          i++;
        }
        dataSet.Merge(rowsToMerge);
        return dataSet;
      }
      else
      {
        LogEvent (QlmApp.LogSource,
           90,
           QlmApp.EventType.Information,
           "DbGetComputerProperties",
           "",
           "No record found for key");
      }
      return null;
    }
    
    /// <summary>
    /// For each entry, AddCount gives the number of stored rows for its key/computer pair. A count
    /// of 0 inserts the entry and moves on. A null count is not equal to 0, so it falls through to
    /// the update path. Hidden entries use the two-argument update, which is sent no user group or
    /// timestamp; visible ones also send their group and the current UTC time.
    /// </summary>
    public void TransferComputerPropertiesToDb()
    {
      foreach (QlmComputerProperty cp in _computerProperties)
      {
        ComputerPropertiesTableAdapter ad = new ComputerPropertiesTableAdapter();
        if (qlmContext != null)
        {
          if (!String.IsNullOrWhiteSpace(qlmContext.SqlConnectionString))
          {
            ad.Connection.ConnectionString = qlmContext.SqlConnectionString;
          }
        }
        int? count = ad.AddCount(cp.ActivationKey, cp.ComputerID);
        if (count == 0)
        {
          DbAddComputerProperty(cp);
          continue;
        }
        if (cp.Hidden)
        {
          ad.UpdateComputerProperty(cp.ActivationKey, cp.ComputerID);
        }
        else
        {
          ad.UpdateComputerProperty(cp.UserGroup, DateTime.UtcNow, cp.ActivationKey, cp.ComputerID);
        }
      }
    }
    
    /// <summary>
    /// Inserts unconditionally with the current UTC time as the timestamp.
    /// TransferComputerPropertiesToDb checks for an existing pair first, but direct callers must
    /// avoid duplicates themselves.
    /// </summary>
    public void DbAddComputerProperty(QlmComputerProperty cp)
    {
      ComputerPropertiesTableAdapter ad = new ComputerPropertiesTableAdapter();
      if (qlmContext != null)
      {
        if (!String.IsNullOrWhiteSpace(qlmContext.SqlConnectionString))
        {
          ad.Connection.ConnectionString = qlmContext.SqlConnectionString;
        }
      }
      ad.Insert(cp.ActivationKey, cp.ComputerID, cp.UserGroup, DateTime.UtcNow);
    }
    
    /// <summary>
    /// Updates the group and timestamp for one key/computer pair; any failure is only logged as an
    /// information event 85.
    /// </summary>
    public void DbUpdateUserGroup(QlmComputerProperty cp)
    {
      try
      {
        ComputerPropertiesTableAdapter ad = new ComputerPropertiesTableAdapter();
        if (qlmContext != null)
        {
          if (!String.IsNullOrWhiteSpace(qlmContext.SqlConnectionString))
          {
            ad.Connection.ConnectionString = qlmContext.SqlConnectionString;
          }
        }
        ad.UpdateComputerProperty(cp.UserGroup, DateTime.UtcNow, cp.ActivationKey, cp.ComputerID);
      }
      catch (System.Exception ex)
      {
        LogEvent (QlmApp.LogSource,
          85,
          QlmApp.EventType.Information,
          "DbUpdateUserGroup",
          "",
          ex.Message);
      }
    }
    
    /// <summary>
    /// No duplicate check; if the same pair is added twice, FindComputerProperty returns whichever
    /// comes first.
    /// </summary>
    public void AddComputerProperty(QlmComputerProperty computerProperty)
    {
      _computerProperties.Add(computerProperty);
    }
    
    /// <summary>
    /// Changes only the in-memory list. TransferComputerPropertiesToDb never deletes rows, so a
    /// removed entry remains in the database.
    /// </summary>
    public void DeleteComputerProperty(QlmComputerProperty computerProperty)
    {
      _computerProperties.Remove(computerProperty);
    }
    
    /// <summary>
    /// Returns the live list, so edits made through it change this manager's state directly.
    /// </summary>
    public BindingList<QlmComputerProperty> ComputerProperties
    {
      get { return _computerProperties; }
    }

    /// <summary>
    /// Builds a new list on each call that skips hidden entries. Adding to it does not reach the
    /// manager, but its items are the same objects as in the full list.
    /// </summary>
    public BindingList<QlmComputerProperty> VisibleComputerProperties
    {
      get
      {
        BindingList<QlmComputerProperty> bl = new BindingList<QlmComputerProperty>();
        foreach (QlmComputerProperty computerProperty in _computerProperties)
        {
          if (computerProperty.Hidden)
          {
            continue;
          }
          bl.Add(computerProperty);
        }
        return bl;
      }
    }

    /// <summary>
    /// An empty string returns false and leaves the list untouched. A null string throws inside the
    /// try, gets logged as 25, and also returns false. The resolver is set to null so the parser
    /// does not fetch external resources.
    /// </summary>
    public bool LoadFromXmlContent (string xmlContent)
    {
      bool rc = false;
      try
      {
        if (xmlContent.Length == 0)
        {
          return false;
        }
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.InnerXml = xmlContent;
        rc = LoadFromXmlDocument (doc);
      }
      catch (Exception ex)
      {
        QlmServerHelper.LogFile.WriteEventLog (ex, 25, "LoadFromXmlContent");
      }
      return rc;
    }

    /// <summary>
    /// A missing file returns false before the list is touched; parse errors are logged as 30.
    /// </summary>
    public bool LoadFromXml(string filename)
    {
      bool rc = false;
      try
      {
        if (!File.Exists(filename))
        {
          return false;
        }
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(filename);
        rc = LoadFromXmlDocument (doc);
      }
      catch (Exception ex)
      {
        QlmServerHelper.LogFile.WriteEventLog (ex, 30, "LoadFromXml");
      }
      return rc;
    }

    /// <summary>
    /// Appends the database rows to the current list without clearing it, so a second call
    /// duplicates every entry. An empty table returns false, logs event 80, and leaves LastUpdate
    /// unchanged.
    /// </summary>
    public bool LoadFromDb()
    {
      bool rc = false;
      try
      {
        ComputerPropertiesTableAdapter ad = new ComputerPropertiesTableAdapter();
        if (qlmContext != null)
        {
          if (!String.IsNullOrWhiteSpace(qlmContext.SqlConnectionString))
          {
            ad.Connection.ConnectionString = qlmContext.SqlConnectionString;
          }
        }
        CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt = ad.GetAllComputerProperties();
        if (dt.Rows.Count > 0)
        {
          dt.AcceptChanges();
          foreach (DataRow r in dt.Rows)
          {
            // The return value is ignored; a row that fails to convert is logged inside
            // GetComputerProperty and skipped.
            GetComputerProperty(r);
          }
          LastUpdate = DateTime.UtcNow;
          rc = true;
        }
        if (!rc)
        {
          LogEvent (QlmApp.LogSource,
            80,
            QlmApp.EventType.Information,
            "LoadFromDb",
            "",
            "Failed to Load from Database");
        }
      }
      catch (Exception ex)
      {
        QlmServerHelper.LogFile.WriteEventLog (ex, "LoadFromDb: Exception", 70, "LoadFromDb");
      }
      return rc;
    }

    /// <summary>
    /// Appends the rows of the first table parsed from the XML string. It returns true and stamps
    /// LastUpdate even when parsing yields no DataSet or no tables; only a blank string or an
    /// exception gives false.
    /// </summary>
    public bool LoadFromDataSet(string dataset)
    {
      bool rc = false;
      try
      {
        if (String.IsNullOrWhiteSpace(dataset))
        {
          return false;
        }
        DataSet ds = ComputerPropertiesDsUtils.XmlToDataSet(dataset);
        if ((ds != null) && (ds.Tables.Count > 0))
        {
          foreach (DataRow r in ds.Tables[0].Rows)
          {
            GetComputerProperty(r);
          }
        }
        rc = true;
        LastUpdate = DateTime.UtcNow;
      }
      catch (Exception ex)
      {
        QlmServerHelper.LogFile.WriteEventLog (ex, String.Format("LoadFromDataSet: \r\ndataset:{0}", dataset),
          60, "LoadFromDataSet");
      }
      return rc;
    }
    
    /// <summary>
    /// Converts one row and adds it to the list. A missing or null key or ID becomes an empty
    /// string and a missing group becomes -1. It returns null only when an exception occurs, and
    /// that exception is logged.
    /// </summary>
    private QlmComputerProperty GetComputerProperty(DataRow r)
    {
      string ak;
      string id;
      int ug;

      QlmComputerProperty cp = null;
      try
      {
        ak = QlmStringUtils.NulToEmpty(GetColumnValueString(r, CalneLio.ComputerPropertiesDs.ActivationKeyName));
        id = QlmStringUtils.NulToEmpty(GetColumnValueString(r, CalneLio.ComputerPropertiesDs.ComputerIDName));
        // Yields -1 when the column is absent or null, or when the cell is not a boxed int (a long
        // value fails the unboxing cast).
        ug = GetColumnValueInt(r, CalneLio.ComputerPropertiesDs.UserGroupName);

        cp = new QlmComputerProperty(qlmContext, ak, id, ug);

        _computerProperties.Add(cp);
      }
      catch (System.Exception ex)
      {
        QlmServerHelper.LogFile.WriteEventLog (ex, "GetComputerProperty: Exception", 65, "GetComputerProperty");
      }

      return cp;
    }
    
    /// <summary>
    /// Clears the list before parsing, so an exception part-way leaves only the rows read before it
    /// and returns false. Each row must carry the key and ID attributes; a missing one gives a null
    /// reference that lands in the catch. The user group defaults to -1 and the hidden flag to
    /// false.
    /// </summary>
    public bool LoadFromXmlDocument(XmlDocument doc)
    {
      bool rc = false;
      try
      {
        _computerProperties.Clear();
        // The rows are read as the row elements directly under the root element.
        XmlNodeList nodes = doc.SelectNodes("/" + CalneLio.ComputerPropertiesDs.RootName + "/" + CalneLio.ComputerPropertiesDs.RowName);
        QlmComputerProperty cp;
        foreach (XmlNode node in nodes)
        {
          string ak = node.Attributes[CalneLio.ComputerPropertiesDs.ActivationKeyName].Value;
          string id = node.Attributes[CalneLio.ComputerPropertiesDs.ComputerIDName].Value;
          int ug = XmlUtils.SelectSingleNodeIntText (node, CalneLio.ComputerPropertiesDs.UserGroupName, -1);
          bool hidden = XmlUtils.SelectSingleNodeBoolText (node, CalneLio.ComputerPropertiesDs.XHiddenName, false);
          cp = new QlmComputerProperty (qlmContext, ak, id, ug);
          cp.Hidden = hidden;
          _computerProperties.Add(cp);
        }
        rc = true;
        LastUpdate = DateTime.UtcNow;
      }
      catch (Exception ex)
      {
        QlmServerHelper.LogFile.WriteEventLog (ex, 35, "LoadFromXmlDocument");
      }
      return rc;
    }
    
    /// <summary>
    /// Builds the XML in memory through nested Open/Close calls, which must stay balanced: the root
    /// is opened once and each row is opened and closed inside it. On failure xmlContent stays an
    /// empty string and the result is false.
    /// </summary>
    public bool SaveToXml (out string xmlContent)
    {
      bool rc = false;
      xmlContent = String.Empty;
      try
      {
        IsUtils.IsXmlArgument arg = new IsUtils.IsXmlArgument();
        arg.Open (CalneLio.ComputerPropertiesDs.RootName);
        foreach (QlmComputerProperty cp in _computerProperties)
        {
          arg.Open (CalneLio.ComputerPropertiesDs.RowName);
          arg.Append (CalneLio.ComputerPropertiesDs.ActivationKeyName, XmlUtils.XmlXTextWithSlashRestored(cp.ActivationKey));
          arg.Append (CalneLio.ComputerPropertiesDs.ComputerIDName, cp.ComputerID);
          arg.Append (CalneLio.ComputerPropertiesDs.UserGroupName, cp.UserGroup.ToString());
          // The hidden value is written only when true; LoadFromXmlDocument reads its absence as
          // false, so the flag survives a save and reload.
          if (cp.Hidden) arg.Append (CalneLio.ComputerPropertiesDs.XHiddenName, cp.Hidden.ToString());
          arg.Close();
        }
        arg.Close();
        xmlContent = arg.Content();
        rc = true;
      }
      catch (Exception ex)
      {
        QlmServerHelper.LogFile.WriteEventLog (ex, "SaveToXml: Exception", 11, "SaveToXml");
      }
      return rc;
    }

    /// <summary>
    /// Writes key, computer ID and user group as attributes of each row element under the root, in
    /// list order, to an indented UTF-8 file. Errors are logged as 10 together with the file name.
    /// </summary>
    public bool SaveToXmlFile(string filename)
    {
      bool rc = false;
      try
      {
        // Creates the file, or overwrites it if it already exists.
        XmlTextWriter tw = new XmlTextWriter(filename, Encoding.UTF8);
        tw.Formatting = Formatting.Indented;
        tw.WriteStartDocument();
        tw.WriteComment("QLM Computer Properties Configuration File");
        tw.WriteComment("Copyright 2017 by Quick License Manager");
        tw.WriteStartElement(CalneLio.ComputerPropertiesDs.RootName);
        foreach (QlmComputerProperty cp in _computerProperties)
        {
          tw.WriteStartElement (CalneLio.ComputerPropertiesDs.RowName);
          tw.WriteAttributeString(CalneLio.ComputerPropertiesDs.ActivationKeyName, XmlUtils.XmlXTextWithSlashRestored(cp.ActivationKey));
          tw.WriteAttributeString(CalneLio.ComputerPropertiesDs.ComputerIDName, cp.ComputerID);
          tw.WriteAttributeString(CalneLio.ComputerPropertiesDs.UserGroupName, cp.UserGroup.ToString());
          tw.WriteEndElement(); // Row
        }
        tw.WriteEndElement(); // ComputerProperties
        tw.Close();
        rc = true;
      }
      catch (Exception ex)
      {
        QlmServerHelper.LogFile.WriteEventLog (ex, String.Format("SaveToXmlFile: \r\nfilename:{0}", filename),
          10, "SaveToXmlFile");
      }
      return rc;
    }

    /// <summary>
    /// Writes rows from a DataSet XML string, not from the in-memory list, with key, computer ID
    /// and LastModified as attributes. If no table is parsed, an empty root element is still
    /// written and the result is true. The finally block closes the writer on failure as well.
    /// </summary>
    public bool SaveToXml(string filename, string dataSet)
    {
      bool rc = false;
      XmlTextWriter tw = null;
      try
      {
        tw = new XmlTextWriter(filename, Encoding.UTF8);
        tw.Formatting = Formatting.Indented;
        tw.WriteStartDocument();
        tw.WriteComment("System Configuration File Version 1.0");
        tw.WriteComment("Copyright 2017 Example Software");
        tw.WriteStartElement(CalneLio.ComputerPropertiesDs.RootName);

        DataSet ds = ComputerPropertiesDsUtils.XmlToDataSet(dataSet);
        if ((ds != null) && (ds.Tables.Count > 0))
        {
          foreach (DataRow r in ds.Tables[0].Rows)
          {
            tw.WriteStartElement (CalneLio.ComputerPropertiesDs.RowName);
            tw.WriteAttributeString(CalneLio.ComputerPropertiesDs.ActivationKeyName,
              QlmStringUtils.NulToEmpty(GetColumnValueString(r, CalneLio.ComputerPropertiesDs.ActivationKeyName)));
            tw.WriteAttributeString(CalneLio.ComputerPropertiesDs.ComputerIDName,
              QlmStringUtils.NulToEmpty(GetColumnValueString(r, CalneLio.ComputerPropertiesDs.ComputerIDName)));
            tw.WriteAttributeString(CalneLio.ComputerPropertiesDs.LastModifiedName,
              GetColumnValueString(r, CalneLio.ComputerPropertiesDs.LastModifiedName));
            tw.WriteEndElement(); // Row
          }
        }
        tw.WriteEndElement(); // ComputerProperties
        tw.Close();
        rc = true;
      }
      catch (Exception ex)
      {
        QlmServerHelper.LogFile.WriteEventLog (ex, String.Format("SaveToXml(filename, dataSet): \r\nfilename:{0}", filename),
          40, "SaveToXml");
      }
      finally
      {
        if (tw != null) tw.Close();
      }
      return rc;
    }
    
    /// <summary>
    /// Returns the cell as text, or an empty string when the column is absent, the cell is null, or
    /// reading fails.
    /// </summary>
    private string GetColumnValueString (DataRow r, string columnName)
    {
      try
      {
        if ((r.Table.Columns.Contains(columnName)) && (!r.IsNull(columnName)))
        {
          return r[columnName].ToString();
        }
      }
      catch {}
      return String.Empty;
    }
    
    /// <summary>
    /// Returns -1 unless the cell holds a boxed long; an int cell fails the cast and also gives -1.
    /// </summary>
    private long GetColumnValueLong (DataRow r, string columnName)
    {
      try
      {
        if ((r.Table.Columns.Contains(columnName)) && (!r.IsNull(columnName)))
        {
          return (long)r[columnName];
        }
      }
      catch {}
      return -1;
    }
    
    private int GetColumnValueInt (DataRow r, string columnName)
    {
      try
      {
        if ((r.Table.Columns.Contains(columnName)) && (!r.IsNull(columnName)))
        {
          return (int)r[columnName];
        }
      }
      catch {}
      return -1;
    }
    
    /// <summary>
    /// Returns DateTime.MinValue when the column is absent or null, or when the cell is not a
    /// DateTime.
    /// </summary>
    private DateTime GetColumnValueDT (DataRow r, string columnName)
    {
      try
      {
        if ((r.Table.Columns.Contains(columnName)) && (!r.IsNull(columnName)))
        {
          return (DateTime)r[columnName];
        }
      }
      catch {}
      return DateTime.MinValue;
    }
    
    /// <summary>
    /// Returns false for a missing, null or non-bool cell, which callers cannot tell apart from a
    /// stored false.
    /// </summary>
    private bool GetColumnValueBool (DataRow r, string columnName)
    {
      try
      {
        if ((r.Table.Columns.Contains(columnName)) && (!r.IsNull(columnName)))
        {
          return (bool)r[columnName];
        }
      }
      catch {}
      return false;
    }

    /// <summary>
    /// Null arguments are treated as empty strings, and both fields are compared
    /// case-insensitively. For example, "abc-1"/"PC1" matches a stored "ABC-1"/"pc1". It returns
    /// the first match in list order, or null when nothing matches.
    /// </summary>
    public QlmComputerProperty FindComputerProperty(string activationKey, string computerID)
    {
      activationKey = QlmStringUtils.NulToEmpty (activationKey);
      computerID = QlmStringUtils.NulToEmpty (computerID);
      foreach (QlmComputerProperty cp in _computerProperties)
      {
        if (String.Compare (activationKey, cp.ActivationKey, true) == 0)
        {
          if (String.Compare (computerID, cp.ComputerID, true) == 0)
          {
            return cp;
          }
        }
      }
      return null;
    }
    
    /// <summary>
    /// Is the computer ID in the database blocking?
    /// </summary>
    public bool IsComputerIDBlocked (string activationKey, string computerID)
    {
      if (String.IsNullOrWhiteSpace(activationKey) ||
          String.IsNullOrWhiteSpace(computerID))
      {
        return false;
      }
      ComputerPropertiesTableAdapter ad = new ComputerPropertiesTableAdapter();
      if (qlmContext != null)
      {
        if (!String.IsNullOrWhiteSpace(qlmContext.SqlConnectionString))
        {
          ad.Connection.ConnectionString = qlmContext.SqlConnectionString;
        }
      }
      CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt = ad.GetComputerProperty(activationKey, computerID);
      if ((dt != null) && (dt.Rows.Count > 0))
      {
        CalneLio.ComputerPropertiesDs.ComputerPropertiesRow dr = (CalneLio.ComputerPropertiesDs.ComputerPropertiesRow)dt.Rows[0];
        if (dr != null)
        {
          // For an exact key/computer row, UserLock -1 or 1 gives false, and any other value (for
          // example 0 or 2) gives true.
          int ul = dr.UserLock;
          if (ul == -1)
          {
            return false;
          }
          if (ul != 1)
          {
            return true;
          }
          return false;
        }
      }
      else
      {
        // With no exact row, only the first row stored for the key is checked: UserLock 1 gives
        // true, and any other value, or no row at all, gives false.
        CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt1 = ad.GetComputerProperties(activationKey);
        if ((dt1 != null) && (dt1.Rows.Count > 0))
        {
          CalneLio.ComputerPropertiesDs.ComputerPropertiesRow dr1 = (CalneLio.ComputerPropertiesDs.ComputerPropertiesRow)dt1.Rows[0];
          if (dr1 != null)
          {
            int ul = dr1.UserLock;
            if (ul==1)
            {
              return true;
            }
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      return false;
    }
    
    /// <summary>
    /// Is the computer ID in the database assigned?
    /// </summary>
    public bool IsComputerIDAssigned (string activationKey, string computerID)
    {
      try
      {
        ComputerPropertiesTableAdapter ad = new ComputerPropertiesTableAdapter();
        if (qlmContext != null)
        {
          if (!String.IsNullOrWhiteSpace(qlmContext.SqlConnectionString))
          {
            ad.Connection.ConnectionString = qlmContext.SqlConnectionString;
          }
        }
        CalneLio.ComputerPropertiesDs.ComputerPropertiesDataTable dt = ad.GetComputerProperty(activationKey, computerID);
        if (dt != null)
        {
          if (dt.Rows.Count > 0)
          {
            CalneLio.ComputerPropertiesDs.ComputerPropertiesRow dr = (CalneLio.ComputerPropertiesDs.ComputerPropertiesRow)dt.Rows[0];
            if (dr != null)
            {
              int ul = dr.UserLock;
              if (ul == 1)
              {
                return true;
              }
            }
          }
        }
        return false;
      }
      catch
      {
      }
      return false;
    }
    
  }
}
