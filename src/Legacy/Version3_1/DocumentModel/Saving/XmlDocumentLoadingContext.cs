/*
 * Rebuilds a document's objects from an XML tree. LoadObjectContexts walks
 * DesignDocument/ObjectList, registers each Object element through AddObject under its GUID and
 * type name, and then fills that object's context from its Entry children. Values are read
 * recursively by LoadSaveable, which dispatches on the element name to build a dictionary, list,
 * scalar, object reference or binary blob, each tied to this context. Saving through this context
 * always throws.
 */
using System;
using System.Xml;
using System.IO;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Saving
{
	class XmlDocumentLoadingContext : DocumentPersistenceContext
	{
		XmlDocument _RootDocument;

		public XmlDocumentLoadingContext(XmlDocument doc, PersistableDocument docTemplate)
			: base(null, docTemplate, DocumentPersistenceMode.Static, true)
		{
			_RootDocument = doc;
		}

		public override System.Version DocumentVersion
		{
			// Fixed at 2.0 whatever the XML contains; no version is read from the file.
			get { return new Version(2, 0); }
		}

		protected override void Save(DocumentPersistenceContext.ObjectPersistenceContext[] contexts)
		{
			throw new Exception("Xml Document Saving no longer supported.");
		}

		protected override void LoadObjectContexts()
		{
			// Each lookup assumes its element exists: a missing DesignDocument or ObjectList
			// yields null, and the next call throws NullReferenceException.
			XmlNode quaratia_node = _RootDocument.SelectSingleNode("child::DesignDocument");
			
			XmlNode objects = quaratia_node.SelectSingleNode("child::ObjectList");
			XmlNodeList object_nodes = objects.SelectNodes("child::Object");
			foreach (XmlNode node in object_nodes)
			{
				// Both attributes are required, and the Guid constructor throws FormatException on
				// text that is not a GUID.
				Guid instance_id = new Guid(node.Attributes["UniqueIdentifier"].Value);
				string type_name = node.Attributes["TypeName"].Value;

				ObjectPersistenceContext oCtx = AddObject(instance_id, type_name);

				LoadObjectData(node, oCtx);
			}
		}

		Saveable LoadSaveable(XmlNode node)
		{
			// This is the recursion point for nested values, because Dictionary and List entries
			// call back here for their children.
			switch (node.Name)
			{
				case "Dictionary":
					return LoadDictionary(node);
				case "List":
					return LoadList(node);
				case "Scalar":
					return LoadScalar(node);
				case "Reference":
					return LoadReference(node);
				case "BinaryData":
					return LoadBinaryData(node);
				default:
					throw new InvalidOperationException("Unrecognized Saveable type.");
			}
		}

		void LoadDictionaryFrom(XmlNode node, KeyedDictionary d)
		{
			XmlNodeList element_nodes = node.SelectNodes("child::Entry");
			foreach (XmlNode element in element_nodes)
			{
				XmlNode key = element.SelectSingleNode("child::Key");
				XmlNode val = element.SelectSingleNode("child::Value");

				// Only the first child of Key and of Value is read, and the key must load as a
				// Keyable or the cast throws InvalidCastException.
				d.SaveEntry((Keyable)LoadSaveable(key.FirstChild), LoadSaveable(val.FirstChild));
			}
		}

		KeyedDictionary LoadDictionary(XmlNode node)
		{
			KeyedDictionary ret_val = new KeyedDictionary(this);
			LoadDictionaryFrom(node, ret_val);

			return ret_val;
		}

		OrderedList LoadList(XmlNode node)
		{
			OrderedList ret_val = new OrderedList(this);

			// Every child node becomes an entry in document order, so an XML comment reaches the
			// default case and throws.
			foreach (XmlNode child in node.ChildNodes)
			{
				ret_val.SaveEntry(LoadSaveable(child));
			}

			return ret_val;
		}

		Scalar LoadScalar(XmlNode node)
		{
			ScalarType scalar_type = ScalarTypeFunctions.GetScalarType(node.Attributes["Type"].Value);
			string serial_data = node.Attributes["Value"].Value;
			return new Scalar(scalar_type, serial_data, this);
		}

		BinaryData LoadBinaryData(XmlNode node)
		{
			Stream output = BinaryEncoding.DecodeBase64ToBinary(node.InnerText);
			return new BinaryData(output, this);
		}

		ObjectReference LoadReference(XmlNode node)
		{
			Guid value = new Guid(node.Attributes["UniqueIdentifier"].Value);
			return new ObjectReference(value, this);
		}

		void LoadObjectData(XmlNode objNode, ObjectPersistenceContext oCtx)
		{
			// The Object element's own Entry children go straight into the object context, which
			// is filled as a dictionary.
			LoadDictionaryFrom(objNode, oCtx);
		}
	}
}
