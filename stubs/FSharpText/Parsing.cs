// Stand-in for the F# parser runtime (Microsoft.FSharp.Text.Parsing), which no package served here
// holds: an LR parser driver over generated tables, with only the members the project calls.
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Text.Lexing;

namespace Microsoft.FSharp.Text.Parsing
{
    /// <summary>What a reduction sees of the symbols of the production being reduced.</summary>
    public interface IParseState
    {
        /// <summary>The value of symbol n (from 1) of the production's right side.</summary>
        object GetInput(int n);

        /// <summary>Where symbol n (from 1) of the production's right side ends.</summary>
        Position InputEndPosition(int n);
    }

    public sealed class ParseErrorContext<T>
    {
        public ParseErrorContext(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    /// <summary>Thrown by the reduction of the start production, carrying the parse's result.</summary>
    public sealed class Accept : Exception
    {
        public Accept(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    /// <summary>
    /// The parse tables and the driver over them. Actions are ushort values: ShiftAction | state,
    /// ReduceAction | production, or ErrorAction. The action row of a state holds its number of
    /// pairs, its default action, then (terminal tag, action) pairs. The goto row of a
    /// non-terminal holds its number of pairs, then (from state, to state) pairs. The row of a
    /// state in the production table holds its number of productions, then their indexes.
    /// immediateActions[s] is the production that state s reduces without looking ahead, or
    /// ushort.MaxValue.
    /// </summary>
    public sealed class Tables<T>
    {
        private const ushort ShiftAction = 0x0000, ReduceAction = 0x4000, ErrorAction = 0x8000, KindMask = 0xC000;
        private const ushort NoImmediateAction = ushort.MaxValue;

        private readonly FSharpFunc<IParseState, object>[] _Reductions;
        private readonly int _EndOfInputTag;
        private readonly FSharpFunc<T, int> _TagOfToken;
        private readonly FSharpFunc<T, object> _DataOfToken;
        private readonly ushort[] _ActionTableElements, _ActionTableRowOffsets;
        private readonly ushort[] _ReductionSymbolCounts, _ImmediateActions;
        private readonly ushort[] _Gotos, _GotoRowOffsets;
        private readonly ushort[] _StateToProdIdxs, _StateToProdIdxsRowOffsets;
        private readonly ushort[] _ProductionToNonTerminal;
        private readonly FSharpFunc<ParseErrorContext<T>, Unit> _ParseError;
        private readonly int _NumTerminals;

        public Tables(FSharpFunc<IParseState, object>[] reductions, int endOfInputTag,
                      FSharpFunc<T, int> tagOfToken, FSharpFunc<T, object> dataOfToken,
                      ushort[] actionTableElements, ushort[] actionTableRowOffsets,
                      ushort[] reductionSymbolCounts, ushort[] immediateActions,
                      ushort[] gotos, ushort[] sparseGotoTableRowOffsets,
                      ushort[] stateToProdIdxsTableElements, ushort[] stateToProdIdxsTableRowOffsets,
                      ushort[] productionToNonTerminalTable, FSharpFunc<ParseErrorContext<T>, Unit> parseError,
                      int numTerminals, int tagOfErrorTerminal)
        {
            _Reductions = reductions;
            _EndOfInputTag = endOfInputTag;
            _TagOfToken = tagOfToken;
            _DataOfToken = dataOfToken;
            _ActionTableElements = actionTableElements;
            _ActionTableRowOffsets = actionTableRowOffsets;
            _ReductionSymbolCounts = reductionSymbolCounts;
            _ImmediateActions = immediateActions;
            _Gotos = gotos;
            _GotoRowOffsets = sparseGotoTableRowOffsets;
            _StateToProdIdxs = stateToProdIdxsTableElements;
            _StateToProdIdxsRowOffsets = stateToProdIdxsTableRowOffsets;
            _ProductionToNonTerminal = productionToNonTerminalTable;
            _ParseError = parseError;
            _NumTerminals = numTerminals;
        }

        /// <summary>Parses the input from startState and returns what the accepting reduction carries.</summary>
        public object Interpret<a>(FSharpFunc<LexBuffer<a>, T> lexer, LexBuffer<a> lexbuf, int startState)
        {
            var states = new List<int> { startState };
            var values = new List<object> { null };
            var ends = new List<Position> { lexbuf.EndPos };
            var parseState = new ParseState(values, ends);
            bool haveLookahead = false;
            int tag = 0;
            object data = null;
            while (true)
            {
                int state = states[states.Count - 1];
                int action = _ImmediateActions[state];
                if (action == NoImmediateAction)
                {
                    if (!haveLookahead)
                    {
                        if (lexbuf.IsPastEndOfStream)
                        {
                            tag = _EndOfInputTag;
                            data = null;
                        }
                        else
                        {
                            T token = lexer.Invoke(lexbuf);
                            tag = _TagOfToken.Invoke(token);
                            data = _DataOfToken.Invoke(token);
                        }
                        if (tag < 0 || tag >= _NumTerminals)
                        {
                            throw new Exception("bad token tag " + tag);
                        }
                        haveLookahead = true;
                    }
                    action = LookupAction(state, tag);
                }
                else
                {
                    action |= ReduceAction;
                }

                switch (action & KindMask)
                {
                    case ShiftAction:
                        states.Add(action & ~KindMask);
                        values.Add(data);
                        ends.Add(lexbuf.EndPos);
                        haveLookahead = false;
                        break;

                    case ReduceAction:
                        int production = action & ~KindMask;
                        int count = _ReductionSymbolCounts[production];
                        parseState.SetWindow(values.Count - count);
                        object value;
                        try
                        {
                            value = _Reductions[production].Invoke(parseState);
                        }
                        catch (Accept accept)
                        {
                            return accept.Value;
                        }
                        // The last symbol's end, or for an empty production the end of the symbol before it.
                        Position end = ends[ends.Count - 1];
                        states.RemoveRange(states.Count - count, count);
                        values.RemoveRange(values.Count - count, count);
                        ends.RemoveRange(ends.Count - count, count);
                        states.Add(LookupGoto(_ProductionToNonTerminal[production], states[states.Count - 1]));
                        values.Add(value);
                        ends.Add(end);
                        break;

                    default:
                        string message = SyntaxErrorMessage(state, tag);
                        _ParseError.Invoke(new ParseErrorContext<T>(message));
                        throw new Exception(message);
                }
            }
        }

        private int LookupAction(int state, int tag)
        {
            int offset = _ActionTableRowOffsets[state];
            int pairs = _ActionTableElements[offset];
            for (int k = 0; k < pairs; k++)
            {
                if (_ActionTableElements[offset + 2 + 2 * k] == tag)
                {
                    return _ActionTableElements[offset + 3 + 2 * k];
                }
            }
            return _ActionTableElements[offset + 1];
        }

        private int LookupGoto(int nonTerminal, int state)
        {
            int offset = _GotoRowOffsets[nonTerminal];
            int pairs = _Gotos[offset];
            for (int k = 0; k < pairs; k++)
            {
                if (_Gotos[offset + 1 + 2 * k] == state)
                {
                    return _Gotos[offset + 2 + 2 * k];
                }
            }
            throw new Exception("no goto from state " + state + " on non-terminal " + nonTerminal);
        }

        /// <summary>Names the token and the non-terminals that the state was in the middle of.</summary>
        private string SyntaxErrorMessage(int state, int tag)
        {
            var message = new StringBuilder("syntax error at token " + tag + " in state " + state + ", while reading non-terminals");
            int offset = _StateToProdIdxsRowOffsets[state];
            var seen = new HashSet<int>();
            for (int k = 1; k <= _StateToProdIdxs[offset]; k++)
            {
                int nonTerminal = _ProductionToNonTerminal[_StateToProdIdxs[offset + k]];
                if (seen.Add(nonTerminal))
                {
                    message.Append(" " + nonTerminal);
                }
            }
            return message.ToString();
        }

        private sealed class ParseState : IParseState
        {
            private readonly List<object> _Values;
            private readonly List<Position> _Ends;
            private int _First;

            public ParseState(List<object> values, List<Position> ends)
            {
                _Values = values;
                _Ends = ends;
            }

            public void SetWindow(int first)
            {
                _First = first;
            }

            public object GetInput(int n)
            {
                return _Values[_First + n - 1];
            }

            public Position InputEndPosition(int n)
            {
                return _Ends[_First + n - 1];
            }
        }
    }
}
