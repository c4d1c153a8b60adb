/*
 * An interaction action whose effect is an expression Block, shown to the user as "Set ..." text.
 * The owner-only constructor creates an empty Block, while the id constructor leaves it null for
 * LoadObjectData to fill from the "action" entry. Descriptions come from
 * ExprFunctions.GetBlockDescription when the block holds subexpressions, with a localized
 * placeholder otherwise.
 */
using System;
using System.Runtime.InteropServices;

using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Expressions;

namespace Quaratia.DocumentModel.Interaction
{
    internal class InteractionExprAction : Quaratia.DocumentModel.Interaction.InteractionAction
    {        
        ///<summary></summary>
        public InteractionExprAction(PackageObject owner) : base(owner)
        {
            // A new action starts with an empty Block, so its descriptions show the placeholder
            // text until subexpressions are added.
            _Action = new Quaratia.DocumentModel.Expressions.Block(owner);
        }

        ///<summary></summary>
        public InteractionExprAction(PackageObject owner, Guid id)
            : base(owner, id)
        {
		}

        ///<summary></summary>
        [ComVisible(true)]
        public override void Dispose()
        {
            // The block is disposed together with this action and the field cleared before the
            // base class disposes, so Action reads null afterwards.
            if (_Action != null)
            {
                _Action.Dispose();
                _Action = null;
            }

            base.Dispose();
        }
        
        private Quaratia.DocumentModel.Expressions.Block _Action;
        ///<summary></summary>
        [ComVisible(true)]
        public Quaratia.DocumentModel.Expressions.Block Action
        {
            get
            {
                return _Action;
            }
            set
            {
                // OnActionChanged is raised only when the new block differs from the current one
                // by Equals.
                if(!_Action.Equals(value))
                {
                    _Action = value;
                    OnActionChanged(EventArgs.Empty);
                }
            }
        }        

        ///<summary></summary>
        [ComVisible(true)]
        public override string Description
        {
            get
            {
                // Prefixes the short expression text with the localized "Set " fragment.
                return Quaratia.International.Local.GetString("Set ") + ExprDescription;
            }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public string ExprDescription
        {
            get
            {
				string s = "";

				// The placeholder also covers a null block, as after Dispose.
				if (_Action != null && _Action.SubExpressionCount > 0)
                        s = ExprFunctions.GetBlockDescription(_Action, false, false);
                else
                    s = Quaratia.International.Local.GetString("Variable and Widget value equal to Value");

				return s;
			}

        }

        ///<summary></summary>
        [ComVisible(true)]
        public string FullDescription
        {
            get
            {
                string s = "";

                // Same as ExprDescription except that GetBlockDescription gets true as its third
                // argument, and the "Set " prefix is added here.
                if (_Action != null && _Action.SubExpressionCount > 0)
                    s = ExprFunctions.GetBlockDescription(_Action, false, true);
                else
                    s = Quaratia.International.Local.GetString("Variable and Widget value equal to Value");

                return Quaratia.International.Local.GetString("Set ") + s;
            }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override string EditorText        
        {
            get
            {
                
                // Editor text is fixed and ignores the block: a link-wrapped placeholder formatted
                // into the localized "Set {0}" template.
                return String.Format(Quaratia.International.Local.GetString("Set {0}"), "<a>Variable and Widget value equal to Value</a>");
            }
        }
        ///<summary></summary>
        [ComVisible(true)]
        public override string TypeName
        {
            get
            {
                return "Quaratia:InteractionExprAction";
            }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            // Base data is written first, then the block as an internal reference under "action".
            base.CommitObjectData();
            AssociatedContext.SaveEntry("action", new InternalObjectReference(_Action));
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();

            // The "action" entry must resolve to a Block; it replaces whatever the constructor
            // left in the field.
            _Action = (Block)((ObjectReference)AssociatedContext.GetEntry("action")).ReferredObject;           
        }


    }
}
