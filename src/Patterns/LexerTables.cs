using Microsoft.FSharp.Text.Lexing;

namespace Patterns
{
    /// <summary>
    /// The scanner of the [[...]] expression language, in the layout that
    /// Microsoft.FSharp.Text.Lexing.AsciiTables reads: row s lists (first, last, next state) triples,
    /// 256 standing for the end of the input, and Actions[s] is the action of Lexer._fslex_token a
    /// match ending in s returns (0 blanks, 1 line ends, 2 INT, 3 FLOAT, 4 ID, 5-13 the operators and
    /// punctuation, 14 the end of the input).
    /// </summary>
    internal static class LexerTables
    {
        private const ushort None = ushort.MaxValue;

        internal static readonly ushort[][] Transitions = new ushort[][] {
            new ushort[] { 9, 9, 1, 10, 10, 2, 13, 13, 2, 32, 32, 1, 37, 37, 11, 40, 40, 12, 41, 41, 13, 42, 42, 9,
                           43, 43, 7, 44, 44, 15, 45, 45, 8, 46, 46, 14, 47, 47, 10, 48, 57, 3, 65, 90, 6, 95, 95, 6,
                           97, 122, 6, 256, 256, 16 },
            new ushort[] { 9, 9, 1, 32, 32, 1 },
            new ushort[] { 10, 10, 2, 13, 13, 2 },
            new ushort[] { 46, 46, 4, 48, 57, 3 },
            new ushort[] { 48, 57, 5 },
            new ushort[] { 48, 57, 5 },
            new ushort[] { 48, 57, 6, 65, 90, 6, 95, 95, 6, 97, 122, 6 },
            new ushort[0], new ushort[0], new ushort[0], new ushort[0], new ushort[0],
            new ushort[0], new ushort[0], new ushort[0], new ushort[0], new ushort[0]
        };

        internal static readonly ushort[] Actions = new ushort[] {
            None, 0, 1, 2, None, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14
        };

        internal static readonly AsciiTables Tables = new AsciiTables(Transitions, Actions);
    }
}
