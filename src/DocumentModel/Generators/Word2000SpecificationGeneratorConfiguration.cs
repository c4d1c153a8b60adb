/*
 * Holds the Word style names and three working files (preface, postscript, template) for a
 * specification generator, and moves them between disk and the persistence context. Style names
 * start from localized defaults and are stored as string scalars under fixed keys. The files live
 * in a per-object folder under the running instance's temporary path, named by UniqueIdentifier.
 * CommitObjectData copies whichever files exist into binary entries, and LoadObjectData writes
 * entries back to those paths, deleting a stale preface or postscript and rebuilding the default
 * template when their entries are absent.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using Quaratia.DocumentModel.Saving;
using Quaratia.International;

namespace Quaratia.DocumentModel.Generators
{
	internal class Word2000SpecificationGeneratorConfiguration : SpecificationGeneratorConfiguration
	{
		#region Constructors

		/// <summary>
		/// A new configuration copies the default template at once, so TemplateDocPath exists
		/// before the first commit.
		/// </summary>
		public Word2000SpecificationGeneratorConfiguration(PersistableDocument parentDocument)
			: base(parentDocument)
		{
			//We need to initialize the template file.
			CreateTemplateFile();
		}

		/// <summary>
		/// Creates no template file; LoadObjectData writes one, either from the stored entry or
		/// from the default copy.
		/// </summary>
		public Word2000SpecificationGeneratorConfiguration(Guid id, Guid packageId)
			: base(id, packageId)
		{
		}

		#endregion

		#region Properties

		[ComVisible(true)]
		public string TOCHeadingStyle
		{
			[ComVisible(true)]
			get
			{
				return _TOCHeadingStyle;
			}
			[ComVisible(true)]
			set
			{
				_TOCHeadingStyle = value;
			}
		}

		[ComVisible(true)]
		public string Heading1Style
		{
			[ComVisible(true)]
			get
			{
				return _Heading1Style;
			}
			[ComVisible(true)]
			set
			{
				_Heading1Style = value;
			}
		}

		[ComVisible(true)]
		public string Heading2Style
		{
			[ComVisible(true)]
			get
			{
				return _Heading2Style;
			}
			[ComVisible(true)]
			set
			{
				_Heading2Style = value;
			}
		}

		[ComVisible(true)]
		public string Heading3Style
		{
			[ComVisible(true)]
			get
			{
				return _Heading3Style;
			}
			[ComVisible(true)]
			set
			{
				_Heading3Style = value;
			}
		}

		[ComVisible(true)]
		public string Heading4Style
		{
			[ComVisible(true)]
			get
			{
				return _Heading4Style;
			}
			[ComVisible(true)]
			set
			{
				_Heading4Style = value;
			}
		}

		[ComVisible(true)]
		public string TableColumnHeaderStyle
		{
			[ComVisible(true)]
			get
			{
				return _TableColumnHeaderStyle;
			}
			[ComVisible(true)]
			set
			{
				_TableColumnHeaderStyle = value;
			}
		}

		[ComVisible(true)]
		public string TableCellTextStyle
		{
			[ComVisible(true)]
			get
			{
				return _TableCellTextStyle;
			}
			[ComVisible(true)]
			set
			{
				_TableCellTextStyle = value;
			}
		}

		
		[ComVisible(true)]
		public string HeadingBasicStyle
		{
			[ComVisible(true)]
			get
			{
				return _HeadingBasicStyle;
			}
			[ComVisible(true)]
			set
			{
				_HeadingBasicStyle = value;
			}
		}

		[ComVisible(true)]
		public string NormalStyle
		{
			[ComVisible(true)]
			get
			{
				return _NormalStyle;
			}
			[ComVisible(true)]
			set
			{
				_NormalStyle = value;
			}
		}

		/// <summary>
		/// Built on every read, not stored: with temp path "&lt;temp&gt;" and identifier
		/// "&lt;id&gt;" this gives "&lt;temp&gt;/&lt;id&gt;/PrefaceDoc.doc", so each configuration
		/// object has its own folder.
		/// </summary>
		[ComVisible(true)]
		public string PrefaceDocPath
		{
			[ComVisible(true)]
			get
			{
				return Quaratia.Platform.AxPlatform.PlatformServices.ApplicationFiles.RunningInstanceTemporaryPath + "/" + UniqueIdentifier.ToString() + "/PrefaceDoc.doc";
			}
		}

		[ComVisible(true)]
		public string PostscriptDocPath
		{
			[ComVisible(true)]
			get
			{
				return Quaratia.Platform.AxPlatform.PlatformServices.ApplicationFiles.RunningInstanceTemporaryPath + "/" + UniqueIdentifier.ToString() + "/PostscriptDoc.doc";
			}
		}

		[ComVisible(true)]
		public string TemplateDocPath
		{
			[ComVisible(true)]
			get
			{
				return Quaratia.Platform.AxPlatform.PlatformServices.ApplicationFiles.RunningInstanceTemporaryPath + "/" + UniqueIdentifier.ToString() + "/QuaratiaTemplate.dot";
			}
		}

		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get
			{
				return "Quaratia:Word2000SpecificationGeneratorConfiguration";
			}
		}

		#endregion

		#region Private/protected properties

		/// <summary>
		/// Defaults are looked up through Local.GetString when the object is built, so a new object
		/// gets names in the current language; LoadObjectData replaces them when stored entries
		/// exist.
		/// </summary>
		private string _TOCHeadingStyle = Local.GetString("QuaratiaTOCHeading");
		private string _Heading1Style = Local.GetString("QuaratiaHeading1");
		private string _Heading2Style = Local.GetString("QuaratiaHeading2");
		private string _Heading3Style = Local.GetString("QuaratiaHeading3");
		private string _Heading4Style = Local.GetString("QuaratiaHeading4");
		private string _TableColumnHeaderStyle = Local.GetString("QuaratiaTableColumnHeader");
		private string _TableCellTextStyle = Local.GetString("QuaratiaTableCellText");
		private string _HeadingBasicStyle = Local.GetString("QuaratiaHeadingBasic");
		private string _NormalStyle = Local.GetString("Normal");

		#endregion

		#region Methods

		[ComVisible(true)]
        public override void CommitObjectData()
		{
			// Base data is saved first, then the nine style names under their keys, then the
			// files.
			base.CommitObjectData();
			AssociatedContext.SaveEntry("toc-style", new Scalar(_TOCHeadingStyle));
			AssociatedContext.SaveEntry("heading1-style", new Scalar(_Heading1Style));
			AssociatedContext.SaveEntry("heading2-style", new Scalar(_Heading2Style));
			AssociatedContext.SaveEntry("heading3-style", new Scalar(_Heading3Style));
			AssociatedContext.SaveEntry("heading4-style", new Scalar(_Heading4Style));
			AssociatedContext.SaveEntry("table-column-header-style", new Scalar(_TableColumnHeaderStyle));
			AssociatedContext.SaveEntry("table-cell-text-style", new Scalar(_TableCellTextStyle));
			AssociatedContext.SaveEntry("heading-basic-style", new Scalar(_HeadingBasicStyle));
			AssociatedContext.SaveEntry("normal-style", new Scalar(_NormalStyle));
            
			//Save the preface file.
			if (File.Exists(PrefaceDocPath))
			{
				// The whole file is read into a byte array and copied into a MemoryStream, so the
				// saved entry holds an in-memory copy, not the file stream.
				FileStream fs = File.OpenRead(PrefaceDocPath);
				byte[] bytes = new byte[fs.Length];
				fs.Read(bytes, 0, (int)fs.Length);
				// After Write the stream's position sits at its end; LoadObjectData seeks back to
				// 0 before reading it.
				MemoryStream ms = new MemoryStream();
				ms.Write(bytes, 0, bytes.Length);
				AssociatedContext.SaveEntry("preface", new BinaryData(ms));
				// Closing after SaveEntry does not affect the entry, which already holds the
				// memory copy.
				fs.Flush();
				fs.Close();
			}

			//Save the postscript file.
			if (File.Exists(PostscriptDocPath))
			{
				// Same copy-into-memory pattern as the preface, stored under "postscript".
				FileStream fs = File.OpenRead(PostscriptDocPath);
				byte[] bytes = new byte[fs.Length];
				fs.Read(bytes, 0, (int)fs.Length);
				MemoryStream ms = new MemoryStream();
				ms.Write(bytes, 0, bytes.Length);
				AssociatedContext.SaveEntry("postscript", new BinaryData(ms));
                fs.Flush();
                fs.Close();

			}

			//Save the template file.
			if (File.Exists(TemplateDocPath))
			{
				// Same pattern again, stored under "template".
				FileStream fs = File.OpenRead(TemplateDocPath);
				byte[] bytes = new byte[fs.Length];
				fs.Read(bytes, 0, (int)fs.Length);
				MemoryStream ms = new MemoryStream();
				ms.Write(bytes, 0, bytes.Length);
				AssociatedContext.SaveEntry("template", new BinaryData(ms));
                fs.Flush();
                fs.Close();
			}
		}

		[ComVisible(true)]
        public override void LoadObjectData()
		{
			base.LoadObjectData();
			// The presence of "toc-style" is taken to mean all nine style entries exist; if it is
			// absent the styles keep their current values, the localized defaults on a fresh
			// object.
			if (AssociatedContext.GetEntry("toc-style") != null)
			{
				_TOCHeadingStyle = (string)((Scalar)(object)AssociatedContext.GetEntry("toc-style")).Value;
				// Each entry is cast to Scalar and its Value to string, so an entry of another
				// type throws here.
				_Heading1Style = (string)((Scalar)(object)AssociatedContext.GetEntry("heading1-style")).Value;
				_Heading2Style = (string)((Scalar)(object)AssociatedContext.GetEntry("heading2-style")).Value;
				_Heading3Style = (string)((Scalar)(object)AssociatedContext.GetEntry("heading3-style")).Value;
				_Heading4Style = (string)((Scalar)(object)AssociatedContext.GetEntry("heading4-style")).Value;
				_TableColumnHeaderStyle = (string)((Scalar)(object)AssociatedContext.GetEntry("table-column-header-style")).Value;
				_TableCellTextStyle = (string)((Scalar)(object)AssociatedContext.GetEntry("table-cell-text-style")).Value;
				_HeadingBasicStyle = (string)((Scalar)(object)AssociatedContext.GetEntry("heading-basic-style")).Value;
				_NormalStyle = (string)((Scalar)(object)AssociatedContext.GetEntry("normal-style")).Value;
			}

			// A stored file overwrites whatever is at its path, since File.Create truncates an
			// existing file.
			if (AssociatedContext.GetEntry("preface") != null)
			{
				Stream ms = ((BinaryData)(object)AssociatedContext.GetEntry("preface")).Data;
				// Rewinds first because the stream may be left at its end, as after the Write in
				// CommitObjectData.
				ms.Seek(0, SeekOrigin.Begin);
				// The per-object folder may not exist yet in a fresh instance's temporary path.
				CreateDirectoryForFile(PrefaceDocPath);
				FileStream file = File.Create(PrefaceDocPath);
				byte[] bytes = new byte[ms.Length];
				ms.Read(bytes, 0, (int)ms.Length);
				file.Write(bytes, 0, bytes.Length);
				file.Flush();
				file.Close();
			}
			else
			{
				// Deleting a leftover preface keeps the next commit from saving it back into a
				// document that has none.
				if (File.Exists(PrefaceDocPath))
					File.Delete(PrefaceDocPath);
			}
			if (AssociatedContext.GetEntry("postscript") != null)
			{
				Stream ms = ((BinaryData)(object)AssociatedContext.GetEntry("postscript")).Data;
				ms.Seek(0, SeekOrigin.Begin);
				CreateDirectoryForFile(PostscriptDocPath);
				FileStream file = File.Create(PostscriptDocPath);
				byte[] bytes = new byte[ms.Length];
				ms.Read(bytes, 0, (int)ms.Length);
				file.Write(bytes, 0, bytes.Length);
				file.Flush();
				file.Close();
			}
			else
			{
				if (File.Exists(PostscriptDocPath))
					File.Delete(PostscriptDocPath);
			}
			// Unlike preface and postscript, an absent template is not deleted but replaced by the
			// default copy.
			if (AssociatedContext.GetEntry("template") != null)
			{
				Stream ms = ((BinaryData)(object)AssociatedContext.GetEntry("template")).Data;
				ms.Seek(0, SeekOrigin.Begin);
				CreateDirectoryForFile(TemplateDocPath);
				FileStream file = File.Create(TemplateDocPath);
				byte[] bytes = new byte[ms.Length];
				ms.Read(bytes, 0, (int)ms.Length);
				file.Write(bytes, 0, bytes.Length);
				file.Flush();
				file.Close();
			}
			else
			{
				//Create the default template.
				CreateTemplateFile();
			}
		}

		/// <summary>
		/// Copies the shipped QuaratiaTemplate.dot from the startup folder over the per-object
		/// template; the true argument lets it overwrite an existing file, and File.Copy throws if
		/// the source is missing.
		/// </summary>
		[ComVisible(true)]
        public void CreateTemplateFile()
        {
			CreateDirectoryForFile(TemplateDocPath);
            File.Copy(Quaratia.Platform.AxPlatform.ApplicationFiles.StartupPath + "/QuaratiaTemplate.dot", TemplateDocPath, true);
        }

        /// <summary>
        /// Makes sure the folder of a "/"-separated path exists; Directory.CreateDirectory also
        /// creates any missing parent folders.
        /// </summary>
        private void CreateDirectoryForFile(string filename)
        {
			// Cuts at the last "/", e.g. "<temp>/<id>/QuaratiaTemplate.dot" gives "<temp>/<id>". A
			// name without "/" makes LastIndexOf return -1, and Substring then throws.
			string path = filename.Substring(0, filename.LastIndexOf("/"));
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
        }

		#endregion
	}
}
