/*
 * Defines the parser's token type. Tags 0 to 9 are shared static instances for the end of input,
 * brackets, dot, comma and the operators. The FLOAT, IntToken and IdToken subclasses carry a
 * double, an int or a string, with tags 10 to 12. Comparison, equality and hashing are all
 * delegated to the CompareTokens, CompareTokensWith and HashToken helpers of Parser. tokenId names
 * the same tags in the same order.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

internal static partial class Parser {
    /// <summary>
    /// A token of the [[...]] expression language. The tag is the terminal index that tagOfToken
    /// and token_to_string use; FLOAT, INT and ID carry a payload.
    /// </summary>
    [Serializable]
    public class token : IComparable<token>, IComparable {
        /// <summary>
        /// Fixed at construction. Tags 0 to 12 line up with the first thirteen tokenId members.
        /// </summary>
        internal readonly int _tag;

        internal token(int tag) { _tag = tag; }

        public int Tag { get { return _tag; } }

        /// <summary>
        /// One instance each, since these tokens carry no payload.
        /// </summary>
        public static readonly token EOF = new token(0);
        public static readonly token LPAREN = new token(1);
        public static readonly token RPAREN = new token(2);
        public static readonly token DOT = new token(3);
        public static readonly token COMMA = new token(4);
        public static readonly token PLUS = new token(5);
        public static readonly token MINUS = new token(6);
        public static readonly token TIMES = new token(7);
        public static readonly token DIVIDE = new token(8);
        public static readonly token MODULO = new token(9);

        /// <summary>
        /// Each call builds a new token holding its value.
        /// </summary>
        public static token NewFLOAT(double item) { return new FLOAT(item); }
        public static token NewINT(int item) { return new IntToken(item); }
        public static token NewID(string item) { return new IdToken(item); }

        public int CompareTo(token obj) { return CompareTokens(this, obj, null); }
        /// <summary>
        /// A non-null argument that is not a token makes the cast throw InvalidCastException.
        /// </summary>
        public int CompareTo(object obj) { return CompareTokensWith(LanguagePrimitives.GenericComparer, this, obj, (token)obj, null); }
        public override int GetHashCode() { return HashToken(LanguagePrimitives.GenericEqualityComparer, this, null); }
        /// <summary>
        /// Gives false for null or a non-token. Otherwise tokens are equal when CompareTokens
        /// returns 0.
        /// </summary>
        public override bool Equals(object obj) { var other = obj as token; return other != null && CompareTokens(this, other, null) == 0; }

        [Serializable]
        public class FLOAT : token {
            internal readonly double item;
            /// <summary>
            /// Tag 10 is TOKEN_FLOAT's position in tokenId.
            /// </summary>
            internal FLOAT(double item) : base(10) { this.item = item; }
        }

        [Serializable]
        public class IntToken : token {
            internal readonly int item;
            /// <summary>
            /// Tag 11 is TOKEN_INT.
            /// </summary>
            internal IntToken(int item) : base(11) { this.item = item; }
        }

        [Serializable]
        public class IdToken : token {
            internal readonly string item;
            /// <summary>
            /// Tag 12 is TOKEN_ID.
            /// </summary>
            internal IdToken(string item) : base(12) { this.item = item; }
        }
    }

    public enum tokenId {
        TOKEN_EOF, TOKEN_LPAREN, TOKEN_RPAREN, TOKEN_DOT, TOKEN_COMMA, TOKEN_PLUS, TOKEN_MINUS, TOKEN_TIMES,
        /// <summary>
        /// TOKEN_end_of_input and TOKEN_error have no token instances here. They take the values 13
        /// and 14.
        /// </summary>
        TOKEN_DIVIDE, TOKEN_MODULO, TOKEN_FLOAT, TOKEN_INT, TOKEN_ID, TOKEN_end_of_input, TOKEN_error
    }

    /// <summary>The non-terminals in the order of Patterns.ParserTables.SymbolGroups.</summary>
    public enum nonTerminalId {
        NONTERM__startstart, NONTERM_start, NONTERM_Expr, NONTERM_Desg, NONTERM_Desg2, NONTERM_Desg3, NONTERM_ExprList
    }
}
