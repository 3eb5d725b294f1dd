internal static class DoubleBitUtils {
    public static void Decompose(double value, out int sign, out int exponent, out ulong mantissa, out bool isFinite) {
        System.Numerics.DoubleUlong bits;
        bits.UlongValue = 0ul;
        bits.DoubleValue = value;
        sign = 1 - ((int)(bits.UlongValue >> 62) & 2);
        mantissa = bits.UlongValue & 0xFFFFFFFFFFFFF;
        exponent = (int)(bits.UlongValue >> 52) & 0x7FF;
        if (exponent == 0) {
            isFinite = true;
            if (mantissa != 0) {
                exponent = -1074;
            }
            return;
        }
        else if (exponent == 2047) {
            isFinite = false;
            exponent = int.MaxValue;
            return;
        }
        isFinite = true;
        mantissa = mantissa | 0x10000000000000ul;
        exponent = exponent - 1075;
    }

    public static double Compose(int sign, int exponent, ulong mantissa) {
        System.Numerics.DoubleUlong bits;
        bits.DoubleValue = 0;
        if (mantissa == 0) {
            bits.UlongValue = (ulong)0;
        } else {
            int shift = CountLeadingZeros64(mantissa) - 11;
            if (shift < 0) {
                mantissa >>= -shift;
            } else {
                mantissa <<= shift;
            }
            exponent -= shift;
            exponent += 1075;
            if (exponent >= 2047) {
                bits.UlongValue = 0x7FF0000000000000ul;
            } else if (exponent <= 0) {
                exponent--;
                if (exponent < -52) {
                    bits.UlongValue = 0;
                } else {
                    bits.UlongValue = mantissa >> -exponent;
                }
            } else {
                bits.UlongValue = mantissa & 0xFFFFFFFFFFFFF | ((ulong)exponent << 52);
            }
        }
        if (sign < 0) {
            bits.UlongValue |= 0x8000000000000000ul;
        }
        return bits.DoubleValue;
    }

    public static void NegateWords(uint[] words) {
        if (words == null || words.Length == 0) {
            return;
        }
        words[0] = ~words[0] + 1;

        int index = 1;
        while (index < words.Length && words[index - 1] == 0) {
            words[index] = ~words[index] + 1;
            index++;
        }
        while (index < words.Length) {
            words[index] = ~words[index];
            index++;
        }
    }

    public static ulong CombineWords(uint high, uint low) {
        return ((ulong)high << 32) | low;
    }

    public static uint AbsoluteValue(int value) {
        uint mask = (uint)(value >> 31);
        return ((uint)value ^ mask) - mask;
    }

    public static uint RotateXor(uint value, uint mask) {
        return ((value << 7) | (value >> 25)) ^ mask;
    }

    public static int RotateXorSigned(int value, int mask) {
        return (int)RotateXor((uint)value, (uint)mask);
    }

    public static int CountLeadingZeros32(uint value) {
        if (value == 0) {
            return 32;
        }
        int count = 0;
        if ((value & 4294901760) == 0) {
            count += 16;
            value <<= 16;
        }
        if ((value & 4278190080) == 0) {
            count += 8;
            value <<= 8;
        }
        if ((value & 4026531840) == 0) {
            count += 4;
            value <<= 4;
        }
        if ((value & 3221225472) == 0) {
            count += 2;
            value <<= 2;
        }
        if ((value & 2147483648) == 0) {
            count += 1;
        }
        return count;
    }

    public static int CountLeadingZeros64(ulong value) {
        if ((value & 18446744069414584320) == 0) {
            return 32 + CountLeadingZeros32((uint)value);
        } else {
            return CountLeadingZeros32((uint)(value >> 32));
        }
    }
}
