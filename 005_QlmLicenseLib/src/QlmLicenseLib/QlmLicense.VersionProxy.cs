/*
 * Exposes the static log-file path, engine version, license type and count, and proxy settings of
 * the license object, mostly by forwarding to two held helpers: version and license data go to and
 * from netLicenseMgr, and proxy credentials and endpoint go to wsUtils. Setting Version first
 * checks the value against the qlmVersions list and falls back to a resource string when no entry
 * matches. It then pushes the result into netLicenseMgr, whose EngineVersion is what the getter
 * reads back.
 */
using System;
using System.IO;
using System.Security;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    public static string QlmLogFile
    {
        get
        {
            try
            {
                return qlmLogFile;
            }
            catch
            {
                return string.Empty;
            }
        }
        // Assigning a path deletes any file already at that path before storing it, so earlier
        // content there is lost.
        set
        {
            if (File.Exists(value))
            {
                File.Delete(value);
            }
            qlmLogFile = value;
        }
    }

    public void SetVersion(string version)
    {
        Version = version;
    }

    public string Version
    {
        [SecuritySafeCritical]
        get
        {
            // Reads from netLicenseMgr rather than the engineVersion field, so it returns whatever
            // the manager currently holds.
            return netLicenseMgr.EngineVersion;
        }
        [SecuritySafeCritical]
        set
        {
            if (IsQlmVersionMatch(value))
            {
                engineVersion = value;
            }
            else
            {
                engineVersion = StringResourceLookup.GetString(33203);
            }
            netLicenseMgr.EngineVersion = engineVersion;
        }
    }

    private bool IsQlmVersionMatch(string version)
    {
        // A null or empty version counts as a match, so the setter stores it unchanged instead of
        // substituting the resource string.
        if (string.IsNullOrEmpty(version))
        {
            return true;
        }
        for (var i = 0; i < qlmVersions.Length; i++)
        {
            var text = qlmVersions[i];
            // Constructing a Version from a malformed string such as "abc" throws rather than
            // making this method return false.
            if (new Version(version).IsApproximateVersion(new Version(text)))
            {
                return true;
            }
        }
        return false;
    }

    public ELicenseType LicenseType
    {
        [SecuritySafeCritical]
        get
        {
            return (ELicenseType)netLicenseMgr.LicenceType;
        }
    }

    public int NumberOfLicenses
    {
        [SecuritySafeCritical]
        get
        {
            return netLicenseMgr.NumberOfLicenses;
        }
    }

    public string ProxyUser
    {
        get
        {
            return wsUtils.ProxyUserName;
        }
        set
        {
            wsUtils.ProxyUserName = value;
        }
    }

    public string ProxyPassword
    {
        get
        {
            return wsUtils.ProxyPassword;
        }
        set
        {
            wsUtils.ProxyPassword = value;
        }
    }

    public string ProxyDomain
    {
        get
        {
            return wsUtils.ProxyDomain;
        }
        set
        {
            wsUtils.ProxyDomain = value;
        }
    }

    public string ProxyHost
    {
        get
        {
            return wsUtils.ProxyHost;
        }
        set
        {
            wsUtils.ProxyHost = value;
        }
    }

    public int ProxyPort
    {
        get
        {
            return wsUtils.ProxyPort;
        }
        set
        {
            wsUtils.ProxyPort = value;
        }
    }
}
