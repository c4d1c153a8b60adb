/*
 * Converts a byte buffer into parser tokens with a table-driven scanner, mapping each accepted
 * action number to a token. token always starts scanning in state 0, and _fslex_token keeps
 * looping while an action yields no token.
 */
using System;
using System.Globalization;
using System.Text;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Text.Lexing;
using System.Runtime.InteropServices;

[CompilationMapping(SourceConstructFlags.Module)]
internal static class Lexer
{
    [CompilationMapping(SourceConstructFlags.Value), ComVisible(true)]
    public static ushort[][] trans
    {
        [ComVisible(true)]
        get
        {
            return Patterns.LexerTables.Transitions;
        }
    }

    [CompilationMapping(SourceConstructFlags.Value), ComVisible(true)]
    public static ushort[] actions
    {
        [ComVisible(true)]
        get
        {
            return Patterns.LexerTables.Actions;
        }
    }

    [ComVisible(true)]
    public static a _fslex_dummy<a>()
    {
        while (true)
        {
        }
    }

    [ComVisible(true)]
    public static Parser.token token(LexBuffer<byte> lexbuf)
    {
        return _fslex_token(0, lexbuf);
    }

    [ComVisible(true), CompilationArgumentCounts(new int[] { 1, 1 })]
    public static Parser.token _fslex_token(int _fslex_state, LexBuffer<byte> lexbuf)
    {
        while (true)
        {
            // Interpret scans from the given state and returns the action number of the rule that
            // matched; lexbuf.Lexeme then holds the matched bytes.
            switch (_fslex_tables.Interpret(_fslex_state, lexbuf))
            {
                // Actions 0 and 1 produce no token: the matched bytes are dropped and scanning
                // restarts from state 0, so that text never reaches the parser.
                case 0:
                    _fslex_state = 0;
                    continue;

                case 1:
                    _fslex_state = 0;
                    continue;

                // The lexeme is read as ASCII and parsed with the invariant culture; a literal
                // beyond Int32 range, such as 3000000000, makes int.Parse throw OverflowException.
                case 2:
                    return Parser.token.NewINT(int.Parse(Encoding.ASCII.GetString(lexbuf.Lexeme, 0, lexbuf.Lexeme.Length), CultureInfo.InvariantCulture));

                // The invariant culture fixes '.' as the decimal separator, so "2.5" yields 2.5
                // whatever the machine locale is.
                case 3:
                    return Parser.token.NewFLOAT(double.Parse(Encoding.ASCII.GetString(lexbuf.Lexeme, 0, lexbuf.Lexeme.Length), CultureInfo.InvariantCulture));

                case 4:
                    return Parser.token.NewID(Encoding.ASCII.GetString(lexbuf.Lexeme, 0, lexbuf.Lexeme.Length));

                case 5:
                    return Parser.token.PLUS;

                case 6:
                    return Parser.token.MINUS;

                case 7:
                    return Parser.token.TIMES;

                case 8:
                    return Parser.token.DIVIDE;

                case 9:
                    return Parser.token.MODULO;

                case 10:
                    return Parser.token.LPAREN;

                case 11:
                    return Parser.token.RPAREN;

                case 12:
                    return Parser.token.DOT;

                case 13:
                    return Parser.token.COMMA;

                case 14:
                    return Parser.token.EOF;

                // An action number outside 0..14 stops the scan with an exception whose message is
                // "token".
                default:
                    throw new Exception("token");
            }
        }
    }

    /// <summary>
    /// Interpret runs on these tables, and trans and actions also read from Patterns.LexerTables.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value), ComVisible(true)]
    public static AsciiTables _fslex_tables
    {
        [ComVisible(true)]
        get
        {
            return Patterns.LexerTables.Tables;
        }
    }
}
