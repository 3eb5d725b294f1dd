/*
 * Manages a floating license database file and the nodes that hold licenses from it. InitializeDb
 * normalizes and checks the file, loads any stored activation values into instance fields, and can
 * register the database; it sets the dbPath field that ConfigureDbFile later reads.
 * RegisterLicense and UnregisterLicense each build a name/value list and pass it to
 * ActivationRecorder under the _nodeName field, then call ReleaseTracker. The activate, release
 * and query methods first check the database state and then act on one node by name, reporting
 * through a status or bool plus an out message.
 */
using System;
using System.IO;
using System.Xml;

namespace QlmLicenseLib;

public partial class QlmFloatingLicenseMgr : QlmFloatingBase
{
    public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered,
        out string errrorMessage)
    {
        // res becomes true only through the registration branch or the non-registering path. Any
        // exception jumps to the catch, so the caller gets false and a filled errrorMessage
        // instead of an exception.
        bool res = false;
        errrorMessage = string.Empty;
        licenseRegistered = false;

        try
        {
            // The normalized path is kept in the dbPath field. NodeNameBuffer is built from that
            // path's directory and a resource string, so it sits beside the database file.
            var DbPath = PathNormalizer.lxq(dbPath);
            {
                this.dbPath = DbPath;
                NodeNameBuffer = PathCombiner.miq(DirectoryNameGetter.lxe(DbPath), StringResourceLookup.kol(8576));

                // Each guard throws, and the catch below turns the throw into a false return. The
                // checks are, in order: the file must exist, must not have the ReadOnly attribute
                // bit set, and must pass DbFileValidator.
                if (!FileHelper.kxf(DbPath))
                {
                    throw ExceptionFactory.mmc(MessageFormatter.kxh(PathMissingText.tpp(), DbPath));
                }

                if ((FileAttributesReader.tpr(DbPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    throw ExceptionFactory.mmc(MessageFormatter.kxh(DbMissingErrorText.tpt(), DbPath));
                }

                if (!DbFileValidator.tpv(this, dbPath))
                {
                    throw ExceptionFactory.mmc(MessageFormatter.kxh(DbValidationText.tpx(), DbPath));
                }

                // These locals start null or zero and are filled by ref from DbInitChecker. A
                // false return from it aborts initialization with a formatted error.
                string firstValue = null, secondValue = null, aKeyTemp = null, cKeyTemp = null, cIdTemp = null;
                string lastValue = null;

                int majVer = 0, minVer = 0;

                if (
                    !DbInitChecker.tpz(this, ref firstValue, ref secondValue, ref aKeyTemp, ref cKeyTemp, ref cIdTemp,
                        ref majVer, ref minVer, ref lastValue))
                {
                    throw ExceptionFactory.mmc(MessageFormatterEx.kxl(RegistrationText.tqb(), dbPath,
                        ProviderText.tqd(this)));
                }

                // The license counts as registered when lny returns false for the activation key
                // that was read. Only then are the instance key, ID and version fields overwritten
                // and the versions pushed into validator; otherwise they keep their earlier
                // values.
                licenseRegistered = !VersionStringChecker.lny(aKeyTemp);

                if (licenseRegistered)
                {
                    activationKey = aKeyTemp;
                    computerKey = cKeyTemp;
                    computerID = cIdTemp;
                    majorVersion = majVer;
                    minorVersion = minVer;
                    MajorVersionWriter.tqf(validator, majorVersion);
                    MinorVersionWriter.tqh(validator, minorVersion);
                }

                // Both config items share the same first resource key: one carries connection info
                // and the other the dbPath argument. DbSchemaBuilder's result becomes res. Without
                // registerDb, reaching here counts as success.
                if (registerDb)
                {
                    var parms = ListFactory.tqj(2);

                    ConfigListAppender.tqp(parms, ConfigItemFactory.tqn(StringResourceLookup.kol(9055),
                        StringResourceLookup.kol(14392), ConnectionInfoProvider.tql(this, dbPath)));
                    ConfigListAppender.tqp(parms, ConfigItemFactory.tqn(StringResourceLookup.kol(9055),
                        StringResourceLookup.kol(9082), dbPath));

                    res = DbSchemaBuilder.tqr(this, _nodeName, parms);
                }
                else res = true;

                // drx.tqt runs only after a successful register or a plain initialization.
                if (res)
                {
                    drx.tqt(this);
                }
            }
        }
        catch (Exception e)
        {
            // The same formatted exception text goes both to the out parameter and to the
            // diagnostic log.
            errrorMessage = ExceptionMessageFormatter.mdm(e);
            DiagnosticLogger.qnb(1, 10, StringResourceLookup.kol(15297), ExceptionMessageFormatter.mdm(e));
        }

        return res;
    }

    public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
    {
        // res starts true and is combined once with &=, so the method returns exactly what
        // ActivationRecorder reports.
        var res = true;

        var parms = ListCreator.tqv(3);

        ListAdder.tqz(parms, NameValueEntryFactory.tqx(StringResourceLookup.kol(3516), activationKey));
        ListAdder.tqz(parms, NameValueEntryFactory.tqx(StringResourceLookup.kol(3407), computerKey));
        ListAdder.tqz(parms, NameValueEntryFactory.tqx(StringResourceLookup.kol(3507), computerID));

        // Two values are derived from the same ComputerIdProvider result through different
        // hashers. Each is passed by ref to lza before being added, and hashedValue is reused for
        // the second one.
        var hashedValue = ComputerIdHasher.trb(ComputerIdProvider.tbg(this));
        ListAdder.tqz(parms, NameValueEntryFactory.tqx(StringResourceLookup.kol(3364), DaysOfflineFormatter.lza(ref hashedValue)));

        hashedValue = ComputerKeyHasher.trd(ComputerIdProvider.tbg(this));
        ListAdder.tqz(parms, NameValueEntryFactory.tqx(StringResourceLookup.kol(3528), DaysOfflineFormatter.lza(ref hashedValue)));

        res &= ActivationRecorder.trf(this, _nodeName, StringResourceLookup.kol(3487), parms);

        // ReleaseTracker runs whether or not recording succeeded.
        ReleaseTracker.trh(this);

        return res;
    }

    public override bool UnregisterLicense()
    {
        var res = true;

        // Eight entries, each with an empty value, are recorded under a different operation key
        // than RegisterLicense uses.
        var parms = ListCreator.tqv(3);

        ListAdder.tqz(parms, NameValueEntryFactory.tqx(StringResourceLookup.kol(3207), string.Empty));
        ListAdder.tqz(parms, NameValueEntryFactory.tqx(StringResourceLookup.kol(3221), string.Empty));
        ListAdder.tqz(parms, NameValueEntryFactory.tqx(StringResourceLookup.kol(3152), string.Empty));
        ListAdder.tqz(parms, NameValueEntryFactory.tqx(StringResourceLookup.kol(3093), string.Empty));
        ListAdder.tqz(parms, NameValueEntryFactory.tqx(StringResourceLookup.kol(3168), string.Empty));
        ListAdder.tqz(parms, NameValueEntryFactory.tqx(StringResourceLookup.kol(3325), string.Empty));
        ListAdder.tqz(parms, NameValueEntryFactory.tqx(StringResourceLookup.kol(3233), string.Empty));
        ListAdder.tqz(parms, NameValueEntryFactory.tqx(StringResourceLookup.kol(3310), string.Empty));

        res &= ActivationRecorder.trf(this, _nodeName, StringResourceLookup.kol(3244), parms);

        ReleaseTracker.trh(this);

        return res;
    }

    /// <summary>
    /// Works on a sibling file named dbPath plus a resource suffix. A stale copy is deleted first,
    /// and a failed delete is only logged, so the second block still runs.
    /// </summary>
    private void ConfigureDbFile()
    {
        var tempDb = string.Empty;
        XmlDocument document;
        XmlNode userNode;

        tempDb = StringConcatenator.lxc(dbPath, StringResourceLookup.kol(3109));

        if (FileHelper.kxf(tempDb))
        {
            try
            {
                FileDeleter.mmw(tempDb);
            }
            catch (Exception e)
            {
                DiagnosticLogger.qnb(1, 15, StringResourceLookup.kol(3116), ExceptionMessageFormatter.mdm(e));
            }
        }

        try
        {
            // The temp file is then loaded as an XmlDocument. If the looked-up node exists it is
            // cleaned and the document is handed back with tempDb. Failures are logged with code
            // 20, never rethrown.
            SingletonHolder197.nnl(dbPath, tempDb);

            document = DbVersionReader.trj(this, tempDb);
            userNode = SingletonHolder045.nbs(document, StringResourceLookup.kol(4034));
            var userNodeFound = userNode != null;

            if (userNodeFound)
            {
                XmlNodeCleaner.trl(userNode);
                SingletonHolder049.nca(document, tempDb);
            }
        }
        catch (Exception e)
        {
            DiagnosticLogger.qnb(1, 20, StringResourceLookup.kol(3116), ExceptionMessageFormatter.mdm(e));
        }
    }

    public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
    {
        message = string.Empty;

        var retVal = QlmActivationStatus.NoMoreLicenses;

        // Any status other than DbValid is returned unchanged, with whatever message
        // ActivationChecker2 wrote.
        retVal = ActivationChecker2.trn(this, ref message);

        if (retVal != QlmActivationStatus.DbValid)
        {
            return retVal;
        }

        int numberOfLicenses = 0, licenseInfo = 0;

        // This fills numberOfLicenses and licenseInfo. A false return ends with InvalidLicense.
        var valid = ActivationValidator.trp(this, ref numberOfLicenses, ref licenseInfo, ref message);

        if (!valid)
        {
            return QlmActivationStatus.InvalidLicense;
        }

        NodeInfo nodeInfo = default;
        var activeNodes = 0;

        // A true return means the node is already active. The token check may then trigger
        // ActivationStateSetter, whose message is discarded, and the result stays
        // AlreadyActivated.
        valid = NodeActivator.trr(this, nodeName, true, ref nodeInfo, ref activeNodes);

        if (valid)
        {
            retVal = QlmActivationStatus.AlreadyActivated;
            message = MessageFormatter.kxh(ActivatedNodeText.trt(), nodeName);

            var tokenStatus = 0;
            string tokenMessage = null;

            if (NodeInfoChecker.trv(nodeInfo) && ActivationTokenChecker.tcg(this, NodeAddressReader.trx(nodeInfo),
                    NodeIdGetter.tsa(nodeInfo), ref tokenStatus, ref tokenMessage))
            {
                string stateMessage = null;
                ActivationStateSetter.szv(this, false, -1, ref stateMessage);
            }
        }
        else
        {
            // A grace allowance applies only once active nodes reach the license count. Example
            // with 5 licenses: 4 active gives 4 < 5, so activate. 5 active with allowance 2 gives
            // 3 < 5, so activate. 7 active with allowance 2 gives 5 < 5, false, so NoMoreLicenses.
            var allowance = 0;

            if (activeNodes >= numberOfLicenses)
            {
                allowance = GraceDaysProvider.tsc(this);
            }

            if (activeNodes - allowance < numberOfLicenses)
            {
                if (NodeStatusChecker.tse(this, nodeName))
                {
                    message = MessageFormatter.kxh(ActivationFailureText.tsg(), nodeName);
                    retVal = QlmActivationStatus.Activated;
                }
                else
                {
                    // The message keeps whatever the earlier checks wrote into it.
                    retVal = QlmActivationStatus.FailedToActivate;
                }
            }
            else
            {
                message = MessageFormatter.kxh(CountText.tsi(), activeNodes);
                retVal = QlmActivationStatus.NoMoreLicenses;
            }
        }

        return retVal;
    }

    public override bool ReleaseFloatingLicense(string nodeName, out string message)
    {
        var wasRelease = false;
        message = string.Empty;
        
        try
        {
            var licenseState = false;
            string licenseMessage = null;

            // A true result stops the release with a fixed message. licenseState and
            // licenseMessage are not used afterwards.
            var invalid = ReleaseStatusReader.tsk(this, ref licenseState, ref licenseMessage);

            if (invalid)
            {
                message = ReleaseMessageText.tsm();
                return false;
            }

            var released = NodeReleaser.tso(this, nodeName);

            if (released)
            {
                message = MessageFormatter.kxh(ReleaseNodeText.tsq(), nodeName);

                wasRelease = true;
            }
            else
            {
                message = MessageFormatter.kxh(ReleaseFailureText.tss(), nodeName);
            }
        }
        catch (Exception e)
        {
            // An exception returns false with the failure text followed by the exception text.
            message = StringConcatenator.lxc(MessageFormatter.kxh(ReleaseFailureText.tss(), nodeName),
                ExceptionMessageFormatter.mdm(e));
        }

        return wasRelease;
    }


    public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
    {
        QlmActivationStatus retVal = QlmActivationStatus.NotActivated;

        message = string.Empty;

        retVal = ActivationChecker2.trn(this, ref message);

        if (retVal != QlmActivationStatus.DbValid)
        {
            return retVal;
        }

        var nodeValue = 0;
        // Only this query decides the outcome; nodeValue is not read afterwards.
        var t = NodeActivationQuery.tsu(this, nodeName, false, ref nodeValue);

        if (t)
        {
            retVal = QlmActivationStatus.AlreadyActivated;
            message = MessageFormatter.kxh(ActivatedNodeText.trt(), nodeName);
        }
        else
        {
            retVal = QlmActivationStatus.NotActivated;
            message = MessageFormatter.kxh(NodeStatusText.tsw(), nodeName);
        }

        return retVal;
    }

    public override int GetNumberOfRegisteredNodes()
    {
        // -1 is returned only when the splitter gives null. Otherwise the result is the number of
        // ';'-separated pieces, with empty entries requested removed, so "n1;n2;;" should count 2.
        var val = -1;

        var licenseNodes = ActiveNodesReader.tsy(this);
        var separators = new char[] { ';' };
        var licenseNumOfNodesStr = StringSplitter.miy(licenseNodes, separators, StringSplitOptions.RemoveEmptyEntries);

        if (licenseNumOfNodesStr != null)
        {
            val = licenseNumOfNodesStr.Length;
        }

        return val;
    }
}
