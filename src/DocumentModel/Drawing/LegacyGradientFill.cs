/*
 * Keeps a gradient fill's stops sorted by OffsetFraction in an OrderedBag, which allows several
 * stops at the same offset. Loading takes two steps: LoadObjectData resolves the stored references
 * into a buffer, and OnLoadComplete or ForceLoadStops then moves them into the sorted bag.
 */
using System;
using System.Collections.Generic;
using Wintellect.PowerCollections;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Drawing
{
    abstract class LegacyGradientFill:LegacyFill
    {
        protected LegacyGradientFill(PackageObject owner, Guid id) : base(owner, id) { }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void AddStop(LegacyGradientStop stop) { _Stops.Add(stop); }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public IEnumerable<LegacyGradientStop> Stops
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Stops; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set
            {
                // Copied before clearing because value may be the Stops sequence itself; clearing
                // first would empty the source.
                List<LegacyGradientStop> newStops = new List<LegacyGradientStop>(value);
                _Stops.Clear();
                _Stops.AddMany(newStops);
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            OrderedList list = (OrderedList)AssociatedContext.GetEntry("stops");
            tempstops.Clear();
            foreach (InternalObjectReference r in list)
                tempstops.Add((LegacyGradientStop)r.ReferredObject);
        }

        /// <summary>
        /// The bag orders each stop by OffsetFraction as it is added, so loaded stops wait here
        /// until loading finishes.
        /// </summary>
        List<LegacyGradientStop> tempstops=new List<LegacyGradientStop>();
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void ForceLoadStops()
        {
            foreach(LegacyGradientStop ls in tempstops)
                AddStop(ls);
            // Emptying the buffer means a later OnLoadComplete adds nothing more, so no stop is
            // added twice.
            tempstops.Clear();
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            foreach (LegacyGradientStop ls in tempstops)
                AddStop(ls);
            tempstops.Clear();
            base.OnLoadComplete(e);
        }


        OrderedBag<LegacyGradientStop> _Stops = new OrderedBag<LegacyGradientStop>(
            delegate(LegacyGradientStop x, LegacyGradientStop y)
            {
                return x.OffsetFraction.CompareTo(y.OffsetFraction);
            });
    }
}
