/*
 * Gathers the default and custom widget styles a pre-6 page was saved with, so each legacy diagram
 * object can resync its own style against them. The constructor reads them either from a
 * separately loaded "stylesheet-cache" part (saved version 4.7 or later) or from the page's
 * "old-default-styles" and "old-custom-styles" lists. SyncMyStyle looks them up by legacy name and
 * type name. DoOnLoadComplete disposes them and nulls both lists, so it has to come after every
 * SyncMyStyle call; a later lookup would hit a null list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Saving.Packaging;
using Quaratia.DocumentModel.Objects;
using System.Runtime.InteropServices;
using Quaratia.Linq;
using System.Linq;

namespace Quaratia.DocumentModel.Saving
{
    public class LegacyPagePre6StylesLoader
    {
        private readonly StyleSheet _StyleSheet;
        private List<WidgetStyle> _TempDefaultStyles;
		private List<WidgetStyle> _TempCustomStyles;

        #region Constructor

		public LegacyPagePre6StylesLoader(ObjectPersistenceContext context)
        {
			// The saved version picks the storage format: from 4.7 on the page styles live in a
			// shared cache part instead of the page's own entries.
			if (context.PackageContext.SavedVersion >= new System.Version(4,7))
			{
				//Shared persistence context for Style Sheet
				MultiStore pkgStore = context.PackageContext.PackageStore;
				Stream stylesheetCacheStream = pkgStore.GetPart("stylesheet-cache");
				
				//Shared persistence context for Style Sheet.
				PackagePersistenceContext stylesheetContext = (PackagePersistenceContext)BinaryPersistenceIO.Load( stylesheetCacheStream, 96f );
				stylesheetContext.CreateObjects();

				StyleSheet sheet = (StyleSheet)stylesheetContext.RootObject;

				//Need to answer to all or loading body references will fail.
				sheet.SetParentDocument(context.PersistedObject.Owner.ParentDocument);

				//Load styles after creating enclosed references.
				PackagePersistenceContext.LoadAndProcessObjectReferences(stylesheetContext, false);

				// Loading has to finish before the sheet's style collections are copied out below.
				stylesheetContext.BeginLoad();
				stylesheetContext.FinishLoad();

				// These lists keep the styles that DoOnLoadComplete later disposes.
				_TempCustomStyles = sheet.CustomStyles.ToList();
				_TempDefaultStyles = sheet.DefaultStyles.Values.ToList();

				stylesheetCacheStream.Close();
			}
			else
			{
				#region Old Default Styles

				OrderedList oldDefaultStyles = (OrderedList)context.GetEntry("old-default-styles");
				_TempDefaultStyles = new List<WidgetStyle>();

				// A missing entry leaves the list empty rather than null, so later lookups just
				// find no match.
				if (oldDefaultStyles != null)
					foreach (ObjectReference styleref in oldDefaultStyles)
						_TempDefaultStyles.Add((WidgetStyle)styleref.ReferredObject);

				#endregion

				#region Old Custom Styles

				OrderedList oldCustomStyles = (OrderedList)context.GetEntry("old-custom-styles");

				_TempCustomStyles = new List<WidgetStyle>();
				if (oldCustomStyles != null)
					foreach (ObjectReference styleref in oldCustomStyles)
						_TempCustomStyles.Add((WidgetStyle)styleref.ReferredObject);

				#endregion
			}

            // The document's live stylesheet is the fallback when no saved default style matches a
            // type name.
            _StyleSheet = context.PersistedObject.ParentDocument.StyleSheet;
        }

        #endregion

        #region DoOnLoadComplete

        [ComVisible(true)]
		public void DoOnLoadComplete()
		{
			foreach (WidgetStyle customStyle in _TempCustomStyles)
				customStyle.Dispose();

			foreach (WidgetStyle defaultStyleEntry in _TempDefaultStyles)
				defaultStyleEntry.Dispose();

			_TempCustomStyles = null;
			_TempDefaultStyles = null;
		}

		/// <summary>
		/// Clears the base-style id while the chain syncs, so myStyle is compared only with the
		/// legacy custom style and the saved default, then restores the id. llcs is null when no
		/// custom style has that legacy name.
		/// </summary>
		internal void SyncMyStyle(WidgetStyle myStyle, string customStyleName, string typeName)
		{
			Guid baseStyleId = myStyle.BaseStyleProp.Value;
			myStyle.BaseStyleProp.Value = Guid.Empty;

			WidgetStyle llcs = GetCustomStyleFromLegacyName(customStyleName);
			WidgetStyle def = GetDefaultStyle(typeName);

			StyleChain< WidgetStyle > chain = new StyleChain< WidgetStyle >(myStyle, llcs, def);
			chain.SyncAll();

			myStyle.BaseStyleProp.Value = baseStyleId;
		}

		/// <summary>
		/// Linear search; the first style with an equal LegacyName wins, and null is returned when
		/// none matches.
		/// </summary>
		private WidgetStyle GetCustomStyleFromLegacyName(string name)
		{
			foreach (var customStyle in _TempCustomStyles)
			{
				if (customStyle.LegacyName == name)
				{
					return customStyle;
				}
			}

			return null;
		}
		
		/// <summary>
		/// Prefers a saved default whose Name matches, otherwise asks the document's current
		/// stylesheet.
		/// </summary>
		private WidgetStyle GetDefaultStyle(string name)
		{
			foreach (var defaultStyle in _TempDefaultStyles)
			{
				if (defaultStyle.Name == name)
				{
					return defaultStyle;
				}
			}
			
			return _StyleSheet.GetDefaultStyle(name);
		}
		
		#endregion
	}
}
