/*
 * Represents a named page fragment that owns a diagram, notes, an annotation and a GUID
 * identifier, and persists them as named entries in its AssociatedContext. CommitObjectData writes
 * those entries and LoadObjectData reads them back, while Copy and CopyFrom carry the identifier
 * across so that fragments in different documents can be matched. Page adds two things on top: a
 * name taken once from a document annotation, and AddPageToDocument, which merges a page into
 * another DesignDocument's sitemap either as a new node or by overwriting the page with the same
 * identifier.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel {
	using System;
	using System.Drawing;
	using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

	internal abstract class PageFragment : PersistableObject, INamedObject {
        private bool _AllowTemplates;
		private Diagram _Diagram;
        private string _Name;
		private string _Notes = "";
        private Annotation _Annotation;
		
		private Guid _PageFragmentIdentifier;
		
		/// <summary>
		/// Builds a new fragment with a fresh diagram and a new identifier; _Name stays null here,
		/// so set Name before reading it.
		/// </summary>
		public PageFragment( bool allowTemplates, PersistableDocument doc ) : base( doc ) {
			this._Diagram = new Diagram( allowTemplates, doc );
			this._AllowTemplates = allowTemplates;
			this._PageFragmentIdentifier = Guid.NewGuid();
		}

		/// <summary>
		/// Used when loading; every field stays at its default until LoadObjectData fills it.
		/// </summary>
		public PageFragment( PersistableDocument doc, Guid id ) : base( doc, id ) { }

		#region INamedObject implementation

        public event EventHandler NameChanged;
        public event EventHandler DiagramChanged;

		protected virtual void OnNameChanged( EventArgs e ) {
			if (NameChanged != null)
				NameChanged(this, e);
		}
		protected virtual void OnDiagramChanged( EventArgs e ) {
			if (DiagramChanged != null)
				DiagramChanged(this, e);
		}

        #endregion

		#region Saving methods

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override void CommitObjectData() {
			this.AssociatedContext.SaveEntry( "diagram", new ObjectReference( this._Diagram, this.AssociatedContext.DocumentContext ) );

            this.AssociatedContext.SaveEntry("name", new Scalar(this._Name, this.AssociatedContext.DocumentContext));
			this.AssociatedContext.SaveEntry( "notes", new Scalar( _Notes, this.AssociatedContext.DocumentContext ) );
			this.AssociatedContext.SaveEntry( "pagefragment-identifier", new Scalar( _PageFragmentIdentifier.ToString(), this.AssociatedContext.DocumentContext ) );

			this.AssociatedContext.SaveEntry( "annotation", new ObjectReference( this._Annotation, this.AssociatedContext.DocumentContext ) );
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override void LoadObjectData() {
			this._Diagram = ( Diagram ) ( ( ObjectReference ) this.AssociatedContext.GetEntry( "diagram" ) ).ReferredObject;
			// Any stored value other than the exact string "False" loads as true.
			this._AllowTemplates = ( ( Scalar ) ( this.AssociatedContext.GetEntry( "allow-templates" ) ) ).Value.Equals( "False" ) ? false : true;
			this._Name = ( String ) ( ( Scalar ) ( this.AssociatedContext.GetEntry( "name" ) ) ).Value;
			Scalar notesScalar = ( Scalar ) this.AssociatedContext.GetEntry( "notes" );
			// A missing notes entry loads as an empty string.
			this._Notes = notesScalar == null ? "" : notesScalar.Value.ToString();
			Scalar id = ( Scalar ) this.AssociatedContext.GetEntry( "pagefragment-identifier" );
			// Keeps the stored identifier unless ResetIds is set and the document is named
			// "Untitled". For example, ResetIds true with a document named "Untitled" gets a new
			// Guid, while ResetIds true with "Plan" keeps the stored one; with no stored entry a
			// new Guid is always made.
			this._PageFragmentIdentifier = ( id != null && ( !this.AssociatedContext.DocumentContext.ResetIds || !this.AssociatedContext.DocumentContext.Document.Name.Equals("Untitled")) ? new Guid( ( String ) id.Value ) : Guid.NewGuid() );
		}

		#endregion

		#region Public Page Attributes
		
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public Annotation Annotation {
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _Annotation; } 
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _Annotation = value; }
		}
		
		#region Rendering

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public Bitmap GetThumbnail( int width, int height ) {
			// A null or empty diagram yields a plain white bitmap of the requested size; the fill
			// runs one pixel past each edge so the whole image is covered. The caller owns the
			// returned Bitmap in both branches.
			if( this.Diagram ==  null || this.Diagram.DiagramObjects.Count == 0 ) {
				Bitmap thumb = new Bitmap( width, height );
				Graphics g = Graphics.FromImage( thumb );
				g.FillRectangle( Brushes.White, 0, 0, width + 1, height + 1 );
				g.Dispose();
				return thumb;
			}
			else
				return this.Diagram.RenderThumbnail( true, new Size( width, height ) );
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public Bitmap GetThumbnail( Size thumbSize ) {
			return this.GetThumbnail( thumbSize.Width, thumbSize.Height );
		}

		#endregion

		#region Attributes

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public Diagram Diagram {
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return this._Diagram; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set 
			{ 
				// DiagramChanged fires on every assignment, even when the same diagram is set
				// again.
				_Diagram = value;
				OnDiagramChanged(System.EventArgs.Empty);
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public virtual string Name {
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return this._Name.Trim(); }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set {
				// Compares the incoming untrimmed value with the stored trimmed one. For example,
				// setting " A" when "A" is stored counts as a change: "A" is stored again and
				// NameChanged fires.
				if( ( this._Name == null && value != null ) || ( this._Name != null && !this._Name.Equals( value ) ) )  {
					this._Name = value.Trim();
					this.OnNameChanged( System.EventArgs.Empty );
				} 
			}
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string Notes {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Notes; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _Notes = value; }
        }

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public Guid PageFragmentIdentifier {
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _PageFragmentIdentifier; }
		}

		/// <summary>
		/// Lets subclasses replace the identifier; no event is raised.
		/// </summary>
		protected void SetPageFragmentIdentifier( Guid id ) {
			this._PageFragmentIdentifier = id;
		}

		protected abstract PageFragmentType FragmentType {
			get;
		}

		#endregion

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override string TypeName {
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get {
				return "Quaratia:PageFragment";
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public virtual PageFragment Copy( PersistableDocument doc ) {
			// Starts from CopyToDocument's result, then sets the name, the template flag, a copy
			// of the diagram made for doc, and the same identifier, so the copy matches its source
			// by PageFragmentIdentifier.
			PageFragment copy = ( PageFragment ) this.CopyToDocument( doc );
			
			copy._Name = this._Name;
			copy._AllowTemplates = this._AllowTemplates;
			copy._Diagram = this._Diagram.Copy( doc );
			copy._PageFragmentIdentifier = this._PageFragmentIdentifier;
			
			return copy;
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public virtual void CopyFrom( PageFragment pf ) {
			// Goes through the Name setter so that NameChanged fires when the name differs.
			this.Name = pf.Name;
			this._AllowTemplates = pf._AllowTemplates;
			this._Diagram = pf.Diagram.Copy( this.ContainingDocument );
			this.OnDiagramChanged( System.EventArgs.Empty );
			// After this the fragment shares pf's identifier, so lookups by identifier find it as
			// pf's counterpart.
			this._PageFragmentIdentifier = pf.PageFragmentIdentifier;
			this.Notes = pf.Notes;
		}

		#endregion
	}

	#region Page

	internal class Page : PageFragment {
		public Page( PersistableDocument doc ) : base( true, doc ) {
			// Registers the new page with the document, so the first read of Name takes its name
			// from that annotation.
			doc.Annotate( this );
		}

		public Page( PersistableDocument doc, Guid id ) : base( doc, id ) { }

		protected override PageFragmentType FragmentType {
			get { return PageFragmentType.Page; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override string TypeName {
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get {
				return "Quaratia:Page";
			}
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override string Name {
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get {
				// On the first read after annotation, the name becomes the annotation's NameOld,
				// or "#" when none is returned. The annotation is then removed, so later reads use
				// the stored name.
				if( this.ContainingDocument.IsAnnotated( this ) ) {
					Annotation an = this.ContainingDocument.GetAnnotation( this );
					if (an != null)
						base.Name = an.NameOld;
					else
						base.Name = "#";
					this.ContainingDocument.RemoveAnnotation( this );
				}

				return base.Name;
			}
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set {
				base.Name = value;
			}
        }

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public Page AddPageToDocument( DesignDocument newDesignDoc, bool overwrite ) {
			// Matches by identifier rather than by name, so a page copied in earlier is recognised
			// even if it was renamed.
			Page tempP = newDesignDoc.Sitemap.GetPageByPageFragmentIdentifier( this.PageFragmentIdentifier );

			if( tempP == null ) { // Hey!  Here's a fresh page.
				// Checked before copying, so the clash test uses this page's own name.
				bool nameExists = newDesignDoc.Sitemap.PageExists( this.Name );
				Page newPage = ( Page ) this.Copy( newDesignDoc );
				
				// Every new page goes under Tree.Children[0], which must exist.
				Node n = newDesignDoc.Sitemap.Tree.Children[ 0 ].AddChild();
				
				if( nameExists )
					newPage.Name = newDesignDoc.Sitemap.GetUniqueUnusedName( newPage.Name + " {0}" );
				
				newDesignDoc.Sitemap.SetPage( n, newPage );

				return newPage;
			}
			else {
				if( overwrite ) {
					Page tPage = newDesignDoc.Sitemap.GetPageByPageFragmentIdentifier( this.PageFragmentIdentifier );
					// Keeps the target's name, so an overwrite replaces content and identifier but
					// not the name.
					string originalName = tPage.Name;
					tPage.CopyFrom( this );
					tPage.Name = originalName;
					return tPage;
				}
				else {
					// Without overwrite the existing page is returned unchanged and nothing is
					// copied.
					return tempP;
				}
			}
		}
    }

    #endregion
    }
