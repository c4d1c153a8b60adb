/*
 * Records a change to one annotation field, identified by property-name Guid, as a DocumentEdit.
 * The constructor captures the current value, or the default if none is stored, as the old value.
 * Commit applies the new value and RollBack restores the old one, each before calling the base
 * method.
 */
namespace Quaratia.DocumentModel
{
    using Quaratia.DocumentModel.Edit;
    using Quaratia.Platform;
    using System;
    using System.Runtime.InteropServices;

    internal class AnnotationPropertyValueEdit : DocumentEdit
    {
        private Annotation _EditAnnotation;
        [ComVisible(true)]
        public Annotation EditAnnotation
        {
            [ComVisible(true)]
            get { return _EditAnnotation; }
        }
        private object _OldValue;
        private object _NewValue;

        private Guid _PropertyNameId = Guid.Empty;

        public AnnotationPropertyValueEdit(Annotation ann, Guid pnId, object val)
        {
            _EditAnnotation = ann;
            _NewValue = val;
            _PropertyNameId = pnId;
            if (_EditAnnotation != null)
            {
                _OldValue = _EditAnnotation.GetPropertyValue(pnId);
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

        /// <summary>
        /// If the Guid is no longer in the annotation's field set, nothing is written. Otherwise
        /// the value goes through SetPropertyValue by name, so null removes the entry.
        /// </summary>
        private void SetAnnotationPropertyValue(object value)
        {
            PropertyName propertyName = _EditAnnotation.EffectivePropertyKey.GetPropertyName(_PropertyNameId);
            if (propertyName == null)
            {
                return;
            }
            else
            {
                _EditAnnotation.SetPropertyValue(propertyName.Name, value);
            }
        }
    }
}
