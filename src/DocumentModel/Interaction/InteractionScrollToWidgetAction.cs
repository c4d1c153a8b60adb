/*
 * Interaction action that scrolls to one target widget along the y axis, the x axis or both.
 * Setting the target path or the direction raises ActionChanged, but only when the value really
 * differs. The display text combines the path's display name with a direction suffix, and falls
 * back to "Image Map Region" when nothing usable is set. Saving and loading call the base class
 * first and then store the path as an object reference and the direction as an integer.
 */
using System;
using Quaratia.International;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Interaction
{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    internal class InteractionScrollToWidgetAction : InteractionAction
    {

        private DiagramObjectPath _TargetWidgetPath;
        /// <summary>
        /// New actions scroll along y only until a direction is chosen.
        /// </summary>
        private ScrollToWidgetDirection _Direction = ScrollToWidgetDirection.y;
        public InteractionScrollToWidgetAction(PackageObject owner)
            : base(owner)
        {
        }

        public InteractionScrollToWidgetAction(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public DiagramObjectPath TargetWidgetPath
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _TargetWidgetPath; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set
            {
                // This is a reference comparison, so assigning an equal but distinct path object
                // still counts as a change.
                if (_TargetWidgetPath != value)
                {
                    _TargetWidgetPath = value;
                    OnActionChanged(EventArgs.Empty);
                }
            }
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public ScrollToWidgetDirection Direction
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Direction; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set
            {
                if (Direction != value)
                {
                    _Direction = value;
                    OnActionChanged(EventArgs.Empty);
                }
            }
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string ScrollToWidgetText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                // A null target, or a path whose display name is the localized "Unidentified",
                // falls back to the placeholder. For example, a widget named "Header" with
                // direction y gives "Header (y only)".
                if (_TargetWidgetPath != null)
                {
                    string displayname = "";
                    string pathDisplayName = _TargetWidgetPath.GetDiagramObjectPathDisplayName();
                    if (pathDisplayName != Local.GetString("Unidentified"))
                    {
                        displayname = pathDisplayName + " " + DirectionText();
                    }
                    // displayname is only non-empty after the branch above, so this check picks
                    // between the built name and the placeholder.
                    return displayname.Length > 0 ? displayname : Local.GetString("Image Map Region");
                }
                return Local.GetString("Image Map Region");
            }
        }
        private string DirectionText()
        {
            // Any value other than y or x, including values outside the enum, is reported as "(x
            // and y)".
            if (_Direction == ScrollToWidgetDirection.y)
            {
                return Local.GetString("(y only)");
            }
            else if (_Direction == ScrollToWidgetDirection.x)
            {
                return Local.GetString("(x only)");
            }
            else
            {
                return Local.GetString("(x and y)");
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string Description
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return Local.GetString("Scroll to ") + ScrollToWidgetText; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string EditorText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return string.Format(Local.GetString("Scroll to {0}"), "<a>Image Map Region</a>"); }
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:InteractionScrollToWidgetAction"; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();

            AssociatedContext.SaveEntry("targetwidgetpath", new InternalObjectReference(_TargetWidgetPath));
            // The direction is stored as its integer value, and LoadObjectData casts it back.
            // Changing the enum's numbers would change how saved files are read.
            AssociatedContext.SaveEntry("scrolldirection", new Scalar((int)_Direction));
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            // The base state is restored first, which matches the order used in CommitObjectData.
            base.LoadObjectData();

            // The saved reference is unwrapped and cast to a path. A missing entry or an entry of
            // another type makes this line throw.
            _TargetWidgetPath = (DiagramObjectPath)((ObjectReference)AssociatedContext.GetEntry("targetwidgetpath")).ReferredObject;
            _Direction = (ScrollToWidgetDirection)((Scalar)AssociatedContext.GetEntry("scrolldirection")).Value;
        }

    }
}
