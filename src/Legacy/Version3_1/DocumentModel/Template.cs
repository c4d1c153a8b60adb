/*
 * Defines a page fragment of the Template kind and copies it into another design document's
 * template library. AddTemplateToDocument matches templates by PageFragmentIdentifier. When no
 * element matches, it adds a copy, renaming it on a name clash. When one matches, it either
 * overwrites that element's content in place or leaves it alone. In each case it returns the
 * template now held in the target document.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.Interaction;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.Libraries;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
    [ComVisible(true)]
    class Template : PageFragment
    {
        public Template(PersistableDocument doc)
            : base(false, doc)
        { }

        public Template(PersistableDocument doc, System.Guid id)
            : base(doc, id)
        { }

        protected override PageFragmentType FragmentType { get { return PageFragmentType.Template; } }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return @"Quaratia:Master"; }
        }

        /// <summary>
        /// Add template to the given design document. If a template of the same name
        /// exits, you can optionally overwrite.
        /// </summary>
        /// <returns>Returns the actual template that got added.</returns>
        [ComVisible(true)]
        public Template AddTemplateToDocument(DesignDocument newDesignDoc, bool overwrite)
        {
            TemplateLibraryElement templateElement;

            // Lookup uses the identifier, not the name, so a same-named template with a different
            // identifier takes the add branch and is renamed.
            templateElement = newDesignDoc.GetTemplateLibraryElement(this.PageFragmentIdentifier);

            if (templateElement == null)
            {
                templateElement = new TemplateLibraryElement(newDesignDoc);

                Template templateCopy = (Template)this.Copy(newDesignDoc);

                if (newDesignDoc.TemplateLibrary.HasLibraryElement(templateCopy.Name))
                {
                    templateCopy.Name = newDesignDoc.ReferenceLibrary.GetUniqueUnusedName(templateCopy.Name + @" {0}");
                }

                templateElement.ContainedTemplate = templateCopy;

                newDesignDoc.TemplateLibrary.AddElement(templateElement);

                // The element name is set after any rename of the copy, so the element and its
                // template carry the same final name.
                templateElement.Name = templateElement.ContainedTemplate.Name;

                return templateCopy;
            }
            else if (overwrite)
            {
                string templateName = templateElement.ContainedTemplate.Name;

                // The existing name is saved before CopyFrom and restored after, so overwriting
                // replaces the content but not the name the library lists it under.
                templateElement.ContainedTemplate.CopyFrom(this);

                templateElement.ContainedTemplate.Name = templateName;

                return templateElement.ContainedTemplate;
            }
            else
            {
                return templateElement.ContainedTemplate;
            }
        }
    }
}
