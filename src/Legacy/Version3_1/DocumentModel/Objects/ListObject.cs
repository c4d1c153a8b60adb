/*
 * Abstract base for list-style text objects that hold an ordered list of SelectObject options and
 * a Multiple flag. GetEditor keeps the diagram editor and opens a SelectDropdownEditor on a deep
 * copy of the options, so the dialog never changes the live list. When the dialog raises
 * AcceptChanges, the edited options and flag become a ListObjectEdit applied through that stored
 * editor. Persistence writes the flag and an ordered list of option references, and loading reads
 * them back in the same order.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.DocumentModel.Edit;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Style = Quaratia.Legacy.Version3_1.DocumentModel.Style;
using Quaratia.Legacy.Version3_1.Editors;
using System.ComponentModel;
using System.Windows.Forms;
using Quaratia.Legacy.Version3_1.DocumentModel.Objects.EditorDialogs;
using System.Collections;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	internal abstract class ListObject : PlainTextObject, IEditableObject
	{
		private bool _Multiple;
		private IDiagramEditor _DiagramEditor;

		public ListObject( PersistableDocument doc ):base( doc )
		{}
		
		public ListObject( PersistableDocument doc, System.Guid id ):base( doc, id )
		{}
		
		/// <summary>
		/// Each option is copied into ContainingDocument, so changes made in the dialog reach this
		/// object only through the ListObjectEdit.
		/// </summary>
		private ArrayList DeepCopyOptions()
		{
			ArrayList copy = new ArrayList();
			foreach( SelectObject so in _Options )
			{
				copy.Add( so.Copy( ContainingDocument ) );
			}
			return copy;
		}

		public override object GetEditor(IDiagramEditor diagEd, out EditMode mode )
		{
			// Kept for Editor_AcceptChanges, which applies the edit through it; GetEditor must
			// therefore run before AcceptChanges fires.
			_DiagramEditor = diagEd;
			ArrayList options = DeepCopyOptions();
			SelectDropdownEditor sde = new SelectDropdownEditor( this.ContainingDocument, options, this.Multiple );
			// The current Multiple value goes to the constructor, while the subclass's
			// AllowMultiple decides whether that choice is shown at all.
			sde.ShowMultiple = AllowMultiple;
			sde.AcceptChanges += new EventHandler(Editor_AcceptChanges);
			mode = EditMode.ModalDialog;
			return sde;
		}

		public void Editor_AcceptChanges(object sender, EventArgs e)
		{
			// Expects the sender to be the SelectDropdownEditor created in GetEditor; its Options
			// and Multiple hold the user's accepted values.
			SelectDropdownEditor sde = sender as SelectDropdownEditor;
			ListObjectEdit cbe = new ListObjectEdit( this, sde.Options, sde.Multiple );
			_DiagramEditor.ApplyEdit(cbe);
		}

		public override bool CanEdit
		{
			get
			{
				return true;
			}
		}

		public abstract bool AllowMultiple
		{
			get;
		}

		public virtual ArrayList Options
		{
			get
			{
				return _Options;
			}
			set
			{
				_Options = value;
			}
		}

		private ArrayList _Options = new ArrayList();

		public virtual bool Multiple
		{
			get
			{
				return _Multiple;
			}
			set
			{
				_Multiple = value;
			}
		}

		/// <summary>
		/// Filters Options by Selected, keeping list order; with no selected options the result is
		/// an empty array.
		/// </summary>
		public SelectObject[] SelectedObjects
		{
			get
			{
				ArrayList arr = new ArrayList();
				foreach( SelectObject so in Options )
				{
					if( so.Selected )
					{
						arr.Add( so );
					}
				}
				return (SelectObject[])arr.ToArray( typeof( SelectObject ) );
			}
		}

		public override DiagramObject Copy(PersistableDocument newDoc)
		{
			ListObject o = (ListObject)base.Copy(newDoc);
			o.Multiple = this.Multiple;
			// The copy gets its own new list before options are added. Each option is copied into
			// newDoc, so the two objects share no SelectObject.
			o.Options = new ArrayList();
			foreach( SelectObject so in _Options )
			{
				SelectObject so_new = so.Copy( newDoc );
				o._Options.Add( so_new );
			}
			return o;
		}

		public override TextEditCapabilities TextEditCapabilities
		{
			get
			{
				return TextEditCapabilities.FontFamily |
					TextEditCapabilities.FontSize |
					TextEditCapabilities.Bold |
					TextEditCapabilities.Italic |
					TextEditCapabilities.Underline |
					TextEditCapabilities.FontColor |
					TextEditCapabilities.StyleName;
			}
		}

		public override void CommitObjectData()
		{
			base.CommitObjectData ();
			// bool.ToString stores "True" or "False".
			AssociatedContext.SaveEntry( "multiple", new Scalar( _Multiple.ToString(), AssociatedContext.DocumentContext ) );
			OrderedList ol = new OrderedList( AssociatedContext.DocumentContext );
			// The list is registered under "list-options" first and filled afterwards, one
			// ObjectReference per option, in option order.
			AssociatedContext.SaveEntry( "list-options", ol );
			foreach( SelectObject so in _Options )
			{
				ol.SaveEntry( new ObjectReference( so, AssociatedContext.DocumentContext ) );
			}
		}

		public override void LoadObjectData()
		{
			base.LoadObjectData ();
			// Any stored value other than exactly "False" reads as true; "True" gives true, and so
			// would "false".
			this._Multiple = ( ( (Scalar)this.AssociatedContext.GetEntry( "multiple" ) ).Value.Equals( "False" ) == false );
			OrderedList ol = (OrderedList)this.AssociatedContext.GetEntry( "list-options" );
			Saveable[] os = ol.Entries;
			// Appends in stored order to whatever _Options already holds. Each entry must be an
			// ObjectReference to a SelectObject, or the casts throw InvalidCastException.
			foreach( Saveable s in os ) 
			{
				ObjectReference or = (ObjectReference)s;
				this._Options.Add( (SelectObject)or.ReferredObject );
			}
		}

	}
}
