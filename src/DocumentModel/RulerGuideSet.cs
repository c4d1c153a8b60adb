/*
 * Keeps an ordered list of ruler guides for a package object and raises RulerGuidesAdded or
 * RulerGuidesRemoved once per batch change. Guides come in three ways: built from info records,
 * built from orientation and value pairs, or added as existing guide objects. Each add path sets
 * the guide's ParentGuideSet to this set. Adding or removing a single guide wraps it in a one-item
 * list and goes through the batch method. Saving writes the guides as references into an ordered
 * list under "ruler-guides", and loading reads them back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaratia.DocumentModel.Saving;
using Quaratia.Linq.Collections;
using Quaratia.Platform.Controls;

namespace Quaratia.DocumentModel
{
    public class RulerGuideSet : PersistableObject
    {
        /// <summary>
        /// Kept in insertion order; adds do not check for duplicates, so the same guide object can
        /// be stored twice.
        /// </summary>
        private List<RulerGuide> _RulerGuides = new List<RulerGuide>();

        /// <summary>
        /// Used for serialization proposes only, DO NOT USE otherwise
        /// </summary>
        public RulerGuideSet(PackageObject owner)
            : base(owner)
        {
        }


        public RulerGuideSet(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }
                
        [System.Runtime.InteropServices.ComVisible(true)]
        public IEnumerable<RulerGuide> RulerGuides
        {
            get
            {
                // Hands out the backing list itself, not a snapshot, so an enumeration sees any
                // later add or remove.
                return _RulerGuides;
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public IEnumerable<RulerGuide> AddRulerGuides(IEnumerable<RulerGuideInfo> guideInfos)
        {
            List<RulerGuide> addedGuides = new List<RulerGuide>();
            foreach (RulerGuideInfo guideInfo in guideInfos)
            {
                // Copies the id, orientation, value and lock state from the info record, and gives
                // the new guide the same Owner as this set.
                RulerGuide newGuide = new RulerGuide(Owner) { RulerGuideId = guideInfo.RulerGuideId, Orientation = guideInfo.Orientation, Value = guideInfo.Value, Locked = guideInfo.Locked };
                _RulerGuides.Add(newGuide);
                newGuide.ParentGuideSet = this;
                addedGuides.Add(newGuide);
            } 
            // Raised once, after the whole batch is added, with only the new guides; an empty
            // input still raises it with an empty list.
            OnRulerGuidesAdded(new RulerGuidesEventArgs(addedGuides));
            return addedGuides;
        }
    

        [System.Runtime.InteropServices.ComVisible(true)]
        public IEnumerable<RulerGuide> AddRulerGuides(IEnumerable<AxPair<Orientation, int>> orientValuePairs)
        {
            List<RulerGuide> addedGuides = new List<RulerGuide>();
            foreach (AxPair<Orientation, int> orientValuePair in orientValuePairs)
            {
                // Only the orientation (First) and value (Second) come from the pair; no id or
                // lock state is set here.
                RulerGuide newGuide = new RulerGuide(Owner) { Orientation = orientValuePair.First, Value = orientValuePair.Second };
                _RulerGuides.Add(newGuide);
                newGuide.ParentGuideSet = this;
                addedGuides.Add(newGuide);
            }
            OnRulerGuidesAdded(new RulerGuidesEventArgs(addedGuides));
            return addedGuides;
        }

        
        /// <summary>
        /// Do not use it to add a group of guides, use the AddRulerGuides instead
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public void AddRulerGuide(RulerGuide guide)
        {
            // Routed through the batch overload so a single add raises exactly one
            // RulerGuidesAdded event holding one guide.
            List<RulerGuide> l = new List<RulerGuide>();
            l.Add(guide);
            AddRulerGuides(l);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void AddRulerGuides(IEnumerable<RulerGuide> guides)
        {
            // The given guide objects are stored as they are, not copied.
            foreach(var g in guides)
            {
                _RulerGuides.Add(g);
                g.ParentGuideSet = this;
            }
            OnRulerGuidesAdded(new RulerGuidesEventArgs(guides));
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void RemoveRulerGuide(RulerGuide guide)
        {
            List<RulerGuide> l = new List<RulerGuide>();
            l.Add(guide);
            RemoveRulerGuides(l);                      
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void RemoveRulerGuides(IEnumerable<RulerGuide> guides)
        {
            foreach(RulerGuide guide in guides)
            {
                // List.Remove takes out only the first matching entry and does nothing for a guide
                // that is not in the set, but the event below still lists every guide passed in.
                _RulerGuides.Remove(guide);
            }
            OnRulerGuidesRemoved(new RulerGuidesEventArgs(guides));
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void RemoveAllRulerGuides()
        {
            // The copy is required because RemoveRulerGuides enumerates its argument while
            // removing from _RulerGuides. Passing the live list would modify it mid-enumeration,
            // and List<T> then throws InvalidOperationException.
            List<RulerGuide> allGuides = new List<RulerGuide>(RulerGuides);
            RemoveRulerGuides(allGuides);
        }


        public event RulerGuidesEventHandler RulerGuidesAdded;

        protected void OnRulerGuidesAdded(RulerGuidesEventArgs e)
        {
            if (RulerGuidesAdded != null)
            {
                RulerGuidesAdded(this, e);
            }
        }

        public event RulerGuidesEventHandler RulerGuidesRemoved;

        protected void OnRulerGuidesRemoved(RulerGuidesEventArgs e)
        {
            if (RulerGuidesRemoved != null)
            {
                RulerGuidesRemoved(this, e);
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override string TypeName
        {
            get { return "Quaratia:RulerGuideSet"; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void CommitObjectData()
        {
            // The list is registered under "ruler-guides" first and then filled with one
            // InternalObjectReference per guide, in current order.
            OrderedList rulerGuides = new OrderedList();
            AssociatedContext.SaveEntry("ruler-guides", rulerGuides);
            foreach (RulerGuide guide in _RulerGuides)
            {
                rulerGuides.SaveEntry(new InternalObjectReference(guide));
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void LoadObjectData()
        {
            // Expects the entry written by CommitObjectData; the cast fails if the entry is
            // missing or is not an OrderedList.
            OrderedList rulerGuides = (OrderedList)AssociatedContext.GetEntry("ruler-guides");
            foreach (ObjectReference r in rulerGuides)
            {
                RulerGuide rulerGuide = (RulerGuide)r.ReferredObject;
                // A guide with a negative Value is dropped on load and gets no parent. For
                // example, a guide saved at -5 is gone after a reload, while one at 0 is kept.
                if(rulerGuide.Value < 0)
                    continue;
                rulerGuide.ParentGuideSet = this;
                _RulerGuides.Add(rulerGuide);
            }
        }

        /// <summary>
        /// Plain flag that neither CommitObjectData nor LoadObjectData writes or reads.
        /// </summary>
        bool _isGlobal = false;
        [System.Runtime.InteropServices.ComVisible(true)]
        public bool IsGlobal
        { 
            set { _isGlobal = value; }
            get { return _isGlobal; }                   
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public bool ContainsGuide(Guid id)
        {
            // Linear scan comparing RulerGuideId, stopping at the first match.
            foreach (RulerGuide guide in RulerGuides)
            {
                if (guide.RulerGuideId.Equals(id))
                    return true;                        
            }
            return false;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public RulerGuide GetGuide(Guid id)
        {
            // Returns the first guide in list order with the id, or null if none matches; a later
            // guide with the same id is never returned.
            foreach (RulerGuide guide in RulerGuides)
            {
                if (guide.RulerGuideId.Equals(id))
                    return guide;
            }
            return null;
        }
    }
}
