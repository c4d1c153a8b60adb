/*
 * Holds a character range, given by a first index and a length, and can attach to a RichTextBox to
 * record the editor's latest selection start and length. BindTo switches editors and moves the
 * event handlers from the old editor to the new one. The text-changed and key-press handlers do
 * nothing. The range properties are only stored and are never changed by the editor events.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1
{
    internal class TextMarkRegion 
	{

		private RichTextBox _Editor;

		private int _FirstCharIndex = 0;
		private int _Length = 0;


		private int _LastSelectionStart= 0;
		private int _LastSelectionLength = 0;

		#region Constructor
		public TextMarkRegion()
            : base()
		{
		}
		#endregion

		#region	Properties
		[ComVisible(true)]
		public int FirstCharIndex
		{
			get { return _FirstCharIndex; }
			set { _FirstCharIndex = value; }
		}
		[ComVisible(true)]
		public int Length
		{
			get { return _Length; }
			set { _Length = value; }
		}

		#endregion
	
		#region	Methods
		[ComVisible(true)]
		public void BindTo( RichTextBox rtb )
		{
			// Binding the same editor again returns early. Otherwise the old editor's handlers are
			// removed first, so no box keeps a stale subscription, and passing null only detaches.
			if( _Editor != null )
			{
				if( rtb == _Editor )
					return;

				this.UnBindEvents();
			}
			_Editor = rtb;
			if( rtb != null )
			{
				this.BindEvents();
			}
        }


		[ComVisible(true)]
		public void BindEvents()
		{
            // Needs _Editor to be set. Calling this twice without UnBindEvents attaches each
            // handler twice.
            this._Editor.TextChanged += new System.EventHandler(this.Editor_TextChanged);
			this._Editor.KeyPress += new KeyPressEventHandler(this.Editor_KeyPress);
			this._Editor.SelectionChanged += new EventHandler(this.Editor_SelectionChanged);
		}


		[ComVisible(true)]
		public void UnBindEvents()
		{
            // New delegates compare equal to the attached ones because they share the same target
            // and method, so removal works.
            this._Editor.TextChanged -= new System.EventHandler(this.Editor_TextChanged);
            this._Editor.KeyPress -= new KeyPressEventHandler(this.Editor_KeyPress);
			this._Editor.SelectionChanged -= new EventHandler(this.Editor_SelectionChanged);
		}

		[ComVisible(true)]
		public void Editor_TextChanged(object sender, EventArgs ea)
		{
		}


		[ComVisible(true)]
		public void Editor_KeyPress(object sender, KeyPressEventArgs ea)
		{
		}

		[ComVisible(true)]
		public void Editor_SelectionChanged(object sender, EventArgs e)
		{
			_LastSelectionStart = this._Editor.SelectionStart;
			_LastSelectionLength = this._Editor.SelectionLength;
		}
		#endregion
    }
}
