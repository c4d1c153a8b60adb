/*
 * Maps each inline frame to an interaction target that opens in it, builds display text from those
 * pairs, and persists them. Adding, removing or replacing a pair moves the Target_Updated
 * subscription, so changes to a mapped target raise this action's changed event. Saving writes
 * three parallel ordered lists. Loading reads either a keyed dictionary by frame id or those lists
 * into temporary lists, and OnLoadComplete then resolves the frames and fills the map.
 * LoadObjectData must therefore run before OnLoadComplete.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.Saving;
using Quaratia.Linq;
using System.Linq;

#endregion

namespace Quaratia.DocumentModel.Interaction
{
  internal class InteractionLinkFrameAction : InteractionAction
  {
    /// <summary>
    /// A value can be null after loading, which is why removal and replacement check for null
    /// before unsubscribing.
    /// </summary>
    private Dictionary<InlineFrame, InteractionTarget> _FrameToTarget = new Dictionary<InlineFrame, InteractionTarget>();

		#region Interop

	  /// <summary>
	  /// These three lists are filled by LoadObjectData and read by index in OnLoadComplete, which
	  /// then clears them. The frames list stays empty when data comes from the keyed dictionary
	  /// form.
	  /// </summary>
	  private List<InlineFrame> _TempLoadingFrames;
		private List<Guid> _TempLoadingFrameIds;
		private List<InteractionTarget> _TempLoadingTargets;

    public InteractionLinkFrameAction(PackageObject owner) : base(owner)
    {
    }

    public InteractionLinkFrameAction(PackageObject owner, Guid id) : base(owner, id)
    {
    }

    [ComVisible(true)]
    public IDictionary<InlineFrame, InteractionTarget> FrameToTarget
    {
      [ComVisible(true)]
      get { return _FrameToTarget; }
    }

		[ComVisible(true)]
		public override string Description
		{
			[ComVisible(true)]
			get { return International.Local.GetString("Open ") + LinkInFrameText; }
		}

    [ComVisible(true)]
    public string LinkInFrameText
    {
      [ComVisible(true)]
      get 
      { 
        // For example, a target with HyperlinkDisplay "Home" in frame "F1", whose parent panel is
        // shown as "Main", yields "Home in F1 (Main)". Each further pair is appended after ",\n".
        // An empty map returns the localized "Link in Frame".
        if (_FrameToTarget.Keys.Count > 0)
        {
          string linkinframeText = "";
          foreach (InlineFrame frame in _FrameToTarget.Keys)
          {
            InteractionTarget target = _FrameToTarget[frame];
            if (linkinframeText.Length > 0) linkinframeText += ",\n";
            linkinframeText += GetTargetText(target) + International.Local.GetString(" in ") + frame.NameForInteraction;
            
            PanelDiagram parentPanel = frame.Parent as PanelDiagram;
            if (parentPanel != null) linkinframeText += " (" + parentPanel.ParentPanel.DisplayName + ")";
          }
          return linkinframeText; 
        }
        else return International.Local.GetString("Link in Frame");
      }
    }

		/// <summary>
		/// Falls back to the localized "Link" when the display text is empty.
		/// </summary>
		private string GetTargetText(InteractionTarget t)
		{
			if (t.HyperlinkDisplay.Length > 0) return t.HyperlinkDisplay;
			return International.Local.GetString("Link");
		}


		[ComVisible(true)]
    public string GetFrameEditorText(InlineFrame iframe)
    {
      // The anchor markup is the fixed text "Link", whatever the frame's target is.
      return string.Format(International.Local.GetString("Open {0} in {1}"), "<a>Link</a>", iframe.NameForInteraction);
    }

    [ComVisible(true)]
    public string GetLinkText(InlineFrame iframe)
    {
      // The indexer throws KeyNotFoundException for an unmapped frame. The null check only covers
      // frames whose mapped target is null.
      InteractionTarget target = _FrameToTarget[iframe];
      if (target != null) return GetTargetText(target);
      return International.Local.GetString("Link");
    }

    [ComVisible(true)]
    public void AddFrameToTarget(InlineFrame iframe)
    {
      // Adding an already mapped frame does nothing and raises no event. A new target is created
      // with the same Owner as this action.
      if (!_FrameToTarget.ContainsKey(iframe)) {
        InteractionTarget t = new InteractionTarget(this.Owner);
        _FrameToTarget[iframe] = t;
        t.TargetUpdated += Target_Updated;
        OnActionChanged(EventArgs.Empty);
      }
    }

    private void Target_Updated(object sender, EventArgs e)
    {
      OnActionChanged(EventArgs.Empty);
    }

    [ComVisible(true)]
    public void RemoveFrameToTarget(InlineFrame iframe)
    {
      // The old target is unsubscribed before removal, so it no longer raises change events on
      // this action.
      if (_FrameToTarget.ContainsKey(iframe)) {
        if (_FrameToTarget[iframe] != null) _FrameToTarget[iframe].TargetUpdated -= Target_Updated;
        _FrameToTarget.Remove(iframe);
        OnActionChanged(EventArgs.Empty);
      }
    }
    
    [ComVisible(true)]
    public bool ContainsFrameToTargetAssociation(InlineFrame iframe)
    {
      if (_FrameToTarget.ContainsKey(iframe)) return true;
      return false;
    }

    [ComVisible(true)]
    public void SetTargetOnFrame(InlineFrame iframe, InteractionTarget target)
    {
      // Only an existing association is replaced, and unknown frames are ignored. Unlike add and
      // remove, this method raises no changed event itself.
      if (_FrameToTarget.ContainsKey(iframe)) {
        if (_FrameToTarget[iframe] != null) _FrameToTarget[iframe].TargetUpdated -= Target_Updated;
        _FrameToTarget[iframe] = target;
        target.TargetUpdated += Target_Updated;
      }
    }

    [ComVisible(true)]
    public InteractionTarget GetTarget(InlineFrame iframe)
    {
      // Throws KeyNotFoundException when the frame has no association.
      return _FrameToTarget[iframe];
    }

    [ComVisible(true)]
    public override string EditorText
    {
      [ComVisible(true)]
      get { return string.Format(International.Local.GetString("Open {0}"), "<a>Link in Frame</a>"); }
    }

    [ComVisible(true)]
    public override string TypeName
    {
      [ComVisible(true)]
      get { return "Quaratia:InteractionLinkFrameAction"; }
    }

    [ComVisible(true)]
    public override void CommitObjectData()
    {
      base.CommitObjectData();

      // All three lists receive one entry per pair in the same enumeration order. As a result,
      // index i in each list describes one pair, which the loader relies on.
      var frameRefsEntries = new OrderedList();
      AssociatedContext.SaveEntry((Keyable)"frame-refs", frameRefsEntries);

      var frameIdsEntries = new OrderedList();
      AssociatedContext.SaveEntry((Keyable)"frame-ids", frameIdsEntries);

      var targetsEntries = new OrderedList();
      AssociatedContext.SaveEntry((Keyable)"targets", targetsEntries);

      foreach (var entry in _FrameToTarget)
      {
        // The frame is saved both as a weak reference and by id, so it can be recovered by id when
        // the reference does not resolve.
        frameRefsEntries.SaveEntry(new WeakObjectReference(entry.Key));
        frameIdsEntries.SaveEntry(new Scalar(entry.Key.UniqueIdentifier));
        targetsEntries.SaveEntry(new InternalObjectReference(entry.Value));
      }

    }

    [ComVisible(true)]
    public override void LoadObjectData()
    {
      base.LoadObjectData();

		  _TempLoadingFrames = new List<InlineFrame>();
		  _TempLoadingFrameIds = new List<Guid>();
			_TempLoadingTargets = new List<InteractionTarget>();

			// When this keyed form exists, its keys are frame-id scalars and only ids and targets
			// are collected. Otherwise the three parallel lists are read.
			var frameToTargetEntries = (KeyedDictionary)AssociatedContext.GetEntry("frame-to-target");

			if (frameToTargetEntries != null)
			{
				foreach (Scalar keyable in frameToTargetEntries.Keys)
				{
					var iframeId = (Guid) keyable.Value;
					var targetIRef = (InternalObjectReference)frameToTargetEntries.GetEntry(keyable);

					var target = (InteractionTarget)targetIRef.ReferredObject;

					_TempLoadingFrameIds.Add(iframeId);
					_TempLoadingTargets.Add(target);
				}
			}
			else
			{
				var frameEntries = (OrderedList)AssociatedContext.GetEntry("frame-refs");
				var frameIdsEntries = (OrderedList)AssociatedContext.GetEntry("frame-ids");
				var targetsEntries = (OrderedList)AssociatedContext.GetEntry("targets");

				var frameSaveables = frameEntries.ToArray();
				var frameIdsSaveables = frameIdsEntries.ToArray();
				var targetsSaveables = targetsEntries.ToArray();

				// The same index i is read from all three lists, matching the order in which
				// CommitObjectData wrote them.
				for (int i = 0; i < frameSaveables.Length; i++)
				{
					var frameRef = (InlineFrame)((ObjectReference)frameSaveables[i]).ReferredObject;
					_TempLoadingFrames.Add(frameRef);

					var frameId = (Guid)((Scalar)frameIdsSaveables[i]).Value;
					_TempLoadingFrameIds.Add(frameId);

					var target = (InteractionTarget)((ObjectReference)targetsSaveables[i]).ReferredObject;
					_TempLoadingTargets.Add(target);
				}
			}
    }

		protected override void OnLoadComplete(EventArgs e)
		{
			base.OnLoadComplete(e);

			// For example, the dictionary form with two ids leaves the frames list empty, so i <
			// Count fails and both frames are looked up with Owner.GetRegisteredObject.
			for (int i = 0; i < _TempLoadingFrameIds.Count; i++)
			{
				var frameId = _TempLoadingFrameIds[i];
				InlineFrame frameRef = null;
				if (i < _TempLoadingFrames.Count) 
				{
					frameRef = _TempLoadingFrames[i];
				}
				var target =_TempLoadingTargets[i];

				if (frameRef == null) {
					frameRef = (InlineFrame)Owner.GetRegisteredObject(frameId);
				}
        // A pair whose frame cannot be resolved is dropped. A null target is still stored, but it
        // is not subscribed.
        if (frameRef != null) {
          _FrameToTarget[frameRef] = target;
          if (target != null) target.TargetUpdated += Target_Updated;
        }
			}

			// The lists are cleared so they are not kept after loading.
			_TempLoadingFrames = null;
			_TempLoadingFrameIds = null;
			_TempLoadingTargets = null;
		}

		#endregion

    /// <summary>
    /// Scans the collection linearly and returns the first frame whose UniqueIdentifier equals id,
    /// or null if none matches. The foreach casts each element to InlineFrame.
    /// </summary>
    private InlineFrame GetIFrameFromId(DiagramObjectCollection doc, Guid id)
    {
      foreach (InlineFrame f in doc) {
        Guid t = f.UniqueIdentifier;
        if (t.Equals(id)) {
          return f;
        }
      }
      return null;
    }
  }
}
