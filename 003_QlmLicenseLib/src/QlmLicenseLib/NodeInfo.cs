/*
 * Plain data holder whose seven public properties each read and write their own private field
 * directly, with no checks or conversions, so values are stored as given.
 */
namespace QlmLicenseLib;

public class NodeInfo {

    /// <summary>
    /// Reference fields start as null, so NodeName, ComputerName and UserData1 return null until
    /// assigned.
    /// </summary>
    private string nodeName;

    public string NodeName {
        get
        {
            return this.nodeName;
        }
        set
        {
            this.nodeName = value;
        }
    }

    private string computerName;

    public string ComputerName {
        get
        {
            return this.computerName;
        }
        set
        {
            this.computerName = value;
        }
    }

    /// <summary>
    /// An unassigned DateTime field holds DateTime.MinValue, as does OfflineStartDate.
    /// </summary>
    private System.DateTime activationDate;

    public System.DateTime ActivationDate {
        get
        {
            return this.activationDate;
        }
        set
        {
            this.activationDate = value;
        }
    }

    /// <summary>
    /// Setting Offline leaves OfflineStartDate and OfflineDuration unchanged; the class does not
    /// link them.
    /// </summary>
    private bool offline;

    public bool Offline {
        get
        {
            return this.offline;
        }
        set
        {
            this.offline = value;
        }
    }

    private System.DateTime offlineStartDate;

    public System.DateTime OfflineStartDate {
        get
        {
            return this.offlineStartDate;
        }
        set
        {
            this.offlineStartDate = value;
        }
    }

    /// <summary>
    /// Any int is accepted, including zero and negatives.
    /// </summary>
    private int offlineDuration;

    public int OfflineDuration {
        get
        {
            return this.offlineDuration;
        }
        set
        {
            this.offlineDuration = value;
        }
    }

    private string userData1;

    public string UserData1 {
        get
        {
            return this.userData1;
        }
        set
        {
            this.userData1 = value;
        }
    }
}
