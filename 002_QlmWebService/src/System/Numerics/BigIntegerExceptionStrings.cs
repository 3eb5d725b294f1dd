/*
 * Fixed English message texts, grouped by prefix. Overflow_ messages cover conversions or parses
 * whose result does not fit, ArgumentOutOfRange_ and Argument_ cover rejected arguments, and
 * Format_ covers output that is too large. Because the values are const, they are inlined wherever
 * they are used, so changing one means recompiling the code that uses it.
 */
namespace System.Numerics;

internal static class BigIntegerExceptionStrings
{
  public const string Overflow_BigIntInfinity = "Overflow at infinity.";
  public const string Overflow_NotANumber = "Not a number.";
  public const string Overflow_Decimal = "Decimal overflow.";
  public const string Overflow_Int64 = "64-bit integer overflow.";
  public const string Overflow_Int32 = "32-bit integer overflow.";
  public const string Overflow_Int16 = "16-bit integer overflow.";
  public const string Overflow_UInt64 = "64-bit unsigned integer overflow.";
  public const string Overflow_UInt32 = "32-bit unsigned integer overflow.";
  public const string Overflow_UInt16 = "16-bit unsigned integer overflow.";
  /// <summary>
  /// This message belongs to parsing, while the other Overflow_ messages are each named for the
  /// target type of a conversion.
  /// </summary>
  public const string Overflow_ParseBigInteger = "Parsed integer would overflow.";
  public const string ArgumentOutOfRange_MustBeNonNeg = "Must not be negative.";
  public const string Argument_MustBeBigInt = "Must be a BigInteger.";
  public const string Argument_InvalidNumberStyles = "Invalid number style.";
  public const string Argument_InvalidHexStyle = "Invalid hex style.";
  public const string Argument_BadFormatSpecifier = "Invalid format specifier.";
  public const string Format_TooLarge = "Value is too large.";
}
