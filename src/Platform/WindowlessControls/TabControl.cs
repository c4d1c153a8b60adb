/*
 * Provides click event data and a tabbed panel built on a two-row grid. The first row holds a
 * centred or aligned strip of SimpleButton tabs; the second row shows the page whose index matches
 * the selected tab. Only the selected page is a child of the grid: changing SelectedIndex removes
 * the old page and adds the new one, so tab i and page i must stay aligned. Tabs or ImageTabs
 * rebuild the buttons. A click maps the button's position in the group to SelectedIndex. Pages
 * must be set with enough entries for the current index.
 */
using System;
using System.Collections.Generic;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Theme;
using Quaratia.Linq;
using System.Linq;

namespace Quaratia.Platform.WindowlessControls {
    /// <summary>
    /// Keeps both the press and release positions and the button; properties are fixed after
    /// construction.
    /// </summary>
    class ClickEventArgs : EventArgs {
        public ClickEventArgs(AxPointF mouseDownLoc, AxPointF mouseUpLoc, AxMouseButtons button) {
            MouseDownLocation = mouseDownLoc;
            MouseUpLocation = mouseUpLoc;
            Button = button;
        }
        public AxPointF MouseDownLocation { get; private set; }
        public AxPointF MouseUpLocation { get; private set; }
        public AxMouseButtons Button { get; private set; }
    }

