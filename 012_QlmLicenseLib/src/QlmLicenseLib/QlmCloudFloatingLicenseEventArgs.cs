using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib;

/// <summary>
/// The Guid and ProgId fix the COM identity; changing them breaks COM clients already registered
/// against it.
/// </summary>
[Guid("613BACDE-539A-4E2E-96F5-68A6783059D5")]
[ComVisible(true)]
[ProgId("Bratelor.QlmCloudFloatingLicenseEventArgs")]
[DesignTimeVisible(false)]
[ToolboxItem(false)]
public class QlmCloudFloatingLicenseEventArgs : EventArgs, IQlmCloudFloatingLicenseEventArgs
{
    /// <summary>
    /// Starts empty so a handler made with the default constructor reads "" rather than null.
    /// </summary>
    private string pop = string.Empty;

    /// <summary>
    /// Undefined marks that no error code has been set.
    /// </summary>
    private QlmCloudFloatingLicenseErrorCode poq =
        QlmCloudFloatingLicenseErrorCode.Undefined;

    /// <summary>
    /// Constructor
    /// </summary>
    public QlmCloudFloatingLicenseEventArgs()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="errorMessage">The error message.</param>
    /// <param name="errorCode">The error code.</param>
    public QlmCloudFloatingLicenseEventArgs(string errorMessage,
        QlmCloudFloatingLicenseErrorCode errorCode)
    {
        ErrorCode = errorCode;
        ErrorMessage = errorMessage;
    }

    /// <summary>
    /// Gets/sets the error message
    /// </summary>
    public string ErrorMessage
    {
        get { return pop; }
        set { pop = value; }
    }

    /// <summary>
    /// Gets/sets the error code
    /// </summary>
    public QlmCloudFloatingLicenseErrorCode ErrorCode
    {
        get { return poq; }
        set { poq = value; }
    }
}
