/*
 * Turns a small text filter language into a SQL fragment made of an optional WHERE condition and
 * an optional ORDER BY clause, and attaches every literal value to the given DbCommand as a
 * parameter. Build first tokenizes the whole string, then a recursive-descent parser walks the
 * token list through a shared position index. The parser emits SQL text for identifiers and
 * operators and a parameter placeholder for each quoted string or number. Input outside the
 * accepted grammar raises ArgumentException. Parameters added before such an exception stay on the
 * command.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace QlmServerUtils
{
    /// <summary>
    /// Builds SQL WHERE fragments from a constrained filter DSL and binds user input.
    /// Unsupported syntax is rejected instead of being concatenated into SQL.
    /// </summary>
    public static class QlmSafeFilterBuilder
    {
        /// <summary>
        /// The first character must be an ASCII letter or underscore, and the rest letters, digits
        /// or underscores, so "Email_2" matches while "2Email" and "a.b" do not.
        /// </summary>
        private static readonly Regex IdentifierPattern = new Regex("^" + "[" + "A-Za-z_" + "]" + "[" + "A-Za-z0-9_" + "]" + "*$");

        public static bool IsValidIdentifier(string identifier)
        {
            // The whitespace check runs first because Regex.IsMatch throws on a null input.
            return !string.IsNullOrWhiteSpace(identifier) && IdentifierPattern.IsMatch(identifier);
        }

        /// <summary>
        /// A blank filter returns an empty string without touching the command. Otherwise the
        /// result starts with "WHERE " or "ORDER BY ", or is empty, as for the filter "DISTINCT"
        /// alone.
        /// </summary>
        public static string Build(string filter, DbCommand command)
        {
            return string.IsNullOrWhiteSpace(filter) ? string.Empty : new FilterParser(Tokenize(filter), command).ParseExpression();
        }

        private enum TokenType
        {
            Word = 0,
            Identifier = 1,
            String = 2,
            Number = 3,
            Operator = 4,
            End = 5
        }

        private sealed class Token
        {
            public TokenType Kind;
            public string Text;
        }

        /// <summary>
        /// Makes a single pass over the characters. Each branch advances index and continues, and
        /// any character no branch accepts throws. A trailing End token is appended so the parser
        /// can read its current token without bounds checks.
        /// </summary>
        private static List<Token> Tokenize(string input)
        {
            bool closed;
            List<Token> tokens = new List<Token>();
            int index = 0;
            while (index < input.Length)
            {
                char current = input[index];
                if (char.IsWhiteSpace(current))
                {
                    index++;
                    continue;
                }

                // Inside quotes a doubled quote stands for one quote and everything else,
                // whitespace included, is kept verbatim, so 'O''Brien' yields the text O'Brien.
                if (current == '\'')
                {
                    StringBuilder value = new StringBuilder();
                    closed = false;
                    index++;
                    while (index < input.Length)
                    {
                        if (input[index] == '\'')
                        {
                            if (index + 1 < input.Length && input[index + 1] == '\'')
                            {
                                value.Append('\'');
                                index += 2;
                                continue;
                            }

                            closed = true;
                            index++;
                            break;
                        }

                        value.Append(input[index]);
                        index++;
                    }

                    if (!closed)
                    {
                        throw new ArgumentException("A filter contains an unterminated quoted value.");
                    }

                    tokens.Add(new Token { Kind = TokenType.String, Text = value.ToString() });
                    continue;
                }

                // A minus counts as a sign only when a digit follows it; otherwise it reaches the
                // unsupported-syntax error. Digits and dots are consumed freely, so "1.2.3"
                // becomes one token that later fails decimal parsing.
                if (char.IsDigit(current) || (current == '-' && index + 1 < input.Length && char.IsDigit(input[index + 1])))
                {
                    int start = index;
                    index++;
                    while (index < input.Length && (char.IsDigit(input[index]) || input[index] == '.'))
                    {
                        index++;
                    }

                    tokens.Add(new Token { Kind = TokenType.Number, Text = input.Substring(start, index - start) });
                    continue;
                }

                // The bracket contents must pass the identifier rule, so "[Order Date]" is
                // rejected for its space. The brackets are dropped here and added back by
                // ParseIdentifier.
                if (current == '[')
                {
                    int end = input.IndexOf(']', index + 1);
                    if (end < 0)
                    {
                        throw new ArgumentException("A filter contains an unterminated identifier.");
                    }

                    string name = input.Substring(index + 1, end - index - 1);
                    if (!IsValidIdentifier(name) || name.IndexOf('.') >= 0)
                    {
                        throw new ArgumentException("A filter contains an invalid identifier.");
                    }

                    tokens.Add(new Token { Kind = TokenType.Identifier, Text = name });
                    index = end + 1;
                    continue;
                }

                // Dots are allowed here, so "dbo.Users" is a single Word. It can still act as a
                // keyword, but ParseIdentifier rejects it as a column name.
                if (char.IsLetter(current) || current == '_')
                {
                    int start = index;
                    while (index < input.Length && (char.IsLetterOrDigit(input[index]) || input[index] == '_' || input[index] == '.'))
                    {
                        index++;
                    }

                    tokens.Add(new Token { Kind = TokenType.Word, Text = input.Substring(start, index - start) });
                    continue;
                }

                // Two-character operators are checked before single ones so that "<=" is not split
                // into "<" and "=". At the last character the pair is empty and cannot match.
                string pair = index + 1 < input.Length ? input.Substring(index, 2) : string.Empty;
                if (pair == "<>" || pair == "<=" || pair == ">=" || pair == "!=")
                {
                    tokens.Add(new Token { Kind = TokenType.Operator, Text = pair });
                    index += 2;
                    continue;
                }

                if (current == '=' || current == '<' || current == '>')
                {
                    tokens.Add(new Token { Kind = TokenType.Operator, Text = current.ToString() });
                    index++;
                    continue;
                }

                if (current == '(' || current == ')')
                {
                    tokens.Add(new Token { Kind = TokenType.Operator, Text = current.ToString() });
                    index++;
                    continue;
                }

                throw new ArgumentException("A filter contains unsupported syntax.");
            }

            tokens.Add(new Token { Kind = TokenType.End, Text = string.Empty });
            return tokens;
        }

        /// <summary>
        /// Holds the token list and the command, and every Parse method consumes tokens starting at
        /// position. OR has the lowest precedence, then AND, then parenthesised groups and
        /// comparisons.
        /// </summary>
        private sealed class FilterParser
        {
            private readonly List<Token> tokens;
            private readonly DbCommand command;

            private int position;

            public FilterParser(List<Token> tokens, DbCommand command)
            {
                this.tokens = tokens;
                this.command = command;
            }

            private Token Current => tokens[position];

            public string ParseExpression()
            {
                const string OrderKeyword = "ORDER";

                if (IsKeyword("DISTINCT"))
                {
                    position++;
                }

                List<string> conditions = new List<string>();
                if (Current.Kind != TokenType.End && !IsKeyword(OrderKeyword))
                {
                    conditions.Add(ParseOr());
                }

                string orderBy = IsKeyword(OrderKeyword) ? ParseOrderBy() : string.Empty;

                if (Current.Kind != TokenType.End)
                {
                    throw SyntaxError();
                }

                List<string> parts = new List<string>();
                if (conditions.Count > 0)
                {
                    parts.Add("WHERE " + string.Join(" AND ", conditions));
                }

                if (orderBy.Length > 0)
                {
                    parts.Add(orderBy);
                }

                return string.Join(" ", parts);
            }

            private string ParseAnd()
            {
                List<string> terms = new List<string> { ParsePrimary() };
                while (IsKeyword("AND"))
                {
                    position++;
                    terms.Add(ParsePrimary());
                }

                return terms.Count == 1 ? terms[0] : ("(" + string.Join(" AND ", terms) + ")");
            }

            private string ParseOr()
            {
                List<string> terms = new List<string> { ParseAnd() };
                while (IsKeyword("OR"))
                {
                    position++;
                    terms.Add(ParseAnd());
                }

                return terms.Count == 1 ? terms[0] : ("(" + string.Join(" OR ", terms) + ")");
            }

            /// <summary>
            /// A parenthesised group recurses into ParseOr and gets its own parentheses, in
            /// addition to any that ParseOr added for several terms.
            /// </summary>
            private string ParsePrimary()
            {
                if (IsOperator("("))
                {
                    position++;
                    string inner = ParseOr();
                    if (!IsOperator(")"))
                    {
                        throw SyntaxError();
                    }

                    position++;
                    return "(" + inner + ")";
                }

                return ParseComparison();
            }

            /// <summary>
            /// Accepts three shapes: IS [NOT] NULL, [NOT] LIKE followed by a value, and an operator
            /// followed by a value. The identifier always comes first.
            /// </summary>
            private string ParseComparison()
            {
                string comparison = null;
                string identifier = ParseIdentifier();
                if (IsKeyword("IS"))
                {
                    position++;
                    bool negated = false;
                    if (IsKeyword("NOT"))
                    {
                        position++;
                        negated = true;
                    }

                    Expect("NULL");
                    return identifier + (negated ? " IS NOT NULL" : " IS NULL");
                }

                if (IsKeyword("NOT"))
                {
                    position++;
                    Expect("LIKE");
                    comparison = "NOT LIKE";
                }
                else if (IsKeyword("LIKE"))
                {
                    position++;
                    comparison = "LIKE";
                }
                else
                {
                    // Parentheses are stored as Operator tokens, so they must be excluded
                    // explicitly here.
                    if (Current.Kind != TokenType.Operator || Current.Text == "(" || Current.Text == ")")
                    {
                        throw SyntaxError();
                    }

                    comparison = Current.Text == "!=" ? "<>" : Current.Text;
                    position++;
                    // "= NULL" and "<> NULL" are rewritten to IS NULL and IS NOT NULL. With any
                    // other operator, NULL reaches ParseValue, which rejects it as a Word.
                    if (IsKeyword("NULL") && (comparison == "=" || comparison == "<>"))
                    {
                        position++;
                        return identifier + (comparison == "=" ? " IS NULL" : " IS NOT NULL");
                    }
                }

                // The name is taken from the current parameter count before the new parameter is
                // added. Successive comparisons therefore get @p0, @p1 and so on, and a command
                // that already holds three parameters starts at @p3.
                string parameterName = "@p" + command.Parameters.Count.ToString(CultureInfo.InvariantCulture);
                AddParameter(parameterName, ParseValue());
                return identifier + " " + comparison + " " + parameterName;
            }

            /// <summary>
            /// Takes a single column with an optional ASC or DESC. FETCH NEXT is recognised only
            /// after OFFSET. The counts are written from the parsed long rather than the raw text,
            /// as in "ORDER BY [Id] OFFSET 10 ROWS FETCH NEXT 5 ROWS ONLY".
            /// </summary>
            private string ParseOrderBy()
            {
                Expect("ORDER");
                Expect("BY");
                StringBuilder clause = new StringBuilder("ORDER BY ");
                clause.Append(ParseIdentifier());
                if (IsKeyword("DESC"))
                {
                    position++;
                    clause.Append(" DESC");
                }
                else if (IsKeyword("ASC"))
                {
                    position++;
                    clause.Append(" ASC");
                }

                if (IsKeyword("OFFSET"))
                {
                    position++;
                    clause.Append(" OFFSET ").Append(ParseNonNegativeInteger().ToString(CultureInfo.InvariantCulture));
                    Expect("ROWS");
                    clause.Append(" ROWS");
                    if (IsKeyword("FETCH"))
                    {
                        position++;
                        Expect("NEXT");
                        clause.Append(" FETCH NEXT ").Append(ParseNonNegativeInteger().ToString(CultureInfo.InvariantCulture));
                        Expect("ROWS");
                        Expect("ONLY");
                        clause.Append(" ROWS ONLY");
                    }
                }

                return clause.ToString();
            }

            /// <summary>
            /// Quoted text is bound as a string and numbers as decimal. The invariant culture makes
            /// "1.5" parse with a dot whatever the server culture. Any Word, such as NULL or TRUE,
            /// is rejected.
            /// </summary>
            private object ParseValue()
            {
                if (Current.Kind == TokenType.String)
                {
                    return tokens[position++].Text;
                }

                decimal number;
                if (Current.Kind == TokenType.Number)
                {
                    if (!decimal.TryParse(Current.Text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                    {
                        throw SyntaxError();
                    }

                    position++;
                    return number;
                }

                throw SyntaxError();
            }

            private void AddParameter(string name, object value)
            {
                // The parameter is created through the command itself, so it matches the command's
                // provider. It is added to the collection immediately.
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = name;
                parameter.Value = value;
                command.Parameters.Add(parameter);
            }

            private bool IsOperator(string text)
            {
                return Current.Kind == TokenType.Operator && Current.Text == text;
            }

            private bool IsKeyword(string keyword)
            {
                // Matching is ordinal and ignores case, so "and" works as AND. Only Word tokens
                // qualify, so a quoted 'AND' is never a keyword.
                return Current.Kind == TokenType.Word && Current.Text.Equals(keyword, StringComparison.OrdinalIgnoreCase);
            }

            private void Expect(string keyword)
            {
                if (!IsKeyword(keyword))
                {
                    throw SyntaxError();
                }

                position++;
            }

            /// <summary>
            /// A bracketed name is re-emitted in brackets. A bare Word is emitted as is, but only
            /// if it passes the identifier rule.
            /// </summary>
            private string ParseIdentifier()
            {
                if (Current.Kind == TokenType.Identifier)
                {
                    return "[" + tokens[position++].Text + "]";
                }

                if (Current.Kind != TokenType.Word || !QlmSafeFilterBuilder.IsValidIdentifier(Current.Text))
                {
                    throw SyntaxError();
                }

                return tokens[position++].Text;
            }

            private long ParseNonNegativeInteger()
            {
                long value;
                // NumberStyles.None rejects a sign or decimal point, so "-1" and "2.5" fail.
                // Values too large for a long also fail TryParse, and both cases become a syntax
                // error.
                if (Current.Kind == TokenType.Number && long.TryParse(Current.Text, NumberStyles.None, CultureInfo.InvariantCulture, out value) && value >= 0)
                {
                    position++;
                    return value;
                }

                throw SyntaxError();
            }

            /// <summary>
            /// The exception is returned rather than thrown so that callers write "throw
            /// SyntaxError()", which makes each error path end visibly. It uses the same message as
            /// the tokenizer's error.
            /// </summary>
            private ArgumentException SyntaxError()
            {
                return new ArgumentException("A filter contains unsupported syntax.");
            }
        }
    }
}
