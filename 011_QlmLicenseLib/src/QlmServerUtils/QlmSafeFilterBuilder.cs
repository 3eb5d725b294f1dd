/*
 * Turns a filter string into clause text for a DbCommand, putting every literal comparison value
 * on the command as a parameter instead of into the text. Build tokenizes the input into words,
 * bracketed identifiers, quoted strings, numbers and operators, closed by one End token, and hands
 * the list and the command to a FilterParser. The parser walks the tokens with a single forward
 * cursor by recursive descent: an optional leading keyword, then a condition made of comparisons,
 * parentheses and two joining keywords, then an optional ordering part. Parameters are named from
 * the command's current parameter count, so the command is shared state that parsing changes. Any
 * unexpected input raises ArgumentException.
 */
namespace QlmServerUtils {

    public static class QlmSafeFilterBuilder {

        /// <summary>
        /// Word is a run of letters, digits, underscores and dots; Identifier is the text inside
        /// brackets; End is appended once after the last token, so the cursor always has a token to
        /// look at.
        /// </summary>
        private enum TokenType { Word, Identifier, String, Number, Operator, End }

        private sealed class Token {

            public TokenType Type {get; set;}

            public string Value {get; set;}

        }

        /// <summary>
        /// One instance serves one parse: it reads the token list and appends parameters to the
        /// command as comparisons are parsed.
        /// </summary>
        private sealed class FilterParser {

            private readonly System.Collections.Generic.List<QlmSafeFilterBuilder.Token> tokens;

            private readonly System.Data.Common.DbCommand command;

            /// <summary>
            /// Every method advances the cursor only after matching a non-End token, so the cursor
            /// never moves past the End sentinel.
            /// </summary>
            private int position = 0;

            public FilterParser(System.Collections.Generic.List<QlmSafeFilterBuilder.Token> a, System.Data.Common.DbCommand b) {
                tokens = a;
                command = b;
                return;
            }

            private Token Current {
                get {
                    return tokens[position];
                }
            }

            // Simple recursive-descent parser for filter expressions
            public string ParseWhereClause() {
                // The leading keyword is optional; when it is absent, parsing starts at the first
                // token.
                if (IsKeyword(StringDecryptor.Lookup(208864))) {
                    position++;
                }
                System.Collections.Generic.List<string> p = new System.Collections.Generic.List<string>();
                // The condition is skipped when nothing follows or when the ordering keyword comes
                // first, so an input holding only an ordering part yields no condition text.
                if ((Current.Type != TokenType.End) && !IsKeyword(StringDecryptor.Lookup(208874))) {
                    p.Add(ParseOr());
                }
                string q = IsKeyword(StringDecryptor.Lookup(208874)) ? ParseOrderBy() : string.Empty;
                // Leftover tokens mean trailing text the grammar cannot take, such as two
                // comparisons with no joining keyword between them.
                if (Current.Type != TokenType.End) {
                    throw SyntaxError();
                }
                // p holds at most one entry. The result is the prefixed condition and the ordering
                // part joined by a separator, or an empty string when neither is present.
                System.Collections.Generic.List<string> r = new System.Collections.Generic.List<string>();
                if (p.Count > 0) {
                    r.Add(string.Concat(StringDecryptor.Lookup(208884), string.Join(StringDecryptor.Lookup(208819), p)));
                }
                if (q.Length > 0) {
                    r.Add(q);
                }
                return string.Join(StringDecryptor.Lookup(208829), r);
            }

            /// <summary>
            /// Operands come from ParseAnd, so ParseAnd binds tighter. One operand is returned as
            /// it is; with operands a, b and c the result is the opening lookup, then a, b and c
            /// joined by the separator, then the closing lookup.
            /// </summary>
            private string ParseOr() {
                System.Collections.Generic.List<string> p = new System.Collections.Generic.List<string>();
                p.Add(ParseAnd());
                System.Collections.Generic.List<string> q = p;
                while (IsKeyword(StringDecryptor.Lookup(208506))) {
                    position++;
                    q.Add(ParseAnd());
                }
                return ((q.Count == 1) ? (q[0]) : (string.Concat(StringDecryptor.Lookup(208432), string.Join(StringDecryptor.Lookup(208588), q), StringDecryptor.Lookup(205274))));
            }

