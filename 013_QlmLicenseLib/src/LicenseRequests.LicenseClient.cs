internal static partial class LicenseRequests
{
	internal sealed partial class LicenseClient : LicenseRequests.ActivatorBase
	{
		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(LicenseRequests.LicenseClient.AsyncState))]
		[System.Diagnostics.DebuggerStepThrough]
		private static System.Threading.Tasks.Task<string> LoadLicenseAsync(QlmLicenseLib.QlmLicense license, string product, string key, System.Collections.Generic.IDictionary<string, object> parameters, System.Threading.CancellationToken cancellationToken)
		{
			// Copies every argument into a state object and starts it through
			// AsyncTaskMethodBuilder; the returned Task completes with the string that the machine
			// sets as its result, and cancellationToken travels with the other inputs.
			LicenseRequests.LicenseClient.AsyncState machine = new LicenseRequests.LicenseClient.AsyncState();
			machine.builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<string>.Create();
			machine.license = license;
			machine.product = product;
			machine.key = key;
			machine.parameters = parameters;
			machine.cancellation = cancellationToken;
			machine.state = -1;
			// The state and all inputs must be assigned before Start, because Start invokes the
			// machine's first step right away on the calling thread.
			machine.builder.Start<LicenseRequests.LicenseClient.AsyncState>(ref machine);
			return machine.builder.Task;
		}

		/// <summary>
		/// Tries a fixed chain of cases and returns from the first that applies: null input, a
		/// source type that passes the ajrf check, array targets, the addf type group, Guid from
		/// text, and then a general conversion with fallbacks.
		/// </summary>
		private static object ConvertValue(object value, System.Type targetType)
		{
			if (value == null)
			{
				return InstanceHolder210.ajrb(targetType) ? InstanceHolder211.ajrd(targetType) : null;
			}

			System.Type sourceType = TypeResolver.wgg(value);
			if (InstanceHolder212.ajrf(targetType, sourceType))
			{
				return value;
			}

			// When ajrh yields no type, the later checks run on targetType itself.
			System.Type type = InstanceHolder213.ajrh(targetType);
			if ((object)type == null)
			{
				type = targetType;
			}

			if (InstanceHolder214.ajrj(type))
			{
				System.Type elementType = InstanceHolder215.ajrl(type);
				if ((object)elementType == null)
				{
					// Elements fall back to object when no element type is found.
					elementType = TypeHandleResolver.vra(typeof(object).TypeHandle);
				}

				string text = value as string;
				if (text != null)
				{
					// Text input is split on commas with RemoveEmptyEntries passed. Each piece
					// goes through StringNormalizer and is then converted to the element type with
					// the culture from CultureProvider.wak.
					string[] parts = StringSplitHelper.way(text, new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
					System.Func<string, string> normalize = LicenseRequests.LicenseClient.StringNormalizer.NormalizeDelegate;
					// The delegate is built once and cached in a static field for later calls.
					// Concurrent first calls may each build one, and all of them wrap the same
					// Instance.
					if (normalize == null)
					{
						normalize = new System.Func<string, string>(LicenseRequests.LicenseClient.StringNormalizer.Instance.Normalize);
						LicenseRequests.LicenseClient.StringNormalizer.NormalizeDelegate = normalize;
					}
					string[] items = System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Select<string, string>(parts, normalize));
					System.Array result = ArrayFactory.why(elementType, items.Length);
					for (int index = 0; index < items.Length; index++)
					{
						ArrayWriter.wic(result, InstanceHolder216.ajrn(items[index], elementType, CultureProvider.wak()), index);
					}
					return result;
				}

				System.Collections.IEnumerable sequence = value as System.Collections.IEnumerable;
				if (sequence != null && !(value is string))
				{
					System.Collections.Generic.List<object> list = InstanceHolder217.ajrp();
					System.Collections.IEnumerator enumerator = EnumerableEnumeratorFactory.xww(sequence);
					// The finally block disposes the enumerator if it implements IDisposable, even
					// when an element conversion throws.
					try
					{
						while (EnumeratorMoveNext4.vke(enumerator))
						{
							object item = EnumeratorCurrent5.vju(enumerator);
							InstanceHolder219.ajrt(list, InstanceHolder218.ajrr(item, elementType));
						}
					}
					finally
					{
						System.IDisposable disposable = enumerator as System.IDisposable;
						if (disposable != null)
						{
							DisposableReleaser.vkg(disposable);
						}
					}
					// Items are gathered in a list first because the length of a non-generic
					// sequence is unknown until it has been enumerated. The array is then sized to
					// the list's count.
					System.Array converted = ArrayFactory.why(elementType, InstanceHolder220.ajrv(list));
					for (int index = 0; index < InstanceHolder220.ajrv(list); index++)
					{
						ArrayWriter.wic(converted, InstanceHolder221.ajrx(list, index), index);
					}
					return converted;
				}

				// Any other non-null value is wrapped as the only element of a one-element array.
				System.Array single = ArrayFactory.why(elementType, 1);
				ArrayWriter.wic(single, InstanceHolder218.ajrr(value, elementType), 0);
				return single;
			}

			if (HolderNode438.addf(type))
			{
				// For the addf type group, text goes to addj with true. Other values are first
				// converted to the type that ajrz returns and then passed to ajsb.
				string name = value as string;
				if (name != null)
				{
					return HolderNode440.addj(type, name, true);
				}
				return InstanceHolder223.ajsb(type, InstanceHolder216.ajrn(value, InstanceHolder222.ajrz(type), CultureProvider.wak()));
			}

			if (InstanceHolder224.ajsd(type, TypeHandleResolver.vra(typeof(System.Guid).TypeHandle)))
			{
				// A Guid target with non-text input skips this case and falls through to the
				// general conversion below.
				string guidText = value as string;
				if (guidText != null)
				{
					return (object)InstanceHolder225.ajsf(guidText);
				}
			}

			// If this conversion throws, a TypeConverter is tried when it accepts the source type.
			// Otherwise the value is formatted as text and converted once more, and an exception
			// from that last attempt reaches the caller.
			try
			{
				return InstanceHolder216.ajrn(value, type, CultureProvider.wak());
			}
			catch
			{
				System.ComponentModel.TypeConverter converter = InstanceHolder226.ajsh(type);
				if (converter != null && InstanceHolder227.ajsj(converter, sourceType))
				{
					return InstanceHolder228.ajsl(converter, null, CultureProvider.wak(), value);
				}
				string formatted = ObjectFormatter.vns(value);
				return InstanceHolder216.ajrn(formatted, type, CultureProvider.wak());
			}
		}

		[System.Serializable]
		internal sealed class StringNormalizer
		{
			/// <summary>
			/// Starts as null and is filled by the first ConvertValue call that splits text.
			/// </summary>
			public static System.Func<string, string> NormalizeDelegate;

			public static readonly LicenseRequests.LicenseClient.StringNormalizer Instance = InstanceHolder229.ajsn();

			public StringNormalizer() {}

			/// <summary>
			/// Forwards the value to CaptionNormalizer.vxm and returns its result.
			/// </summary>
			internal string Normalize(string value) {
				return CaptionNormalizer.vxm(value);
			}
		}

		internal sealed partial class RequestState
		{
			public System.Threading.CancellationToken Token;
			public string Identifier;
			public QlmLicenseLib.QlmLicense License;
			public System.Collections.Generic.IDictionary<string, object> Options;
			public string Comment;
			public System.Func<string, bool> MethodFilter;

			public RequestState() {}
		}
	}
}
