/*
 * Converts a value to a requested type by trying the value's own TypeConverter first, then the
 * target type's converter, and otherwise returns the value unchanged; it also offers a dictionary
 * lookup that falls back to a default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

internal static class ConversionExtensions
{
	public static T1 GetOrDefault<T0, T1>(Dictionary<T0, T1> A_0, T0 A_1, T1 A_2 = default(T1)) where T0 : class
	{
		if (!A_0.TryGetValue(A_1, out var value))
		{
			return A_2;
		}
		return value;
	}

	internal static object ConvertTo(this object A_0, Type A_1)
	{
		if (A_0 != null)
		{
			Type type = A_1;
			if (A_0.GetType() == type)
			{
				return A_0;
			}
			TypeConverter converter = TypeDescriptor.GetConverter(A_0);
			if (converter != null && converter.CanConvertTo(type))
			{
				return converter.ConvertTo(A_0, type);
			}
			converter = TypeDescriptor.GetConverter(type);
			if (converter != null && converter.CanConvertFrom(A_0.GetType()))
			{
				return converter.ConvertFrom(A_0);
			}
			// DBNull becomes null only when neither converter handled it.
			if (A_0 == DBNull.Value)
			{
				return null;
			}
		}
		return A_0;
	}
}
