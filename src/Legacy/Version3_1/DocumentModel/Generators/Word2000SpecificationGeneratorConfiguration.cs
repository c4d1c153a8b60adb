using System;
using Quaratia.Legacy.Version3_1.DocumentModel;
using Quaratia.Legacy.Version3_1.DocumentModel.Generators;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace Quaratia.Legacy.Version3_1.DocumentModel.Generators
{
    /// <summary>
    /// This object is an external representation of a Word2000 specification generator object.
    /// It is created using an internal configuration and stores all external fields needed to generate the specification.
    /// It is also responsible for importing/exporting to/from a .quaratia5 file.
    /// </summary>
    internal class Word2000SpecificationGeneratorConfiguration : SpecificationGeneratorConfiguration
    {
        /// <summary>
        /// The default path for the preface document
        /// </summary>
        private string _PrefaceDocPath = ApplicationFiles.RunningInstanceTemporaryPath+"/PrefaceDoc.doc";

        /// <summary>
        /// The default path for the postscript document
        /// </summary>
        private string _PostscriptDocPath = ApplicationFiles.RunningInstanceTemporaryPath + "/PostscriptDoc.doc";

        /// <summary>
        /// The default path for the template document
        /// </summary>
        private string _TemplateDocPath = ApplicationFiles.RunningInstanceTemporaryPath + "/QuaratiaTemplate.dot";


        #region Constructors and Initializers
        public Word2000SpecificationGeneratorConfiguration(PersistableDocument parentDocument)
            : base(parentDocument)
        {
        }
        public Word2000SpecificationGeneratorConfiguration(PersistableDocument parentDocument, System.Guid id)
            : base(parentDocument, id)
        {
        }
        /// <summary>
        /// Gets the path of the preface document in the temporary folder.
        /// </summary>
        [ComVisible(true)]
        public string PrefaceDocPath
        {
            [ComVisible(true)]
            get { return _PrefaceDocPath; }
        }
        /// <summary>
        /// Gets the path of the postscript document in the temporary folder.
        /// </summary>
        [ComVisible(true)]
        public string PostscriptDocPath
        {
            [ComVisible(true)]
            get { return _PostscriptDocPath; }
        }
        /// <summary>
        /// Gets the path of the template document in the temporary folder.
        /// </summary>
        [ComVisible(true)]
        public string TemplateDocPath
        {
            [ComVisible(true)]
            get { return _TemplateDocPath; }
        }
        /// <summary>
        /// Overrides the parent's abstract property to return a string for the name of the data type.
        /// </summary>
        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:Word2000SpecificationGeneratorConfiguration"; }
        }
        #endregion        
        #region Serialization members
        /// <summary>
        /// Stores the preface, postscript and template documents, where they exist in the temporary folder,
        /// as binary entries of the associated context so they are saved in the .quaratia5 file.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            // The base class data is committed first, then the three optional file entries are
            // added to the same context.
            base.CommitObjectData();

            //If it exists then open up a file stream and read the preface document.
            //Then store this data in a memory stream and attach it to the context to be saved in the .quaratia5 file.
            if (File.Exists(_PrefaceDocPath))
            {
                // The whole file is read into memory in one call; a file larger than int range
                // would not fit the cast below.
                FileStream fileStream = File.OpenRead(_PrefaceDocPath);
                byte[] docBytes = new byte[fileStream.Length];
                fileStream.Read(docBytes, 0, (int)fileStream.Length);
                // The copy is left positioned at its end after writing; whatever reads BinaryData
                // must handle that position.
                MemoryStream storageStream = new MemoryStream();
                storageStream.Write(docBytes, 0, docBytes.Length);
                // The entry key "preface" must match the key LoadObjectData looks up, or the
                // document is lost on load.
                this.AssociatedContext.SaveEntry("preface", new BinaryData(storageStream, AssociatedContext.DocumentContext));
                fileStream.Close();
            }

            // A missing file simply adds no entry, which on load causes the temporary copy to be
            // deleted.
            if (File.Exists(_PostscriptDocPath))
            {
                FileStream fileStream = File.OpenRead(_PostscriptDocPath);
                byte[] docBytes = new byte[fileStream.Length];
                fileStream.Read(docBytes, 0, (int)fileStream.Length);
                MemoryStream storageStream = new MemoryStream();
                storageStream.Write(docBytes, 0, docBytes.Length);
                this.AssociatedContext.SaveEntry("postscript", new BinaryData(storageStream, AssociatedContext.DocumentContext));
                fileStream.Close();
            }

            // The template is stored here, but LoadObjectData never reads the "template" entry
            // back.
            if (File.Exists(_TemplateDocPath))
            {
                FileStream fileStream = File.OpenRead(_TemplateDocPath);
                byte[] docBytes = new byte[fileStream.Length];
                fileStream.Read(docBytes, 0, (int)fileStream.Length);
                MemoryStream storageStream = new MemoryStream();
                storageStream.Write(docBytes, 0, docBytes.Length);
                this.AssociatedContext.SaveEntry("template", new BinaryData(storageStream, AssociatedContext.DocumentContext));
                fileStream.Close();
            }
        }
        /// <summary>
        /// Loads the custom data for this object from a .quaratia5 file.
        /// The preface and postscript entries are written back to the temporary folder, or the
        /// temporary files are deleted when the entries are missing.
        /// The template is always copied from the application folder.
        /// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();

            // When a saved project has a preface, it overwrites any preface file left in the
            // temporary folder by an earlier project.
            if (this.AssociatedContext.GetEntry("preface")!=null)
            {
                Stream docStream = ((BinaryData)this.AssociatedContext.GetEntry("preface")).Data;
                FileStream fileStream = File.Create(_PrefaceDocPath);
                byte[] docBytes = new byte[docStream.Length];
                // A single Read is trusted to return the full length; the stream position is not
                // reset first.
                docStream.Read(docBytes, 0, (int)docStream.Length);
                fileStream.Write(docBytes, 0, docBytes.Length);
                fileStream.Close();
            }
            else if (File.Exists(_PrefaceDocPath))
            {
                File.Delete(_PrefaceDocPath);
            }

            // Same rule as the preface: write the saved postscript back, or delete any leftover
            // temporary copy.
            if (this.AssociatedContext.GetEntry("postscript") != null)
            {
                Stream docStream = ((BinaryData)this.AssociatedContext.GetEntry("postscript")).Data;
                FileStream fileStream = File.Create(_PostscriptDocPath);
                byte[] docBytes = new byte[docStream.Length];
                docStream.Read(docBytes, 0, (int)docStream.Length);
                fileStream.Write(docBytes, 0, docBytes.Length);
                fileStream.Close();
            }
            else if (File.Exists(_PostscriptDocPath))
            {
                File.Delete(_PostscriptDocPath);
            }

            // The template always comes from the application folder and replaces any existing
            // temporary copy, whatever the project saved.
            File.Copy(Application.StartupPath + "\\QuaratiaTemplate.dot", _TemplateDocPath, true);
        }
        #endregion
    }
}
