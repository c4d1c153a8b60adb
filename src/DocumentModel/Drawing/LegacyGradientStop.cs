/*
 * Holds one gradient stop: an offset kept to two decimal places and an ARGB color.
 * CommitObjectData writes both to the associated context as Scalar entries named "offset" and
 * "color", and LoadObjectData reads them back through the property setters. IsSameAs compares
 * stops by ARGB value and by whole hundredths of the offset.
 */
using System;

using Quaratia.DocumentModel.Edit;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Drawing
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [Serializable]
    internal class LegacyGradientStop : PersistableObject
    {
        private float _OffsetFraction;

        private AxColor _StopColor;

        public LegacyGradientStop(PackageObject owner)
            : base(owner)
        {
        }

        public LegacyGradientStop(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public float OffsetFraction
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _OffsetFraction; }
            [System.Runtime.InteropServices.ComVisible(true)]
            set
            {
                // Zero is stored as is, and any other value is truncated toward zero to hundredths
                // rather than rounded: 0.4567 gives (int)45.67 = 45, then 0.45, and -0.129 gives
                // -0.12.
                if (value == 0.0f)
                    _OffsetFraction = 0.0f;
                else
                    // truncating so that the result has two digits after the decimal point.
                    _OffsetFraction = ((int) (value*100))/100.0f;
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public AxColor StopColor
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _StopColor; }
            [System.Runtime.InteropServices.ComVisible(true)]
            set { _StopColor = value; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void CommitObjectData()
        {
            AssociatedContext.SaveEntry("offset", new Scalar(OffsetFraction));
            AssociatedContext.SaveEntry("color", new Scalar(StopColor.ToArgb()));
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void LoadObjectData()
        {
            // Loading through the properties rather than the fields applies the offset truncation
            // again to the loaded values.
            OffsetFraction = (float) ((Scalar) AssociatedContext.GetEntry("offset")).Value;
            StopColor = AxColor.FromArgb((int) ((Scalar) AssociatedContext.GetEntry("color")).Value);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public bool IsSameAs(LegacyGradientStop otherGS)
        {
            if (otherGS == null)
                return false;

            // Offsets match when they have the same whole hundredths, so 0.451 and 0.459 both give
            // 45 and count as equal.
            return ((StopColor.ToArgb() == otherGS.StopColor.ToArgb())
                    && ((int) (OffsetFraction*100) == (int) (otherGS.OffsetFraction*100)));
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public bool IsDifferentFrom(LegacyGradientStop otherGS)
        {
            // This is the plain negation of IsSameAs, so a null argument counts as different.
            return IsSameAs(otherGS)== false;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return "Quaratia:Drawing:GradientStop"; }
        }
    }
}