            /// <summary>
            /// Same shape as ParseOr, one level down, with ParsePrimary as the operand.
            /// </summary>
            private string ParseAnd() {
                System.Collections.Generic.List<string> p = new System.Collections.Generic.List<string>();
                p.Add(ParsePrimary());
                System.Collections.Generic.List<string> q = p;
                while (IsKeyword(StringDecryptor.Lookup(204870))) {
                    position++;
                    q.Add(ParsePrimary());
                }
                return ((q.Count == 1) ? (q[0]) : (string.Concat(StringDecryptor.Lookup(204814), string.Join(StringDecryptor.Lookup(206028), q), StringDecryptor.Lookup(206045))));
            }

            private string ParsePrimary() {
                string q = default;
                // A grouping operator opens a nested ParseOr that must be closed by the matching
                // operator token. The group is emitted around the inner text; any other start is
                // parsed as a comparison.
                if (IsOperator(StringDecryptor.Lookup(203411))) {
                    position++;
                    q = ParseOr();
                    if (!IsOperator(StringDecryptor.Lookup(204040))) {
                        throw SyntaxError();
                    }
                    position++;
                    return string.Concat(StringDecryptor.Lookup(203411), q, StringDecryptor.Lookup(204040));
                } else {
                    return ParseComparison();
                }
            }

            private string ParseComparison() {
                // Each comparison starts with a column. The first branch, a keyword with an
                // optional negating keyword and a required keyword, emits a fixed suffix and binds
                // no parameter.
                string e = ParseColumn();
                if (IsKeyword(StringDecryptor.Lookup(203910))) {
                    position++;
                    bool l = false;
                    if (IsKeyword(StringDecryptor.Lookup(201964))) {
                        position++;
                        l = true;
                    }
                    ExpectKeyword(StringDecryptor.Lookup(202653));
                    return string.Concat(e, l ? StringDecryptor.Lookup(202402) : StringDecryptor.Lookup(202287));
                }
                string t;
                // A two-word operator (negation plus keyword) and a one-word operator are also
                // accepted and use the parameter path below.
                if (IsKeyword(StringDecryptor.Lookup(201964))) {
                    position++;
                    ExpectKeyword(StringDecryptor.Lookup(202421));
                    t = StringDecryptor.Lookup(199849);
                } else if (IsKeyword(StringDecryptor.Lookup(202421))) {
                    position++;
                    t = StringDecryptor.Lookup(202421);
                } else {
                    // Only operator tokens may act as comparison operators, and the two values
                    // excluded here are rejected as operators.
                    if ((Current.Type != TokenType.Operator) || (Current.Value == StringDecryptor.Lookup(200367)) || (Current.Value == StringDecryptor.Lookup(200365))) {
                        throw SyntaxError();
                    }
                    // One operator spelling is rewritten to another before use.
                    t = (Current.Value == StringDecryptor.Lookup(196928)) ? StringDecryptor.Lookup(196893) : Current.Value;
                    position++;
                    // Either of two operators followed by the keyword from the first branch
                    // collapses to the same fixed suffixes, again without a parameter.
                    if (IsKeyword(StringDecryptor.Lookup(202653)) && ((t == StringDecryptor.Lookup(196890)) || (t == StringDecryptor.Lookup(196893)))) {
                        position++;
                        return string.Concat(e, (t == StringDecryptor.Lookup(196890)) ? StringDecryptor.Lookup(202287) : StringDecryptor.Lookup(202402));
                    }
                }
                // The name ends with the command's current parameter count: if the command already
                // holds 2 parameters, the name ends in "2". Adding the parameter then raises the
                // count, so later comparisons get distinct names.
                string m = string.Concat(StringDecryptor.Lookup(261298), command.Parameters.Count.ToString(System.Globalization.CultureInfo.InvariantCulture));
                AddParameter(m, ParseLiteral());
                // Only the column, the operator and the parameter name go into the text; the
                // literal travels in the parameter.
                return string.Concat(e, StringDecryptor.Lookup(261992), t, StringDecryptor.Lookup(261992), m);
            }

