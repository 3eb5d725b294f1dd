/*
 * Holds one activation key and computer ID pair with its permission value and a deleted flag, and
 * notifies listeners through PropertyChanged when a setter changes a value. Getters return trimmed
 * text or an empty string, and setters store trimmed text. The full constructor writes the fields
 * directly, so it raises no events.
 */
using System;
using System.ComponentModel;

namespace QlmServerUtils {
  public class QlmComputerProperty : INotifyPropertyChanged {
    private const string CmpName = "QlmComputerProperty";

    private string activationKey;
    private string computerID;
    /// <summary>
    /// Starts as Undefined (-1) until a permission is assigned.
    /// </summary>
    private int permissions = (int)EPermissions.Undefined;
    private bool deleted;

    private QlmServerHelper.QlmContext qlmContext;

    public event PropertyChangedEventHandler PropertyChanged;

    // Called every time a property changes
    private void OnPropertyChanged(string propertyName = "") {
      // Copying to a local means an unsubscribe between the null check and the call cannot leave a
      // null delegate to invoke.
      PropertyChangedEventHandler handler = PropertyChanged;

      if (handler == null)
        return;

      handler(this, new PropertyChangedEventArgs(propertyName));
    }

    public string ActivationKey {
      get {
        return string.IsNullOrEmpty(activationKey) ? string.Empty : activationKey.Trim();
      }
      set {
        // The incoming value is compared before trimming, so setting " abc " over a stored "abc"
        // still raises the event. A null value throws at Trim unless the field is already null.
        if (this.activationKey != value) {
          this.activationKey = value.Trim();
          OnPropertyChanged("ActivationKey");
        }
      }
    }

    public string ComputerID {
      get {
        return string.IsNullOrEmpty(computerID) ? string.Empty : computerID.Trim();
      }

      set {
        if (this.computerID != value) {
          this.computerID = value.Trim();
          OnPropertyChanged("ComputerID");
        }
      }
    }

    public int Permissions {
      get {
        return permissions;
      }

      set {
        if (this.permissions != value) {
          this.permissions = value;
          OnPropertyChanged("Permissions");
        }
      }
    }

    /// <summary>
    /// Required by some grid controls.
    /// </summary>
    public QlmComputerProperty() {
    }

    public QlmComputerProperty(QlmServerHelper.QlmContext qlmContext) {
      this.qlmContext = qlmContext;
    }

    /// <summary>
    /// Trim is called on both strings, so a null key or ID throws here.
    /// </summary>
    public QlmComputerProperty(QlmServerHelper.QlmContext qlmContext, string activationKey, string computerID, int permissions) {
      this.activationKey = activationKey.Trim();
      this.computerID = computerID.Trim();
      this.permissions = permissions;
      this.qlmContext = qlmContext;
    }

    public override string ToString() {
      return ActivationKey;
    }

    /// <summary>
    /// Write-only and forwarded to the context, so it throws when the object was built without one.
    /// </summary>
    public string ConnectionString {
      set { qlmContext.ConnectionString = value; }
    }

    public bool Deleted {
      get {
        return deleted;
      }

      set {
        if (this.deleted != value) {
          this.deleted = value;
          OnPropertyChanged("Deleted");
        }
      }
    }

    public enum EPermissions {
      Denied = 0,
      Allowed = 1,
      Undefined = -1
    }
  }
}
