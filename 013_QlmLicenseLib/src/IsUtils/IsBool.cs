/*
 * Models a three-state flag: false (-1), not set (0) and true (1). Bools and text convert to it,
 * and the & and | operators combine states so that false < not set < true.
 */
namespace IsUtils;

public class IsBool
{
    public static readonly IsBool IsNotSet = new IsBool(0);
    public static readonly IsBool IsFalse = new IsBool(-1);
    public static readonly IsBool IsTrue = new IsBool(1);

    protected int value;

    public IsBool(int value) => this.value = value;

    /// <summary>
    /// A false bool maps to the shared IsFalse instance and a true bool maps to IsTrue, so a bool
    /// never yields "not set".
    /// </summary>
    public static implicit operator IsBool(bool x) => (!x ? 0 : 1) == 0 ? IsFalse : IsTrue;

    /// <summary>
    /// Zero gives false and any other value gives its sign, so "not set" reads as false.
    /// </summary>
    public static explicit operator bool(IsBool x) => (x.value == 0 ? 0 : 1) == 0 ? false : x.value > 0;

    public static explicit operator int(IsBool x) => x.value;

    public static bool operator ==(IsBool x, IsBool y) => ReferenceEquals(x, y) || (x is not null && y is not null && x.value == y.value);

    public static bool operator !=(IsBool x, IsBool y) => !(x == y);

    /// <summary>
    /// Negating the value swaps true and false and keeps "not set" at 0.
    /// </summary>
    public static IsBool operator !(IsBool x) => new IsBool(-x.value);

    /// <summary>
    /// The smaller value wins, so false &amp; anything is false, and "not set" &amp; true is "not
    /// set".
    /// </summary>
    public static IsBool operator &(IsBool x, IsBool y) => new IsBool(x.value < y.value ? x.value : y.value);

    /// <summary>
    /// The larger value wins, so true | anything is true.
    /// </summary>
    public static IsBool operator |(IsBool x, IsBool y) => new IsBool(x.value > y.value ? x.value : y.value);

    public static bool operator true(IsBool x) => x.value > 0;

    public static bool operator false(IsBool x) => x.value < 0;

    public static implicit operator string(IsBool x) => x.value > 0 ? "true" : x.value < 0 ? "false" : "not set";

    public override bool Equals(object o)
    {
        try
        {
            // A non-IsBool argument makes the cast throw, and the catch turns that into false; a
            // null argument compares unequal to this instance.
            return this == (IsBool)o;
        }
        catch
        {
            return false;
        }
    }

    public override int GetHashCode() => value;

    /// <summary>
    /// The constructor accepts any int, but only -1, 0 and 1 have names here; any other value
    /// throws.
    /// </summary>
    public override string ToString() =>
        value switch
        {
            -1 => "false",
            0 => "not set",
            1 => "true",
            _ => throw new Exception("IsBool Error"),
        };

    /// <summary>
    /// Matching ignores case, so "TRUE" and "1" both give IsTrue; any other text, null included,
    /// gives IsNotSet.
    /// </summary>
    public static IsBool ConvertToIsBool(string val)
    {
        if (string.Compare(val, "1", true) == 0 || string.Compare(val, "True", true) == 0)
            return IsBool.IsTrue;

        if (string.Compare(val, "0", true) == 0 || string.Compare(val, "False", true) == 0)
            return IsBool.IsFalse;

        return IsBool.IsNotSet;
    }
}