    class TabLayoutPanel : GridLayoutPanel {
        #region Members
        /// <summary>
        /// Position of a button in this group is the tab index and matches the page at the same
        /// index in _Pages.
        /// </summary>
        private readonly SimpleButtonGroup _Tabs;
        /// <summary>
        /// Added to the grid without a ROW attached property, while pages are given ROW 1.
        /// </summary>
        private readonly AlignPadLayoutPanel _TabsContainer;
        /// <summary>
        /// Holds every page, but only the page at SelectedIndex is added to the grid.
        /// </summary>
        private List<WindowlessControl> _Pages;
        /// <summary>
        /// Read by index in SetToolTip; a tab with no entry at its index gets no tooltip.
        /// </summary>
        private List<string> _TabToolTips;
        #endregion
        #region Constructor
        public TabLayoutPanel()
            : base() {
            _Tabs = new SimpleButtonGroup {
                ControlSize = ControlSize.Regular,
                Vertical = false
            };
            _TabsContainer = new AlignPadLayoutPanel {
                HorizontalAlignment = PlatformTheme.Current.TabControlsAlignment,
                VerticalAlignment = LayoutAlignment.Fit
            };
            _Pages = new List<WindowlessControl>();
            // Builds two rows, the first given a GridSize and the second a default, with one
            // column.
            AddRow(new GridSize());
            AddRow();
            AddColumn();
            AddControl(_TabsContainer);
            _TabToolTips = new List<string>();
            // Show time 0 and the theme's default duration are copied onto each tab when
            // SetToolTip runs.
            TabToolTipShowTime = 0;
            TabToolTipDuration = AxPlatform.Theme.ToolTipDefaultDuration;
            _TabsContainer.Paint += TabsContainer_Paint;
        }
        public override void Dispose() {
            base.Dispose();
            // Pages other than the selected one are not children of the grid, so they are disposed
            // here explicitly.
            foreach (var page in Pages.Where(page => page != SelectedPage)) {
                page.Dispose();
            }
            _Pages.Clear();
            GarbageCollection.AxGC.SuppressFinalize(this);
        }
        void TabsContainer_Paint(object sender, PaintEventArgs e) {
            IGraphics g = e.Graphics;
            // Draws three one-pixel lines from x 0 to the container's Right, going lighter
            // downward; with Height 20 they fall at y 10, 11 and 12.
            float lineY = _TabsContainer.Height / 2f;
            float lineRight = _TabsContainer.Right;
            g.DrawLine(new AxPen(AxColor.FromArgb(150, 150, 150)), 0, lineY, lineRight, lineY);
            g.DrawLine(new AxPen(AxColor.FromArgb(200, 200, 200)), 0, lineY + 1, lineRight, lineY + 1);
            g.DrawLine(new AxPen(AxColor.FromArgb(230, 230, 230)), 0, lineY + 2, lineRight, lineY + 2);
        }
        #endregion
        #region Overrides
        public ControlSize ControlSize {
            // Write-only; forwards the size to the button group.
            set { _Tabs.ControlSize = value; }
        }
        public IEnumerable<string> Tabs {
            get { foreach (SimpleButton tab in _Tabs) { yield return tab.Text; } }
            set {
                _Tabs.SuspendLayout();
                // ToList takes a snapshot so buttons can be removed from the group while looping,
                // and Tab_Clicked is unhooked from each.
                foreach (SimpleButton tab in _Tabs.ToList<SimpleButton>()) {
                    _Tabs.RemoveControl(tab);
                    tab.Clicked -= Tab_Clicked;
                }
                // One auto-sized, frameless text button per string, with the tooltip at the same
                // index.
                foreach (string tabstr in value) {
                    var newTab = new SimpleButton { AutoSize = true, Text = tabstr, RenderButtonFrame = false };
                    newTab.Clicked += Tab_Clicked;
                    _Tabs.AddControl(newTab);
                    SetToolTip(newTab);
                }
                // The index is not reset, so the new list needs more than _SelectedIndex entries.
                _Tabs[_SelectedIndex].IsSelected = true;
                // Re-adds the group after clearing the container.
                _TabsContainer.ClearControls();
                _TabsContainer.AddControl(_Tabs);
                _Tabs.ResumeLayout(); //Layout code can't call inside here since it calls Tabs property
            }
        }
        public IEnumerable<IImage> ImageTabs {
            get { foreach (SimpleButton tab in _Tabs) { yield return tab.Image; } }
            set {
                _Tabs.SuspendLayout();
                foreach (SimpleButton tab in _Tabs.ToList<SimpleButton>()) {
                    _Tabs.RemoveControl(tab);
                    tab.Clicked -= Tab_Clicked;
                }
                foreach (IImage tabImage in value) {
                    // Image tabs use fixed size and theme padding instead of auto-sizing to text.
                    var newTab = new SimpleButton { ImagePadding = AxPlatform.Theme.ImageTabPadding, AutoSize = false, Image = tabImage, RenderButtonFrame = false };
                    newTab.Clicked += Tab_Clicked;
                    _Tabs.AddControl(newTab);
                    SetToolTip(newTab);
                }
                _Tabs[SelectedIndex].IsSelected = true;
                _TabsContainer.ClearControls();
                _TabsContainer.AddControl(_Tabs);
                _Tabs.ResumeLayout(); //Layout code can't call inside here since it calls Tabs property
            }
        }
        void SetToolTip(SimpleButton tab) {
            var index = _Tabs.GetControlIndex(tab);
            // Count greater than index means an entry exists; show time and duration are copied
            // together with the text.
            if (_TabToolTips.Count > index) {
                tab.ToolTip = _TabToolTips[index];
                tab.ToolTipShowTime = TabToolTipShowTime;
                tab.ToolTipDuration = TabToolTipDuration;
            }
        }
        float TabToolTipShowTime { get; set; }
        float TabToolTipDuration { get; set; }
        public IEnumerable<string> TabToolTips {
            get { foreach (var toolTip in _TabToolTips) yield return toolTip; }
        }
        public void SetTabText(int tabIndex, string text) {
            _Tabs[tabIndex].Text = text;
        }
        public void SetTabText(WindowlessControl tab, string text) {
            // Uses the page's position in _Pages as the tab index, relying on pages and tabs being
            // in the same order.
            SetTabText(_Pages.IndexOf(tab), text);
        }
        public void SetTabVisibility(int tabIndex, bool visible) {
            _Tabs[tabIndex].Visible = visible;
        }
        public void SetTabVisibility(WindowlessControl tab, bool visible) {
            SetTabVisibility(_Pages.IndexOf(tab), visible);
        }
        private void Tab_Clicked(object sender, ClickEventArgs e) {
            // The clicked button's position in the group becomes the selected index; this also
            // swaps the shown page.
            SelectedIndex = _Tabs.GetControlIndex((WindowlessControl)sender);
        }
        public IEnumerable<WindowlessControl> Pages {
            get { return _Pages; }
            set {
                // Each page is given ROW 1 so it goes in the second grid row; only the page at the
                // current SelectedIndex is added.
                _Pages = new List<WindowlessControl>();
                foreach(var page in value) {
                    page.SetAttachedProperty(ROW, 1);
                    _Pages.Add(page);
                }
                AddControl(_Pages[SelectedIndex]);
            }
        }
        public event EventHandler SelectedIndexChanged;
        void OnSelectedIndexChanged(EventArgs e) {
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, e);
        }
        int _SelectedIndex = 0;
        /// <summary>
        /// Assigning the current index does nothing and raises no event. Going from 0 to 2 clears
        /// tab 0, removes page 0, selects tab 2, adds page 2 and then raises SelectedIndexChanged.
        /// </summary>
        public int SelectedIndex {
            get { return _SelectedIndex; }
            set {
                if (_SelectedIndex != value) {
                    // Clears the old tab and takes its page away before the index changes, while
                    // SelectedIndex still names them.
                    _Tabs[SelectedIndex].IsSelected = false;
                    RemoveControl(_Pages[SelectedIndex]);
                    _SelectedIndex = value;
                    _Tabs[_SelectedIndex].IsSelected = true;
                    AddControl(_Pages[value]);
                    OnSelectedIndexChanged(EventArgs.Empty);
                }
            }
        }
        public WindowlessControl SelectedPage {
            get { return _Pages[SelectedIndex]; }
            set { SelectedIndex = _Pages.IndexOf(value); }
        }
        public string SelectedTabByString {
            get {
                var tab = _Tabs[SelectedIndex];
                // Image tabs may have no text, so the tooltip stands in as the tab's name.
                return tab.Text ?? tab.ToolTip;
            }
            set {
                // Selects the first tab whose text or tooltip matches; with no match the selection
                // is left unchanged.
                foreach (SimpleButton tab in _Tabs) {
                    if (tab.Text == value || tab.ToolTip == value) {
                        SelectedIndex = _Tabs.GetControlIndex(tab);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Only appends to the list; no tab is created, no ROW is set and the page becomes visible
        /// only when selected.
        /// </summary>
        public void AddPage(WindowlessControl page) {
            _Pages.Add(page);
        }
        public void SetTabAsterisk(int index, bool drawAsterisk) {
            // Indexes at or past the tab count are ignored.
            if (_Tabs.Count() > index) _Tabs[index].DrawAsterisk = drawAsterisk;
        }
        #endregion
    }
}
