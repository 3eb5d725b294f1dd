// Types of the client floating licence that its files use and no part declares, written from their
// callers: the store kinds, the licence kinds, and the interfaces with the members called through them.
using System;

namespace QlmLicenseLib
{
    /// <summary>Where the floating licences of a network are stored.</summary>
    public enum FloatingDbType
    {
        DbMsAccess,
        DbMsAccess32,
        DbMsAccess64,
        DbSql,
        DbXml,
    }

    /// <summary>The kind of licence a system holds, as QlmFloatingLicenseHelper.GetLicenseKind tells it.</summary>
    public enum ELicenseKind
    {
        Undetermined,
        NodeLocked,
        FloatingMaster,
        FloatingNode,
    }

    /// <summary>A floating licence manager; QlmFloatingBase and the classes built on it implement it.</summary>
    public interface IQlmFloatingLicenseMgr
    {
        IQlmLicense QlmLicenseObject { get; set; }
        string DbProvider { get; set; }
        string GetActivationKey();
        string GetComputerKey();
        string GetComputerID();
        bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errorMessage);
        bool RegisterLicense(string activationKey, string computerKey, string computerID);
        bool UnregisterLicense();
        QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message);
        bool ReleaseFloatingLicense(string nodeName, out string message);
        bool ValidateLicenseLocation(string dbLocation, bool skipValidationIfNoInternet, out QlmActivationStatus activationStatus, out string errorMessage);
        bool SetOfflineMode(bool offline, out string errorMessage);
        bool IsOffline(out bool wasOffline, out string errorMessage);
        bool ReadFloatingLicenseLocation(ref string floatingLicenseDbPath);
    }

    public interface IQlmFloatingLicenseHelper
    {
    }

    public interface IQlmCloudFloatingLicenseHelper
    {
    }

    public interface IQlmCloudFloatingLicenseEventArgs
    {
    }

    public interface IQlmFloatingLicenseViolationEventArgs
    {
    }
}
