/*
 * Refers to a persisted object by its Guid and a reference type, and resolves the object through
 * the document only when ReferredObject is read. Equality comes from the stored Guid, through
 * Keyable.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Saving
{
	internal class ObjectReference : Keyable
	{
		private Guid _ReferredObjectId;
		private ObjectReferenceType _Type;

		public ObjectReference(PersistableObject uio, DocumentPersistenceContext ctx) : this(ObjectReferenceType.Strong, ctx)
		{
			// A null object is stored as Guid.Empty, which makes IsNull true and ReferredObject
			// null.
			_ReferredObjectId = (uio != null) ? uio.UniqueIdentifier : Guid.Empty;
		}

		public ObjectReference(PersistableObject uio, ObjectReferenceType type, DocumentPersistenceContext ctx) : this(type, ctx)
		{
			_ReferredObjectId = (uio != null) ? uio.UniqueIdentifier : Guid.Empty;
		}

		public ObjectReference(Guid objId, ObjectReferenceType type, DocumentPersistenceContext ctx) : this(type, ctx)
		{
			_ReferredObjectId = objId;
		}

		public ObjectReference(Guid objId, DocumentPersistenceContext ctx) : this(ObjectReferenceType.Strong, ctx)
		{
			_ReferredObjectId = objId;
		}

		private ObjectReference(ObjectReferenceType refType, DocumentPersistenceContext ctx) : base(ctx)
		{
			_Type = refType;
		}

		protected override object KeyValue
		{
			// Uses the stored id, not the translated one, so hashing and equality don't change
			// with ResetIds.
			get { return _ReferredObjectId; }
		}

		[ComVisible(true)]
		public ObjectReferenceType Type
		{
			get { return _Type; }
		}

		[ComVisible(true)]
		public PersistableObject ReferredObject
		{
			get
			{
				if (IsNull)
					return null;

				return PersistableObject.GetObject(DocumentContext.Document, ReferredObjectId);
			}
		}

		[ComVisible(true)]
		public Guid ReferredObjectId
		{
			get
			{
				// When the context resets ids, the stored id is mapped through NewIdTable, and it
				// must be present there because a missing entry can't be unboxed to Guid.
				if (DocumentContext.ResetIds)
					return (Guid)DocumentContext.NewIdTable[_ReferredObjectId];
				else
					return _ReferredObjectId;
			}
		}

		[ComVisible(true)]
		public bool IsNull
		{
			get { return _ReferredObjectId == Guid.Empty; }
		}
	}
}
