/*
 * Binding pairs a RubyScope with the object acting as self; the single-argument constructor takes
 * self from the scope, while the two-argument form accepts a different one.
 */
using System.Dynamic; 
using IronRuby.Runtime;

namespace IronRuby.Builtins {
    internal sealed class Binding {
        private readonly RubyScope/*!*/ _localScope;
        private readonly object _self;

        public RubyScope/*!*/ LocalScope {
            get { return _localScope; }
        }

        public object SelfObject {
            get { return _self; }
        }

        public Binding(RubyScope/*!*/ localScope) : this(localScope, localScope.SelfObject) {
        }

        public Binding(RubyScope/*!*/ localScope, object self) {
            _localScope = localScope;
            _self = self;
        }
    }
}
