/*
 * Turns a small text filter language into a WHERE and ORDER BY fragment for a DbCommand, adding
 * every compared literal to that command as a parameter rather than writing it into the text.
 * Build passes the filter to Tokenize, which yields a flat token list ending in an End token, and
 * then to FilterParser. FilterParser walks that list with one cursor using recursive descent:
 * expression (OR), term (AND), factor (parentheses), comparison. The parser and the command share
 * state, because each placeholder name is derived from the command's parameter count at the moment
 * it is created. Any unsupported input throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace QlmServerUtils
{
    public static class QlmSafeFilterBuilder
    {
        /// <summary>
        /// Shared by the tokenizer for bracketed names and by the parser for bare words. A column
        /// name must start with an ASCII letter or underscore and continue with ASCII letters,
        /// digits or underscores only, so "a.b" and "[x y]" are rejected.
        /// </summary>
        public static bool IsValidIdentifier(string identifier)
        {
            return !string.IsNullOrEmpty(identifier) && SqlIdentifierRegex.IsMatch(identifier);
        }

        /// <summary>
        /// Returns a fragment that starts with "WHERE" or "ORDER BY", or an empty string, and may
        /// add parameters to command as a side effect. A blank or whitespace-only filter returns ""
        /// and leaves command untouched.
        /// </summary>
        public static string Build(string filter, DbCommand command)
        {
            if (string.IsNullOrWhiteSpace(filter))
            {
                return string.Empty;
            }

            var tokens = Tokenize(filter);
            var parser = new FilterParser(tokens, command);
            return parser.Parse();
        }

        /// <summary>
        /// Anchored at both ends, so the whole string must match and not just a prefix.
        /// </summary>
        private static readonly Regex SqlIdentifierRegex = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");

        /// <summary>
        /// Splits the filter into typed tokens in one left-to-right pass. It recognises whitespace,
        /// quoted strings, numbers, bracketed names, words, comparison operators and parentheses.
        /// Any other character throws.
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

                // A doubled quote inside a literal becomes one quote, so 'O''Brien' yields the
                // value O'Brien. The surrounding quotes are not part of Value.
                if (c == '\'')
                {
                    var sb = new StringBuilder();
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
                        throw new ArgumentException("Unterminated string literal.");
                    }
                    tokens.Add(new Token { Type = TokenType.String, Value = sb.ToString() });
                    continue;
                }

                // A minus sign counts as part of a number only when a digit follows it, so "-5" is
                // one token. The run accepts any mix of digits and dots, so "1.2.3" becomes a
                // token here and fails later in decimal.TryParse.
                if (char.IsDigit(c) || (c == '-' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                {
                    int start = i;
                    i++;
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
                    {
                        i++;
                    }
                    tokens.Add(new Token { Type = TokenType.Number, Value = text.Substring(start, i - start) });
                    continue;
                }

                if (c == '[')
                {
                    // The name ends at the first ']' after the opening bracket, so "]]" escapes
                    // are not supported. Brackets are stripped here and added back by Identifier.
                    int end = text.IndexOf(']', i + 1);
                    if (end < 0)
                    {
                        throw new ArgumentException("Unterminated bracketed identifier.");
                    }
                    string identifier = text.Substring(i + 1, end - i - 1);
                    if (!IsValidIdentifier(identifier) || identifier.IndexOf('.') >= 0)
                    {
                        throw new ArgumentException("Invalid column name.");
                    }
                    tokens.Add(new Token { Type = TokenType.Identifier, Value = identifier });
                    i = end + 1;
                    continue;
                }

                // Words may contain dots and non-ASCII letters. They pass through here, but
                // Identifier's regex check rejects them when they are used as column names.
                if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.'))
                    {
                        i++;
                    }
                    tokens.Add(new Token { Type = TokenType.Word, Value = text.Substring(start, i - start) });
                    continue;
                }

                // Two-character operators are tested before single characters, so "<=" is not
                // split into "<" and "=".
                string two = i + 1 < text.Length ? text.Substring(i, 2) : string.Empty;
                if (two == "<>" || two == "<=" || two == ">=" || two == "!=")
                {
                    tokens.Add(new Token { Type = TokenType.Operator, Value = two });
                    i += 2;
                    continue;
                }

                if (c == '=' || c == '<' || c == '>')
                {
                    tokens.Add(new Token { Type = TokenType.Operator, Value = c.ToString() });
                    i++;
                    continue;
                }

                if (c == '(' || c == ')')
                {
                    tokens.Add(new Token { Type = TokenType.Operator, Value = c.ToString() });
                    i++;
                    continue;
                }

                throw new ArgumentException("Unsupported character in filter.");
            }

            // The End sentinel lets Current be read safely after the last real token. The parser
            // never moves past it, because every advance follows a successful match.
            tokens.Add(new Token { Type = TokenType.End, Value = string.Empty });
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
            public string Value;
        }

        /// <summary>
        /// Holds the token list, the target command, and a cursor that only moves forward. Each
        /// Parse method consumes exactly the tokens it recognises.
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

            private Token Current { get { return tokens[position]; } }

            /// <summary>
            /// Accepts an optional leading WHERE, at most one expression, then an optional ORDER BY
            /// clause, and requires End after that. For example, "ORDER BY Name" skips the
            /// condition and returns "ORDER BY Name". A stray token such as "a = 1 b" throws.
            /// </summary>
            public string Parse()
            {
                if (IsKeyword("WHERE"))
                {
                    position++;
                }

                List<string> conditions = new List<string>();
                if (Current.Type != TokenType.End)
                {
                    if (!IsKeyword("ORDER"))
                    {
                        conditions.Add(ParseExpression());
                    }
                }

                string orderClause = (IsKeyword("ORDER")) ? ParseOrderBy() : string.Empty;

                if (Current.Type != TokenType.End)
                {
                    throw SyntaxError();
                }

                List<string> parts = new List<string>();
                if (conditions.Count > 0)
                {
                    // conditions holds at most one entry, so the join only prefixes that
                    // expression with WHERE.
                    parts.Add("WHERE " + string.Join(" OR ", conditions));
                }
                if (orderClause.Length > 0)
                {
                    parts.Add(orderClause);
                }
                return string.Join(" ", parts);
            }

            private string ParseExpression()
            {
                List<string> operands = new List<string> { ParseTerm() };
                while (IsKeyword("OR"))
                {
                    position++;
                    operands.Add(ParseTerm());
                }
                return (operands.Count == 1) ? operands[0] : "(" + string.Join(" OR ", operands) + ")";
            }

            private string ParseTerm()
            {
                List<string> operands = new List<string> { ParseFactor() };
                while (IsKeyword("AND"))
                {
                    position++;
                    operands.Add(ParseFactor());
                }
                return (operands.Count == 1) ? operands[0] : "(" + string.Join(" AND ", operands) + ")";
            }

            /// <summary>
            /// An explicit group parses a full expression and keeps its parentheses in the output.
            /// Anything else must be a comparison that starts with a column name.
            /// </summary>
            private string ParseFactor()
            {
                if (IsOperator("("))
                {
                    position++;
                    string inner = ParseExpression();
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
            /// Every comparison starts with a column, followed by IS [NOT] NULL, [NOT] LIKE value,
            /// or an operator and a value.
            /// </summary>
            private string ParseComparison()
            {
                string columnExpr = Identifier();
                string op;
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
                    return columnExpr + ((negated) ? " IS NOT NULL" : " IS NULL");
                }

                if (IsKeyword("NOT"))
                {
                    position++;
                    Expect("LIKE");
                    op = "NOT LIKE";
                }
                else if (IsKeyword("LIKE"))
                {
                    position++;
                    op = "LIKE";
                }
                else
                {
                    // An opening or closing parenthesis would otherwise pass the Operator type
                    // check, so both are rejected explicitly.
                    if (Current.Type != TokenType.Operator || Current.Value == "(" || Current.Value == ")")
                    {
                        throw SyntaxError();
                    }
                    op = (Current.Value == "!=") ? "<>" : Current.Value;
                    position++;
                    // "= NULL" becomes IS NULL and "!= NULL" or "<> NULL" becomes IS NOT NULL.
                    // With "<" or ">" before NULL, the NULL word reaches ParseValue, which throws.
                    if (IsKeyword("NULL") && (op == "=" || op == "<>"))
                    {
                        position++;
                        return columnExpr + ((op == "=") ? " IS NULL" : " IS NOT NULL");
                    }
                }

                // The name comes from the command's current parameter count, and AddParameter then
                // increases that count. If the command already holds 2 parameters, successive
                // comparisons get @flt2, @flt3 and so on.
                string placeholder = "@flt" + command.Parameters.Count.ToString(CultureInfo.InvariantCulture);
                AddParameter(placeholder, ParseValue());
                return columnExpr + " " + op + " " + placeholder;
            }

            /// <summary>
            /// Supports one sort column with an optional ASC or DESC, written in upper case. It
            /// also supports OFFSET n ROWS, optionally followed by FETCH NEXT m ROWS ONLY. FETCH is
            /// only recognised after OFFSET.
            /// </summary>
            private string ParseOrderBy()
            {
                Expect("ORDER");
                Expect("BY");

                StringBuilder sb = new StringBuilder("ORDER BY ");
                sb.Append(Identifier());
                if (IsKeyword("ASC") || IsKeyword("DESC"))
                {
                    sb.Append(" ");
                    sb.Append(Current.Value.ToUpperInvariant());
                    position++;
                }

                if (IsKeyword("OFFSET"))
                {
                    position++;
                    sb.Append(" OFFSET ");
                    sb.Append(NonNegativeInteger().ToString(CultureInfo.InvariantCulture));
                    Expect("ROWS");
                    sb.Append(" ROWS");
                    if (IsKeyword("FETCH"))
                    {
                        position++;
                        Expect("NEXT");
                        sb.Append(" FETCH NEXT ");
                        sb.Append(NonNegativeInteger().ToString(CultureInfo.InvariantCulture));
                        Expect("ROWS");
                        Expect("ONLY");
                        sb.Append(" ROWS ONLY");
                    }
                }
                return sb.ToString();
            }

            /// <summary>
            /// Strings become string parameter values and numbers become decimals. Any other token,
            /// including a bare word, throws.
            /// </summary>
            private object ParseValue()
            {
                if (Current.Type == TokenType.String)
                {
                    return tokens[position++].Value;
                }
                if (Current.Type == TokenType.Number)
                {
                    decimal number;
                    // Only a leading sign and one decimal point are allowed, parsed with the
                    // invariant culture. "1.2.3" fails here, so it becomes a syntax error.
                    if (!decimal.TryParse(Current.Value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                    {
                        throw SyntaxError();
                    }
                    position++;
                    return number;
                }
                throw SyntaxError();
            }

            private bool IsOperator(string op)
            {
                return Current.Type == TokenType.Operator && Current.Value == op;
            }

            private bool IsKeyword(string word)
            {
                // Keywords match regardless of case, so "where", "And" and "order by" are all
                // accepted.
                return Current.Type == TokenType.Word &&
                       string.Equals(Current.Value, word, StringComparison.OrdinalIgnoreCase);
            }

            private void Expect(string word)
            {
                if (!IsKeyword(word))
                {
                    throw SyntaxError();
                }
                position++;
            }

            /// <summary>
            /// Bracketed names were already validated by the tokenizer and are returned with
            /// brackets again. Bare words must pass the same identifier regex and are returned
            /// unbracketed.
            /// </summary>
            private string Identifier()
            {
                if (Current.Type == TokenType.Identifier)
                {
                    return "[" + tokens[position++].Value + "]";
                }
                if (Current.Type != TokenType.Word || !IsValidIdentifier(Current.Value))
                {
                    throw SyntaxError();
                }
                return tokens[position++].Value;
            }

            private long NonNegativeInteger()
            {
                long value;
                // NumberStyles.None rejects signs and decimal points, so "-1" and "2.5" fail here.
                // The value < 0 check is an extra guard.
                if (Current.Type != TokenType.Number ||
                    !long.TryParse(Current.Value, NumberStyles.None, CultureInfo.InvariantCulture, out value) ||
                    value < 0)
                {
                    throw SyntaxError();
                }
                position++;
                return value;
            }

            /// <summary>
            /// Uses the command's own provider factory method, so the parameter type matches the
            /// command's provider.
            /// </summary>
            private void AddParameter(string name, object value)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = name;
                parameter.Value = value;
                command.Parameters.Add(parameter);
            }

            /// <summary>
            /// Returns the exception rather than throwing it, so callers write "throw
            /// SyntaxError()". The message does not identify the offending token.
            /// </summary>
            private Exception SyntaxError()
            {
                return new ArgumentException("Unable to interpret the current filter expression.");
            }
        }
    }
}
