// Stand-in for DevExpress.Data (not served by NuGet): the filter criteria that part 014's grids and filter builder
// pass around. CriteriaOperator.Parse reads the text form the pages write ("[Field] = ?", "[A] = 'x' And [B] > 3",
// "Contains([Field], 'text')"); Fit tests a row (DataRow, dictionary or object) against the criteria.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DevExpress.Blazor;

namespace DevExpress.Data.Filtering
{
    public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, Like }
    public enum GroupOperatorType { And, Or }
    public enum FunctionOperatorType { Contains, StartsWith, EndsWith, IsNullOrEmpty }

    public abstract class CriteriaOperator
    {
        public static CriteriaOperator Parse(string text, params object[] parameters)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            return new CriteriaParser(text, parameters).ParseAll();
        }

        public static CriteriaOperator And(params CriteriaOperator[] operands) => GroupOperator.Combine(GroupOperatorType.And, operands);
        public static CriteriaOperator Or(params CriteriaOperator[] operands) => GroupOperator.Combine(GroupOperatorType.Or, operands);

        public abstract object Evaluate(object row);
        public bool Fit(object row) => Evaluate(row) is bool b && b;
        public static string ToString(CriteriaOperator criteria) => criteria?.ToString();
    }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; set; }
        public override object Evaluate(object row) => DataValues.Get(row, PropertyName);
        public override string ToString() => "[" + PropertyName + "]";
    }

    public class OperandValue : CriteriaOperator
    {
        public OperandValue(object value) { Value = value; }
        public object Value { get; set; }
        public override object Evaluate(object row) => Value;
        public override string ToString() => Value == null ? "null" : Value is string s ? "'" + s.Replace("'", "''") + "'" : Value is DateTime d ? "#" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "#" : Convert.ToString(Value, CultureInfo.InvariantCulture);
    }

    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator(CriteriaOperator left, CriteriaOperator right, BinaryOperatorType type) { LeftOperand = left; RightOperand = right; OperatorType = type; }
        public BinaryOperator(string propertyName, object value, BinaryOperatorType type = BinaryOperatorType.Equal) : this(new OperandProperty(propertyName), new OperandValue(value), type) { }
        public CriteriaOperator LeftOperand { get; set; }
        public CriteriaOperator RightOperand { get; set; }
        public BinaryOperatorType OperatorType { get; set; }

        public override object Evaluate(object row)
        {
            object l = LeftOperand?.Evaluate(row), r = RightOperand?.Evaluate(row);
            if (OperatorType == BinaryOperatorType.Like)
                return l != null && r != null && System.Text.RegularExpressions.Regex.IsMatch(l.ToString(), "^" + System.Text.RegularExpressions.Regex.Escape(r.ToString()).Replace("%", ".*").Replace("_", ".") + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if ((l == null || r == null) && OperatorType != BinaryOperatorType.Equal && OperatorType != BinaryOperatorType.NotEqual) return false;
            int c = Compare(l, r);
            switch (OperatorType)
            {
                case BinaryOperatorType.Equal: return c == 0;
                case BinaryOperatorType.NotEqual: return c != 0;
                case BinaryOperatorType.Greater: return c > 0;
                case BinaryOperatorType.Less: return c < 0;
                case BinaryOperatorType.GreaterOrEqual: return c >= 0;
                default: return c <= 0;
            }
        }

        internal static int Compare(object l, object r)
        {
            if (l == null || r == null) return l == null && r == null ? 0 : (l == null ? -1 : 1);
            if ((r is decimal || r is double) && (l is int || l is long)) l = Convert.ChangeType(l, r.GetType(), CultureInfo.InvariantCulture);
            if (l is IComparable && l.GetType() != r.GetType())
            {
                try { r = Convert.ChangeType(r, l.GetType(), CultureInfo.InvariantCulture); }
                catch (Exception) { return string.Compare(l.ToString(), r.ToString(), StringComparison.OrdinalIgnoreCase); }
            }
            if (l is string ls) return string.Compare(ls, (string)r, StringComparison.OrdinalIgnoreCase);
            return l is IComparable cl ? cl.CompareTo(r) : (Equals(l, r) ? 0 : 1);
        }

        private static readonly Dictionary<BinaryOperatorType, string> Symbols = new Dictionary<BinaryOperatorType, string>
        {
            [BinaryOperatorType.Equal] = "=", [BinaryOperatorType.NotEqual] = "<>", [BinaryOperatorType.Greater] = ">",
            [BinaryOperatorType.Less] = "<", [BinaryOperatorType.GreaterOrEqual] = ">=", [BinaryOperatorType.LessOrEqual] = "<=",
            [BinaryOperatorType.Like] = "Like",
        };
        internal static readonly Dictionary<string, BinaryOperatorType> Types = Symbols.ToDictionary(p => p.Value.ToLowerInvariant(), p => p.Key);
        public override string ToString() => LeftOperand + " " + Symbols[OperatorType] + " " + RightOperand;
    }

    public class GroupOperator : CriteriaOperator
    {
        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands) { OperatorType = type; Operands = operands.Where(o => !ReferenceEquals(o, null)).ToList(); }
        public GroupOperator(params CriteriaOperator[] operands) : this(GroupOperatorType.And, operands) { }
        public GroupOperatorType OperatorType { get; set; }
        public List<CriteriaOperator> Operands { get; }

        public static CriteriaOperator Combine(GroupOperatorType type, params CriteriaOperator[] operands)
        {
            var list = operands.Where(o => !ReferenceEquals(o, null)).ToArray();
            return list.Length == 0 ? null : list.Length == 1 ? list[0] : new GroupOperator(type, list);
        }

        public override object Evaluate(object row) => OperatorType == GroupOperatorType.And ? Operands.All(o => o.Fit(row)) : Operands.Any(o => o.Fit(row));
        public override string ToString() => string.Join(" " + OperatorType + " ", Operands.Select(o => o is GroupOperator ? "(" + o + ")" : o.ToString()));
    }

    public class FunctionOperator : CriteriaOperator
    {
        public FunctionOperator(FunctionOperatorType type, params CriteriaOperator[] operands) { OperatorType = type; Operands = operands.ToList(); }
        public FunctionOperatorType OperatorType { get; set; }
        public List<CriteriaOperator> Operands { get; }

        public override object Evaluate(object row)
        {
            string a = Convert.ToString(Operands.ElementAtOrDefault(0)?.Evaluate(row), CultureInfo.InvariantCulture) ?? "";
            string b = Convert.ToString(Operands.ElementAtOrDefault(1)?.Evaluate(row), CultureInfo.InvariantCulture) ?? "";
            switch (OperatorType)
            {
                case FunctionOperatorType.Contains: return a.IndexOf(b, StringComparison.OrdinalIgnoreCase) >= 0;
                case FunctionOperatorType.StartsWith: return a.StartsWith(b, StringComparison.OrdinalIgnoreCase);
                case FunctionOperatorType.EndsWith: return a.EndsWith(b, StringComparison.OrdinalIgnoreCase);
                default: return a.Length == 0;
            }
        }

        public override string ToString() => OperatorType + "(" + string.Join(", ", Operands) + ")";
    }

    public class UnaryNotOperator : CriteriaOperator
    {
        public UnaryNotOperator(CriteriaOperator operand) { Operand = operand; }
        public CriteriaOperator Operand { get; }
        public override object Evaluate(object row) => !Operand.Fit(row);
        public override string ToString() => "Not (" + Operand + ")";
    }

    /// <summary>Reads the criteria text: operands ([Field], 'text', numbers, ?, null), comparisons, functions,
    /// Not, And, Or and parentheses.</summary>
    internal sealed class CriteriaParser
    {
        private readonly string text;
        private readonly object[] parameters;
        private int pos, nextParameter;

        public CriteriaParser(string text, object[] parameters) { this.text = text; this.parameters = parameters ?? Array.Empty<object>(); }

        public CriteriaOperator ParseAll()
        {
            CriteriaOperator result = ParseOr();
            SkipSpace();
            if (pos < text.Length) throw new FormatException("Unexpected text in criteria at " + pos + ": " + text.Substring(pos));
            return result;
        }

        private CriteriaOperator ParseOr()
        {
            var list = new List<CriteriaOperator> { ParseAnd() };
            while (Keyword("or")) list.Add(ParseAnd());
            return list.Count == 1 ? list[0] : new GroupOperator(GroupOperatorType.Or, list.ToArray());
        }

        private CriteriaOperator ParseAnd()
        {
            var list = new List<CriteriaOperator> { ParseNot() };
            while (Keyword("and")) list.Add(ParseNot());
            return list.Count == 1 ? list[0] : new GroupOperator(GroupOperatorType.And, list.ToArray());
        }

        private CriteriaOperator ParseNot() => Keyword("not") ? new UnaryNotOperator(ParseNot()) : ParseComparison();

        private CriteriaOperator ParseComparison()
        {
            CriteriaOperator left = ParseOperand();
            SkipSpace();
            foreach (string op in new[] { "<>", "!=", ">=", "<=", "==", "=", ">", "<" })
                if (string.CompareOrdinal(text, pos, op, 0, op.Length) == 0)
                {
                    pos += op.Length;
                    string key = op == "!=" ? "<>" : op == "==" ? "=" : op;
                    return new BinaryOperator(left, ParseOperand(), BinaryOperator.Types[key]);
                }
            if (Keyword("like")) return new BinaryOperator(left, ParseOperand(), BinaryOperatorType.Like);
            return left;
        }

        private CriteriaOperator ParseOperand()
        {
            SkipSpace();
            if (pos >= text.Length) throw new FormatException("Criteria ends early: " + text);
            char c = text[pos];
            if (c == '(') { pos++; CriteriaOperator inner = ParseOr(); Expect(')'); return inner; }
            if (c == '[') { int end = text.IndexOf(']', pos); if (end < 0) throw new FormatException("Unclosed [ in criteria"); string name = text.Substring(pos + 1, end - pos - 1); pos = end + 1; return new OperandProperty(name); }
            if (c == '?') { pos++; return new OperandValue(nextParameter < parameters.Length ? parameters[nextParameter++] : null); }
            if (c == '\'' || c == '"') return new OperandValue(ReadString(c));
            if (c == '#') { int end = text.IndexOf('#', pos + 1); string d = text.Substring(pos + 1, end - pos - 1); pos = end + 1; return new OperandValue(DateTime.Parse(d, CultureInfo.InvariantCulture)); }
            if (char.IsDigit(c) || c == '-') { int start = pos++; while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.')) pos++; string n = text.Substring(start, pos - start); return new OperandValue(n.Contains('.') ? (object)decimal.Parse(n, CultureInfo.InvariantCulture) : long.Parse(n, CultureInfo.InvariantCulture)); }
            if (char.IsLetter(c))
            {
                int start = pos; while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_')) pos++;
                string word = text.Substring(start, pos - start);
                if (word.Equals("null", StringComparison.OrdinalIgnoreCase)) return new OperandValue(null);
                if (word.Equals("true", StringComparison.OrdinalIgnoreCase) || word.Equals("false", StringComparison.OrdinalIgnoreCase)) return new OperandValue(bool.Parse(word));
                SkipSpace();
                if (pos < text.Length && text[pos] == '(' && Enum.TryParse(word, true, out FunctionOperatorType f))
                {
                    pos++;
                    var args = new List<CriteriaOperator>();
                    SkipSpace();
                    if (text[pos] != ')') { args.Add(ParseOr()); SkipSpace(); while (text[pos] == ',') { pos++; args.Add(ParseOr()); SkipSpace(); } }
                    Expect(')');
                    return new FunctionOperator(f, args.ToArray());
                }
                return new OperandProperty(word);
            }
            throw new FormatException("Unexpected '" + c + "' in criteria at " + pos);
        }

        private string ReadString(char quote)
        {
            var sb = new StringBuilder();
            pos++;
            while (pos < text.Length)
            {
                if (text[pos] == quote) { if (pos + 1 < text.Length && text[pos + 1] == quote) { sb.Append(quote); pos += 2; continue; } pos++; return sb.ToString(); }
                sb.Append(text[pos++]);
            }
            throw new FormatException("Unclosed string in criteria");
        }

        private bool Keyword(string word)
        {
            SkipSpace();
            if (pos + word.Length <= text.Length && string.Compare(text, pos, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0
                && (pos + word.Length == text.Length || !char.IsLetterOrDigit(text[pos + word.Length])))
            { pos += word.Length; return true; }
            return false;
        }

        private void Expect(char c) { SkipSpace(); if (pos >= text.Length || text[pos] != c) throw new FormatException("Expected '" + c + "' in criteria"); pos++; }
        private void SkipSpace() { while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++; }
    }
}
