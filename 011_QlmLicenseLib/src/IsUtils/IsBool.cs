/*
 * Holds a three-state flag in an int, where a positive value means true, a negative value false
 * and zero not set. A bool converts in implicitly but converts out only by an explicit cast. The &
 * and | operators take the lower and higher value, so not set sits between false and true. Text is
 * parsed from true/on and false/off.
 */
using System;

namespace IsUtils
{
    // #### IsBool representation #### //

    public class IsBool
    {
        public static readonly IsBool IsNotSet = new IsBool(0);
        public static readonly IsBool IsFalse = new IsBool(-1);
        public static readonly IsBool IsTrue = new IsBool(1);

        protected int value;

        public IsBool(int value) {
            this.value = value;
        }

        public static implicit operator IsBool(bool x) {
            return (x==false? IsFalse : IsTrue);
        }

        public static explicit operator bool(IsBool x) {
            if (x.value != 0 && x.value > 0) return true;
            return false;
        }

        public static explicit operator int(IsBool x) {
            return x.value;
        }

        /// <summary>
        /// Two null operands are equal; one null operand is not equal to an instance.
        /// </summary>
        public static bool operator ==(IsBool x, IsBool y) {
            // The is not null patterns test the references without calling this operator again,
            // and a single null operand gives false.
            return ReferenceEquals(x, y) || (x is not null && y is not null && x.value == y.value);
        }

        public static bool operator !=(IsBool x, IsBool y) {
            return ! (x == y);
        }

        public static IsBool operator !(IsBool x) {
            // Negation swaps true and false and leaves not set at zero.
            return new IsBool(-(x.value));
        }

        public static IsBool operator &(IsBool x, IsBool y) {
            // The lower value wins: IsTrue & IsNotSet is min(1, 0) = 0, which is not set, and
            // anything & IsFalse is false.
            return new IsBool(x.value < y.value ? x.value : y.value);
        }

        public static IsBool operator |(IsBool x, IsBool y) {
            return new IsBool(x.value > y.value ? x.value : y.value);
        }
		
        /// <summary>
        /// if (x) runs its body only for a positive value, and x &amp;&amp; y skips y only when x
        /// is negative.
        /// </summary>
        public static bool operator true(IsBool x) {
            return x.value > 0;
        }

        public static bool operator false(IsBool x) {
            return x.value < 0;
        }

        /// <summary>
        /// This gives lower-case text, unlike ToString, and not set gives an empty string.
        /// </summary>
        public static implicit operator string(IsBool x) {
            if (x.value > 0) return "true";
            return (x.value < 0 ? "false" : "");
        }

        public override bool Equals(object o)
        {
            try {
                // A non-IsBool argument makes the cast throw, which is reported as not equal;
                // null is not equal.
                return this == (IsBool) o;
            } catch {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return value;
        }

        public override string ToString()
        {
            switch (value)
            {
                case -1: return "False";
                case 0: return "";
                case 1: return "True";
                // Values outside -1 to 1, which the int constructor accepts, throw here.
                default: throw new Exception();
            }
        }

        /// <summary>
        /// true|on = IsTrue // false|off = IsFalse // otherwise IsNotSet
        /// </summary>
        public static IsBool ConvertToIsBool(string val) {
            // Case is ignored, and null or any other text gives IsNotSet.
            if (string.Compare(val, "true", true) == 0 || string.Compare(val, "on", true) == 0)
                return (IsBool)true;
            else if (string.Compare(val, "false", true) == 0 || string.Compare(val, "off", true) == 0)
                return (IsBool)false;
            else
                return IsBool.IsNotSet;
        }

    }
}
