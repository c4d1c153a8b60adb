using System;

using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel {
    class Target : PersistableObject {
        /// <summary>
        /// Raised by the Hyperlink and Text setters only; Copy, LoadObjectData, the window and
        /// popup setters and the fragment-id rewrite of _Hyperlink change state without raising it.
        /// </summary>
        public event EventHandler TargetUpdated;
        private void OnTargetUpdated(EventArgs e) {
            if (TargetUpdated != null) {
                TargetUpdated(this, e);
            }
        }
        /// <summary>
        /// Raised only by the Text setter, which raises it before TargetUpdated.
        /// </summary>
        public event EventHandler TextChanged;
        protected void OnTextChanged(EventArgs e) {
            if (TextChanged != null) {
                TextChanged(this, e);
            }
        }

        private string _Hyperlink="";

        private string _Text="";
        /// <summary>
        /// Raw flag; the TextIsPageName getter also reports true whenever _Text is empty, so read
        /// the property rather than this field.
        /// </summary>
        private bool _TextIsPageName = true;

        private bool _NewWindow = false;
        private bool _PopupShowStatus = true;
        private bool _PopupShowToolbar = true;
        private bool _PopupShowLocation = true;
        private bool _PopupShowMenubar = true;
        private bool _PopupShowDirectories = true;
        private bool _PopupIsResizable = true;
        private bool _PopupShowScrollbars = true;
        /// <summary>
        /// These popup defaults are repeated in LoadObjectData for data without popup entries, so
        /// change both places together.
        /// </summary>
        private float _PopupHeight = 500;
        private float _PopupWidth = 500;
        private float _PopupLeft = 100;
        private float _PopupTop = 100;
        private bool _PopupCenterWindow = true;

        private bool _RedirectMainWindow = false;
        private bool _CloseWindow = false;

        // import constructors
        public Target(PersistableDocument doc) : base(doc) { }
        public Target(PersistableDocument doc, Guid id) : base(doc, id) { }

        // copy method
        public Target Copy(PersistableDocument newDoc) {
            // Fields are copied one by one, so any new field must be added here; event subscribers
            // are not carried over to the copy.
            Target t = CopyToDocument(newDoc) as Target;
            t._Hyperlink = _Hyperlink;
            t._Text = _Text;
            t._TextIsPageName = _TextIsPageName;

            t._NewWindow = _NewWindow;
            t._PopupCenterWindow = _PopupCenterWindow;
            t._PopupHeight = _PopupHeight;
            t._PopupIsResizable = _PopupIsResizable;
            t._PopupLeft = _PopupLeft;
            t._PopupShowDirectories = _PopupShowDirectories;
            t._PopupShowLocation = _PopupShowLocation;
            t._PopupShowMenubar = _PopupShowMenubar;
            t._PopupShowScrollbars = _PopupShowScrollbars;
            t._PopupShowStatus = _PopupShowStatus;
            t._PopupShowToolbar = _PopupShowToolbar;
            t._PopupTop = _PopupTop;
            t._PopupWidth = _PopupWidth;
            t._CloseWindow = _CloseWindow;

            t._RedirectMainWindow = _RedirectMainWindow;

            return t;
        }

        public override void CommitObjectData() {
            AssociatedContext.SaveEntry("target", _Hyperlink);
            AssociatedContext.SaveEntry("text", _Text);
            // Saves the computed TextIsPageName, not the raw field, so a target with empty text is
            // stored as true; booleans are stored as their "True"/"False" strings and floats as
            // numeric scalars.
            AssociatedContext.SaveEntry("text-is-pagename", new Scalar(TextIsPageName.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("new-window", new Scalar(_NewWindow.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-showstatus", new Scalar(_PopupShowStatus.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-showtoolbar", new Scalar(_PopupShowToolbar.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-showlocation", new Scalar(_PopupShowLocation.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-showmenubar", new Scalar(_PopupShowMenubar.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-showdirectories", new Scalar(_PopupShowDirectories.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-isresizable", new Scalar(_PopupIsResizable.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-showscrollbars", new Scalar(_PopupShowScrollbars.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-centerwindow", new Scalar(_PopupCenterWindow.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-height", new Scalar(_PopupHeight, AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-width", new Scalar(_PopupWidth, AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-left", new Scalar(_PopupLeft, AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-top", new Scalar(_PopupTop, AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("close-window", new Scalar(_CloseWindow.ToString(), AssociatedContext.DocumentContext));

            AssociatedContext.SaveEntry("redirect-main-window", new Scalar(_RedirectMainWindow.ToString(), AssociatedContext.DocumentContext));

            AssociatedContext.SaveEntry("target-is-page", new Scalar(TargetIsPage.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("target-page", new ObjectReference(TargetPage, AssociatedContext.DocumentContext));
        }
        public override void LoadObjectData() {
            if (AssociatedContext.DocumentContext.ResetIds) {
                string target = ((Scalar)AssociatedContext.GetEntry("target")).Value.ToString();
                Guid id=GetPageId(target);
                if (id!=Guid.Empty){
                    string linkAddr;
                    object idObject=AssociatedContext.DocumentContext.NewIdTable[id];
                    if (idObject==null){
                        linkAddr=target;
                    }else{
                        linkAddr=@"page://"+idObject.ToString();
                    }
                    _Hyperlink=linkAddr;
                }else{
                    _Hyperlink=target;
                }
            }else{
                _Hyperlink = ((Scalar)AssociatedContext.GetEntry("target")).Value.ToString();
            }
            // The "target" and "text" entries must exist; an absent entry gives a null cast and a
            // NullReferenceException on Value.
            _Text = ((Scalar)AssociatedContext.GetEntry("text")).Value.ToString();
            // If the entry is missing the field keeps its initial true; any stored value other
            // than the string "False" reads as true.
            if (AssociatedContext.GetEntry("text-is-pagename") != null)
                _TextIsPageName = !((Scalar)AssociatedContext.GetEntry("text-is-pagename")).Value.Equals("False");

            // Unlike text-is-pagename, a missing entry here is explicitly reset to false.
            if (AssociatedContext.GetEntry("new-window") != null)
                _NewWindow = !((Scalar)AssociatedContext.GetEntry("new-window")).Value.Equals("False");
            else
                _NewWindow = false;

            // The presence of popup-showstatus marks the whole popup group: when it exists, every
            // other popup entry below is read unconditionally and must also exist, except
            // close-window, which has its own check.
            if (AssociatedContext.GetEntry("popup-showstatus") != null) {
                _PopupShowStatus = !((Scalar)AssociatedContext.GetEntry("popup-showstatus")).Value.Equals("False");
                _PopupShowToolbar = !((Scalar)AssociatedContext.GetEntry("popup-showtoolbar")).Value.Equals("False");
                _PopupShowLocation = !((Scalar)AssociatedContext.GetEntry("popup-showlocation")).Value.Equals("False");
                _PopupShowMenubar = !((Scalar)AssociatedContext.GetEntry("popup-showmenubar")).Value.Equals("False");
                _PopupShowDirectories = !((Scalar)AssociatedContext.GetEntry("popup-showdirectories")).Value.Equals("False");
                _PopupIsResizable = !((Scalar)AssociatedContext.GetEntry("popup-isresizable")).Value.Equals("False");
                _PopupShowScrollbars = !((Scalar)AssociatedContext.GetEntry("popup-showscrollbars")).Value.Equals("False");
                _PopupCenterWindow = !((Scalar)AssociatedContext.GetEntry("popup-centerwindow")).Value.Equals("False");
                // The explicit float cast unboxes, so the stored scalar value must be a boxed
                // float, as CommitObjectData writes it.
                _PopupWidth = (float)((Scalar)AssociatedContext.GetEntry("popup-width")).Value;
                _PopupHeight = (float)((Scalar)AssociatedContext.GetEntry("popup-height")).Value;
                _PopupLeft = (float)((Scalar)AssociatedContext.GetEntry("popup-left")).Value;
                _PopupTop = (float)((Scalar)AssociatedContext.GetEntry("popup-top")).Value;
                if (AssociatedContext.GetEntry("close-window")!=null)
                    _CloseWindow = !((Scalar)AssociatedContext.GetEntry("close-window")).Value.Equals("False");
                else
                    _CloseWindow = false;
            } else {
                // Same values as the field initializers, so a target loaded from data without
                // popup entries matches a newly created one.
                _PopupShowStatus = true;
                _PopupShowToolbar = true;
                _PopupShowLocation = true;
                _PopupShowMenubar = true;
                _PopupShowDirectories = true;
                _PopupIsResizable = true;
                _PopupShowScrollbars = true;
                _PopupHeight = 500;
                _PopupWidth = 500;
                _PopupLeft = 100;
                _PopupTop = 100;
                _PopupCenterWindow = true;
                _CloseWindow = false;
            }

            if (AssociatedContext.GetEntry("redirect-main-window") != null)
                _RedirectMainWindow = !((Scalar)AssociatedContext.GetEntry("redirect-main-window")).Value.Equals("False");
            else
                _RedirectMainWindow = false;

            // fragment identifiers are based on object UniqueIDs.  They must be resolved after the document is loaded.
            ContainingDocument.FinishedLoading += new EventHandler(ContainingDocument_FinishedLoading);
        }

        public override string TypeName {
            get { return "Quaratia:Target"; }
        }
        // hyperlink properties
        public string Hyperlink {
            get {
                return _Hyperlink;
            }
            set {
                _Hyperlink = value;
                OnTargetUpdated(EventArgs.Empty);
            }
        }
        public bool TargetIsPage {
            get {
                if (Hyperlink.IndexOf("page://") != -1)
                    return true;
                else
                    return false;
            }
        }
        // returns guid for page
        public static Guid GetPageId(string link) {
            if (link.Length > 7 && link.Substring(0,7).Equals("page://")) {
                // page link
                string name = link.Substring(7, link.Length - 7);
                return new Guid(name);
            } else {
                return Guid.Empty;
            }
        }
        // returns Page looked up by unique id
        public Page TargetPageFromUniqueID {
            // Throws for non-page links, so callers such as UniqueIDtoFragmentID check
            // TargetIsPage first.
            get {
                if (!TargetIsPage)
                    throw(new Exception("Target is not a page."));
                Guid id;
                id = GetPageId(_Hyperlink);
                return (Page)GetObject(ContainingDocument, id);
            }
        }
        /// <summary>
        /// Treats the stored GUID as a fragment identifier first; when no page matches it assumes
        /// the GUID is still a unique id, rewrites _Hyperlink to the fragment identifier and
        /// retries, so merely reading this property can change Hyperlink without raising
        /// TargetUpdated.
        /// </summary>
        public Page TargetPage {
            get {
                if (!TargetIsPage)
                    return null;
                Guid id;
                id = GetPageId(_Hyperlink);
                Page page = ((DesignDocument)ContainingDocument).Sitemap.GetPageByPageFragmentIdentifier(id);
                if (page == null) {
                    // try to resolve the unique id to a fragment identifier
                    UniqueIDtoFragmentID();
                    id = GetPageId(_Hyperlink);
                    page = ((DesignDocument)ContainingDocument).Sitemap.GetPageByPageFragmentIdentifier(id);
                }
                return page;
            }
        }

        /// <summary>
        /// Returns "#" when there is no target page or the sitemap no longer lists a page with that
        /// name; Text and HyperlinkDisplay treat "#" as the no-page value.
        /// </summary>
        public string GetPageName() {
            Page p = TargetPage;
            if (p != null && ((DesignDocument)ContainingDocument).Sitemap.PageExists(p.Name))
                return p.Name;
            else
                return "#";
        }

        /// <summary>
        /// A close-window link that does not redirect the main window always shows "Close Window";
        /// a page link shows the page name plus ".html", so page "About" gives "About.html", or "#"
        /// if the page is gone; any other link shows the raw hyperlink.
        /// </summary>
        public string HyperlinkDisplay {
            get {
                if (_CloseWindow && !_RedirectMainWindow) {
                    return "Close Window";
                }
                if (TargetIsPage) {
                    string p = GetPageName();
                    if (p != "#")
                        return (p + ".html");
                    else
                        return p;
                } else
                    return Hyperlink;
            }
        }
        // link text can either come from the page name automatically or it can be manually overridden
        public bool TextIsPageName {
            // Emptying the manual text falls back to the page name, so with the flag false and
            // _Text "" this still returns true.
            get {
                if (!_TextIsPageName)
                    return (_Text.Length == 0);
                else
                    return true;
            }
            set {
                _TextIsPageName = value;
            }
        }
        /// <summary>
        /// Same priority as HyperlinkDisplay: the close-window label wins, then the page name for
        /// page links using it, else the stored text.
        /// </summary>
        public string Text {
            get {
                if (_CloseWindow && !_RedirectMainWindow) {
                    return "Close Window";
                }
                if (TargetIsPage && TextIsPageName)
                    return GetPageName();
                else
                    return _Text;
            }
            // Raises TextChanged first and then TargetUpdated.
            set {
                _Text = value;
                OnTextChanged(EventArgs.Empty);
                OnTargetUpdated(EventArgs.Empty);
            }
        }

        /// <summary>
        /// This and the other window and popup setters below store the value without raising any
        /// event.
        /// </summary>
        public bool NewWindow {
            get {
                return _NewWindow;
            }
            set {
                _NewWindow = value;
            }
        }

        public bool RedirectMainWindow {
            get {
                return _RedirectMainWindow;
            }
            set {
                _RedirectMainWindow = value;
            }
        }
        public bool CloseWindow {
            get {
                return _CloseWindow;
            }
            set {
                _CloseWindow = value;
            }
        }
        // popup properties
        public bool PopupCenterWindow {
            get {
                return _PopupCenterWindow;
            }
            set {
                _PopupCenterWindow = value;
            }
        }
        public bool PopupShowStatus {
            get {
                return _PopupShowStatus;
            }
            set {
                _PopupShowStatus = value;
            }
        }
        public bool PopupShowToolbar {
            get {
                return _PopupShowToolbar;
            }
            set {
                _PopupShowToolbar = value;
            }
        }
        public bool PopupShowLocation {
            get {
                return _PopupShowLocation;
            }
            set {
                _PopupShowLocation = value;
            }
        }
        public bool PopupShowMenubar {
            get {
                return _PopupShowMenubar;
            }
            set {
                _PopupShowMenubar = value;
            }
        }
        public bool PopupShowDirectories {
            get {
                return _PopupShowDirectories;
            }
            set {
                _PopupShowDirectories = value;
            }
        }
        public bool PopupIsResizable {
            get {
                return _PopupIsResizable;
            }
            set {
                _PopupIsResizable = value;
            }
        }
        public bool PopupShowScrollbars {
            get {
                return _PopupShowScrollbars;
            }
            set {
                _PopupShowScrollbars = value;
            }
        }
        public float PopupHeight {
            get {
                return _PopupHeight;
            }
            set {
                _PopupHeight = value;
            }
        }
        public float PopupWidth {
            get {
                return _PopupWidth;
            }
            set {
                _PopupWidth = value;
            }
        }
        public float PopupLeft {
            get {
                return _PopupLeft;
            }
            set {
                _PopupLeft = value;
            }
        }
        public float PopupTop {
            get {
                return _PopupTop;
            }
            set {
                _PopupTop = value;
            }
        }

        /// <summary>
        /// Unsubscribes before resolving, so the handler runs once per LoadObjectData; removal with
        /// a fresh delegate works because delegates of the same method and instance compare equal.
        /// </summary>
        private void ContainingDocument_FinishedLoading(object sender, EventArgs e) {
            ContainingDocument.FinishedLoading -= new EventHandler(ContainingDocument_FinishedLoading);
            UniqueIDtoFragmentID();
        }
        // resolve fragment identifier
        private void UniqueIDtoFragmentID() {
            if (TargetIsPage) {
                Page p = TargetPageFromUniqueID;
                if (p != null) {
                    _Hyperlink="page://" + p.PageFragmentIdentifier;
                }
            }
        }
    }
}
