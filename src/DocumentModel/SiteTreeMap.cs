/*
 * A tree map whose nodes hold page Guids, with each node's name read from and written to the
 * parent document's package info for that Guid. Saving stores each Guid together with its package
 * type name, and loading recovers only the Guid. Widget-library documents get a flat layout: new
 * nodes go directly under the root, new widget names start from a localized "New Widget", and
 * drops onto existing nodes are refused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Quaratia.DocumentModel.Edit;
using Quaratia.DocumentModel.Saving;
using Quaratia.Linq.Collections;

namespace Quaratia.DocumentModel
{
  public class SiteTreeMap : TreeMap
  {
    public SiteTreeMap(PackageObject owner): base(owner)
    {

    }

    public SiteTreeMap(PackageObject owner, Guid id):
      base(owner, id)
		{
    }

    public override string TypeName
    {
      get { return "Quaratia:SiteTreeMap"; }
    }

    public List<Guid> PageGuids
    {
      get
      {
        List<Guid> pageIds = new List<Guid>();
				// Walks the nodes depth-first and skips nodes that are Tree instances, such as the
				// root; every other node's data is cast to Guid.
				foreach(Node node in Tree.DepthFirstNodeList)
				{
					if(!(node is Tree))
						pageIds.Add((Guid)GetObjectFromNode(node));
				}
				return pageIds;
      }
    }

    public override void SetNodeName(Node node, string name)
    {
      object obj = GetObjectFromNode(node);
      if(obj is Guid)
      {
        Guid guid = (Guid)obj;
        PackageInfo packageInfo = this.ParentDocument.GetPackageInfo(guid);
        // Naming a page that has no package info creates one of type "Quaratia:Page".
        if(packageInfo == null)
          packageInfo = ParentDocument.CreatePackageInfo(guid, "Quaratia:Page");
        packageInfo.PackageName = name;
      }
    }

    public override string GetNodeName(Node node)
    {
      object obj = GetObjectFromNode(node);
      if(obj is Guid)
      {
        Guid guid = (Guid)obj;
        PackageInfo packageInfo = this.ParentDocument.GetPackageInfo(guid);
        // Nodes without package info, or whose data is not a Guid, show an empty name.
        if(packageInfo != null)
          return packageInfo.PackageName;
        else
          return "";
      }
      else
        return "";
    }

    public override string GetNodeNameSimple(Node node)
    {
      return GetNodeName(node);
    }

    protected override string GetNewName(Node node, object obj, AxSet<string> existingNames)
    {
      // Only Guid nodes in widget libraries get the localized base name; GetUniqueName receives it
      // along with existingNames.
      if (obj is Guid && OwnerDocumentType == DesignDocumentType.WidgetLibrary)
        return GetUniqueName(Quaratia.International.Local.GetString("New Widget"), existingNames);

      return base.GetNewName(node, obj, existingNames);
    }

		protected override Saveable GetSaveable(object data)
		{
			if(data is Guid)
			{
        Guid guid = (Guid)data;
        PackageInfo packageInfo = ParentDocument.GetPackageInfo(guid);
        // Its type name is saved alongside the Guid. A page with no package info is saved with
        // the page type name.
        return new PackageId(guid, packageInfo != null ? packageInfo.TypeName : "Quaratia:Page");
      }
      else
        throw new Exception("Site Maps should only package ids");
		}

		protected override object LoadSaveable(Saveable savedData)
		{
			PackageId pkgId = (PackageId)savedData.ConvertTo(typeof(PackageId));
			return pkgId.Value;
		}

    public override void GetAddParams(Node targetNode, out Node parentNode, out int index)
    {
      if (OwnerDocumentType == DesignDocumentType.WidgetLibrary)
      {
        // In a widget library every add goes under the root. With no target it goes at the end;
        // otherwise it goes right after the target, so a target at index 2 gives index 3. The
        // target's own parent is not used.
        if (targetNode == null)
        {
          parentNode = Tree;
          index = Tree.NumberChildren;
        }
        else
        {
          parentNode = Tree;
          index = targetNode.IndexInParent + 1;
        }
      }
      else
        base.GetAddParams(targetNode, out parentNode, out index);
    }

    public override bool CanDrop(ArrayList dragNodes, Node dropNode)
    {

			// Dropping onto empty space is allowed, even in a widget library.
			if(dropNode == null) return true;

      if (OwnerDocumentType == DesignDocumentType.WidgetLibrary)
        return false;
        

			Guid dropGuid = (Guid)GetObjectFromNode(dropNode);
			foreach(Node dragNode in dragNodes)
			{
				Guid dragGuid = (Guid)GetObjectFromNode(dragNode);
				// The drop is refused if the target lies inside a dragged node's subtree or holds
				// the same page Guid as any dragged node.
				if(IsDescendantOf(dropNode, dragNode))
					return false;
				else if(dropGuid == dragGuid)
          return false;
			}
      return true;
    }

    public override Guid GetObjectAsGuidFromNode(Node node)
    {
      return (Guid)GetObjectFromNode(node);
    }
    private DesignDocumentType OwnerDocumentType
    {
      get { return ((DesignDocument)Owner).DocumentType; }
    }

		protected override void OnLoadComplete(EventArgs e)
		{
			base.OnLoadComplete(e);
		}

	}
}
