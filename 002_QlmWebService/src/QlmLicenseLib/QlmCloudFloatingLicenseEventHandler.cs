/*
 * Event handler signature that takes a sender and event args passed by reference.
 */
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

public delegate void QlmCloudFloatingLicenseEventHandler(
    object sender,
    ref IQlmCloudFloatingLicenseEventArgs e);
