/*
 * Wraps a Diagram and builds wrappers for its objects the first time Widgets is read, setting each
 * wrapper's parent to this diagram. Lookups by id scan that cached list. Screenshots render the
 * whole diagram to an image and hand it to a save callback. Footnote visibility, and optionally
 * the panel states implied by the owning package's interactions, are changed for the render and
 * restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Objects;
using Quaratia.Document.Widgets;
using Quaratia.Platform.Drawing;

namespace Quaratia.Document
{
    public class RPDiagram : RPObject, IRPWidgetContainer
    {
        /// <summary>
        /// Stays null until Widgets is first read, then is filled once and reused.
        /// </summary>
        List<RPWidget> _Widgets;

        internal RPDiagram(Diagram d) : base(d)
        {
        }

        public RPRectangle BoundingRectangle
        {
            get
            {
                var d = GetObjectTypedAs<Diagram>();
                return RPRectangle.Convert(d.Bounds);
            }
        }

        /// <summary>
        /// Set by RPDiagramPackage.Diagram when it creates this wrapper; screenshots use it only
        /// when it is an RPDiagramPackage with an interaction.
        /// </summary>
        internal RPPackage Package
        {
            get;
            set;
        }

        public IEnumerable<RPWidget> Widgets
        {
            get
            {
                if(_Widgets == null)
                {
                    PopulateWidgets();
                }
                return _Widgets;
            }
        }

        /// <summary>
        /// Objects for which GetWrappedObject returns null are skipped, so Widgets can hold fewer
        /// entries than DiagramObjects.
        /// </summary>
        void PopulateWidgets()
        {
            _Widgets = new List<RPWidget>();
            var d = GetObjectTypedAs<Diagram>();
            foreach (var dObj in d.DiagramObjects)
            {
                var wWrapper = RPWidget.GetWrappedObject(dObj);
                if (wWrapper == null)
                    continue;
                wWrapper.SetParent(this);
                _Widgets.Add(wWrapper);
            }
        }

        /// <summary>
        /// Linear scan that triggers population on first use; returns null when no widget's handle
        /// Guid matches.
        /// </summary>
        internal RPWidget GetWidgetById(Guid id)
        {
            foreach(var w in Widgets)
            {
                if(w.ObjectHandle.Value.Equals(id))
                {
                    return w;
                }
            }
            return null;
        }

        public void RenderScreenshot(string filename, RPImageFormat format = RPImageFormat.Png, bool showFootnotes = true,
            bool checkPanelInteractions = false)
        {
            // Defaults give a PNG with footnotes shown and panels left as they are; the format is
            // mapped through ToAxImageFormat.
            RenderScreenshotHelper(x => x.Save(filename, format.ToAxImageFormat()), showFootnotes, checkPanelInteractions);
        }

        public void RenderScreenshot(Stream stream, RPImageFormat format = RPImageFormat.Png, bool showFootnotes = true,
            bool checkPanelInteractions = false)
        {
            RenderScreenshotHelper(x => x.Save(stream, format.ToAxImageFormat()), showFootnotes, checkPanelInteractions);
        }

        private void RenderScreenshotHelper(Action<IImage> savingFunc, bool showFootnotes, bool checkPanelInteractions)
        {
            var diag = GetObjectTypedAs<Diagram>();
            IEnumerable<RPScreenshotRenderer.PreviousPanelState> previousPanelStates = null;

            // Adjust panel visibility according to the page interactions.
            if(checkPanelInteractions && Package as RPDiagramPackage != null)
            {
                var rDPackage = Package as RPDiagramPackage;
                // Panels are adjusted only when the package actually has an interaction map.
                if(rDPackage.HasInteraction)
                {
                    // The returned states are kept so the finally block can put each panel back.
                    previousPanelStates = RPScreenshotRenderer.AdjustPanelForInteractions(rDPackage.Interaction.WrappedObject as InteractionTreeMap);
                }
            }

            // Saved before being overwritten so the diagram's own setting survives the render.
            var oldFootnoteSetting = diag.ShowFootnotes;
            // Turn off footnotes if we don't want them.
            diag.ShowFootnotes = showFootnotes;
            // The try covers both rendering and saving, so a failing save still restores footnotes
            // and panels.
            try
            {
                var image = diag.RenderBitmap(false, true, false, false);
                savingFunc(image);
            }
            finally
            {
                // Undo the last screen settings.
                diag.ShowFootnotes = oldFootnoteSetting;

                // Undo the panel interactions.
                if (previousPanelStates != null)
                {
                    // Panels are restored only after the save has been attempted.
                    foreach (var pps in previousPanelStates)
                        pps.Restore();
                }
            }
        }
    }
}
