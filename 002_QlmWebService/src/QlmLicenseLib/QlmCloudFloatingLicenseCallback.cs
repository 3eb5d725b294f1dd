/*
 * Callback delegate that receives its event args by reference and marshals as a stdcall unmanaged
 * function pointer.
 */
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate void QlmCloudFloatingLicenseCallback(ref IQlmCloudFloatingLicenseEventArgs e);
