using System;
using System.Collections.Generic;
using System.Linq;

using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Drawing
{
    /// <summary>
    /// A linear gradient fill as files before 6.0 saved it: an angle and the colour stops.
    /// Loading turns it into a LinearGradientFill.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [Serializable]
    internal class LegacyLinearGradientFill : LegacyGradientFill
    {
        private float _FillAngle;

        public LegacyLinearGradientFill(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public float FillAngle
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _FillAngle; }
            [System.Runtime.InteropServices.ComVisible(true)]
            set { _FillAngle = value; }
        }

        /// <summary>
        /// Transparent only when every stop's colour has zero alpha.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override bool IsTransparent
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return Stops.All(stop => stop.StopColor.A == 0); }
        }

        /// <summary>
        /// The same when the other fill is also a linear gradient with the same angle and the same
        /// stops in the same order.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override bool IsSameAs(LegacyFill otherFill)
        {
            LegacyLinearGradientFill other = otherFill as LegacyLinearGradientFill;
            if (other == null || other.FillAngle != FillAngle)
                return false;

            List<LegacyGradientStop> stops = Stops.ToList();
            List<LegacyGradientStop> otherStops = other.Stops.ToList();
            if (stops.Count != otherStops.Count)
                return false;
            for (int i = 0; i < stops.Count; i++)
                if (stops[i].IsDifferentFrom(otherStops[i]))
                    return false;
            return true;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void CommitObjectData()
        {
            AssociatedContext.SaveEntry("fill-angle", new Scalar(FillAngle));
            // The stops are saved as references, as LegacyGradientFill.LoadObjectData reads them.
            OrderedList list = new OrderedList();
            AssociatedContext.SaveEntry("stops", list);
            foreach (LegacyGradientStop stop in Stops)
                list.SaveEntry(new InternalObjectReference(stop));
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            FillAngle = (float) ((Scalar) AssociatedContext.GetEntry("fill-angle")).Value;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return "Quaratia:Drawing:LinearGradientFill"; }
        }
    }
}
