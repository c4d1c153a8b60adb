/*
 * Edits one annotation field on a DiagramObject whose Annotation may not exist yet. It creates the
 * annotation for a non-empty value and drops it once it has no non-empty defined fields, so Commit
 * and RollBack can add or remove the whole annotation.
 */
namespace Quaratia.DocumentModel
{
    using Quaratia.DocumentModel.Edit;
    using Quaratia.Platform;
    using System;
    using System.Runtime.InteropServices;

    internal class DiagramObjectAnnotationPropertyValueEdit : DocumentEdit
    {
        private DiagramObject _EditObject;
        private object _OldValue;
        private object _NewValue;

        [ComVisible(true)]
        public DiagramObject EditObject
        {
            [ComVisible(true)]
            get { return _EditObject; }
        }
        private Guid _PropertyNameId = Guid.Empty;

        public DiagramObjectAnnotationPropertyValueEdit(DiagramObject dObj, Guid pnId, object val)
        {
            _EditObject = dObj;
            _NewValue = val;
            _PropertyNameId = pnId;
            // With no annotation present, _OldValue stays null, and on rollback SetPropertyValue
            // removes the stored value.
            if (dObj.Annotation != null)
            {
                _OldValue = dObj.Annotation.GetPropertyValue(pnId);
            }
        }

        [ComVisible(true)]
        public override void Commit()
        {
            SetAnnotationPropertyValue(_NewValue);
            base.Commit();
        }

        [ComVisible(true)]
        public override void RollBack()
        {
            SetAnnotationPropertyValue(_OldValue);
            base.RollBack();
        }

        private void SetAnnotationPropertyValue(object value)
        {
            // flag is true only for an empty string or an empty attributed string; null leaves it
            // false.
            bool flag = Annotation.IsPropertyValueEmpty(value);
            if (_EditObject.Annotation == null)
            {
                // An empty value for an object with no annotation needs no annotation, so nothing
                // is created.
                if (flag)
                {
                    return;
                }
                _EditObject.Annotate();
            }
            PropertyName propertyName = _EditObject.Annotation.EffectivePropertyKey.GetPropertyName(_PropertyNameId);
            if (propertyName == null)
            {
                // When the Guid is no longer defined, no value is written, but an annotation left
                // with no non-empty fields is still removed.
                if (_EditObject.Annotation.IsEmpty)
                {
                    _EditObject.Annotation = null;
                }
            }
            else
            {
                _EditObject.Annotation.SetPropertyValue(propertyName.Name, value);
                // After an empty value is written, the whole annotation is dropped if no defined
                // field still has content.
                if (flag && _EditObject.Annotation.IsEmpty)
                {
                    _EditObject.Annotation = null;
                }
            }
        }
    }
}
