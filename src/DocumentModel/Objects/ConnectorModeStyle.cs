/*
 * Holds a reusable set of four connector appearance values: border fill, border width, line
 * pattern and line ends. InitializeConnector copies all four onto a connector. SetProps works the
 * other way, capturing values from a connector into the style, but only those named in the given
 * list. A style can thus be built up from selected properties and later applied to new connectors.
 */
namespace Quaratia.DocumentModel.Objects
{
    using Quaratia;
    using Quaratia.Constants;
    using Quaratia.Platform.Controls;
    using Quaratia.Platform.Drawing;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Core.CompilerServices;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Keeps and handles styles for connectors.
    /// </summary>
    internal class ConnectorModeStyle
    {
        [ComVisible(true)]
        public Fill BorderFill { [ComVisible(true)] get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public float BorderWidth { [ComVisible(true)] get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public ConnectorLineStyle LinePattern { [ComVisible(true)] get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public ArrowPair LineEnds { [ComVisible(true)] get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public void InitializeConnector(Connector connector)
        {
            // All four values are copied unconditionally. A property never captured stays at its
            // type's default, for example BorderWidth 0, and that default is still written onto
            // the connector.
            connector.BorderFill = this.BorderFill;
            connector.BorderWidth = this.BorderWidth;
            connector.LinePattern = this.LinePattern;
            connector.LineEnds = this.LineEnds;
        }

        /// <summary>
        /// Applies properties of the connector to the style
        /// </summary>
        [ComVisible(true)]
        public void SetProps(Connector connector, IEnumerable<StyleDefinitions> list)
        {
            //Sets only selected in the list properties
            if (Quaratia.Linq.Enumerable.Contains<StyleDefinitions>(list, StyleDefinitions.BORDER_FILL))
                this.BorderFill = connector.BorderFill;

            // Each check is independent, so an empty list leaves the style unchanged and a
            // duplicate entry has no extra effect.
            if (Quaratia.Linq.Enumerable.Contains<StyleDefinitions>(list, StyleDefinitions.BORDER_WIDTH))
                this.BorderWidth = connector.BorderWidth;

            if (Quaratia.Linq.Enumerable.Contains<StyleDefinitions>(list, StyleDefinitions.LINE_PATTERN))
                this.LinePattern = connector.LinePattern;

            if (Quaratia.Linq.Enumerable.Contains<StyleDefinitions>(list, StyleDefinitions.LINE_ENDS))
                this.LineEnds = connector.LineEnds;
        }

        public ConnectorModeStyle()
        {
        }
    }
}
