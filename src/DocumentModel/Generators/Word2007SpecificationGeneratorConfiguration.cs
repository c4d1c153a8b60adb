/*
 * Holds the settings for a Word 2007 specification generator: a SpecOptions object plus three
 * temporary values for overriding where output goes. GenerateDestinationPath picks the output
 * path, using the temporary override path when TempGenerateUsingOverrideDestination is set and the
 * SpecOptions output file path otherwise. CommitObjectData and LoadObjectData persist only the
 * SpecOptions reference, under "spec-options", after the base data. The temporary fields are never
 * written, so a loaded object starts with them at false and "".
 */
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.SpecGen;
using System;

namespace Quaratia.DocumentModel.Generators
{
    //Used for the config of word document when Word Generation is overridden after the word doc is created the first time
    //all the Properites especially _TempGenerateUsingOverrideDestination should be treated as only a temporary storage last document generated. 
    internal class Word2007SpecificationGeneratorConfiguration : GeneratorConfiguration
    {
        private SpecOptions _Word2007SpecOptions;
        private bool _TempOverrideDestination = false;
        private string _TempOverrideDestinationPath = "";
        private bool _TempGenerateUsingOverrideDestination = false; 

		#region Constructors

		/// <summary>
        /// Constructor
        /// </summary>
        public Word2007SpecificationGeneratorConfiguration(PersistableDocument parentDocument)
            : base(parentDocument)
        {
            // The options object is created with this configuration passed in, so each new
            // configuration gets its own SpecOptions.
            Word2007SpecOptions = new SpecOptions(this);
        }

        /// <summary>
        /// This constructor leaves Word2007SpecOptions null until LoadObjectData assigns it.
        /// OutputDocxFilePath and GenerateDestinationPath dereference it, so they need the load to
        /// run first.
        /// </summary>
        public Word2007SpecificationGeneratorConfiguration(Guid id, Guid packageId)
            : base(id, packageId)
        {
        }

		#endregion

		#region Properties

        /// <summary>
        /// Returns or sets the associated specogen options.
        /// </summary>
        [ComVisible(true)]
        public SpecOptions Word2007SpecOptions
        {
            get
            {
                return _Word2007SpecOptions;
            }
            private set
            {
                _Word2007SpecOptions = value;
            }
        }


        [ComVisible(true)]
        public string OutputDocxFilePath
        {
            get { return Word2007SpecOptions.OutputDocxFilePath; }
        }


        [ComVisible(true)]
        public bool TempOverrideDestination
        {
            get { return _TempOverrideDestination; }
            set { _TempOverrideDestination = value; }
        }
        [ComVisible(true)]
        public string TempOverrideDestinationPath
        {
            get { return _TempOverrideDestinationPath; }
            set { _TempOverrideDestinationPath = value; }
        }
        [ComVisible(true)]
        public bool TempGenerateUsingOverrideDestination
        {
            get { return _TempGenerateUsingOverrideDestination; }
            set { _TempGenerateUsingOverrideDestination = value; }
        }
        [ComVisible(true)]
        public string GenerateDestinationPath
        {
            get
            {
                string retPath = "";
                // With the flag true and TempOverrideDestinationPath "out.docx", the result is
                // "out.docx" whatever SpecOptions holds. With the flag false, the SpecOptions path
                // is returned even if an override path is set.
                if (TempGenerateUsingOverrideDestination)
                {
                    retPath = TempOverrideDestinationPath;
                }
                else
                {
                    retPath = Word2007SpecOptions.OutputDocxFilePath;
                }
                return retPath;
            }
        }

		/// <summary>
		/// Returns type name of this object.
		/// </summary>
		[ComVisible(true)]
        public override string TypeName
        {
            get { return "Quaratia:Word2007SpecificationGeneratorConfiguration"; }
        }


		#endregion

		#region Commit and Load

		[ComVisible(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            // The options are saved as an object reference rather than inline, and only after the
            // base entries.
            AssociatedContext.SaveEntry("spec-options", new InternalObjectReference(Word2007SpecOptions));
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            // The "spec-options" entry must be an ObjectReference whose referred object is a
            // SpecOptions, or the casts throw InvalidCastException.
            Word2007SpecOptions = (SpecOptions)((ObjectReference)AssociatedContext.GetEntry("spec-options")).ReferredObject;
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
        }
        #endregion
    }
}
