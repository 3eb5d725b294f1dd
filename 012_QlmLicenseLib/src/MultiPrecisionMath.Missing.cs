// The members of MultiPrecisionMath that its own code calls and no file holds (written from those calls): the
// long division and remainder of two numbers (over DivideCore), the product and square of the working number
// BigNumber, its reduction by a modulus, and the two steps of the Barrett reduction (BarrettContext.Reduce).
using System;
using System.Security;

internal static partial class MultiPrecisionMath {
    /// <summary>The quotient of left by right (right without leading zero words, left at least as long).</summary>
    [SecuritySafeCritical]
    private static unsafe uint[] Divide(uint[] left, uint[] right) {
        uint[] remainder = CopyDigits(left);
        uint[] quotient = new uint[left.Length - right.Length + 1];
        fixed (uint* l = remainder, r = right, q = quotient) {
            DivideCore(l, remainder.Length, r, right.Length, q, quotient.Length);
        }
        return quotient;
    }
    /// <summary>The remainder of left by right.</summary>
    [SecuritySafeCritical]
    private static unsafe uint[] Remainder(uint[] left, uint[] right) {
        uint[] remainder = CopyDigits(left);
        fixed (uint* l = remainder, r = right) {
            DivideCore(l, remainder.Length, r, right.Length, null, 0);
        }
        return remainder;
    }
    /// <summary>
    /// Multiplies left without its lowest k words by right into bits (cleared first) and returns the product's
    /// length; 0 when left has no more than k words.
    /// </summary>
    private static int DivideMultiply(uint[] left, int leftLength, uint[] right, int rightLength, uint[] bits, int k) {
        Array.Clear(bits, 0, bits.Length);
        if (leftLength <= k) {
            return 0;
        }
        MultiplyInto(left, k, leftLength - k, right, rightLength, bits);
        return ActualLength(bits, Math.Min(bits.Length, leftLength - k + rightLength));
    }
    /// <summary>
    /// left := (left - right) mod 2^(32k), then the modulus subtracted while left is not below it; the words of
    /// left above the result are cleared. Returns the new length.
    /// </summary>
    [SecuritySafeCritical]
    private static unsafe int SubtractModulus(uint[] left, int leftLength, uint[] right, int rightLength, uint[] modulus, int k) {
        int originalLength = leftLength;
        if (leftLength > k) {
            leftLength = k;
        }
        if (rightLength > k) {
            rightLength = k;
        }
        fixed (uint* l = left, r = right, m = modulus) {
            if (rightLength > leftLength) {
                rightLength = leftLength;
            }
            SubtractInPlace(l, leftLength, r, rightLength);
            leftLength = ActualLength(left, leftLength);
            while (CompareMagnitudes(l, leftLength, m, modulus.Length) >= 0) {
                SubtractInPlace(l, leftLength, m, modulus.Length);
                leftLength = ActualLength(left, leftLength);
            }
        }
        if (originalLength > leftLength) {
            Array.Clear(left, leftLength, originalLength - leftLength);
        }
        return leftLength;
    }
    /// <summary>bits += left[offset .. offset + leftLength) * right[0 .. rightLength) (schoolbook).</summary>
    private static void MultiplyInto(uint[] left, int offset, int leftLength, uint[] right, int rightLength, uint[] bits) {
        for (int i = 0; i < leftLength; i++) {
            ulong carry = 0ul;
            int j = 0;
            for (; j < rightLength; j++) {
                ulong digit = bits[i + j] + carry + (ulong)left[offset + i] * right[j];
                bits[i + j] = (uint)digit;
                carry = digit >> 32;
            }
            for (int index = i + j; carry != 0ul && index < bits.Length; index++) {
                ulong digit = bits[index] + carry;
                bits[index] = (uint)digit;
                carry = digit >> 32;
            }
        }
    }
    internal partial struct BigNumber {
        /// <summary>this := this * value; temp is the work buffer (handed back cleared).</summary>
        public void Multiply(ref BigNumber value, ref BigNumber temp) {
            int resultLength = length + value.length;
            Array.Clear(temp.bits, 0, temp.bits.Length);
            MultiplyInto(bits, 0, length, value.bits, value.length, temp.bits);
            Apply(ref temp, resultLength);
        }
        /// <summary>this := this * this.</summary>
        public void Square(ref BigNumber temp) {
            int resultLength = length + length;
            Array.Clear(temp.bits, 0, temp.bits.Length);
            MultiplyInto(bits, 0, length, bits, length, temp.bits);
            Apply(ref temp, resultLength);
        }
        /// <summary>this := this mod modulus.</summary>
        public void ReduceBy(uint[] modulus) {
            ReduceBy(modulus, ActualLength(modulus));
        }
        /// <summary>this := this mod modulus (the other number's digits).</summary>
        public void ReduceBy(ref BigNumber modulus) {
            ReduceBy(modulus.bits, modulus.length);
        }
        [SecuritySafeCritical]
        private unsafe void ReduceBy(uint[] modulus, int modulusLength) {
            if (length >= modulusLength) {
                fixed (uint* l = bits, m = modulus) {
                    DivideCore(l, length, m, modulusLength, null, 0);
                }
                length = ActualLength(bits, modulusLength);
            }
        }
    }
}
