/*
 * Turns a small filter language into SQL text for a WHERE clause and an optional ORDER BY clause,
 * and moves every quoted or numeric value into a DbParameter on the caller's command. Build skips
 * blank input. Tokenize splits the text into words, bracketed names, quoted strings, numbers and
 * operators, and ends the list with an End token. FilterParser walks that list by recursive
 * descent, with AND binding tighter than OR, and returns the rebuilt clause. Input it cannot
 * handle throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace QlmServerUtils {
  /// <summary>Builds parameterized predicates from filter expressions. User-supplied
  /// values are passed only through DbParameter; identifiers are checked against a
  /// strict identifier pattern.</summary>
  public static class QlmSafeFilterBuilder {
    /// <summary>
    /// One optional dot is allowed, so t.Col passes but a.b.c or 1abc does not.
    /// </summary>
    private static readonly Regex IdentifierPattern = new Regex(
      @"^[A-Za-z_][A-Za-z0-9_]*(\.[A-Za-z_][A-Za-z0-9_]*)?$");

    /// <summary>Determines whether an identifier is safe to embed in a generated
    /// filter clause.</summary>
    public static bool IsValidIdentifier(string identifier)
      => !string.IsNullOrEmpty(identifier) && IdentifierPattern.IsMatch(identifier);

    /// <summary>Validates and parses a filter expression, appending every user-supplied
    /// scalar to the supplied command as a DbParameter. If filter is blank, it returns
    /// an empty string and leaves the command unchanged.</summary>
    public static string Build(string filter, DbCommand command) {
      if (string.IsNullOrWhiteSpace(filter)) {
        return string.Empty;
      }
      List<Token> tokens = Tokenize(filter);
      // Parameters added before a failing token stay on the command when the parser throws.
      return new FilterParser(tokens, command).Parse();
    }

    /// <summary>
    /// Word covers both keywords and plain column names; the parser tells them apart by their text.
    /// </summary>
    private enum TokenType { Word, Identifier, String, Number, Operator, End }

    private sealed class Token {
      public TokenType Kind;
      public string Text;
    }

    private static List<Token> Tokenize(string filter) {
      List<Token> tokens = new List<Token>();
      int pos = 0;
      while (pos < filter.Length) {
        char ch = filter[pos];
        if (char.IsWhiteSpace(ch)) {
          pos++;
        } else if (ch == '\'') {
          StringBuilder literal = new StringBuilder();
          bool terminated = false;
          pos++;
          while (pos < filter.Length) {
            if (filter[pos] == '\'') {
              // A doubled quote inside a literal stands for one quote, so 'O''Brien' yields
              // O'Brien.
              if (pos + 1 < filter.Length && filter[pos + 1] == '\'') {
                literal.Append('\'');
                pos += 2;
                continue;
              }
              terminated = true;
              pos++;
              break;
            }
            literal.Append(filter[pos]);
            pos++;
          }
          // Reaching the end of the filter without a closing quote leaves terminated false.
          if (!terminated) {
            throw new ArgumentException("Unterminated string literal in filter.");
          }
          tokens.Add(new Token {
            Kind = TokenType.String,
            Text = literal.ToString()
          });
        } else if (char.IsDigit(ch) || ch == '-' && pos + 1 < filter.Length && char.IsDigit(filter[pos + 1])) {
          // A minus counts as a sign only when a digit follows it. Digits and dots are taken
          // loosely, so 1.2.3 becomes one token and is rejected later when it fails to parse.
          int start = pos++;
          while (pos < filter.Length && (char.IsDigit(filter[pos]) || filter[pos] == '.')) {
            pos++;
          }
          tokens.Add(new Token {
            Kind = TokenType.Number,
            Text = filter.Substring(start, pos - start)
          });
        } else if (ch == '[') {
          int closing = filter.IndexOf(']', pos + 1);
          if (closing < 0) {
            throw new ArgumentException("Unterminated bracketed identifier in filter.");
          }
          string name = filter.Substring(pos + 1, closing - pos - 1);
          // A bracketed name must be one plain identifier with no dot; ParseIdentifier puts the
          // brackets back when emitting it.
          if (!IsValidIdentifier(name) || name.IndexOf('.') >= 0) {
            throw new ArgumentException("Invalid bracketed identifier in filter.");
          }
          tokens.Add(new Token {
            Kind = TokenType.Identifier,
            Text = name
          });
          pos = closing + 1;
        } else if (char.IsLetter(ch) || ch == '_') {
          int start = pos;
          // Dots are kept so t.Col stays one word; ParseIdentifier later checks it against
          // IdentifierPattern.
          while (pos < filter.Length && (char.IsLetterOrDigit(filter[pos]) || filter[pos] == '_' || filter[pos] == '.')) {
            pos++;
          }
          tokens.Add(new Token {
            Kind = TokenType.Word,
            Text = filter.Substring(start, pos - start)
          });
        } else {
          // Two-character operators are checked first so <= is not split into < and =. At the last
          // character, pair is empty and the single-character branches decide.
          string pair = pos + 1 < filter.Length ? filter.Substring(pos, 2) : string.Empty;
          if (pair == "<>" || pair == "<=" || pair == ">=" || pair == "!=") {
            tokens.Add(new Token {
              Kind = TokenType.Operator,
              Text = pair
            });
            pos += 2;
          } else if (ch == '=' || ch == '<' || ch == '>') {
            tokens.Add(new Token {
              Kind = TokenType.Operator,
              Text = ch.ToString()
            });
            pos++;
          } else if (ch == '(' || ch == ')') {
            tokens.Add(new Token {
              Kind = TokenType.Operator,
              Text = ch.ToString()
            });
            pos++;
          } else {
            throw new ArgumentException("Unsupported character in filter.");
          }
        }
      }
      // The trailing End token lets Current be read without bounds checks. Each advance happens
      // only after a non-End token has matched, so position never moves past it.
      tokens.Add(new Token {
        Kind = TokenType.End,
        Text = string.Empty
      });
      return tokens;
    }

    private sealed class FilterParser {
      private readonly List<Token> tokens;
      private readonly DbCommand command;
      /// <summary>
      /// Index into tokens of the token being examined.
      /// </summary>
      private int position;

      public FilterParser(List<Token> tokens, DbCommand command) {
        this.tokens = tokens;
        this.command = command;
      }

      private Token Current => tokens[position];

      public string Parse() {
        // A leading WHERE is optional, and ORDER alone skips the predicate, so ORDER BY Name gives
        // only the ORDER BY clause.
        if (IsKeyword("WHERE")) {
          position++;
        }
        List<string> list = new List<string>();
        if (Current.Kind != TokenType.End && !IsKeyword("ORDER")) {
          list.Add(ParseOr());
        }
        string orderBy = IsKeyword("ORDER") ? ParseOrderBy() : string.Empty;
        // Any token left over after the grammar is done rejects the whole filter.
        if (Current.Kind != TokenType.End) {
          throw SyntaxError();
        }
        // For example, WHERE a = 1 ORDER BY b DESC produces WHERE a = @p0 ORDER BY b DESC on a
        // command that had no parameters.
        List<string> parts = new List<string>();
        if (list.Count > 0) {
          parts.Add("WHERE " + string.Join(" AND ", list));
        }
        if (orderBy.Length > 0) {
          parts.Add(orderBy);
        }
        return string.Join(" ", parts);
      }

      private string ParseOr() {
        List<string> list = new List<string> {
          ParseAnd()
        };
        while (IsKeyword("OR")) {
          position++;
          list.Add(ParseAnd());
        }
        // Several terms are parenthesized so precedence survives in the output: a = 1 OR b = 2 AND
        // c = 3 becomes (a = @p0 OR (b = @p1 AND c = @p2)).
        if (list.Count != 1) {
          return "(" + string.Join(" OR ", list) + ")";
        }
        return list[0];
      }

      private string ParseAnd() {
        List<string> list = new List<string> {
          ParsePrimary()
        };
        while (IsKeyword("AND")) {
          position++;
          list.Add(ParsePrimary());
        }
        if (list.Count != 1) {
          return "(" + string.Join(" AND ", list) + ")";
        }
        return list[0];
      }

      private string ParsePrimary() {
        if (IsOperator("(")) {
          position++;
          string inner = ParseOr();
          if (!IsOperator(")")) {
            throw SyntaxError();
          }
          position++;
          // The user's parentheses are kept even when the inner text is already wrapped.
          return "(" + inner + ")";
        }
        return ParseComparison();
      }

      private string ParseComparison() {
        string column = ParseIdentifier();
        // The IS NULL and IS NOT NULL forms add no parameter.
        if (IsKeyword("IS")) {
          position++;
          bool negate = false;
          if (IsKeyword("NOT")) {
            position++;
            negate = true;
          }
          ExpectKeyword("NULL");
          return column + (negate ? " IS NOT NULL" : " IS NULL");
        }
        string op;
        if (IsKeyword("NOT")) {
          position++;
          ExpectKeyword("LIKE");
          op = "NOT LIKE";
        } else if (IsKeyword("LIKE")) {
          position++;
          op = "LIKE";
        } else {
          if (Current.Kind != TokenType.Operator || Current.Text == "(" || Current.Text == ")") {
            throw SyntaxError();
          }
          // != is emitted as <>.
          op = ((Current.Text == "!=") ? "<>" : Current.Text);
          position++;
          // = NULL, <> NULL and != NULL are rewritten to IS forms because SQL comparisons with
          // NULL never evaluate true. With any other operator, NULL reaches ParseValue as a word
          // and throws.
          if (IsKeyword("NULL") && (op == "=" || op == "<>")) {
            position++;
            return column + ((op == "=") ? " IS NULL" : " IS NOT NULL");
          }
        }
        // Parameters are named from the command's current count, so names continue past any
        // already present. The name is taken before ParseValue so it matches the slot AddParameter
        // is about to fill: with two parameters already on the command, this gives @p2.
        string parameterName = "@p" + command.Parameters.Count.ToString(CultureInfo.InvariantCulture);
        AddParameter(parameterName, ParseValue());
        return column + " " + op + " " + parameterName;
      }

      private string ParseOrderBy() {
        ExpectKeyword("ORDER");
        ExpectKeyword("BY");
        StringBuilder stringBuilder = new StringBuilder("ORDER BY ");
        stringBuilder.Append(ParseIdentifier());
        if (IsKeyword("ASC")) {
          position++;
          stringBuilder.Append(" ASC");
        } else if (IsKeyword("DESC")) {
          position++;
          stringBuilder.Append(" DESC");
        }
        // OFFSET and FETCH counts are written into the text rather than passed as parameters. This
        // happens only after they are parsed to long and formatted again, so no user text reaches
        // the output.
        if (IsKeyword("OFFSET")) {
          position++;
          stringBuilder.Append(" OFFSET ").Append(ParseNonNegativeInteger().ToString(CultureInfo.InvariantCulture));
          ExpectKeyword("ROWS");
          stringBuilder.Append(" ROWS");
          // FETCH NEXT is accepted only after OFFSET ... ROWS.
          if (IsKeyword("FETCH")) {
            position++;
            ExpectKeyword("NEXT");
            stringBuilder.Append(" FETCH NEXT ").Append(ParseNonNegativeInteger().ToString(CultureInfo.InvariantCulture));
            ExpectKeyword("ROWS");
            ExpectKeyword("ONLY");
            stringBuilder.Append(" ROWS ONLY");
          }
        }
        return stringBuilder.ToString();
      }

      private object ParseValue() {
        if (Current.Kind == TokenType.String) {
          // The string value is stored without quotes, with doubled quotes already reduced to one.
          return tokens[position++].Text;
        }
        if (Current.Kind == TokenType.Number) {
          // Numbers become decimal, allowing a leading sign and one decimal point. Overflow or a
          // second point makes TryParse fail, and the parser throws.
          if (!decimal.TryParse(Current.Text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var result)) {
            throw SyntaxError();
          }
          position++;
          return result;
        }
        throw SyntaxError();
      }

      private void AddParameter(string name, object value) {
        // The parameter is created through the command, so its type comes from whatever provider
        // the command belongs to.
        DbParameter dbParameter = command.CreateParameter();
        dbParameter.ParameterName = name;
        dbParameter.Value = value;
        command.Parameters.Add(dbParameter);
      }

      private bool IsOperator(string op) => (Current.Kind == TokenType.Operator) && (Current.Text == op);

      /// <summary>
      /// Keywords match case-insensitively, so where, Where and WHERE are the same.
      /// </summary>
      private bool IsKeyword(string keyword) => (Current.Kind == TokenType.Word) && string.Equals(Current.Text, keyword, StringComparison.OrdinalIgnoreCase);

      private void ExpectKeyword(string keyword) {
        if (!IsKeyword(keyword)) {
          throw SyntaxError();
        }
        position++;
      }

      private string ParseIdentifier() {
        if (Current.Kind == TokenType.Identifier) {
          // Bracketed names come back wrapped in brackets again.
          return "[" + tokens[position++].Text + "]";
        }
        if (Current.Kind != TokenType.Word || !IsValidIdentifier(Current.Text)) {
          throw SyntaxError();
        }
        return tokens[position++].Text;
      }

      private long ParseNonNegativeInteger() {
        // NumberStyles.None rejects signs, decimal points and surrounding whitespace, so -1 and
        // 2.5 fail, as does any value beyond long range.
        if (Current.Kind != TokenType.Number || 
            !long.TryParse(Current.Text, NumberStyles.None, CultureInfo.InvariantCulture, out var result) || result < 0) {
          throw SyntaxError();
        }
        position++;
        return result;
      }

      /// <summary>
      /// Every parse failure uses the same message, and the offending token is not included.
      /// </summary>
      private ArgumentException SyntaxError() => new ArgumentException("Filter contains unsupported syntax.");
    }
  }

}
