using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Quaratia.Linq;
using System.Linq;
using Quaratia.DocumentModel.Saving;


namespace Quaratia.DocumentModel.Interaction
{
    /// <summary>
    /// Represents an interaction action.
    /// </summary>
    internal class InteractionFadeWidgetAction : InteractionAction
    {
        /// <summary>
        /// Gets the easeing as a string.
        /// </summary>
        /// <param name="easing">The easing.</param>
        [ComVisible(true)]
        public static string GetEasingString(FadeEasingType easing)
        {
            // Values outside None and Fade map to an empty string.
            switch (easing)
            {
                case FadeEasingType.None:
                    return "none";
                case FadeEasingType.Fade:
                    return "fade";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gets the widget paths to fade infos.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<DiagramObjectPath, Quaratia.DocumentModel.Interaction.FadeWidgetInfo> _WidgetPathsToFadeInfos = new System.Collections.Generic.Dictionary<DiagramObjectPath, Quaratia.DocumentModel.Interaction.FadeWidgetInfo>(DiagramObjectPath.EqualityComparer);

        /// <summary>
        /// Gets the fade action type.
        /// </summary>
        private FadeActionType _FadeActionType = FadeActionType.Show;
        /// <summary>
        /// Initializes a new instance of the <see cref="InteractionFadeWidgetAction"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public InteractionFadeWidgetAction(PackageObject owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InteractionFadeWidgetAction"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="id">The id.</param>
        public InteractionFadeWidgetAction(PackageObject owner, System.Guid id)
            : base(owner, id)
        {
        }

        /// <summary>
        /// Gets or sets the type of the fade action.
        /// </summary>
        /// <value>The type of the fade action.</value>
        [ComVisible(true)]
        public FadeActionType FadeActionType
        {
            [ComVisible(true)]
            get{return _FadeActionType;}
            [ComVisible(true)]
            set{_FadeActionType = value;}
        }

        /// <summary>
        /// Gets the widget paths to fade's.
        /// </summary>
        [ComVisible(true)]
        public System.Collections.Generic.IDictionary<DiagramObjectPath, FadeWidgetInfo> WidgetPathsToFadeInfos
        {
            [ComVisible(true)]
            get { return _WidgetPathsToFadeInfos; }
        }

        /// <summary>
        /// Removes path.
        /// </summary>
        /// <param name="dpp">The DPP.</param>
        [ComVisible(true)]
        public void RemoveWidgetPathToFadeInfo(DiagramObjectPath dpp)
        {
            if (WidgetPathsToFadeInfos.ContainsKey(dpp))
            {
                // The handler is removed before the entry is dropped, so a later change to the
                // detached FadeWidgetInfo no longer raises ActionChanged on this action.
                _WidgetPathsToFadeInfos[dpp].InfoChanged -= new EventHandler(FadeInfo_Changed);
                _WidgetPathsToFadeInfos.Remove(dpp);
                OnActionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Adds the widget path to fade info association.
        /// </summary>
        /// <param name="dpp">The DPP.</param>
        [ComVisible(true)]
        public void AddWidgetPathToFadeInfoAssociation(DiagramObjectPath dpp)
        {
            // Adding a path that is already present does nothing and raises no change event.
            if (!WidgetPathsToFadeInfos.ContainsKey(dpp))
            {
                // A new widget copies the action's current FadeActionType and starts with no
                // easing and a duration of 500. Changing the action's type later does not update
                // entries that already exist.
                FadeWidgetInfo fwi = new FadeWidgetInfo(FadeActionType, FadeEasingType.None, 500);
                fwi.InfoChanged += new EventHandler(FadeInfo_Changed);
                _WidgetPathsToFadeInfos[dpp] = fwi;
                OnActionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Determines whether the specified DP is contained in the paths list.
        /// </summary>
        /// <param name="dpp">The DPP.</param>
        /// <returns>
        /// 	<c>true</c> if [contains widget path to fade info association]; otherwise, <c>false</c>.
        /// </returns>
        [ComVisible(true)]
        public bool ContainsWidgetPathToFadeInfoAssociation(DiagramObjectPath dpp)
        {
            // Unlike the dictionary's ContainsKey, this test uses IsSameAs on each key, so it can
            // give a different answer from the dictionary's own comparer.
            foreach (DiagramObjectPath dp in _WidgetPathsToFadeInfos.Keys)
            {
                if (dp.IsSameAs(dpp))
                {
                    return true;
                }
            }
            return false;
        }

        void FadeInfo_Changed(object sender, EventArgs e)
        {
            OnActionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Gets the widget path text.
        /// </summary>
        /// <value>The widget path text.</value>
        [ComVisible(true)]
        public string WidgetPathtoFadeInfoText
        {
            [ComVisible(true)]
            get
            {
                if (_WidgetPathsToFadeInfos.Count > 0)
                {
                    string widgetpathText = "";
                    foreach (DiagramObjectPath path in _WidgetPathsToFadeInfos.Keys)
                    {
                        string displayName = path.GetDiagramObjectPathDisplayName();
                        // Paths whose display name equals the localized "Unidentified" are left
                        // out. If every path is left out, the text falls back to the localized
                        // "Panel", the same as when the dictionary is empty.
                        if (displayName != Quaratia.International.Local.GetString("Unidentified"))
                        {
                            // Entries are separated by a comma and a newline, for example "A fade
                            // 300ms,\nB".
                            if (widgetpathText.Length > 0)
                                widgetpathText += ",\n";
                            widgetpathText += GetWidgetPathtoFadeInfoDescription(displayName, _WidgetPathsToFadeInfos[path]);
                        }
                    }
                    if (widgetpathText.Length > 0)
                        return widgetpathText;
                }
                return Quaratia.International.Local.GetString("Panel");
            }
        }

        private string GetWidgetPathtoFadeInfoDescription(string widgetPathDisplayName, FadeWidgetInfo info)
        {
            string desc = widgetPathDisplayName + GetFadeInfoText(info);
            return desc;
        }

        /// <summary>
        /// Gets the path info text.
        /// </summary>
        /// <param name="path">The path.</param>
        [ComVisible(true)]
        public string GetFadeInfoText(DiagramObjectPath path)
        {
            // Returns null rather than an empty string when the path is not in the dictionary.
            if (!_WidgetPathsToFadeInfos.ContainsKey(path))
            {
                return null;
            }
            // Combined with the private overload this gives "  fade 500ms", with two leading
            // spaces, when an easing is set, and a single space when the easing is None.
            return " " + GetFadeInfoText(_WidgetPathsToFadeInfos[path]);
        }

        private static string GetFadeInfoText(FadeWidgetInfo info)
        {
            // Any easing other than None is described as a fade, including values that
            // GetEasingString maps to an empty string.
            switch (info.Easing)
            {
                case FadeEasingType.None:
                    return "";
                default:
                    return " fade " + info.Duration + "ms";
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        [ComVisible(true)]
        public override string Description
        {
            [ComVisible(true)]
            get
            {
                return GetFadeActionTypeText(_FadeActionType) + " " + WidgetPathtoFadeInfoText;
            }
        }

        /// <summary>
        /// Gets the fade action type text.
        /// </summary>
        /// <param name="type">The type.</param>
        private string GetFadeActionTypeText(FadeActionType type)
        {
            switch (type)
            {
                case FadeActionType.Hide:
                    return Quaratia.International.Local.GetString("Hide");
                case FadeActionType.Show:
                    return Quaratia.International.Local.GetString("Show");
                case FadeActionType.Toggle:
                // Toggle and any unlisted value share the same text.
                default:
                    return Quaratia.International.Local.GetString("Toggle Visibility for");
            }
        }

        /// <summary>
        /// Gets the fade action type text for lowercase use.
        /// </summary>
        [ComVisible(true)]
        public string GetLowerFadeActionTypeText()
        {
            switch (_FadeActionType)
            {
                case FadeActionType.Hide:
                    return Quaratia.International.Local.GetString("hide");
                case FadeActionType.Show:
                    return Quaratia.International.Local.GetString("show");
                case FadeActionType.Toggle:
                default:
                    return Quaratia.International.Local.GetString("toggle visibility");
            }
        }

        /// <summary>
        /// Gets the editor text.  May contain "<a>","</a>" and "<br>".
        /// </summary>
        /// <value>The editor text.</value>
        [ComVisible(true)]
        public override string EditorText
        {
            [ComVisible(true)]
            get
            {
                // The editor text always names a linked "Panel", whichever widgets are chosen.
                return string.Format(Quaratia.International.Local.GetString("{0} {1}"), GetFadeActionTypeText(_FadeActionType), "<a>Panel</a>");
            }
        }

        /// <summary>
        /// Gets the name of the type.
        /// </summary>
        /// <value>The name of the type.</value>
        [ComVisible(true)]
        public override string TypeName
        {
            // This type name is public text, so renaming it can affect anything that looks actions
            // up by this string.
            [ComVisible(true)]
            get { return "Quaratia:InteractionFadeWidgetAction"; }
        }

        #region Saving and Loading
        /// <summary>
        /// Commits the object data.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();

            OrderedList widgetPathsAndFadeInfos = new OrderedList();
            // The list is registered with the context before it is filled. Entries added
            // afterwards are still written because the same list object is kept.
            AssociatedContext.SaveEntry("widgetpathsandfadeinfos", widgetPathsAndFadeInfos);

            foreach (KeyValuePair<DiagramObjectPath, FadeWidgetInfo> widgetpathtofadeinfo in _WidgetPathsToFadeInfos)
            {
                widgetPathsAndFadeInfos.SaveEntry(new InternalObjectReference(widgetpathtofadeinfo.Key));
                // Saved as integer values of the enums, so changing enum member values changes the
                // meaning of saved files.
                widgetPathsAndFadeInfos.SaveEntry(new Scalar((int)widgetpathtofadeinfo.Value.FadeActionType));
                widgetPathsAndFadeInfos.SaveEntry(new Scalar((int)widgetpathtofadeinfo.Value.Easing));
                widgetPathsAndFadeInfos.SaveEntry(new Scalar(widgetpathtofadeinfo.Value.Duration));
            }
            AssociatedContext.SaveEntry("fade-action-type", new Scalar((int)_FadeActionType));
        }

        [NonSerialized]
        private List<KeyValuePair<DiagramObjectPath, FadeWidgetInfo>> _TempLoadingPathToFadeInfo;

        /// <summary>
        /// Loads the object data.
        /// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();

            // Loaded pairs are kept in this list and are only moved into the dictionary and wired
            // to FadeInfo_Changed in OnLoadComplete. Until then the live dictionary stays empty.
            _TempLoadingPathToFadeInfo = new List<KeyValuePair<DiagramObjectPath, FadeWidgetInfo>>();

            // When this key is missing, the action keeps its initial Show type. It is restored
            // first, as each legacy FadeWidgetInfo below takes the action's saved type.
            if (AssociatedContext.GetEntry("fade-action-type") != null)
            {
                _FadeActionType = (FadeActionType)((Scalar)AssociatedContext.GetEntry("fade-action-type")).Value;
            }

            LoadLegacyInteractions();

            if (AssociatedContext.GetEntry("widgetpathsandfadeinfos") != null)
            {
                OrderedList widgetPathsAndFadeInfos = (OrderedList)AssociatedContext.GetEntry("widgetpathsandfadeinfos");
                Saveable[] widgetPathsAndFadeInfosArray = widgetPathsAndFadeInfos.ToArray();
                // Saved entries come in groups of four per widget: path reference, action type,
                // easing and duration. This matches the order CommitObjectData writes them. A
                // count that is not a multiple of four leaves a partial last group, and the reads
                // at i + 1 to i + 3 would then go past the end of the array.
                for (int i = 0; i < widgetPathsAndFadeInfosArray.Length; i += 4)
                {
                    DiagramObjectPath path = (DiagramObjectPath)((ObjectReference)widgetPathsAndFadeInfosArray.GetValue(i)).ReferredObject;
                    FadeActionType actionType = (FadeActionType)((Scalar)widgetPathsAndFadeInfosArray.GetValue(i + 1)).Value;
                    FadeEasingType easing = (FadeEasingType)((Scalar)widgetPathsAndFadeInfosArray.GetValue(i + 2)).Value;
                    // Duration is stored as a Scalar and cast back to float. The constructor is
                    // used here, so loading raises no InfoChanged.
                    float duration = (float)((Scalar)widgetPathsAndFadeInfosArray.GetValue(i + 3)).Value;
                    _TempLoadingPathToFadeInfo.Add(new KeyValuePair<DiagramObjectPath, FadeWidgetInfo>(path, new FadeWidgetInfo(actionType, easing, duration)));
                }
            }
        }

        private void LoadLegacyInteractions()
        {
            // Only one legacy format is read per load. Each branch returns once it has handled its
            // key, so "panelobjectpaths" takes precedence over "panelpaths", and "panelpaths" over
            // "panels".
            if (AssociatedContext.GetEntry("panelobjectpaths") != null)
            {
                OrderedList panelobjectpaths = (OrderedList)AssociatedContext.GetEntry("panelobjectpaths");
                foreach (var reference in panelobjectpaths)
                {
                    var path = (DiagramObjectPath)((ObjectReference)reference).ReferredObject;
                    _TempLoadingPathToFadeInfo.Add(new KeyValuePair<DiagramObjectPath, FadeWidgetInfo>(path, new FadeWidgetInfo(_FadeActionType, FadeEasingType.None, 500)));
                }
                return;
            }

            if (AssociatedContext.GetEntry("panelpaths") != null)
            {
                var paths = (OrderedList)AssociatedContext.GetEntry("panelpaths");
                Saveable[] pathsArray = paths.ToArray();
                // Each "panelpaths" record takes two slots: an ordered list of ObjectIds for the
                // path elements, followed by one ObjectId. For example, four entries give two
                // paths.
                for (int i = 0; i < pathsArray.Length; i += 2)
                {
                    var pathElements = (OrderedList)pathsArray.GetValue(i);
                    List<Guid> panelGuids = new List<Guid>();
                    foreach(var element in pathElements.ToArray())
                    {
                        var guid = ((ObjectId)element).Value;
                        panelGuids.Add(guid);
                    }
                    var guid2 = ((ObjectId)pathsArray.GetValue(i + 1)).Value;

                    _TempLoadingPathToFadeInfo.Add(
                        new KeyValuePair<DiagramObjectPath, FadeWidgetInfo>(
                        new DiagramObjectPath(
                        this.Owner,
                        panelGuids,
                        guid2),
                        new FadeWidgetInfo(_FadeActionType, FadeEasingType.None, 500)));
                }

                return;
            }

            if (AssociatedContext.GetEntry("panels") != null)
            {
                OrderedList panels = (OrderedList)AssociatedContext.GetEntry("panels");
                foreach (var saveable in panels)
                {
                    // The "panels" format saves bare Guids, so each one becomes a path with an
                    // empty element list under this.Owner.
                    Guid guid = (Guid)((Scalar)saveable).Value;
                    _TempLoadingPathToFadeInfo.Add(
                        new KeyValuePair<DiagramObjectPath, FadeWidgetInfo>(
                        new DiagramObjectPath(
                        this.Owner,
                        new List<Guid>(),
                        guid),
                        new FadeWidgetInfo(_FadeActionType, FadeEasingType.None, 500)));
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:LoadComplete"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnLoadComplete(EventArgs e)
        {
            // Add throws on a duplicate key under DiagramObjectPath.EqualityComparer. A legacy
            // entry and a "widgetpathsandfadeinfos" entry for the same path would both reach this
            // point.
            foreach (var pair in _TempLoadingPathToFadeInfo)
            {
                // Subscribing here means any later edit to a loaded FadeWidgetInfo raises this
                // action's ActionChanged, just as it does for entries made by
                // AddWidgetPathToFadeInfoAssociation.
                pair.Value.InfoChanged += new EventHandler(FadeInfo_Changed);
                _WidgetPathsToFadeInfos.Add(pair.Key, pair.Value);
            }

            // The dictionary is filled before the base call, so handlers of the load-complete
            // notification already see the full set of widgets.
            base.OnLoadComplete(e);
        }
        #endregion
    }

    /// <summary>
    /// Contains info for a fade action.
    /// </summary>
    internal class FadeWidgetInfo
    {
        /// <summary>
        /// Gets the easing type.
        /// </summary>
        private FadeEasingType _FadeEasingType;

        private float _Duration;

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        /// <value>The duration.</value>
        [ComVisible(true)]
        public float Duration
        {
            [ComVisible(true)]
            get { return _Duration; }
            // Every setter raises InfoChanged even when the new value equals the old one.
            [ComVisible(true)]
            set { _Duration = value; OnInfoChanged(EventArgs.Empty); }
        }

        /// <summary>
        /// Gets or sets the type of the fade action.
        /// </summary>
        /// <value>The type of the fade action.</value>
        [ComVisible(true)]
        public FadeActionType FadeActionType
        {
            [ComVisible(true)]
            get { return _FadeActionType; }
            [ComVisible(true)]
            set { _FadeActionType = value; OnInfoChanged(EventArgs.Empty); }
        }

        /// <summary>
        /// Gets or sets the type of the easing.
        /// </summary>
        /// <value>The type of the easing.</value>
        [ComVisible(true)]
        public FadeEasingType Easing
        {
            [ComVisible(true)]
            get { return _FadeEasingType; }
            [ComVisible(true)]
            set { _FadeEasingType = value; OnInfoChanged(EventArgs.Empty); }
        }

        public event EventHandler InfoChanged;
        private void OnInfoChanged(System.EventArgs e)
        {
            if (InfoChanged != null)
            {
                InfoChanged(this, e);
            }
        }

        /// <summary>
        /// Gets the fade action type.
        /// </summary>
        private FadeActionType _FadeActionType = FadeActionType.Show;

        /// <summary>
        /// Initializes a new instance of the <see cref="FadeWidgetInfo"/> class.
        /// </summary>
        /// <param name="fadeType">Type of the fade.</param>
        /// <param name="easingType">Type of the easing.</param>
        /// <param name="duration">The duration.</param>
        public FadeWidgetInfo(FadeActionType fadeType, FadeEasingType easingType, float duration)
        {
            // Fields are set directly, so construction never raises InfoChanged.
            _FadeActionType = fadeType;
            _FadeEasingType = easingType;
            _Duration = duration;
        }
    }
}