            /// <summary>
            /// Two keywords are required, then one column, an optional direction keyword and an
            /// optional numeric part with a further nested numeric part. Numbers are written from
            /// the parsed long value with InvariantCulture, so only digits reach the output.
            /// </summary>
            private string ParseOrderBy() {
                ExpectKeyword(StringDecryptor.Lookup(258541));
                ExpectKeyword(StringDecryptor.Lookup(259176));
                System.Text.StringBuilder b = new System.Text.StringBuilder(StringDecryptor.Lookup(259869));
                b.Append(ParseColumn());
                if (IsKeyword(StringDecryptor.Lookup(260067))) {
                    position++;
                    b.Append(StringDecryptor.Lookup(260079));
                } else if (IsKeyword(StringDecryptor.Lookup(260074))) {
                    position++;
                    b.Append(StringDecryptor.Lookup(257321));
                }
                if (IsKeyword(StringDecryptor.Lookup(254827))) {
                    position++;
                    b.Append(StringDecryptor.Lookup(254803)).Append(ParseNonNegativeInteger().ToString(System.Globalization.CultureInfo.InvariantCulture));
                    ExpectKeyword(StringDecryptor.Lookup(254810));
                    b.Append(StringDecryptor.Lookup(254836));
                    if (IsKeyword(StringDecryptor.Lookup(254793))) {
                        position++;
                        ExpectKeyword(StringDecryptor.Lookup(254760));
                        b.Append(StringDecryptor.Lookup(254757)).Append(ParseNonNegativeInteger().ToString(System.Globalization.CultureInfo.InvariantCulture));
                        ExpectKeyword(StringDecryptor.Lookup(254810));
                        ExpectKeyword(StringDecryptor.Lookup(254771));
                        b.Append(StringDecryptor.Lookup(254782));
                    }
                }
                return b.ToString();
            }

            /// <summary>
            /// String tokens arrive already unquoted, with doubled quotes collapsed by the
            /// tokenizer. Number tokens become decimal; a token such as "1.2.3", which the
            /// tokenizer allows, fails TryParse and raises the syntax error.
            /// </summary>
            private object ParseLiteral() {
                if ((( Current.Type == TokenType.String))) {
                    return tokens[position++].Value;
                }
                decimal l = default;
                if (Current.Type == TokenType.Number) {
                    if (!decimal.TryParse(Current.Value, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out l)) {
                        throw SyntaxError();
                    }
                    position++;
                    return l;
                }
                throw SyntaxError();
            }

            /// <summary>
            /// The parameter comes from the command's own CreateParameter, so it has the provider's
            /// parameter type. Its value is the string or decimal from ParseLiteral, with no
            /// explicit type set.
            /// </summary>
            private void AddParameter(string a, object b) {
                System.Data.Common.DbParameter l = command.CreateParameter();
                l.ParameterName = a;
                l.Value = b;
                command.Parameters.Add(l);
                return;
            }

            private bool IsOperator(string a) {
                return ((Current.Type == TokenType.Operator) && (Current.Value == a));
            }

            /// <summary>
            /// Matching is ordinal and ignores case, and only Word tokens count, so a quoted string
            /// with the same text is never treated as a keyword.
            /// </summary>
            private bool IsKeyword(string a) {
                return (Current.Type == TokenType.Word) && string.Equals(Current.Value, a, System.StringComparison.OrdinalIgnoreCase);
            }

            private void ExpectKeyword(string a) {
                if (!IsKeyword(a)) {
                    throw SyntaxError();
                }
                position++;
                return;
            }

            // Columns are given either as a bracketed identifier or as a bare identifier word.
            private string ParseColumn() {
                // A bracketed identifier, already checked by the tokenizer, is wrapped again with
                // the lookup strings. A bare word must pass IsValidIdentifier, so
                // IdentifierPattern decides whether dotted words are accepted.
                if ((( Current.Type == TokenType.Identifier))) {
                    return string.Concat(StringDecryptor.Lookup(254572), tokens[position++].Value, StringDecryptor.Lookup(254585));
                }
                if ((Current.Type != TokenType.Word) || !IsValidIdentifier(Current.Value)) {
                    throw SyntaxError();
                }
                return tokens[position++].Value;
            }

            private long ParseNonNegativeInteger() {
                long l = 0;
                // NumberStyles.None rejects signs, decimal points and whitespace, so "-1" and
                // "2.5" both raise the syntax error here.
                if ((( Current.Type == TokenType.Number) && long.TryParse(Current.Value, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out l)) && l >= 0) {
                    position++;
                    return l;
                }
                throw SyntaxError();
            }

            /// <summary>
            /// Returns the exception rather than throwing it, so callers write throw SyntaxError().
            /// Every parse failure carries the same message.
            /// </summary>
            private System.ArgumentException SyntaxError() {
                return new System.ArgumentException(StringDecryptor.Lookup(251933));
            }

        }

        /// <summary>
        /// Built once and shared by the bracket check in Tokenize and by ParseColumn.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex IdentifierPattern = new System.Text.RegularExpressions.Regex(StringDecryptor.Lookup(208740));

