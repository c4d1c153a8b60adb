/*
 * Exposes an Annotation's properties to callers as plain strings, fetching the wrapped Annotation
 * again on every access. It also adds an extension that turns an AxStringAlignment into an
 * RPStringAlignment by a direct cast.
 */
using System.Collections.Generic;

using Quaratia.Document.Utils;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel;

namespace Quaratia.Document
{
    public class RPAnnotation : RPObject
    {
        internal RPAnnotation(Annotation ann) : base(ann)
        {
            
        }

        /// <summary>
        /// This is an iterator, so the annotation is not read until the caller enumerates, and each
        /// enumeration reads it again.
        /// </summary>
        public IEnumerable<string> PropertyNames
        {
	        get
	        {
                var ann = GetObjectTypedAs<Annotation>();
                foreach(PropertyName pName in ann.EffectivePropertyKey.PropertyNames)
                {
                    yield return pName.Name;
                }
	        }
        }

        public bool IsPropertyEmpty(string propertyName)
        {
            var ann = GetObjectTypedAs<Annotation>();
            return ann.IsPropertyEmpty(propertyName);
        }

        public string GetPropertyValue(string propertyName)
        {
            var ann = GetObjectTypedAs<Annotation>();
            // Any value that is not a string is cast to AxAttributedString and flattened to its
            // PlainText, so rich text comes back without formatting.
            var value = ann.GetPropertyValue(propertyName);
            var textValue = value as string;
            if (!(value is string))
                textValue = ((AxAttributedString)value).PlainText;

            return textValue;
        }

        public string GetPropertyTextValue(string propertyName)
        {
            var ann = GetObjectTypedAs<Annotation>();
            return ann.GetPropertyTextValue(propertyName);
        }
    }

    internal static class RPStringAlignmentFunctions
    {
        public static RPStringAlignment ToRPStringAlignment(this AxStringAlignment a)
        {
            // A plain numeric cast with no range check, so the two enums must keep matching
            // underlying values.
            return (RPStringAlignment)a;
        }
    }
}
