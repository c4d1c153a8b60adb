/*
 * Holds one default page style and an ordered list of custom ones, finds them by id or by name,
 * and saves them as object references in AssociatedContext. Both lookups check the default style
 * first, so it wins over a custom style with the same id or name. CommitObjectData and
 * LoadObjectData use the same keys, "DefaultPageStyle" and "CustomPageStyles", so the two must
 * change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// The document's page styles: the default one, under StyleSheet.DEFAULT_STYLE_GUID, and the
    /// custom ones that pages take as their base style.
    /// </summary>
    public class PageStyleSheet : PackageObject
    {
        /// <summary>
        /// Saved as an OrderedList and read back in the same order, so with duplicate ids or names
        /// the lookups return the earliest matching style.
        /// </summary>
        private List<PageStyle> _CustomPageStyles = new List<PageStyle>();

        public PageStyleSheet(PersistableDocument parentDocument)
            : base(parentDocument)
        {
            // Only this constructor creates the default style. It uses the fixed default id and
            // name, which GetPageStyle and GetPageStyleFromName check first.
            DefaultPageStyle = new PageStyle(this) { Name = StyleSheet.DEFAULT_STYLE_NAME, Id = StyleSheet.DEFAULT_STYLE_GUID };
        }

        /// <summary>
        /// Leaves DefaultPageStyle null until LoadObjectData fills it, so the lookups need loading
        /// to have run first.
        /// </summary>
        public PageStyleSheet(Guid id, Guid packageId)
            : base(id, packageId)
        {
        }

        [ComVisible(true)]
        public PageStyle DefaultPageStyle { [ComVisible(true)] get; private set; }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:PageStyleSheet"; }
        }

        /// <summary>
        /// The default style for its id, else the first custom style with the id, else null.
        /// </summary>
        [ComVisible(true)]
        public PageStyle GetPageStyle(Guid id)
        {
            if (DefaultPageStyle.Id == id)
                return DefaultPageStyle;
            // Returns null when no custom style has the id.
            return _CustomPageStyles.FirstOrDefault(style => style.Id == id);
        }

        [ComVisible(true)]
        public PageStyle GetPageStyleFromName(string name)
        {
            if (DefaultPageStyle.Name == name)
                return DefaultPageStyle;
            return _CustomPageStyles.FirstOrDefault(style => style.Name == name);
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            AssociatedContext["DefaultPageStyle"] = new InternalObjectReference(DefaultPageStyle);
            var customStyleList = new OrderedList();
            foreach (var style in _CustomPageStyles)
                customStyleList.Add(new InternalObjectReference(style));
            AssociatedContext["CustomPageStyles"] = customStyleList;
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            // The stored values are ObjectReference instances, cast back to PageStyle through
            // ReferredObject.
            DefaultPageStyle = (PageStyle)((ObjectReference)AssociatedContext["DefaultPageStyle"]).ReferredObject;
            foreach (ObjectReference reference in (OrderedList)AssociatedContext["CustomPageStyles"])
                _CustomPageStyles.Add((PageStyle)reference.ReferredObject);
        }
    }
}
