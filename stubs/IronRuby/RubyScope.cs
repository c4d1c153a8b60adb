// Stand-in for the IronRuby runtime's scope, which no package served here holds: only the member
// the project calls.
namespace IronRuby.Runtime
{
    public class RubyScope
    {
        /// <summary>The object that self stands for in the scope.</summary>
        public object SelfObject { get; set; }
    }
}
