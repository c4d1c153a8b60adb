// Stand-in for the F# lexer runtime (Microsoft.FSharp.Text.Lexing), which no package served here
// holds: a lexing buffer and a table-driven scanner, with only the members the project calls.
using System;

namespace Microsoft.FSharp.Text.Lexing
{
    /// <summary>A place in the input, counted in buffer elements (bytes) from its start.</summary>
    public sealed class Position
    {
        public Position(int cnum)
        {
            pos_cnum = cnum;
        }

        public int pos_cnum { get; private set; }
    }

    /// <summary>The input and the lexeme last matched in it.</summary>
    public sealed class LexBuffer<T>
    {
        private readonly T[] _Buffer;
        private int _LexemeStart;
        private int _LexemeEnd;

        private LexBuffer(T[] buffer)
        {
            _Buffer = buffer;
        }

        public static LexBuffer<byte> FromBytes(byte[] bytes)
        {
            return new LexBuffer<byte>((byte[])bytes.Clone());
        }

        public T[] Lexeme
        {
            get
            {
                T[] lexeme = new T[_LexemeEnd - _LexemeStart];
                Array.Copy(_Buffer, _LexemeStart, lexeme, 0, lexeme.Length);
                return lexeme;
            }
        }

        public Position StartPos { get { return new Position(_LexemeStart); } }

        public Position EndPos { get { return new Position(_LexemeEnd); } }

        /// <summary>True once the end of the input has been matched as a lexeme.</summary>
        public bool IsPastEndOfStream { get; private set; }

        internal int Length { get { return _Buffer.Length; } }

        internal T this[int index] { get { return _Buffer[index]; } }

        internal void SetLexeme(int start, int end, bool atEndOfStream)
        {
            _LexemeStart = start;
            _LexemeEnd = end;
            IsPastEndOfStream = atEndOfStream;
        }
    }

    /// <summary>
    /// A scanner over byte input. Row s of the transitions lists triples (first, last, next): from
    /// state s, an input in first..last goes to state next, where 256 stands for the end of the
    /// input. actions[s] is the action number a match ending in state s returns, or ushort.MaxValue
    /// where s accepts nothing.
    /// </summary>
    public sealed class AsciiTables
    {
        private const int EndOfInput = 256;
        private const ushort NoAction = ushort.MaxValue;
        private readonly ushort[][] _Transitions;
        private readonly ushort[] _Actions;

        public AsciiTables(ushort[][] transitions, ushort[] actions)
        {
            _Transitions = transitions;
            _Actions = actions;
        }

        /// <summary>
        /// Matches the longest lexeme that starts where the last one ended, and returns its action.
        /// </summary>
        public int Interpret(int state, LexBuffer<byte> lexbuf)
        {
            int start = lexbuf.EndPos.pos_cnum;
            int action = -1, end = start;
            bool matchedEnd = false;
            for (int i = start; ; i++)
            {
                int input = i < lexbuf.Length ? lexbuf[i] : EndOfInput;
                state = NextState(state, input);
                if (state < 0)
                {
                    break;
                }
                if (_Actions[state] != NoAction)
                {
                    action = _Actions[state];
                    end = input == EndOfInput ? i : i + 1;
                    matchedEnd = input == EndOfInput;
                }
                if (input == EndOfInput)
                {
                    break;
                }
            }
            if (action < 0)
            {
                throw new Exception("unrecognized input at position " + start);
            }
            lexbuf.SetLexeme(start, end, matchedEnd);
            return action;
        }

        private int NextState(int state, int input)
        {
            ushort[] row = _Transitions[state];
            for (int k = 0; k + 2 < row.Length; k += 3)
            {
                if (row[k] <= input && input <= row[k + 1])
                {
                    return row[k + 2];
                }
            }
            return -1;
        }
    }
}
