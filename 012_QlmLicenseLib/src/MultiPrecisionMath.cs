/*
 * Unsigned multi-word integer arithmetic on little-endian arrays of 32-bit words (index 0 is least
 * significant): addition, subtraction, comparison, division, a Lehmer-style greatest common
 * divisor, and plain or modular exponentiation. Public methods take arrays and return new ones,
 * while the unsafe helpers work in place on caller-supplied pointers. Exponentiation sizes a
 * BigNumber buffer up front, then repeatedly calls Multiply and Square with a second BigNumber as
 * scratch. The modular variants reduce after every step, either directly by the modulus array or
 * through a BarrettContext once the modulus reaches reducerThreshold words. BigNumber keeps every
 * word at or above its length zero, and its length scans depend on that.
 */
using System;
using System.Security;

internal static partial class MultiPrecisionMath {
    /// <summary>
    /// Word count at which modular exponentiation switches from ReduceBy(modulus) to a
    /// BarrettContext; it is set to 32 in the static constructor, so a 1024-bit modulus already
    /// takes the Barrett path.
    /// </summary>
    private static int reducerThreshold;
    private static int squareThreshold;
    private static int allocationThreshold;
    private static int multiplyThreshold;
    /// <summary>
    /// Returns left + right in a new array one word longer than left, so the final carry always has
    /// room. An empty left throws at left[0]. For example, [0xFFFFFFFF] + 1 gives [0, 1].
    /// </summary>
    public static uint[] AddWord(uint[] left, uint right) {
        uint[] result = new uint[left.Length + 1];
        long digit = (long)left[0] + (long)right;
        result[0] = (uint)digit;
        long carry = digit >> 32;
        for (int index = 1; index < left.Length; index++) {
            digit = left[index] + carry;
            result[index] = (uint)digit;
            carry = digit >> 32;
        }
        result[left.Length] = (uint)carry;
        return result;
    }
    /// <summary>
    /// Writes left + right into bits, propagating carries. It requires leftLength &gt;= rightLength
    /// and room for leftLength + 1 words in bits, because the final carry is stored at
    /// bits[leftLength].
    /// </summary>
    [SecuritySafeCritical]
    private static unsafe void AddArrays(uint* left, int leftLength, uint* right, int rightLength, uint* bits, int bitsLength) {
        int index = 0;
        long carry = 0L;
        for (; index < rightLength; index++) {
            long digit = left[index] + carry + right[index];
            bits[index] = (uint)digit;
            carry = digit >> 32;
        }
        for (; index < leftLength; index++) {
            long digit = left[index] + carry;
            bits[index] = (uint)digit;
            carry = digit >> 32;
        }
        bits[index] = (uint)carry;
    }
    /// <summary>
    /// Adds right into left. Once right is used up, the carry is only propagated while it is
    /// nonzero, so the remaining high words are left untouched. A carry out of the top word is
    /// dropped.
    /// </summary>
    [SecuritySafeCritical]
    private static unsafe void AddInPlace(uint* left, int leftLength, uint* right, int rightLength) {
        int index = 0;
        long carry = 0L;
        for (; index < rightLength; index++) {
            long digit = left[index] + carry + right[index];
            left[index] = (uint)digit;
            carry = digit >> 32;
        }
        for (; carry != 0L && index < leftLength; index++) {
            long digit = left[index] + carry;
            left[index] = (uint)digit;
            carry = digit >> 32;
        }
    }
    /// <summary>
    /// Returns left - right with the same word count as left. The borrow travels as a signed carry:
    /// a negative digit shifted right by 32 gives -1, which is added to the next word. A borrow
    /// past the top word is discarded, so right &gt; left wraps around.
    /// </summary>
    public static uint[] SubtractWord(uint[] left, uint right) {
        uint[] result = new uint[left.Length];
        long digit = (long)left[0] - (long)right;
        result[0] = (uint)digit;
        long carry = digit >> 32;
        for (int index = 1; index < left.Length; index++) {
            digit = left[index] + carry;
            result[index] = (uint)digit;
            carry = digit >> 32;
        }
        return result;
    }
    /// <summary>
    /// Writes left - right into bits, assuming left &gt;= right and leftLength &gt;= rightLength.
    /// Each digit is computed in a long so it may go negative, and the arithmetic shift turns that
    /// into a borrow of -1 for the next word.
    /// </summary>
    [SecuritySafeCritical]
    private static unsafe void SubtractArrays(uint* left, int leftLength, uint* right, int rightLength, uint* bits, int bitsLength) {
        int index = 0;
        long carry = 0L;
        for (; index < rightLength; index++) {
            long digit = left[index] + carry - right[index];
            bits[index] = (uint)digit;
            carry = digit >> 32;
        }
        for (; index < leftLength; index++) {
            long digit = left[index] + carry;
            bits[index] = (uint)digit;
            carry = digit >> 32;
        }
    }
    /// <summary>
    /// Subtracts right from left in place. As in AddInPlace, the borrow is carried into the upper
    /// words only until it clears.
    /// </summary>
    [SecuritySafeCritical]
    private static unsafe void SubtractInPlace(uint* left, int leftLength, uint* right, int rightLength) {
        int index = 0;
        long carry = 0L;
        for (; index < rightLength; index++) {
            long digit = left[index] + carry - right[index];
            left[index] = (uint)digit;
            carry = digit >> 32;
        }
        for (; carry != 0L && index < leftLength; index++) {
            long digit = left[index] + carry;
            left[index] = (uint)digit;
            carry = digit >> 32;
        }
    }
    /// <summary>
    /// Compares word counts before any digit, so the result is correct only when neither array has
    /// zero words at the top. Equal lengths are then compared from the most significant word down.
    /// </summary>
    public static int CompareMagnitudes(uint[] a, uint[] b) {
        if (a.Length < b.Length) {
            return -1;
        }
        if (a.Length > b.Length) {
            return 1;
        }
        int e = a.Length - 1;
        while (e >= 0) {
            if (a[e] < b[e]) {
                return -1;
            }
            if (a[e] > b[e]) {
                return 1;
            }
            e--;
        }
        return 0;
    }
    [SecuritySafeCritical]
    private static unsafe int CompareMagnitudes(uint* left, int leftLength, uint* right, int rightLength) {
        if (leftLength < rightLength) {
            return -1;
        }
        if (leftLength > rightLength) {
            return 1;
        }
        int index = leftLength - 1;
        while (index >= 0) {
            if (left[index] < right[index]) {
                return -1;
            }
            if (left[index] > right[index]) {
                return 1;
            }
            index--;
        }
        return 0;
    }
    /// <summary>
    /// Schoolbook division by a single word, from the top word down. Each step divides the 64-bit
    /// value (remainder &lt;&lt; 32 | word). The remainder is always below right, so every quotient
    /// digit fits in 32 bits. A zero right throws DivideByZeroException.
    /// </summary>
    public static uint[] DivideByWordRemainder(uint[] left, uint right, out uint remainder) {
        uint[] quotient = new uint[left.Length];
        ulong carry = 0ul;
        for (int index = left.Length - 1; index >= 0; index--) {
            ulong value = carry << 32 | left[index];
            ulong digit = value / right;
            quotient[index] = (uint)digit;
            carry = value - digit * right;
        }
        remainder = (uint)carry;
        return quotient;
    }
    /// <summary>
    /// Same long division as DivideByWordRemainder, with the remainder discarded.
    /// </summary>
    public static uint[] DivideByWord(uint[] left, uint right) {
        uint[] quotient = new uint[left.Length];
        ulong carry = 0ul;
        for (int index = left.Length - 1; index >= 0; index--) {
            ulong value = carry << 32 | left[index];
            ulong digit = value / right;
            quotient[index] = (uint)digit;
            carry = value - digit * right;
        }
        return quotient;
    }
    /// <summary>
    /// Horner evaluation of the number modulo b from the top word down. Because e &lt; b, (e
    /// &lt;&lt; 32 | word) never exceeds 64 bits. For example, [5, 1] mod 3 is (1 &lt;&lt; 32 | 5)
    /// mod 3 = 0.
    /// </summary>
    public static uint ModWord(uint[] a, uint b) {
        ulong e = 0ul;
        int f = a.Length - 1;
        while (f >= 0) {
            e = (e << 32 | a[f]) % b;
            f--;
        }
        return (uint)e;
    }
    /// <summary>
    /// Long division of left by right, with the quotient digits written into bits and the remainder
    /// left in the low rightLength words of left. The top two divisor words, shifted so the leading
    /// word's high bit is set with the third word's bits pulled in, are used to estimate each
    /// digit. Passing bitsLength 0 skips storing the quotient, so only the remainder is computed.
    /// </summary>
    [SecuritySafeCritical]
    private static unsafe void DivideCore(uint* left, int leftLength, uint* right, int rightLength, uint* bits, int bitsLength) {
        uint divHi = right[rightLength - 1];
        uint divLo = rightLength > 1 ? right[rightLength - 2] : 0u;
        int shift = LeadingZeros(divHi);
        int backShift = 0;
        // The dividend window below is shifted by the same amount on the fly, so neither array is
        // modified just to normalise the numbers.
        if (shift > 0) {
            backShift = 32 - shift;
            uint divNx = rightLength > 2 ? right[rightLength - 3] : 0u;
            divHi = divHi << shift | divLo >> backShift;
            divLo = divLo << shift | divNx >> backShift;
        }
        // Each pass produces the quotient digit at offset index - rightLength. When index equals
        // leftLength, top is a virtual zero word above the dividend.
        for (int index = leftLength; index >= rightLength; index--) {
            int offset = index - rightLength;
            uint top = index < leftLength ? left[index] : 0u;
            ulong valHi = (ulong)top << 32 | left[index - 1];
            uint valLo = index > 1 ? left[index - 2] : 0u;
            if (shift > 0) {
                uint valNx = index > 2 ? left[index - 3] : 0u;
                valHi = valHi << shift | valLo >> backShift;
                valLo = valLo << shift | valNx >> backShift;
            }
            // The estimate from the top words can exceed one word, so it is capped at 2^32 - 1.
            ulong digit = valHi / divHi;
            if (digit > 4294967295ul) {
                digit = 4294967295ul;
            }
            // Lowers the estimate while digit * (divHi:divLo) exceeds the dividend's top 96 bits.
            // This removes almost every overestimate before any multi-word subtraction happens.
            while (QuotientTooLarge(digit, valHi, valLo, divHi, divLo)) {
                digit--;
            }
            // SubtractDivisor returns the borrow out of the window. If it does not equal top, the
            // window went negative, so one divisor is added back and the digit is reduced by one.
            if (digit > 0ul && SubtractDivisor(left + offset, leftLength - offset, right, rightLength, digit) != top) {
                AddDivisor(left + offset, leftLength - offset, right, rightLength);
                digit--;
            }
            if (bitsLength != 0) {
                bits[offset] = (uint)digit;
            }
            // The word above the window has now been absorbed into the lower words by the
            // subtraction, so it is cleared.
            if (index < leftLength) {
                left[index] = 0u;
            }
        }
    }
    /// <summary>
    /// Adds right into the low rightLength words of left and returns the final carry. DivideCore
    /// ignores that carry because it only cancels the borrow from the subtraction that went
    /// negative.
    /// </summary>
    [SecuritySafeCritical]
    private static unsafe uint AddDivisor(uint* left, int leftLength, uint* right, int rightLength) {
        ulong carry = 0ul;
        for (int index = 0; index < rightLength; index++) {
            ulong digit = left[index] + carry + right[index];
            left[index] = (uint)digit;
            carry = digit >> 32;
        }
        return (uint)carry;
    }
    /// <summary>
    /// Subtracts quotient * right from the low rightLength words of left. The running carry
    /// combines the high half of each product with one extra unit for each word that borrowed. The
    /// returned value is the total amount owed above the window.
    /// </summary>
    [SecuritySafeCritical]
    private static unsafe uint SubtractDivisor(uint* left, int leftLength, uint* right, int rightLength, ulong quotient) {
        ulong carry = 0ul;
        for (int index = 0; index < rightLength; index++) {
            carry += right[index] * quotient;
            uint digit = (uint)carry;
            carry >>= 32;
            if (left[index] < digit) {
                carry++;
            }
            left[index] -= digit;
        }
        return (uint)carry;
    }
    /// <summary>
    /// Compares quotient * (divHi:divLo) with (valHi:valLo) as 96-bit numbers. checkHi cannot
    /// overflow: at most (2^32-1)^2 + (2^32-1) = 2^64 - 2^32.
    /// </summary>
    private static bool QuotientTooLarge(ulong quotient, ulong valHi, uint valLo, uint divHi, uint divLo) {
        ulong checkHi = divHi * quotient;
        ulong checkLo = divLo * quotient;
        checkHi += checkLo >> 32;
        checkLo &= 4294967295ul;
        if (checkHi < valHi) {
            return false;
        }
        if (checkHi > valHi) {
            return true;
        }
        if (checkLo < valLo) {
            return false;
        }
        if (checkLo > valLo) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns a new array with the same length and words as value.
    /// </summary>
    private static uint[] CopyDigits(uint[] value) {
        uint[] copy = new uint[value.Length];
        Array.Copy(value, 0, copy, 0, copy.Length);
        return copy;
    }
    /// <summary>
    /// Binary search for the count of zero bits above the highest set bit, testing the top 16, 8,
    /// 4, 2 and 1 bits in turn. For example, value 1 collects 16 + 8 + 4 + 2 + 1 = 31, and zero
    /// returns 32.
    /// </summary>
    private static int LeadingZeros(uint value) {
        if (value == 0u) {
            return 32;
        }
        int count = 0;
        if ((value & 4294901760u) == 0u) {
            count += 16;
            value <<= 16;
        }
        if ((value & 4278190080u) == 0u) {
            count += 8;
            value <<= 8;
        }
        if ((value & 4026531840u) == 0u) {
            count += 4;
            value <<= 4;
        }
        if ((value & 3221225472u) == 0u) {
            count += 2;
            value <<= 2;
        }
        if ((value & 2147483648u) == 0u) {
            count++;
        }
        return count;
    }
    /// <summary>
    /// Euclid's algorithm on single words. With right 0 it returns left unchanged.
    /// </summary>
    public static uint GreatestCommonDivisor32(uint left, uint right) {
        while (right != 0u) {
            uint temp = left % right;
            left = right;
            right = temp;
        }
        return left;
    }
    /// <summary>
    /// Runs Euclid in 64 bits only while right needs more than one word. Once right fits, one more
    /// remainder step is done in 64 bits, and since left % right &lt; right &lt; 2^32, both values
    /// can be handed to the 32-bit version.
    /// </summary>
    public static ulong GreatestCommonDivisor64(ulong left, ulong right) {
        while (right > 4294967295ul) {
            ulong temp = left % right;
            left = right;
            right = temp;
        }
        if (right != 0ul) {
            return GreatestCommonDivisor32((uint)right, (uint)(left % right));
        }
        return left;
    }
    /// <summary>
    /// Returns gcd(right, left mod right), the common divisor of the whole array and right. For
    /// example, [10] with 4 gives gcd(4, 2) = 2.
    /// </summary>
    public static uint ReduceArrayModWord(uint[] left, uint right) {
        uint temp = ModWord(left, right);
        return GreatestCommonDivisor32(right, temp);
    }
    /// <summary>
    /// Despite its name, this runs LehmerGcd on copies of both inputs, each sized to its own array
    /// length. It returns the internal word array of whichever buffer ends up in left, with any
    /// unused high words left at zero.
    /// </summary>
    public static uint[] ModPow(uint[] left, uint[] right) {
        BigNumber leftBuffer = new BigNumber(left.Length, left);
        BigNumber rightBuffer = new BigNumber(right.Length, right);
        LehmerGcd(ref leftBuffer, ref rightBuffer);
        return leftBuffer.GetDigits();
    }
    /// <summary>
    /// Lehmer's method: it runs Euclid on the leading 63 bits of both numbers while recording the
    /// cofactors a, b, c, d, then applies them to the full numbers in one pass. It relies on left
    /// having at least as many words as right. The loop stops once right is two words or shorter.
    /// </summary>
    private static void LehmerGcd(ref BigNumber left, ref BigNumber right) {
        while (right.GetLength() > 2) {
            ulong x, y;
            ExtractLeadingDigits(ref left, ref right, out x, out y);
            uint a = 1u, b = 0u;
            uint c = 0u, d = 1u;
            int iteration = 0;
            while (y != 0ul) {
                ulong q = x / y;
                // Leaves the simulated Euclid steps once a quotient no longer fits in a word.
                if (q > 4294967295ul) {
                    break;
                }
                ulong r = a + q * c;
                ulong s = b + q * d;
                ulong t = x - q * y;
                // Keeping every cofactor below 2^31 keeps each product in ApplyLehmerStep,
                // cofactor times word, below 2^63, so it fits in a long.
                if (r > 2147483647ul || s > 2147483647ul) {
                    break;
                }
                // These bounds stop the simulation as soon as the quotient from the leading bits
                // might differ from the quotient of the full numbers.
                if (t < s || t + r > y - c) {
                    break;
                }
                a = (uint)r;
                b = (uint)s;
                x = t;
                iteration++;
                if (x == b) {
                    break;
                }
                q = y / x;
                if (q > 4294967295ul) {
                    break;
                }
                r = d + q * b;
                s = c + q * a;
                t = y - q * x;
                if (r > 2147483647ul || s > 2147483647ul) {
                    break;
                }
                if (t < s || t + r > x - b) {
                    break;
                }
                d = (uint)r;
                c = (uint)s;
                y = t;
                iteration++;
                if (y == c) {
                    break;
                }
            }
            // If b is still zero, no simulated step was accepted, so one full-precision reduction
            // with right is done instead and the two buffers swap roles.
            if (b == 0u) {
                left.ReduceBy(ref right);
                BigNumber temp = left;
                left = right;
                right = temp;
            } else {
                ApplyLehmerStep(ref left, ref right, a, b, c, d);
                // Each accepted step swaps which value is the larger. After an odd number of
                // steps, the larger value sits in right, so the buffers are exchanged to restore
                // left >= right.
                if (iteration % 2 == 1) {
                    BigNumber temp = left;
                    left = right;
                    right = temp;
                }
            }
        }
        // Here right fits in two words. The last reduction and GreatestCommonDivisor64 finish the
        // work on the low two words of each buffer, so both buffers need a capacity of at least
        // two. The result goes into left and right becomes zero.
        if (right.GetLength() > 0) {
            left.ReduceBy(ref right);
            uint[] rightDigits = right.GetDigits();
            uint[] leftDigits = left.GetDigits();
            ulong x = (ulong)rightDigits[1] << 32 | rightDigits[0];
            ulong y = (ulong)leftDigits[1] << 32 | leftDigits[0];
            left.SetUInt64(GreatestCommonDivisor64(x, y));
            right.SetUInt32(0u);
        }
    }
    /// <summary>
    /// Aligns the top three words of x so its highest set bit lands at bit 63, then shifts right
    /// once to leave a 63-bit value. y is placed at the same scale according to how many words
    /// shorter it is, and if it is three or more words shorter it becomes 0. When zeros is 0, xLow
    /// &gt;&gt; 32 on a ulong gives 0, which is intended.
    /// </summary>
    private static void ExtractLeadingDigits(ref BigNumber xBuffer, ref BigNumber yBuffer, out ulong x, out ulong y) {
        uint[] xDigits = xBuffer.GetDigits();
        int xLength = xBuffer.GetLength();
        uint[] yDigits = yBuffer.GetDigits();
        int yLength = yBuffer.GetLength();
        ulong xHigh = xDigits[xLength - 1];
        ulong xMiddle = xDigits[xLength - 2];
        ulong xLow = xDigits[xLength - 3];
        ulong yHigh, yMiddle, yLow;
        switch (xLength - yLength) {
        case 0:
            yHigh = yDigits[yLength - 1];
            yMiddle = yDigits[yLength - 2];
            yLow = yDigits[yLength - 3];
            break;
        case 1:
            yHigh = 0ul;
            yMiddle = yDigits[yLength - 1];
            yLow = yDigits[yLength - 2];
            break;
        case 2:
            yHigh = 0ul;
            yMiddle = 0ul;
            yLow = yDigits[yLength - 1];
            break;
        default:
            yHigh = 0ul;
            yMiddle = 0ul;
            yLow = 0ul;
            break;
        }
        int zeros = LeadingZeros((uint)xHigh);
        x = (xHigh << (32 + zeros) | xMiddle << zeros | xLow >> (32 - zeros)) >> 1;
        y = (yHigh << (32 + zeros) | yMiddle << zeros | yLow >> (32 - zeros)) >> 1;
    }
    /// <summary>
    /// Replaces the full numbers with x' = a·x − b·y and y' = d·y − c·x, computed word by word with
    /// signed carries that arithmetic shifts propagate. Only y's word count is processed, and both
    /// buffers are then truncated to that count, which clears x's higher words and recomputes both
    /// lengths.
    /// </summary>
    private static void ApplyLehmerStep(ref BigNumber xBuffer, ref BigNumber yBuffer, long a, long b, long c, long d) {
        uint[] x = xBuffer.GetDigits();
        uint[] y = yBuffer.GetDigits();
        int length = yBuffer.GetLength();
        long xCarry = 0L, yCarry = 0L;
        for (int index = 0; index < length; index++) {
            long xDigit = a * x[index] - b * y[index] + xCarry;
            long yDigit = d * y[index] - c * x[index] + yCarry;
            xCarry = xDigit >> 32;
            yCarry = yDigit >> 32;
            x[index] = (uint)xDigit;
            y[index] = (uint)yDigit;
        }
        xBuffer.Truncate(length);
        yBuffer.Truncate(length);
    }
    /// <summary>
    /// Computes value^power with no modulus, in a buffer sized by PowBound for a one-word base. A
    /// power of 0 returns a buffer holding 1.
    /// </summary>
    public static uint[] ModPowWordBase(uint value, uint power) {
        int size = PowBound(power, 1, 1);
        BigNumber valueBuffer = new BigNumber(size, value);
        return PowCore(power, ref valueBuffer);
    }
    /// <summary>
    /// Same as ModPowWordBase but with a multi-word base, whose word count feeds PowBound.
    /// </summary>
    public static uint[] ModPowWordExponent(uint[] value, uint power) {
        int size = PowBound(power, value.Length, 1);
        BigNumber valueBuffer = new BigNumber(size, value);
        return PowCore(power, ref valueBuffer);
    }
    /// <summary>
    /// Allocates the result, starting at 1, and a scratch buffer, both with the same capacity as
    /// value, then runs the square-and-multiply loop.
    /// </summary>
    private static uint[] PowCore(uint power, ref BigNumber value) {
        int size = value.GetCapacity();
        BigNumber result = new BigNumber(size, 1u);
        BigNumber temp = new BigNumber(size, 0u);
        PowCore(power, ref value, ref result, ref temp);
        return result.GetDigits();
    }
    /// <summary>
    /// Upper bound on the result's word count: every set bit adds the current length of value, and
    /// every squaring except the last doubles it. For example, power 5 (101b) with one-word value:
    /// result 1→2, value 1→2→4, result 2→6, giving 6. Overflow throws OverflowException through
    /// checked.
    /// </summary>
    private static int PowBound(uint power, int valueLength, int resultLength) {
        while (power != 0u) {
            if ((power & 1u) == 1u) {
                resultLength = checked (resultLength + valueLength);
            }
            if (power != 1u) {
                valueLength = checked (valueLength + valueLength);
            }
            power >>= 1;
        }
        return resultLength;
    }
    /// <summary>
    /// Right-to-left binary exponentiation. The squaring is skipped once power is 1, because its
    /// result would never be used.
    /// </summary>
    private static void PowCore(uint power, ref BigNumber value, ref BigNumber result, ref BigNumber temp) {
        while (power != 0u) {
            if ((power & 1u) == 1u) {
                result.Multiply(ref value, ref temp);
            }
            if (power != 1u) {
                value.Square(ref temp);
            }
            power >>= 1;
        }
    }
    /// <summary>
    /// Single-word modular power. value is not reduced first, but it is below 2^32 anyway, so every
    /// product fits in a ulong.
    /// </summary>
    public static uint ModPow32(uint value, uint power, uint modulus) {
        return ModPowCore(power, modulus, value, 1ul);
    }
    /// <summary>
    /// Reduces the multi-word base to one word with ModWord, then uses the single-word loop.
    /// </summary>
    public static uint ModPowArrayBase(uint[] value, uint power, uint modulus) {
        uint reduced = ModWord(value, modulus);
        return ModPowCore(power, modulus, reduced, 1ul);
    }
    public static uint ModPowWordModulusArray(uint value, uint[] power, uint modulus) {
        return ModPowCore(power, modulus, value, 1ul);
    }
    public static uint ModPowArrayModulus(uint[] value, uint[] power, uint modulus) {
        uint reduced = ModWord(value, modulus);
        return ModPowCore(power, modulus, reduced, 1ul);
    }
    /// <summary>
    /// Treats power as a little-endian word array. Every lower word is processed as a full 32 bits,
    /// squaring after each bit including leading zeros. The top word goes to the single-word
    /// overload, which stops at its highest set bit. An empty power array throws at power[-1].
    /// </summary>
    private static uint ModPowCore(uint[] power, uint modulus, ulong value, ulong result) {
        for (int index = 0; index < power.Length - 1; index++) {
            uint bits = power[index];
            for (int bit = 0; bit < 32; bit++) {
                if ((bits & 1u) == 1u) {
                    result = result * value % modulus;
                }
                value = value * value % modulus;
                bits >>= 1;
            }
        }
        return ModPowCore(power[power.Length - 1], modulus, value, result);
    }
    /// <summary>
    /// The final % modulus handles power 0 and modulus 1: for example, power 0 with modulus 1
    /// returns 1 % 1 = 0. A zero modulus throws DivideByZeroException.
    /// </summary>
    private static uint ModPowCore(uint power, uint modulus, ulong value, ulong result) {
        while (power != 0u) {
            if ((power & 1u) == 1u) {
                result = result * value % modulus;
            }
            if (power != 1u) {
                value = value * value % modulus;
            }
            power >>= 1;
        }
        return (uint)(result % modulus);
    }
    /// <summary>
    /// Single-word base raised to a one-word power modulo a multi-word modulus. Buffers hold twice
    /// the modulus width, which leaves room for a product of two reduced values.
    /// </summary>
    public static uint[] ModPowMontgomeryWord(uint value, uint power, uint[] modulus) {
        int size = modulus.Length + modulus.Length;
        BigNumber valueBuffer = new BigNumber(size, value);
        return ModPowCore(power, modulus, ref valueBuffer);
    }
    /// <summary>
    /// Calls Remainder only when value has more words than modulus, so that value starts no wider
    /// than modulus and its products fit in the 2·k-word buffers.
    /// </summary>
    public static uint[] ModPowReduced(uint[] value, uint power, uint[] modulus) {
        if (value.Length > modulus.Length) {
            value = Remainder(value, modulus);
        }
        int size = modulus.Length + modulus.Length;
        BigNumber valueBuffer = new BigNumber(size, value);
        return ModPowCore(power, modulus, ref valueBuffer);
    }
    /// <summary>
    /// Single-word base with a multi-word power and modulus. The buffers are sized as in the other
    /// modular variants.
    /// </summary>
    public static uint[] ModPowWordBaseArrayMod(uint value, uint[] power, uint[] modulus) {
        int size = modulus.Length + modulus.Length;
        BigNumber valueBuffer = new BigNumber(size, value);
        return ModPowCore(power, modulus, ref valueBuffer);
    }
    /// <summary>
    /// Multi-word base, power and modulus. A base wider than the modulus is first passed to
    /// Remainder. Despite the name, the choice between Barrett and direct reduction is made in
    /// ModPowCore.
    /// </summary>
    public static uint[] ModPowBarrett(uint[] value, uint[] power, uint[] modulus) {
        if (value.Length > modulus.Length) {
            value = Remainder(value, modulus);
        }
        int size = modulus.Length + modulus.Length;
        BigNumber valueBuffer = new BigNumber(size, value);
        return ModPowCore(power, modulus, ref valueBuffer);
    }
    /// <summary>
    /// Moduli shorter than reducerThreshold words are reduced directly with ReduceBy(modulus).
    /// Longer ones build one BarrettContext, whose precomputation is shared by every reduction in
    /// this call.
    /// </summary>
    private static uint[] ModPowCore(uint[] power, uint[] modulus, ref BigNumber value) {
        int size = value.GetCapacity();
        BigNumber result = new BigNumber(size, 1u);
        BigNumber temp = new BigNumber(size, 0u);
        if (modulus.Length < reducerThreshold) {
            ModPowCore(power, modulus, ref value, ref result, ref temp);
        } else {
            BarrettContext reducer = new BarrettContext(modulus);
            ModPowCore(power, ref reducer, ref value, ref result, ref temp);
        }
        return result.GetDigits();
    }
    /// <summary>
    /// Same dispatch as above for a one-word power.
    /// </summary>
    private static uint[] ModPowCore(uint power, uint[] modulus, ref BigNumber value) {
        int size = value.GetCapacity();
        BigNumber result = new BigNumber(size, 1u);
        BigNumber temp = new BigNumber(size, 0u);
        if (modulus.Length < reducerThreshold) {
            ModPowCore(power, modulus, ref value, ref result, ref temp);
        } else {
            BarrettContext reducer = new BarrettContext(modulus);
            ModPowCore(power, ref reducer, ref value, ref result, ref temp);
        }
        return result.GetDigits();
    }
    /// <summary>
    /// Multi-word power loop with direct reduction. It follows the bit order of the scalar
    /// ModPowCore, reducing after every Multiply and Square so the operands stay within the buffer
    /// capacity.
    /// </summary>
    private static void ModPowCore(uint[] power, uint[] modulus, ref BigNumber value, ref BigNumber result, ref BigNumber temp) {
        for (int index = 0; index < power.Length - 1; index++) {
            uint bits = power[index];
            for (int bit = 0; bit < 32; bit++) {
                if ((bits & 1u) == 1u) {
                    result.Multiply(ref value, ref temp);
                    result.ReduceBy(modulus);
                }
                value.Square(ref temp);
                value.ReduceBy(modulus);
                bits >>= 1;
            }
        }
        ModPowCore(power[power.Length - 1], modulus, ref value, ref result, ref temp);
    }
    /// <summary>
    /// Single-word power loop with direct reduction, skipping the final unused squaring.
    /// </summary>
    private static void ModPowCore(uint power, uint[] modulus, ref BigNumber value, ref BigNumber result, ref BigNumber temp) {
        while (power != 0u) {
            if ((power & 1u) == 1u) {
                result.Multiply(ref value, ref temp);
                result.ReduceBy(modulus);
            }
            if (power != 1u) {
                value.Square(ref temp);
                value.ReduceBy(modulus);
            }
            power >>= 1;
        }
    }
    /// <summary>
    /// Same bit walk as the direct version, but every reduction goes through the shared
    /// BarrettContext.
    /// </summary>
    private static void ModPowCore(uint[] power, ref BarrettContext reducer, ref BigNumber value, ref BigNumber result, ref BigNumber temp) {
        for (int index = 0; index < power.Length - 1; index++) {
            uint bits = power[index];
            for (int bit = 0; bit < 32; bit++) {
                if ((bits & 1u) == 1u) {
                    result.Multiply(ref value, ref temp);
                    result.ReduceBy(ref reducer);
                }
                value.Square(ref temp);
                value.ReduceBy(ref reducer);
                bits >>= 1;
            }
        }
        ModPowCore(power[power.Length - 1], ref reducer, ref value, ref result, ref temp);
    }
    /// <summary>
    /// Single-word power loop with Barrett reduction.
    /// </summary>
    private static void ModPowCore(uint power, ref BarrettContext reducer, ref BigNumber value, ref BigNumber result, ref BigNumber temp) {
        while (power != 0u) {
            if ((power & 1u) == 1u) {
                result.Multiply(ref value, ref temp);
                result.ReduceBy(ref reducer);
            }
            if (power != 1u) {
                value.Square(ref temp);
                value.ReduceBy(ref reducer);
            }
            power >>= 1;
        }
    }
    /// <summary>
    /// Returns the word count without high zero words. An all-zero or empty array gives 0.
    /// </summary>
    private static int ActualLength(uint[] value) {
        return ActualLength(value, value.Length);
    }
    private static int ActualLength(uint[] value, int length) {
        while (length > 0 && value[length - 1] == 0u) {
            length--;
        }
        return length;
    }
    /// <summary>
    /// Returns left * right, one word longer than left. Each step fits in a ulong: (2^32-1)^2 +
    /// (2^32-1) &lt; 2^64.
    /// </summary>
    public static uint[] MultiplyByWord(uint[] left, uint right) {
        uint[] result = new uint[left.Length + 1];
        ulong carry = 0ul;
        int index = 0;
        for (; index < left.Length; index++) {
            ulong digit = (ulong)left[index] * (ulong)right + carry;
            result[index] = (uint)digit;
            carry = digit >> 32;
        }
        result[index] = (uint)carry;
        return result;
    }
    /// <summary>
    /// Computes core −= left + right, requiring leftLength &gt;= rightLength. A digit can fall to
    /// about −2^33, so the signed shift may carry −2, and the borrow keeps moving into core's upper
    /// words until it clears or coreLength is reached.
    /// </summary>
    [SecuritySafeCritical]
    private static unsafe void SubtractCore(uint* left, int leftLength, uint* right, int rightLength, uint* core, int coreLength) {
        int index = 0;
        long carry = 0L;
        for (; index < rightLength; index++) {
            long digit = core[index] + carry - left[index] - right[index];
            core[index] = (uint)digit;
            carry = digit >> 32;
        }
        for (; index < leftLength; index++) {
            long digit = core[index] + carry - left[index];
            core[index] = (uint)digit;
            carry = digit >> 32;
        }
        for (; carry != 0L && index < coreLength; index++) {
            long digit = core[index] + carry;
            core[index] = (uint)digit;
            carry = digit >> 32;
        }
    }
    /// <summary>
    /// Sets the word-count thresholds once, before any member of the class is used.
    /// </summary>
    static MultiPrecisionMath() {
        reducerThreshold = 32;
        squareThreshold = 32;
        allocationThreshold = 256;
        multiplyThreshold = 32;
    }
    internal partial struct BigNumber {
        /// <summary>
        /// Fixed-capacity word buffer; only the low length words are significant. Every operation
        /// here keeps the words from length up to capacity zero.
        /// </summary>
        private uint[] bits;
        private int length;
        /// <summary>
        /// Capacity is size, which must be at least 1. A zero value gives length 0.
        /// </summary>
        public BigNumber(int size, uint value) {
            bits = new uint[size];
            bits[0] = value;
            length = value != 0u ? 1 : 0;
        }
        /// <summary>
        /// Copies only the significant words. size must be at least ActualLength(value), or
        /// Array.Copy throws.
        /// </summary>
        public BigNumber(int size, uint[] value) {
            bits = new uint[size];
            length = ActualLength(value);
            Array.Copy(value, 0, bits, 0, length);
        }
        /// <summary>
        /// The BarrettContext rewrites the words in place and returns the new significant length.
        /// </summary>
        public void ReduceBy(ref BarrettContext reducer) {
            length = reducer.Reduce(bits, length);
        }
        /// <summary>
        /// Clears the stale words above index 1 before storing, so the zero-above-length rule still
        /// holds. It needs a capacity of at least 2.
        /// </summary>
        public void SetUInt64(ulong value) {
            if (length > 2) {
                Array.Clear(bits, 2, length - 2);
            }
            uint low = (uint)value;
            uint high = (uint)(value >> 32);
            bits[0] = low;
            bits[1] = high;
            length = high != 0u ? 2 : low != 0u ? 1 : 0;
        }
        /// <summary>
        /// Same as SetUInt64 for a single word.
        /// </summary>
        public void SetUInt32(uint value) {
            if (length > 1) {
                Array.Clear(bits, 1, length - 1);
            }
            bits[0] = value;
            length = value != 0u ? 1 : 0;
        }
        /// <summary>
        /// Returns the internal array itself, including its zero high words, so changes made
        /// through it affect this value.
        /// </summary>
        public uint[] GetDigits() {
            return bits;
        }
        public int GetCapacity() {
            return bits.Length;
        }
        public int GetLength() {
            return length;
        }
        /// <summary>
        /// Drops words at and above maxLength, then finds the new length by scanning down from
        /// maxLength. That scan is correct only because words above the old length are already
        /// zero.
        /// </summary>
        public void Truncate(int maxLength) {
            if (length > maxLength) {
                Array.Clear(bits, maxLength, length - maxLength);
            }
            length = ActualLength(bits, maxLength);
        }
        /// <summary>
        /// Takes temp's array as the new storage after clearing the used words of the current one
        /// and handing it to temp. This way temp goes back to all zeros and the two buffers trade
        /// arrays without any new allocation.
        /// </summary>
        private void Apply(ref BigNumber temp, int maxLength) {
            Array.Clear(bits, 0, length);
            uint[] swap = temp.bits;
            temp.bits = bits;
            bits = swap;
            length = ActualLength(bits, maxLength);
        }
    }
    internal partial struct BarrettContext {
        /// <summary>
        /// Word count of modulus, k, sets the sizes below. The buffers are reused by every Reduce
        /// call on this context, and each call overwrites them.
        /// </summary>
        private readonly uint[] modulus;
        private readonly uint[] mu;
        private readonly uint[] quotientBuffer;
        private readonly uint[] productBuffer;
        private readonly int muLength;
        /// <summary>
        /// mu is the result of Divide applied to 2^(64·k), a scale array of 2k + 1 words with only
        /// its top word set, and the modulus.
        /// </summary>
        public BarrettContext(uint[] modulus) {
            uint[] scale = new uint[modulus.Length * 2 + 1];
            scale[scale.Length - 1] = 1u;
            this.modulus = modulus;
            mu = Divide(scale, modulus);
            muLength = ActualLength(mu);
            quotientBuffer = new uint[modulus.Length * 2 + 2];
            productBuffer = new uint[modulus.Length * 2 + 1];
        }
        /// <summary>
        /// Values shorter than the modulus are returned unchanged. Otherwise it multiplies by mu
        /// with a k − 1 word count, multiplies that by the modulus with a k + 1 word count, and
        /// passes the product to SubtractModulus, which gives the new length.
        /// </summary>
        public int Reduce(uint[] value, int length) {
            if (length < modulus.Length) {
                return length;
            }
            int quotientLength = DivideMultiply(value, length, mu, muLength, quotientBuffer, modulus.Length - 1);
            int productLength = DivideMultiply(quotientBuffer, quotientLength, modulus, modulus.Length, productBuffer, modulus.Length + 1);
            return SubtractModulus(value, length, productBuffer, productLength, modulus, modulus.Length + 1);
        }
    }
}
