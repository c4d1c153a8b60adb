/*
 * A guide line on one ruler, saved as four values: RulerGuideId, Orientation, Value and Locked.
 * CommitObjectData and LoadObjectData use the same four keys, so a new saved value needs a
 * matching read. ParentGuideSet is not among them and must be set by other code.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform.Controls;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// A guide line at Value along one ruler. RulerGuideId names the guide across copies of the
    /// page; a new guide gets a new one.
    /// </summary>
    public class RulerGuide : PersistableObject
    {
        public RulerGuide(PackageObject owner)
            : base(owner)
        {
            // A new guide gets a new id, while a copy can keep the id it already has.
            RulerGuideId = Guid.NewGuid();
        }

        /// <summary>
        /// Sets no RulerGuideId, because LoadObjectData reads it from the context.
        /// </summary>
        public RulerGuide(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [ComVisible(true)]
        public Guid RulerGuideId { [ComVisible(true)] get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public Orientation Orientation { [ComVisible(true)] get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public int Value { [ComVisible(true)] get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public bool Locked { [ComVisible(true)] get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public RulerGuideSet ParentGuideSet { [ComVisible(true)] get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:RulerGuide"; }
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            AssociatedContext["RulerGuideId"] = RulerGuideId;
            // Saved as an int, so the load first unboxes an int and then casts it to Orientation.
            // Unboxing the boxed int straight to the enum type would throw.
            AssociatedContext["Orientation"] = (int)Orientation;
            AssociatedContext["Value"] = Value;
            AssociatedContext["Locked"] = Locked;
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            RulerGuideId = (Guid)AssociatedContext["RulerGuideId"];
            // The cast to int must come first, matching the int boxed by CommitObjectData.
            Orientation = (Orientation)(int)AssociatedContext["Orientation"];
            Value = (int)AssociatedContext["Value"];
            Locked = (bool)AssociatedContext["Locked"];
        }
    }
}
