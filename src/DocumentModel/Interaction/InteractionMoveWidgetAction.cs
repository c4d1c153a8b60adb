/*
 * Keeps a map from diagram object paths to move settings (position or offset, move type, easing,
 * duration) and turns those settings into localized text, script easing names and saved data.
 * Adding or removing a path hooks or unhooks the info's InfoChanged event, so later edits to any
 * hooked info raise OnActionChanged, just as add and remove do. Saving writes six values per
 * widget into one ordered list. Loading reads four or six values per widget, depending on the
 * package version, into a temporary list. Only OnLoadComplete moves those pairs into the live
 * dictionary and hooks their events, so LoadObjectData has to run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quaratia.Linq;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform.Drawing;
using Quaratia.International;
using Quaratia.Linq.Collections;

namespace Quaratia.DocumentModel.Interaction
{
    class InteractionMoveWidgetAction : InteractionAction
    {
        #region Easings
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static string GetEasingJsString(InteractionMoveWidgetEasing easing)
        {
            // Gives each easing a lowercase camel-case name for script use.
            switch (easing)
            {
                    case InteractionMoveWidgetEasing.None:
                    return "none";
                    case InteractionMoveWidgetEasing.Swing:
                    return "swing";
                    case InteractionMoveWidgetEasing.Linear:
                    return "linear";
                    case InteractionMoveWidgetEasing.EaseInCubic:
                    return "easeInCubic";
                    case InteractionMoveWidgetEasing.EaseOutCubic:
                    return "easeOutCubic";
                    case InteractionMoveWidgetEasing.EaseInOutCubic:
                    return "easeInOutCubic";
                    case InteractionMoveWidgetEasing.EaseOutBounce:
                    return "easeOutBounce";
                    case InteractionMoveWidgetEasing.EaseOutElastic:
                    return "easeOutElastic";
            }
            // Any value not covered above yields an empty string rather than an exception.
            return "";
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static string GetEasingFriendlyString(InteractionMoveWidgetEasing easing)
        {
            // Each case looks up a localized label, and two of them are shortened: EaseOutBounce
            // shows as "bounce" and EaseOutElastic as "elastic".
            switch (easing)
            {
                case InteractionMoveWidgetEasing.None:
                    return Local.GetString("none");
                case InteractionMoveWidgetEasing.Swing:
                    return Local.GetString("swing");
                case InteractionMoveWidgetEasing.Linear:
                    return Local.GetString("linear");
                case InteractionMoveWidgetEasing.EaseInCubic:
                    return Local.GetString("ease in cubic");
                case InteractionMoveWidgetEasing.EaseOutCubic:
                    return Local.GetString("ease out cubic");
                case InteractionMoveWidgetEasing.EaseInOutCubic:
                    return Local.GetString("ease in out cubic");
                case InteractionMoveWidgetEasing.EaseOutBounce:
                    return Local.GetString("bounce");
                case InteractionMoveWidgetEasing.EaseOutElastic:
                    return Local.GetString("elastic");
            }
            return "";
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static string[] GetAllEasingFriendlyStrings()
        {
            // The loop index is cast straight to the enum, so slot i holds the label of the easing
            // whose numeric value is i; a value with no case gives an empty string.
            string[] names = new string[8];
            for (int i = 0; i < 8; i++)
            {
                names[i] = GetEasingFriendlyString((InteractionMoveWidgetEasing)i);
            }
            return names;
        }
        #endregion

        #region Move Types
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static string GetMoveTypeFriendlyString(MoveWidgetType moveType)
        {
            // GetMoveTypeFromFriendlyString matches against these same localization keys, so the
            // two methods have to change together.
            switch (moveType)
            {
                case MoveWidgetType.location:
                    return Local.GetString("to");
                case MoveWidgetType.delta:
                    return Local.GetString("by");
                case MoveWidgetType.drag:
                    return Local.GetString("with drag");
                case MoveWidgetType.dragX:
                    return Local.GetString("with drag x");
                case MoveWidgetType.dragY:
                    return Local.GetString("with drag y");
                case MoveWidgetType.locationBeforeDrag:
                    return Local.GetString("to x,y before drag");
                case MoveWidgetType.withThis:
                    return Local.GetString("with this");
            }
            return "";
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static MoveWidgetType GetMoveTypeFromFriendlyString(string moveTypeString)
        {
            // Compares against the localized text, so the input must be in the current UI
            // language; for example, the localized "by" returns delta.
            if (moveTypeString == Local.GetString("to"))
            {
                return MoveWidgetType.location;
            }
            if (moveTypeString == Local.GetString("by"))
            {
                return MoveWidgetType.delta;
            }
            if (moveTypeString == Local.GetString("with drag"))
            {
                return MoveWidgetType.drag;
            }
            if (moveTypeString == Local.GetString("with drag x"))
            {
                return MoveWidgetType.dragX;
            }
            if (moveTypeString == Local.GetString("with drag y"))
            {
                return MoveWidgetType.dragY;
            }
            if (moveTypeString == Local.GetString("to x,y before drag"))
            {
                return MoveWidgetType.locationBeforeDrag;
            }
            if (moveTypeString == Local.GetString("with this"))
            {
                return MoveWidgetType.withThis;
            }

            // Text that matches nothing, including an empty string, falls back to delta, the same
            // move type new associations start with.
            return MoveWidgetType.delta;
        }
        #endregion

        /// <summary>
        /// Keys are compared with DiagramObjectPath.EqualityComparer, so two separate path objects
        /// that compare equal share one entry.
        /// </summary>
        private Dictionary<DiagramObjectPath, MoveWidgetInfo> _WidgetPathsToMoveInfos = new Dictionary<DiagramObjectPath, MoveWidgetInfo>(DiagramObjectPath.EqualityComparer);

        public InteractionMoveWidgetAction(PackageObject owner)
            : base(owner)
        {
        }
        public InteractionMoveWidgetAction(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        /// <summary>
        /// Returns the live dictionary. Adding through it skips the InfoChanged hookup and the
        /// change notification that AddWidgetPathToMoveInfoAssociation performs.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public IDictionary<DiagramObjectPath, MoveWidgetInfo> WidgetPathsToMoveInfos
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _WidgetPathsToMoveInfos; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void RemoveWidgetPathToMoveInfo(DiagramObjectPath dpp)
        {
            // An absent path is ignored and raises no event. A present one is unhooked before
            // removal, so its info no longer raises changes on this action.
            if (WidgetPathsToMoveInfos.ContainsKey(dpp))
            {
                _WidgetPathsToMoveInfos[dpp].InfoChanged -= new EventHandler(MoveInfo_Changed);
                _WidgetPathsToMoveInfos.Remove(dpp);
                OnActionChanged(EventArgs.Empty);
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void AddWidgetPathToMoveInfoAssociation(DiagramObjectPath dpp)
        {
            // Default entry: zero offset, delta move, no easing and 500 ms, which moves nothing
            // until edited.
            MoveWidgetInfo info = new MoveWidgetInfo(new AxPointF(0, 0), MoveWidgetType.delta, InteractionMoveWidgetEasing.None, 500f);
            AddWidgetPathToMoveInfoAssociation(dpp, info);      
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void AddWidgetPathToMoveInfoAssociation(DiagramObjectPath dpp, MoveWidgetInfo moveInfo)
        {
            // If the path already exists, its current info stays; the new info is neither stored
            // nor hooked, and no event is raised.
            if (!WidgetPathsToMoveInfos.ContainsKey(dpp))
            {
                moveInfo.InfoChanged += new EventHandler(MoveInfo_Changed);
                _WidgetPathsToMoveInfos[dpp] = moveInfo;
                OnActionChanged(EventArgs.Empty);
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ContainsWidgetPathToMoveInfoAssociation(DiagramObjectPath dpp)
        {
            // Scans each key with IsSameAs instead of the dictionary comparer, so it takes time
            // proportional to the number of entries.
            foreach (DiagramObjectPath key in _WidgetPathsToMoveInfos.Keys)
            {
                if (key.IsSameAs(dpp)) return true;
            }
            return false;
        }

        /// <summary>
        /// Passes a change inside any hooked info on as a change of the whole action.
        /// </summary>
        private void MoveInfo_Changed(object sender, EventArgs e)
        {
            OnActionChanged(EventArgs.Empty);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string WidgetPathtoMoveInfoText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                // Joins one description per named widget with ",\n" and skips paths whose display
                // name equals the localized "Unidentified". For example, A moved by (10,5) and B
                // with drag give "A by (10,5),\nB with drag". If no entries exist or all are
                // skipped, the placeholder text is returned.
                if (_WidgetPathsToMoveInfos.Count > 0)
                {
                    string ret = "";
                    foreach (DiagramObjectPath path in _WidgetPathsToMoveInfos.Keys)
                    {
                        string name = path.GetDiagramObjectPathDisplayName();
                        if (name == Local.GetString("Unidentified"))
                        {
                            continue;
                        }
                        if (ret.Length > 0)
                        {
                            ret += ",\n";
                        }
                        ret += GetWidgetPathtoMoveInfoDescription(name, _WidgetPathsToMoveInfos[path]);
                    }
                    return ret.Length > 0 
                        ? ret 
                        : Local.GetString("Panel to (x,y)");
                }
                else return Local.GetString("Panel to (x,y)");
            }
        }

        private string GetWidgetPathtoMoveInfoDescription(string widgetPathDisplayName, MoveWidgetInfo info)
        {
            string ret = widgetPathDisplayName;
            ret += " " + GetMoveInfoText(info);
            return ret;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string GetMoveInfoText(DiagramObjectPath path)
        {
            if (!_WidgetPathsToMoveInfos.ContainsKey(path))
            {
                return null;
            }
            // Returns null for a path with no entry; known paths get a leading space, for example
            // " to (3,4)".
            return " " + GetMoveInfoText(_WidgetPathsToMoveInfos[path]);
        }

        private static string GetMoveInfoText(MoveWidgetInfo info)
        {
            string ret = "";
            // A move type with no case leaves the text empty, although the easing suffix can still
            // be added.
            switch (info.MoveType)
            {
                case MoveWidgetType.location:
                    ret = string.Format(Local.GetString("to ({0},{1})"), info.LocationOrDelta.X, info.LocationOrDelta.Y);
                    break;
                case MoveWidgetType.delta:
                    ret = string.Format(Local.GetString("by ({0},{1})"), info.LocationOrDelta.X, info.LocationOrDelta.Y);
                    break;
                case MoveWidgetType.drag:
                    ret = Local.GetString("with drag");
                    break;
                case MoveWidgetType.dragX:
                    ret = Local.GetString("with drag x");
                    break;
                case MoveWidgetType.dragY:
                    ret = Local.GetString("with drag y");
                    break;
                case MoveWidgetType.locationBeforeDrag:
                    ret = Local.GetString("to x,y before drag");
                    break;
                case MoveWidgetType.withThis:
                    ret = Local.GetString("with this");
                    break;
            }

            // Duration appears only when an easing is set. For example, delta (1,2) with
            // EaseOutBounce at 300 gives "by (1,2) bounce 300ms".
            if (info.Easing != InteractionMoveWidgetEasing.None)
            {
                ret += " " + GetEasingFriendlyString(info.Easing) + " " + info.Duration + "ms";
            }

            return ret;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string Description
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return Local.GetString("Move ") + WidgetPathtoMoveInfoText; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string EditorText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return string.Format(Local.GetString("Move {0}"), "<a>Panel to (x,y)</a>"); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:InteractionMoveWidgetAction"; }
        }

        

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();

            // The list is registered under its key first and filled afterwards. Each widget writes
            // six entries in this order: path reference, X, Y, move type as int, easing as int,
            // duration. LoadObjectData reads them at the same offsets.
            OrderedList list = new OrderedList();
            AssociatedContext.SaveEntry("widgetpathsandmoveinfos", list);

            foreach (var pair in _WidgetPathsToMoveInfos)
            {
                list.SaveEntry(new InternalObjectReference(pair.Key));
                list.SaveEntry(new Scalar(pair.Value.LocationOrDelta.X));
                list.SaveEntry(new Scalar(pair.Value.LocationOrDelta.Y));
                list.SaveEntry(new Scalar((int)pair.Value.MoveType));
                list.SaveEntry(new Scalar((int)pair.Value.Easing));
                list.SaveEntry(new Scalar(pair.Value.Duration));
            }
        }

        /// <summary>
        /// Holds pairs read by LoadObjectData until OnLoadComplete moves them into the dictionary.
        /// </summary>
        private List<KeyValuePair<DiagramObjectPath, MoveWidgetInfo>> _TempLoadingPathToMoveInfo;

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            _TempLoadingPathToMoveInfo = new List<KeyValuePair<DiagramObjectPath, MoveWidgetInfo>>();
            // If nothing was saved under the key, the temporary list stays empty and
            // OnLoadComplete adds nothing.
            if (AssociatedContext.GetEntry("widgetpathsandmoveinfos") != null)
            {
                OrderedList list = (OrderedList)AssociatedContext.GetEntry("widgetpathsandmoveinfos");
                Saveable[] items = list.ToArray();

                // Packages saved before version 6.0 stored four values per widget, with no easing
                // or duration; those widgets get None and 500 ms. For example, eight old items
                // give two widgets, read from indices 0 and 4.
                int listItemSize = AssociatedContext.PackageContext.SavedVersion < new Version(6, 0)
                                       ? 4
                                       : 6;
                for (int i = 0; i < items.Length; i += listItemSize)
                {
                    // The casts rely on the order CommitObjectData writes: reference, X, Y, move
                    // type, then easing and duration when present.
                    DiagramObjectPath dpp = (DiagramObjectPath)((ObjectReference)items.GetValue(i)).ReferredObject;
                    float x = (float)((Scalar)items.GetValue(i + 1)).Value;
                    float y = (float)((Scalar)items.GetValue(i + 2)).Value;
                    var moveType = (MoveWidgetType)((Scalar)items.GetValue(i + 3)).Value;
                    var easing = InteractionMoveWidgetEasing.None;
                    float duration = 500f;
                    if (listItemSize > 4)
                    {
                        easing = (InteractionMoveWidgetEasing)((Scalar)items.GetValue(i + 4)).Value;
                        duration = (float)((Scalar)items.GetValue(i + 5)).Value;
                    }
                    _TempLoadingPathToMoveInfo.Add(new KeyValuePair<DiagramObjectPath, MoveWidgetInfo>(dpp,
                        new MoveWidgetInfo(new AxPointF(x, y), moveType, easing, duration)));
                }
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            // Entries are hooked here, not when read. Dictionary.Add throws on a key that the path
            // comparer sees as a duplicate, and these additions raise no OnActionChanged.
            foreach (KeyValuePair<DiagramObjectPath, MoveWidgetInfo> pair in _TempLoadingPathToMoveInfo)
            {
                pair.Value.InfoChanged += new EventHandler(MoveInfo_Changed);
                _WidgetPathsToMoveInfos.Add(pair.Key, pair.Value);
            }
            // The base call runs only after the dictionary is filled.
            base.OnLoadComplete(e);
        }
    }
}
