using System;
using System.Collections.Generic;
using System.Xml;

namespace QlmLicenseLib;


/// <summary>
/// Manages floating licenses.
/// </summary>
public partial class QlmFloatingLicenseMgr : QlmFloatingBase
{
    /// <summary>
    /// Register the generator license attached to a computer.
    /// </summary>
    /// <param name="activationKey">Valid activation key</param>
    /// <param name="computerKey">Hardware/OS computer key</param>
    /// <param name="computerID">Unique identifier for the computer. This is usually the computer name.</param>
    /// <returns><b>true</b> if successful, otherwise <b>false</b>.</returns>
    public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
    {
        bool ret = true;
        List<EntryMapping> parms = FieldListFactory.Create(3);
        FieldListWriter.Add(parms, FieldFactory.Create(StringTable.GetString(17922), activationKey));
        FieldListWriter.Add(parms, FieldFactory.Create(StringTable.GetString(18175), computerKey));
        FieldListWriter.Add(parms, FieldFactory.Create(StringTable.GetString(18012), computerID));
        string name = StringTable.GetString(18153);
        // Two different hashes of the same holder value are stored as separate fields; they are
        // computed one after the other and reuse num.
        int num = ComputerIdHashProvider.GetHash(HolderNode489.GetValue(this));
        FieldListWriter.Add(parms, FieldFactory.Create(name, ErrorCodeFormatter.Format(ref num)));
        name = StringTable.GetString(17932);
        num = ComputerIdHasher.ComputeHash(HolderNode489.GetValue(this));
        FieldListWriter.Add(parms, FieldFactory.Create(name, ErrorCodeFormatter.Format(ref num)));
        // The result is ANDed into ret so a failed registration returns false even though the
        // deactivation step below still runs.
        ret &= NodeRegistrar.Register(this, _nodeName, StringTable.GetString(18119), parms);
        // Deactivate runs whether or not registration succeeded.
        LicenseDeactivator2.Deactivate(this);
        return ret;
    }

    /// <summary>
    /// Unregister the generator license attached to a computer.
    /// </summary>
    /// <returns><b>true</b> if successful, otherwise <b>false</b>.</returns>
    public override bool UnregisterLicense()
    {
        bool ret = true;
        List<EntryMapping> parms = FieldListFactory.Create(3);
        // Unregistering writes empty values to each field rather than leaving them out.
        FieldListWriter.Add(parms, FieldFactory.Create(StringTable.GetString(18607), string.Empty));
        FieldListWriter.Add(parms, FieldFactory.Create(StringTable.GetString(19455), string.Empty));
        FieldListWriter.Add(parms, FieldFactory.Create(StringTable.GetString(19395), string.Empty));
        FieldListWriter.Add(parms, FieldFactory.Create(StringTable.GetString(18744), string.Empty));
        FieldListWriter.Add(parms, FieldFactory.Create(StringTable.GetString(19242), string.Empty));
        FieldListWriter.Add(parms, FieldFactory.Create(StringTable.GetString(18585), string.Empty));
        FieldListWriter.Add(parms, FieldFactory.Create(StringTable.GetString(19280), string.Empty));
        FieldListWriter.Add(parms, FieldFactory.Create(StringTable.GetString(19435), string.Empty));
        ret &= NodeRegistrar.Register(this, _nodeName, StringTable.GetString(18567), parms);
        LicenseDeactivator2.Deactivate(this);
        return ret;
    }

    private void RefreshLicenseDatabase()
    {
        // The working copy sits next to the database path. Any stale copy is deleted first, and a
        // delete failure is only logged so the copy below is still attempted.
        string dbfile = StringConcatenator.Concat(dbPath, StringTable.GetString(28921));
        bool exists = FileExistenceChecker.Exists(dbfile);
        if (exists)
        {
            try
            {
                FileDeleter.Delete(dbfile);
            }
            catch (Exception e)
            {
                Logger3.Log(1, 15, StringTable.GetString(29239), ExceptionFormatter.Format(e));
            }
        }
        try
        {
            // The working copy is refreshed from the source before loading, so the update and
            // backup act on current content.
            FileCopier.Copy(dbPath, dbfile);
            XmlDocument doc = DatabaseDocumentLoader.Load(this, dbfile);
            XmlNode root = XmlNodeSelector2.SelectSingleNode(doc, StringTable.GetString(29406));
            bool missing = root == null;
            // With no root node the document is left as is and no backup is written.
            if (!missing)
            {
                XmlNodeUpdater.Update(root);
                BackupCreator.Create(doc, dbfile);
            }
        }
        catch (Exception e)
        {
            // Any failure while copying, loading or updating is logged and swallowed, so this
            // method never throws.
            Logger3.Log(1, 20, StringTable.GetString(29239), ExceptionFormatter.Format(e));
        }
    }

