/*
 * Converts a document's object graph to and from per-object persistence contexts, and leaves the
 * actual file format to subclasses. Saving creates one ObjectPersistenceContext per
 * PersistableObject and has each object commit its data into its context. It then drops the
 * contexts the document does not reach and strips weak references to dropped objects, before Write
 * hands the remaining contexts to the subclass. Loading first calls the abstract
 * LoadObjectContexts; each registered context then builds an object from its type name, the design
 * document first because every other object is constructed with it, and each object then reads its
 * data back. In Weak mode every object is dissociated from its context as soon as it has committed
 * or loaded; otherwise Close does that.
 */
using Quaratia.Legacy.Version3_1.DocumentModel.Objects;
using Quaratia.Legacy.Version3_1.Libraries;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Saving
{
	using System;
	using System.Security.Cryptography;
	using System.Collections;
	using System.Runtime.InteropServices;
    using ComVisibleAttribute = System.Runtime.InteropServices.ComVisibleAttribute;

	internal abstract class DocumentPersistenceContext
	{
	    /// <summary>
	    /// Context of the design document itself. GetContexts sets it when saving, and AddObject
	    /// sets it for the DesignDocument type name when loading; Load throws if it is still unset.
	    /// </summary>
	    private ObjectPersistenceContext _DocumentObjectContext;
	    /// <summary>
	    /// Every context in registration order. CompactContexts replaces it with a filtered copy,
	    /// and Write, Load and Close all iterate it.
	    /// </summary>
	    private ArrayList _ObjectContexts = new ArrayList();
	    /// <summary>
	    /// Maps each PersistableObject to its context so FillReferences can follow an
	    /// ObjectReference into the referred object's committed data. Only GetContexts fills it, so
	    /// it stays empty during loading.
	    /// </summary>
	    private Hashtable _ObjectsToContexts = new Hashtable();
	    private PersistableDocument _DocumentTemplate;
	    private PersistableDocument _Document;
	    private DocumentPersistenceMode _Mode;
	    private bool _ResetIds;
	    /// <summary>
	    /// Maps each identifier a context reported before ResetObjectIds to the fresh Guid it
	    /// received, and is exposed through NewIdTable.
	    /// </summary>
	    private Hashtable _NewIdTable = new Hashtable();

	    /// <summary>
	    /// resetIds makes Load assign fresh identifiers before objects are built; the
	    /// three-argument constructor leaves it off.
	    /// </summary>
	    protected DocumentPersistenceContext(PersistableDocument doc, PersistableDocument docTemplate, DocumentPersistenceMode mode, bool resetIds)
        {
            _Document = doc;
            _DocumentTemplate = docTemplate;
            _Mode = mode;
            _ResetIds = resetIds;
        }

        protected DocumentPersistenceContext(PersistableDocument doc, PersistableDocument docTemplate, DocumentPersistenceMode mode)
            : this(doc, docTemplate, mode, false) {}

        /// <summary>
        /// Allows the document to be set only once. Load calls this after building the document, so
        /// Load throws here if this context was constructed with a non-null document.
        /// </summary>
        protected void SetDocument(PersistableDocument doc)
        {
            if (_Document == null)
                _Document = doc;
            else
                throw new InvalidOperationException("You cannot change the document once it has been set.");
        }

        [ComVisible(true)]
        public abstract Version DocumentVersion { [ComVisible(true)] get; }

        [ComVisible(true)]
        public bool ResetIds { [ComVisible(true)] get { return _ResetIds; } }

        [ComVisible(true)]
        public Hashtable NewIdTable { [ComVisible(true)] get { return _NewIdTable; } }

        [ComVisible(true)]
	    public PersistableDocument Document { [ComVisible(true)] get { return _Document; } }
		[ComVisible(true)]
	    public PersistableDocument DocumentTemplate { [ComVisible(true)] get { return _DocumentTemplate; } }

        /// <summary>
        /// Builds contexts from the current Document, then has each object associate with its
        /// context and commit its data into it, and finally prunes the list.
        /// </summary>
        [ComVisible(true)]
		public void Save()
		{
		    GetContexts();

		    ObjectPersistenceContext[] contexts = (ObjectPersistenceContext[])_ObjectContexts.ToArray(typeof (ObjectPersistenceContext));
		    foreach (ObjectPersistenceContext ctx in contexts)
		    {
		        ctx.PersistedObject.Associate(ctx);
		        ctx.PersistedObject.CommitObjectData();
		        if (_Mode == DocumentPersistenceMode.Weak)
		            ctx.PersistedObject.Dissociate();
		    }

		    // Compaction must come after the commits, because it walks the data each object wrote
		    // into its context to find which objects are reachable.
		    CompactContexts();
		}

        /// <summary>
        /// Passes whatever is in the context list to the subclass's Save overload. After Save()
        /// this is the compacted list; before it, the list holds only contexts added through
        /// AddObject.
        /// </summary>
        [ComVisible(true)]
		public void Write()
		{
			Save((ObjectPersistenceContext[])_ObjectContexts.ToArray(typeof(ObjectPersistenceContext)));
		}

		protected abstract void Save(ObjectPersistenceContext[] contexts);

		[ComVisible(true)]
		public DesignDocument Load()
		{
		    // Everything below depends on the contexts registered at this point and on exactly one
		    // of them carrying the DesignDocument type name.
		    LoadObjectContexts();

			// Ids are replaced before any object is constructed, so every LoadObject call passes
			// the new Guid through UniqueIdentifier.
			if(ResetIds)
				ResetObjectIds();

			if(_DocumentObjectContext == null)
			    throw new InvalidOperationException("There must be one document object in the document file.");

			// The upcast is needed because the interface members are implemented explicitly. The
			// document is built with a null argument, which the DesignDocument case does not use.
			IPrivateObjectPersistenceContext docCtx = _DocumentObjectContext;
			docCtx.LoadObject(null);

			DesignDocument doc = (DesignDocument)_DocumentObjectContext.PersistedObject;

			// Template styles are copied into the new document before any other object is
			// constructed.
			if(DocumentTemplate != null)
				DocumentTemplate.CopyStyles(doc);
			SetDocument(doc);

			// Every other context now builds its object against the new document; an unrecognized
			// type name throws inside LoadObject and ends the load.
			foreach(ObjectPersistenceContext ctx in _ObjectContexts)
			{
				if(!ctx.Equals(_DocumentObjectContext))
				{
					docCtx = ctx;
					docCtx.LoadObject(doc);
				}
			}

			// The document reads its data before any other object does, and in Weak mode it is
			// dissociated right afterwards.
			_DocumentObjectContext.PersistedObject.Associate(_DocumentObjectContext);
			_DocumentObjectContext.PersistedObject.LoadObjectData();
			if(_Mode == DocumentPersistenceMode.Weak)
				_DocumentObjectContext.PersistedObject.Dissociate();

			foreach(ObjectPersistenceContext ctx in _ObjectContexts)
			{
				if(ctx != _DocumentObjectContext)
				{
					ctx.PersistedObject.Associate(ctx);
					ctx.PersistedObject.LoadObjectData();

					if(_Mode == DocumentPersistenceMode.Weak)
						ctx.PersistedObject.Dissociate();
				}
			}

			// FinishLoad runs only after every object has loaded its data.
			doc.FinishLoad();

			return doc;
		}

		/// <summary>
		/// Dissociates every object in the current context list from its context.
		/// </summary>
		[ComVisible(true)]
		public void Close()
		{
			foreach(ObjectPersistenceContext ctx in _ObjectContexts)
			{
				ctx.PersistedObject.Dissociate();
			}
		}

		protected abstract void LoadObjectContexts();

		/// <summary>
		/// Gives every context a fresh Guid and records it under the identifier the context
		/// reported just before, which is the original id on first use. Example: a context read
		/// with id A gets B, NewIdTable[A] becomes B, UniqueIdentifier then returns B and
		/// OriginalUniqueIdentifier still returns A.
		/// </summary>
		private void ResetObjectIds()
		{
			foreach(ObjectPersistenceContext ctx in _ObjectContexts)
			{
				IPrivateObjectPersistenceContext prCtx = ctx;
			    Guid newId = Guid.NewGuid();
				_NewIdTable[ctx.UniqueIdentifier] = newId;
				prCtx.SetNewId(newId);
			}
		}

		/// <summary>
		/// Registers a context for an object read from storage, identified by its id and type name.
		/// Its PersistedObject stays null until LoadObject runs.
		/// </summary>
		[ComVisible(true)]
		public ObjectPersistenceContext AddObject(Guid uniqueIdentifier, string typeName)
		{
			ObjectPersistenceContext ctx = new ObjectPersistenceContext(this, uniqueIdentifier, typeName);
			_ObjectContexts.Add(ctx);

			// Only an exact, case-sensitive match on this type name marks the design document; a
			// second such context throws.
			if(typeName.Equals("Quaratia:DesignDocument"))
			{
				if(_DocumentObjectContext != null)
					throw new InvalidOperationException("There can only be one design document in a document file.");
				_DocumentObjectContext = ctx;
			}

			return ctx;
		}

		/// <summary>
		/// Creates a context for each object that PersistableObject.GetObjects returns for the
		/// current Document, records the object-to-context mapping, and picks out the document's
		/// own context. Document must already be set.
		/// </summary>
		[ComVisible(true)]
		public void GetContexts()
		{
			PersistableObject[] objects = PersistableObject.GetObjects(Document);
			foreach(PersistableObject uio in objects)
			{
				ObjectPersistenceContext ctx = GetContext(uio);
				_ObjectContexts.Add(ctx);
				_ObjectsToContexts[uio] = ctx;

				if(uio.Equals(Document))
					_DocumentObjectContext = ctx;
			}
		}

		/// <summary>
		/// Wraps an existing object for saving. The context gets only the object, with no
		/// identifier or type name.
		/// </summary>
		private ObjectPersistenceContext GetContext(PersistableObject uio)
		{
			ObjectPersistenceContext ctx = new ObjectPersistenceContext(this);
			IPrivateObjectPersistenceContext prCtx = ctx;
			prCtx.SetPersistableObject(uio);
			return ctx;
		}

		/// <summary>
		/// Per-object storage: as a KeyedDictionary it holds the entries an object commits or
		/// loads, and it also carries the object's identifier, type name and the object itself.
		/// Only the loading constructor sets the identifier and type name.
		/// </summary>
		internal class ObjectPersistenceContext : KeyedDictionary, IPrivateObjectPersistenceContext
		{
			private Guid _UniqueIdentifier;
			private string _TypeName;
			private Guid _NewUniqueIdentifier = Guid.Empty;
			private PersistableObject _PersistedObject;

			public ObjectPersistenceContext(DocumentPersistenceContext ctx) : base(ctx) { }

			public ObjectPersistenceContext(DocumentPersistenceContext ctx, Guid uniqueIdentifier, string typeName) : base(ctx)
			{
				_UniqueIdentifier = uniqueIdentifier;
				_TypeName = typeName;
			}

            /// <summary>
            /// Returns the replacement id once SetNewId has stored a non-empty Guid, otherwise the
            /// id the context was created with. Contexts created for saving report Guid.Empty here.
            /// </summary>
            [ComVisible(true)]
			public Guid UniqueIdentifier { [ComVisible(true)] get { return _NewUniqueIdentifier == Guid.Empty ? _UniqueIdentifier : _NewUniqueIdentifier; } }
			
			[ComVisible(true)]
			public Guid OriginalUniqueIdentifier { [ComVisible(true)] get { return _UniqueIdentifier; } }

            [ComVisible(true)]
			public PersistableObject PersistedObject { [ComVisible(true)] get { return _PersistedObject; } }

			void IPrivateObjectPersistenceContext.SetNewId(Guid newId)
			{
				_NewUniqueIdentifier = newId;
			}

			/// <summary>
			/// Constructs the object named by this context's type name, passing the current
			/// identifier so that a reset id is used, and stores it as PersistedObject. Every type
			/// except DesignDocument is constructed with the owning document.
			/// </summary>
			PersistableObject IPrivateObjectPersistenceContext.LoadObject(DesignDocument doc)
			{
				Guid uniqueIdentifier = UniqueIdentifier;
				PersistableObject uio;
				switch (_TypeName)
				{
					case "Quaratia:DesignDocument":
						uio = new DesignDocument(uniqueIdentifier);
						break;
					case "Quaratia:Sitemap":
						uio = new Sitemap(doc, uniqueIdentifier);
						break;
					case "Quaratia:Page":
						uio = new Page(doc, uniqueIdentifier);
						break;
					case "Quaratia:Diagram":
						uio = new Diagram(doc, uniqueIdentifier);
						break;
					case "Quaratia:Node":
						uio = new Node(doc, uniqueIdentifier);
						break;
					case "Quaratia:Tree":
						uio = new Tree(doc, uniqueIdentifier);
						break;
					case "Quaratia:ResizeBox":
						uio = new ResizeBox(doc, uniqueIdentifier);
						break;
					case "Quaratia:Annotation":
						uio = new Annotation(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:Checkbox":
						uio = new Checkbox(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:TextBox":
						uio = new TextBox(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:Button":
						uio = new Button(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:ListBox":
						uio = new ListBox(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:ComboBox":
						uio = new ComboBox(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:ImageBox":
						uio = new ImageBox(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:RadioButton":
						uio = new RadioButton(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:RichTextPanel":
						uio = new RichTextPanel(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:Hyperlink":
						uio = new Hyperlink(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:TextArea":
						uio = new TextArea(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:Rectangle":
						uio = new RectangleObject(doc, uniqueIdentifier);
						break;
					case "Quaratia:PropertyName":
						uio = new PropertyName(doc, uniqueIdentifier);
						break;
					case "Quaratia:PropertyKeyItem":
						uio = new DocumentPropertyKeyItem(doc, uniqueIdentifier);
						break;
					case "Quaratia:PropertyKey":
						uio = new DocumentPropertyKey(doc, uniqueIdentifier);
						break;
					case "Quaratia:Link":
						uio = new Link(doc, uniqueIdentifier);
						break;
					case "Quaratia:Target":
						uio = new Target(doc, uniqueIdentifier);
						break;
					case "Quaratia:Prototype":
						uio = new Prototype(doc, uniqueIdentifier);
						break;
					case "Quaratia:Report":
						uio = new Report(doc, uniqueIdentifier);
						break;
					case "Quaratia:SelectObject":
						uio = new SelectObject(doc, uniqueIdentifier);
						break;
					case "Quaratia:Library":
						uio = new Libraries.Library(doc, uniqueIdentifier);
						break;
					case "Quaratia:ReferenceLibraryElement":
						uio = new ReferenceLibraryElement(doc, uniqueIdentifier);
						break;
					case "Quaratia:TemplateLibraryElement":
						uio = new TemplateLibraryElement(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramLibraryElement":
						uio = new DiagramLibraryElement(doc, uniqueIdentifier);
						break;
					case "Quaratia:Reference":
						uio = new Reference(doc, uniqueIdentifier);
						break;
					case "Quaratia:Template":
						uio = new Template(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:Reference":
						uio = new ReferenceDiagramObject(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:RichTextHyperlink":
						uio = new RichTextHyperlink(doc, uniqueIdentifier);
						break;
					case "Quaratia:Style":
						uio = new Style(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:Table":
						uio = new Objects.Table(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:TableCell":
						uio = new TableCell(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:VerticalLine":
						uio = new VerticalLine(doc, uniqueIdentifier);
						break;
					case "Quaratia:DiagramObject:HorizontalLine":
						uio = new HorizontalLine(doc, uniqueIdentifier);
						break;
					// Any type name not listed above throws, so each new persisted type needs a
					// case here.
					default:
						throw new InvalidOperationException("Unrecognized Type");
				}

				_PersistedObject = uio;
				return uio;
			}

			void IPrivateObjectPersistenceContext.SetPersistableObject(PersistableObject uio)
			{
				_PersistedObject = uio;
			}
		}

		/// <summary>
		/// Because this interface is private and nested, it is visible only inside
		/// DocumentPersistenceContext. Its explicitly implemented setters and LoadObject can
		/// therefore be called only from the outer class.
		/// </summary>
		private interface IPrivateObjectPersistenceContext
		{
            [ComVisible(true)]
			void SetPersistableObject(PersistableObject uio);
            [ComVisible(true)]
			void SetNewId(Guid newId);
            [ComVisible(true)]
			PersistableObject LoadObject(DesignDocument doc);
		}
		
		//This removes any of the saved objects that are not actually referenced through true references.
		//Weak references are only saved if the object they point to was in fact saved for some other reason.
		private void CompactContexts()
		{
			//All of the objects to be written to strong references
			Hashtable strongRefs = new Hashtable();

			//Objects to be updated to contain references to the strong references
			Hashtable refTable = new Hashtable();

			//Add document to the table and gather references
			strongRefs.Add(_DocumentObjectContext.PersistedObject, new object());
			// With an empty table passed as the strong set, only Strong references are followed
			// here. strongRefs therefore ends up holding the objects reachable from the document
			// through strong references alone.
			FillReferences(strongRefs, new Hashtable(1), _DocumentObjectContext);

			//The document is always in the reference table
			refTable.Add(_DocumentObjectContext.PersistedObject, new object());
			// This second pass also follows Weak references whose target is already in strongRefs,
			// and builds the set of objects to keep.
			FillReferences(refTable, strongRefs, _DocumentObjectContext);

			//Collapse the list of all contexts based on the references table
			ArrayList allContexts = _ObjectContexts;
			// Kept contexts retain their original order. Objects missing from refTable are dropped
			// together with their committed data.
			_ObjectContexts = new ArrayList();
			foreach(ObjectPersistenceContext ctx in allContexts)
			{
				if(refTable.ContainsKey(ctx.PersistedObject))
				{
					// refTable is passed as the set of kept objects, so weak references are judged
					// against what will actually be written.
					RemoveUnusedWeakRefs(refTable, ctx);
					_ObjectContexts.Add(ctx);
				}
			}
		}

		//Removes any weak references to contexts that won't be saved.
		//If weak references cannot be removed due to table constraints, replace with a null reference.
		private void RemoveUnusedWeakRefs(Hashtable strongRefs, Saveable s)
		{
			// Leaf values hold no nested references. A bare ObjectReference is left to its
			// container, which alone can remove or replace it.
			if(s is Scalar || s is BinaryData)
				return;

			if(s is ObjectReference)
				return;
			
			if(s is OrderedList)
			{
				OrderedList ol = (OrderedList)s;
				Saveable[] entries = ol.Entries;
				
				//Walk the list in reverse order
				for(int i = entries.Length - 1; i >= 0; i--)
				{
					// Walking backwards keeps the indices of entries not yet visited valid after
					// RemoveAt. Example: with weak references to dropped objects at positions 1
					// and 3 of five entries, removing 3 and then 1 leaves entries 0, 2 and 4 in
					// order.
					Saveable sev = entries[i];
					ObjectReference or = sev as ObjectReference;
					if(or != null && or.Type == ObjectReferenceType.Weak && (or.IsNull || !strongRefs.ContainsKey(or.ReferredObject)))
					{
						ol.RemoveAt(i);
						continue;
					}

					RemoveUnusedWeakRefs(strongRefs, sev);
				}
				return;
			}
			
			if(s is KeyedDictionary)
			{
				KeyedDictionary kd = s as KeyedDictionary;
				foreach(Keyable k in kd.Keys)
				{
					ObjectReference or = k as ObjectReference;
					// A weak key pointing at an object that is not kept removes the whole entry.
					// Unlike the value check below, this check does not test for a null key
					// reference.
					if(or != null && or.Type == ObjectReferenceType.Weak && !strongRefs.ContainsKey(or.ReferredObject))
					{
						kd.RemoveEntry(k);
					}
					else
					{
						RemoveUnusedWeakRefs(strongRefs, k);
						
						Saveable sev = kd.GetEntry(k);
						or = sev as ObjectReference;
						// Here the key stays in the dictionary and gets a null reference as its
						// value, whereas in an ordered list such an entry disappears.
						if(or != null && or.Type == ObjectReferenceType.Weak && (or.IsNull || !strongRefs.ContainsKey(or.ReferredObject)))
						{
							kd.RemoveEntry(k);
							//Replace the entry with a non-weak null reference
							kd.SaveEntry(k, new ObjectReference(null, sev.DocumentContext));
						}
						else
						{
							RemoveUnusedWeakRefs(strongRefs, sev);
						}
					}
				}
				return;
			}

			// Any Saveable outside these four kinds throws, and so does a null argument, since
			// every type test above fails for null.
			throw new InvalidOperationException("Unrecognized Saveable Type.");
		}

		//Preserves any objects in references and checks data fields for any objects that they reference through
		//weak references.
		private void FillReferences(Hashtable refTable, Hashtable strongRefs, Saveable s)
		{
			if(s is Scalar || s is BinaryData)
				return;

			if(s is ObjectReference)
			{
				ObjectReference objRef = s as ObjectReference;
				if(!objRef.IsNull)
				{
					// A reference is followed when it is strong or when its target is in the
					// strong set. refTable also serves as the visited set, so each object is
					// entered once and cycles end.
					if(objRef.Type == ObjectReferenceType.Strong || strongRefs.ContainsKey(objRef.ReferredObject))
					{
						if(!refTable.ContainsKey(objRef.ReferredObject))
						{
							refTable[objRef.ReferredObject] = new object();
							// Recurses into the target's context, found through
							// _ObjectsToContexts. A target with no context yields null here, which
							// throws at the end of this method.
							FillReferences(refTable, strongRefs, (Saveable)_ObjectsToContexts[objRef.ReferredObject]);
						}
					}
				}
				return;
			}

			if(s is OrderedList)
			{
				Saveable[] entries = ((OrderedList)s).Entries;
				for(int i = 0; i < entries.Length; i++)
				{
					Saveable sev = entries[i];
					FillReferences(refTable, strongRefs, sev);
				}
				return;
			}

			if(s is KeyedDictionary)
			{
				KeyedDictionary kd = s as KeyedDictionary;
				foreach(Keyable k in kd.Keys)
				{
					ObjectReference objRef = k as ObjectReference;
					// Entries whose key is a weak reference to an object outside the strong set
					// are skipped entirely, value included.
					if(objRef == null || objRef.Type == ObjectReferenceType.Strong || strongRefs.ContainsKey(objRef.ReferredObject))
					{
						FillReferences(refTable, strongRefs, k);
						FillReferences(refTable, strongRefs, kd.GetEntry(k));
					}
				}
				return;
			}

			throw new InvalidOperationException("Unrecognized Saveable Type.");
		}
	}

	/// <summary>
	/// Base for every persisted value, carrying the document context it belongs to.
	/// RemoveUnusedWeakRefs reads it to build replacement null references.
	/// </summary>
	internal abstract class Saveable
	{
		private DocumentPersistenceContext _DocumentContext;

		public Saveable(DocumentPersistenceContext ctx)
		{
			_DocumentContext = ctx;
		}

        [ComVisible(true)]
		public DocumentPersistenceContext DocumentContext { [ComVisible(true)] get { return _DocumentContext; } }
	}
}