        /// <summary>
        /// Null yields false instead of reaching the regex.
        /// </summary>
        public static bool IsValidIdentifier(string identifier) {
            return (identifier != null) && IdentifierPattern.IsMatch(identifier);
        }
        public static string Build(string filter, System.Data.Common.DbCommand command) {
            // Null, empty or whitespace-only input returns an empty string and leaves the command
            // untouched. Otherwise parameters are added as parsing goes, and any added before a
            // later exception stay on the command.
            if (string.IsNullOrWhiteSpace(filter)) {
                return string.Empty;
            }
            return new FilterParser(Tokenize(filter), command).ParseWhereClause();
        }

        // ------------------------------------------------------------------ tokenizer
        private static System.Collections.Generic.List<Token> Tokenize(string a) {
            System.Collections.Generic.List<Token> l = new System.Collections.Generic.List<Token>();
            // Each branch advances m itself. A '-' counts as the start of a number only when a
            // digit follows it; otherwise it reaches the operator branch and is rejected.
            for (int m = 0; m < a.Length; ) {
                char o = a[m];
                if (char.IsWhiteSpace(o)) {
                    m++;
                } else if (o == '\'') {
                    System.Text.StringBuilder p = new System.Text.StringBuilder();
                    m++;
                    bool q = false;
                    while (m < a.Length) {
                        if (a[m] == '\'') {
                            if ((m + 1 < a.Length) && (a[m + 1] == '\'')) {
                                p.Append('\'');
                                m += 2;
                                continue;
                            }
                            q = true;
                            m++;
                            break;
                        }
                        p.Append(a[m]);
                        m++;
                    }
                    if (!q) {
                        throw new System.ArgumentException(StringDecryptor.Lookup(210167));
                    }
                    l.Add(new Token {Type = TokenType.String, Value = p.ToString()
                    });
                } else if (char.IsDigit(o) || ((o == '-') && (m + 1 < a.Length) && (char.IsDigit(a[m + 1])))) {
                    int r = m;
                    m++;
                    while ((m < a.Length) && ((char.IsDigit(a[m])) || (a[m] == '.'))) {
                        m++;
                    }
                    l.Add(new Token {Type = TokenType.Number, Value = a.Substring(r, m - r)
                    });
                } else if (o == '[') {
                    // The first ']' closes the identifier. Its content must pass IsValidIdentifier
                    // and contain no dot, and scanning resumes after the bracket.
                    int s = a.IndexOf(']', m + 1);
                    if (s < 0) {
                        throw new System.ArgumentException(StringDecryptor.Lookup(210084));
                    }
                    string t = a.Substring(m + 1, s - m - 1);
                    if (!IsValidIdentifier(t) || (t.IndexOf('.') >= 0)) {
                        throw new System.ArgumentException(StringDecryptor.Lookup(210804));
                    }
                    l.Add(new Token {Type = TokenType.Identifier, Value = t
                    });
                    m = s + 1;
                } else if (char.IsLetter(o) || (o == '_')) {
                    int u = m;
                    while ((m < a.Length) && ((char.IsLetterOrDigit(a[m])) || (a[m] == '_') || (a[m] == '.'))) {
                        m++;
                    }
                    l.Add(new Token {Type = TokenType.Word, Value = a.Substring(u, m - u)
                    });
                } else {
                    // The two-character operators are tested before the single characters so that
                    // they are not split into two tokens. On the last character v is empty and
                    // only the single-character tests apply.
                    string v = (m + 1 < a.Length) ? a.Substring(m, 2) : string.Empty;
                    if ((v == StringDecryptor.Lookup(207555)) || (v == StringDecryptor.Lookup(207552)) || (v == StringDecryptor.Lookup(207535)) || (v == StringDecryptor.Lookup(207532))) {
                        l.Add(new Token {Type = TokenType.Operator, Value = v
                        });
                        m += 2;
                        continue;
                    }
                    if ((o == '=') || (o == '<') || (o == '>')) {
                        l.Add(new Token {Type = TokenType.Operator, Value = char.ToString(o)
                        });
                        m++;
                    } else if ((o == '(') || (o == ')')) {
                        l.Add(new Token {Type = TokenType.Operator, Value = char.ToString(o)
                        });
                        m++;
                    } else {
                        // Any other character rejects the whole filter.
                        throw new System.ArgumentException(StringDecryptor.Lookup(207529));
                    }
                }
            }
            // The End sentinel lets the parser test Current without bounds checks.
            l.Add(new Token {Type = TokenType.End, Value = string.Empty
            });
            return l;
        }
    }

}
