using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Quaratia.Collections;
using Quaratia.DocumentModel.Objects;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// An ordered list of diagram objects, back to front, that raises the collection events on
    /// every insert and removal.
    /// </summary>
    public class DiagramObjectCollection : CollectionWithEvents, IEnumerable<DiagramObject>
    {
        public DiagramObjectCollection()
        {
        }

        public DiagramObjectCollection(IEnumerable<DiagramObject> objects)
        {
            AddRange(objects);
        }

        public DiagramObjectCollection(DiagramObject obj)
        {
            Add(obj);
        }

        [ComVisible(true)]
        public DiagramObject this[int index]
        {
            [ComVisible(true)]
            get { return (DiagramObject)List[index]; }
        }

        [ComVisible(true)]
        public int Add(DiagramObject obj)
        {
            return List.Add(obj);
        }

        [ComVisible(true)]
        public void AddRange(IEnumerable<DiagramObject> objects)
        {
            foreach (DiagramObject obj in objects.ToList())
                Add(obj);
        }

        /// <summary>
        /// Adds the objects that this collection does not hold yet.
        /// </summary>
        [ComVisible(true)]
        public void MergeRange(IEnumerable<DiagramObject> objects)
        {
            foreach (DiagramObject obj in objects.ToList())
                if (!Contains(obj))
                    Add(obj);
        }

        [ComVisible(true)]
        public void Insert(int index, DiagramObject obj)
        {
            List.Insert(index, obj);
        }

        [ComVisible(true)]
        public void Remove(DiagramObject obj)
        {
            List.Remove(obj);
        }

        [ComVisible(true)]
        public void RemoveRange(IEnumerable<DiagramObject> objects)
        {
            foreach (DiagramObject obj in objects.ToList())
                Remove(obj);
        }

        /// <summary>
        /// Puts the objects held here in the given order, with no insert or removal events.
        /// </summary>
        internal void SetOrder(List<DiagramObject> order)
        {
            InnerList.Clear();
            InnerList.AddRange(order);
        }

        [ComVisible(true)]
        public bool Contains(DiagramObject obj)
        {
            return List.Contains(obj);
        }

        /// <summary>
        /// With recursive, objects inside contained containers count too.
        /// </summary>
        [ComVisible(true)]
        public bool Contains(DiagramObject obj, bool recursive)
        {
            if (Contains(obj)) return true;
            return recursive && GetAllContainedDiagramObjects().Contains(obj);
        }

        [ComVisible(true)]
        public int IndexOf(DiagramObject obj)
        {
            return List.IndexOf(obj);
        }

        /// <summary>
        /// The index here of each object of the given collection, in its order; -1 for one not
        /// held.
        /// </summary>
        [ComVisible(true)]
        public int[] GetIndiciesOfObjects(IEnumerable<DiagramObject> objects)
        {
            return objects.Select(IndexOf).ToArray();
        }

        /// <summary>
        /// A new collection with the same objects; the objects are not copied.
        /// </summary>
        [ComVisible(true)]
        public DiagramObjectCollection ShallowCopy()
        {
            return new DiagramObjectCollection(this);
        }

        public new IEnumerator<DiagramObject> GetEnumerator()
        {
            foreach (DiagramObject obj in List)
                yield return obj;
        }

        [ComVisible(true)]
        public AxRectangleF BoundingRectangle
        {
            [ComVisible(true)]
            get { return DrawingFunctions.GetBoundingRectangle(this.Select(o => o.BoundingRectangle)); }
        }

        /// <summary>
        /// The bounds of the objects' sizing rectangles.
        /// </summary>
        [ComVisible(true)]
        public AxRectangleF SizingRectangle
        {
            [ComVisible(true)]
            get { return DrawingFunctions.GetBoundingRectangle(this.Select(o => o.SizingRectangle)); }
        }

        /// <summary>
        /// The bounds of the objects shown in the editor.
        /// </summary>
        [ComVisible(true)]
        public AxRectangleF VisibleBoundingRectangle
        {
            [ComVisible(true)]
            get { return DrawingFunctions.GetBoundingRectangle(this.Where(o => o.VisibleInEditor).Select(o => o.BoundingRectangle)); }
        }

        /// <summary>
        /// The objects whose bounds meet the rectangle, in their order here.
        /// </summary>
        [ComVisible(true)]
        public DiagramObjectCollection GetIntersectedObjects(AxRectangleF rect)
        {
            return new DiagramObjectCollection(this.Where(o => DrawingFunctions.IntersectsRectangle(rect, o.BoundingRectangle)));
        }

        /// <summary>
        /// The front-most object at the point, or null.
        /// </summary>
        [ComVisible(true)]
        public DiagramObject GetTopObjectAtPoint(AxPointF point)
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i].IsAtPoint(point))
                    return this[i];
            }
            return null;
        }

        [ComVisible(true)]
        public IEnumerable<T> GetObjectsOfType<T>() where T : DiagramObject
        {
            return this.OfType<T>();
        }

        [ComVisible(true)]
        public DiagramObject GetObjectById(Guid id)
        {
            return this.FirstOrDefault(o => o.UniqueIdentifier == id);
        }

        /// <summary>
        /// Searches this collection and the containers inside it, depth first.
        /// </summary>
        [ComVisible(true)]
        public DiagramObject GetObjectByIdRecursive(Guid id)
        {
            return GetAllContainedDiagramObjects().GetObjectById(id);
        }

        /// <summary>
        /// Every object here and, after each container, the objects inside it, depth first.
        /// </summary>
        [ComVisible(true)]
        public DiagramObjectCollection GetAllContainedDiagramObjects()
        {
            var all = new DiagramObjectCollection();
            foreach (DiagramObject obj in this)
            {
                all.Add(obj);
                var container = obj as IDiagramObjectContainer;
                if (container != null)
                    all.AddRange(container.DiagramObjects.GetAllContainedDiagramObjects());
            }
            return all;
        }

        /// <summary>
        /// The objects of the type name here and inside containers; with includeNestedPanels also
        /// those on the states of dynamic panels, with includeNestedMasters also those on the
        /// masters that references show.
        /// </summary>
        [ComVisible(true)]
        public DiagramObjectCollection GetObjectsInDiagramObjectCollection(string typeName, bool includeNestedPanels, bool includeNestedMasters)
        {
            var found = new DiagramObjectCollection();
            foreach (DiagramObject obj in this)
            {
                if (obj.TypeName == typeName)
                    found.Add(obj);

                var container = obj as IDiagramObjectContainer;
                if (container != null)
                    found.AddRange(container.DiagramObjects.GetObjectsInDiagramObjectCollection(typeName, includeNestedPanels, includeNestedMasters));

                var panel = obj as DynamicPanel;
                if (includeNestedPanels && panel != null)
                {
                    foreach (PanelDiagram panelDiagram in panel.PanelDiagrams)
                        found.AddRange(panelDiagram.DiagramObjects.GetObjectsInDiagramObjectCollection(typeName, includeNestedPanels, includeNestedMasters));
                }

                var reference = obj as ReferenceDiagramObject;
                if (includeNestedMasters && reference != null && reference.ReferredMaster != null && reference.ReferredMaster.Diagram != null)
                    found.AddRange(reference.ReferredMaster.Diagram.DiagramObjects.GetObjectsInDiagramObjectCollection(typeName, includeNestedPanels, includeNestedMasters));
            }
            return found;
        }

        /// <summary>
        /// What a style edit may change on the objects: everything any of them can take.
        /// </summary>
        [ComVisible(true)]
        public TextEditCapabilities Capabilities()
        {
            TextEditCapabilities capabilities = 0;
            foreach (DiagramObject obj in this)
                capabilities |= obj.TextEditCapabilities;
            return capabilities;
        }
    }

    public static class DiagramObjectCollectionFunctions
    {
        /// <summary>
        /// The objects' styles combined: a property on which they differ is indeterminate, and
        /// availability follows the objects' capabilities.
        /// </summary>
        [ComVisible(true)]
        public static WidgetStyle CombineStyleProperties(this IEnumerable<DiagramObject> objects)
        {
            var list = objects.ToList();
            var ret = WidgetStyle.GetNonOverriddenStyle(list.First().Owner);
            ret.CopyStylePropertiesFrom(list.First().Style, true);
            foreach (DiagramObject obj in list.Skip(1))
            {
                var style = obj.Style;
                foreach (var name in ret.PropNames.ToList())
                    ret.GetProp(name).CombineWith(style.GetProp(name));
            }
            ret.UpdateAvailability(list);
            return ret;
        }
    }
}
