using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
  /// <summary>
  /// The data for the QlmCloudFloatingLicenseEventHandler events.
  /// </summary>
  [ProgId("Bratelor.QlmCloudFloatingLicenseEventArgs")]
  [ComVisible(true), Guid("613BACDE-539A-4E2E-96F5-68A6783059D5")]
  [DesignTimeVisible(false)]
  [ToolboxItem(false)]
  public class QlmCloudFloatingLicenseEventArgs : EventArgs, IQlmCloudFloatingLicenseEventArgs
  {
    /// <summary>
    /// Initializes a new instance of the QlmCloudFloatingLicenseEventArgs class.
    /// </summary>
    public QlmCloudFloatingLicenseEventArgs()
    {
    }

    /// <summary>
    /// Initializes a new instance of the QlmCloudFloatingLicenseEventArgs class.
    /// </summary>
    /// <param name="errorMessage">The error message</param>
    /// <param name="errorCode">Error Code</param>	
    public QlmCloudFloatingLicenseEventArgs(string errorMessage, QlmCloudFloatingLicenseErrorCode errorCode)
    {
      // The values are stored as given, so a null message stays null here instead of falling back
      // to the empty default.
      this.errorMessage = errorMessage;
      this.errorCode = errorCode;
    }

    /// <summary>
    /// The defaults mean a default-constructed instance reports an empty message and the Undefined
    /// code rather than null.
    /// </summary>
    string errorMessage = string.Empty;
    QlmCloudFloatingLicenseErrorCode errorCode = QlmCloudFloatingLicenseErrorCode.Undefined;

    /// <summary>
    /// Error description if any
    /// </summary>
    public string ErrorMessage
    {
      get { return errorMessage; }
      set { errorMessage = value; }
    }

    /// <summary>
    /// Error code if any
    /// </summary>
    public QlmCloudFloatingLicenseErrorCode ErrorCode
    {
      get { return errorCode; }
      set { errorCode = value; }
    }
  }
}
