/*
 * Sets dynamic panels to chosen states. Each target diagram object path maps to a
 * SetPanelStateInfo that holds the state's diagram id plus exit and enter easing and durations.
 * Every info is subscribed to, so a change to any of its properties comes back out as
 * OnActionChanged. Static helpers turn easings into display text or a comma-led script argument
 * string. Saving writes six entries per path. Loading reads either that format or one of several
 * older ones into a temporary list. OnLoadComplete then moves that list into the dictionary, which
 * is why that method must run after LoadObjectData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.Saving;
using Quaratia.International;
using Quaratia.Linq;
using System.Linq;

namespace Quaratia.DocumentModel.Interaction
{ 
    internal class InteractionSetPanelStateAction:InteractionAction
    {
        /// <summary>
        /// Filled by LoadObjectData and moved into the main dictionary in OnLoadComplete. Saved
        /// paths are kept here in the meantime instead of being added straight away.
        /// </summary>
        private List<KeyValuePair<DiagramObjectPath, SetPanelStateInfo>> _TempLoadingPathToInfo;

        [ComVisible(true)]
        public static string GetEasingFriendlyString(SetStateEasingType easing)
        {
            // Any value the switch does not match returns an empty string rather than throwing.
            switch (easing)
                {
                    case SetStateEasingType.None:
                        return Local.GetString("none");
                    case SetStateEasingType.Fade:
                        return Local.GetString("fade");
                    case SetStateEasingType.RightSwing:
                        return Local.GetString("slide right");
                    case SetStateEasingType.LeftSwing:
                        return Local.GetString("slide left");
                    case SetStateEasingType.UpSwing:
                        return Local.GetString("slide up");
                    case SetStateEasingType.DownSwing:
                        return Local.GetString("slide down");
                }
            
            return "";
        }
        
        [ComVisible(true)]
        public static string[] GetAllEasingFriendlyStrings()
        {
            // Builds six entries by casting indices 0 to 5 to the easing type. Any index that
            // matches no switch case yields an empty string at that position.
            var strings = new string[6];
            for (var i = 0; i < 6; ++i)
            {
                strings[i] = GetEasingFriendlyString((SetStateEasingType) i);
            }
            return strings;
        }

        [ComVisible(true)]
        public static string GetEasingOptionsJsString(SetPanelStateInfo info)
        {
            // Produces a leading comma followed by two triples, each of name, direction and
            // duration, exit first and then enter. For example, exit Fade at 300 and enter
            // RightSwing at 200 give ",'fade','',300,'swing','right',200". An unmatched easing
            // adds nothing for its triple.
            var easings = ",";

            switch (info.ExitEasing)
            {
                case SetStateEasingType.None:
                    easings += "'none','',"+info.ExitDuration;
                    break;
                case SetStateEasingType.Fade:
                    easings += "'fade','',"+info.ExitDuration;
                    break;
                case SetStateEasingType.RightSwing:
                    easings += "'swing','right'," + info.ExitDuration;
                    break;
                case SetStateEasingType.LeftSwing:
                    easings += "'swing','left'," + info.ExitDuration;
                    break;
                case SetStateEasingType.UpSwing:
                    easings += "'swing','up',"+ info.ExitDuration;
                    break;
                case SetStateEasingType.DownSwing:
                    easings += "'swing','down'," + info.ExitDuration;
                    break;
            }

            // This separates the exit triple from the enter triple, and it is added even when the
            // exit switch matched nothing.
            easings += ",";

            switch (info.EnterEasing)
            {
                case SetStateEasingType.None:
                    easings +="'none','',"+ info.EnterDuration;
                    break;
                case SetStateEasingType.Fade:
                    easings += "'fade','',"+ info.EnterDuration;
                    break;
                case SetStateEasingType.RightSwing:
                    easings += "'swing','right'," + info.EnterDuration;
                    break;
                case SetStateEasingType.LeftSwing:
                    easings += "'swing','left'," + info.EnterDuration;
                    break;
                case SetStateEasingType.UpSwing:
                    easings += "'swing','up'," + info.EnterDuration;
                    break;
                case SetStateEasingType.DownSwing:
                    easings += "'swing','down'," + info.EnterDuration;
                    break;
            }

            return easings;
        }

        /// <summary>
        /// Keys are compared with DiagramObjectPath.EqualityComparer rather than by reference, so
        /// two equal paths share one entry.
        /// </summary>
        private readonly Dictionary<DiagramObjectPath, SetPanelStateInfo> _PanelPathToSetStateInfo = new Dictionary<DiagramObjectPath, SetPanelStateInfo>(DiagramObjectPath.EqualityComparer);

        public InteractionSetPanelStateAction(PackageObject owner)
            : base(owner)
        {

        }
         public InteractionSetPanelStateAction(PackageObject owner, Guid id)
            : base(owner, id)
        {

        }
       
        /// <summary>
        /// Returns the live dictionary, so callers that add entries through it skip the InfoChanged
        /// subscription and the change notification that the add method performs.
        /// </summary>
        [ComVisible(true)]
        public IDictionary<DiagramObjectPath, SetPanelStateInfo> PanelPathToSetStateInfo
        {
            [ComVisible(true)]
            get { return _PanelPathToSetStateInfo; }
        }

        [ComVisible(true)]
        public override string Description
        {
            [ComVisible(true)]
            get { return Local.GetString("Set ") + PanelStateToStateText; }
        }

        [ComVisible(true)]
        public string PanelStateToStateText
        {
            [ComVisible(true)]
            get
            {
                // Each path whose state resolves contributes "panel name state to state text", and
                // entries are joined with a comma and a newline. If the dictionary is empty or no
                // state resolves, the result is the localized placeholder.
                if (_PanelPathToSetStateInfo.Count>0)
                {
                    var panelStateHtml = "";
                            foreach (var path in _PanelPathToSetStateInfo.Keys)
                            {
                                var newState = GetState(path);
                                if (newState != null)
                                {
                                    if (panelStateHtml.Length > 0)
                                    {
                                        panelStateHtml += ", \n";
                                    }
                                    panelStateHtml += path.GetDiagramObjectPathDisplayName() + Local.GetString(" state to ") +
                                                      GetSetStateInfoText(path);
                                }
                            }
                    if (panelStateHtml.Length > 0)
                    {
                        return panelStateHtml;
                    }
                    return Local.GetString("Panel state to State");
                }
                return Local.GetString("Panel state to State");
            }
        }

        [ComVisible(true)]
        public string GetPanelPathEditorText(DiagramObjectPath dpp)
        {
            // Builds the editor line for a single path, naming the panel and leaving the state as
            // an anchor placeholder.
            return Local.GetString("Set ") +
                   dpp.GetDiagramObjectPathDisplayName() +
                   string.Format(Local.GetString(" state to {0}"),
                                 "<a>State</a>"); 
        }

        [ComVisible(true)]
        public string GetSetStateInfoText(DiagramObjectPath path)
        {
            // Returns the localized "State" when the path does not resolve to a panel state.
            // Otherwise it appends the easing parts only for sides that are not None. For example,
            // a state "Open" with exit RightSwing at 300 and enter None gives "Open" followed by
            // the localized "slide right" and "out 300ms".
            var state = GetState(path);
            if (state == null)
            {
                return Local.GetString("State");
            }
            var stateName = state.Name;
            var info = _PanelPathToSetStateInfo[path];
            if (info.ExitEasing != SetStateEasingType.None)
            {
                stateName += " " + GetEasingFriendlyString(info.ExitEasing) + " out " + info.ExitDuration + "ms";
            }
            if (info.EnterEasing != SetStateEasingType.None)
            {
                stateName += " " + GetEasingFriendlyString(info.EnterEasing) + " in " + info.EnterDuration + "ms";
            }
            
            return stateName;
        }

        [ComVisible(true)]
        public int GetStateIndex(DiagramObjectPath path)
        {          
            // Returns -1 when the path's object is not a DynamicPanel. In either case the path
            // must be a key in the dictionary, because the indexer is read only after that check.
            var panel = path.GetDiagramObjectFromPath() as DynamicPanel;
            return panel == null ? -1 : panel.GetPanelDiagramIndex(_PanelPathToSetStateInfo[path].DiagramId);
        }

        [ComVisible(true)]
        public PanelDiagram GetState(DiagramObjectPath path)
        {          
            // Like GetStateIndex, but returns the panel's state diagram, or null when the object
            // is not a DynamicPanel.
            var panel = path.GetDiagramObjectFromPath() as DynamicPanel;
            return panel == null ? null : panel.GetPanelDiagramFromId(_PanelPathToSetStateInfo[path].DiagramId);
        }

        [ComVisible(true)]
        public void SetPanelPathToDiagramAssociation(DiagramObjectPath dpp, Guid diagramId)
        {   
            // An unchanged diagram id returns early, so no notification is raised. Otherwise the
            // path must already be a key for the indexer on the next line to succeed.
            if (ContainsPanelPathToDiagramAssociation(dpp) && _PanelPathToSetStateInfo[dpp].DiagramId == diagramId) return;
            // Setting DiagramId raises InfoChanged, which relays to OnActionChanged, and the next
            // line then raises it again.
            _PanelPathToSetStateInfo[dpp].DiagramId = diagramId;
            OnActionChanged(EventArgs.Empty);
        }

        [ComVisible(true)]
        public void AddPanelPathToDiagramAssociation(DiagramObjectPath dpp)
        {
            // Paths that are already present are left untouched, so an existing state choice is
            // not reset.
            if (!ContainsPanelPathToDiagramAssociation(dpp))
            {
                // A new entry points to the panel's first state with no easing and 500ms
                // durations. The cast requires the path to resolve to a DynamicPanel.
                var infoStruct = new SetPanelStateInfo(
                    ((DynamicPanel)dpp.GetDiagramObjectFromPath()).GetPanelDiagram(0).UniqueIdentifier,
                    SetStateEasingType.None, 500, SetStateEasingType.None, 500);
                // Subscribing here means a later edit to this info's properties marks the action
                // changed.
                infoStruct.InfoChanged += SetStateInfo_Changed;
                _PanelPathToSetStateInfo[dpp] = infoStruct;
                
                OnActionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Relays any property change on a held SetPanelStateInfo as a change of this action.
        /// </summary>
        private void SetStateInfo_Changed(object sender, EventArgs e)
        {
            OnActionChanged(EventArgs.Empty);
        }

        [ComVisible(true)]
        public bool ContainsPanelPathToDiagramAssociation(DiagramObjectPath dpp)
        {
            // Matches with IsSameAs through a linear scan of the keys, not through the
            // dictionary's comparer.
            foreach (var key in _PanelPathToSetStateInfo.Keys)
            {
                if (key.IsSameAs(dpp)) return true;
            }
            return false;
        }

        [ComVisible(true)]
        public void RemovePanelPathToDiagram(DiagramObjectPath dpp)
        {   
            if (ContainsPanelPathToDiagramAssociation(dpp))
            {
                // Unsubscribes before removing, so the detached info no longer raises change
                // notifications for this action.
                _PanelPathToSetStateInfo[dpp].InfoChanged -= SetStateInfo_Changed;
                _PanelPathToSetStateInfo.Remove(dpp);
                OnActionChanged(EventArgs.Empty);
            }
        }

        [ComVisible(true)]
        public override string EditorText
        {
            [ComVisible(true)]
            get { return string.Format(Local.GetString("Set {0}"), "<a>Panel state to State</a>"); }

        }
       
        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:InteractionSetPanelStateAction"; }
        }
        
        // Saving related:
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            // The base data is saved first, and LoadObjectData reads the base first too.
            base.CommitObjectData();
            var pathToInfoList = new OrderedList();
            AssociatedContext.SaveEntry("panelobjectpathstoinfos", pathToInfoList);
            // Each path writes six entries in a fixed order: path reference, state diagram id,
            // exit easing as an int, exit duration, enter easing as an int and enter duration.
            // LoadObjectData reads them back by position in that order.
            foreach (var pathToInfo in _PanelPathToSetStateInfo)
            {
                pathToInfoList.SaveEntry(new InternalObjectReference(pathToInfo.Key));
                pathToInfoList.SaveEntry(new ObjectId(pathToInfo.Value.DiagramId));
                pathToInfoList.SaveEntry(new Scalar((int)pathToInfo.Value.ExitEasing));
                pathToInfoList.SaveEntry(new Scalar(pathToInfo.Value.ExitDuration));
                pathToInfoList.SaveEntry(new Scalar((int)pathToInfo.Value.EnterEasing));
                pathToInfoList.SaveEntry(new Scalar(pathToInfo.Value.EnterDuration));
            }
        }
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            _TempLoadingPathToInfo = new List<KeyValuePair<DiagramObjectPath, SetPanelStateInfo>>();
            if (AssociatedContext.PackageContext.SavedVersion < new Version(6, 0, 2, 0))
            {
                LoadObjectDataVersion4();
                return;
            }
            var pathToInfoList = (OrderedList)AssociatedContext.GetEntry("panelobjectpathstoinfos");
            var saveableList = pathToInfoList.ToArray();
            // Steps through the flat list six entries at a time. The offsets 0 to 5 match the
            // write order in CommitObjectData.
            const int plusEquals = 6;
            for (var i = 0; i < saveableList.Length; i += plusEquals)
            {
                // The path comes from an object reference, so it may be null if the referred
                // object did not resolve. OnLoadComplete skips null paths.
                var dpp = (DiagramObjectPath)((ObjectReference)(saveableList.GetValue(i))).ReferredObject;
                var diagramId = ((ObjectId)(saveableList.GetValue(i + 1))).Value;
                var exitEasing = (SetStateEasingType)((Scalar)(saveableList.GetValue(i + 2))).Value;
                var exitDuration = (float)((Scalar)(saveableList.GetValue(i + 3))).Value;
                var enterEasing = (SetStateEasingType)((Scalar)(saveableList.GetValue(i + 4))).Value;
                var enterDuration = (float)((Scalar)(saveableList.GetValue(i + 5))).Value;
                _TempLoadingPathToInfo.Add(new KeyValuePair<DiagramObjectPath, SetPanelStateInfo>(dpp, new SetPanelStateInfo(diagramId, exitEasing, exitDuration, enterEasing, enterDuration)));
            }
        }

        private void LoadObjectDataVersion4()
        {
            // The older formats are tried in order: path-reference pairs, then triples of id list,
            // widget and diagram, then a keyed widget-to-diagram map, and finally two parallel id
            // lists. The first format found is used. Each entry gets the one-argument info, which
            // means no easing and 500ms durations.
            if(AssociatedContext.GetEntry("panelobjectpathstodiagramids") != null)
                {
                    var pathToDiagramList = (OrderedList)AssociatedContext.GetEntry("panelobjectpathstodiagramids");
                    var saveableList = pathToDiagramList.ToArray();
                        // Pairs: the path reference, then the state diagram id.
                        for (var i = 0; i < saveableList.Length; i += 2)
                        {
                            var dpp = (DiagramObjectPath)((ObjectReference)(saveableList.GetValue(i))).ReferredObject;
                            var diagramId = ((ObjectId) (saveableList.GetValue(i + 1))).Value;
                            _TempLoadingPathToInfo.Add(new KeyValuePair<DiagramObjectPath, SetPanelStateInfo>(dpp, new SetPanelStateInfo(diagramId)));
                        }
                    return;
                }
                if(AssociatedContext.GetEntry("panelpathstodiagramids") != null)
                    {
                        var pathsToDiagramIdList = (OrderedList)AssociatedContext.GetEntry("panelpathstodiagramids");
                        var saveableList = pathsToDiagramIdList.ToArray();
                        // Triples: an ordered list of ids that becomes the path's id list, then
                        // the widget id, then the state diagram id. A new DiagramObjectPath owned
                        // by this action's owner is built from them.
                        for (var i = 0; i < saveableList.Length; i += 3)
                        {
                            var dppList = (OrderedList) saveableList.GetValue(i);
                            var ids = dppList.ToArray();
                            var diagramPath = new List<Guid>();
                            for (var j = 0; j < ids.Length; j++)
                            {
                                var panelId = ((ObjectId) ids[j]).Value;
                                diagramPath.Add(panelId);
                            }
                            var widgetId = ((ObjectId) (saveableList.GetValue(i + 1))).Value;
                            var diagramId = ((ObjectId) (saveableList.GetValue(i + 2))).Value;
                            _TempLoadingPathToInfo.Add(new KeyValuePair<DiagramObjectPath, SetPanelStateInfo>(
                                                           new DiagramObjectPath(Owner, diagramPath, widgetId), new SetPanelStateInfo(diagramId)));
                        }
                        return;
                    }
            var oldPanelPath = (KeyedDictionary)AssociatedContext.GetEntry("panel-to-diagram");
            if (oldPanelPath !=null)
            {
                // Each key is a widget id and its value is a diagram id. Paths are built with an
                // empty id list.
                foreach (var part1Id in oldPanelPath.Keys)
                    {
                        var widgetId = (Guid) ((Scalar) part1Id).Value;
                        var diagramId = (Guid) ((Scalar) oldPanelPath.GetEntry(part1Id)).Value;
                        _TempLoadingPathToInfo.Add(
                            new KeyValuePair<DiagramObjectPath, SetPanelStateInfo>(
                                new DiagramObjectPath(Owner, new List<Guid>(), widgetId), new SetPanelStateInfo(diagramId)));
                    }
                    return;
            }
            var panelIds = (OrderedList) AssociatedContext.GetEntry("panel-ids");
            var diagramIds = (OrderedList) AssociatedContext.GetEntry("diagram-ids");
            // The two lists are paired by index, with the count taken from panel-ids, so
            // diagram-ids must hold at least as many entries.
            for (var i = 0; i < panelIds.Count; i++)
            {
                var widgetId = (Guid)((Scalar)panelIds[i]).Value;
                var diagramId = (Guid) ((Scalar) diagramIds[i]).Value;
                _TempLoadingPathToInfo.Add(new KeyValuePair<DiagramObjectPath, SetPanelStateInfo>(new DiagramObjectPath(Owner, new List<Guid>(), widgetId), new SetPanelStateInfo(diagramId)));
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            // Null paths are dropped. Each kept info is subscribed before being added, and
            // Dictionary.Add throws if two loaded paths compare equal. This runs before the base
            // completion.
            foreach (var pathToInfo in _TempLoadingPathToInfo)
            {
                if (pathToInfo.Key != null)
                {
                    pathToInfo.Value.InfoChanged += SetStateInfo_Changed;
                    _PanelPathToSetStateInfo.Add(pathToInfo.Key, pathToInfo.Value);
                }
            }
            base.OnLoadComplete(e);
        }
    }

    /// <summary>
    /// Holds one path's target state and transition settings. Each property setter raises
    /// InfoChanged on every assignment, even when the value is the same.
    /// </summary>
    internal class SetPanelStateInfo
    {
        public event EventHandler InfoChanged;
        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        private void OnInfoChanged(EventArgs e)
        {
            if (InfoChanged != null)
            {
                InfoChanged(this, e);
            }
        }

        private Guid _DiagramId;
        [ComVisible(true)]
        public Guid DiagramId
        {
            [ComVisible(true)]
            get { return _DiagramId; }
            [ComVisible(true)]
            set
            {
                _DiagramId = value; 
                OnInfoChanged(EventArgs.Empty);
            }
        }

        private SetStateEasingType _ExitEasing;
        [ComVisible(true)]
        public SetStateEasingType ExitEasing
        {
            [ComVisible(true)]
            get { return _ExitEasing; }
            [ComVisible(true)]
            set
            {
                _ExitEasing = value;
                OnInfoChanged(EventArgs.Empty);
            }
        }

        private float _ExitDuration = 1000;
        [ComVisible(true)]
        public float ExitDuration
        {
            [ComVisible(true)]
            get { return _ExitDuration; }
            [ComVisible(true)]
            set
            {
                _ExitDuration = value;
                OnInfoChanged(EventArgs.Empty);
            }
        }

        private SetStateEasingType _EnterEasing;
        [ComVisible(true)]
        public SetStateEasingType EnterEasing
        {
            [ComVisible(true)]
            get { return _EnterEasing; }
            [ComVisible(true)]
            set
            {
                _EnterEasing = value;
                OnInfoChanged(EventArgs.Empty);
            }
        }

        private float _EnterDuration = 1000;
        [ComVisible(true)]
        public float EnterDuration
        {
            [ComVisible(true)]
            get { return _EnterDuration; }
            [ComVisible(true)]
            set
            {
                _EnterDuration = value; 
                OnInfoChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Used for new and legacy entries: no easing on either side and 500ms durations.
        /// </summary>
        public SetPanelStateInfo(Guid diagramId)
        {
            _DiagramId = diagramId;
            _ExitEasing = SetStateEasingType.None;
            _ExitDuration = 500;
            _EnterEasing = SetStateEasingType.None;
            _EnterDuration = 500;
        }

        /// <summary>
        /// Assigns the fields directly, so building an info raises no InfoChanged.
        /// </summary>
        public SetPanelStateInfo(Guid diagramId, SetStateEasingType exitEasing, float exitDuration, SetStateEasingType enterEasing, float enterDuration)
        {
            _DiagramId = diagramId;
            _ExitEasing = exitEasing;
            _ExitDuration = exitDuration;
            _EnterEasing = enterEasing;
            _EnterDuration = enterDuration;
        }
    }
}