    /// <summary>
    /// Activate a license that is attached to a computer.
    /// </summary>
    /// <param name="nodeName">Unique computer name that is consuming a license</param>
    /// <param name="message">Further details about the operation</param>
    /// <returns><see cref="QlmActivationStatus"/></returns>
    public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
    {
        int maxNodes = 0;
        int extra = 0;
        int nodeCount = 0;
        NodeInfo node = default;
        message = string.Empty;
        // Every later step assumes a usable database, so any status other than DbValid is passed
        // back to the caller unchanged.
        QlmActivationStatus status = DatabaseStatusChecker.Check(this, ref message);
        if (status != QlmActivationStatus.DbValid)
        {
            return status;
        }
        // Without a readable seat limit no count comparison is possible, so the caller gets
        // InvalidLicense.
        if (!LicenseCountReader.Read(this, ref maxNodes, ref extra, ref message))
        {
            return QlmActivationStatus.InvalidLicense;
        }
        // A node that is already present is reported as AlreadyActivated instead of taking a
        // second seat, so repeated activation of the same name never raises the count.
        if (NodeLookup.Find(this, nodeName, true, ref node, ref nodeCount))
        {
            status = QlmActivationStatus.AlreadyActivated;
            message = MessageFormatter2.Format(AlreadyActivatedMessage.Get(), nodeName);
            int code = 0;
            string details = null;
            string result = null;
            // Follow-up processing for an existing node runs only when it carries user data and
            // that processing succeeds; its outcome does not change the AlreadyActivated status
            // returned.
            if (NodeUserDataReader.HasUserData(node) && HolderNode502.Process(this, NodeKeyReader.Read(node), NodeValueReader.Read(node), ref code, ref details))
            {
                HolderNode472.Update(this, false, -1, ref result);
            }
        }
        else
        {
            int released = 0;
            // Inactive nodes are counted only once the table is full, so the usual path skips that
            // extra pass over the database.
            if (nodeCount >= maxNodes)
            {
                released = InactiveNodeCounter.Count(this);
            }
            // A seat is granted only while nodeCount minus released stays below maxNodes. Example:
            // maxNodes 5, nodeCount 5, two inactive nodes counted gives 3 < 5, so the node is
            // added; with no inactive nodes, 5 < 5 fails and NoMoreLicenses is returned.
            if (nodeCount - released < maxNodes)
            {
                if (NodeAdder.Add(this, nodeName))
                {
                    message = MessageFormatter2.Format(ActivatedMessage.Get(), nodeName);
                    status = QlmActivationStatus.Activated;
                }
                else
                {
                    status = QlmActivationStatus.FailedToActivate;
                }
            }
            else
            {
                message = MessageFormatter2.Format(NoMoreLicensesMessage.Get(), (object)nodeCount);
                status = QlmActivationStatus.NoMoreLicenses;
            }
        }
        return status;
    }

    /// <summary>
    /// Release a node that is using a license.
    /// </summary>
    /// <param name="nodeName">Unique computer name that is consuming a license</param>
    /// <param name="message">Further details about the operation</param>
    /// <returns><b>true</b> if successful, otherwise <b>false</b></returns>
    public override bool ReleaseFloatingLicense(string nodeName, out string message)
    {
        bool blocked = false;
        string reason = null;
        bool ret = false;
        message = string.Empty;
        try
        {
            // A blocked release returns false before any node is removed, leaving the seat held.
            if (ReleaseGuard.IsBlocked(this, ref blocked, ref reason))
            {
                message = ReleaseGuardMessage.Get();
                return false;
            }
            if (NodeRemover.Remove(this, nodeName))
            {
                message = MessageFormatter2.Format(ReleasedMessage.Get(), nodeName);
                ret = true;
            }
            else
            {
                message = MessageFormatter2.Format(ReleaseFailedMessage.Get(), nodeName);
            }
        }
        catch (Exception e)
        {
            // The failure text is kept and the exception text is appended, so the caller sees the
            // node name and the cause together; ret stays false.
            message = StringConcatenator.Concat(MessageFormatter2.Format(ReleaseFailedMessage.Get(), nodeName), ExceptionFormatter.Format(e));
        }
        return ret;
    }

