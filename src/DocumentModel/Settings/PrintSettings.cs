/*
 * Stores a document's page setup (margins, paper size, paper source, orientation and scaling) and
 * saves it as flat named scalar entries in the associated context. The page setup is held in three
 * nested holder objects plus three simple properties. CommitObjectData breaks the nested holders
 * into thirteen separate entries, and LoadObjectData reads the same thirteen keys back and builds
 * fresh holders from them. An instance created with only an id has no holders until LoadObjectData
 * runs, so for that path the context must hold every key before the instance is used.
 */
using System;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Settings
{
    public class PrintSettings : PersistableObject
    {
        /// <summary>
        /// Each constant is the entry name for one stored value, and both CommitObjectData and
        /// LoadObjectData use it. Renaming one changes the stored name on both sides at once, so
        /// the two methods stay matched.
        /// </summary>
        const string marginLeft = "margin-left";
        const string marginRight = "margin-right";
        const string marginTop = "margin-top";
        const string marginBottom = "margin-bottom";
        const string paperKind = "paper-kind";
        const string paperHeight = "paper-height";
        const string paperWidth = "paper-width";
        const string paperName = "paper-name";
        const string paperSource = "paper-source";
        const string paperSourceName = "paper-source-name";
        const string landscape = "landscape";
        const string scalePercentage = "scale-percentage";
        const string scaleType = "scale-type";

        /// <summary>
        /// Gets or sets the margins.
        /// </summary>
        /// <value>The margins.</value>
        [System.Runtime.InteropServices.ComVisible(true)]
        public PrintSettings.AxMargins Margins
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get;
            [System.Runtime.InteropServices.ComVisible(true)]
            set;
        }
        /// <summary>
        /// Gets or sets the size of the paper.
        /// </summary>
        /// <value>The size of the paper.</value>
        [System.Runtime.InteropServices.ComVisible(true)]
        public PrintSettings.AxPaperSize PaperSize
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get;
            [System.Runtime.InteropServices.ComVisible(true)]
            set;
        }
        /// <summary>
        /// Gets or sets the source of the paper.
        /// </summary>
        /// <value>The source of the paper.</value>
        [System.Runtime.InteropServices.ComVisible(true)]
        public PrintSettings.AxPaperSource PaperSource
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get;
            [System.Runtime.InteropServices.ComVisible(true)]
            set;
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is landscape.
        /// </summary>
        /// <value><c>true</c> if this instance is landscape; otherwise, <c>false</c>.</value>
        [System.Runtime.InteropServices.ComVisible(true)]
        public Boolean Landscape
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get;
            [System.Runtime.InteropServices.ComVisible(true)]
            set;
        }
        /// <summary>
        /// Gets or sets the type of the scale.
        /// </summary>
        /// <value>The type of the scale.</value>
        [System.Runtime.InteropServices.ComVisible(true)]
        public PrintScaleType ScaleType
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get;
            [System.Runtime.InteropServices.ComVisible(true)]
            set;
        }
        /// <summary>
        /// Gets or sets the scale percentage.
        /// </summary>
        /// <value>The scale percentage.</value>
        [System.Runtime.InteropServices.ComVisible(true)]
        public int ScalePercentage
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get;
            [System.Runtime.InteropServices.ComVisible(true)]
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintSettings"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public PrintSettings (PackageObject owner) : base(owner)
        {
            // Defaults are zero margins, zero paper sizes with empty names, portrait, and full size
            // at 100 percent. The id constructor sets none of these, so Margins, PaperSize and
            // PaperSource stay null until LoadObjectData runs. An instance built that way must be
            // loaded before it is committed.
            Margins = new PrintSettings.AxMargins();
            // The paper and source names start as empty strings rather than null, so a freshly
            // built instance commits a string value for both name entries.
            PaperSize = new PrintSettings.AxPaperSize() { PaperName = "" };
            PaperSource = new PrintSettings.AxPaperSource() { SourceName = "" };
            Landscape = false;
            ScaleType = PrintScaleType.FullSize;
            ScalePercentage = 100;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PrintSettings"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="id">The id.</param>
        public PrintSettings(PackageObject owner, System.Guid id)
            : base(owner, id) { }

        #region Commit/Load Related Methods
        /// <summary>
        /// Commits the type of the object data. Use this function to save any custom data that this object should
        /// persist.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override void CommitObjectData() {
            // The margins are written as four separate entries instead of one nested object. Every
            // nested value becomes its own Scalar under its own key.
            AssociatedContext.SaveEntry(marginLeft, new Scalar(Margins.Left));
            AssociatedContext.SaveEntry(marginRight, new Scalar(Margins.Right));
            AssociatedContext.SaveEntry(marginTop, new Scalar(Margins.Top));
            AssociatedContext.SaveEntry(marginBottom, new Scalar(Margins.Bottom));
            // RawKind is stored as a plain int, so any numeric code kept there round-trips
            // unchanged with no check or mapping.
            AssociatedContext.SaveEntry(paperKind, new Scalar(PaperSize.RawKind));
            AssociatedContext.SaveEntry(paperHeight, new Scalar(PaperSize.Height));
            AssociatedContext.SaveEntry(paperWidth, new Scalar(PaperSize.Width));
            AssociatedContext.SaveEntry(paperName, new Scalar(PaperSize.PaperName));
            // The paper source is saved as its raw integer kind plus its display name. These are
            // the two fields that AxPaperSource holds.
            AssociatedContext.SaveEntry(paperSource, new Scalar(PaperSource.RawKind));
            AssociatedContext.SaveEntry(paperSourceName, new Scalar(PaperSource.SourceName));
            AssociatedContext.SaveEntry(landscape, new Scalar(Landscape));
            AssociatedContext.SaveEntry(scalePercentage, new Scalar(ScalePercentage));
            // The enum is cast to Int32 so its integer value is what gets stored. LoadObjectData
            // turns that integer back into PrintScaleType.
            AssociatedContext.SaveEntry(scaleType, new Scalar((Int32)ScaleType));
        }
        /// <summary>
        /// Every lookup goes by key, so the order of reads here does not have to match the order of
        /// writes in CommitObjectData. For example, paper kind is written before height but read
        /// after it. Each cast unboxes Scalar.Value, so the stored object must have exactly the
        /// type named in the cast.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override void LoadObjectData() {
            // The old margins object is not changed. A new one is assigned, so any reference to
            // the previous AxMargins taken before loading keeps its old values.
            this.Margins = new PrintSettings.AxMargins() {
                Left = (Int32)((Scalar)AssociatedContext.GetEntry(marginLeft)).Value,
                Right = (Int32)((Scalar)AssociatedContext.GetEntry(marginRight)).Value,
                Top = (Int32)((Scalar)AssociatedContext.GetEntry(marginTop)).Value,
                Bottom = (Int32)((Scalar)AssociatedContext.GetEntry(marginBottom)).Value
            };

            // The paper size is rebuilt from four entries, including the raw kind code and the
            // name that the constructor defaults to an empty string.
            this.PaperSize = new PrintSettings.AxPaperSize() {
                Height = (Int32)((Scalar)AssociatedContext.GetEntry(paperHeight)).Value,
                Width = (Int32)((Scalar)AssociatedContext.GetEntry(paperWidth)).Value,
                RawKind = (Int32)((Scalar)AssociatedContext.GetEntry(paperKind)).Value,
                PaperName = (String)((Scalar)AssociatedContext.GetEntry(paperName)).Value
            };

            // Like the margins, the paper source is replaced by a new object made from its two
            // stored entries.
            this.PaperSource = new PrintSettings.AxPaperSource() {
                RawKind = (Int32)((Scalar)AssociatedContext.GetEntry(paperSource)).Value,
                SourceName = (String)((Scalar)AssociatedContext.GetEntry(paperSourceName)).Value
            };

            // The orientation is read back as a boxed Boolean. True means landscape, matching the
            // false default that means portrait.
            Landscape = (Boolean)((Scalar)AssociatedContext.GetEntry(landscape)).Value;
            // No range check is applied to the percentage, so whatever integer was committed, 100
            // by default, comes back as it is.
            ScalePercentage = (Int32)((Scalar)AssociatedContext.GetEntry(scalePercentage)).Value;
            // The stored integer is cast straight to PrintScaleType. An integer with no named
            // member still produces that enum value rather than failing.
            ScaleType = (PrintScaleType)((Scalar)AssociatedContext.GetEntry(scaleType)).Value;
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Gets the name of the type.
        /// </summary>
        /// <value>The name of the type.</value>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override string TypeName { [System.Runtime.InteropServices.ComVisible(true)] get { return "Quaratia:PrintSettings"; } }
        #endregion
        #region Nested Classes
        /// <summary>
        /// Holds four integer margins with no validation, so negative or zero values are kept and
        /// committed as given.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public class AxMargins {
            [System.Runtime.InteropServices.ComVisible(true)]
            public int Left {
                [System.Runtime.InteropServices.ComVisible(true)]
                get;
                [System.Runtime.InteropServices.ComVisible(true)]
                set;
            }
            [System.Runtime.InteropServices.ComVisible(true)]
            public int Right {
                [System.Runtime.InteropServices.ComVisible(true)]
                get;
                [System.Runtime.InteropServices.ComVisible(true)]
                set;
            }
            [System.Runtime.InteropServices.ComVisible(true)]
            public int Top {
                [System.Runtime.InteropServices.ComVisible(true)]
                get;
                [System.Runtime.InteropServices.ComVisible(true)]
                set;
            }
            [System.Runtime.InteropServices.ComVisible(true)]
            public int Bottom {
                [System.Runtime.InteropServices.ComVisible(true)]
                get;
                [System.Runtime.InteropServices.ComVisible(true)]
                set;
            }
        }
        /// <summary>
        /// Holds the paper height, width, raw kind code and display name as the four values
        /// committed for paper size.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public class AxPaperSize {
            [System.Runtime.InteropServices.ComVisible(true)]
            public int Height {
                [System.Runtime.InteropServices.ComVisible(true)]
                get;
                [System.Runtime.InteropServices.ComVisible(true)]
                set;
            }
            [System.Runtime.InteropServices.ComVisible(true)]
            public int Width { 
                [System.Runtime.InteropServices.ComVisible(true)]
                get;
                [System.Runtime.InteropServices.ComVisible(true)]
                set; }
            [System.Runtime.InteropServices.ComVisible(true)]
            public int RawKind { 
                [System.Runtime.InteropServices.ComVisible(true)]
                get;
                [System.Runtime.InteropServices.ComVisible(true)]
                set; }
            [System.Runtime.InteropServices.ComVisible(true)]
            public string PaperName {
                [System.Runtime.InteropServices.ComVisible(true)]
                get;
                [System.Runtime.InteropServices.ComVisible(true)]
                set;
            }
        }
        /// <summary>
        /// Pairs a raw paper-source code with its display name. Both are committed and loaded under
        /// separate keys.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public class AxPaperSource {
            [System.Runtime.InteropServices.ComVisible(true)]
            public int RawKind { 
                [System.Runtime.InteropServices.ComVisible(true)]
                get;
                [System.Runtime.InteropServices.ComVisible(true)]
                set; }
            [System.Runtime.InteropServices.ComVisible(true)]
            public string SourceName { 
                [System.Runtime.InteropServices.ComVisible(true)]
                get;
                [System.Runtime.InteropServices.ComVisible(true)]
                set; }
        }

        #endregion
    }
}
