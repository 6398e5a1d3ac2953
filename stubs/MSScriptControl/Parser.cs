// Part of the Microsoft Script Control stand-in (MSScriptControl): reads one line of VBScript into
// tokens and expression nodes for ScriptControlClass to run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MSScriptControl
{
    internal enum NodeKind
    {
        Literal,
        Name,
        Member,
        Negate,
        Binary
    }

    /// <summary>
    ///     An expression: a literal, a name (a variable or a call), a member of Target, "-" Target or
    ///     Target op Right. Arguments is null where no parentheses follow the name.
    /// </summary>
    internal class Node
    {
        public NodeKind Kind;
        public object Value;
        public string Name;
        public Node Target;
        public Node Right;
        public List<Node> Arguments;
    }

    internal class Parser
    {
        private readonly List<Token> tokens = new List<Token>();
        private int position;

        public Parser(string pstrLine)
        {
            int i = 0;
            while (i < pstrLine.Length)
            {
                char ch = pstrLine[i];
                if (char.IsWhiteSpace(ch))
                {
                    i++;
                }
                else if (ch == '\'')
                {
                    break;
                }
                else if (ch == '"')
                {
                    StringBuilder sbText = new StringBuilder();
                    for (i++; ; i++)
                    {
                        if (i >= pstrLine.Length)
                        {
                            throw ScriptControlClass.ScriptError(1033, "Unterminated string constant");
                        }
                        if (pstrLine[i] == '"')
                        {
                            if (i + 1 < pstrLine.Length && pstrLine[i + 1] == '"')
                            {
                                sbText.Append('"');
                                i++;
                                continue;
                            }
                            i++;
                            break;
                        }
                        sbText.Append(pstrLine[i]);
                    }
                    this.tokens.Add(new Token { Kind = TokenKind.Literal, Value = sbText.ToString() });
                }
                else if (char.IsLetter(ch) || ch == '_')
                {
                    int intStart = i;
                    while (i < pstrLine.Length && (char.IsLetterOrDigit(pstrLine[i]) || pstrLine[i] == '_'))
                    {
                        i++;
                    }
                    string strWord = pstrLine.Substring(intStart, i - intStart);
                    this.tokens.Add(new Token { Kind = TokenKind.Identifier, Text = strWord });
                    if (strWord.Equals("Rem", StringComparison.OrdinalIgnoreCase) && this.tokens.Count == 1)
                    {
                        break;
                    }
                }
                else if (char.IsDigit(ch))
                {
                    int intStart = i;
                    while (i < pstrLine.Length && (char.IsDigit(pstrLine[i])
                        || (pstrLine[i] == '.' && i + 1 < pstrLine.Length && char.IsDigit(pstrLine[i + 1]) && pstrLine.IndexOf('.', intStart, i - intStart) < 0)))
                    {
                        i++;
                    }
                    double dblNumber = double.Parse(pstrLine.Substring(intStart, i - intStart), CultureInfo.InvariantCulture);
                    // Whole values up to int.MaxValue become int and all others become double, so
                    // 7 gives int 7 and 2.5 gives a double. VBScript instead types small literals
                    // such as 7 as Integer and larger ones as Long.
                    object objNumber = dblNumber == Math.Floor(dblNumber) && dblNumber <= int.MaxValue ? (object)(int)dblNumber : dblNumber;
                    this.tokens.Add(new Token { Kind = TokenKind.Literal, Value = objNumber });
                }
                else if (".,()=&+-".IndexOf(ch) >= 0)
                {
                    this.tokens.Add(new Token { Kind = TokenKind.Symbol, Text = ch.ToString() });
                    i++;
                }
                else
                {
                    throw ScriptControlClass.ScriptError(1032, "Invalid character");
                }
            }
        }

        private enum TokenKind
        {
            Identifier,
            Literal,
            Symbol
        }

        public bool AtEnd
        {
            get { return this.position >= this.tokens.Count; }
        }

        public bool Keyword(string pstrWord)
        {
            return this.Accept(TokenKind.Identifier, pstrWord);
        }

        public bool Symbol(string pstrSymbol)
        {
            return this.Accept(TokenKind.Symbol, pstrSymbol);
        }

        public void Expect(string pstrSymbol)
        {
            if (!this.Symbol(pstrSymbol))
            {
                throw ScriptControlClass.ScriptError(1002, "Syntax error: expected '" + pstrSymbol + "'");
            }
        }

        public void ExpectEnd()
        {
            if (!this.AtEnd)
            {
                throw ScriptControlClass.ScriptError(1025, "Expected end of statement");
            }
        }

        public string Identifier()
        {
            if (this.AtEnd || this.tokens[this.position].Kind != TokenKind.Identifier)
            {
                throw ScriptControlClass.ScriptError(1010, "Expected identifier");
            }
            return this.tokens[this.position++].Text;
        }

        /// <summary>Comma-separated expressions.</summary>
        public List<Node> Arguments()
        {
            List<Node> lstArguments = new List<Node>();
            do
            {
                lstArguments.Add(this.Expression());
            }
            while (this.Symbol(","));
            return lstArguments;
        }

        public Node Expression()
        {
            Node objLeft = this.Unary();
            // All three operators share one level and group from the left, while VBScript does +
            // and - before &. So "a" & 1 + 2 gives "a3" in VBScript, but here it becomes ("a" & 1)
            // + 2, and "a1" then fails as a number with error 13.
            while (!this.AtEnd && this.tokens[this.position].Kind == TokenKind.Symbol && "&+-".Contains(this.tokens[this.position].Text))
            {
                string strOperator = this.tokens[this.position++].Text;
                objLeft = new Node { Kind = NodeKind.Binary, Name = strOperator, Target = objLeft, Right = this.Unary() };
            }
            return objLeft;
        }

        /// <summary>A literal, a parenthesised expression or a name, followed by members: a.b(1).c</summary>
        public Node Postfix()
        {
            if (this.AtEnd)
            {
                throw ScriptControlClass.ScriptError(1002, "Syntax error");
            }
            Token objToken = this.tokens[this.position];
            Node objNode;
            if (objToken.Kind == TokenKind.Literal)
            {
                this.position++;
                objNode = new Node { Kind = NodeKind.Literal, Value = objToken.Value };
            }
            else if (this.Symbol("("))
            {
                objNode = this.Expression();
                this.Expect(")");
            }
            else
            {
                objNode = new Node { Kind = NodeKind.Name, Name = this.Identifier() };
                objNode.Arguments = this.ParenthesisedArguments();
            }
            while (this.Symbol("."))
            {
                objNode = new Node { Kind = NodeKind.Member, Target = objNode, Name = this.Identifier() };
                objNode.Arguments = this.ParenthesisedArguments();
            }
            return objNode;
        }

        private Node Unary()
        {
            return this.Symbol("-") ? new Node { Kind = NodeKind.Negate, Target = this.Unary() } : this.Postfix();
        }

        private List<Node> ParenthesisedArguments()
        {
            if (!this.Symbol("("))
            {
                return null;
            }
            List<Node> lstArguments = new List<Node>();
            if (!this.Symbol(")"))
            {
                lstArguments = this.Arguments();
                this.Expect(")");
            }
            return lstArguments;
        }

        private bool Accept(TokenKind penmKind, string pstrText)
        {
            if (!this.AtEnd && this.tokens[this.position].Kind == penmKind
                && string.Equals(this.tokens[this.position].Text, pstrText, StringComparison.OrdinalIgnoreCase))
            {
                this.position++;
                return true;
            }
            return false;
        }

        private class Token
        {
            public TokenKind Kind;
            public string Text;
            public object Value;
        }
    }
}
