using System;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Expressions
{
    /// <summary>
    /// A reference to a global variable. The variable is kept by id and looked up in the
    /// document's variable set, so LiteralValue is null once the variable is deleted.
    /// LiteralTextValue is the variable's name when the literal was made, which lets the text
    /// literals spot a rename by comparing it with the live name.
    /// </summary>
    internal class GlobalVariableLiteral : LiteralExpr
    {
        private Guid _VariableId;
        private string _VariableName;

        public GlobalVariableLiteral(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        public GlobalVariableLiteral(PackageObject owner, GlobalVariable variable)
            : base(owner)
        {
            LiteralValue = variable;
        }

        /// <summary>
        /// Gets the ID of the referred global variable.
        /// </summary>
        [ComVisible(true)]
        public Guid VariableId
        {
            [ComVisible(true)]
            get { return _VariableId; }
        }

        [ComVisible(true)]
        public override string LiteralTextValue
        {
            [ComVisible(true)]
            get { return _VariableName; }
        }

        [ComVisible(true)]
        public override object LiteralValue
        {
            [ComVisible(true)]
            get { return ParentDocument.GlobalVariableSet.GetGlobalVariableById(_VariableId); }
            [ComVisible(true)]
            set
            {
                // Anything that is not a GlobalVariable throws InvalidCastException.
                GlobalVariable variable = (GlobalVariable)value;
                _VariableId = variable.VariableId;
                _VariableName = variable.Name;
            }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:Expr:GlobalVariableLiteral"; }
        }

        /// <summary>
        /// The variable's name as the argument the variable functions take, e.g. '$count' in
        /// GetGlobalVariableValue('$count'). A deleted variable gives null.
        /// </summary>
        [ComVisible(true)]
        public override string GetJavaScript()
        {
            GlobalVariable variable = (GlobalVariable)LiteralValue;
            if (variable == null)
            {
                return null;
            }
            return "'$" + variable.Name + "'";
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            AssociatedContext.SaveEntry("variable-id", new Scalar(_VariableId));
            AssociatedContext.SaveEntry("variable-name", new Scalar(_VariableName));
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            _VariableId = (Guid)((Scalar)AssociatedContext.GetEntry("variable-id")).Value;
            _VariableName = (string)((Scalar)AssociatedContext.GetEntry("variable-name")).Value;
        }
    }
}
