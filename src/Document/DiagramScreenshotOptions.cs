/*
 * Holds the settings for rendering a diagram to a screenshot: an optional capture region, a
 * scaling choice, and flags for footnotes and whitespace trimming. Each setter stores its value
 * and raises a matching flag, so readers check the flag before trusting the value. SetScale and
 * ScaleTo clear each other's flag, so only the scaling mode called last is active.
 */
namespace Quaratia.Document
    {
    // Contains options (or other state information) necessary to render a diagram out to a screenshot
    class DiagramScreenshotOptions
        {
        private bool _IsCaptureRegionSet, _IsScaleSet, _IsScaleToSet;
        /// <summary>
        /// Stays 1 until SetScale is called; since it is never reset, callers should consult
        /// IsScaleSet rather than compare against 1.
        /// </summary>
        private float _Scale = 1f;
        private RPRectangle _SourceRectangle;
        private RPRectangle _ScaleToRectangle;
        /// <summary>
        /// Footnotes are shown unless a caller turns them off, while whitespace trimming starts
        /// off.
        /// </summary>
        private bool _ShowFootnotes = true;
        private bool _TrimWhitespace;

        public DiagramScreenshotOptions()
            {
            }

        public void SetCaptureRegion(RPRectangle rect)
            {
            // Nothing clears this flag, so once a region is set the options always report one.
            _IsCaptureRegionSet = true;
            _SourceRectangle = rect;
            }

        internal bool IsCaptureRegionSet
            {
            get { return _IsCaptureRegionSet; }
            }

        public void SetScale(float scale)
            {
            _Scale = scale;
            _IsScaleSet = true;
            // For example, ScaleTo(r) then SetScale(2) leaves IsScaleSet true and IsScaleToSet
            // false, though ScaleToRectangle still returns r.
            _IsScaleToSet = false;
            }

        internal bool IsScaleSet
            {
            get { return _IsScaleSet; }
            }

        internal float Scale
            {
            get { return _Scale; }
            }

        public void ScaleTo(RPRectangle rect)
            {
            _ScaleToRectangle = rect;
            _IsScaleToSet = true;
            _IsScaleSet = false;
            }

        internal bool IsScaleToSet
            {
            get { return _IsScaleToSet; }
            }

        internal RPRectangle ScaleToRectangle
            {
            get { return _ScaleToRectangle; }
            }

        public bool ShowFootnotes
            {
            get { return _ShowFootnotes; }
            set { _ShowFootnotes = value; }
            }

        public bool TrimWhitespace
            {
            get { return _TrimWhitespace; }
            set { _TrimWhitespace = value; }
            }
        }
    }
