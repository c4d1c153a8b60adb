using System;
using System.Collections;
using System.Collections.Generic;
using Wintellect.PowerCollections;

namespace Quaratia.Platform.Drawing
{
    abstract class GradientFill : Fill
    {
        /// <summary>
        /// Stops stay sorted by OffsetFraction. The bag keeps duplicates, so two stops at the same
        /// offset are both stored.
        /// </summary>
        readonly OrderedBag<GradientStop> _Stops = new OrderedBag<GradientStop>( (x, y) =>
        {
            var result = x.OffsetFraction.CompareTo( y.OffsetFraction );
            return result;
        } );

        protected GradientFill()
        {
        }

        public void AddStop( GradientStop stop )
        {
            // Stores a copy, so later changes to the caller's stop cannot reorder the bag.
            _Stops.Add( stop.DeepCopy() );
        }

        public IEnumerable<GradientStop> Stops
        {
            get
            {
                return _Stops;
            }
            set
            {
                // The new stops are copied before the old ones are cleared, so a sequence read
                // from this fill's own stops still yields them.
                var newStops = new List<GradientStop>( value );
                _Stops.Clear();
                _Stops.AddMany( newStops );
            }
        }
    }
}
