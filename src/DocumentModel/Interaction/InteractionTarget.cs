/*
 * Holds where a link goes: a hyperlink string, an InteractionTargetType and the package id of a
 * target page. Each setter raises TargetUpdated only when its value changes. Page targets are
 * resolved against the parent document, cast to DesignDocument. They count only when the page has
 * package info with a non-empty name and the document contains its id. That same check drives
 * HasLink, GetPageName and GetHyperlinkForPrototype, which turns a target into an exported file
 * name, the raw URL or "#".
 */
using System;
using System.Collections;
using System.Web;
using System.Runtime.InteropServices;

using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Interaction
{
	///<summary></summary>
    public class InteractionTarget : Quaratia.DocumentModel.PersistableObject
    {
        ///<summary></summary>
        public event EventHandler TargetUpdated;

        ///<summary></summary>
        private void OnTargetUpdated(EventArgs e)
        {
            if (TargetUpdated != null)
                TargetUpdated(this, e);
        }

        ///<summary></summary>
        public InteractionTarget(PackageObject owner) : base(owner)
        {
        }

        ///<summary></summary>
        public InteractionTarget(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override void CommitObjectData()
            {
                // The hyperlink is saved for every target type, even when only the page id
                // matters.
                AssociatedContext.SaveEntry("target", new Scalar(_Hyperlink));

                AssociatedContext.SaveEntry("target-type", new Scalar((int)_TargetType));

                // always save target-page-id
                AssociatedContext.SaveEntry("target-page-id", new PackageId(_TargetPagePackageId, "Quaratia:Page"));
            }

        ///<summary></summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {            
            // The hyperlink entry must be present; it is assigned to the field, so no
            // TargetUpdated is raised for it.
            _Hyperlink = ((Scalar)AssociatedContext.GetEntry("target")).Value.ToString();

            if (AssociatedContext.GetEntry("target-type") != null)
            {
                // TargetType and TargetPagePackageId are set through their properties, so
                // TargetUpdated fires during loading whenever they differ from the current values.
                TargetType = (InteractionTargetType)((Scalar)AssociatedContext.GetEntry("target-type")).Value;
            }
            else
            {
                // Data without target-type falls back to target-is-page: any value other than the
                // string "False" means a page, and a missing flag means a web URL.
                bool isPage = false;

                // How should this target be interpreted?    
                if (AssociatedContext.GetEntry("target-is-page") != null)
                    isPage = !((Scalar)AssociatedContext.GetEntry("target-is-page")).Value.Equals("False");
                

                if (isPage == true)
                    TargetType = InteractionTargetType.Page;
                else
                    TargetType = InteractionTargetType.WebUrl;
            }

            // target-page-id must be present; it is converted to PackageId before its Guid is
            // taken.
            PackageId pkgId = (PackageId)AssociatedContext.GetEntry("target-page-id").ConvertTo(typeof(PackageId));
            TargetPagePackageId = pkgId.Value;
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override string TypeName
        {
            get { return "Quaratia:InteractionTarget"; }
        }

        string _Hyperlink = "";
        InteractionTargetType _TargetType;
        /// <summary>
        /// Used only for Page targets, though CommitObjectData writes it for every type.
        /// </summary>
        Guid _TargetPagePackageId;

        ///<summary></summary>
        [ComVisible(true)]
        public string Hyperlink
        {
            get
            {
                return _Hyperlink;
            }
            set
            {            
                if (_Hyperlink != value)
                {
                    _Hyperlink = value;
                    OnTargetUpdated(EventArgs.Empty);
                }
            }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public Guid TargetPagePackageId
        {
            get
            {
                return _TargetPagePackageId;
            }
            set
            {
                if (value != TargetPagePackageId)
                {
                    _TargetPagePackageId = value;
                    OnTargetUpdated(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// TargetType determines how to display, set, get, and prototype this link
        /// </summary>
        [ComVisible(true)]
        public InteractionTargetType TargetType
        {
            get
            {
                return _TargetType;
            }
            set
            {
                if (this.TargetType != value)
                {
                    _TargetType = value;
                    OnTargetUpdated(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// For target of page-type only!
        /// </summary>
        [ComVisible(true)]
        public string GetPageName()
        {
            
        	PackageInfo pgInfo = ParentDocument.GetPackageInfo(_TargetPagePackageId);            

            // Falls back to the localized "Link" label when the page is unknown, unnamed or no
            // longer in the document.
            if (pgInfo != null && pgInfo.PackageName.Length > 0 && ((DesignDocument)ParentDocument).ContainsPagePackageId(_TargetPagePackageId))
            {
                return pgInfo.PackageName;
            }
            
            return Quaratia.International.Local.GetString("Link");
        }

        ///<summary></summary>
        [ComVisible(true)]
        public bool HasLink()
        {
            // A Page target has a link only while its page still resolves; the hyperlink string is
            // not consulted.
            if (TargetType == InteractionTargetType.Page)
            {
                PackageInfo pgInfo = ParentDocument.GetPackageInfo(_TargetPagePackageId);

                if(pgInfo != null && pgInfo.PackageName.Length > 0 && ((DesignDocument)ParentDocument).ContainsPagePackageId(_TargetPagePackageId)){
                    return true;
                }

                return false;
            }
            
            // Reload page and Back always have links
            if (TargetType == InteractionTargetType.ReloadPage || TargetType == InteractionTargetType.BackUrl)
                return true;

            // Remaining types, WebUrl among them, have a link when the hyperlink string is
            // non-empty.
            if (!Hyperlink.Length.Equals(0))
                return true;
                                    
            return false;
        }

        ///<summary></summary>
        [ComVisible(true)]
        public string HyperlinkDisplay
        {
            get
            {
                // Types not listed display as an empty string.
                switch (TargetType)
                {
                    case InteractionTargetType.WebUrl:
                        {
                            return Hyperlink;
                        }
                    case InteractionTargetType.Page:
                        {
                            return GetPageName();
                        }
                    case InteractionTargetType.ReloadPage:
                        {
                            return Quaratia.International.Local.GetString("Reload");
                        }
                    case InteractionTargetType.BackUrl:
                        {
                            return Quaratia.International.Local.GetString("Back");
                        }
                
                    default:
                        {
                            return "";
                        }                        
                }
            }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public bool IncludeQuerystringForPrototoype
        {
            get
            {
                // True only for Page and ReloadPage targets.
                if (this.TargetType == InteractionTargetType.Page || this.TargetType == InteractionTargetType.ReloadPage)
                    return true;
                else
                    return false;
            }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public string GetHyperlinkForPrototype(Hashtable pageIdToUniquePageName)
        {
            // Example: a resolved page whose id maps to "home" yields "home.html", and an
            // unresolved page yields "#". An id missing from the map reads as null from the
            // Hashtable, which concatenates to just ".html".
            if (TargetType == InteractionTargetType.Page)
            {
				PackageInfo pgInfo = ParentDocument.GetPackageInfo(_TargetPagePackageId);

                if (pgInfo != null && pgInfo.PackageName.Length > 0 && ((DesignDocument)ParentDocument).ContainsPagePackageId(_TargetPagePackageId))
                {
                    String uniquePageName = (string)pageIdToUniquePageName[_TargetPagePackageId];
                    return (uniquePageName + ".html");
                }
                else
                    return "#";
            }
            else if (TargetType == InteractionTargetType.WebUrl)
            {
                // Web URLs are returned unchanged; ReloadPage, BackUrl and any other type fall
                // through to "#".
                return Hyperlink;
            }

            return "#";
        }

    }
}
