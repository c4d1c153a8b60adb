/*
 * Finds expressions written between double brackets in a string, lexes and parses each into a
 * Tokens.expr tree, and evaluates the tree into STO objects through static MyParser builders.
 * generate replaces each expression with a string splice, getVariableSet collects the variables
 * the expressions reach, and refractor rewrites each expression's text. All three share the same
 * regex and eval, and each adds a scope to MyParser before scanning and closes it after.
 * getVariableSet and refractor also install a collector or refractorer on MyParser first and clear
 * it last, because that state lives in static members.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Quaratia.StringFunctionsParser;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

[Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
internal static class Evaluater
{
    /// <summary>
    /// Works bottom-up: each case evaluates its child nodes first and then passes the results to
    /// the matching MyParser builder, so every STO is built from already-evaluated operands.
    /// </summary>
    [ComVisible(true)]
    public static STO evalExpr(Tokens.expr expr)
    {
        Tokens.expr expr2;
        Tokens.expr expr3;
        string id;
        switch (expr.Tag)
        {
            case 1:
                Tokens.expr.Int intLiteral = (Tokens.expr.Int) expr;
                int qual = intLiteral.item;
                return new Quaratia.StringFunctionsParser.LiteralSTO(Quaratia.StringFunctionsParser.Type.Int, qual);

            case 2:
                Tokens.expr.Float floatLiteral = (Tokens.expr.Float) expr;
                double value = floatLiteral.item;
                return new Quaratia.StringFunctionsParser.LiteralSTO(Quaratia.StringFunctionsParser.Type.Float, value);

            case 3:
                Tokens.expr.Paren paren = (Tokens.expr.Paren) expr;
                expr2 = paren.item;
                return MyParser.Paren(evalExpr(expr2));

            case 4:
                Tokens.expr.Positive positive = (Tokens.expr.Positive) expr;
                expr2 = positive.item;
                return MyParser.UnaryOperation(evalExpr(expr2), new Quaratia.StringFunctionsParser.PositiveOperator());

            case 5:
                Tokens.expr.Negative negative = (Tokens.expr.Negative) expr;
                expr2 = negative.item;
                return MyParser.UnaryOperation(evalExpr(expr2), new Quaratia.StringFunctionsParser.NegativeOperator());

            // item1 is the left operand and item2 the right one. C# evaluates arguments left to
            // right, so the left subtree is evaluated before the right, and the same holds for the
            // cases below.
            case 6:
                Tokens.expr.Plus plus = (Tokens.expr.Plus) expr;
                expr2 = plus.item2;
                expr3 = plus.item1;
                return MyParser.BinaryOperation(evalExpr(expr3), evalExpr(expr2), new Quaratia.StringFunctionsParser.AdditionOperator());

            case 7:
                Tokens.expr.Minus minus = (Tokens.expr.Minus) expr;
                expr2 = minus.item2;
                expr3 = minus.item1;
                return MyParser.BinaryOperation(evalExpr(expr3), evalExpr(expr2), new Quaratia.StringFunctionsParser.SubtractionOperator());

            case 8:
                Tokens.expr.Times times = (Tokens.expr.Times) expr;
                expr2 = times.item2;
                expr3 = times.item1;
                return MyParser.BinaryOperation(evalExpr(expr3), evalExpr(expr2), new Quaratia.StringFunctionsParser.MultiplicationOperator());

            case 9:
                Tokens.expr.Divide divide = (Tokens.expr.Divide) expr;
                expr2 = divide.item2;
                expr3 = divide.item1;
                return MyParser.BinaryOperation(evalExpr(expr3), evalExpr(expr2), new Quaratia.StringFunctionsParser.DivisionOperator());

            case 10:
                Tokens.expr.Modulo modulo = (Tokens.expr.Modulo) expr;
                expr2 = modulo.item2;
                expr3 = modulo.item1;
                return MyParser.BinaryOperation(evalExpr(expr3), evalExpr(expr2), new Quaratia.StringFunctionsParser.ModulusOperator());

            // item1 is the receiver, item2 the function name and item3 the argument list. The
            // receiver is evaluated first, then the name is resolved with GetFunc, and then the
            // arguments are evaluated in list order.
            case 11:
                Tokens.expr.FuncCall call = (Tokens.expr.FuncCall) expr;
                id = call.item2;
                FSharpList<Tokens.expr> exprs = call.item3;
                expr2 = call.item1;
                return MyParser.FuncCall(evalExpr(expr2), MyParser.GetFunc(id), (IEnumerable<STO>) ToStoList(exprs));

            case 12:
                Tokens.expr.PropCall call2 = (Tokens.expr.PropCall) expr;
                id = call2.item2;
                expr2 = call2.item1;
                return MyParser.PropCall(evalExpr(expr2), MyParser.GetProp(id));

            // A tag not handled above is treated as a variable reference, and a node of another
            // kind fails this cast with InvalidCastException. pos_cnum is the character offset of
            // the name in the input, which MyParser.ID receives with the name.
            default:
                Tokens.expr.Val val = (Tokens.expr.Val) expr;
                id = val.item1;
                Microsoft.FSharp.Text.Lexing.Position pos = val.item2;
                return MyParser.ID(id, pos.pos_cnum);
        }
    }

    /// <summary>
    /// Keeps list order: evalExprList evaluates every element first, and ListCollector then appends
    /// each result to the new list.
    /// </summary>
    [ComVisible(true)]
    public static List<STO> ToStoList(FSharpList<Tokens.expr> exprList)
    {
        FSharpList<Quaratia.StringFunctionsParser.STO> exprs = evalExprList(exprList);
        List<STO> myNewList = new List<STO>();
        ListModule.Iterate<Quaratia.StringFunctionsParser.STO>(new ListCollector(myNewList), exprs);
        return myNewList;
    }

    /// <summary>
    /// An F# function object that ListModule.Iterate calls once per element; it appends to the list
    /// it was built with and returns null, which is how F# represents unit.
    /// </summary>
    [Serializable]
    internal class ListCollector : FSharpFunc<Quaratia.StringFunctionsParser.STO, Microsoft.FSharp.Core.Unit>
    {
        [ComVisible(true)]
        public List<Quaratia.StringFunctionsParser.STO> myNewList;

        internal ListCollector(List<Quaratia.StringFunctionsParser.STO> myNewList)
        {
            this.myNewList = myNewList;
        }

        [ComVisible(true)]
        public override Microsoft.FSharp.Core.Unit Invoke(Quaratia.StringFunctionsParser.STO arg00)
        {
            myNewList.Add(arg00);
            return null;
        }
    }

    [ComVisible(true)]
    public static FSharpList<STO> evalExprList(FSharpList<Tokens.expr> exprList)
    {
        // A null tail marks the empty F# list, which yields an empty result.
        if (exprList.TailOrNull == null)
        {
            return FSharpList<Quaratia.StringFunctionsParser.STO>.Empty;
        }
        FSharpList<Tokens.expr> exprs = exprList;
        FSharpList<Tokens.expr> tailOrNull = exprs.TailOrNull;
        Tokens.expr headOrDefault = exprs.HeadOrDefault;
        // Recurses once per element, so depth grows with list length. For [a; b] this builds
        // Cons(eval a, Cons(eval b, Empty)), evaluating the head before the tail.
        return FSharpList<Quaratia.StringFunctionsParser.STO>.Cons(evalExpr(headOrDefault), evalExprList(tailOrNull));
    }

    [ComVisible(true)]
    public static STO eval(string str)
    {
        Microsoft.FSharp.Text.Lexing.LexBuffer<byte> arg00;
        STO sto;
        try
        {
            // Encoding.ASCII turns each non-ASCII character into '?', so the lexer sees that byte
            // instead.
            arg00 = Microsoft.FSharp.Text.Lexing.LexBuffer<byte>.FromBytes(Encoding.ASCII.GetBytes(str));
            // The parser starts in state 0, pulls tokens through LexTokenFunc and returns the tree
            // boxed; UnboxGeneric casts it back to Tokens.expr before evaluation.
            sto = evalExpr(Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Tokens.expr>(Parser.tables().Interpret<byte>(new LexTokenFunc(), arg00, 0)));
        }
        catch (Exception exception)
        {
            // Lexing, parsing and evaluation errors all become an ErrorSTO here, so callers check
            // the result type instead of catching.
            sto = ErrorSTO.GetOverallErrorSTO(exception);
        }
        return sto;
    }

    /// <summary>
    /// Adapts Lexer._fslex_token to the F# function type the parser expects; each call scans one
    /// token from state 0, the same as Lexer.token.
    /// </summary>
    [Serializable]
    internal class LexTokenFunc : FSharpFunc<Microsoft.FSharp.Text.Lexing.LexBuffer<byte>, Parser.token>
    {
        internal LexTokenFunc()
        {
        }

        [ComVisible(true)]
        public override Parser.token Invoke(Microsoft.FSharp.Text.Lexing.LexBuffer<byte> lexbuf)
        {
            return Lexer._fslex_token(0, lexbuf);
        }
    }

    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value), ComVisible(true)]
    public static Regex EXPR_REGEX
    {
        [ComVisible(true)]
        get
        {
            return Patterns.ExpressionPatterns.BracketExpressionRegex;
        }
    }

    [Serializable, Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class GenerateMatchHandler
    {
        public GenerateMatchHandler()
        {
        }

        internal string Invoke(Match match)
        {
            return Evaluater.generateMatch(match);
        }
    }

    /// <summary>
    /// Builds the replacement for one match. If the expression evaluates to an ErrorSTO, the match
    /// is kept unchanged, brackets included. Otherwise, if the STO prints as X, the match becomes
    /// "' + (X) + '".
    /// </summary>
    [ComVisible(true)]
    public static string generateMatch(Match m)
    {
        STO sto = eval(m.Groups[1].ToString());
        ErrorSTO errorsto = sto as ErrorSTO;
        if (errorsto != null)
        {
            return m.ToString();
        }
        return (("' + (" + sto.ToString()) + ") + '");
    }

    [ComVisible(true)]
    public static string generate(string str, Quaratia.StringFunctionsParser.IScope scope)
    {
        // The scope is added before the regex runs, so every match is evaluated against it, and it
        // is closed after all replacements are done.
        Quaratia.StringFunctionsParser.MyParser.AddScope(scope);
        string input = EXPR_REGEX.Replace(str, new MatchEvaluator(new GenerateMatchHandler().Invoke));
        Quaratia.StringFunctionsParser.MyParser.CloseScope();
        return input;
    }

    [ComVisible(true)]
    public static Quaratia.Linq.Collections.AxSet<IVariable> getVariableSet(string str, Quaratia.StringFunctionsParser.IScope scope)
    {
        // Evaluating each bracketed expression adds every variable it reaches to the set.
        Quaratia.Linq.Collections.AxSet<IVariable> set = new Quaratia.Linq.Collections.AxSet<IVariable>();
        // The set is installed before scanning and cleared afterwards, so evaluations outside this
        // call do not add to it. eval results are discarded because only the collected variables
        // are returned.
        Quaratia.StringFunctionsParser.MyParser.SetVariableSet(set);
        Quaratia.StringFunctionsParser.MyParser.AddScope(scope);
        foreach (Match m in EXPR_REGEX.Matches(str))
        {
            eval(m.Groups[1].ToString());
        }
        Quaratia.StringFunctionsParser.MyParser.CloseScope();
        Quaratia.StringFunctionsParser.MyParser.SetVariableSet(null);
        return set;
    }

    [ComVisible(true)]
    public static string refractorMatch(Match m)
    {
        // Instances are cleared for each match, so an expression does not start with the previous
        // match's state. The expression is evaluated before Refractor rewrites its text, and the
        // output is wrapped in "[[" and "]]" again so EXPR_REGEX still matches it.
        Quaratia.StringFunctionsParser.MyParser.ClearRefactorerInstances();
        string str = m.Groups[1].ToString();
        StringBuilder builder = new StringBuilder();
        STO sto = Evaluater.eval(str);
        builder.Append("[[");
        builder.Append(Quaratia.StringFunctionsParser.MyParser.Refractor(str));
        builder.Append("]]");
        return builder.ToString();
    }

    [Serializable, Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class RefractorMatchHandler
    {
        public RefractorMatchHandler()
        {
        }

        internal string Invoke(Match match)
        {
            return Evaluater.refractorMatch(match);
        }
    }

    [ComVisible(true)]
    public static string refractor(string str, Quaratia.StringFunctionsParser.IScope scope, Quaratia.StringFunctionsParser.Refractorer refractorer)
    {
        // Set-up goes refractorer, then scope, and tear-down runs in reverse order; the
        // refractorer stays set while every match in str is processed.
        Quaratia.StringFunctionsParser.MyParser.SetRefractorer(refractorer);
        Quaratia.StringFunctionsParser.MyParser.AddScope(scope);
        string input = EXPR_REGEX.Replace(str, new MatchEvaluator(new RefractorMatchHandler().Invoke));
        Quaratia.StringFunctionsParser.MyParser.CloseScope();
        Quaratia.StringFunctionsParser.MyParser.SetRefractorer(null);
        return input;
    }

    [ComVisible(true)]
    public static void createNewMyParser(Quaratia.StringFunctionsParser.IScope set)
    {
        Quaratia.StringFunctionsParser.MyParser.CreateNewSymbolTable(set);
    }

    [ComVisible(true)]
    public static void addScope(Quaratia.StringFunctionsParser.IScope set)
    {
        Quaratia.StringFunctionsParser.MyParser.AddScope(set);
    }
}

namespace Patterns
{
    internal static class ExpressionPatterns
    {
        /// <summary>
        /// Matches the text between "[[" and the next "]]", with group 1 holding the inner text.
        /// For "a [[x+1]] b [[y]]", the lazy .*? gives two matches, "x+1" and "y". Because .
        /// excludes newline, an expression split across lines does not match.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Regex BracketExpressionRegex = new Regex(@"\[\[(.*?)\]\]");
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int ExpressionCounter;
    }
}
