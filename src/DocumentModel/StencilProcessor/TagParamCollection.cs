/*
 * Holds the tag parameters as a non-generic collection with lookup by position or by name. Items
 * go straight into the inner list, so CollectionBase's insert hooks are not run.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.StencilProcessor
{
    class TagParamCollection : CollectionBase
    {
        [ComVisible(true)]
        public TagParam this[String name]
        {
            [ComVisible(true)]
            get {
                // Linear scan that returns the first parameter whose Name equals the key exactly,
                // or null if none matches.
                foreach (TagParam param in base.List)
                {
                    if (param.Name.Equals(name))
                        return param;
                }
                return null;
            }
        }

        [ComVisible(true)]
        public TagParam this[int index]
        {
            [ComVisible(true)]
            get { return (TagParam)InnerList[index]; }
        }

        [ComVisible(true)]
        public void Add(TagParam p)
        {
            InnerList.Add(p);
        }

        [ComVisible(true)]
        public void AddRange(IList l)
        {
            // Each element is cast to TagParam, so an element of any other type throws
            // InvalidCastException.
            foreach (TagParam p in l)
                Add(p);
        }
    }
}
