/*
 * Converts a user-written filter string into SQL WHERE and ORDER BY clause text and moves every
 * comparison value into parameters added to the supplied DbCommand. Build first tokenizes the
 * whole string, then a recursive-descent parser walks the token list with one forward-only cursor.
 * The returned text contains only fixed keywords, validated field names, parsed integers and
 * generated parameter names. OR binds looser than AND, and each combined operand is wrapped in
 * parentheses. Parameter names are derived from the command's current parameter count, so that
 * collection both names and stores the values, and any malformed input raises ArgumentException.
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
        /// ASCII only: a letter or underscore first, then letters, digits, underscores or dots, so
        /// unbracketed names such as t.Col are accepted.
        /// </summary>
        private static readonly Regex _identifierPattern = new Regex(@"^[a-zA-Z_][a-zA-Z0-9_\.]*$");

        /// <summary>
        /// Word covers both bare names and keywords; Identifier is a name that was written in
        /// brackets; Operator also carries parentheses. The parser only advances after matching a
        /// real kind, so End is never consumed and Current never reads past the list.
        /// </summary>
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
            public TokenType Kind;
            public string Text;
        }

        /// <summary>
        /// Shared by the tokenizer for bracketed names and by the parser for bare names; null or
        /// empty gives false.
        /// </summary>
        public static bool IsValidIdentifier(string identifier)
        {
            return !String.IsNullOrEmpty(identifier) && _identifierPattern.IsMatch(identifier);
        }

        public static string Build( string filter, DbCommand command )
        {
            if ( String.IsNullOrWhiteSpace( filter ) )
            {
                return String.Empty;
            }

            List<Token> tokens = Tokenize( filter );
            FilterParser parser = new FilterParser( tokens, command );
            return parser.BuildClause();
        }

        /// <summary>
        /// One left-to-right pass that classifies each run of characters and finishes by appending
        /// the End token.
        /// </summary>
        private static List<Token> Tokenize( string filter )
        {
            List<Token> tokens = new List<Token>();

            int i = 0;
            while ( i < filter.Length )
            {
                char c = filter[i];
                if ( Char.IsWhiteSpace( c ) )
                {
                    i++;
                    continue;
                }

                // Inside a literal a doubled quote is one quote, so 'O''Brien' yields O'Brien; the
                // quotes themselves are not kept in Text.
                if ( c == '\'' )
                {
                    StringBuilder buf = new StringBuilder();
                    bool closed = false;
                    i++;
                    while ( i < filter.Length )
                    {
                        if ( filter[i] == '\'' )
                        {
                            if ( i + 1 < filter.Length && filter[i + 1] == '\'' )
                            {
                                buf.Append( '\'' );
                                i += 2;
                                continue;
                            }
                            closed = true;
                            i++;
                            break;
                        }
                        buf.Append( filter[i] );
                        i++;
                    }
                    if ( !closed )
                    {
                        throw new ArgumentException( "Unterminated string literal in filter." );
                    }
                    tokens.Add( new Token { Kind = TokenType.String, Text = buf.ToString() } );
                    continue;
                }

                // A minus counts only when a digit follows it, so "a-5" gives Word a and Number
                // -5, and a lone '-' falls through to the error below. Digits and dots are
                // collected freely, so "1.2.3" becomes one Number token that is rejected later by
                // Decimal.TryParse.
                if ( Char.IsDigit( c ) || ( c == '-' && i + 1 < filter.Length && Char.IsDigit( filter[i + 1] ) ) )
                {
                    int start = i;
                    i++;
                    while ( i < filter.Length && ( Char.IsDigit( filter[i] ) || filter[i] == '.' ) )
                    {
                        i++;
                    }
                    tokens.Add( new Token { Kind = TokenType.Number, Text = filter.Substring( start, i - start ) } );
                    continue;
                }

                // The name ends at the first ']', so brackets cannot nest. Its content must match
                // the identifier pattern and contain no dot, which rejects [t.Col] and [a b].
                if ( c == '[' )
                {
                    int close = filter.IndexOf( ']', i + 1 );
                    if ( close < 0 )
                    {
                        throw new ArgumentException( "Unterminated bracketed identifier in filter." );
                    }
                    string inner = filter.Substring( i + 1, close - i - 1 );
                    if ( !IsValidIdentifier( inner ) || inner.IndexOf( '.' ) >= 0 )
                    {
                        throw new ArgumentException( "Invalid identifier in filter." );
                    }
                    tokens.Add( new Token { Kind = TokenType.Identifier, Text = inner } );
                    i = close + 1;
                    continue;
                }

                // Keywords such as AND or ORDER also come out here as Words. Char.IsLetter accepts
                // non-ASCII letters, but field names are later limited to the ASCII pattern.
                if ( Char.IsLetter( c ) || c == '_' )
                {
                    int start = i;
                    while ( i < filter.Length && ( Char.IsLetterOrDigit( filter[i] ) || filter[i] == '_' || filter[i] == '.' ) )
                    {
                        i++;
                    }
                    tokens.Add( new Token { Kind = TokenType.Word, Text = filter.Substring( start, i - start ) } );
                    continue;
                }

                // Two-character operators are tried before single ones so that "<=" is not split
                // into "<" and "=". At the last character there is nothing to pair with, so the
                // empty string matches nothing.
                string two = ( i + 1 < filter.Length ) ? filter.Substring( i, 2 ) : String.Empty;
                if ( two == "<=" || two == ">=" || two == "<>" || two == "!=" )
                {
                    tokens.Add( new Token { Kind = TokenType.Operator, Text = two } );
                    i += 2;
                    continue;
                }

                if ( c == '=' || c == '<' || c == '>' )
                {
                    tokens.Add( new Token { Kind = TokenType.Operator, Text = c.ToString() } );
                    i++;
                    continue;
                }

                if ( c == '(' || c == ')' )
                {
                    tokens.Add( new Token { Kind = TokenType.Operator, Text = c.ToString() } );
                    i++;
                    continue;
                }

                // Any other character, for example ';', ',', '*' or '"', rejects the whole filter.
                throw new ArgumentException( "Unexpected character in filter." );
            }

            tokens.Add( new Token { Kind = TokenType.End, Text = String.Empty } );
            return tokens;
        }

        /// <summary>
        /// Created once per Build call; _pos only moves forward, and every parse method leaves it
        /// on the first token it did not use.
        /// </summary>
        private sealed class FilterParser
        {
            private readonly List<Token> _tokens;
            private readonly DbCommand _command;
            private int _pos;

            public FilterParser( List<Token> tokens, DbCommand command )
            {
                _tokens = tokens;
                _command = command;
            }

            private Token Current
            {
                get
                {
                    return _tokens[_pos];
                }
            }

            /// <summary>
            /// An optional leading WHERE is skipped, so "WHERE" alone returns an empty string. The
            /// whole condition is one OR expression, and anything left over after the optional
            /// ORDER BY fails: "A = 1 B = 2" throws because B remains.
            /// </summary>
            public string BuildClause()
            {
                if ( IsKeyword( "WHERE" ) )
                {
                    _pos++;
                }

                List<string> predicates = new List<string>();

                if ( Current.Kind != TokenType.End )
                {
                    if ( !IsKeyword( "ORDER" ) )
                    {
                        predicates.Add( ParseOr() );
                    }
                }

                string orderBy = IsKeyword( "ORDER" ) ? ParseOrderBy() : String.Empty;

                if ( Current.Kind != TokenType.End )
                {
                    throw SyntaxException();
                }

                List<string> clauses = new List<string>();
                if ( predicates.Count > 0 )
                {
                    clauses.Add( "WHERE " + String.Join( " AND ", predicates ) );
                }

                if ( orderBy.Length > 0 )
                {
                    clauses.Add( orderBy );
                }

                return String.Join( " ", clauses );
            }

            private string ParseOr()
            {
                List<string> operands = new List<string>();
                operands.Add( ParseAnd() );
                while ( IsKeyword( "OR" ) )
                {
                    _pos++;
                    operands.Add( ParseAnd() );
                }
                if ( operands.Count == 1 )
                {
                    return operands[0];
                }
                return "(" + String.Join( ") OR (", operands ) + ")";
            }

            private string ParseAnd()
            {
                List<string> operands = new List<string>();
                operands.Add( ParsePrimary() );
                while ( IsKeyword( "AND" ) )
                {
                    _pos++;
                    operands.Add( ParsePrimary() );
                }
                if ( operands.Count == 1 )
                {
                    return operands[0];
                }
                return "(" + String.Join( ") AND (", operands ) + ")";
            }

            /// <summary>
            /// Parentheses written in the filter are kept as one more pair around the inner result.
            /// </summary>
            private string ParsePrimary()
            {
                if ( IsOperator( "(" ) )
                {
                    _pos++;
                    string inner = ParseOr();
                    if ( !IsOperator( ")" ) )
                    {
                        throw SyntaxException();
                    }
                    _pos++;
                    return "(" + inner + ")";
                }
                return ParsePredicate();
            }

            /// <summary>
            /// Accepts field IS [NOT] NULL, field [NOT] LIKE value, and field followed by a
            /// comparison operator and a value. "!=" is written out as "&lt;&gt;", and "= NULL" or
            /// "&lt;&gt; NULL" become IS NULL or IS NOT NULL with no parameter. NULL after any
            /// other operator, or after LIKE, reaches ParseValue as a Word and throws.
            /// </summary>
            private string ParsePredicate()
            {
                string fieldRaw = ParseFieldName();
                string op;
                if ( IsKeyword( "IS" ) )
                {
                    _pos++;
                    bool negated = false;
                    if ( IsKeyword( "NOT" ) )
                    {
                        negated = true;
                        _pos++;
                    }
                    Expect( "NULL" );
                    return fieldRaw + ( negated ? " IS NOT NULL" : " IS NULL" );
                }

                if ( IsKeyword( "NOT" ) )
                {
                    _pos++;
                    Expect( "LIKE" );
                    op = "NOT LIKE";
                }
                else if ( IsKeyword( "LIKE" ) )
                {
                    _pos++;
                    op = "LIKE";
                }
                else if ( Current.Kind == TokenType.Operator && Current.Text != "(" && Current.Text != ")" )
                {
                    op = Current.Text == "!=" ? "<>" : Current.Text;
                    _pos++;
                    if ( IsKeyword( "NULL" ) && ( op == "=" || op == "<>" ) )
                    {
                        _pos++;
                        return fieldRaw + ( op == "=" ? " IS NULL" : " IS NOT NULL" );
                    }
                }
                else
                {
                    throw SyntaxException();
                }

                // The name is taken before the parameter is added, so a command that already holds
                // two parameters gets @qlmFilter2, and each later predicate increments the suffix.
                string paramName = "@qlmFilter" + _command.Parameters.Count.ToString( CultureInfo.InvariantCulture );
                AddParameter( paramName, ParseValue() );
                return fieldRaw + " " + op + " " + paramName;
            }

            /// <summary>
            /// Allows one sort field with optional ASC or DESC, then optionally OFFSET n ROWS, and
            /// only after OFFSET, FETCH NEXT m ROWS ONLY. The counts are written inline, but only
            /// after being parsed as non-negative integers.
            /// </summary>
            private string ParseOrderBy()
            {
                Expect( "ORDER" );
                Expect( "BY" );
                StringBuilder clause = new StringBuilder( "ORDER BY " );
                clause.Append( ParseFieldName() );

                if ( IsKeyword( "ASC" ) )
                {
                    _pos++;
                    clause.Append( " ASC" );
                }
                else if ( IsKeyword( "DESC" ) )
                {
                    _pos++;
                    clause.Append( " DESC" );
                }

                if ( IsKeyword( "OFFSET" ) )
                {
                    _pos++;
                    clause.Append( " OFFSET " ).Append( ParseNonNegativeInteger().ToString( CultureInfo.InvariantCulture ) );
                    Expect( "ROWS" );
                    clause.Append( " ROWS" );

                    if ( IsKeyword( "FETCH" ) )
                    {
                        _pos++;
                        Expect( "NEXT" );
                        clause.Append( " FETCH NEXT " ).Append( ParseNonNegativeInteger().ToString( CultureInfo.InvariantCulture ) );
                        Expect( "ROWS" );
                        Expect( "ONLY" );
                        clause.Append( " ROWS ONLY" );
                    }
                }

                return clause.ToString();
            }

            /// <summary>
            /// The value is either a string or a decimal; no explicit DbType is set.
            /// </summary>
            private void AddParameter( string paramName, object value )
            {
                DbParameter parameter = _command.CreateParameter();
                parameter.ParameterName = paramName;
                parameter.Value = value;
                _command.Parameters.Add( parameter );
            }

            /// <summary>
            /// A bracketed name is wrapped in brackets again; a bare name is emitted unchanged and
            /// may contain dots.
            /// </summary>
            private string ParseFieldName()
            {
                string name;
                if ( Current.Kind == TokenType.Identifier )
                {
                    name = "[" + _tokens[_pos++].Text + "]";
                }
                else if ( Current.Kind != TokenType.Word || !IsValidIdentifier( Current.Text ) )
                {
                    throw SyntaxException();
                }
                else
                {
                    name = _tokens[_pos++].Text;
                }
                return name;
            }

            /// <summary>
            /// A string token is returned without quotes; a number is parsed as a decimal in the
            /// invariant culture, so "-3.5" gives -3.5m and "1.2.3" throws.
            /// </summary>
            private object ParseValue()
            {
                switch (Current.Kind) {
                case TokenType.String:
                    return _tokens[_pos++].Text;
                case TokenType.Number:
                    decimal parsedNumber;
                    if ( !Decimal.TryParse( Current.Text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out parsedNumber ) )
                    {
                        throw SyntaxException();
                    }
                    _pos++;
                    return parsedNumber;
                }

                throw SyntaxException();
            }

            /// <summary>
            /// NumberStyles.None allows digits only, so a sign, a decimal point or a value too
            /// large for long fails.
            /// </summary>
            private long ParseNonNegativeInteger()
            {
                long value;
                if ( Current.Kind != TokenType.Number || !Int64.TryParse( Current.Text, NumberStyles.None, CultureInfo.InvariantCulture, out value ) || value < 0 )
                {
                    throw SyntaxException();
                }
                _pos++;
                return value;
            }

            /// <summary>
            /// Comparison ignores case, so "and", "And" and "AND" all match.
            /// </summary>
            private bool IsKeyword( string word )
            {
                return Current.Kind == TokenType.Word && String.Equals( Current.Text, word, StringComparison.OrdinalIgnoreCase );
            }

            private bool IsOperator( string op )
            {
                return Current.Kind == TokenType.Operator && Current.Text == op;
            }

            private void Expect( string word )
            {
                if ( !IsKeyword( word ) )
                {
                    throw SyntaxException();
                }
                _pos++;
            }

            /// <summary>
            /// Every syntax error uses this one message and carries no position.
            /// </summary>
            private ArgumentException SyntaxException()
            {
                return new ArgumentException( "Invalid filter expression." );
            }
        }
    }
}
