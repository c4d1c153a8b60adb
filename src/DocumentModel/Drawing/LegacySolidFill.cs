using System;

using Quaratia.DocumentModel.Saving;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Drawing
{
    /// <summary>
    /// A one-colour fill as files before 6.0 saved it. Loading turns it into a SolidFill.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [Serializable]
    internal class LegacySolidFill : LegacyFill
    {
        private AxColor _Color;

        public LegacySolidFill(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public AxColor Color
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _Color; }
            [System.Runtime.InteropServices.ComVisible(true)]
            set { _Color = value; }
        }

        /// <summary>
        /// Transparent when the colour's alpha is zero.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override bool IsTransparent
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return Color.A == 0; }
        }

        /// <summary>
        /// The same when the other fill is also solid, with the same ARGB value.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override bool IsSameAs(LegacyFill otherFill)
        {
            LegacySolidFill other = otherFill as LegacySolidFill;
            return other != null && other.Color.ToArgb() == Color.ToArgb();
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void CommitObjectData()
        {
            // The colour is stored as one packed ARGB int, as the gradient stops store theirs.
            AssociatedContext.SaveEntry("color", new Scalar(Color.ToArgb()));
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void LoadObjectData()
        {
            Color = AxColor.FromArgb((int) ((Scalar) AssociatedContext.GetEntry("color")).Value);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return "Quaratia:Drawing:SolidFill"; }
        }
    }
}
