/*
 * Holds the alignment, trimming and flag choices for drawing text, with GenericDefault as a
 * ready-made starting value.
 */
using System;
namespace Quaratia.Platform.Drawing
{
    public class AxStringFormat
    {
        #region Public Methods

        public static AxStringFormat GenericDefault
        {
            get
            {
                // A new object is built on every read, so a caller may change the one it gets
                // without affecting what other callers receive.
                AxStringFormat stringFormat = new AxStringFormat();
                stringFormat.FormatFlags = 0;
                stringFormat.Alignment = AxStringAlignment.Near; ;
                stringFormat.LineAlignment = AxStringAlignment.Near; ;
                stringFormat.Trimming = AxStringTrimming.Word;
                return stringFormat;
            }
        }

        #endregion

        #region Public Properties

        public AxStringAlignment Alignment { get; set; }
        public AxStringFormatFlags FormatFlags { get; set; }
        public AxStringAlignment LineAlignment { get; set; }
        public AxStringTrimming Trimming { get; set; }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Empty, since this class holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
