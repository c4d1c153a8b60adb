/*
 * Carries the objects of a collection whose order changed, kept as whatever the collection's
 * ShallowCopy returns at construction.
 */
using System;

namespace Quaratia.DocumentModel
{
    public class OrderChangedEventArgs:EventArgs
    {
        readonly DiagramObjectCollection _Objects;

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public DiagramObjectCollection Objects
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Objects; }
        }

        public OrderChangedEventArgs(DiagramObjectCollection c)
        {
            // If ShallowCopy returns something that is not a DiagramObjectCollection, the as cast
            // leaves Objects null.
            _Objects = c.ShallowCopy() as DiagramObjectCollection;
        }
    }
}
