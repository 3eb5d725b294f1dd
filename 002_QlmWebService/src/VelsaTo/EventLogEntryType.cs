/*
 * Log entry kinds, each with a distinct bit value: 1, 2, 4, 8 and 16.
 */
using System.Text.Json.Serialization;

namespace VelsaTo;

public enum EventLogEntryType
{
  Error = 1,
  Warning = 2,
  Information = 4,
  SuccessAudit = 8,
  FailureAudit = 16
}
