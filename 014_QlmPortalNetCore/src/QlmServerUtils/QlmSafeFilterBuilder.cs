/*
 * Turns a free-text filter into an SQL fragment and adds every literal value to the supplied
 * DbCommand as a parameter instead of writing it into the text. Build first tokenizes the input
 * into words, bracketed identifiers, quoted strings, numbers and operators, and ends the list with
 * an End token. It then passes that list to FilterParser, a recursive-descent parser that moves
 * through it with one shared position. ParseOr calls ParseAnd, ParseAnd calls ParsePrimary, and
 * ParsePrimary handles a parenthesized group or falls through to ParseComparison; an optional
 * ParseOrderBy clause may follow. Malformed input raises ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace QlmServerUtils;

public static class QlmSafeFilterBuilder
{
    /// <summary>
    /// The pattern is built once from a resource string. It checks both bracketed identifiers in
    /// Tokenize and bare-word columns in ParseColumn.
    /// </summary>
    private static readonly Regex IdentifierPattern = new(ResourceStrings.GetString(136503));

    public static bool IsValidIdentifier(string identifier)
    {
        // The null-or-empty check runs first, so IsMatch never receives null and an empty name is
        // always invalid.
        return !string.IsNullOrEmpty(identifier) && IdentifierPattern.IsMatch(identifier);
    }

    public static string Build(string filter, System.Data.Common.DbCommand command)
    {
        // Null, empty or whitespace-only input returns an empty fragment and adds nothing to the
        // command.
        if (string.IsNullOrWhiteSpace(filter))
        {
            return string.Empty;
        }

        var tokens = Tokenize(filter);
        return new FilterParser(tokens, command).Parse();
    }

    /// <summary>
    /// One index moves left to right. Each branch consumes its characters and continues, and a
    /// character that fits no branch throws.
    /// </summary>
    private static List<Token> Tokenize(string text)
    {
        var tokens = new List<Token>();
        int i = 0;

        while (i < text.Length)
        {
            char c = text[i];
            if (char.IsWhiteSpace(c))
            {
                i++;
                continue;
            }

            // Inside quotes a doubled quote yields one quote, so 'O''Brien' becomes the String
            // token O'Brien. Reaching the end of input without a closing quote throws.
            if (c == '\'')
            {
                var sb = new System.Text.StringBuilder();
                bool closed = false;
                i++;
                while (i < text.Length)
                {
                    if (text[i] == '\'')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '\'')
                        {
                            sb.Append('\'');
                            i += 2;
                            continue;
                        }

                        closed = true;
                        i++;
                        break;
                    }

                    sb.Append(text[i]);
                    i++;
                }

                if (!closed)
                {
                    throw new ArgumentException(ResourceStrings.GetString(137958));
                }

                tokens.Add(new Token { Type = TokenType.String, Text = sb.ToString() });
                continue;
            }

            // A number starts with a digit, or with a minus sign directly followed by a digit.
            // Digits and dots are consumed without counting dots, so 1.2.3 becomes one Number
            // token; ParseValue then fails to parse it as a decimal and throws.
            if (char.IsDigit(c) || (c == '-' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
            {
                int start = i;
                i++;
                while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
                {
                    i++;
                }

                tokens.Add(new Token { Type = TokenType.Number, Text = text.Substring(start, i - start) });
                continue;
            }

            if (c == '[')
            {
                // The first ']' after the '[' ends the name. The brackets are left out of the
                // token text, and the name must match the pattern and contain no dot.
                int end = text.IndexOf(']', i + 1);
                if (end < 0)
                {
                    throw new ArgumentException(ResourceStrings.GetString(137937));
                }

                var identifier = text.Substring(i + 1, end - i - 1);
                if (!IsValidIdentifier(identifier) || identifier.IndexOf('.') >= 0)
                {
                    throw new ArgumentException(ResourceStrings.GetString(138374));
                }

                tokens.Add(new Token { Type = TokenType.Identifier, Text = identifier });
                i = end + 1;
                continue;
            }

            if (char.IsLetter(c) || c == '_')
            {
                int start = i;
                // Bare words may contain dots, so a.b becomes a single Word token. ParseColumn
                // accepts it only if IdentifierPattern matches.
                while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.'))
                {
                    i++;
                }

                tokens.Add(new Token { Type = TokenType.Word, Text = text.Substring(start, i - start) });
                continue;
            }

            // Two-character operators are checked before single characters so they stay whole
            // rather than splitting into two tokens. Substring runs only when at least two
            // characters remain.
            string operatorText = i + 1 < text.Length ? text.Substring(i, 2) : string.Empty;
            if (operatorText == ResourceStrings.GetString(138437) || operatorText == ResourceStrings.GetString(138273) || operatorText == ResourceStrings.GetString(138298) || operatorText == ResourceStrings.GetString(138269))
            {
                tokens.Add(new Token { Type = TokenType.Operator, Text = operatorText });
                i += 2;
                continue;
            }

            if (c == '>' || c == '<' || c == '=')
            {
                tokens.Add(new Token { Type = TokenType.Operator, Text = c.ToString() });
                i++;
                continue;
            }

            // Parentheses become Operator tokens, which lets ParsePrimary find them with
            // IsOperator.
            if (c == '(' || c == ')')
            {
                tokens.Add(new Token { Type = TokenType.Operator, Text = c.ToString() });
                i++;
                continue;
            }

            throw new ArgumentException(ResourceStrings.GetString(135316));
        }

        // The End sentinel is never consumed, because the parser advances only after matching a
        // non-End token. As a result Current always stays inside the list.
        tokens.Add(new Token { Type = TokenType.End, Text = string.Empty });
        return tokens;
    }

    private enum TokenType
    {
        Word,
        Identifier,
        String,
        Number,
        Operator,
        End
    }

    private sealed class Token
    {
        public TokenType Type;
        public string Text;
    }

    /// <summary>
    /// One instance is created per Build call. _position is the shared cursor that every Parse
    /// method advances, and _command collects the parameters as they are parsed.
    /// </summary>
    private sealed class FilterParser
    {
        private readonly List<Token> _tokens;
        private readonly System.Data.Common.DbCommand _command;
        private int _position;

        public FilterParser(List<Token> tokens, System.Data.Common.DbCommand command)
        {
            _tokens = tokens;
            _command = command;
        }

        private Token Current => _tokens[_position];

        public string Parse()
        {
            // An optional leading word is skipped. A filter that holds only this word produces an
            // empty result.
            if (IsWord(ResourceStrings.GetString(136565)))
            {
                _position++;
            }

            // termFilters receives at most one entry, so the separator passed to string.Join is
            // never inserted between conditions.
            var termFilters = new List<string>();
            if (Current.Type != TokenType.End)
            {
                if (!IsWord(ResourceStrings.GetString(136893)))
                {
                    termFilters.Add(ParseOr());
                }
            }

            string queryFilter = IsWord(ResourceStrings.GetString(136893)) ? ParseOrderBy() : string.Empty;
            // Any token left before End, for example a stray closing parenthesis, makes the whole
            // filter invalid.
            if (Current.Type != TokenType.End)
            {
                throw CreateSyntaxError();
            }

            var parts = new List<string>();
            if (termFilters.Count > 0)
            {
                parts.Add(ResourceStrings.GetString(131884) + string.Join(ResourceStrings.GetString(131849), termFilters));
            }

            if (queryFilter.Length > 0)
            {
                parts.Add(queryFilter);
            }

            return string.Join(ResourceStrings.GetString(133016), parts);
        }

        /// <summary>
        /// OR-level parsing binds looser than ParseAnd, so a OR b AND c groups b and c first. Only
        /// a list of two or more parts is wrapped in the resource delimiters.
        /// </summary>
        private string ParseOr()
        {
            var parts = new List<string> { ParseAnd() };
            while (IsWord(ResourceStrings.GetString(133066)))
            {
                _position++;
                parts.Add(ParseAnd());
            }

            return parts.Count == 1 ? parts[0] : ResourceStrings.GetString(145903) + string.Join(ResourceStrings.GetString(145901), parts) + ResourceStrings.GetString(145910);
        }

        /// <summary>
        /// Each ParseAnd operand is a ParsePrimary, so parenthesized groups can appear on either
        /// side.
        /// </summary>
        private string ParseAnd()
        {
            var parts = new List<string> { ParsePrimary() };
            while (IsWord(ResourceStrings.GetString(145908)))
            {
                _position++;
                parts.Add(ParsePrimary());
            }

            return parts.Count == 1 ? parts[0] : ResourceStrings.GetString(145912) + string.Join(ResourceStrings.GetString(145871), parts) + ResourceStrings.GetString(146045);
        }

        private string ParsePrimary()
        {
            // A group recurses into ParseOr and requires the closing operator token. The output
            // puts the same two parenthesis strings back around the inner text.
            if (IsOperator(ResourceStrings.GetString(145987)))
            {
                _position++;
                string inner = ParseOr();
                if (!IsOperator(ResourceStrings.GetString(146356)))
                {
                    throw CreateSyntaxError();
                }

                _position++;
                return ResourceStrings.GetString(145987) + inner + ResourceStrings.GetString(146356);
            }

            return ParseComparison();
        }

        private string ParseComparison()
        {
            // The column is parsed first. Three forms can follow: the 146291 word with an optional
            // 146263 and a required 146267, which yields a fixed suffix; a word-based operator; or
            // an Operator token.
            string left = ParseColumn();
            if (IsWord(ResourceStrings.GetString(146291)))
            {
                _position++;
                bool negated = false;
                if (IsWord(ResourceStrings.GetString(146263)))
                {
                    _position++;
                    negated = true;
                }

                ExpectWord(ResourceStrings.GetString(146267));
                return left + (negated ? ResourceStrings.GetString(146597) : ResourceStrings.GetString(146268));
            }

            string op;
            if (IsWord(ResourceStrings.GetString(146263)))
            {
                _position++;
                ExpectWord(ResourceStrings.GetString(146577));
                op = ResourceStrings.GetString(143905);
            }
            else if (IsWord(ResourceStrings.GetString(146577)))
            {
                _position++;
                op = ResourceStrings.GetString(146577);
            }
            else
            {
                // A non-operator token, or either of the two excluded operator texts, cannot start
                // a comparison and raises a syntax error.
                if (Current.Type != TokenType.Operator || Current.Text == ResourceStrings.GetString(145325) || Current.Text == ResourceStrings.GetString(141643))
                {
                    throw CreateSyntaxError();
                }

                op = Current.Text == ResourceStrings.GetString(142256) ? ResourceStrings.GetString(142270) : Current.Text;
                _position++;
                // When the operator is 139301 or 142270 and is followed by the 146267 word, the
                // result is the same suffix form as the 146291 branch and no parameter is created.
                if (IsWord(ResourceStrings.GetString(146267)) && (op == ResourceStrings.GetString(139301) || op == ResourceStrings.GetString(142270)))
                {
                    _position++;
                    return left + (op == ResourceStrings.GetString(139301) ? ResourceStrings.GetString(146268) : ResourceStrings.GetString(146597));
                }
            }

            // The name is a prefix plus the current parameter count, formatted invariantly. With
            // two parameters already on the command, the next one gets suffix 2. The value itself
            // is never concatenated into the SQL.
            string paramName = ResourceStrings.GetString(139307) + _command.Parameters.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);
            AddParameter(paramName, ParseValue());
            return string.Concat(left, ResourceStrings.GetString(139310), op, ResourceStrings.GetString(139310), paramName);
        }

        private string ParseOrderBy()
        {
            // Two required words open the clause, then a column and an optional direction word.
            // The numbers from ParseLong are written into the text itself rather than added as
            // parameters.
            ExpectWord(ResourceStrings.GetString(140017));
            ExpectWord(ResourceStrings.GetString(140371));
            var builder = new System.Text.StringBuilder(ResourceStrings.GetString(140357));
            builder.Append(ParseColumn());
            if (IsWord(ResourceStrings.GetString(139981)))
            {
                _position++;
                builder.Append(ResourceStrings.GetString(140374));
            }
            else if (IsWord(ResourceStrings.GetString(140379)))
            {
                _position++;
                builder.Append(ResourceStrings.GetString(140380));
            }

            if (IsWord(ResourceStrings.GetString(140712)))
            {
                _position++;
                builder.Append(ResourceStrings.GetString(140677)).Append(ParseLong().ToString(System.Globalization.CultureInfo.InvariantCulture));
                ExpectWord(ResourceStrings.GetString(140729));
                builder.Append(ResourceStrings.GetString(140659));
                // This nested part is allowed only after the first numeric part. It needs its own
                // words on both sides of a second ParseLong.
                if (IsWord(ResourceStrings.GetString(140727)))
                {
                    _position++;
                    ExpectWord(ResourceStrings.GetString(140963));
                    builder.Append(ResourceStrings.GetString(140621)).Append(ParseLong().ToString(System.Globalization.CultureInfo.InvariantCulture));
                    ExpectWord(ResourceStrings.GetString(140729));
                    ExpectWord(ResourceStrings.GetString(140638));
                    builder.Append(ResourceStrings.GetString(140964));
                }
            }

            return builder.ToString();
        }

        private object ParseValue()
        {
            // A String token is returned as written, with its quotes already removed. A Number
            // token is parsed as a decimal with the invariant culture, so 1.5 reads the same in
            // every locale.
            if (Current.Type == TokenType.String)
            {
                return _tokens[_position++].Text;
            }

            if (Current.Type == TokenType.Number && decimal.TryParse(Current.Text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimal number))
            {
                _position++;
                return number;
            }

            throw CreateSyntaxError();
        }

        private void AddParameter(string name, object value)
        {
            // CreateParameter comes from the command itself, so the parameter type matches the
            // command's provider.
            var parameter = _command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            _command.Parameters.Add(parameter);
        }

        private bool IsOperator(string op)
        {
            return Current.Type == TokenType.Operator ? Current.Text == op : false;
        }

        private bool IsWord(string word)
        {
            // The comparison is ordinal and ignores case. Only Word tokens match, so a quoted
            // string or a bracketed identifier with the same text never counts as a keyword.
            return Current.Type == TokenType.Word && string.Equals(Current.Text, word, System.StringComparison.OrdinalIgnoreCase);
        }

        private void ExpectWord(string word)
        {
            if (!IsWord(word))
            {
                throw CreateSyntaxError();
            }

            _position++;
        }

        private string ParseColumn()
        {
            // Bracketed identifiers were already validated in Tokenize and are only wrapped in
            // resource delimiters here. A bare word must pass IsValidIdentifier and is returned
            // unquoted.
            if (Current.Type == TokenType.Identifier)
            {
                var name = ResourceStrings.GetString(153799) + _tokens[_position++].Text + ResourceStrings.GetString(153806);
                return name;
            }

            if (Current.Type != TokenType.Word || !IsValidIdentifier(Current.Text))
            {
                throw CreateSyntaxError();
            }

            var unquoted = _tokens[_position++].Text;
            return unquoted;
        }

        private long ParseLong()
        {
            // NumberStyles.None rejects a sign or a decimal point, so -1 and 2.5 both fail. A
            // value above long.MaxValue also fails TryParse and raises a syntax error.
            if (Current.Type == TokenType.Number && long.TryParse(Current.Text, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out long value) && value >= 0)
            {
                _position++;
                return value;
            }

            throw CreateSyntaxError();
        }

        /// <summary>
        /// Every parser error uses one message. The exception is returned, so callers write throw
        /// CreateSyntaxError() and the compiler sees that the branch ends there.
        /// </summary>
        private System.ArgumentException CreateSyntaxError()
        {
            return new System.ArgumentException(ResourceStrings.GetString(153654));
        }
    }
}
