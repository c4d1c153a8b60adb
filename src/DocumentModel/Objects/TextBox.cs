/*
 * Defines the text field diagram object and three undoable edits over sets of text boxes. Each
 * edit captures its targets when built, applies its change in Commit and undoes it in RollBack
 * before calling the base DocumentEdit. The TextBox draws itself as a pixel rectangle or an HTML
 * INPUT element, then lets the base class add its output. It also saves and loads its maximum
 * length and read-only flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Drawing;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Edit;
using Quaratia.DocumentModel.Interaction;

using Quaratia;
using Quaratia.International;

using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Objects
{
	// NOTE: This is an addition to the schema.  (at the document level currently, as they are all top-level objects)
	internal class TextBoxCollectionReadOnlyEdit : DocumentEdit
	{
		private DiagramObjectCollection _TextBoxCollection;
		/// <summary>
		/// Keyed by text box instance, holding the ReadOnly value each box had when the edit was
		/// built; RollBack restores exactly these values.
		/// </summary>
		private Hashtable _TextBoxToOldReadOnly;
		private bool _NewReadOnly;

		public TextBoxCollectionReadOnlyEdit(DiagramObjectCollection doc, bool newReadOnly)
		{
			_TextBoxCollection = new DiagramObjectCollection();
			_NewReadOnly = newReadOnly;
			_TextBoxToOldReadOnly = new Hashtable();

			// Only TextBox entries are captured; other objects in the given collection are skipped
			// and left untouched by Commit and RollBack.
			foreach (DiagramObject obj in doc)
			{
				TextBox tb = obj as TextBox;
				if (tb != null)
				{
					_TextBoxCollection.Add(tb);
					_TextBoxToOldReadOnly[tb] = tb.ReadOnly;
				}
			}
		}

		public DiagramObjectCollection TextBoxCollection { get { return _TextBoxCollection; } }

		public override void Commit()
		{
			foreach (TextBox tb in _TextBoxCollection)
			{
				tb.ReadOnly = _NewReadOnly;
			}

			base.Commit();
		}

		public override void RollBack()
		{
			foreach (TextBox tb in _TextBoxCollection)
			{
				tb.ReadOnly = (bool)_TextBoxToOldReadOnly[tb];
			}

			base.RollBack();
		}
	}

    internal class TextBoxCollectionToggleBorderEdit : DocumentEdit
    {
        private DiagramObjectCollection _TextBoxCollection;

        public TextBoxCollectionToggleBorderEdit(DiagramObjectCollection doc)
        {
            // Takes every object of the given collection, unfiltered; Commit and RollBack both
            // invert ShowBorder, so undo holds only while the two calls alternate, starting with
            // Commit.
            _TextBoxCollection = new DiagramObjectCollection(doc);
        }

        public DiagramObjectCollection TextBoxCollection { get { return _TextBoxCollection; } }

        public override void Commit()
        {
            foreach (TextBox tb in _TextBoxCollection)
            {
                tb.ShowBorder = !tb.ShowBorder;
            }

            base.Commit();
        }

        public override void RollBack()
        {
            foreach (TextBox tb in _TextBoxCollection)
            {
                tb.ShowBorder = !tb.ShowBorder;
            }

            base.RollBack();
        }
    }

	// NOTE: This is an addition to the schema.  (at the document level currently, as they are all top-level objects)
	internal class TextBoxCollectionMaxLengthEdit : DocumentEdit
	{
		private DiagramObjectCollection _TextBoxCollection;
		private Hashtable _TextBoxToOldMaxLength;
		private int _NewMaxLength;

		public TextBoxCollectionMaxLengthEdit(DiagramObjectCollection doc, int newMaxLength)
		{
			_TextBoxCollection = new DiagramObjectCollection();
			_NewMaxLength = newMaxLength;
			_TextBoxToOldMaxLength = new Hashtable();

			foreach(DiagramObject obj in doc)
			{
				TextBox tb = obj as TextBox;
				if(tb != null)
				{
					_TextBoxCollection.Add(tb);
					_TextBoxToOldMaxLength[tb] = tb.MaxLength;
				}
			}
		}

		public DiagramObjectCollection TextBoxCollection { get { return _TextBoxCollection; } }

		public override void Commit()
		{
			foreach(TextBox tb in _TextBoxCollection)
			{
				tb.MaxLength = _NewMaxLength;
			}

			base.Commit();
		}

		public override void RollBack()
		{
			foreach(TextBox tb in _TextBoxCollection)
			{
				tb.MaxLength = (int)_TextBoxToOldMaxLength[tb];
			}

			base.RollBack();
		}
	}

	// NOTE: This is an addition to the schema.
	internal class TextBox : PlainTextObject
	{
		private const string TYPE_NAME = "Quaratia:DiagramObject:TextBox";

		private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES = new InteractionEventType[]
		{
			InteractionEventType.OnClick,
			InteractionEventType.OnKeyUp,
			InteractionEventType.OnFocus,
			InteractionEventType.OnLostFocus,
		};

		// the maximum number of chars that can be entered in the textbox
		int _MaxLength = int.MaxValue;
		bool _ReadOnly = false;	// NOTE: There is a corresponding edit type TextBoxCollectionReadOnlyEdit

		public TextBox(PackageObject owner) : base(owner)
		{
			// Only this constructor turns word wrap off; the one taking an id leaves WordWrap as
			// the base class sets it.
			this.WordWrap = false;
		}
		public TextBox(PackageObject owner, Guid id)
			: base(owner, id)
		{
		}
		public override AxRectangleF GetTextRectangle()
		{
			// Adjusts the base text rectangle with the fixed offset (6, 5) and then the fixed size
			// (6, 6), evaluated left to right.
			return
				base.GetTextRectangle() +
				new AxPointF(6, 5) -
				new AxSizeF(6, 6);
		}
		public override void  Render(DiagramRenderingContext ctx)
		{
			// Only graphics and HTML output get the text box's own part; base.Render always runs
			// afterwards, so its drawing or markup follows this.
			if (ctx.Type == DiagramRenderType.Graphics)
			{
				Render(ctx.Context as IGraphics);
			}
			else if (ctx.Type == DiagramRenderType.Html)
			{
				Render(ctx.Context as HtmlRenderingContext);
			}

			base.Render(ctx);
		}

		private void Render(HtmlRenderingContext hrc)
		{
			// Sketch image markup is emitted before the INPUT element when the shape carries
			// sketch changes.
			if (hrc.HasSketchShapeChanges)
			{
				RenderSketchImageHtml(hrc);
			}
			StringBuilder html = hrc.Html;
			// Type is password when MaskText is set; class starts with the script object id, so id
			// tb1 with both sketch flags gives "tb1 form_sketch tb1_text_sketch". A limit of 20
			// gives maxlength=20, int.MaxValue gives nothing, and title appears only for a
			// non-empty tooltip, HTML-escaped.
			html.AppendFormat(
@"
<INPUT id={0} type={1} value=""{2}"" class=""{3}"" {4} {5} {6} {7} >
",
								hrc.CurrentScriptObjectId,
								(this.MaskText) ? "password" : "text",
								this.TextAsHtml,
								hrc.CurrentScriptObjectId + 
									((!hrc.HasSketchShapeChanges) ? "" : " form_sketch") + 
									((!hrc.HasSketchTextChanges) ? "" : (" " + hrc.CurrentScriptObjectId + "_text_sketch")), 
								(!Disabled) ? "" : "disabled", 
								(!this.ReadOnly) ? "" : "readonly",
								(this.MaxLength == int.MaxValue) ? "" : "maxlength=" + MaxLength,
								(this.ToolTip.Length <= 0) ? "" : "title=\"" + HtmlFunctions.GetHtmlFromText(this.ToolTip) + "\"");
			RenderPlainTextCss(hrc, true);
		}
		
		private void Render(IGraphics gfx)
		{
			Render(gfx, Rectangle);
		}
		private void Render(IGraphics gfx, AxRectangleF rect)
		{
			AxRectangleF r;
			// Transforms the object rectangle between world and device space and converts it to
			// the integer rectangle used for drawing.
			r = DrawingFunctions.TransformRectangle(AxCoordinateSpace.Device, AxCoordinateSpace.World, rect, gfx);
			AxRectangle rc = r;

			// State is saved before units and transform change, so Restore hands the caller's
			// settings back to base.Render; with pixel units and an identity transform the
			// rectangle is drawn where it already lies.
			IGraphicsState state = gfx.Save();

			// and once again assume pixel space...
			gfx.PageUnit = AxGraphicsUnit.Pixel;
			gfx.ResetTransform();


			AxBrush b;
			// A disabled box gets a fixed light gray instead of its Fill brush; either brush is
			// disposed right after the fill.
			if (Disabled)
			{
				b = new AxSolidBrush(AxColor.FromArgb(240, 240, 240));
			}
			else
			{
				b = Fill.GetBrush(rc);
			}
			gfx.FillRectangle(b, rc);
			b.Dispose();

			if (ShowBorder)
			{
				DrawingFunctions.DrawBorder3D(gfx, rc);
			}

			gfx.Restore(state);
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public override string TypeName
		{
			get { return TYPE_NAME; }
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public override string FriendlyTypeName
		{
			get { return Local.GetString("Text Field"); }
		}

		// NOTE: This is an addition to the schema.
		[System.Runtime.InteropServices.ComVisible(true)]
		override public void CommitObjectData()
		{
			base.CommitObjectData();

			// MaxLength is stored as a number and ReadOnly as bool.ToString text, "True" or
			// "False".
			AssociatedContext.SaveEntry("maxlength", new Scalar(_MaxLength));
			AssociatedContext.SaveEntry("readonly", new Scalar(_ReadOnly.ToString()));
		}

		// NOTE: This is an addition to the schema.
		[System.Runtime.InteropServices.ComVisible(true)]
		override public void LoadObjectData()
		{
			base.LoadObjectData();

			// Each entry is optional; a missing one keeps the current value, which for a new
			// object is int.MaxValue and false.
			if (AssociatedContext.GetEntry("maxlength") != null)
			{
				_MaxLength = (int)((Scalar)AssociatedContext.GetEntry("maxlength")).Value;
			}
			if (AssociatedContext.GetEntry("readonly") != null)
			{
				// Only the exact text "False" yields false; any other stored value, including
				// other casing, makes the box read-only.
				_ReadOnly = ((Scalar)AssociatedContext.GetEntry("readonly")).Value.Equals("False") ? false : true;
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public override IEnumerable<InteractionEventType> SupportedInteractionEventTypes
		{
			get
			{
				// Returns the shared static array of four events, not a copy.
				return SUPPORTED_EVENT_TYPES;
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public int MaxLength
		{
			get
			{
				return _MaxLength;
			}
			set
			{
				_MaxLength = value;
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public bool ReadOnly
		{
			get
			{
				return _ReadOnly;
			}
			set
			{
				_ReadOnly = value;
			}
		}
	}
}
