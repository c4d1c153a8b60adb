/*
 * Abstract base for text-rectangle objects that show a small selectable button beside their text.
 * It holds the Selected state, which Copy carries over and the save and load methods persist.
 * GetSelectionBoxRectangle places the button inside the object's rectangle according to the
 * horizontal alignment. Loading has two phases: LoadObjectData reads the state and text, then
 * subscribes to FinishedLoading. Once the document is complete, the handler writes the text as RTF
 * into the first child RichTextPanel and unsubscribes. Subclasses supply the selection box
 * control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.DocumentModel.Edit;
using Quaratia.Legacy.Version3_1.Editors;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.DocumentModel;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	internal abstract class SelectionButton : TextRectangleBase
	{
		private const float _PADDING = 2.0f;
		private bool _Disabled;
		private bool _AlightSelectionButtonRight;
		private bool _Selected;
		private Control _CurrentSelectionBox;
		/// <summary>
		/// Static, so one container is shared by every SelectionButton instance.
		/// </summary>
		private static ControlledPanel _EDITOR_CONTAINER = new ControlledPanel();
		private IDiagramEditor _DiagramEditor;
		private bool _HasBeenVisible;
		private string _Text = "";

		/// <summary>
		/// Button size in world units; GetSelectionBoxRectangle converts it to device units with
		/// the current Graphics.
		/// </summary>
		protected static readonly Quaratia.Legacy.Version3_1.Drawing.DualSize _SELECTION_BUTTON_SIZE = new Quaratia.Legacy.Version3_1.Drawing.DualSize( 12.0f, 12.0f );

		public SelectionButton( PersistableDocument doc ):base( doc )
		{}
		
		public SelectionButton( PersistableDocument doc, Guid id ):base( doc, id )
		{}

		public bool Selected
		{
			get
			{
				return _Selected;
			}
			set
			{
				_Selected = value;
			}
		}

		public abstract Control SelectionBoxControl
		{
			get;
		}

		/// <summary>
		/// The button size is converted with gfx, but the position comes straight from Rectangle.
		/// The button is centered vertically: with Y=10, Height=30 and a button height of 12, top =
		/// 10 + (15 - 6) = 19.
		/// </summary>
		public virtual DualRectangle GetSelectionBoxRectangle( Graphics gfx )
		{
			DualRectangle aRect = Rectangle;
			DualSize selectionButtonSize = _SELECTION_BUTTON_SIZE;
			DualSize buttonSize = Quaratia.Legacy.Version3_1.Drawing.DrawingFunctions.TransformSize(
				System.Drawing.Drawing2D.CoordinateSpace.World,
				System.Drawing.Drawing2D.CoordinateSpace.Device,
				selectionButtonSize,
				gfx );
			DualSize padding = new DualSize( _PADDING, _PADDING );
			padding = Quaratia.Legacy.Version3_1.Drawing.DrawingFunctions.TransformSize(
				System.Drawing.Drawing2D.CoordinateSpace.World,
				System.Drawing.Drawing2D.CoordinateSpace.Device,
				padding,
				gfx );
			float top;
			top = aRect.Y + ( aRect.Height / 2.0f - buttonSize.Height / 2.0f );
			// Only Near puts the button at the left edge; Center and Far both place it flush with
			// the right edge (X = Right - width).
			if( HorizontalAlignment == System.Drawing.StringAlignment.Near )
			{
				return new DualRectangle( aRect.X, top, buttonSize.Width, buttonSize.Height );
			}
			else
			{
				return new DualRectangle( aRect.Right - buttonSize.Width, top, buttonSize.Width, buttonSize.Height );
			}
		}

		private void Container_GotFocus(object sender, EventArgs e)
		{
			// Passes focus to the first control in the shared container; if the container is
			// empty, Controls[0] throws ArgumentOutOfRangeException.
			_EDITOR_CONTAINER.Controls[0].Focus();
		}

		protected IDiagramEditor DiagramEditor
		{
			get
			{
				return _DiagramEditor;
			}
		}

		private void Editor_VisibleChanged( object sender, EventArgs e )
		{
			Panel container = _EDITOR_CONTAINER;
			if( container.Visible )
			{
				// Only ever set to true in this class.
				_HasBeenVisible = true;
			}
		}

		public override DiagramObject Copy(PersistableDocument newDoc)
		{
			SelectionButton textrect = (SelectionButton)base.Copy(newDoc);
			textrect.Selected = this.Selected;
			return textrect;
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
					TextEditCapabilities.HorizontalAlignLeft |
					TextEditCapabilities.HorizontalAlignRight |
					TextEditCapabilities.StyleName;
			}
		}


		public override void CommitObjectData()
		{
			base.CommitObjectData ();
			// Each bool is saved via ToString as "True" or "False"; LoadObjectData reads back
			// "selected-state" from these.
			AssociatedContext.SaveEntry( "selected-state", new Scalar( _Selected.ToString(), AssociatedContext.DocumentContext ) );
			AssociatedContext.SaveEntry( "align-selection-button-right", new Scalar( _AlightSelectionButtonRight.ToString(), AssociatedContext.DocumentContext ) );
			AssociatedContext.SaveEntry( "disabled", new Scalar( _Disabled.ToString(), AssociatedContext.DocumentContext ) );
		}

		public override void LoadObjectData()
		{
			base.LoadObjectData ();
			// Only the exact string "False" loads as unselected.
			this._Selected = ( ( (Scalar)this.AssociatedContext.GetEntry( "selected-state" ) ).Value.Equals( "False" ) == false );
			// The "text-value" entry must be a Scalar; its value is held until FinishedLoading
			// turns it into RTF.
			this._Text = (string)((Scalar)this.AssociatedContext.GetEntry( "text-value" )).Value;
			// The RTF is built in the handler rather than here, after the whole document,
			// including the child objects, has loaded.
			ContainingDocument.FinishedLoading += new EventHandler( ContainingDocument_FinishedLoading );
			
		}

		private void ContainingDocument_FinishedLoading(object sender, EventArgs e)
		{
			// If the first child is not a RichTextPanel, rp is null and assigning Rtf below throws
			// NullReferenceException.
			RichTextPanel rp = this.DiagramObjects[0] as RichTextPanel;
			// Sets the flag only for Far alignment and never clears it, so the value saved by
			// CommitObjectData follows the loaded alignment.
			if( this.HorizontalAlignment == StringAlignment.Far )
			{
				_AlightSelectionButtonRight = true;
			}
			// A throwaway rich text box turns the plain text plus this object's alignment, color
			// and font into RTF; it is disposed once rp has the result.
			EnhancedRichTextBox rtb = new EnhancedRichTextBox();
			rtb.Text = this._Text;
			// Selecting everything makes the following Selection* assignments format the whole
			// text.
			rtb.SelectAll();
			rtb.SelectionAlignment = Quaratia.Legacy.Version3_1.Drawing.AlignmentFunctions.GetHorizontalAlignment( this.HorizontalAlignment );
			rtb.SelectionColor = this.ForeColor;
			rtb.SelectionFont = this.Font;
			rp.Rtf = rtb.Rtf;
			rtb.Dispose();
			// Unsubscribing makes the handler run once per load; a new delegate with the same
			// target and method removes the original.
			ContainingDocument.FinishedLoading -= new EventHandler( ContainingDocument_FinishedLoading );
		}
	}
}
