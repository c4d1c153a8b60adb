using System;
using System.Runtime.InteropServices;

using Quaratia.Linq;
using Quaratia.DocumentModel.Saving;
using Quaratia.Linq.Collections;

namespace Quaratia.DocumentModel.Expressions
{
    /// <summary>
    /// Represents an expression an identifier in a text string.
    /// This class exists because the underlying expression model doesn't
    /// support mixing text and expressions
    /// </summary>
    class TextVariableIdentifier : PersistableObject
    {

        #region Owned Data

        /// <summary>
        /// Setting this through the property also records the name the variable had at that moment.
        /// </summary>
        private GlobalVariableLiteral _VariableLiteral;
        /// <summary>
        /// Filled only from files that stored positions; later saves leave it out.
        /// </summary>
        private int _StartPosition;
        private int _Length;

        /// <summary>
        /// The variable's name as last written into the text, used to spot renames by comparing
        /// against the live name.
        /// </summary>
        private string _CurrentName;

        #endregion

        #region Construction and Initialization

        /// <summary>
        /// Initializes this object and loads it from the given persistence context.
        /// </summary>
        public TextVariableIdentifier(PackageObject owner, Guid id) : base(owner, id) { }

        /// <summary>
        /// Initializes this object with the given data.
        /// </summary>
        public TextVariableIdentifier(PackageObject owner, GlobalVariableLiteral literal)
            : base(owner)
        {
            VariableLiteral = literal;
        }

        #endregion

        #region Script Data Access

        /// <summary>
        /// Returns the literal that captures the text of this identifier.
        /// </summary>
        [ComVisible(true)]
        public GlobalVariableLiteral VariableLiteral
        {
            [ComVisible(true)]
            get { return _VariableLiteral; }
            private set 
            {
                _VariableLiteral = value;
                // Takes its starting value from the literal, so a fresh identifier begins with the
                // name it was created with.
                CurrentName = _VariableLiteral.LiteralTextValue;
            }
        }

        /// <summary>
        /// Gets the ID of the referred global variable.
        /// </summary>
        [ComVisible(true)]
        public Guid VariableId
        {
            [ComVisible(true)]
            get { return _VariableLiteral.VariableId; }
        }

        /// <summary>
        /// Gets/sets the position in the literal text where this variable
        /// appears.
        /// </summary>
        [ComVisible(true)]
        public int StartPosition
        {
            [ComVisible(true)]
            get { return _StartPosition; }
            private set { _StartPosition = value; }
        }

        /// <summary>
        /// Gets/sets the length of the variable as it appears in the text.
        /// </summary>
        [ComVisible(true)]
        public int Length
        {
            [ComVisible(true)]
            get { return _Length; }
            private set { _Length = value; }
        }

        /// <summary>
        /// Gets the current name of the variable in the text.
        /// </summary>
        [ComVisible(true)]
        public string CurrentName
        {
            [ComVisible(true)]
            get { return _CurrentName; }
            [ComVisible(true)]
            set {_CurrentName = value;}
        }

        /// <summary>
        /// Mimimzed type name for identificaiton of the type when serialized.
        /// </summary>
        [ComVisible(true)]
        public override string TypeName { [ComVisible(true)] get { return "Quaratia:Expr:TextVariableIdentifier"; } }


        #endregion

        #region Commit and Load

        /// <summary>
        /// Commits the state of this object and its owned data to its associated persistence context.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            // don't save position, since we use string refractoring to update literals
            // in the string.

            AssociatedContext["variable-literal"] = new InternalObjectReference(_VariableLiteral);
            // Saved so renames made while the document is closed can still be matched on load.
            AssociatedContext["current-name"] = new Scalar(CurrentName);
        }

        /// <summary>
        /// Informs this object to load its owned state and data from its associated persistence context.
        /// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            var ctx = AssociatedContext;
            // Only files written with positions contain "start-position"; newer files leave
            // StartPosition and Length at zero.
            if (ctx["start-position"] != null)
            {
                StartPosition = (int)ctx["start-position"];
                Length = (int)ctx["length"];
            }
            // Assigned to the field directly, so CurrentName is not taken from the literal here.
            _VariableLiteral = (GlobalVariableLiteral)((ObjectReference)ctx["variable-literal"]).ReferredObject;

            // Files older than 6.0 have no "current-name" entry, and CurrentName stays null.
            if (ctx.PackageContext.SavedVersion >= new Version(6, 0))
            {
                CurrentName = (string)((Scalar)ctx.GetEntry("current-name")).Value;
            }
        }
        #endregion
    }
}
