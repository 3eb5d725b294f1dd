/*
 * Escapes strings for JSON-style text, fills a case-insensitive set of allowed names, and sends
 * requests tied to a license. CollectLicenseAsync takes a name from its argument or from the
 * license, then normalizes and resolves it and makes sure it carries a marker. It then tries one
 * or two candidate names in turn, picking one of two senders by the suffix, and returns the first
 * non-blank response. ExecuteAsync needs License set on the instance first. ActivationRequest only
 * holds request fields.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

static partial class ConversionHelpers
{
sealed partial class DefaultJsonSerializer :
IJsonSerializer
{
/// <summary>
/// Scans the input once, replacing backslash, quote and six control characters with looked-up text
/// and copying printable ASCII as is. Any other character becomes a looked-up prefix plus its code,
/// formatted with a looked-up format string.
/// </summary>
static string EscapeJsonString(
string raw)
{
// Whitespace-only input is escaped like any other value.
if (string.IsNullOrEmpty(raw))
return string.Empty;
System.Text.StringBuilder builder =
new System.Text.StringBuilder();
int i = 0;
while (i < raw.Length)
{
char c = raw[i];
if (c == '\\')
{
builder.Append(StringTable.Lookup(140070));
i++;
continue;
}
if (c == '"')
{
builder.Append(StringTable.Lookup(140067));
i++;
continue;
}
if (c == '\n')
{
builder.Append(StringTable.Lookup(140037));
i++;
continue;
}
if (c == '\r')
{
builder.Append(StringTable.Lookup(140034));
i++;
continue;
}
if (c == '\t')
{
builder.Append(StringTable.Lookup(140044));
i++;
continue;
}
if (c == '\f')
{
builder.Append(StringTable.Lookup(140088));
i++;
continue;
}
if (c == '\b')
{
builder.Append(StringTable.Lookup(140064));
i++;
continue;
}
// The range is 0x20 to 0x7E, so 'A' is copied, while 'é' (233) goes to the else branch.
if (c >= ' ' && c <= '~')
builder.Append(c);
else
builder.Append(StringTable.Lookup(140275) +
((int)c).ToString(StringTable.Lookup(140227)));
i++;
}
return builder.ToString();
}
/// <summary>
/// Runs once per type, before first use; the set ignores case, so entries differing only in case
/// count once.
/// </summary>
static DefaultJsonSerializer()
{
HashSet<string> words = new HashSet<string>(
StringComparer.OrdinalIgnoreCase);
words.Add(StringTable.Lookup(140174));
words.Add(StringTable.Lookup(139860));
words.Add(StringTable.Lookup(139826));
words.Add(StringTable.Lookup(139806));
words.Add(StringTable.Lookup(138190));
words.Add(StringTable.Lookup(138146));
words.Add(StringTable.Lookup(138123));
words.Add(StringTable.Lookup(137929));
words.Add(StringTable.Lookup(137903));
words.Add(StringTable.Lookup(137916));
words.Add(StringTable.Lookup(137864));
words.Add(StringTable.Lookup(138615));
words.Add(StringTable.Lookup(138619));
words.Add(StringTable.Lookup(138584));
words.Add(StringTable.Lookup(138510));
words.Add(StringTable.Lookup(138681));
words.Add(StringTable.Lookup(138299));
words.Add(StringTable.Lookup(138478));
words.Add(StringTable.Lookup(138436));
words.Add(StringTable.Lookup(138398));
words.Add(StringTable.Lookup(139113));
words.Add(StringTable.Lookup(139072));
words.Add(StringTable.Lookup(139102));
words.Add(StringTable.Lookup(139172));
words.Add(StringTable.Lookup(139176));
words.Add(StringTable.Lookup(138856));
words.Add(StringTable.Lookup(138829));
words.Add(StringTable.Lookup(138843));
words.Add(StringTable.Lookup(138802));
words.Add(StringTable.Lookup(135241));
words.Add(StringTable.Lookup(135360));
words.Add(StringTable.Lookup(135391));
AllowedNames = words;
}
internal async Task<string> ExecuteAsync(
string url,
string method,
IDictionary<string, object> parameters,
CancellationToken token)
{
// Fails before any request when no license is attached.
if (this.License == null)
throw new InvalidOperationException(
StringTable.Lookup(136003));
return await RequestBuilder.SendAsync(this, this.License,
url, method, parameters, token).ConfigureAwait(false);
}
internal async Task<string> CollectLicenseAsync(
QlmLicenseLib.QlmLicense license,
string name,
string suffix,
IDictionary<string, object> parameters,
CancellationToken token)
{
// A null or empty name falls back to the name derived from the license.
string baseValue = string.IsNullOrEmpty(name)
? LicenseNameProvider.GetName(license)
: name;
string resolvedName = baseValue == null
? null
: UrlNormalizer.Normalize(baseValue);
if (string.IsNullOrEmpty(resolvedName))
throw new InvalidOperationException(
StringTable.Lookup(136156));
// If the resolver throws, the normalized name is kept.
try
{
resolvedName = NameResolver.Resolve(
StaticHolder186.Get(license), resolvedName,
StaticHolder184.Get(license));
}
catch
{
}
// Appends the marker only when it is absent.
if (!resolvedName.Contains(StringTable.Lookup(135749)))
resolvedName = resolvedName + StringTable.Lookup(135749);
List<string> candidates = new List<string>();
// A name already holding this text is tried only with the suffix; otherwise the bare name goes
// first, then the suffixed one.
if (resolvedName.IndexOf(StringTable.Lookup(135745),
StringComparison.OrdinalIgnoreCase) >= 0)
{
candidates.Add(resolvedName + suffix);
}
else
{
candidates.Add(resolvedName);
candidates.Add(resolvedName + suffix);
}
Dictionary<string, string> headers =
HeaderBuilder.Build(this, license);
// This one check picks the sender for every candidate.
bool isFinal = SuffixChecker.Check(suffix);
Exception error = null;
foreach (string baseName in candidates)
{
// Cancellation is checked before each attempt.
token.ThrowIfCancellationRequested();
if (isFinal)
{
try
{
string queryValue = ParamLookup.Get(parameters);
// The query part is added only when the looked-up value is not blank.
string fullName = baseName +
(string.IsNullOrWhiteSpace(queryValue)
? ""
: StringTable.Lookup(135770) + queryValue);
string response = await RequestSender2Builder
.SendAsync(fullName, headers, license, token)
.ConfigureAwait(false);
// A blank response counts as a miss, and the loop moves to the next candidate.
if (!string.IsNullOrWhiteSpace(response))
return response;
}
catch (Exception caught)
{
// Only the most recent failure is kept.
error = caught;
}
}
else
{
try
{
string altValue = HeaderLookup.Get(parameters);
string altResponse = await RequestUrlBuilder
.SendAsync(baseName, altValue,
StringTable.Lookup(134938), headers, license,
token)
.ConfigureAwait(false);
if (!string.IsNullOrWhiteSpace(altResponse))
return altResponse;
}
catch (Exception altError)
{
error = altError;
}
}
}
// Rethrows the last failure, or a generic error when no attempt threw, for example when every
// response was blank.
throw error ?? new InvalidOperationException(
StringTable.Lookup(135076));
}
}
sealed partial class ActivationRequest
{
/// <summary>
/// Public fields with no checks; callers fill them directly.
/// </summary>
public CancellationToken CancelToken;
public string Url;
public string Path;
public QlmLicenseLib.QlmLicense License;
public IDictionary<string, string> Headers;
public string Body;
}
}
