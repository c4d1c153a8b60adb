/*
 * An undoable edit over a set of site map nodes that, for the SetDiagramType kind, applies a new
 * diagram type to each node's package info. The constructor records each package info and its
 * current diagram type. Commit writes NewDiagramType to all of them, and RollBack restores the
 * recorded types, so NewDiagramType has to be set before Commit.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quaratia.DocumentModel
{
  internal class SiteTreeMapEdit : Edit.DocumentEdit
  {
    private SiteTreeMapEditType _EditType;
    private SiteTreeMap _SiteMap;
    private List<Node> _Nodes;

    private ArrayList _PackageInfos;
    private Hashtable _PackageInfoToOldDiagramType;

    private DiagramType _NewDiagramType;
    private bool _NullPkg = false;

    public SiteTreeMapEditType Type
    {
      get { return _EditType; }
    }

    public List<Node> Nodes
    {
      get { return _Nodes; }
    }

    public DiagramType NewDiagramType
    {
      get { return _NewDiagramType; }
      set { _NewDiagramType = value; }
    }

    public SiteTreeMapEdit(
				SiteTreeMap map,
				List<Node> nodes,
				SiteTreeMapEditType editType)
    {
      _SiteMap = map;
      _Nodes = nodes;
      _EditType = editType;
      _PackageInfoToOldDiagramType = new Hashtable();
      _PackageInfos = new ArrayList();
      // The recorded types are those at construction, not at Commit. Nodes without package info
      // are left out and only raise the _NullPkg flag.
      foreach(Node node in _Nodes)
      {
        object obj = _SiteMap.GetObjectFromNode(node);
        if(obj is Guid)
        {
          PackageInfo pkg = _SiteMap.ParentDocument.GetPackageInfo((Guid)obj);
          if (pkg == null)
          {
            _NullPkg = true;
          }
          else
          {
            _PackageInfos.Add(pkg);
            _PackageInfoToOldDiagramType[pkg] = pkg.DiagramType;
          }
        }
      }
    }

		public override void Commit()
    {
      // The warning is raised, but the commit still goes ahead for the package infos that were
      // found.
      if (_NullPkg)
      {
        OnWarningMessage("An error has occurred.  Please contact support@company.example\nwith a description of how you created this page.");
      }
      switch(_EditType)
      {
        case SiteTreeMapEditType.SetDiagramType:
          foreach(PackageInfo pkg in _PackageInfos)
          {
            pkg.DiagramType = _NewDiagramType;
          }
          break;
      }
      base.Commit();
    }

		public override void RollBack()
    {
      switch (_EditType)
      {
        case SiteTreeMapEditType.SetDiagramType:
          foreach (PackageInfo pkg in _PackageInfos)
          {
            pkg.DiagramType = (DiagramType)_PackageInfoToOldDiagramType[pkg];
          }
          break;
      }
      base.RollBack();
    }
  }
}
