/*
 * Holds one case of an interaction: a description, an Expr condition and a new-if-group flag, and
 * raises CaseChanged when any of those three setters changes a value. CommitObjectData and
 * LoadObjectData move these values through AssociatedContext entries. When loaded data has no
 * "condition" entry, LoadObjectData keeps any referenced on-load or on-change condition objects
 * and sets conversion flags. OnLoadComplete then rebuilds each flagged one into an equality Expr
 * in _Condition, using the owner's document and diagram.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Expressions;
using Quaratia.International;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Interaction
{
	public class InteractionCase: PersistableObject
	{
		string _Description;
		/// <summary>
		/// Filled only by LoadObjectData when no "condition" entry exists, and read by
		/// OnLoadComplete to build _Condition.
		/// </summary>
		InteractionOnLoadVariableCondition _OnLoadVariableCondition;
		InteractionOnChangeValueCondition _OnChangeValueCondition;
		InteractionTreeMap _InteractionMap;
		Expr _Condition;
		bool _IsNewIfGroup = false;
		/// <summary>
		/// Set only when the matching reference resolves to an object, so OnLoadComplete never
		/// converts a null condition.
		/// </summary>
		bool _ConvertLoadCondition = false;
		bool _ConvertChangeCondition = false;

		public InteractionCase(PackageObject owner)
			: base(owner)
		{
		}
		
		public InteractionCase(PackageObject owner, Guid id)
			: base(owner, id)
		{
		}

		public event EventHandler CaseChanged;
		void OnCaseChanged(EventArgs e)
		{
			if (CaseChanged != null)
			{
				CaseChanged(this, e);
			}
		}

		/// <summary>
		/// Unlike the other setters, this one raises no CaseChanged.
		/// </summary>
		public InteractionTreeMap InteractionMap
		{
			get
			{
				return _InteractionMap;
			}
			set
			{
				_InteractionMap = value;
			}
		}

		public string Description
		{
			get
			{
				return _Description;
			}
			set
			{
				// Raising the event only on a real change keeps listeners from reacting to
				// assignments of the same value.
				if (_Description != value)
				{
					_Description = value;
					OnCaseChanged(EventArgs.Empty);
				}
			}
		}

		public bool IsNewIfGroup
		{
			get
			{
				return _IsNewIfGroup;
			}
			set
			{
				if (_IsNewIfGroup != value)
				{
					_IsNewIfGroup = value;
					OnCaseChanged(EventArgs.Empty);
				}
			}
		}

		public Expr Condition
		{
			get
			{
				return _Condition;
			}
			set
			{
				if (_Condition != value)
				{
					_Condition = value;
					OnCaseChanged(EventArgs.Empty);
				}
			}
		}

		public string GetFullConditionDescription(bool verbose)
		{
			return GetFullConditionDescription(verbose, false);
		}


		public string GetFullConditionDescription(bool verbose, bool withBreaks)
		{
			// The localized "If " prefix is joined to the text that GetExprDescription builds from
			// the condition, with both flags passed through.
			string returnValue = Local.GetString( "If ") + ExprFunctions.GetExprDescription(_Condition, withBreaks, verbose);
			return returnValue;
		}



		public override void CommitObjectData()
		{
			AssociatedContext.SaveEntry("description", new Scalar(_Description));
			AssociatedContext.SaveEntry("condition", new InternalObjectReference(_Condition));
			// bool.ToString writes "True" or "False", which LoadObjectData compares against
			// bool.FalseString.
			AssociatedContext.SaveEntry("is-new-if-group", new Scalar(_IsNewIfGroup.ToString()));

		}

		public override void LoadObjectData()
		{
			_Description = ((Scalar)AssociatedContext.GetEntry("description")).Value.ToString();
			if (AssociatedContext.GetEntry("condition") != null)
			{
				_Condition = (Expr)((ObjectReference)AssociatedContext.GetEntry("condition")).ReferredObject;
				// Any stored value other than "False" loads as true, and the flag is read only
				// when a condition entry exists, so otherwise it stays false.
				_IsNewIfGroup = ((Scalar)AssociatedContext.GetEntry("is-new-if-group")).Value.Equals(bool.FalseString) ? false : true;
			}
			else
			{
				if (AssociatedContext.GetEntry("onloadcondition") != null)
				{
					_OnLoadVariableCondition = (InteractionOnLoadVariableCondition)((ObjectReference)AssociatedContext.GetEntry("onloadcondition")).ReferredObject;
					if (_OnLoadVariableCondition != null)
					{
						_ConvertLoadCondition = true;
					}
				}
				if (AssociatedContext.GetEntry("onchangevaluecondition") != null)
				{
					_OnChangeValueCondition = (InteractionOnChangeValueCondition)((ObjectReference)AssociatedContext.GetEntry("onchangevaluecondition")).ReferredObject;
					if (_OnChangeValueCondition != null)
					{
						_ConvertChangeCondition = true;
					}
				}
			}
		}

		protected override void OnLoadComplete(EventArgs e)
		{
			base.OnLoadComplete(e);
			// With neither flag set, _Condition is already the loaded value and nothing is
			// rebuilt.
			if (!_ConvertChangeCondition && !_ConvertLoadCondition)
			{
				return;
			}
			// The conversion treats the owner as a PageFragment, since it needs the fragment's
			// document and diagram.
			PageFragment currentPageFragment = (PageFragment)Owner;
			if (_ConvertLoadCondition)
			{
				// The global variable is found by its localized name, or created if missing. The
				// condition becomes GetGlobalVariableValue(variable) == stored string.
				GlobalVariable globalVariable = currentPageFragment.ParentDocument.GlobalVariableSet.GetGlobalVariableByName(Local.GetString("OnLoadVariable"));
				if (globalVariable == null)
				{
					globalVariable = currentPageFragment.ParentDocument.GlobalVariableSet.AddGlobalVariable(Local.GetString("OnLoadVariable"));
				}

				FCall call = new FCall(Owner, "GetGlobalVariableValue", new Expr[] { new GlobalVariableLiteral(Owner, globalVariable) });
				StringLiteral valueString = new StringLiteral(Owner, _OnLoadVariableCondition.StringValue, null);
				_Condition = new BinaryExpr(Owner, BinaryOp.Equals, call, valueString);
			}
			if (_ConvertChangeCondition)
			{
				// Combo boxes are searched before list boxes for the diagram object whose OnChange
				// cases include this case's UniqueIdentifier, and the first match wins.
				DiagramObjectPath path = null;
				foreach (DiagramObject obj in currentPageFragment.Diagram.DiagramObjects.GetObjectsInDiagramObjectCollection("Quaratia:DiagramObject:ComboBox", true, false))
				{
					// Once the inner loop finds the case, this stops the outer loop as well.
					if (path != null)
					{
						break;
					}
					foreach (InteractionCase theCase in obj.InteractionMap.GetCases(InteractionEventType.OnChange))
					{
						Guid g = theCase.UniqueIdentifier;
						if (g.Equals(this.UniqueIdentifier))
						{
							// The path holds an empty Guid list and the found object's identifier.
							path = new DiagramObjectPath(Owner, new List<Guid>(), obj.UniqueIdentifier);
							break;
						}
					}
				}
				if (path == null)
				{
					foreach (DiagramObject obj in currentPageFragment.Diagram.DiagramObjects.GetObjectsInDiagramObjectCollection("Quaratia:DiagramObject:ListBox", true, false))
					{
						if (path != null)
						{
							break;
						}
						foreach (InteractionCase theCase in obj.InteractionMap.GetCases(InteractionEventType.OnChange))
						{
							Guid g = theCase.UniqueIdentifier;
							if (g.Equals(this.UniqueIdentifier))
							{
								path = new DiagramObjectPath(Owner, new List<Guid>(), obj.UniqueIdentifier);
								break;
							}
						}
					}
				}
				// If no object owns this case, _Condition is left as it was. When both flags are
				// set and a path is found, this condition replaces the on-load one built above.
				if (path != null)
				{
					DiagramObjectPathLiteral pathLiteral = new DiagramObjectPathLiteral(Owner, path);
					FCall call = new FCall(Owner, "GetSelectedOption", new Expr[] { pathLiteral });
					StringLiteral valueString = new StringLiteral(Owner, _OnChangeValueCondition.StringValue, null);
					_Condition = new BinaryExpr(Owner, BinaryOp.Equals, call, valueString);
				}
			}

		}

		public override string TypeName
		{
			get { return "Quaratia:InteractionCase"; }
		}
	}
}
