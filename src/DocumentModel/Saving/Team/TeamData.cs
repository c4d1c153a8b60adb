/*
 * Holds state kept with a package: a set of package ids marked with unsafe locks, a project name,
 * two destination strings with their override flags, and a DocumentSettings object.
 * CommitObjectData writes each value under a fixed key into AssociatedContext, and LoadObjectData
 * reads the same keys back with matching casts, so keys and value types must change together in
 * both methods. Booleans are stored as text and parsed on load. Document settings are read only
 * from packages saved at version 4.8 or later.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Settings;

using Wintellect.PowerCollections;

namespace Quaratia.DocumentModel.Saving.Team {
	public class TeamData : PersistableObject {
		//Fields
      private Set<Guid> _UnsafeLockPackageIds = new Set<Guid>();

		private string _ProjectName;

      /// <summary>
      /// Starts as "" rather than null, so CommitObjectData can wrap it in a Scalar without a null
      /// check; _ProjectName has no initializer, hence the ?? "" there.
      /// </summary>
      private string _LastPrototypeDestinationFolder = "";
		private bool _LastPrototypeOverrideDestination;

      private string _LastSpecificationDestinationPath = "";
		private bool _LastSpecificationOverrideDestination;

      private DocumentSettings _DocumentSettings;
		//End Fields

		//Constructors
		public TeamData(PackageObject owner) : base(owner) { }
		public TeamData(PackageObject owner, Guid id) : base(owner, id) { }
		//End Constructors

		//Properties
		public IEnumerable<Guid> UnsafeLockPackageIds {
			// Returns the set itself, not a copy; changes go through AddUnsafeLock and
			// RemoveUnsafeLock.
			get { return _UnsafeLockPackageIds; }
		}

      public string LastPrototypeDestinationFolder { get { return _LastPrototypeDestinationFolder; } set { _LastPrototypeDestinationFolder = value; } }
      public bool LastPrototypeOverrideDestination { get { return _LastPrototypeOverrideDestination; } set { _LastPrototypeOverrideDestination = value; } }

      public string LastSpecificationDestinationPath { get { return _LastSpecificationDestinationPath; } set { _LastSpecificationDestinationPath = value; } }
      public bool LastSpecificationOverrideDestination { get { return _LastSpecificationOverrideDestination; } set { _LastSpecificationOverrideDestination = value; } }

      public string ProjectName { get { return _ProjectName; } set { _ProjectName = value; } }

      /// <summary>
      /// The setter stores what value.Copy(Owner) returns instead of the passed instance, and a
      /// null value throws on the Copy call.
      /// </summary>
      public DocumentSettings DocumentSettings { get { return _DocumentSettings; } set { _DocumentSettings = (DocumentSettings)value.Copy(Owner); } }
		//End Properties

		//Methods
		public bool HasUnsafeLock(Guid pkgId) {
			return _UnsafeLockPackageIds.Contains(pkgId);
		}

		public void AddUnsafeLock(Guid pkgId) {
			_UnsafeLockPackageIds.Add(pkgId);
		}

		public void RemoveUnsafeLock(Guid pkgId) {
			_UnsafeLockPackageIds.Remove(pkgId);
		}
		
		public override void CommitObjectData() {
			// Each id is written as a Guid scalar, in the set's enumeration order.
			OrderedList entry = new OrderedList();
			foreach (Guid id in _UnsafeLockPackageIds) {
				entry.SaveEntry(new Scalar(id));
			}
			AssociatedContext.SaveEntry("unsafe-locks", entry);
			// A null name is saved as "", so after a load ProjectName is "" rather than null.
			AssociatedContext.SaveEntry("project-name", new Scalar(_ProjectName ?? ""));
         AssociatedContext.SaveEntry("last-prototype-destination", new Scalar(_LastPrototypeDestinationFolder));
			// bool.ToString writes "True" or "False", which is the text bool.Parse accepts on
			// load.
			AssociatedContext.SaveEntry("override-prototype-destination", new Scalar(_LastPrototypeOverrideDestination.ToString()));
         AssociatedContext.SaveEntry("last-specification-destination", new Scalar(_LastSpecificationDestinationPath));
			AssociatedContext.SaveEntry("override-specification-destination", new Scalar(_LastSpecificationOverrideDestination.ToString()));
         AssociatedContext.SaveEntry("document-settings", new InternalObjectReference(DocumentSettings));
		}

		public override void LoadObjectData() {
			OrderedList entry = (OrderedList)AssociatedContext.GetEntry("unsafe-locks");
			// Each entry must be a Scalar whose Value casts to Guid, or the cast throws.
			foreach (Scalar s in entry) {
				_UnsafeLockPackageIds.Add((Guid)s.Value);
			}
			_ProjectName = ((Scalar)AssociatedContext.GetEntry("project-name")).Value.ToString();
         _LastPrototypeDestinationFolder = ((Scalar)AssociatedContext.GetEntry("last-prototype-destination")).Value.ToString();
			_LastPrototypeOverrideDestination = bool.Parse(((Scalar)AssociatedContext.GetEntry("override-prototype-destination")).Value.ToString());
         _LastSpecificationDestinationPath = ((Scalar)AssociatedContext.GetEntry("last-specification-destination")).Value.ToString();
			_LastSpecificationOverrideDestination = bool.Parse(((Scalar)AssociatedContext.GetEntry("override-specification-destination")).Value.ToString());

         // A package saved at 4.7 gets new default settings, while 4.8 or 5.0 reads the stored
         // reference.
         if (AssociatedContext.PackageContext.SavedVersion >= new Version(4, 8))
         {
             _DocumentSettings = (DocumentSettings)((ObjectReference)AssociatedContext.GetEntry("document-settings")).ReferredObject;
         }
         else
         {
             _DocumentSettings = new DocumentSettings(Owner);
         }
		}
		//End Methods

		public override string TypeName {
			// Returns the same fixed name for every instance.
			get { return "Quaratia:TeamData"; }
		}
	}
}
