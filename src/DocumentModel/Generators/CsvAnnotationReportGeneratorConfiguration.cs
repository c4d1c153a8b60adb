/*
 * Holds the options for a CSV annotation report: page and object report switches and paths, which
 * pages and masters to include, screenshot settings, and the annotation and notes fields chosen.
 * Both constructors apply the same defaults through InitializeAutoProps. Reading
 * PageIdsToGenerate, NotesPropertyNameSelectObjects or AnnotationPropertyNameSelectObjects first
 * brings the list in line with the parent document, so that document must be a DesignDocument.
 * CommitObjectData writes every option under a string key and LoadObjectData reads them back by
 * the same keys, after which OnLoadComplete finishes the field lists, renames "Link" entries and
 * drops id columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quaratia.Collections;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.Saving;
using Quaratia.Linq;
using System.Linq;
using Wintellect.PowerCollections;
using Quaratia.DocumentModel.SpecGen;

namespace Quaratia.DocumentModel.Generators
{
    internal class CsvAnnotationReportGeneratorConfiguration : GeneratorConfiguration
    {
        public CsvAnnotationReportGeneratorConfiguration(PersistableDocument parentDocument) : base(parentDocument)
		{
			this.InitializeAutoProps();
		}

        public CsvAnnotationReportGeneratorConfiguration(Guid id, Guid packageId) : base(id, packageId)
		{
			this.InitializeAutoProps();
		}

		/// <summary>
		/// Defaults for a new configuration: both reports on with empty paths, all pages and all
		/// masters, custom widget masters included, and screenshot with footnotes shown under a
		/// localized header.
		/// </summary>
		private void InitializeAutoProps()
		{
            this.ShowFootnotesOnScreenshot = true;
            this.ScreenshotHeaderText = Quaratia.International.Local.GetString("User Interface");
            this.ShowScreenshot = true;
            this.IncludeCustomWidgetMasters = true;
            // Loading appends to this list, so it must exist before LoadObjectData runs.
            this.MasterIdsToGenerate = new List<Guid>();
            this.GenerateAllMasters = true;
            this.GenerateAllPages = true;
            this.PageReportPath = "";
            this.GeneratePageReport = true;
        	this.ObjectReportPath = "";
        	this.GenerateObjectReport = true;
		}

		// PUBLIC MEMBERS

		// Specific project options
		private bool _GeneratePageReport;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool GeneratePageReport
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _GeneratePageReport; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _GeneratePageReport = value; }
		}
		private string _PageReportPath;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string PageReportPath
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _PageReportPath; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _PageReportPath = value; }
		}
		private bool _GenerateAllPages;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool GenerateAllPages
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _GenerateAllPages; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _GenerateAllPages = value; }
		}
		/// <summary>
		/// Starts empty, so the ids appended by LoadObjectData are exactly the stored ones.
		/// </summary>
		private List<Guid> _PageIdsToGenerate = new List<Guid>();
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public IEnumerable<Guid> PageIdsToGenerate
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				// Stale ids are pruned on every read, so the returned sequence only holds pages
				// still in the document.
				this.InitializePageIdsToGenerate();
				return this._PageIdsToGenerate;
			}
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { this._PageIdsToGenerate = value.ToList(); }
		}
		private bool _GenerateAllMasters;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool GenerateAllMasters
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _GenerateAllMasters; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _GenerateAllMasters = value; }
		}
		/// <summary>
		/// The getter returns the live list, so callers can edit it in place; CommitObjectData
		/// enumerates it and needs it non-null.
		/// </summary>
		private List<Guid> _MasterIdsToGenerate;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public List<Guid> MasterIdsToGenerate
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _MasterIdsToGenerate; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _MasterIdsToGenerate = value; }
		}
		private bool _OnlyGenerateUsedMasters;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool OnlyGenerateUsedMasters
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _OnlyGenerateUsedMasters; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _OnlyGenerateUsedMasters = value; }
		}

		private bool _IncludeCustomWidgetMasters;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool IncludeCustomWidgetMasters
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _IncludeCustomWidgetMasters; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _IncludeCustomWidgetMasters = value; }
		}

		private List<SelectObject> _NotesPropertyNameSelectObjects = new List<SelectObject>();
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public List<SelectObject> NotesPropertyNameSelectObjects
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				// The list is prepared against the document's page fragment field set before it is
				// returned, on every read.
				this.InitializeNotesPropertyNames();
				return _NotesPropertyNameSelectObjects;
			}
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set
			{
				this._NotesPropertyNameSelectObjects = value;
			}
		}

		private bool _ShowScreenshot;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowScreenshot
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowScreenshot; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowScreenshot = value; }
		}

		private string _ScreenshotHeaderText;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string ScreenshotHeaderText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ScreenshotHeaderText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ScreenshotHeaderText = value; }
		}

		private bool _ShowFootnotesOnScreenshot;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowFootnotesOnScreenshot
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowFootnotesOnScreenshot; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowFootnotesOnScreenshot = value; }
		}

		private bool _OptimizeScreenshot;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool OptimizeScreenshot
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _OptimizeScreenshot; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _OptimizeScreenshot = value; }
		}

		private bool _GenerateObjectReport;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool GenerateObjectReport
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _GenerateObjectReport; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _GenerateObjectReport = value; }
		}
		private string _ObjectReportPath;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string ObjectReportPath
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ObjectReportPath; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ObjectReportPath = value; }
		}
		private List<SelectObject> _AnnotationPropertyNameSelectObjects = new List<SelectObject>();
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public List<SelectObject> AnnotationPropertyNameSelectObjects
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				this.InitializeAnnotationPropertyNames();
				return _AnnotationPropertyNameSelectObjects;
			}
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set
			{
				this._AnnotationPropertyNameSelectObjects = value;
			}
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public DesignDocument CurrentDocument
		{
			// Direct cast: a parent document that is not a DesignDocument throws
			// InvalidCastException.
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return (DesignDocument) this.ParentDocument; }
		}

		/// <summary>
		/// Uses the page fragment field set together with the five special notes fields.
		/// </summary>
		private void InitializeNotesPropertyNames()
		{
            DocumentPropertyKey key = this.CurrentDocument.PageFragmentAnnotationFieldSet.PropertyKey;
			this.InitializeFields(this._NotesPropertyNameSelectObjects, key, SpecialNotesFields);
		}

		/// <summary>
		/// A new array is built on each read, so callers cannot change the shared set.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public static IEnumerable<AnnotationTableSpecialField> SpecialNotesFields
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return new AnnotationTableSpecialField[] {
				AnnotationTableSpecialField.PageMaster,
				AnnotationTableSpecialField.PageMasterName,
				AnnotationTableSpecialField.PageMasterNumber,
                AnnotationTableSpecialField.MasterBehavior,
                AnnotationTableSpecialField.Interactions
			};}
		}
		/// <summary>
		/// The annotation list uses these four special fields, which differ from the notes set by
		/// FootnoteNumber and Label instead of the page and master details.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public static IEnumerable<AnnotationTableSpecialField> SpecialFields
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return new AnnotationTableSpecialField[] {
                AnnotationTableSpecialField.PageMasterName,
				AnnotationTableSpecialField.FootnoteNumber,
				AnnotationTableSpecialField.Label,
				AnnotationTableSpecialField.Interactions
			};}
		}

		private void InitializeAnnotationPropertyNames()
		{
            DocumentPropertyKey key = this.CurrentDocument.DiagramObjectAnnotationFieldSet.PropertyKey;
			this.InitializeFields(this._AnnotationPropertyNameSelectObjects, key, SpecialFields);
		}

		private void InitializePageIdsToGenerate()
		{
			// Clean up out of date Ids
            Guid[] pageIds = this.CurrentDocument.DepthFirstPagePackageIdList;
			// Stale ids are collected first and removed afterwards, because removing from a List
			// while a foreach runs over it throws InvalidOperationException.
			var oldIds = new System.Collections.ArrayList();
            foreach (Guid id in this._PageIdsToGenerate)
			{
                // Each lookup is a linear scan of the page id array. For example, with stored ids
                // [A, B, C] and document pages [A, C], only B is collected.
                if (Array.IndexOf(pageIds, id) < 0)
				{
					oldIds.Add(id);
				}
			}
			// Remove drops one match per call; an id stored twice is also collected twice, so
			// every copy goes.
			foreach (Guid id in oldIds)
			{
				this._PageIdsToGenerate.Remove(id);
			}
		}

		// Exportable members
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:CsvAnnotationReportGeneratorConfiguration";}
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
		{
			// Base data is saved first, then the options of this class.
			base.CommitObjectData();

			// Booleans are saved as their ToString text, "True" or "False", which bool.Parse
			// accepts when the value is loaded.
			this.AssociatedContext.SaveEntry("generate-page-report", new Scalar(this.GeneratePageReport.ToString()));
			this.AssociatedContext.SaveEntry("page-report-path", new Scalar(this.PageReportPath));
			this.AssociatedContext.SaveEntry("generate-all-pages", new Scalar(this.GenerateAllPages.ToString()));

			// The list is attached to the context before it is filled; ids are then added in list
			// order.
			var pageIds = new OrderedList();
			this.AssociatedContext.SaveEntry("page-ids-to-generate", pageIds);

            // The backing field is enumerated directly, without the pruning the public getter
            // performs.
            foreach (Guid id in this._PageIdsToGenerate)
			{
				pageIds.SaveEntry(new Scalar(id));
			}

			this.AssociatedContext.SaveEntry("only-generate-used-masters", new Scalar(this.OnlyGenerateUsedMasters.ToString()));
			this.AssociatedContext.SaveEntry("generate-all-masters", new Scalar(this.GenerateAllMasters.ToString()));
            this.AssociatedContext.SaveEntry("include-custom-widget-masters", new Scalar(this.IncludeCustomWidgetMasters.ToString()));
			
			var masterIds = new OrderedList();
			this.AssociatedContext.SaveEntry("master-ids-to-generate", masterIds);

            foreach (Guid id in this._MasterIdsToGenerate)
			{
				masterIds.SaveEntry(new Scalar(id));
			}

            this.AssociatedContext.SaveEntry("show-screenshot", new Scalar(this.ShowScreenshot.ToString()));
            // This key must stay exactly as written, because LoadObjectData reads the same string.
            this.AssociatedContext.SaveEntry("show-footnoes-on-screenshot", new Scalar(this.ShowFootnotesOnScreenshot.ToString()));
            this.AssociatedContext.SaveEntry("optimize-screenshot", new Scalar(this.OptimizeScreenshot.ToString()));
			this.AssociatedContext.SaveEntry("screenshot-section-header", new Scalar(this.ScreenshotHeaderText));
			this.AssociatedContext.SaveEntry("generate-object-report", new Scalar(this.GenerateObjectReport.ToString()));
			this.AssociatedContext.SaveEntry("object-report-path", new Scalar(this.ObjectReportPath));

			// The backing fields are passed as they stand, without the preparation their public
			// getters run.
			this.CommitAnnotationAndNotesPropertyNames(this._AnnotationPropertyNameSelectObjects, this._NotesPropertyNameSelectObjects);
		}

        protected override void OnLoadComplete(EventArgs e)
		{
            // Finish loading the field lists first, so the rename and removal below act on their
            // final contents.
            this.CompleteLoadAnnotationAndNotesPropertyNames(this._AnnotationPropertyNameSelectObjects, this._NotesPropertyNameSelectObjects);

            foreach (SelectObject selObject in this._AnnotationPropertyNameSelectObjects)
            {
                // Only the annotation list gets this rename. The comparison uses localized text,
                // so it matches entries in the current language only.
                if (selObject.TextValue == Quaratia.International.Local.GetString("Link"))
                    selObject.TextValue = Quaratia.International.Local.GetString("Interactions");
            }

            List<SelectObject> selObjectsToRemove = new List<SelectObject>();
            // Removals are collected first so that neither list changes while a foreach runs over
            // it.
            foreach(SelectObject selObject in _AnnotationPropertyNameSelectObjects)
            {
                if (selObject.TextValue == Quaratia.International.Local.GetString("Page/Master Id") ||
                    selObject.TextValue == Quaratia.International.Local.GetString("Object Id"))
                {
                    selObjectsToRemove.Add(selObject);
                }
            }

            foreach (SelectObject selObject in selObjectsToRemove)
            {
                this._AnnotationPropertyNameSelectObjects.Remove(selObject);
            }
            // Cleared so the same list can collect removals from the notes fields.
            selObjectsToRemove.Clear();

            foreach (SelectObject selObject in this._NotesPropertyNameSelectObjects)
            {
                if (selObject.TextValue == Quaratia.International.Local.GetString("Page/Master Id") ||
                    selObject.TextValue == Quaratia.International.Local.GetString("Object Id"))
                {
                    selObjectsToRemove.Add(selObject);
                }
            } 

            foreach (SelectObject selObject in selObjectsToRemove)
            {
                this._NotesPropertyNameSelectObjects.Remove(selObject);
            }
            
            // The base handler runs last, after both lists have been adjusted.
            base.OnLoadComplete(e);
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
		{
			// Base data loads first, in the same order CommitObjectData saved it.
			base.LoadObjectData();

			// Every key read this way must be present: a missing entry makes the Scalar cast null
			// and the Value access throw.
			this.GeneratePageReport = bool.Parse(((Scalar) this.AssociatedContext.GetEntry("generate-page-report")).Value.ToString());
			this.PageReportPath = (string) ((Scalar) this.AssociatedContext.GetEntry("page-report-path")).Value;
			this.GenerateAllPages = bool.Parse(((Scalar) this.AssociatedContext.GetEntry("generate-all-pages")).Value.ToString());

			OrderedList pageIds = (OrderedList)this.AssociatedContext.GetEntry("page-ids-to-generate");
            // Ids are appended to the current list, which the constructor leaves empty.
            foreach (Scalar idScalar in pageIds)
			{
				this._PageIdsToGenerate.Add((Guid) idScalar.Value);
			}

			this.OnlyGenerateUsedMasters = bool.Parse(((Scalar) this.AssociatedContext.GetEntry("only-generate-used-masters")).Value.ToString());
			this.GenerateAllMasters = bool.Parse(((Scalar)this.AssociatedContext.GetEntry("generate-all-masters")).Value.ToString());
            // This is the one option with a default on load: a missing entry yields true instead
            // of throwing.
            this.IncludeCustomWidgetMasters = this.AssociatedContext.GetEntry("include-custom-widget-masters") == null ? true : bool.Parse(((Scalar)this.AssociatedContext.GetEntry("include-custom-widget-masters")).Value.ToString());

			OrderedList masterIds = (OrderedList)this.AssociatedContext.GetEntry("master-ids-to-generate");
            foreach (Scalar idScalar in masterIds)
			{
				// Appends to the list created in InitializeAutoProps, keeping the saved order.
				this._MasterIdsToGenerate.Add((Guid)idScalar.Value);
			}

            this.ShowScreenshot = bool.Parse(((Scalar)this.AssociatedContext.GetEntry("show-screenshot")).Value.ToString());
            this.ShowFootnotesOnScreenshot = bool.Parse(((Scalar) this.AssociatedContext.GetEntry("show-footnoes-on-screenshot")).Value.ToString());
            this.OptimizeScreenshot = bool.Parse(((Scalar) this.AssociatedContext.GetEntry("optimize-screenshot")).Value.ToString());
			this.ScreenshotHeaderText = (string) ((Scalar) this.AssociatedContext.GetEntry("screenshot-section-header")).Value;
			this.GenerateObjectReport = bool.Parse(((Scalar) this.AssociatedContext.GetEntry("generate-object-report")).Value.ToString());
			this.ObjectReportPath = (string) ((Scalar) this.AssociatedContext.GetEntry("object-report-path")).Value;

			// The field lists load last; OnLoadComplete later finishes and adjusts them.
			this.LoadAnnotationAndNotesPropertyNames();
		}
    }
}
