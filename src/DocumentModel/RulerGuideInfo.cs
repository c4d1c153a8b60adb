/*
 * Holds the data for one ruler guide: orientation, a position value, a lock flag, an id and a
 * global flag. The constructor sets them all through their properties, and any of them can be
 * changed later. RulerGuidesEventArgs passes a group of RulerGuide objects along with an event.
 */
using Quaratia.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.InteropServices;
using Quaratia.Platform.Controls;

namespace Quaratia.DocumentModel
{
    public class RulerGuideInfo
    {
        private Orientation _Orientation;
        private bool _Locked;
        private int _Value;
        private System.Guid _RulerGuideId;
        private bool _IsGlobal;

        [ComVisible(true)]
        public Orientation Orientation
        {
            [ComVisible(true)]
            get { return _Orientation; }
            [ComVisible(true)]
            set { _Orientation = value; }
        }
        [ComVisible(true)]
        public bool Locked
        {
            [ComVisible(true)]
            get { return _Locked; }
            [ComVisible(true)]
            set { _Locked = value; }
        }
        [ComVisible(true)]
        public int Value
        {
            [ComVisible(true)]
            get { return _Value; }
            [ComVisible(true)]
            set { _Value = value; }
        }
        [ComVisible(true)]
        public System.Guid RulerGuideId
        {
            [ComVisible(true)]
            get { return _RulerGuideId; }
            [ComVisible(true)]
            set { _RulerGuideId = value; }
        }
        [ComVisible(true)]
        public bool IsGlobal
        {
            [ComVisible(true)]
            get { return _IsGlobal; }
            [ComVisible(true)]
            set { _IsGlobal = value; }
        }
        public RulerGuideInfo(System.Guid id, Orientation orientation, int value, bool locked, bool isGlobal)
        {
            RulerGuideId = id;
            Orientation = orientation;
            Value = value;
            Locked = locked;
            IsGlobal = isGlobal;
        }

    }
}

namespace Quaratia.DocumentModel
{
    public class RulerGuidesEventArgs : EventArgs
    {
        public RulerGuidesEventArgs(IEnumerable<RulerGuide> guides)
        {
            // Copies the sequence, so adding to or removing from the caller's collection later
            // does not change what handlers see; a null argument throws.
            _Guides = new List<RulerGuide>(guides);
        }

        /// <summary>
        /// There is no setter, but Guides returns this list itself rather than a copy.
        /// </summary>
        private List<RulerGuide> _Guides;
        [ComVisible(true)]
        public IEnumerable<RulerGuide> Guides
        {
            [ComVisible(true)]
            get { return _Guides; }
        }

    }
}
