/*
 * Checks how Evaluater handles [[...]] expressions: generate splices each resolved expression into
 * script, refractor renames variables, getVariableSet collects them, and the parser's tree shows
 * precedence. A fake scope turns each known name into a variable whose script is "v_" plus the
 * name, so every expected string shows which names resolved; Generate fixes that scope to a, b and
 * c.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaratia.StringFunctionsParser;
using Xunit;

namespace Quaratia.Tests
{
    [Collection("Platform")]
    public class ExpressionCompilerTests
    {
        private class Variable : IVariable
        {
            public string Name { get; set; }
            public string GetQuaratiaScript() { return "v_" + Name; }
        }

        private class Scope : IScope
        {
            private readonly Dictionary<string, IVariable> _Variables = new Dictionary<string, IVariable>();

            /// <summary>
            /// Each name maps to one Variable, and an unknown name gives null, which is how these
            /// tests make an expression fail to resolve.
            /// </summary>
            public Scope(params string[] names)
            {
                foreach (var name in names) _Variables[name] = new Variable { Name = name };
            }

            public IVariable GetVarByName(string name)
            {
                IVariable variable;
                return _Variables.TryGetValue(name, out variable) ? variable : null;
            }
        }

        private static string Generate(string text)
        {
            return Evaluater.generate(text, new Scope("a", "b", "c"));
        }

        [Fact]
        public void GenerateTurnsEachExpressionIntoScriptAndLeavesErrorsAsWritten()
        {
            // name resolves and is spliced in as ' + (v_name) + ', while nope is not in the scope
            // and stays as the original bracketed text.
            Assert.Equal("Hi ' + (v_name) + ', [[nope]]!", Evaluater.generate("Hi [[name]], [[nope]]!", new Scope("name")));
        }

        [Fact]
        public void RefractorRenamesEveryUseOfAVariable()
        {
            var refractorer = new Refractorer();
            refractorer.AddItemToRefactor("a", "alpha");
            Assert.Equal("[[alpha + alpha.length]] [[b]]", Evaluater.refractor("[[a + a.length]] [[b]]", new Scope("a", "b"), refractorer));
        }

        [Fact]
        public void GetVariableSetCollectsTheVariablesReached()
        {
            // zz is not in scope and the bare a lies outside brackets, so only a and b come back;
            // a appears twice but once in the result, and the names are sorted before comparing.
            var names = Evaluater.getVariableSet("[[a * b]] [[a]] [[zz]] a", new Scope("a", "b", "c")).Select(v => v.Name);
            Assert.Equal(new[] { "a", "b" }, names.OrderBy(n => n));
        }

        private static Tokens.expr Parse(string text)
        {
            // The text goes in as ASCII bytes, and the parser tables run directly over the lexer's
            // tokens, giving the raw tree without generate.
            var lexbuf = Microsoft.FSharp.Text.Lexing.LexBuffer<byte>.FromBytes(Encoding.ASCII.GetBytes(text));
            return (Tokens.expr)Parser.tables().Interpret(new Evaluater.LexTokenFunc(), lexbuf, 0);
        }

        [Fact]
        public void OperatorsFollowPrecedenceAndAssociativity()
        {
            // a - b - c * -d.e is (a - b) - (c * (-(d.e))).
            var tree = (Tokens.expr.Minus)Parse("a - b - c * -d.e");
            Assert.Equal(7, tree.item1.Tag);
            var times = (Tokens.expr.Times)tree.item2;
            var negative = (Tokens.expr.Negative)times.item2;
            Assert.Equal(12, negative.item.Tag);
            Assert.Equal("' + (v_a * 1.5) + '", Generate("[[a * 1.5]]"));
        }

        [Fact]
        public void ParenthesesKeepTheirGrouping()
        {
            Assert.Equal("' + ((v_a + 1) * 2) + '", Generate("[[(a + 1) * 2]]"));
        }

        [Fact]
        public void NumericFunctionsWrapAVariableInGetNum()
        {
            // toFixed takes a number, so the variable is wrapped in GetNum; length is used on v_b
            // as it is.
            Assert.Equal("' + (GetNum(v_a).toFixed(2)) + ' ' + (v_b.length) + '", Generate("[[a.toFixed(2)]] [[b.length]]"));
        }

        [Fact]
        public void UnknownFunctionsAndPropertiesStayAsWritten()
        {
            Assert.Equal("[[a.foo()]] [[a.bar]]", Generate("[[a.foo()]] [[a.bar]]"));
        }

        [Fact]
        public void IntegersPastIntRangeStayAsWritten()
        {
            // 2147483648 is one past int.MaxValue, so the literal cannot be read as an int and the
            // whole expression stays as text.
            Assert.Equal("[[2147483648]]", Generate("[[2147483648]]"));
        }
    }
}
