/*
 * Converts a small textual filter language into a SQL fragment whose values are bound as
 * parameters on a supplied DbCommand. Build first runs Tokenize, which turns the whole text into a
 * list of FilterToken items ending in an End token. It then hands that list and the command to a
 * FilterParser, a recursive-descent parser that walks the tokens with a shared position index and
 * emits SQL text. Each literal value becomes a parameter added to the command, so the returned
 * fragment and the command's parameter collection must be used together. Any malformed input
 * raises ArgumentException instead of producing partial output.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace QlmServerUtils
{
    /// <summary>
    /// Translates restricted text-based filters into parameterized SQL fragments.
    /// Identifiers must match a fixed pattern; values are always passed as parameters.
    /// </summary>
    public static class QlmSafeFilterBuilder
    {
        /// <summary>
        /// Compiled once per process from a string-table pattern; it gates both bracketed and bare
        /// column names.
        /// </summary>
        private static readonly Regex IdentifierPattern = new Regex(StringTable.GetResourceString(175021));

        public static bool IsValidIdentifier(string identifier)
        {
            // The null or empty check runs first, so the regex never sees a null string.
            return !string.IsNullOrEmpty(identifier) && IdentifierPattern.IsMatch(identifier);
        }

        /// <summary>
        /// Returns an empty string for null, empty or whitespace-only filters without touching the
        /// command; otherwise parameters may be added to command while parsing, even if a later
        /// token then throws.
        /// </summary>
        public static string Build(string filter, DbCommand command)
        {
            if (string.IsNullOrWhiteSpace(filter))
            {
                return string.Empty;
            }

            return new FilterParser(Tokenize(filter), command).Parse();
        }

        /// <summary>
        /// Single left-to-right scan in which each branch advances num past what it consumed, so
        /// the loop always ends; the trailing End token lets the parser read Current without range
        /// checks.
        /// </summary>
        private static List<FilterToken> Tokenize(string text)
        {
            var list = new List<FilterToken>();
            var num = 0;
            while (num < text.Length)
            {
                var c = text[num];
                if (char.IsWhiteSpace(c))
                {
                    num++;
                    continue;
                }
                // Quoted literal: a doubled quote inside stands for one quote, so the input
                // 'it''s' yields the String token it's.
                if (c == '\'')
                {
                    var sb = new StringBuilder();
                    var closed = false;
                    num++;
                    while (num < text.Length)
                    {
                        if (text[num] == '\'')
                        {
                            if (num + 1 < text.Length && text[num + 1] == '\'')
                            {
                                sb.Append('\'');
                                num += 2;
                                continue;
                            }
                            closed = true;
                            num++;
                            break;
                        }
                        sb.Append(text[num]);
                        num++;
                    }
                    // Reaching the end of the text without a lone closing quote makes the whole
                    // filter invalid.
                    if (!closed)
                    {
                        throw new ArgumentException(StringTable.GetResourceString(179847));
                    }
                    list.Add(new FilterToken {
                        Kind = TokenType.String,
                        Text = sb.ToString()
                    });
                    continue;
                }
                // A minus sign counts as part of a number only when a digit follows it, so -5 is
                // one Number token. Digits and dots are taken greedily, so 1.2.3 is also accepted
                // here and rejected later when decimal parsing fails.
                if (char.IsDigit(c) || c == '-' && num + 1 < text.Length && char.IsDigit(text[num + 1]))
                {
                    var num2 = num;
                    for (num++; num < text.Length && (char.IsDigit(text[num]) || text[num] == '.'); num++) {}
                    list.Add(new FilterToken {
                        Kind = TokenType.Number,
                        Text = text.Substring(num2, num - num2)
                    });
                    continue;
                }
                // Bracketed names run up to the first closing bracket and may not contain a dot
                // even if the pattern would allow one.
                if (c == '[')
                {
                    var num3 = text.IndexOf(']', num + 1);
                    if (num3 < 0)
                    {
                        throw new ArgumentException(StringTable.GetResourceString(179549));
                    }
                    var text2 = text.Substring(num + 1, num3 - num - 1);
                    if (!IsValidIdentifier(text2) || text2.IndexOf('.') >= 0)
                    {
                        throw new ArgumentException(StringTable.GetResourceString(179683));
                    }
                    list.Add(new FilterToken {
                        Kind = TokenType.Identifier,
                        Text = text2
                    });
                    num = num3 + 1;
                    continue;
                }
                // Bare words may contain dots, such as a.b; whether that is acceptable as a column
                // is decided later by IsValidIdentifier in ParseIdentifier.
                if (char.IsLetter(c) || c == '_')
                {
                    var num4 = num;
                    for (num++; num < text.Length && (char.IsLetterOrDigit(text[num]) || text[num] == '_' || text[num] == '.'); num++) {}
                    list.Add(new FilterToken {
                        Kind = TokenType.Word,
                        Text = text.Substring(num4, num - num4)
                    });
                    continue;
                }
                // Two-character operators are tried before single ones so that a pair is not split
                // into two tokens; near the end of the text the empty string matches none of the
                // four table entries.
                var text3 = num + 1 < text.Length ? text.Substring(num, 2) : string.Empty;
                if (!(text3 == StringTable.GetResourceString(179287)) && !(text3 == StringTable.GetResourceString(179274)) && !(text3 == StringTable.GetResourceString(173763)) && text3 != StringTable.GetResourceString(173740))
                {
                    if (c == '=' || c == '<' || c == '>')
                    {
                        list.Add(new FilterToken {
                            Kind = TokenType.Operator,
                            Text = c.ToString()
                        });
                        num++;
                        continue;
                    }
                    if (c == '(' || c == ')')
                    {
                        list.Add(new FilterToken {
                            Kind = TokenType.Operator,
                            Text = c.ToString()
                        });
                        num++;
                        continue;
                    }
                    // Any other character, such as a comma or semicolon, rejects the filter.
                    throw new ArgumentException(StringTable.GetResourceString(173368));
                }
                list.Add(new FilterToken {
                    Kind = TokenType.Operator,
                    Text = text3
                });
                num += 2;
            }
            list.Add(new FilterToken {
                Kind = TokenType.End,
                Text = string.Empty
            });
            return list;
        }

        private sealed class FilterToken
        {
            public TokenType Kind;

            public string Text;
        }

        /// <summary>
        /// Holds the token list, the target command and a cursor; every parse method reads Current
        /// and advances position only after a token matches, so the End token is never consumed and
        /// Current stays in range.
        /// </summary>
        private sealed class FilterParser
        {
            private readonly List<FilterToken> tokens;

            private readonly DbCommand command;

            private int position;

            public FilterParser(List<FilterToken> tokens, DbCommand command)
            {
                this.tokens = tokens;
                this.command = command;
            }

            private FilterToken Current => tokens[position];

            /// <summary>
            /// Accepts an optional leading keyword, then an optional condition, then an optional
            /// ordering clause, and requires that all tokens up to End are consumed. For an input
            /// with only an ordering clause the condition list stays empty and only the ordering
            /// text is returned.
            /// </summary>
            public string Parse()
            {
                if (IsWord(StringTable.GetResourceString(174694)))
                {
                    position++;
                }
                var list = new List<string>();
                if (Current.Kind != TokenType.End && !IsWord(StringTable.GetResourceString(174675)))
                {
                    list.Add(ParseOr());
                }
                var text = IsWord(StringTable.GetResourceString(174675)) ? ParseOrderBy() : string.Empty;
                if (Current.Kind != TokenType.End)
                {
                    throw CreateError();
                }
                var list2 = new List<string>();
                // The list holds at most one condition string, so the join separator never appears
                // between items here.
                if (list.Count > 0)
                {
                    list2.Add(StringTable.GetResourceString(174669) + string.Join(StringTable.GetResourceString(174172), list));
                }
                if (text.Length > 0)
                {
                    list2.Add(text);
                }
                return string.Join(StringTable.GetResourceString(174166), list2);
            }

            /// <summary>
            /// Operands come from ParseAnd, so the AND-level keyword binds tighter than the
            /// OR-level one; a single operand is returned unwrapped, while two or more are joined
            /// and wrapped in the string-table delimiters.
            /// </summary>
            private string ParseOr()
            {
                var list = new List<string> {
                    ParseAnd()
                };
                var list2 = list;
                while (IsWord(StringTable.GetResourceString(174129)))
                {
                    position++;
                    list2.Add(ParseAnd());
                }
                if (list2.Count != 1)
                {
                    return StringTable.GetResourceString(185311) + string.Join(StringTable.GetResourceString(185289), list2) + StringTable.GetResourceString(185257);
                }
                return list2[0];
            }

            /// <summary>
            /// Mirrors ParseOr one level down, collecting primaries between connector keywords and
            /// wrapping only when there are two or more.
            /// </summary>
            private string ParseAnd()
            {
                var list = new List<string> {
                    ParsePrimary()
                };
                var list2 = list;
                while (IsWord(StringTable.GetResourceString(184956)))
                {
                    position++;
                    list2.Add(ParsePrimary());
                }
                if (list2.Count != 1)
                {
                    return StringTable.GetResourceString(185079) + string.Join(StringTable.GetResourceString(185052), list2) + StringTable.GetResourceString(185801);
                }
                return list2[0];
            }

            /// <summary>
            /// A grouping operator token restarts at the OR level, which allows nesting to any
            /// depth; a missing closing token raises the generic parse error.
            /// </summary>
            private string ParsePrimary()
            {
                if (IsOperator(StringTable.GetResourceString(185369)))
                {
                    position++;
                    var text = ParseOr();
                    if (!IsOperator(StringTable.GetResourceString(185585)))
                    {
                        throw CreateError();
                    }
                    position++;
                    return StringTable.GetResourceString(185369) + text + StringTable.GetResourceString(185585);
                }
                return ParseComparison();
            }

            /// <summary>
            /// After the column name, one of four forms is accepted: a keyword test with an
            /// optional negation word that needs no value, a negated keyword operator, a keyword
            /// operator, or a symbolic operator token. Only the forms that reach the end of the
            /// method bind a value.
            /// </summary>
            private string ParseComparison()
            {
                var name = ParseIdentifier();
                if (IsWord(StringTable.GetResourceString(187250)))
                {
                    position++;
                    var flag = false;
                    if (IsWord(StringTable.GetResourceString(187226)))
                    {
                        position++;
                        flag = true;
                    }
                    ExpectWord(StringTable.GetResourceString(187175));
                    return name + (flag ? StringTable.GetResourceString(187148) : StringTable.GetResourceString(187170));
                }
                string text;
                if (IsWord(StringTable.GetResourceString(187226)))
                {
                    position++;
                    ExpectWord(StringTable.GetResourceString(187391));
                    text = StringTable.GetResourceString(188078);
                }
                else if (IsWord(StringTable.GetResourceString(187391)))
                {
                    position++;
                    text = StringTable.GetResourceString(187391);
                }
                else
                {
                    // Only Operator tokens may act as comparison operators, and two specific
                    // operator texts from the table are refused here.
                    if (Current.Kind != TokenType.Operator || Current.Text == StringTable.GetResourceString(187742) || Current.Text == StringTable.GetResourceString(182236))
                    {
                        throw CreateError();
                    }
                    // One operator spelling is normalized to another before it is emitted and
                    // checked below.
                    text = (Current.Text == StringTable.GetResourceString(181993)) ? StringTable.GetResourceString(181981) : Current.Text;
                    position++;
                    // For the two normalized operators, a following special word is turned into
                    // the same value-free suffixes as the keyword test above instead of a bound
                    // parameter.
                    if (IsWord(StringTable.GetResourceString(187175)) && (text == StringTable.GetResourceString(181960) || text == StringTable.GetResourceString(181981)))
                    {
                        position++;
                        return name + (text == StringTable.GetResourceString(181960) ? StringTable.GetResourceString(187170) : StringTable.GetResourceString(187148));
                    }
                }
                // Parameter names are the table prefix followed by the command's current parameter
                // count, so if the command already holds 2 parameters, the next one gets suffix 2.
                // This keeps names unique across repeated Build calls on one command.
                var text2 = StringTable.GetResourceString(181919) + command.Parameters.Count.ToString(CultureInfo.InvariantCulture);
                AddParameter(text2, ParseValue());
                return name + StringTable.GetResourceString(181616) + text + StringTable.GetResourceString(181616) + text2;
            }

            /// <summary>
            /// Requires two fixed words and a column, then an optional direction word and an
            /// optional paging clause. Each count in the paging clause is a non-negative integer
            /// that is written into the SQL text as digits rather than bound as a parameter.
            /// </summary>
            private string ParseOrderBy()
            {
                ExpectWord(StringTable.GetResourceString(181476));
                ExpectWord(StringTable.GetResourceString(183131));
                var text = StringTable.GetResourceString(183703) + ParseIdentifier();
                if (IsWord(StringTable.GetResourceString(193654)))
                {
                    position++;
                    text += StringTable.GetResourceString(193650);
                }
                else if (IsWord(StringTable.GetResourceString(193645)))
                {
                    position++;
                    text += StringTable.GetResourceString(193640);
                }
                if (IsWord(StringTable.GetResourceString(193634)))
                {
                    position++;
                    text += StringTable.GetResourceString(193627) + ParseCount().ToString(CultureInfo.InvariantCulture);
                    ExpectWord(StringTable.GetResourceString(193618));
                    text += StringTable.GetResourceString(193613);
                    if (IsWord(StringTable.GetResourceString(193607)))
                    {
                        position++;
                        ExpectWord(StringTable.GetResourceString(193601));
                        text += StringTable.GetResourceString(193591) + ParseCount().ToString(CultureInfo.InvariantCulture);
                        ExpectWord(StringTable.GetResourceString(193618));
                        ExpectWord(StringTable.GetResourceString(193596));
                        text += StringTable.GetResourceString(193759);
                    }
                }
                return text;
            }

            /// <summary>
            /// Only String and Number tokens can be values; strings are bound as text and numbers
            /// as decimal parsed with the invariant culture, so 12.5 works whatever the server
            /// culture, while 1.2.3 fails.
            /// </summary>
            private object ParseValue()
            {
                if (Current.Kind == TokenType.String)
                {
                    return tokens[position++].Text;
                }
                decimal result;
                if (Current.Kind == TokenType.Number)
                {
                    if (!decimal.TryParse(Current.Text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out result))
                    {
                        throw CreateError();
                    }
                    position++;
                    return result;
                }
                throw CreateError();
            }

            /// <summary>
            /// The parameter is created by the command itself, so it has the provider-specific type
            /// that matches the command.
            /// </summary>
            private void AddParameter(string name, object value)
            {
                var dbParameter = command.CreateParameter();
                dbParameter.ParameterName = name;
                dbParameter.Value = value;
                command.Parameters.Add(dbParameter);
            }

            private bool IsOperator(string op)
            {
                return Current.Kind == TokenType.Operator && Current.Text == op;
            }

            /// <summary>
            /// Keyword matches ignore case using ordinal rules, so any letter casing of a keyword
            /// is accepted, but only on Word tokens, never on bracketed identifiers.
            /// </summary>
            private bool IsWord(string word)
            {
                return Current.Kind == TokenType.Word && string.Equals(Current.Text, word, StringComparison.OrdinalIgnoreCase);
            }

            private void ExpectWord(string word)
            {
                if (!IsWord(word))
                {
                    throw CreateError();
                }
                position++;
            }

            /// <summary>
            /// Bracketed identifiers were validated by the tokenizer and are re-emitted inside
            /// table delimiters. Bare words must match the identifier pattern and are emitted as
            /// written.
            /// </summary>
            private string ParseIdentifier()
            {
                if (Current.Kind == TokenType.Identifier)
                {
                    return StringTable.GetResourceString(195228) + tokens[position++].Text + StringTable.GetResourceString(195202);
                }
                if (Current.Kind != TokenType.Word || !IsValidIdentifier(Current.Text))
                {
                    throw CreateError();
                }
                return tokens[position++].Text;
            }

            /// <summary>
            /// NumberStyles.None rejects signs and decimal points, so -1 and 2.5 both fail here
            /// even though they tokenize as numbers.
            /// </summary>
            private long ParseCount()
            {
                long result;
                if (Current.Kind != TokenType.Number || !long.TryParse(Current.Text, NumberStyles.None, CultureInfo.InvariantCulture, out result) || result < 0)
                {
                    throw CreateError();
                }
                position++;
                return result;
            }

            /// <summary>
            /// All parser failures share one message that gives no position, while tokenizer
            /// failures use their own messages.
            /// </summary>
            private ArgumentException CreateError()
            {
                return new ArgumentException(StringTable.GetResourceString(194924));
            }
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
    }
}
