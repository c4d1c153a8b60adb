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
                // Existing stops are cleared first, so if adding the new ones fails the fill is
                // left with only part of them.
                _Stops.Clear();
                _Stops.AddMany( value );
            }
        }
    }
}
