/*
 * Collects the fixed English texts for numeric overflow, parsing, formatting and argument errors
 * as compile-time string constants, so each failure path shares one wording.
 */
namespace System.Numerics
{
    /// <summary>
    /// Static and internal by default, so it is reachable only inside this assembly and is never
    /// instantiated.
    /// </summary>
    static class ErrorMessages
    {
        // BigInteger errors
        public const string InfinityOverflowMessage = "Overflow at infinity.";
        /// <summary>
        /// Like the infinity text, this covers a floating value with no integer equivalent.
        /// </summary>
        public const string NanMessage = "Not a number.";
        public const string DecimalOverflowMessage = "Decimal overflow.";

        public const string Int64OverflowMessage =
            "64-bit integer overflow.";

        public const string Int32OverflowMessage =
            "32-bit integer overflow.";

        public const string Int16OverflowMessage =
            "16-bit integer overflow.";

        public const string UInt64OverflowMessage =
            "64-bit unsigned integer overflow.";

        public const string UInt32OverflowMessage =
            "32-bit unsigned integer overflow.";

        public const string UInt16OverflowMessage =
            "16-bit unsigned integer overflow.";

        /// <summary>
        /// Unlike the per-width texts above, this wording names no target type.
        /// </summary>
        public const string ParsedOverflowMessage =
            "Parsed integer would overflow.";

        // Generally useful errors
        public const string NegativeValueMessage = "Must not be negative.";
        public const string BigIntegerRequiredMessage = "Must be a BigInteger.";
        public const string InvalidNumberStyleMessage = "Invalid number style.";
        public const string InvalidHexStyleMessage = "Invalid hex style.";
        public const string InvalidFormatMessage = "Invalid format specifier.";
        public const string ValueTooLargeMessage = "Value is too large.";
    }
}
