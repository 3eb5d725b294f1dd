/*
 * Carries an error message and error code as event data, exposed to COM through its attributes and
 * hidden from designers and the toolbox. Both values are read-write properties backed by fields.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
  [ProgId("Bratelor.QlmCloudFloatingLicenseEventArgs")]
  [ComVisible(true)]
  [Guid("613BACDE-539A-4E2E-96F5-68A6783059D5")]
  [DesignTimeVisible(false)]
  [ToolboxItem(false)]
  public class QlmCloudFloatingLicenseEventArgs : EventArgs, IQlmCloudFloatingLicenseEventArgs
  {
    /// <summary>
    /// With these defaults, a parameterless instance reports an empty message and the Undefined
    /// code.
    /// </summary>
    private string _errorMessage = string.Empty;
    private QlmCloudFloatingLicenseErrorCode _errorCode = QlmCloudFloatingLicenseErrorCode.Undefined;

    public QlmCloudFloatingLicenseEventArgs()
    {
    }

    public QlmCloudFloatingLicenseEventArgs(string errorMessage, QlmCloudFloatingLicenseErrorCode errorCode)
    {
      _errorMessage = errorMessage;
      _errorCode = errorCode;
    }

    public string ErrorMessage
    {
      get { return _errorMessage; }
      set { _errorMessage = value; }
    }

    public QlmCloudFloatingLicenseErrorCode ErrorCode
    {
      get { return _errorCode; }
      set { _errorCode = value; }
    }
  }
}
