/*
 * Builds and runs a table-driven LR parser for expressions, following the layout the FsYacc
 * runtime expects. The expressions cover binary operators, unary signs, parentheses, numbers,
 * identifiers, and call and property forms. Tokens from a caller-supplied lexer become integer
 * tags and payload values through tagOfToken and _fsyacc_dataOfToken. tables() bundles those
 * selectors with state arrays read from Patterns.ParserTables and one reduction object for each of
 * the 21 productions. start and engine pass this bundle to Tables.Interpret, which invokes a
 * reduction each time its production is reduced, building Tokens.expr nodes and argument lists
 * until AcceptExprAction ends the parse. The comparison and hash helpers order and hash tokens by
 * tag first, then by payload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Text;
using Microsoft.FSharp.Text.Lexing;
using Microsoft.FSharp.Text.Parsing;

[CompilationMapping(SourceConstructFlags.Module)]
internal static partial class Parser {

    /// <summary>
    /// Orders two tokens. A null obj sorts before this and returns 1. Tokens with different tags
    /// are ordered by the difference of their tags, and tokens with the same tag compare by
    /// payload. For example, PLUS (tag 5) against INT (tag 11) returns 5 - 11 = -6, so callers
    /// should rely only on the sign. Tags run from 0 to 12, so the subtraction cannot overflow.
    /// </summary>
    internal static int CompareTokens(token @this, token obj, Unit unitVar)
    {
        if (obj == null) { return 1; }
        else {
            int tag11 = @this._tag;
            int tag2 = obj._tag;
            if (tag11 != tag2) { return tag11 - tag2; }
            else {
                // Tags 0 to 9 carry no payload, so two tokens with the same such tag fall through
                // to the final return 0.
                switch (@this.Tag) {
                    case 0: break;
                    case 1: break;
                    case 2: break;
                    case 3: break;
                    case 4: break;
                    case 5: break;
                    case 6: break;
                    case 7: break;
                    case 8: break;
                    case 9: break;
                    case 10:
                        {
                            var thisFloat = (token.FLOAT)@this;
                            var objFloat = (token.FLOAT)obj;
                            IComparer _fsyacc_comp = LanguagePrimitives.GenericComparer;
                            var _fsyac_x = thisFloat.item;
                            var _fsyac_y = objFloat.item;
                            
                            // The three ordered tests settle every pair of ordinary doubles; only
                            // when a NaN is involved do all three fail, and the generic comparer
                            // decides.
                            if (_fsyac_x < _fsyac_y) { return -1; }
                            else if (_fsyac_x > _fsyac_y) { return 1; }
                            else if (_fsyac_x == _fsyac_y) { return 0; } else {
                                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(_fsyacc_comp, _fsyac_x, _fsyac_y);
                            }
                        }
                    case 11:
                        {
                                var thisInt = (token.IntToken)@this;
                                var objInt = (token.IntToken)obj;
                                IComparer _fsyacc_comp = LanguagePrimitives.GenericComparer;
                                var _fsyac_x = thisInt.item;
                                var _fsyac_y = objInt.item;
                            
                                // Yields -1, 1 or 0 directly. Subtracting the two ints instead
                                // could overflow when they have opposite signs and are far apart.
                                if (_fsyac_x < _fsyac_y) {
                                    return -1;
                                }else return _fsyac_x > _fsyac_y ? 1 : 0;
                        }
                    case 12:
                        {
                                var thisId = (token.IdToken)@this;
                                var objId = (token.IdToken)obj;
                                IComparer _fsyacc_comp = LanguagePrimitives.GenericComparer;
                            
                                // Ordinal comparison by character code; the result can be any
                                // negative or positive int, not only -1 or 1.
                                return String.CompareOrdinal(thisId.item, objId.item);
                        }
                }
                return 0;
            }
        }
    }

    /// <summary>
    /// Same ordering as CompareTokens, but the caller supplies the comparer used for the NaN case.
    /// Only obj is tested for null, while the tag and payload are read from objCast, so callers
    /// pass the same token as both arguments.
    /// </summary>
    internal static int CompareTokensWith(IComparer comp, token @this, object obj, token objCast, Unit unitVar)
    {
        if (obj != null) {
            int tag11 = @this._tag;
            int tag2 = objCast._tag;
            if (tag11 != tag2) { return tag11 - tag2; }
            else {
                switch (@this.Tag) {
                    case 0: break;
                    case 1: break;
                    case 2: break;
                    case 3: break;
                    case 4: break;
                    case 5: break;
                    case 6: break;
                    case 7: break;
                    case 8: break;
                    case 9: break;
                    case 10:
                        {
                            var thisFloat = (token.FLOAT)@this;
                            var objFloat = (token.FLOAT)objCast;
                            var _fsyac_x = thisFloat.item;
                            var _fsyac_y = objFloat.item;

                            if (_fsyac_x < _fsyac_y) { return -1; }
                            else if (_fsyac_x > _fsyac_y) { return 1; }
                            else if (_fsyac_x == _fsyac_y) { return 0; } else {
                                // This fallback is the only place comp is used, and it is reached
                                // only for doubles that none of <, > or == relates.
                                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, _fsyac_x, _fsyac_y);
                            }
                        }
                    case 11:
                        {
                            var thisInt = (token.IntToken)@this;
                            var objInt = (token.IntToken)objCast;
                            var _fsyac_x = thisInt.item;
                            var _fsyac_y = objInt.item;

                            if (_fsyac_x < _fsyac_y) {
                                return -1;
                            } else return _fsyac_x > _fsyac_y ? 1 : 0;
                        }
                    case 12:
                        {
                            var thisId = (token.IdToken)@this;
                            var objId = (token.IdToken)objCast;

                            return String.CompareOrdinal(thisId.item, objId.item);
                        }
                }
                return 0;
            }
        }
        else
            return 1;
    }
    /// <summary>
    /// Tokens with the same tag and payload get the same hash. Tokens without a payload hash to
    /// their tag number; payload tokens mix the tag with the payload's hash. Worked example for INT
    /// 5: start at 11, (11 &lt;&lt; 6) + (11 &gt;&gt; 2) = 704 + 2 = 706, add 5 to get 711, then
    /// add the constant to get -1640530816.
    /// </summary>
    internal static int HashToken(IEqualityComparer comp, token @this, Unit unitVar)
    {
        int _hash = default(int);
        switch (@this.Tag) {
            case 0:
                {
                    _hash = 0;
                    break;
                }
            case 1:
                {
                    _hash = 1;
                    break;
                }
            case 2:
                {
                    _hash = 2;
                    break;
                }
            case 3:
                {
                    _hash = 3;
                    break;
                }
            case 4:
                {
                    _hash = 4;
                    break;
                }
            case 5:
                {
                    _hash = 5;
                    break;
                }
            case 6:
                {
                    _hash = 6;
                    break;
                }
            case 7:
                {
                    _hash = 7;
                    break;
                }
            case 8:
                {
                    _hash = 8;
                    break;
                }
            case 9:
                {
                    _hash = 9;
                    break;
                }
            case 10:
                {
                    var floatToken = (token.FLOAT)@this;
                    _hash = 10;
                    // unchecked lets the sum wrap around instead of throwing in a checked context.
                    // The double's hash comes from comp, so it agrees with whatever comparer the
                    // caller uses for equality.
                    _hash = unchecked(-1640531527
                                      + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, floatToken.item)
                                      + ((_hash << 6) + (_hash >> 2))));
                    break;
                }
            case 11:
                {
                    var intToken = (token.IntToken)@this;
                    _hash = 11;
                    _hash = unchecked(-1640531527
                                      + (intToken.item
                                      + ((_hash << 6) + (_hash >> 2))));
                    break;
                }
            case 12:
                {
                    var idToken = (token.IdToken)@this;
                    _hash = 12;
                    _hash = unchecked(-1640531527
                                      + (
                                          ((idToken.item == null) ? 0 : idToken.item.GetHashCode())
                                      + ((_hash << 6) + (_hash >> 2))));
                    break;
                }
        }
        return _hash;
    }
}

internal static partial class Parser {
    [ComVisible(true)]
    public static int tagOfToken(token t) {
        switch (t.Tag) {
            case 0: return 0;
            case 1: return 1;
            case 2: return 2;
            case 3: return 3;
            case 4: return 4;
            case 5: return 5;
            case 6: return 6;
            case 7: return 7;
            case 8: return 8;
            case 9: return 9;
            case 10: return 10;
            case 11: return 11;
            case 12: return 12;
            default: return 0;
        }
    }

    // This function maps integers indexing the symbolic terminals
    // returned by the lexer to a value of type tokenId.
    [ComVisible(true)]
    public static tokenId tokenTagToTokenId(int tokenIdx) {
        // tagOfToken never produces 13 or 15; these are the error and end-of-input
        // pseudo-terminals. Any index outside 0 to 13 and 15, including 14, throws.
        switch (tokenIdx) {
            case 0: return tokenId.TOKEN_EOF;
            case 1: return tokenId.TOKEN_LPAREN;
            case 2: return tokenId.TOKEN_RPAREN;
            case 3: return tokenId.TOKEN_DOT;
            case 4: return tokenId.TOKEN_COMMA;
            case 5: return tokenId.TOKEN_PLUS;
            case 6: return tokenId.TOKEN_MINUS;
            case 7: return tokenId.TOKEN_TIMES;
            case 8: return tokenId.TOKEN_DIVIDE;
            case 9: return tokenId.TOKEN_MODULO;
            case 10: return tokenId.TOKEN_FLOAT;
            case 11: return tokenId.TOKEN_INT;
            case 12: return tokenId.TOKEN_ID;
            case 13: return tokenId.TOKEN_error;
            case 15: return tokenId.TOKEN_end_of_input;
            default: throw new Exception("tokenTagToTokenId: bad token");
        }
    }

    /// <summary>Maps a production index returned in syntax errors to the non terminal that would be produced by that production.</summary>
    [ComVisible(true)]
    public static nonTerminalId prodIdxToNonTerminal(int prodIdx) {
        // The grouping follows the order of _fsyacc_reductions: 0 is the accepting start rule, 1
        // is start, 2 to 7 are Expr, 8 to 10 Desg, 11 to 13 Desg2, 14 to 17 Desg3 and 18 to 20
        // ExprList. Change this switch and that array together.
        switch (prodIdx) {
            case 0:
                return nonTerminalId.NONTERM__startstart;
            case 1:
                return nonTerminalId.NONTERM_start;
            case 2:
                return nonTerminalId.NONTERM_Expr;
            case 3:
                return nonTerminalId.NONTERM_Expr;
            case 4:
                return nonTerminalId.NONTERM_Expr;
            case 5:
                return nonTerminalId.NONTERM_Expr;
            case 6:
                return nonTerminalId.NONTERM_Expr;
            case 7:
                return nonTerminalId.NONTERM_Expr;
            case 8:
                return nonTerminalId.NONTERM_Desg;
            case 9:
                return nonTerminalId.NONTERM_Desg;
            case 10:
                return nonTerminalId.NONTERM_Desg;
            case 11:
                return nonTerminalId.NONTERM_Desg2;
            case 12:
                return nonTerminalId.NONTERM_Desg2;
            case 13:
                return nonTerminalId.NONTERM_Desg2;
            case 14:
                return nonTerminalId.NONTERM_Desg3;
            case 15:
                return nonTerminalId.NONTERM_Desg3;
            case 16:
                return nonTerminalId.NONTERM_Desg3;
            case 17:
                return nonTerminalId.NONTERM_Desg3;
            case 18:
                return nonTerminalId.NONTERM_ExprList;
            case 19:
                return nonTerminalId.NONTERM_ExprList;
            case 20:
                return nonTerminalId.NONTERM_ExprList;
            default: throw new Exception("prodIdxToNonTerminal: bad production index");
        }
    }
    [ComVisible(true)]
    public static int _fsyacc_endOfInputTag {
        [DebuggerNonUserCodeAttribute]
        [ComVisible(true)]
        get {
            return 15;
        }
    }
    [ComVisible(true)]
    public static int _fsyacc_tagOfErrorTerminal {
        [DebuggerNonUserCodeAttribute]
        [ComVisible(true)]
        get {
            return 13;
        }
    }
    [ComVisible(true)]
    public static string token_to_string(token t) {
        switch (t.Tag) {
            case 0: return "EOF";
            case 1: return "LPAREN";
            case 2: return "RPAREN";
            case 3: return "DOT";
            case 4: return "COMMA";
            case 5: return "PLUS";
            case 6: return "MINUS";
            case 7: return "TIMES";
            case 8: return "DIVIDE";
            case 9: return "MODULO";
            case 10: return "FLOAT";
            case 11: return "INT";
            case 12: return "ID";
            default: return "EOF";
        }
    }
    [ComVisible(true)]
    public static object _fsyacc_dataOfToken(token t) {
        switch (t.Tag) {
            case 0: return null;
            case 1: return null;
            case 2: return null;
            case 3: return null;
            case 4: return null;
            case 5: return null;
            case 6: return null;
            case 7: return null;
            case 8: return null;
            case 9: return null;
            case 10: {
                    var floatToken = (token.FLOAT)t;
                    return (object)floatToken.item;
                }
            case 11: {
                    var intToken = (token.IntToken)t;
                    return (object)intToken.item;
                }
            case 12: {
                    var idToken = (token.IdToken)t;
                    return (object)idToken.item;
                }
            default: return null;
        }
    }
    /// <summary>
    /// This and the following ushort[] properties forward arrays held in Patterns.ParserTables.
    /// tables() passes them to Tables by position, so each property must reach the matching
    /// argument slot there.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    [ComVisible(true)]
    public static ushort[] _fsyacc_gotos {
        [ComVisible(true)]
        get {
            return Patterns.ParserTables.ActionData;
        }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    [ComVisible(true)]
    public static ushort[] _fsyacc_sparseGotoTableRowOffsets {
        [ComVisible(true)]
        get {
            return Patterns.ParserTables.StateRowOffsets;
        }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    [ComVisible(true)]
    public static ushort[] _fsyacc_stateToProdIdxsTableElements {
        [ComVisible(true)]
        get {
            return Patterns.ParserTables.RuleDefinitions;
        }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    [ComVisible(true)]
    public static ushort[] _fsyacc_stateToProdIdxsTableRowOffsets {
        [ComVisible(true)]
        get {
            return Patterns.ParserTables.RuleDefinitionOffsets;
        }
    }
    [ComVisible(true)]
    public static int _fsyacc_action_rows {
        [DebuggerNonUserCodeAttribute]
        [ComVisible(true)]
        get {
            return 35;
        }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    [ComVisible(true)]
    public static ushort[] _fsyacc_actionTableElements {
        [ComVisible(true)]
        get {
            return Patterns.ParserTables.TransitionTable;
        }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    [ComVisible(true)]
    public static ushort[] _fsyacc_actionTableRowOffsets {
        [ComVisible(true)]
        get {
            return Patterns.ParserTables.TransitionOffsets;
        }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    [ComVisible(true)]
    public static ushort[] _fsyacc_reductionSymbolCounts {
        [ComVisible(true)]
        get {
            return Patterns.ParserTables.SymbolKinds;
        }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    [ComVisible(true)]
    public static ushort[] _fsyacc_productionToNonTerminalTable {
        [ComVisible(true)]
        get {
            return Patterns.ParserTables.SymbolGroups;
        }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    [ComVisible(true)]
    public static ushort[] _fsyacc_immediateActions {
        [ComVisible(true)]
        get {
            return Patterns.ParserTables.DefaultActions;
        }
    }
    [ComVisible(true)]
    public static FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object>[] _fsyacc_reductions() {
        return new FSharpFunc<IParseState, object>[]{new AcceptExprAction(),
                                                     new ReturnExprAction(),
                                                     new ForwardExprAction(),
                                                     new AddExprAction(),
                                                     new SubtractExprAction(),
                                                     new MultiplyExprAction(),
                                                     new DivideExprAction(),
                                                     new ModuloExprAction(),
                                                     new PassExprAction(),
                                                     new PositiveExprAction(),
                                                     new NegativeExprAction(),
                                                     new FuncCallExprAction(),
                                                     new PropCallExprAction(),
                                                     new ForwardSuffixAction(),
                                                     new ValExprAction(),
                                                     new IntExprAction(),
                                                     new FloatExprAction(),
                                                     new ParenExprAction(),
                                                     new EmptyExprListAction(),
                                                     new SingleExprListAction(),
                                                     new ConsExprListAction()};
    }
    [ComVisible(true)]
    public static Tables<token> tables() {
        FSharpFunc<Microsoft.FSharp.Text.Parsing.ParseErrorContext<token>, Microsoft.FSharp.Core.Unit> a = new ParseErrorHandler();
        // The literal arguments are positional: 15 is the end-of-input tag, 16 is the number of
        // terminal tags (0 to 15), and 13 is the error-terminal tag. They match the properties
        // defined above.
        return new Tables<token>(_fsyacc_reductions(), 15, new TokenTagSelector(), new TokenDataSelector(),
                                              _fsyacc_actionTableElements, _fsyacc_actionTableRowOffsets,
                                              _fsyacc_reductionSymbolCounts,_fsyacc_immediateActions,
                                              _fsyacc_gotos,_fsyacc_sparseGotoTableRowOffsets,
                                              _fsyacc_stateToProdIdxsTableElements,_fsyacc_stateToProdIdxsTableRowOffsets,
                                              _fsyacc_productionToNonTerminalTable,a,
                                              16, 13);
    }

    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    [ComVisible(true)]
    public static object engine<a>(FSharpFunc<LexBuffer<a>, token> lexer, LexBuffer<a> lexbuf, int startState)
    {
        return tables().Interpret<a>(lexer, lexbuf, startState);
    }

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    [ComVisible(true)]
    public static Tokens.expr start<a>(FSharpFunc<Microsoft.FSharp.Text.Lexing.LexBuffer<a>, token> lexer, Microsoft.FSharp.Text.Lexing.LexBuffer<a> lexbuf) {
        // Parses from start state 0. The result is cast to Tokens.expr, which is what the
        // first reduction accepts.
        return (Tokens.expr)tables().Interpret<a>(lexer, lexbuf, 0);
    }

    /// <summary>
    /// Sets Patterns.ParserTables.CurrentState to 0 once, before any member of Parser is first
    /// used.
    /// </summary>
    static Parser() {
        Patterns.ParserTables.CurrentState = 0;
    }

    [Serializable]
    internal class AcceptExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal AcceptExprAction() { }
        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (Tokens.expr)(parseState.GetInput(1));

            throw new Accept(_1);
        }
    }
    [Serializable]
    internal class ReturnExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal ReturnExprAction() { }
        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (Tokens.expr)(parseState.GetInput(1));

            return _1;
        }
    }
    [Serializable]
    internal class ForwardExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal ForwardExprAction() { }
        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (Tokens.expr)(parseState.GetInput(1));

            return _1;
        }
    }
    [Serializable]
    internal class AddExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal AddExprAction() { }
        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (Tokens.expr)(parseState.GetInput(1));
            var _3 = (Tokens.expr)(parseState.GetInput(3));

            return Tokens.expr.NewPlus(_1, _3);
        }
    }
    [Serializable]
    internal class SubtractExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal SubtractExprAction() { }
        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (Tokens.expr)(parseState.GetInput(1));
            var _3 = (Tokens.expr)(parseState.GetInput(3));

            return Tokens.expr.NewMinus(_1, _3);
        }
    }
    [Serializable]
    internal class MultiplyExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal MultiplyExprAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (Tokens.expr)(parseState.GetInput(1));
            var _3 = (Tokens.expr)(parseState.GetInput(3));

            return Tokens.expr.NewTimes(_1, _3);
        }
    }
    [Serializable]
    internal class DivideExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal DivideExprAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (Tokens.expr)(parseState.GetInput(1));
            var _3 = (Tokens.expr)(parseState.GetInput(3));

            return Tokens.expr.NewDivide(_1, _3);
        }
    }
    [Serializable]
    internal class ModuloExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal ModuloExprAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (Tokens.expr)(parseState.GetInput(1));
            var _3 = (Tokens.expr)(parseState.GetInput(3));

            return Tokens.expr.NewModulo(_1, _3);
        }
    }
    [Serializable]
    internal class PassExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal PassExprAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (Tokens.expr)(parseState.GetInput(1));

            return _1;
        }
    }
    [Serializable]
    internal class PositiveExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal PositiveExprAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _2 = (Tokens.expr)(parseState.GetInput(2));

            return Tokens.expr.NewPositive(_2);
        }
    }
    [Serializable]
    internal class NegativeExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal NegativeExprAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _2 = (Tokens.expr)(parseState.GetInput(2));

            return Tokens.expr.NewNegative(_2);
        }
    }
    [Serializable]
    internal class FuncCallExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal FuncCallExprAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (Tokens.expr)(parseState.GetInput(1));
            var _3 = (string)(parseState.GetInput(3));
            var _5 = (FSharpList<Tokens.expr>)(parseState.GetInput(5));
            return Tokens.expr.NewFuncCall(_1, _3, _5);
        }
    }
    [Serializable]
    internal class PropCallExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal PropCallExprAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (Tokens.expr)(parseState.GetInput(1));
            var _3 = (string)(parseState.GetInput(3));

            return Tokens.expr.NewPropCall(_1, _3);
        }
    }
    [Serializable]
    internal class ForwardSuffixAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal ForwardSuffixAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (Tokens.expr)(parseState.GetInput(1));

            return _1;
        }
    }
    [Serializable]
    internal class ValExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal ValExprAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (string)(parseState.GetInput(1));

            return Tokens.expr.NewVal(_1,parseState.InputEndPosition(1));
        }
    }
    [Serializable]
    internal class IntExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal IntExprAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (int)(parseState.GetInput(1));

            return Tokens.expr.NewInt(_1);
        }
    }
    [Serializable]
    internal class FloatExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal FloatExprAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (double)(parseState.GetInput(1));

            return Tokens.expr.NewFloat(_1);
        }
    }
    [Serializable]
    internal class ParenExprAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal ParenExprAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _2 = (Tokens.expr)(parseState.GetInput(2));

            return Tokens.expr.NewParen(_2);
        }
    }
    [Serializable]
    internal class EmptyExprListAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal EmptyExprListAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            return FSharpList<Tokens.expr>.Empty;
        }
    }
    [Serializable]
    internal class SingleExprListAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal SingleExprListAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (Tokens.expr)(parseState.GetInput(1));

            return FSharpList<Tokens.expr>.Cons(_1, FSharpList<Tokens.expr>.Empty);
        }
    }
    [Serializable]
    internal class ConsExprListAction : FSharpFunc<Microsoft.FSharp.Text.Parsing.IParseState, object> {
        internal ConsExprListAction() { }

        [ComVisible(true)]
        public override object Invoke(IParseState parseState) {
            var _1 = (Tokens.expr)(parseState.GetInput(1));
            var _3 = (FSharpList<Tokens.expr>)(parseState.GetInput(3));
            return FSharpList<Tokens.expr>.Cons(_1, _3);
        }
    }
    [Serializable]
    internal class ParseErrorHandler : FSharpFunc<Microsoft.FSharp.Text.Parsing.ParseErrorContext<token>, Unit> {
        internal ParseErrorHandler() { }
        
        [ComVisible(true)]
        public override Unit Invoke(ParseErrorContext<token> ctxt) {
            String _msg = ctxt.Message;
            Unit unit = null;
            return unit;
        }
    }
    [Serializable]
    internal class TokenTagSelector : FSharpFunc<token, int> {
        internal TokenTagSelector() { }

        [ComVisible(true)]
        public override int Invoke(token t) {
            return Parser.tagOfToken(t);
        }
    }
    [Serializable]
    internal class TokenDataSelector : FSharpFunc<token, object> {
        internal TokenDataSelector() { }

        [ComVisible(true)]
        public override object Invoke(token e) {
            return _fsyacc_dataOfToken(e);
        }
    }
}
