using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Text.Lexing;

/// <summary>The syntax tree of an [[...]] expression, as Parser builds it and Evaluater reads it.</summary>
[CompilationMapping(SourceConstructFlags.Module)]
internal static class Tokens
{
    [Serializable]
    public abstract class expr
    {
        internal readonly int _tag;

        internal expr(int tag) { _tag = tag; }

        public int Tag { get { return _tag; } }

        public static expr NewVal(string item1, Position item2) { return new Val(item1, item2); }
        public static expr NewInt(int item) { return new Int(item); }
        public static expr NewFloat(double item) { return new Float(item); }
        public static expr NewParen(expr item) { return new Paren(item); }
        public static expr NewPositive(expr item) { return new Positive(item); }
        public static expr NewNegative(expr item) { return new Negative(item); }
        public static expr NewPlus(expr item1, expr item2) { return new Plus(item1, item2); }
        public static expr NewMinus(expr item1, expr item2) { return new Minus(item1, item2); }
        public static expr NewTimes(expr item1, expr item2) { return new Times(item1, item2); }
        public static expr NewDivide(expr item1, expr item2) { return new Divide(item1, item2); }
        public static expr NewModulo(expr item1, expr item2) { return new Modulo(item1, item2); }
        public static expr NewFuncCall(expr item1, string item2, FSharpList<expr> item3) { return new FuncCall(item1, item2, item3); }
        public static expr NewPropCall(expr item1, string item2) { return new PropCall(item1, item2); }

        /// <summary>A variable: its name and where the name ends in the expression text.</summary>
        [Serializable]
        public class Val : expr
        {
            internal readonly string item1;
            internal readonly Position item2;
            internal Val(string item1, Position item2) : base(0) { this.item1 = item1; this.item2 = item2; }
        }

        [Serializable]
        public class Int : expr
        {
            internal readonly int item;
            internal Int(int item) : base(1) { this.item = item; }
        }

        [Serializable]
        public class Float : expr
        {
            internal readonly double item;
            internal Float(double item) : base(2) { this.item = item; }
        }

        /// <summary>The cases with one operand: Paren, Positive and Negative.</summary>
        [Serializable]
        public abstract class Unary : expr
        {
            internal readonly expr item;
            internal Unary(int tag, expr item) : base(tag) { this.item = item; }
        }

        [Serializable]
        public class Paren : Unary { internal Paren(expr item) : base(3, item) { } }

        [Serializable]
        public class Positive : Unary { internal Positive(expr item) : base(4, item) { } }

        [Serializable]
        public class Negative : Unary { internal Negative(expr item) : base(5, item) { } }

        /// <summary>The binary operations: item1 is the left operand, item2 the right.</summary>
        [Serializable]
        public abstract class Binary : expr
        {
            internal readonly expr item1;
            internal readonly expr item2;
            internal Binary(int tag, expr item1, expr item2) : base(tag) { this.item1 = item1; this.item2 = item2; }
        }

        [Serializable]
        public class Plus : Binary { internal Plus(expr item1, expr item2) : base(6, item1, item2) { } }

        [Serializable]
        public class Minus : Binary { internal Minus(expr item1, expr item2) : base(7, item1, item2) { } }

        [Serializable]
        public class Times : Binary { internal Times(expr item1, expr item2) : base(8, item1, item2) { } }

        [Serializable]
        public class Divide : Binary { internal Divide(expr item1, expr item2) : base(9, item1, item2) { } }

        [Serializable]
        public class Modulo : Binary { internal Modulo(expr item1, expr item2) : base(10, item1, item2) { } }

        /// <summary>A call: the callee, the function name and the arguments.</summary>
        [Serializable]
        public class FuncCall : expr
        {
            internal readonly expr item1;
            internal readonly string item2;
            internal readonly FSharpList<expr> item3;
            internal FuncCall(expr item1, string item2, FSharpList<expr> item3) : base(11) { this.item1 = item1; this.item2 = item2; this.item3 = item3; }
        }

        /// <summary>A property read: the owner and the property name.</summary>
        [Serializable]
        public class PropCall : expr
        {
            internal readonly expr item1;
            internal readonly string item2;
            internal PropCall(expr item1, string item2) : base(12) { this.item1 = item1; this.item2 = item2; }
        }
    }
}
