/*
 * Holds a 2D transform as six fixed numbers plus an ordered list of scale, translate and rotate
 * steps. Each step is an immutable MatrixOperation subclass whose Operation property names its
 * kind, so a reader can switch on it and cast to read the step's fields. Outside the constructors,
 * Reset alone clears the list and replaces Elements; Scale, Translate and Rotate only append.
 */
using System.Collections.Generic;

namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// Elements hold the six numbers the matrix was made from. Scale, Translate and Rotate do not
    /// change them; they are recorded in order in Operations, which a platform applies on top of
    /// Elements.
    /// </summary>
    public class AxMatrix
    {
        /// <summary>
        /// Operations hands out this list itself rather than a copy, so steps added later show up
        /// in an enumeration already taken.
        /// </summary>
        readonly List<MatrixOperation> _Operations = new List<MatrixOperation>();

        /// <summary>
        /// The identity matrix.
        /// </summary>
        public AxMatrix()
            : this(1, 0, 0, 1, 0, 0)
        {
        }

        public AxMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
        {
            // Reset replaces this array rather than refilling it, so an array read from Elements
            // before Reset keeps the old six numbers.
            Elements = new[] { m11, m12, m21, m22, dx, dy };
        }

        public float[] Elements { get; private set; }

        public IEnumerable<MatrixOperation> Operations
        {
            get { return _Operations; }
        }

        /// <summary>
        /// Back to the identity, with no operations.
        /// </summary>
        public void Reset()
        {
            Elements = new float[] { 1, 0, 0, 1, 0, 0 };
            _Operations.Clear();
        }

        public void Scale(float scaleX, float scaleY)
        {
            // Appends a step without touching Elements; two calls leave two separate steps in
            // order, not one combined scale.
            _Operations.Add(new ScaleOperation(scaleX, scaleY));
        }

        public void Translate(float offsetX, float offsetY)
        {
            _Operations.Add(new TranslateOperation(offsetX, offsetY));
        }

        /// <summary>
        /// The angle is in degrees.
        /// </summary>
        public void Rotate(float angle)
        {
            _Operations.Add(new RotateOperation(angle));
        }

        /// <summary>
        /// Base for the recorded steps; Operation names the subclass, so readers can branch without
        /// type tests.
        /// </summary>
        public abstract class MatrixOperation
        {
            public abstract MatrixOperationType Operation { get; }
        }

        public class ScaleOperation : MatrixOperation
        {
            /// <summary>
            /// DX and DY hold the x and y factors passed to Scale, not offsets.
            /// </summary>
            public ScaleOperation(float dx, float dy)
            {
                DX = dx;
                DY = dy;
            }

            public float DX { get; private set; }
            public float DY { get; private set; }

            public override MatrixOperationType Operation
            {
                get { return MatrixOperationType.Scale; }
            }
        }

        public class TranslateOperation : MatrixOperation
        {
            public TranslateOperation(float dx, float dy)
            {
                DX = dx;
                DY = dy;
            }

            public float DX { get; private set; }
            public float DY { get; private set; }

            public override MatrixOperationType Operation
            {
                get { return MatrixOperationType.Translate; }
            }
        }

        public class RotateOperation : MatrixOperation
        {
            public RotateOperation(float angle)
            {
                Angle = angle;
            }

            /// <summary>
            /// Kept in degrees exactly as passed to Rotate; nothing converts it.
            /// </summary>
            public float Angle { get; private set; }

            public override MatrixOperationType Operation
            {
                get { return MatrixOperationType.Rotate; }
            }
        }
    }
}
