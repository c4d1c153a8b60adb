/*
 * Builds the script text for one page by taking CDATA fragments from a template XmlDocument,
 * section by section, filling their placeholder tokens with data about the page, its diagram
 * elements and their link targets, and joining them in order. GeneratePageScript holds the current
 * context in static fields (document, page, annotation, element id, field key, link target). It
 * sets that context and then calls AppendToSpec for a section name. AppendToSpec writes each
 * matching fragment after PopulateData fills it from that context, so every field must be set
 * before the call that needs it and cleared after. Element script ids come from a recursive walk
 * of the page diagram and its active template into a Hashtable.
 */
#pragma warning disable 108 // new keyword hiding
#pragma warning disable 162 // unreachable code
#pragma warning disable 219 // assigned but not used variable
#pragma warning disable 414 // assigned but never used variable
namespace Quaratia.Legacy.Version3_1.DocumentModel
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Quaratia.Legacy.Version3_1.DocumentModel;
    using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
    using Quaratia.Legacy.Version3_1.DocumentModel.Objects;
    using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
    
    
    internal class PageScriptGenerator
    {
        
        /// <summary>
        /// Document being generated. PopulateData substitutes nothing while this is null.
        /// GeneratePageScript sets it and never clears it.
        /// </summary>
        private static DesignDocument _Document = null;
        
        private static Page _Page = null;
        
        /// <summary>
        /// Annotation of the element whose sections are being written. When it is non-null,
        /// PopulateData fills the element placeholders; when it is null, field placeholders come
        /// from the page's annotation. It is reset to null at the end of every run.
        /// </summary>
        private static Annotation _Annotation = null;
        
        /// <summary>
        /// Script id of the current element, taken from the hash key built by AppendToElementHash.
        /// </summary>
        private static string _DiagramObjectID = "";
        
        /// <summary>
        /// Link target being written. It is non-null only while hyperlink sections are appended, so
        /// link placeholders stay untouched elsewhere.
        /// </summary>
        private static Target _Target = null;
        
        /// <summary>
        /// Property key currently being written. An empty string means field placeholders are not
        /// substituted at all.
        /// </summary>
        private static string KeyName = "";
        
        private const float WFTOPOFFSET = 20;
        
        private const float WFLEFTOFFSET = -25;
        
        public PageScriptGenerator()
        {
        }
        
        /// <summary>
        /// Replaces the Field placeholder of the given family (objType is "Element" or "Page") with
        /// the key name, and the FieldValue placeholder with the annotation's value for that key.
        /// CRLF becomes &lt;BR&gt; and double quotes get a backslash, so the value can sit in a
        /// double-quoted script string. For example, a"b CRLF c becomes a\"b&lt;BR&gt;c.
        /// </summary>
        private static string ReplaceFields(string s, Annotation ann, string keyName, string objType)
        {
            string value = ann.GetPropertyValue(keyName);
            if ((value != null) 
                        && (value.Length > 0))
            {
                s = s.Replace(("{Ubiquity:" 
                                + (objType + ".Field}")), keyName).Replace(("{Ubiquity:" 
                                + (objType + ".FieldValue}")), value.Replace("\r\n", "<BR>").Replace("\"", "\\\""));
            }
            else
            {
                // A null or empty value removes both placeholders, so no raw token is left in the
                // output.
                s = s.Replace(("{Ubiquity:" 
                                + (objType + ".Field}")), "").Replace(("{Ubiquity:" 
                                + (objType + ".FieldValue}")), "");
            }
            return s;
        }
        
        /// <summary>
        /// Substitution is nested by context. Document tokens need _Document. Page, path and
        /// element-id tokens also need _Page. Label and size tokens need _Annotation, and link
        /// tokens need _Target. Tokens whose context is missing are left in the text unchanged.
        /// </summary>
        private static string PopulateData(string s)
        {
            if (_Document != null)
            {
                s = s.Replace("{Ubiquity:DesignDocument.ID}", _Document.Name);
                if (_Page != null)
                {
                    // Spaces are stripped from the page id and turned into underscores for the
                    // no-space element id. For example, page "My Page" gives MyPage and element
                    // "Box 1" gives Box_1. The site-map path is the document name plus ".html".
                    s = s.Replace("{Ubiquity:Page:ID}", _Page.Name.Replace(" ", "")).Replace("{Ubiquity:SiteMap:Path}", (_Document.Name 
                                    + ".html")).Replace("{Ubiquity:Element:ID}", _DiagramObjectID).Replace("{Ubiquity:Element:IDNoSpace}", _DiagramObjectID.Replace(" ", "_"));
                    if (_Annotation != null)
                    {
                        object o = _Annotation.AnnotatedObject;
                        // The annotated object is cast to DiagramObject, so an annotation on any
                        // other kind of object throws InvalidCastException here.
                        DiagramObject dObj = ((DiagramObject)(o));
                        string dObjName = dObj.Name.Replace("\"", "\\\"");
                        if (dObjName.Length == 0)
                        {
                            // An empty name becomes "?" so the element label is never blank.
                            dObjName = "?";
                        }
                        // The description box size is always 300 by 300.
                        s = s.Replace("{Ubiquity:Description.Width}", "300").Replace("{Ubiquity:Description.Height}", "300").Replace("{Ubiquity:Element:Label}", dObjName);
                        if (KeyName.Length > 0)
                        {
                            s = ReplaceFields(s, _Annotation, KeyName, "Element");
                        }
                    }
                    else if (KeyName.Length > 0)
                    {
                        // When there is no element annotation, field tokens are filled from the
                        // page's own annotation under the "Page" family.
                        s = ReplaceFields(s, _Document.GetAnnotation(_Page), KeyName, "Page");
                    }
                    if (_Target != null)
                    {
                        string link = _Target.HyperlinkDisplay;
                        // Text values get their quotes escaped. The centre flag is lower-cased to
                        // true/false, and width and height are written as plain numbers.
                        s = s.Replace("{Ubiquity:Link:TargetHyperLink}", link.Replace("\"", "\\\"")).Replace("{Ubiquity:Link:TargetText}", _Target.Text.Replace("\"", "\\\"")).Replace("{Ubiquity:Link:Target:PopupFeatures}", GetPopupFeatures(_Target)).Replace("{Ubiquity:Link:Target:PopupCenter}", _Target.PopupCenterWindow.ToString().ToLower()).Replace("{Ubiquity:Link:Target:PopupWidth}", _Target.PopupWidth.ToString()).Replace("{Ubiquity:Link:Target:PopupHeight}", _Target.PopupHeight.ToString());
                    }
                }
            }
            return s;
        }
        
        /// <summary>
        /// Maps a flag to "1" or "0" for the popup feature string.
        /// </summary>
        private static string BooleanToString(bool val)
        {
            if ((val == false))
            {
                return "0";
            }
            else
            {
                return "1";
            }
        }
        
        /// <summary>
        /// Returns an empty string unless the target opens a new window. Otherwise it builds a
        /// comma-separated features list. For example, all flags false, height 400, width 600, not
        /// centred, left 10 and top 20 give "directories=0, height=400, location=0, menubar=0,
        /// resizable=0, scrollbars=0, status=0, toolbar=0, width=600, left=10, top=20".
        /// </summary>
        private static string GetPopupFeatures(Target target)
        {
            string popupFeatures = "";
            if (target.NewWindow)
            {
                popupFeatures = ("directories=" 
                            + (PageScriptGenerator.BooleanToString(target.PopupShowDirectories) 
                            + ", height=" + target.PopupHeight));
                popupFeatures = (popupFeatures 
                            + (", location=" 
                            + (PageScriptGenerator.BooleanToString(target.PopupShowLocation) 
                            + (", menubar=" 
                            + (PageScriptGenerator.BooleanToString(target.PopupShowMenubar) 
                            + (", resizable=" 
                            + (PageScriptGenerator.BooleanToString(target.PopupIsResizable) 
                            + (", scrollbars=" 
                            + (PageScriptGenerator.BooleanToString(target.PopupShowScrollbars) 
                            + (", status=" 
                            + (PageScriptGenerator.BooleanToString(target.PopupShowStatus) 
                            + (", toolbar=" 
                            + (PageScriptGenerator.BooleanToString(target.PopupShowToolbar) 
                            + (", width=" + target.PopupWidth))))))))))))));
                // The left/top position is added only when the window is not centred. Centring is
                // passed separately through the PopupCenter token.
                if (!target.PopupCenterWindow)
                {
                    popupFeatures = ((popupFeatures + (", left=" 
                                    + (target.PopupLeft + (", top=" + target.PopupTop)))));
                }
            }
            return popupFeatures;
        }
        
        /// <summary>
        /// Writes every element named tagName anywhere in the template, in document order, each
        /// filled by PopulateData using the static context as it stands at this call. A tag with no
        /// matches writes nothing.
        /// </summary>
        private static void AppendToSpec(XmlDocument tdoc, StringWriter s, string tagName)
        {
            System.Collections.IEnumerator enumerator = tdoc.GetElementsByTagName(tagName).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    object o = enumerator.Current;
                    XmlElement x = ((XmlElement)(o));
                    s.Write(PageScriptGenerator.PopulateData(PageScriptGenerator.GetCData(x)));
                }
            }
            finally
            {
                IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null) disposable.Dispose();
            }
        }
        
        private static string GetCData(XmlElement x)
        {
            // Requires the element's first child to be a CDATA section. A text or element first
            // child makes this cast throw, and an empty element throws NullReferenceException.
            XmlCDataSection c = ((XmlCDataSection)(x.FirstChild));
            return c.Value;
        }
        
        /// <summary>
        /// Flattens a diagram object tree into elementHash, mapping script id to object. Reference
        /// and template objects are never added themselves; only their contents are walked. Objects
        /// inside a reference get ids qualified by that reference, and a nested reference replaces
        /// the outer one. Template contents get null. Containers are added and then walked with the
        /// same containing reference.
        /// </summary>
        private static void AppendToElementHash(DiagramObject dObj, Quaratia.Legacy.Version3_1.DocumentModel.Objects.ReferenceDiagramObject containingReference, Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor.HtmlRenderingContext hrc, System.Collections.Hashtable elementHash)
        {
            if (typeof(Quaratia.Legacy.Version3_1.DocumentModel.Objects.ReferenceDiagramObject).IsInstanceOfType(dObj))
            {
                object o = dObj;
                Quaratia.Legacy.Version3_1.DocumentModel.Objects.ReferenceDiagramObject reference = ((Quaratia.Legacy.Version3_1.DocumentModel.Objects.ReferenceDiagramObject)(o));
                System.Collections.IEnumerator enumerator = reference.ContainedReference.Diagram.DiagramObjects.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        object obj1 = enumerator.Current;
                        DiagramObject diagramobj = ((DiagramObject)(obj1));
                        // The reference itself is passed down, so hrc can build ids scoped to this
                        // reference.
                        PageScriptGenerator.AppendToElementHash(diagramobj, reference, hrc, elementHash);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as System.IDisposable;
                    if (disposable != null) disposable.Dispose();
                }
            }
            else if (typeof(Quaratia.Legacy.Version3_1.DocumentModel.Objects.TemplateDiagramObject).IsInstanceOfType(dObj))
            {
                object o = dObj;
                Quaratia.Legacy.Version3_1.DocumentModel.Objects.TemplateDiagramObject template = ((Quaratia.Legacy.Version3_1.DocumentModel.Objects.TemplateDiagramObject)(o));
                System.Collections.IEnumerator enumerator = template.ContainedReference.Diagram.DiagramObjects.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        object obj1 = enumerator.Current;
                        DiagramObject diagramobj = ((DiagramObject)(obj1));
                        // Template contents are walked with no containing reference, just like
                        // top-level page objects.
                        PageScriptGenerator.AppendToElementHash(diagramobj, null, hrc, elementHash);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as System.IDisposable;
                    if (disposable != null) disposable.Dispose();
                }
            }
            else
            {
                // A null id means the object gets no script sections, but its children are still
                // walked below.
                string scrName = hrc.GetScriptObjectId(containingReference, dObj);
                if (scrName != null)
                {
                    // Hashtable.Add throws ArgumentException on a duplicate key, so two objects
                    // that resolve to the same script id stop generation.
                    elementHash.Add(scrName, dObj);
                }
                if (typeof(Quaratia.Legacy.Version3_1.DocumentModel.IDiagramObjectContainer).IsInstanceOfType(dObj))
                {
                    object o = dObj;
                    Quaratia.Legacy.Version3_1.DocumentModel.IDiagramObjectContainer container = ((Quaratia.Legacy.Version3_1.DocumentModel.IDiagramObjectContainer)(o));
                    System.Collections.IEnumerator enumerator = container.DiagramObjects.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            object obj1 = enumerator.Current;
                            DiagramObject diagramobj = ((DiagramObject)(obj1));
                            PageScriptGenerator.AppendToElementHash(diagramobj, containingReference, hrc, elementHash);
                        }
                    }
                    finally
                    {
                        IDisposable disposable = enumerator as System.IDisposable;
                        if (disposable != null) disposable.Dispose();
                    }
                }
            }
        }
        
        /// <summary>
        /// Writes sections in a fixed order. First come Page_Each, then Page_Field_Each once per
        /// non-empty page property, then Page_Preview. After that, each element gets Element_Init,
        /// then its annotation sections when enabled, then its hyperlink sections. elementFields
        /// holds SelectObject items, and only selected ones with a non-empty value produce
        /// Element_Field_Each.
        /// </summary>
        [ComVisibleAttribute(true)]
        public static string GeneratePageScript(DesignDocument udoc, Quaratia.Legacy.Version3_1.DocumentModel.Page p, System.Xml.XmlDocument tdoc, string FilePath, bool showAnnotations, bool useLabels, System.Collections.ArrayList elementFields, PrototypeLinkStyle linkStyle, Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor.HtmlRenderingContext hrc)
        {
            PageScriptGenerator._Document = udoc;
            PageScriptGenerator._Page = p;
            StringWriter s = new StringWriter();
            // _Annotation is null here because every run clears it at the end. KeyName is empty,
            // so no field tokens are filled in this section.
            PageScriptGenerator.AppendToSpec(tdoc, s, "Page_Each");
            // Page property names come from the key registered for the page's PropertyIdentifier.
            DocumentPropertyKey key = udoc.GetPropertyKey(p.PropertyIdentifier);
            string[] names = key.KeyNames;
            {
                int i = 0;
                for (; (i < names.Length); i = (i + 1))
                {
                    string keyName = names[i];
                    // KeyName is set before the value check so that Page_Field_Each sees it. It is
                    // cleared afterwards so later sections substitute no page field.
                    PageScriptGenerator.KeyName = keyName;
                    string val = udoc.GetAnnotation(p).GetPropertyValue(keyName);
                    if ((val != null) 
                                && (val.Length > 0))
                    {
                        PageScriptGenerator.AppendToSpec(tdoc, s, "Page_Field_Each");
                    }
                }
            }
            PageScriptGenerator.KeyName = "";
            PageScriptGenerator.AppendToSpec(tdoc, s, "Page_Preview");
            System.Collections.Hashtable scrNamesForObject = new System.Collections.Hashtable();
            // Template objects are collected before the page's own objects into the same table. A
            // page object whose id matches a template object's id makes Add throw.
            if (p.Diagram.ActiveTemplate != null)
            {
                System.Collections.IEnumerator templateEnum = p.Diagram.ActiveTemplate.Diagram.DiagramObjects.GetEnumerator();
                try
                {
                    while (templateEnum.MoveNext())
                    {
                        object obj = templateEnum.Current;
                        DiagramObject dObj = ((DiagramObject)(obj));
                        PageScriptGenerator.AppendToElementHash(dObj, null, hrc, scrNamesForObject);
                    }
                }
                finally
                {
                    IDisposable disposable = templateEnum as System.IDisposable;
                    if (disposable != null) disposable.Dispose();
                }
            }
            System.Collections.IEnumerator enumerator = p.Diagram.DiagramObjects.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    object obj = enumerator.Current;
                    DiagramObject dObj = ((DiagramObject)(obj));
                    PageScriptGenerator.AppendToElementHash(dObj, null, hrc, scrNamesForObject);
                }
            }
            finally
            {
                IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null) disposable.Dispose();
            }
            {
                // The keys are copied to a list before the loop. Hashtable order is not defined,
                // so elements are not emitted in diagram order.
                System.Collections.ArrayList keyArr = new System.Collections.ArrayList(scrNamesForObject.Keys);
                System.Collections.IEnumerator scrNamesEnum = keyArr.GetEnumerator();
                try
                {
                    while (scrNamesEnum.MoveNext())
                    {
                        string scrName = ((string)(scrNamesEnum.Current));
                        DiagramObject dObj = ((DiagramObject)(scrNamesForObject[scrName]));
                        // The annotation may be null. That case still gets Element_Init and link
                        // sections but skips the annotation block.
                        PageScriptGenerator._Annotation = PageScriptGenerator._Document.GetAnnotation(dObj);
                        PageScriptGenerator._DiagramObjectID = scrName;
                        PageScriptGenerator.AppendToSpec(tdoc, s, "Element_Init");
                        if ((showAnnotations == true) 
                                    && (PageScriptGenerator._Annotation != null))
                        {
                            if (useLabels)
                            {
                                PageScriptGenerator.AppendToSpec(tdoc, s, "Element_UseLabels");
                            }
                            else
                            {
                                PageScriptGenerator.AppendToSpec(tdoc, s, "Element_NoLabels");
                            }
                            PageScriptGenerator.AppendToSpec(tdoc, s, "Element_Each");
                            PageScriptGenerator.AppendToSpec(tdoc, s, "Element_Preview");
                            System.Collections.IEnumerator fieldEnum = elementFields.GetEnumerator();
                            try
                            {
                                while (fieldEnum.MoveNext())
                                {
                                    // Each entry must be a SelectObject. TextValue names the
                                    // annotation property to emit.
                                    SelectObject field = ((SelectObject)(fieldEnum.Current));
                                    if ((field.Selected == true))
                                    {
                                        PageScriptGenerator.KeyName = field.TextValue;
                                        string val = PageScriptGenerator._Annotation.GetPropertyValue(PageScriptGenerator.KeyName);
                                        if ((val != null) 
                                                    && (val.Length > 0))
                                        {
                                            PageScriptGenerator.AppendToSpec(tdoc, s, "Element_Field_Each");
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                IDisposable disposable = fieldEnum as System.IDisposable;
                                if (disposable != null) disposable.Dispose();
                            }
                            // Cleared so that link sections for this element do not substitute a
                            // field.
                            PageScriptGenerator.KeyName = "";
                        }
                        if (dObj.HasLinks(true))
                        {
                            Quaratia.Legacy.Version3_1.DocumentModel.Link link = dObj.GetEditingLink();
                            // Targets are hidden when the style is NeverDisplayTargets, or when it
                            // is DisplayMultipleTargetsOnly and there are fewer than two targets.
                            // Only the first target is then written, which assumes at least one
                            // target exists. For example, DisplayMultipleTargetsOnly with 1 target
                            // takes this branch. With 3 targets it writes Element_Hyperlink plus
                            // one target section each.
                            if ((((linkStyle == PrototypeLinkStyle.DisplayMultipleTargetsOnly) 
                                        && ((link.Targets.Length < 2) == true)) 
                                        || (linkStyle == PrototypeLinkStyle.NeverDisplayTargets)))
                            {
                                PageScriptGenerator._Target = link.Targets[0];
                                // CloseWindow is checked before NewWindow, so a target flagged
                                // both uses the close-window section.
                                if (PageScriptGenerator._Target.CloseWindow)
                                {
                                    PageScriptGenerator.AppendToSpec(tdoc, s, "Element_Hyperlink_Target_NoDisplay_CloseWindow");
                                }
                                else if (PageScriptGenerator._Target.NewWindow)
                                {
                                    PageScriptGenerator.AppendToSpec(tdoc, s, "Element_Hyperlink_Target_NoDisplay_NewWindow");
                                }
                                else
                                {
                                    PageScriptGenerator.AppendToSpec(tdoc, s, "Element_Hyperlink_Target_NoDisplay");
                                }
                                // Cleared so the element's later sections and the next element do
                                // not pick up this target.
                                PageScriptGenerator._Target = null;
                            }
                            else
                            {
                                PageScriptGenerator.AppendToSpec(tdoc, s, "Element_Hyperlink");
                                foreach (Target target in link.Targets)
                                {
                                    PageScriptGenerator._Target = target;
                                    if (PageScriptGenerator._Target.CloseWindow)
                                    {
                                        PageScriptGenerator.AppendToSpec(tdoc, s, "Element_Hyperlink_Target_CloseWindow");
                                    }
                                    else if (PageScriptGenerator._Target.NewWindow)
                                    {
                                        PageScriptGenerator.AppendToSpec(tdoc, s, "Element_Hyperlink_Target_NewWindow");
                                    }
                                    else
                                    {
                                        PageScriptGenerator.AppendToSpec(tdoc, s, "Element_Hyperlink_Target");
                                    }
                                }
                                PageScriptGenerator._Target = null;
                            }
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = scrNamesEnum as System.IDisposable;
                    if (disposable != null) disposable.Dispose();
                }
            }
            // Only the annotation is reset here. _Document, _Page and _DiagramObjectID keep the
            // values from this run until the next call replaces them.
            PageScriptGenerator._Annotation = null;
            return s.ToString();
        }
    }
}
