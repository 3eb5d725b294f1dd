/*
 * Turns a license and a set of option values into request data. BuildLicenseInfo gathers license
 * fields and a time offset into a string dictionary. BuildQueryString flattens an object
 * dictionary into '&'-separated key=value text, and AppendProperties writes an object's public
 * properties into the same StringBuilder. Those two share a caller-owned builder and a ref bool
 * first flag, so a separator goes before every pair except the very first, however deep the
 * nesting. FetchAsync only starts an ExportStateMachine with its arguments and hands back the
 * machine's task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;

#nullable enable
internal static partial class LicenseRequests
{
  internal sealed partial class DictionarySerializer : LicenseRequests.ActivatorBase
  {
    /// <summary>
    /// Each entry is added only when StringChecks.vho rejects its source text, so values that check
    /// flags are left out entirely rather than written as empty entries.
    /// </summary>
    private Dictionary<string, string> BuildLicenseInfo(QlmLicense license)
    {
      Dictionary<string, string> info = InstanceHolder136.ajlj(ContextProvider.xtm());
      if (!StringChecks.vho(LicenseFields.abgh(license)))
        InstanceHolder137.ajll(info, StringTable.uza(51452), LicenseFields.abgh(license));
      if (!StringChecks.vho(InstanceHolder281.ajwn(license)))
        InstanceHolder137.ajll(info, StringTable.uza(51415), InstanceHolder281.ajwn(license));
      // The two subscription entries are read only when InstanceHolder282.ajwp(license) is
      // non-null, which keeps their accessors from being handed a null.
      if (InstanceHolder282.ajwp(license) != null)
      {
        if (!StringChecks.vho(SubscriptionStartText.aiov(InstanceHolder282.ajwp(license))))
          InstanceHolder137.ajll(info, StringTable.uza(51393), SubscriptionStartText.aiov(InstanceHolder282.ajwp(license)));
        if (!StringChecks.vho(SubscriptionEndText.aiox(InstanceHolder282.ajwp(license))))
          InstanceHolder137.ajll(info, StringTable.uza(51406), SubscriptionEndText.aiox(InstanceHolder282.ajwp(license)));
      }
      // The offset is taken from the current DateTimeOffset and turned into a double; a zero
      // result adds no key, while any nonzero result is formatted with a format string from the
      // table before being stored.
      DateTimeOffset now = InstanceHolder138.ajln();
      TimeSpan offset = InstanceHolder139.ajlp(ref now);
      double offsetValue = TimeSpanSeconds.aebp(ref offset);
      if (offsetValue != 0d)
        InstanceHolder137.ajll(info, StringTable.uza(51343), InstanceHolder140.ajlr(ref offsetValue, StringTable.uza(52197)));
      if (!StringChecks.vho(InstanceHolder274.ajvz(license)))
        InstanceHolder137.ajll(info, StringTable.uza(52203), InstanceHolder274.ajvz(license));
      return info;
    }

    /// <summary>
    /// Copies every argument into a new ExportStateMachine and sets state to -1, meaning not yet
    /// started. AsyncTaskMethodBuilder.Start then runs it on the calling thread up to its first
    /// pending await. The returned Task completes when the machine sets the builder's result.
    /// </summary>
    public Task<string> FetchAsync(
      QlmLicense license,
      string productId,
      string suffix,
      IDictionary<string, object> options,
      CancellationToken cancellationToken)
    {
      LicenseRequests.DictionarySerializer.ExportStateMachine stateMachine = new LicenseRequests.DictionarySerializer.ExportStateMachine();
      stateMachine.builder = AsyncTaskMethodBuilder<string>.Create();
      stateMachine.owner = this;
      stateMachine.license = license;
      stateMachine.productId = productId;
      stateMachine.suffix = suffix;
      stateMachine.options = options;
      stateMachine.cancellationToken = cancellationToken;
      stateMachine.state = -1;
      stateMachine.builder.Start<LicenseRequests.DictionarySerializer.ExportStateMachine>(ref stateMachine);
      return stateMachine.builder.Task;
    }

    private static string BuildQueryString(IDictionary<string, object> values)
    {
      // Returns an empty string when the dictionary is null or when InstanceHolder251.ajuf reports
      // zero for it.
      if (values == null || InstanceHolder251.ajuf(values) == 0)
        return string.Empty;
      StringBuilder builder = StringBuilderFactory.vnk();
      // The flag is passed by reference into InstanceHolder284.ajwt, so pairs written by nested
      // expansion follow the same separator rule.
      bool first = true;
      using (IEnumerator<KeyValuePair<string, object>> enumerator = values.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          KeyValuePair<string, object> pair = enumerator.Current;
          // A null value still writes the encoded key and '=', so the key stays in the output with
          // an empty value.
          if (InstanceHolder208.ajqx(ref pair) == null)
          {
            if (!first)
              CharAppender.vuy(builder, '&');
            first = false;
            StringBuilderAppender.vnm(builder, StringEncoder.wqk(InstanceHolder207.ajqv(ref pair) ?? string.Empty));
            CharAppender.vuy(builder, '=');
            continue;
          }
          // An int array repeats the key once per element. For example, {3, 7} yields two pairs
          // under the same key, each number formatted by ErrorCodeFormatter.vme. An empty array
          // writes nothing at all.
          if (InstanceHolder208.ajqx(ref pair) is int[] numbers)
          {
            if (numbers.Length == 0)
              continue;
            foreach (int number in numbers)
            {
              int current = number;
              if (!first)
                CharAppender.vuy(builder, '&');
              first = false;
              StringBuilderAppender.vnm(builder, StringEncoder.wqk(InstanceHolder207.ajqv(ref pair) ?? string.Empty));
              CharAppender.vuy(builder, '=');
              StringBuilderAppender.vnm(builder, ErrorCodeFormatter.vme(ref current));
            }
            continue;
          }
          // Values accepted by InstanceHolder283.ajwr are expanded by InstanceHolder284.ajwt under
          // the key name, which is not passed through StringEncoder.wqk here.
          if (InstanceHolder283.ajwr(InstanceHolder208.ajqx(ref pair)))
          {
            string name = InstanceHolder207.ajqv(ref pair) ?? string.Empty;
            InstanceHolder284.ajwt(builder, name, InstanceHolder208.ajqx(ref pair), ref first);
            continue;
          }
          // The string test comes before the IEnumerable test because a string is itself a
          // sequence of characters and would otherwise be joined as a list.
          if (!first)
            CharAppender.vuy(builder, '&');
          first = false;
          StringBuilderAppender.vnm(builder, StringEncoder.wqk(InstanceHolder207.ajqv(ref pair) ?? string.Empty));
          CharAppender.vuy(builder, '=');
          if (InstanceHolder208.ajqx(ref pair) is string text)
          {
            StringBuilderAppender.vnm(builder, StringEncoder.wqk(text));
          }
          else if (InstanceHolder208.ajqx(ref pair) is DateTime date)
          {
            StringBuilderAppender.vnm(builder, StringEncoder.wqk(DateFormatter2.wbk(ref date, StringTable.uza(51956), CultureProvider.wak())));
          }
          else if (InstanceHolder208.ajqx(ref pair) is bool flag)
          {
            // Boolean values are written as one of two table strings without passing through
            // StringEncoder.wqk.
            StringBuilderAppender.vnm(builder, flag ? StringTable.uza(61841) : StringTable.uza(61723));
          }
          else if (InstanceHolder208.ajqx(ref pair) is IEnumerable items && !(InstanceHolder208.ajqx(ref pair) is string))
          {
            // Any other sequence becomes a single pair: each item is formatted, null items become
            // empty strings, and the parts are joined with a table separator and encoded once. An
            // empty sequence leaves just 'key=' in the output.
            List<string> parts = ListFactory.wpg();
            foreach (object item in items)
              ListAdder.wqg(parts, (item != null ? ObjectFormatter.vns(item) : null) ?? string.Empty);
            if (ListCounter.wpe(parts) > 0)
              StringBuilderAppender.vnm(builder, StringEncoder.wqk(ListJoiner.yik(StringTable.uza(63308), parts)));
          }
          else
          {
            StringBuilderAppender.vnm(builder, StringEncoder.wqk(ObjectFormatter.vns(InstanceHolder208.ajqx(ref pair))));
          }
        }
      }
      return ObjectFormatter.vns(builder);
    }

    /// <summary>
    /// Rejects null, types flagged by InstanceHolder285.ajwv or HolderNode438.addf, and string,
    /// DateTime, decimal and Guid. It also rejects types for which both the InstanceHolder212.ajrf
    /// IEnumerable check and the InstanceHolder286.ajwx string check hold. Anything passing
    /// InstanceHolder287.ajwz then qualifies only if it has at least one public instance property.
    /// </summary>
    private static bool IsSerializableValue(object value)
    {
      if (value == null)
        return false;
      Type type = TypeResolver.wgg(value);
      if (InstanceHolder285.ajwv(type) || HolderNode438.addf(type))
        return false;
      if (InstanceHolder224.ajsd(type, typeof (string)) || InstanceHolder224.ajsd(type, typeof (DateTime)) || InstanceHolder224.ajsd(type, typeof (decimal)) || InstanceHolder224.ajsd(type, typeof (Guid)))
        return false;
      if (InstanceHolder212.ajrf(typeof (IEnumerable), type) && InstanceHolder286.ajwx(type, typeof (string)))
        return false;
      return InstanceHolder287.ajwz(type) && InstanceHolder288.ajxb(type, BindingFlags.Instance | BindingFlags.Public).Length != 0;
    }

    /// <summary>
    /// Skips properties rejected by InstanceHolder289.ajxd, properties whose getter throws (caught
    /// by the bare catch), and null values, so a single failing property never aborts the whole
    /// query.
    /// </summary>
    private static void AppendProperties(
      StringBuilder builder,
      string prefix,
      object value,
      ref bool first)
    {
      if (value == null)
        return;
      Type type = TypeResolver.wgg(value);
      PropertyInfo[] properties = InstanceHolder288.ajxb(type, BindingFlags.Instance | BindingFlags.Public);
      for (int index = 0; index < properties.Length; index++)
      {
        PropertyInfo property = properties[index];
        if (!InstanceHolder289.ajxd(property))
          continue;
        object propertyValue;
        try
        {
          propertyValue = InstanceHolder256.ajup(property, value);
        }
        catch
        {
          continue;
        }
        if (propertyValue == null)
          continue;
        // With an empty prefix the bare property name is used. Otherwise the prefix and the name
        // are joined around a table separator, so each nesting level lengthens the key.
        string name = StringChecks.vho(prefix) ? PropertyNameResolver.ahbj(property) : StringFormatter.vik(prefix, StringTable.uza(65463), PropertyNameResolver.ahbj(property));
        if (InstanceHolder283.ajwr(propertyValue))
        {
          // Nested values recurse through InstanceHolder284.ajwt with the composed name and the
          // same shared first flag.
          InstanceHolder284.ajwt(builder, name, propertyValue, ref first);
          continue;
        }
        if (!first)
          CharAppender.vuy(builder, '&');
        first = false;
        StringBuilderAppender.vnm(builder, StringEncoder.wqk(name));
        CharAppender.vuy(builder, '=');
        if (propertyValue is string text)
        {
          StringBuilderAppender.vnm(builder, StringEncoder.wqk(text));
        }
        else if (propertyValue is DateTime date)
        {
          // The date format here comes from a different table entry than the one BuildQueryString
          // uses for top-level dates.
          StringBuilderAppender.vnm(builder, StringEncoder.wqk(DateFormatter2.wbk(ref date, StringTable.uza(65467), CultureProvider.wak())));
        }
        else if (propertyValue is bool flag)
        {
          StringBuilderAppender.vnm(builder, flag ? StringTable.uza(65447) : StringTable.uza(65465));
        }
        else if (propertyValue is IEnumerable items)
        {
          // Sequences are joined as at the top level.
          List<string> parts = ListFactory.wpg();
          // Unlike the top-level branch, this one has no string exclusion; strings never get here
          // because the string case is tested first.
          foreach (object item in items)
            ListAdder.wqg(parts, (item != null ? ObjectFormatter.vns(item) : null) ?? string.Empty);
          if (ListCounter.wpe(parts) > 0)
            StringBuilderAppender.vnm(builder, StringEncoder.wqk(ListJoiner.yik(StringTable.uza(63308), parts)));
        }
        else
        {
          // Every remaining value is formatted by ObjectFormatter.vns and then encoded.
          StringBuilderAppender.vnm(builder, StringEncoder.wqk(ObjectFormatter.vns(propertyValue)));
        }
      }
    }
  }
}
