/*
 * Exports a design document's sitemap as a browsable HTML prototype in a destination folder, and
 * saves the export settings with the document. Render runs the export in a fixed order: a frameset
 * start page, an optional guidelines page, a site tree, a notes page, shared image resources, and
 * then one HTML file and one script file per sitemap page. After that it asks the default browser
 * to open the start page. Page HTML is built by recursing through diagram objects and expanding
 * reference and template objects into their contained diagrams, while each page's script comes
 * from PageScriptGenerator and an XML template. CommitObjectData and LoadObjectData map the
 * settings to and from keyed entries of the associated persistence context, and ElementFields is
 * reconciled with the document's DiagramObject property keys each time it is read.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Linq;

using Quaratia.Legacy.Version3_1.DocumentModel;
using Quaratia.Legacy.Version3_1.DocumentModel.Objects;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.Settings;
using Quaratia;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// Holds the export settings for one design document; CommitObjectData writes these same
	/// settings and LoadObjectData reads them back.
	/// </summary>
	internal class Prototype : PersistableObject
	{
		private string _DestinationFolder = "";
		/// <summary>
		/// The template and resource locations are fixed under the application settings path and
		/// are never persisted.
		/// </summary>
		private string _FrameTemplatePath = Path.Combine( ApplicationFiles.SettingsPath, "Prototype_Files", "FrameTemplate.html" );
		private string _PrototypeTemplatePath = Path.Combine( ApplicationFiles.SettingsPath, "Prototype_Files", "PrototypeTemplate.xml" );
		private string _ResourcesFolder = Path.Combine( ApplicationFiles.SettingsPath, "Prototype_Files", "Resources" );
		/// <summary>
		/// SelectObject entries, each wrapping either a PropertyName or a plain string plus a
		/// selected flag; passed unchanged to the page script generator.
		/// </summary>
		private ArrayList _ElementFields = new ArrayList();
		private bool _ShowAnnotations = true;
		private PrototypeLinkStyle _LinkStyle = PrototypeLinkStyle.DisplayMultipleTargetsOnly;
		private bool _UseLabels = true;

		/// <summary>
		/// False for a new object, but LoadObjectData sets it to true when the saved entry is
		/// absent.
		/// </summary>
		private bool _ShowGuidelines = false;
		/// <summary>
		/// Only the DesignDocument constructor and LoadObjectData assign this; the (doc, id)
		/// constructor leaves it null until loading.
		/// </summary>
		private DesignDocument _Document = null;

		private bool _RichTextAsImage = false;

		public Prototype( DesignDocument doc )
			: base( doc )
		{
			_Document = doc;
		}

		/// <summary>
		/// Restores an existing object by id; the settings and the document come from
		/// LoadObjectData afterwards.
		/// </summary>
		public Prototype( PersistableDocument doc, System.Guid id )
			: base( doc, id )
		{
		}

		[System.Runtime.InteropServices.ComVisibleAttribute( true )]
		public string DestinationFolder
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				return _DestinationFolder;
			}
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set
			{
				_DestinationFolder = value;
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute( true )]
		public System.Collections.ArrayList ElementFields
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				// Reading the list first reconciles it with the current property keys, so entries
				// appear or disappear as the document's keys change.
				InitializeElementFields();
				return _ElementFields;
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute( true )]
		public bool ShowAnnotations
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				return _ShowAnnotations;
			}
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set
			{
				_ShowAnnotations = value;
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute( true )]
		public bool UseLabels
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				return _UseLabels;
			}
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set
			{
				_UseLabels = value;
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute( true )]
			public PrototypeLinkStyle LinkStyle
			{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				return _LinkStyle;
			}
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set
			{
				_LinkStyle = value;
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute( true )]
		public bool RichTextAsImage
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				return _RichTextAsImage;
			}
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set
			{
				_RichTextAsImage = value;
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute( true )]
			public bool ShowGuidelines
			{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				return _ShowGuidelines;
			}
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set
			{
				_ShowGuidelines = value;
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute( true )]
			public override string TypeName
			{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				// Type tag under which the persistence layer records this object.
				return "Quaratia:Prototype";
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute( true )]
			public override void CommitObjectData()
		{
			// Booleans are stored with bool.ToString, which yields "True" or "False";
			// LoadObjectData tests only for "False".
			this.AssociatedContext.SaveEntry( "destination-folder", new Scalar( _DestinationFolder, this.AssociatedContext.DocumentContext ) );
			this.AssociatedContext.SaveEntry( "show-annotations", new Scalar( _ShowAnnotations.ToString(), this.AssociatedContext.DocumentContext ) );
			this.AssociatedContext.SaveEntry( "text-as-image", new Scalar( _RichTextAsImage.ToString(), this.AssociatedContext.DocumentContext ) );
			this.AssociatedContext.SaveEntry( "link-style", new Scalar( PrototypeLinkStyleFunctions.GetString( _LinkStyle ), this.AssociatedContext.DocumentContext ) );
			// The design document is saved as a reference to the object, not as a copy of its
			// contents.
			this.AssociatedContext.SaveEntry( "design-document", new ObjectReference( _Document, this.AssociatedContext.DocumentContext ) );
			this.AssociatedContext.SaveEntry( "show-guidelines", new Scalar( _ShowGuidelines.ToString(), this.AssociatedContext.DocumentContext ) );
			this.AssociatedContext.SaveEntry( "use-labels", new Scalar( _UseLabels.ToString(), this.AssociatedContext.DocumentContext ) );

			// Each element field becomes a keyed dictionary in an ordered list, so field order
			// survives saving. PropertyName entries store their id, and anything else stores its
			// ToString text.
			OrderedList elementFields = new OrderedList( this.AssociatedContext.DocumentContext );
			this.AssociatedContext.SaveEntry( "element-fields", elementFields );
			foreach( SelectObject selectObject in _ElementFields )
			{
				KeyedDictionary element = new KeyedDictionary( this.AssociatedContext.DocumentContext );
				elementFields.SaveEntry( element );

				if( selectObject.Object is PropertyName )
				{
					element.SaveEntry( "element-type", "PropertyNameId" );
					element.SaveEntry( "property-name-id", ((PropertyName)selectObject.Object).PropertyNameId.ToString() );
				}
				else
				{
					element.SaveEntry( "element-type", "String" );
					element.SaveEntry( "element-string", selectObject.Object.ToString() );
				}

				element.SaveEntry( "selected", selectObject.Selected.ToString() );
			}

			this.AssociatedContext.SaveEntry( "name", new Scalar( "", this.AssociatedContext.DocumentContext ) );
		}

		[System.Runtime.InteropServices.ComVisibleAttribute( true )]
		public override void LoadObjectData()
		{
			_DestinationFolder = (string) ((Scalar) this.AssociatedContext.GetEntry( "destination-folder" )).Value;
			// Any stored value other than exactly "False" reads as true, so "false" in lower case
			// would turn annotations on.
			_ShowAnnotations = ! ( ((Scalar) this.AssociatedContext.GetEntry( "show-annotations" )).Value.Equals( "False" ) );
			// Missing entries fall back to defaults: guidelines become true, text-as-image becomes
			// false, and use-labels keeps its field value of true.
			if( this.AssociatedContext.GetEntry( "show-guidelines" ) != null )
				_ShowGuidelines = ! ( ((Scalar) this.AssociatedContext.GetEntry( "show-guidelines" )).Value.Equals( "False" ) );
			else
				_ShowGuidelines = true;
			if( this.AssociatedContext.GetEntry( "text-as-image" ) != null )
				_RichTextAsImage = ! ( ((Scalar) this.AssociatedContext.GetEntry( "text-as-image" )).Value.Equals( "False" ) );
			else
				_RichTextAsImage = false;
			// Parsed with PrototypeLinkStyleFunctions, the counterpart of the GetString call used
			// when committing.
			_LinkStyle = PrototypeLinkStyleFunctions.GetPrototypeLinkStyle( (string) ((Scalar) this.AssociatedContext.GetEntry( "link-style" )).Value );

			_Document = (DesignDocument) ((ObjectReference) this.AssociatedContext.GetEntry( "design-document" )).ReferredObject;

			// Entries are appended to _ElementFields, which is empty on a freshly constructed
			// object.
			OrderedList elementFields = (OrderedList) this.AssociatedContext.GetEntry( "element-fields" );
			foreach( ObjectReference elementFieldReference in elementFields.Entries )
				_ElementFields.Add( (SelectObject) elementFieldReference.ReferredObject );

			if( this.AssociatedContext.GetEntry( "use-labels" ) != null )
				_UseLabels = ! ( ((Scalar) this.AssociatedContext.GetEntry( "use-labels" )).Value.Equals( "False" ) );
		}

		private void InitializeElementFields()
		{
			// Field names come from the property key for DiagramObject, so only diagram-object
			// properties are offered.
			DocumentPropertyKey propertyKey =
				_Document.GetPropertyKey( typeof( DiagramObject ) );
			
			// Puts "Label" ahead of the property key names as a plain-string field.
			this.InitializeFields( _ElementFields, propertyKey, new string[]{"Label"} );
			this.InitializeFields( _ElementFields, propertyKey, new string[0] );
		}
		
		/// <summary>
		/// Makes fieldsArrayList match a list of names made of the special fields followed by the
		/// key names. Missing names are appended as selected entries, and entries whose TextValue
		/// is not in that list, or that repeat an earlier entry, are removed.
		/// </summary>
		private void InitializeFields(System.Collections.ArrayList fieldsArrayList, DocumentPropertyKey propertyKey, string[] specialFields)
		{
			int numSpecial = specialFields.Length;

			// With special field "Label" and key names A and B, fieldNames becomes ["Label", "A",
			// "B"].
			string[] fieldNames = new string[propertyKey.KeyNames.Length + numSpecial];
			for( int masterIndex = 0 ; masterIndex < numSpecial ; ++ masterIndex )
				fieldNames[masterIndex] = specialFields[masterIndex];
			for( int masterIndex = numSpecial ; masterIndex < fieldNames.Length ; ++ masterIndex )
				fieldNames[masterIndex] = propertyKey.KeyNames[masterIndex - numSpecial];

			// Matching uses TextValue with exact, case-sensitive comparison; new entries go to the
			// end, so the order of existing entries is kept.
			for( int masterIndex = 0 ; masterIndex < fieldNames.Length ; ++ masterIndex )
			{
				string fieldName = fieldNames[masterIndex];
				bool found = false;
				foreach(SelectObject selectableId in fieldsArrayList)
					if(selectableId.TextValue.Equals(fieldName))
					{
						found = true;
						break;
					}
				if(!found)
				{
					// Indexes past the special fields are property keys, wrapped as PropertyName
					// objects through GetPropertyName; special fields are wrapped as plain
					// strings.
					if(masterIndex >= numSpecial)
						fieldsArrayList.Add(
							new SelectObject( this.ContainingDocument, propertyKey.GetPropertyName( fieldName ), true ) );
					else
						fieldsArrayList.Add(
							new SelectObject( this.ContainingDocument, fieldName, true ) );
				}
			}

			do
			{
				// Walks backwards so that RemoveAt never shifts an entry the loop has not yet
				// visited.
				for(int slaveIndex = fieldsArrayList.Count - 1; slaveIndex >= 0; --slaveIndex)
				{
					string fieldName = ((SelectObject)fieldsArrayList[slaveIndex]).TextValue;
					bool found = false;
					foreach(string s in fieldNames)
						if(s.Equals(fieldName))
						{
							found = true;
							break;
						}
					// Only the first occurrence of a name survives. Example: entries [A, X, A]
					// with names [A] lose index 2 as a duplicate and index 1 as unknown, leaving
					// [A].
					for(int j = 0; found && j < slaveIndex; j++)
						if(((SelectObject)fieldsArrayList[j]).TextValue.Equals(fieldName))
							found = false;
					if(!found)
						fieldsArrayList.RemoveAt(slaveIndex);
				}
			}
			while( fieldNames.Length < fieldsArrayList.Count );
		}

		[System.Runtime.InteropServices.ComVisibleAttribute( true )]
		public void Render()
		{
			GenerateFrameSet();
			GenerateGuidelines();
			GenerateSiteTree();
			GenerateNotes();
			CopyPrototypeResources();
			GeneratePages();

			// Builds the same start-file name that GenerateFrameSet has already checked and
			// written.
			string startFilename = _DestinationFolder + "/" + _Document.Name + "_Start.html";
			try
			{
				// Backslashes become forward slashes for the file URL; if launching fails for any
				// reason, a message box names the file to open by hand.
				System.Diagnostics.Process.Start( "file://" + startFilename.Replace( "\\", "/" ) );
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show( "The default browser was not able to open the prototype.\nPlease open " + startFilename + " to view the prototype." );
			}

		}

		private void GeneratePages()
		{
			Node[] pageNodes = _Document.Sitemap.Tree.All;

			foreach( Node pageNode in pageNodes )
			{
				Page page = _Document.Sitemap.GetPage( pageNode );
				// A fresh rendering context per page keeps each page's HTML buffer separate.
				HtmlRenderingContext hrc = new HtmlRenderingContext();
				hrc.RichTextAsImage = _RichTextAsImage;

				// Each page gets a "<name>_files" folder holding its script and rendered
				// resources.
				string pageFolderPath = GetDestinationPath( page.Name + "_files" );
				if ( !Directory.Exists( pageFolderPath ) )
					Directory.CreateDirectory ( pageFolderPath );

				GenerateHTMLFile( page, hrc, pageFolderPath );
				GenerateScriptFile( page, hrc, pageFolderPath );
			}
		}

		private void GenerateScriptFile( Page page, HtmlRenderingContext hrc, string pageFolderPath )
		{

			XmlDocument prototypeTemplateXml = new XmlDocument();
			// With the resolver cleared, loading does not fetch external DTDs or entities.
			prototypeTemplateXml.XmlResolver = null;
			prototypeTemplateXml.Load( _PrototypeTemplatePath );

			string filename = pageFolderPath + "/ubiquity_script.js";
			// Creating and closing first yields an empty file, and CreateText then overwrites it
			// with UTF-8 text.
			FileStream fs = File.Create( filename );
			fs.Close();

			StreamWriter sw = File.CreateText( filename );
			sw.Write( PageScriptGenerator.GeneratePageScript( _Document, page, prototypeTemplateXml,
				pageFolderPath, _ShowAnnotations, _UseLabels, _ElementFields, _LinkStyle, hrc ) );

			sw.Close();
		}

		private void GenerateHTMLFile( Page page, HtmlRenderingContext hrc, string pageFolderPath )
		{
			string filename = GetDestinationPath( page.Name + ".html" );
			FileStream fs = File.Create( filename );
			fs.Close();

			StreamWriter sw = File.CreateText( filename );
			
			// hrc.Html collects the output of every rendered object on this page.
			hrc.Html.Append( "<HTML><HEAD><meta http-equiv=\"content-type\" content=\"text-html; charset=utf-8\"></HEAD><BODY>" );

			//template
			if (page.Diagram.ActiveTemplate != null)
			{
				// Template objects are rendered before the page's own objects, so page content
				// follows them in the document.
				foreach ( DiagramObject dObj in page.Diagram.ActiveTemplate.Diagram.DiagramObjects )
				{
					RenderDiagramObjectHTML( dObj, null, hrc, pageFolderPath );
				}
			}
			//page
			foreach ( DiagramObject dObj in page.Diagram.DiagramObjects )
			{
				RenderDiagramObjectHTML( dObj, null, hrc, pageFolderPath );
			}
			hrc.Html.Append( "</BODY></HTML>" );
			// Inserts a reference to the per-page script, relative to the page file, by replacing
			// every exact "</BODY>" in the buffer.
			hrc.Html.Replace( "</BODY>", "<SCRIPT src=\"" + page.Name + "_files/ubiquity_script.js\"></SCRIPT></BODY>" );
			sw.Write( hrc.Html.ToString() );

			sw.Close();
		}

		/// <summary>
		/// References render their contained diagram and pass themselves as containingReference, so
		/// nested references see the innermost one; templates render their children with no
		/// containing reference.
		/// </summary>
		private void RenderDiagramObjectHTML( DiagramObject dObj, Quaratia.Legacy.Version3_1.DocumentModel.Objects.ReferenceDiagramObject containingReference, HtmlRenderingContext hrc, string pageFolderPath )
		{
			if ( typeof( ReferenceDiagramObject ).IsInstanceOfType( dObj ) )
			{
				ReferenceDiagramObject rdObj = ( ReferenceDiagramObject )dObj;
				foreach ( DiagramObject childObj in rdObj.ContainedReference.Diagram.DiagramObjects )
				{
					RenderDiagramObjectHTML( childObj, rdObj, hrc, pageFolderPath );
				}
			}
			else if ( typeof( TemplateDiagramObject ).IsInstanceOfType( dObj ) )
			{
				TemplateDiagramObject tdObj = ( TemplateDiagramObject )dObj;
				foreach ( DiagramObject childObj in tdObj.ContainedReference.Diagram.DiagramObjects )
				{
					RenderDiagramObjectHTML( childObj, null, hrc, pageFolderPath );
				}
			}
			else
			{
				hrc.ContainingReference = containingReference;
				hrc.CurrentObject = dObj;
				// Keeps the text after the last '/', e.g. "out/Home_files" gives "Home_files"; the
				// folder path is always joined with "/" by GetDestinationPath.
				hrc.ResourcePath = pageFolderPath.Substring( pageFolderPath.LastIndexOf( "/" ) + 1, pageFolderPath.Length - pageFolderPath.LastIndexOf( "/" ) - 1 );
				hrc.FullResourcePath = pageFolderPath;
				// Any exception from an object's Render is swallowed, and that object is simply
				// left off the page.
				try
				{
					dObj.Render ( new DiagramRenderingContext ( hrc, Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor.DiagramRenderType.Html ) );
				}
				catch ( System.Exception )
				{
					//Don't render
				}
			}
		}

		private void CopyPrototypeResources()
		{
			// One Resources folder serves every page and the site tree icons.
			string pageResourcesPath = _DestinationFolder + "/Resources";

			if ( !Directory.Exists( pageResourcesPath ) )
				Directory.CreateDirectory( pageResourcesPath );

			string[] files = Directory.GetFiles( _ResourcesFolder );
			foreach( string filename in files )
			{
				// The substring keeps the leading separator, e.g. "...\\Resources\\doc.gif" gives
				// "\\doc.gif", so appending it to pageResourcesPath forms the target path.
				string actualFilename = filename.Substring( filename.LastIndexOf( Path.DirectorySeparatorChar ), filename.Length - filename.LastIndexOf( Path.DirectorySeparatorChar ) );
				File.Copy( filename, pageResourcesPath + actualFilename, true );
				// Resetting attributes to Normal clears a read-only flag copied from the source,
				// which would otherwise make the overwriting copy on the next render fail.
				File.SetAttributes( pageResourcesPath + actualFilename, FileAttributes.Normal );
			}
		}

		private void GenerateSiteTree()
		{
			string filename = _DestinationFolder + "/SiteTree.html";
			FileStream fs = File.Create( filename );
			fs.Close();

			string html = "";
html += "<HTML><HEAD><meta http-equiv=\"content-type\" content=\"text-html; charset=utf-8\"><STYLE>a{font-family:arial;font-size:10pt;text-decoration:none;color:#000099}</STYLE></HEAD>\r\n<BODY style='background-color:#EEEEFF'>\r\n<A href=# onclick='parent.CloseSitemap()' style='font-size:8pt'>Close Frames</A><br><br>\r\n";
			AddScript( ref html );

			// Lists only the root's children, not the root itself; top-level nodes pass isRoot so
			// they get no indent cell.
			Node[] nodes = _Document.Sitemap.Tree.Children;
			foreach( Node n in nodes )
			{
				AddNode( n, ref html, true );
			}

			html += "</BODY></HTML>";

			StreamWriter sw = File.CreateText( filename );
			sw.Write( html );
			sw.Close();
		}

		private void GenerateNotes()
		{
			string filename = _DestinationFolder + "/Notes.html";
			FileStream fs = File.Create( filename );
			fs.Close();

			string html = "";
			html += "<HTML><HEAD><meta http-equiv=\"content-type\" content=\"text-html; charset=utf-8\">\r\n";
			AddNotesScript( ref html );
			html += "</HEAD><BODY style='font-family: arial; font-size: 12px; background-color:#EEEEFF;'></BODY></HTML>";

			StreamWriter sw = File.CreateText( filename );
			sw.Write( html );
			sw.Close();
		}

		private void AddNotesScript( ref string html )
		{
			html += "\r\n<SCRIPT LANGUAGE=\"JavaScript\">\r\n\r\nfunction ShowNotes(id)\r\n{\r\n\tswitch(id) \r\n\t{";
			
			// Visits every node depth first and skips nodes with no page.
			Node[] nodes = _Document.Sitemap.Tree.DepthFirstNodeList;
			foreach( Node n in nodes )
			{
				Page page = _Document.Sitemap.GetPage( n );
				if(page != null)
				{
					// & is escaped first so later entities are not double-escaped, and quotes are
					// escaped so the JavaScript string literal stays intact. The double-space pass
					// runs twice for odd runs: three spaces become "&nbsp;  " and then
					// "&nbsp;&nbsp; ".
					string pageNotes = page.Notes
						.Replace("&", "&amp;")
						.Replace("<", "&lt;")
						.Replace(">", "&gt;")
						.Replace("\r\n", "<BR>")
						.Replace("\"", "&quot;")
						.Replace("  ", "&nbsp; ")
						.Replace("  ", "&nbsp; ");
					// The case label is the page name with spaces removed, which is the same key
					// AddNode uses for span ids, so callers of ShowNotes must pass that form.
					html += 
@"
case """+ page.Name.Replace(" ", "") +@""":
document.body.innerHTML = ""<B>"+page.Name+@"</B><BR><BR>"+ pageNotes +@""";
break;";
				}
			}

			// Any unknown id clears the notes pane.
			html +=
@"
default:
document.body.innerHTML = """"
	}
}
</SCRIPT>";
		}

		/// <summary>
		/// Writes nested tables: leaves get a 30px indent and parents a 13px indent plus a toggle
		/// icon. Children are written inside the DIV whose id ToggleDiv hides and shows, so
		/// collapsing a parent hides its whole subtree.
		/// </summary>
		private void AddNode( Node pageNode, ref string html, bool isRoot ) 
		{
			string pageName = _Document.Sitemap.GetPage( pageNode ).Name;
			// This space-free name is both the span id used by highlight and the ShowNotes key.
			string htmlDisplayName = pageName.Replace(" ", "");
			html += @"
<TABLE BORDER=""0"" cellspacing=""0"" cellpadding=""0"">
	<TR>";

			if ( pageNode.IsLeafNode )
			{
				if(!isRoot)
					html += @"
		<TD WIDTH=""30"" nowrap>&nbsp;</TD>";

				html += @"
		<TD nowrap><A href=""" + pageName + @".html"" target=""mainFrame""><IMG SRC=""Resources/doc.gif"" align=absMiddle border=0><SPAN id=""" + htmlDisplayName + @""">" + pageName + @"</SPAN></A><DIV id=""" + pageNode.UniqueIdentifierForScript + @""">";
			}
			else 
			{
				if(!isRoot)
					html += @"
		<TD WIDTH=""13"" nowrap>&nbsp;</TD>";

				html += @"
		<TD nowrap><A onClick=""ToggleDiv(this, '" + pageNode.UniqueIdentifierForScript + @"')""><IMG SRC=""Resources/minus.gif""></A>&nbsp;&nbsp;<A href=""" + pageName + @".html"" target=""mainFrame""><IMG SRC=""Resources/doc.gif"" align=absMiddle border=0><SPAN id=""" + htmlDisplayName + @""">" + pageName + @"</SPAN></A><DIV id=""" + pageNode.UniqueIdentifierForScript + @""">";

				Node[] nodes = pageNode.Children;
				foreach( Node n in nodes )
				{
					AddNode( n, ref html, false );
				}
			}

			html +=
@"
			</DIV>
		</TD>
	</TR>
</TABLE>";
		}

		private void AddScript( ref string html )
		{
			// Preloads the plus icon. ToggleDiv swaps the first IMG child between minus (expanded,
			// the initial state) and plus as it hides or shows the DIV, and highlight moves the
			// selection styling from the previous span to the new one.
			html += 
@"
<SCRIPT LANGUAGE=""JavaScript"">
image1 = new Image();
image1.src = 'Resources/plus.gif';

function CloseSitemap()
{
	parent.URL = parent.mainFrame.URL
}

function ToggleDiv(node, id)
{
	sibling = document.getElementById(id);
	if (sibling.style.display == 'none')
	{
		if (node.children.length > 0)
		{
			if (node.children.item(0).tagName == ""IMG"")
			{
				node.children.item(0).src = ""Resources/minus.gif"";
			}
		}

		sibling.style.display = '';
	}
	else
	{
		if (node.children.length > 0)
		{
			if (node.children.item(0).tagName == ""IMG"")
			{
				node.children.item(0).src = ""Resources/plus.gif"";
			}
		}
		sibling.style.display = 'none';
	}
}

var currentPage = null;

function highlight(id)
{
	if (currentPage != null)
	{
		currentPage.style.backgroundColor = '#EEEEFF';
		currentPage.style.paddingLeft = '0px';
		currentPage.style.paddingRight = '0px';
		currentPage.style.border = '0px solid #666666';
	}
	
	currentPage = document.getElementById(id);
	currentPage.style.backgroundColor = '#DDDDDD';
	currentPage.style.paddingLeft = '3px';
	currentPage.style.paddingRight = '3px';
	currentPage.style.border = '1px solid #666666';
}

</SCRIPT>";
		}

		private void GenerateGuidelines()
		{
			// The file is written only when guidelines are on, which is also the only case in
			// which the frameset links to it.
			if ( ShowGuidelines )
			{
				string filename = _DestinationFolder + "/Guidelines.html";
				FileStream fs = File.Create( filename );
				fs.Close();

				string html = "";
				html += "<HTML><BODY style=\"background-color:#EEEEFF;\"><HEAD><STYLE>a{font-family:arial;font-size:10pt;text-decoration:underline;color:#000099}</STYLE></HEAD>\r\n<span style=\"font-family:arial;font-size:10pt;font-weight:bold\">Design Checklists</span><br>\r\n";
				AddGuidelines( ref html );
				html += "</BODY></HTML>";

				StreamWriter sw = File.CreateText( filename );
				sw.Write( html );
				sw.Close();
			}
		}

		private void AddGuidelines( ref string html )
		{
			XmlDocument dom = new XmlDocument();
			dom.XmlResolver = null;
			// Read from the application startup folder, not the settings path.
			dom.Load( Path.Combine( System.Windows.Forms.Application.StartupPath, "GUIguidePrototype.xml" ) );
			// Only the first Help element is read; every Category under it becomes a heading.
			XmlElement help = (XmlElement)dom.GetElementsByTagName("Help")[0];
			XmlNodeList categories = help.GetElementsByTagName("Category");

			foreach(XmlElement c in categories)
			{
				string cat = c.GetAttribute("Name");
				html += "\r\n<div style=\"font-family:arial;font-weight:bold;font-size:9pt;padding-left:4px;line-height:20pt\">" + cat + "</div>\r\n";
				XmlNodeList responses = c.GetElementsByTagName("Response");
				foreach(XmlElement response in responses)
				{
					XmlElement target = (XmlElement)response.GetElementsByTagName("Target")[0];
					XmlElement message = (XmlElement)response.GetElementsByTagName("Message")[0];
					// The target URL passes through ProcessStencil together with the
					// ClassicSettings values before it is linked.
					string url = ClassicFunctions.ProcessStencil( target.GetAttribute("Url"), ClassicSettings.CompanySpecific, ClassicSettings.Location, ClassicSettings.UserId );
					string label = target.InnerText;
					// The message's InnerXml is inserted as markup, so tags inside it survive; an
					// empty message or label leaves that part out.
					string text = message.InnerXml;
					html += "\r\n<div style=\"font-family:arial;font-size:9pt;padding-left:7px;padding-bottom:9px\">";
					if(text.Length > 0) html += text + "<BR>";
					if(label.Length > 0) html += "<a target=_blank href=\"" + url + "\">" + label + "</a>";
					html += "</div>\r\n";
				}
			}
		}

		/// <summary>
		/// Compares normalized full paths, case-insensitively. With destination "C:/out",
		/// "../x.html" resolves to "C:\\x.html", which does not start with "C:\\out\\", so the call
		/// throws; otherwise the unnormalized joined path is returned.
		/// </summary>
		private string GetDestinationPath( string relativePath )
		{
			string basePath = Path.GetFullPath( _DestinationFolder + "/" );
			string fullPath = Path.GetFullPath( _DestinationFolder + "/" + relativePath );
			if ( !fullPath.StartsWith( basePath, StringComparison.OrdinalIgnoreCase ) )
				throw new InvalidOperationException( "The name \"" + relativePath + "\" does not refer to a file inside the destination folder." );
			return _DestinationFolder + "/" + relativePath;
		}

		private void GenerateFrameSet()
		{
			string filename = GetDestinationPath( _Document.Name + "_Start.html" );
			FileStream fs = File.Create( filename );
			fs.Close();

			StreamReader sr = File.OpenText(_FrameTemplatePath);
			string html = sr.ReadToEnd();
			sr.Close();
			// The first-page placeholder is filled only when the root has children; otherwise it
			// stays in the output as is.
			if ( !_Document.Sitemap.Tree.IsLeafNode )
				html = html.Replace( "{Ubiquity:FirstPage.Path}", _Document.Sitemap.GetPage( _Document.Sitemap.Tree.Children[0] ).Name + ".html" );
			// The left frame is either split between the site tree and guidelines, or holds the
			// site tree alone.
			if ( _ShowGuidelines )
				html = html.Replace( "{Ubiquity:LeftFrame.HTML}", "<frameset rows=\"50%,50%\" frameborder=\"YES\" border=\"0\" framespacing=\"0\">\r\n\t\t\t<frame name=\"topFrame\" src=\"SiteTree.html\">\r\n\t\t\t<frame name=\"bottomFrame\" src=\"Guidelines.html\">\r\n\t\t</frameset>" );
			else
				html = html.Replace( "{Ubiquity:LeftFrame.HTML}", "<frame name=\"topFrame\" src=\"SiteTree.html\">" );

			StreamWriter sw = File.CreateText(filename);
			sw.Write(html);
			sw.Close();
		}
	}
}
