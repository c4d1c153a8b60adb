/*
 * Turns expression trees (binary expressions, function calls and literals) into readable,
 * localized phrases, and also collects the names of global variables that those trees refer to.
 * Both walks use the same five function-name tables to decide which arguments of a call are read
 * and in what order. For validator, drag and contains calls the first argument is the subject and
 * is placed before the function's phrase. Setter and getter calls put the phrase first.
 * Description recurses through GetExprDescription down to GetLiteralDescription, variable
 * collection recurses lazily down to GetVariablesInLiteral, and the block methods apply these to
 * each sub-expression of a Block in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Quaratia.International;

namespace Quaratia.DocumentModel.Expressions
{
    /// <summary>
    /// Holds only static members; the private constructor below stops it from being instantiated.
    /// </summary>
    class ExprFunctions
    {
        /// <summary>
        /// Setter calls: argument 0, when present and not null, is cast to LiteralExpr. Argument 1
        /// is the value, introduced by "equal to".
        /// </summary>
        private static readonly string[] SETTER_FUNCTIONS = { "SetCheckState", "SetWidgetFormText", "SetGlobalVariableValue", "SetWidgetRichText", "SetSelectedOption", "SetFocusedWidgetText" };
        /// <summary>
        /// Getter calls: only argument 0 is read, and it follows the function's phrase; any further
        /// arguments are ignored.
        /// </summary>
        private static readonly string[] GETTER_FUNCTIONS = { "GetCheckState", "GetWidgetFormText", "GetGlobalVariableValue", "GetSelectedOption", "GetGlobalVariableLength", "GetWidgetValueLength", "GetPanelState", "GetWidgetVisibility", "GetFocusedWidgetText", "GetDragCursorRectangles", "GetWidgetRectangles" };
        /// <summary>
        /// Validator calls: argument 0 is the subject and argument 1 must be an ArrayExpr whose
        /// items are listed after the phrase.
        /// </summary>
        private static readonly string[] VALIDATOR_FUNCTIONS = { "IsValueAlpha", "IsValueAlphaNumeric", "IsValueNumeric", "IsValueOneOf", "IsValueNotAlpha", "IsValueNotAlphaNumeric", "IsValueNotNumeric", "IsValueNotOneOf" };
        /// <summary>
        /// Drag calls: argument 0 goes before the phrase and argument 1 after it. The contains
        /// calls below have the same shape.
        /// </summary>
        private static readonly string[] DRAG_FUNCTIONS = { "IsEntering", "IsLeaving", "IsOver", "IsNotOver" };
        private static readonly string[] CONTAINS_FUNCTIONS = { "ValueContains", "ValueNotContains" };

        private ExprFunctions()
        {
        }

        /// <summary>
        /// Same as the three-argument overload with no line breaks and with long string literals
        /// shortened.
        /// </summary>
        public static string GetExprDescription(Expr exp)
        {
            return GetExprDescription(exp, false, false);
        }

        /// <summary>
        /// Returns an empty string for null and for any expression that is not a BinaryExpr, FCall
        /// or LiteralExpr, because each "as" cast then yields null. For example,
        /// GetGlobalVariableValue(variable x) Equals the string literal "abc" gives: value of
        /// variable x equals "abc".
        /// </summary>
        public static string GetExprDescription(Expr exp, bool withBreaks, bool verbose)
        {
            string result = "";
            BinaryExpr bexp = exp as BinaryExpr;
            if (bexp != null)
            {
                // The left operand is described first so the text reads in infix order. The same
                // withBreaks and verbose flags are passed to every nested expression.
                result += GetExprDescription(bexp.LeftExpr, withBreaks, verbose);

                // An operator not listed here adds no text, so its two operand descriptions run
                // together.
                switch (bexp.Operation)
                {
                    case BinaryOp.LogicalAnd:
                        // Only "and" and "or" start a new indented line when withBreaks is set;
                        // comparisons always stay inline.
                        if (withBreaks)
                        {
                            result += Local.GetString("\n     and ");
                        }
                        else
                        {
                            result += Local.GetString(" and ");
                        }
                        
                        break;
                    case BinaryOp.LogicalOr:
                        if (withBreaks)
                        {
                            result += Local.GetString("\n     or ");
                        }
                        else
                        {
                            result += Local.GetString(" or ");
                        }
                        break;
                    case BinaryOp.Equals:
                        result += Local.GetString(" equals ");
                        break;
                    case BinaryOp.NotEquals:
                        result += Local.GetString(" does not equal ");
                        break;
                    case BinaryOp.GreaterThan:
                        result += Local.GetString(" is greater than ");
                        break;
                    case BinaryOp.LessThan:
                        result += Local.GetString(" is less than ");
                        break;
                    case BinaryOp.GreaterThanEqualTo:
                        result += Local.GetString(" is greater or equals ");
                        break;
                    case BinaryOp.LessThanEqualTo:
                        result += Local.GetString(" is less or equals ");
                        break;
                }

                result += GetExprDescription(bexp.RightExpr, withBreaks, verbose);

                return result;
            }

            FCall funcCallExpr = exp as FCall;
            if (funcCallExpr != null)
            {
                // A name found in none of the tables still gets its phrase from the switch below,
                // if it has one, but none of its arguments are described.
                bool isSetterFunction = System.Array.IndexOf(SETTER_FUNCTIONS, funcCallExpr.FunctionName) >= 0;
                bool isGetterFunction = System.Array.IndexOf(GETTER_FUNCTIONS, funcCallExpr.FunctionName) >= 0;
                bool isValidatorFunction = System.Array.IndexOf(VALIDATOR_FUNCTIONS, funcCallExpr.FunctionName) >= 0;
                bool isDragFunction = System.Array.IndexOf(DRAG_FUNCTIONS, funcCallExpr.FunctionName) >= 0;
                bool isContainsFunction = System.Array.IndexOf(CONTAINS_FUNCTIONS, funcCallExpr.FunctionName) >= 0;
                // The subject comes before the phrase for validator, drag and contains calls. The
                // three tables share no names, so at most one of these three blocks runs.
                if (isValidatorFunction && funcCallExpr.ArgCount > 0)
                {
                    Expr arg1 = funcCallExpr.GetArg(0);
                    result += GetExprDescription(arg1, withBreaks, verbose);
                }
                if (isDragFunction && funcCallExpr.ArgCount > 0)
                {
                    Expr arg1 = funcCallExpr.GetArg(0);
                    result += GetExprDescription(arg1, withBreaks, verbose);
                }
                if (isContainsFunction && funcCallExpr.ArgCount > 0)
                {
                    Expr arg1 = funcCallExpr.GetArg(0);
                    result += GetExprDescription(arg1, withBreaks, verbose);
                }

                // Validator, drag and contains phrases start with a space to separate them from
                // the subject written just before. Setter and getter phrases end with a space so
                // the argument can follow directly.
                switch (funcCallExpr.FunctionName)
                {
                    case "SetGlobalVariableValue":
                    case "GetGlobalVariableValue":
                        result += Local.GetString("value of variable ");
                        break;
                    case "SetCheckState":
                    case "GetCheckState":
                        result += Local.GetString("is checked of ");
                        break;
                    case "GetSelectedOption":
                    case "SetSelectedOption":
                        result += Local.GetString("selected option of ");
                        break;
                    case "GetWidgetValueLength":
                        result += Local.GetString("length of value of widget ");
                        break;
                    case "GetGlobalVariableLength":
                        result += Local.GetString("length of value of variable ");
                        break;
                    case "SetWidgetRichText":
                    case "SetWidgetFormText":
                    case "GetWidgetFormText":
                        result += Local.GetString("text on widget ");
                        break;
                    case "GetFocusedWidgetText":
                    case "SetFocusedWidgetText":
                        result += Local.GetString("text on focused widget ");
                        break;
                    case "GetPanelState":
                        result += Local.GetString("state of panel ");
                        break;
                    case "GetWidgetVisibility":
                        result += Local.GetString("visibility of panel ");
                        break;
                    case "GetDragCursorRectangles":
                        result += Local.GetString("drag cursor");
                        break;
                    case "GetWidgetRectangles":
                        result += Local.GetString("area of widget ");
                        break;
                    case "IsValueAlpha":
                        result += Local.GetString(" is alpha ");
                        break;
                    case "IsValueAlphaNumeric":
                        result += Local.GetString(" is alpha-numeric ");
                        break;
                    case "IsValueNumeric":
                        result += Local.GetString(" is numeric ");
                        break;
                    case "IsValueOneOf":
                        result += Local.GetString(" is one of ");
                        break;
                    case "IsValueNotAlpha":
                        result += Local.GetString(" is not alpha ");
                        break;
                    case "IsValueNotAlphaNumeric":
                        result += Local.GetString(" is not alpha-numeric ");
                        break;
                    case "IsValueNotNumeric":
                        result += Local.GetString(" is not numeric ");
                        break;
                    case "IsValueNotOneOf":
                        result += Local.GetString(" is not one of ");
                        break;
                    case "IsEntering":
                        result += Local.GetString(" enters ");
                        break;
                    case "IsLeaving":
                        result += Local.GetString(" leaves ");
                        break;
                    case "IsOver":
                        result += Local.GetString(" is over ");
                        break;
                    case "IsNotOver":
                        result += Local.GetString(" is not over ");
                        break;
                    case "ValueContains":
                        result += Local.GetString(" contains ");
                        break;
                    case "ValueNotContains":
                        result += Local.GetString(" does not contain ");
                        break;
                }

                // Setter argument 0 must be a LiteralExpr, or the cast throws
                // InvalidCastException. For example, SetGlobalVariableValue(variable x, "5")
                // gives: value of variable x equal to "5".
                if (isSetterFunction)
                {
                    if (funcCallExpr.ArgCount > 0 && funcCallExpr.GetArg(0) != null)
                    {
                        result += GetLiteralDescription((LiteralExpr)funcCallExpr.GetArg(0), verbose);
                    }

                    if (funcCallExpr.ArgCount > 1)
                    {
                        // When argument 0 is null nothing precedes "equal to" except the phrase,
                        // which already ends in a space, so the leading space is dropped.
                        if (funcCallExpr.GetArg(0) != null)
                        {
                            result += Local.GetString(" equal to ");
                        }
                        else
                        {
                            result += Local.GetString("equal to ");
                        }
                        result += GetExprDescription(funcCallExpr.GetArg(1), withBreaks, verbose);
                    }
                }
                else if (isGetterFunction)
                {
                    if (funcCallExpr.ArgCount > 0)
                    {
                        result += GetExprDescription(funcCallExpr.GetArg(0), withBreaks, verbose);
                    }
                }
                else if (isValidatorFunction && funcCallExpr.ArgCount > 1)
                {
                    // Argument 1 must be an ArrayExpr, or the cast throws. Its items are copied
                    // into a List so they can be counted and indexed.
                    ArrayExpr arg2 = (ArrayExpr)funcCallExpr.GetArg(1);
                    List<Expr> args = new List<Expr>(arg2.Items);
                    for (int i = 0; i < args.Count; i++)
                    {
                        // Joins the items as a list: three items a, b, c give "a, b or c"; two
                        // give "a or b"; one gives just "a"; an empty array adds nothing.
                        if (i == args.Count - 1 && args.Count > 1)
                        {
                            result += Local.GetString(" or ");
                        }
                        else if (i != 0)
                        {
                            result += ", ";
                        }

                        result += GetExprDescription(args[i], withBreaks, verbose);
                    }
                }
                else if (isDragFunction && funcCallExpr.ArgCount > 1)
                {
                    // For example, with argument 0 described as "drag cursor" and argument 1 as
                    // "area of widget W", IsEntering reads: drag cursor enters area of widget W.
                    result += GetExprDescription(funcCallExpr.GetArg(1), withBreaks, verbose);
                }
                else if (isContainsFunction && funcCallExpr.ArgCount > 1)
                {
                    result += GetExprDescription(funcCallExpr.GetArg(1), withBreaks, verbose);
                }

                return result;
            }

            // A literal is described through GetLiteralDescription; any other expression type
            // returns the empty result.
            LiteralExpr literalExpr = exp as LiteralExpr;
            if (literalExpr != null)
            {
                result += GetLiteralDescription(literalExpr, verbose);
            }

            return result;

        }

        /// <summary>
        /// Joins each sub-expression of the block, using "\n     and " when withBreaks is set and
        /// ", and\n " otherwise. Each sub-expression is always described with withBreaks false, so
        /// an and/or inside it stays on one line. An empty block gives an empty string.
        /// </summary>
        public static string GetBlockDescription(Block b, bool withBreaks, bool verbose)
        {
            string result = "";
            bool first = true;
            foreach (Expr exp in b.SubExpressions)
            {
                if (withBreaks && !first)
                {
                    result += Local.GetString("\n     and ");
                }
                else if (!first)
                {
                    result += Local.GetString(Local.GetString(", and\n "));
                }

                result += GetExprDescription(exp, false, verbose);
                first = false;
            }
            return result;
        }

        /// <summary>
        /// Picks the text by the literal's runtime type, testing the types in turn so the first
        /// match wins. NullLiteral and any unlisted literal type give the localized "Unspecified".
        /// </summary>
        public static string GetLiteralDescription(LiteralExpr literal, bool verbose)
        {
            if (literal is DiagramObjectPathLiteral)
            {
                DiagramObjectPathLiteral diagramObjectPathLiteral = (DiagramObjectPathLiteral)literal;
                // Path literals return their stored text unchanged, without quotes or truncation.
                return diagramObjectPathLiteral.LiteralTextValue;
            }
            else if (literal is DynamicPanelDiagramLiteral)
            {
                DynamicPanelDiagramLiteral dynamicPanelDiagramLiteral = (DynamicPanelDiagramLiteral)literal;
                return dynamicPanelDiagramLiteral.LiteralTextValue;
            }
            else if (literal is GlobalVariableLiteral)
            {
                GlobalVariableLiteral globalVarLiteral = (GlobalVariableLiteral)literal;
                // A variable literal with no value gives "Unspecified". Otherwise the value is
                // cast to GlobalVariable and its Name is returned.
                if (globalVarLiteral.LiteralValue != null)
                {
                    GlobalVariable gv = (GlobalVariable)globalVarLiteral.LiteralValue;
                    return gv.Name;
                }

                return Local.GetString("Unspecified");
            }
            else if (literal is StringLiteral || literal is RichTextLiteral)
            {
                string value = literal.LiteralTextValue;

                // Unless verbose, text longer than 30 characters is cut to its first 30 plus
                // "...". A 45-character value becomes 33 characters before quoting. The cut
                // happens before line breaks are removed, so CR and LF count toward the 30 and the
                // result can be shorter.
                if (!verbose && value.Length > 30)
                {
                    value = value.Substring(0, 30) + "...";
                }

                value = value.Replace("\r", "").Replace("\n", "");

                return "\"" + value + "\"";
            }
            else if (literal is BooleanLiteral)
            {
                // LiteralValue is unboxed to bool, so a boolean literal whose value is not a bool
                // throws here.
                bool value = (bool)((BooleanLiteral)literal).LiteralValue;

                return (value == false) ? Local.GetString("false") : Local.GetString("true");
            }
            else if (literal is NullLiteral)
            {
                return Local.GetString("Unspecified");
            }
            return Local.GetString("Unspecified");
        }

        /// <summary>
        /// Lazy: nothing runs until the result is enumerated. Names come out in sub-expression
        /// order and duplicates are not removed.
        /// </summary>
        public static IEnumerable<string> GetBlockUsedVariables(Block b, GlobalVariableSet varSet)
        {
            foreach (Expr exp in b.SubExpressions)
            {
                foreach (string val in GetExprUsedVariables(exp, varSet))
                {
                    yield return val;
                }
            }

        }

        /// <summary>
        /// Follows the same argument paths as GetExprDescription, but yields variable names instead
        /// of text. Cast failures on setter or validator arguments surface only while the caller is
        /// enumerating. Expressions of other types yield nothing.
        /// </summary>
        public static IEnumerable<string> GetExprUsedVariables(Expr exp, GlobalVariableSet varSet)
        {
            BinaryExpr bexp = exp as BinaryExpr;
            if (bexp != null)
            {
                foreach (string val in GetExprUsedVariables(bexp.LeftExpr, varSet))
                {
                    yield return val;
                }

                foreach (string val in GetExprUsedVariables(bexp.RightExpr, varSet))
                {
                    yield return val;
                }
            }

            FCall funcCallExpr = exp as FCall;
            if (funcCallExpr != null)
            {
                bool isSetterFunction = System.Array.IndexOf(SETTER_FUNCTIONS, funcCallExpr.FunctionName) >= 0;
                bool isGetterFunction = System.Array.IndexOf(GETTER_FUNCTIONS, funcCallExpr.FunctionName) >= 0;
                bool isValidatorFunction = System.Array.IndexOf(VALIDATOR_FUNCTIONS, funcCallExpr.FunctionName) >= 0;
                bool isDragFunction = System.Array.IndexOf(DRAG_FUNCTIONS, funcCallExpr.FunctionName) >= 0;
                bool isContainsFunction = System.Array.IndexOf(CONTAINS_FUNCTIONS, funcCallExpr.FunctionName) >= 0;
                // The subject argument of validator, drag and contains calls is searched first,
                // matching the order used in the description.
                if ((isValidatorFunction || isDragFunction || isContainsFunction) && funcCallExpr.ArgCount > 0)
                {
                    Expr arg1 = funcCallExpr.GetArg(0);
                    foreach (string val in GetExprUsedVariables(arg1, varSet))
                    {
                        yield return val;
                    }
                }

                if (isSetterFunction)
                {
                    if (funcCallExpr.ArgCount > 0 && funcCallExpr.GetArg(0) != null)
                    {
                        // Setter argument 0 is cast to LiteralExpr here as well, so a non-literal
                        // throws during enumeration.
                        foreach (string val in GetVariablesInLiteral((LiteralExpr)funcCallExpr.GetArg(0), varSet))
                        {
                            yield return val;
                        }
                    }

                    if (funcCallExpr.ArgCount > 1)
                    {
                        foreach (string val in GetExprUsedVariables((Expr)funcCallExpr.GetArg(1), varSet))
                        {
                            yield return val;
                        }
                    }
                }
                else if (isGetterFunction)
                {
                    if (funcCallExpr.ArgCount > 0)
                    {
                        foreach (string val in GetExprUsedVariables((Expr)funcCallExpr.GetArg(0), varSet))
                        {
                            yield return val;
                        }
                    }
                }
                else if (isValidatorFunction && funcCallExpr.ArgCount > 1)
                {
                    // Argument 1 must be an ArrayExpr; every item in it is searched, in order.
                    ArrayExpr arg2 = (ArrayExpr)funcCallExpr.GetArg(1);
                    List<Expr> args = new List<Expr>(arg2.Items);

                    for (int i = 0; i < args.Count; i++)
                    {
                        foreach (string val in GetExprUsedVariables(args[i], varSet))
                        {
                            yield return val;
                        }
                    }
                }
                else if ((isDragFunction || isContainsFunction) && funcCallExpr.ArgCount > 1)
                {
                    foreach (string val in GetExprUsedVariables(funcCallExpr.GetArg(1), varSet))
                    {
                        yield return val;
                    }
                }
            }

            LiteralExpr literalExpr = exp as LiteralExpr;
            if (literalExpr != null)
            {
                foreach (string val in GetVariablesInLiteral(literalExpr, varSet))
                {
                    yield return val;
                }
            }
        }

        /// <summary>
        /// Returns a non-generic IEnumerable; the callers' foreach over string casts each element
        /// back to string. Boolean, null and any unlisted literal types yield nothing.
        /// </summary>
        private static IEnumerable GetVariablesInLiteral(LiteralExpr literal, GlobalVariableSet varSet)
        {
            if (literal is DiagramObjectPathLiteral || literal is DynamicPanelDiagramLiteral)
            {
                // nothing needs to be displayed for these
            }
            else if (literal is GlobalVariableLiteral)
            {
                GlobalVariableLiteral globalVarLiteral = (GlobalVariableLiteral)literal;
                GlobalVariable gv = varSet.GetGlobalVariableById(globalVarLiteral.VariableId);
                if (gv != null)
                {
                    yield return gv.Name;
                }
            }
            else if (literal is StringLiteral)
            {
                StringLiteral sl = literal as StringLiteral;
                foreach (string val in StringLiteral.GetVariablesInText(sl.RawValue, varSet))
                {
                    yield return val;
                }
            }
            else if (literal is RichTextLiteral)
            {
                RichTextLiteral rtl = literal as RichTextLiteral;
                foreach (string val in RichTextLiteral.GetVariablesInRichText(rtl.RawValue, varSet))
                {
                    yield return val;
                }

            }
        }
    }

}
