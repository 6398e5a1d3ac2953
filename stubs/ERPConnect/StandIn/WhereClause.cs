// SAP stand-in (host program not rebuilt; used by the ERPConnect replacement): the Open SQL where
// clauses that RFC_READ_TABLE takes in its OPTIONS lines.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ERPConnect.StandIn
{
    /// <summary>
    /// Parses conditions such as TABNAME = 'MARA' AND ( FIELDNAME LIKE 'MAT%' OR NOT POSITION &lt;&gt; '0001' ).
    /// Fields may carry a table prefix (TABLE~FIELD). A clause that does not parse throws
    /// FormatException.
    /// </summary>
    internal sealed class WhereClause
    {
        private readonly List<string> tokens = new List<string>();
        private readonly DdicTable table;
        private int position;

        private WhereClause(string text, DdicTable table)
        {
            this.table = table;
            foreach (Match token in Regex.Matches(text, "'(?:[^']|'')*'|<>|<=|>=|=|<|>|\\(|\\)|[^\\s()=<>']+"))
            {
                this.tokens.Add(token.Value);
            }
        }

        internal static Func<string[], bool> Parse(string text, DdicTable table)
        {
            WhereClause parser = new WhereClause(text, table);
            if (parser.tokens.Count == 0)
            {
                return row => true;
            }

            Func<string[], bool> condition = parser.Or();
            if (parser.position != parser.tokens.Count)
            {
                throw new FormatException("Unexpected " + parser.tokens[parser.position]);
            }

            return condition;
        }

        private string Peek()
        {
            return this.position < this.tokens.Count ? this.tokens[this.position].ToUpperInvariant() : string.Empty;
        }

        private string Next()
        {
            if (this.position >= this.tokens.Count)
            {
                throw new FormatException("Incomplete where clause");
            }

            return this.tokens[this.position++];
        }

        private Func<string[], bool> Or()
        {
            Func<string[], bool> left = this.And();
            while (this.Peek() == "OR")
            {
                this.position++;
                Func<string[], bool> first = left, second = this.And();
                left = row => first(row) || second(row);
            }

            return left;
        }

        private Func<string[], bool> And()
        {
            Func<string[], bool> left = this.Not();
            while (this.Peek() == "AND")
            {
                this.position++;
                Func<string[], bool> first = left, second = this.Not();
                left = row => first(row) && second(row);
            }

            return left;
        }

        private Func<string[], bool> Not()
        {
            if (this.Peek() == "NOT")
            {
                this.position++;
                Func<string[], bool> inner = this.Not();
                return row => !inner(row);
            }

            if (this.Peek() == "(")
            {
                this.position++;
                Func<string[], bool> inner = this.Or();
                if (this.Next() != ")")
                {
                    throw new FormatException("Missing )");
                }

                return inner;
            }

            return this.Comparison();
        }

        private Func<string[], bool> Comparison()
        {
            string name = this.Next();
            int index = this.table.IndexOf(name.Substring(name.IndexOf('~') + 1));
            if (index < 0)
            {
                throw new FormatException("Unknown field " + name);
            }

            string op = this.Next().ToUpperInvariant();
            bool negate = op == "NOT";
            if (negate)
            {
                op = this.Next().ToUpperInvariant();
            }

            string literal = this.Next();
            literal = literal.StartsWith("'", StringComparison.Ordinal) ? literal.Substring(1, literal.Length - 2).Replace("''", "'") : literal;
            literal = literal.TrimEnd();
            Func<string, bool> test;
            switch (op)
            {
                // Every operator compares as text in ordinal order, after trailing blanks are
                // trimmed from both the field value and the literal. SAP compares numeric columns
                // by number, so here '10' < '9' holds, while SAP would find 10 greater than 9.
                case "=": case "EQ": test = v => string.CompareOrdinal(v, literal) == 0; break;
                case "<>": case "NE": test = v => string.CompareOrdinal(v, literal) != 0; break;
                case "<": case "LT": test = v => string.CompareOrdinal(v, literal) < 0; break;
                case ">": case "GT": test = v => string.CompareOrdinal(v, literal) > 0; break;
                case "<=": case "LE": test = v => string.CompareOrdinal(v, literal) <= 0; break;
                case ">=": case "GE": test = v => string.CompareOrdinal(v, literal) >= 0; break;
                case "LIKE":
                    Regex like = new Regex("^" + Regex.Escape(literal).Replace("%", ".*").Replace("_", ".") + "$");
                    test = v => like.IsMatch(v);
                    break;
                default: throw new FormatException("Unknown operator " + op);
            }

            return row => test(row[index].TrimEnd()) != negate;
        }
    }
}