    /// <summary>
    /// Check if a floating license is attached to a computer.
    /// </summary>
    /// <param name="nodeName">Unique computer name that is consuming a license</param>
    /// <param name="message">Further details about the operation</param>
    /// <returns><see cref="QlmActivationStatus"/></returns>
    public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
    {
        int count = 0;
        message = string.Empty;
        QlmActivationStatus status = DatabaseStatusChecker.Check(this, ref message);
        if (status != QlmActivationStatus.DbValid)
        {
            return status;
        }
        if (NodeActivationChecker.IsActivated(this, nodeName, false, ref count))
        {
            status = QlmActivationStatus.AlreadyActivated;
            message = MessageFormatter2.Format(AlreadyActivatedMessage.Get(), nodeName);
        }
        else
        {
            status = QlmActivationStatus.NotActivated;
            message = MessageFormatter2.Format(NotActivatedMessage.Get(), nodeName);
        }
        return status;
    }

    /// <summary>
    /// Query the number of registered nodes.
    /// </summary>
    /// <returns>The number of nodes if successful, otherwise <b>-1</b></returns>
    public override int GetNumberOfRegisteredNodes()
    {
        int ret;
        string tf;
        char[] sep;
        string[] parts;
        tf = NodeListReader.Read(this);
        sep = new char[] { ';' };
        // Entries are separated by semicolons and empty entries are dropped, so "a;;b;" counts as
        // 2. The result is -1 only when the split returns null.
        parts = StringSplitHelper.Split(tf, sep, StringSplitOptions.RemoveEmptyEntries);
        ret = parts == null ? -1 : parts.Length;
        return ret;
    }

    /// <summary>
    /// Get a list of all computers that are activated to use the floating license.
    /// In the event of any failure, a blank list is returned.
    /// </summary>
    /// <param name="message">Further details about the operation</param>
    /// <returns>A list of all nodes that are using a floating license</returns>
    public override string GetActivatedLicenses(out string message)
    {
        message = string.Empty;
        try
        {
            // A null document means no database could be loaded; the message then names dbPath and
            // an empty string is returned.
            XmlDocument xmlNodes = ConfigDocumentLoader.Load(this);
            if (xmlNodes != null)
            {
                XmlNode node = XmlNodeSelector2.SelectSingleNode(xmlNodes, StringTable.GetString(29745));
                // A database with no matching node yields an empty string with no message, the
                // same as when nothing is activated.
                return node != null ? XmlDocumentSerializer.Serialize(node) : string.Empty;
            }
            message = MessageFormatter2.Format(DatabaseMissingMessage.Get(), dbPath);
        }
        catch (Exception e)
        {
            message = ExceptionFormatter.Format(e);
            // Exceptions are logged as well as returned in message, and the caller still gets an
            // empty list.
            Logger3.Log(1, 210, StringTable.GetString(32240), MessageFormatter2.Format(StringTable.GetString(32215), ExceptionFormatter.Format(e)));
        }
        return string.Empty;
    }

    /// <summary>
    /// Check that the DB file for floating licenses has the expected extension
    /// </summary>
    /// <param name="dbFile">The DB file to validate</param>
    /// <returns><b>true</b> is valid, otherwise <b>false</b></returns>
    public override bool IsDbFileValid(string dbFile)
    {
        bool ret;
        // The extension is compared without regard to case, so upper and lower case variants of
        // the expected extension both pass.
        if (StringComparer.Compare(FileExtensionGetter.GetExtension(dbFile), StringTable.GetString(31861), true) == 0)
        {
            ret = true;
        }
        else
        {
            ret = false;
        }
        return ret;
    }
}
