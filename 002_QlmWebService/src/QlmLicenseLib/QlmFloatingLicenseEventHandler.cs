/*
 * Standard sender-plus-args handler for floating-license violation events, with the args passed by
 * value.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

public delegate void QlmFloatingLicenseEventHandler(
    object sender,
    QlmFloatingLicenseViolationEventArgs e);
