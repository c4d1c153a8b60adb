/*
 * Bridges the application's menu, toolbar and context-menu model to WPF controls: it builds a menu
 * bar and a toolbar tray inside a host grid and turns each model menu item into a WPF menu item,
 * button, toggle button, combo box or split button according to its command type. Several lookup
 * tables tie model objects to the WPF elements built for them, and the handlers on both sides use
 * these tables to keep enabled state, visibility, check state, list contents and values in step.
 * User actions on the WPF elements write the command info's Value, while model events such as
 * ValueChanged, ItemsChanged, EnabledChanged and VisibleChanged flow back and update the elements.
 * Context menus are built the first time they are shown, cached per model menu, and opened later
 * through the dispatcher. Keyboard shortcuts are registered with the parent window and routed to
 * one handler that clicks or focuses the bound element.
 */
namespace Quaratia.Platform.Win32.WPF.WindowlessControls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    using Quaratia.Constants;
    using Quaratia.International;
    using Quaratia.Linq;
    using Quaratia.Linq.Collections;
    using Quaratia.Platform.Component.Commands;
    using Quaratia.Platform.Component.Menus;
    using Quaratia.Platform.Controls;
    using Quaratia.Platform.Drawing;
    using Quaratia.Platform.Win32.WPF.Controls;

    using MenuItem = Quaratia.Platform.Component.Menus.MenuItem;
    using ContextMenu = Quaratia.Platform.Component.Menus.ContextMenu;
    using Menu = Quaratia.Platform.Component.Menus.Menu;
    using Image = System.Windows.Controls.Image;
    using Point = System.Windows.Point;
    using Size = System.Drawing.Size;
    using Color = System.Windows.Media.Color;
    using FontFamily = System.Windows.Media.FontFamily;

    internal partial class WPFMenuDecorator : IMenuDecorator
    {
        private System.Windows.Controls.Menu _WPFMenu;
        /// <summary>
        /// Placement order of each top-level WPF menu item, read back by AddMenu so that new menus
        /// can be inserted in ascending order among those already on the bar.
        /// </summary>
        private readonly TypedHashtable<System.Windows.Controls.MenuItem, int> _MenuItemToPreferredLocation = new TypedHashtable<System.Windows.Controls.MenuItem, int>();
        private const double DISABLED_ELEMENT_OPACITY = 0.25;
        private WPFWindow _ParentWindow;
        /// <summary>
        /// For list commands shown as a run of sibling menu items, records the first and last
        /// generated item and their parent so the run can later be found by index, re-enabled or
        /// rebuilt in place.
        /// </summary>
        private readonly TypedHashtable<CommandInfo, WPFMenuInfo> _CommandInfoToWPFMenuInfo = new TypedHashtable<CommandInfo, WPFMenuInfo>();
        /// <summary>
        /// Every element built for a command info, shared between menus and toolbars so one
        /// enabled, visible or value change reaches all of them; for combo boxes, split buttons and
        /// location/size adjusters the handlers treat element [0] as the primary element.
        /// </summary>
        private readonly TypedHashtable<CommandInfo, List<FrameworkElement>> _CommandInfoToFrameworkElementList = new TypedHashtable<CommandInfo, List<FrameworkElement>>();
        private readonly TypedHashtable<RoutedCommand, FrameworkElement> _RoutedCommandToFrameworkElement = new TypedHashtable<RoutedCommand, FrameworkElement>();
        // use these hashtables when finding existing FrameworkElement given an MenuItem
        private readonly TypedHashtable<MenuItem, System.Windows.Controls.MenuItem> _AxMenuItemToWPFMenuItem = new TypedHashtable<MenuItem, System.Windows.Controls.MenuItem>();
        /// <summary>
        /// Toolbar buttons and split buttons keyed by their model item; AxMenuItem_VisibleChanged
        /// falls back to this table when the item has no WPF menu item.
        /// </summary>
        private readonly TypedHashtable<MenuItem, FrameworkElement> _AxMenuItemToFrameworkElement = new TypedHashtable<MenuItem, FrameworkElement>();
        /// <summary>
        /// The list view item last picked in an image-list popup, or its default, per command; a
        /// click on the split button's main part sends this item's Tag as the new value.
        /// </summary>
        private readonly Dictionary<ImageListValueCommandInfo, ListViewItem> _ImageListValueInfoToLastListViewItem = new Dictionary<ImageListValueCommandInfo, ListViewItem>();
        /// <summary>
        /// Paired with the reverse table below so visibility changes can be mirrored in either
        /// direction between a model toolbar and its WPF toolbar.
        /// </summary>
        private readonly TypedHashtable<Quaratia.Platform.Component.Menus.ToolBar, System.Windows.Controls.ToolBar> _AxToolBarToWPFToolBar = new TypedHashtable<Component.Menus.ToolBar, System.Windows.Controls.ToolBar>();
        private readonly TypedHashtable<System.Windows.Controls.ToolBar, Component.Menus.ToolBar> _WPFToolBarToAxToolBar = new TypedHashtable<System.Windows.Controls.ToolBar, Component.Menus.ToolBar>();
        /// <summary>
        /// Links each checkable entry in the toolbar-tray context menu to the toolbar it shows or
        /// hides; the two-way lookup lets a toolbar find its entry to update the check mark.
        /// </summary>
        private readonly TwoWayDictionary<System.Windows.Controls.MenuItem, System.Windows.Controls.ToolBar> _ToolBarContextMenuItemToWPFToolBar = new TwoWayDictionary<System.Windows.Controls.MenuItem, System.Windows.Controls.ToolBar>();
        /// <summary>
        /// Cache of built WPF context menus per model menu, reused on later displays unless a reset
        /// is requested.
        /// </summary>
        private readonly TwoWayDictionary<ContextMenu, System.Windows.Controls.ContextMenu> _ContextMenus = new TwoWayDictionary<ContextMenu, System.Windows.Controls.ContextMenu>();
        private readonly System.Windows.Controls.ToolBarTray _ToolbarTray;
        private readonly System.Windows.Controls.ContextMenu _ToolbarContextMenu;
        /// <summary>
        /// One flag shared by every combo box: set by Escape in ComboBox_KeyDown and consumed (then
        /// cleared) in ComboBox_LostKeyboardFocus to revert instead of commit.
        /// </summary>
        private bool _ComboBoxEscapePressed = false;
        /// <summary>
        /// Command info whose Value is set to true after Enter in a combo box or a changed
        /// drop-down pick; when several toolbars supply one, the last toolbar populated wins.
        /// </summary>
        private ButtonCommandInfo StupidFocusHackCommandInfo;

        /// <summary>
        /// Places the menu bar in row 0 and the toolbar tray in row 1 of the supplied grid, adding
        /// two auto-height rows and one column for them, and gives the grid the shared toolbar
        /// context menu.
        /// </summary>
        public WPFMenuDecorator(WPFWindow parentWindow, System.Windows.Controls.Grid menuAndToolbarGrid)
        {
            _WPFMenu = new System.Windows.Controls.Menu();
            _WPFMenu.SetValue(Grid.ColumnProperty, 0);
            _WPFMenu.SetValue(Grid.RowProperty, 0);
            GradientStopCollection gsc = new GradientStopCollection();
            gsc.Add(new System.Windows.Media.GradientStop(Color.FromRgb(231, 231, 231), 0));
            gsc.Add(new System.Windows.Media.GradientStop(Color.FromRgb(208, 208, 208), 1));
            _WPFMenu.Background = new LinearGradientBrush(gsc, 90);
            _ToolbarTray = new System.Windows.Controls.ToolBarTray();
            _ToolbarTray.SetValue(Grid.ColumnProperty, 0);
            _ToolbarTray.SetValue(Grid.RowProperty, 1);
            _ToolbarTray.Background = new SolidColorBrush(Color.FromRgb(208, 208, 208));
            menuAndToolbarGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            menuAndToolbarGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            menuAndToolbarGrid.ColumnDefinitions.Add(new ColumnDefinition());

            menuAndToolbarGrid.Children.Add(_WPFMenu);
            menuAndToolbarGrid.Children.Add(_ToolbarTray);
            _ToolbarContextMenu = new System.Windows.Controls.ContextMenu();
            menuAndToolbarGrid.ContextMenu = _ToolbarContextMenu;
            // PreviewMouseDown tunnels before child controls handle the press, so any click on the
            // menu or toolbars raises ClearEditors first.
            menuAndToolbarGrid.PreviewMouseDown += MenuAndToolbarGrid_PreviewMouseDown;

            _ParentWindow = parentWindow;
        }

        public event System.EventHandler ClearEditors;

        private void OnClearEditors(EventArgs e)
        {
            if (ClearEditors != null) { ClearEditors(this, e); }
        }

        private void MenuAndToolbarGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            OnClearEditors(new EventArgs());
        }

        private void AddElementToCommandInfoToFrameworkElement(CommandInfo info, FrameworkElement element)
        {
            if (_CommandInfoToFrameworkElementList[info] != null)
            {
                _CommandInfoToFrameworkElementList[info].Add(element);
            }
            else
            {
                List<FrameworkElement> list = new List<FrameworkElement> { element };
                _CommandInfoToFrameworkElementList[info] = list;
            }
        }

        [ComVisible(true)]
        public void ShowContextMenu(ContextMenu menu, AxRectangleF rect, bool resetMenu)
        {
            // Display is queued on the current thread's dispatcher, so this call returns before
            // the menu is built or opened.
            Dispatcher.CurrentDispatcher.BeginInvoke(new AxAction(() => DisplayContextMenu(menu, rect, resetMenu)), System.Windows.Threading.DispatcherPriority.Normal);
            
        }

        private void DisplayContextMenu(ContextMenu menu, AxRectangleF rect, bool resetMenu)
        {
            // Dropping the cached entry forces the WPF menu to be rebuilt from the model's current
            // items below.
            if (resetMenu && _ContextMenus.ContainsKey(menu))
            {
                _ContextMenus.Remove(menu);
            }
            System.Windows.Controls.ContextMenu cm = _ContextMenus[menu];
            if (cm == null)
            {
                cm = new System.Windows.Controls.ContextMenu();
                if (menu.Name != null)
                {
                    // Spaces are replaced because a WPF element Name must be a valid identifier;
                    // assigning a name with spaces throws.
                    cm.Name = menu.Name.Replace(" ", "_");
                }
                PopulateContextMenu(menu, cm);
                _ContextMenus.Add(menu, cm);
            }
            // The handler is attached on every display and detached again in ContextMenu_Closed,
            // so an open menu carries one subscription.
            cm.Closed += new RoutedEventHandler(ContextMenu_Closed);
            cm.Visibility = System.Windows.Visibility.Visible;
            menu.Visible = true;
            // The menu opens at the bottom-left corner of the given rectangle unless it would run
            // off the screen holding that point.
            AxPointF position = new AxPointF(rect.Left, rect.Bottom);
            AxRectangleF screenRect = AxPlatform.PlatformServices.ScreenRectFromPoint(position);

            float height = GetHeightForDisplay(cm);
            // Flips the menu above the rectangle when it would overflow; for example with a bottom
            // of 900, a screen bottom of 1000, a menu height of 150 and a rectangle height of 20,
            // 1050 exceeds 1000 so Y becomes max(900 - 150 - 20, screen top) = 730.
            if (height + position.Y > screenRect.Bottom)
                position.Y = Math.Max(position.Y - height - rect.Height, screenRect.Top);

            cm.Placement = System.Windows.Controls.Primitives.PlacementMode.AbsolutePoint;
            // The device transform of the main window converts the pixel position into
            // device-independent units; with a factor of 1.5, a Y of 730 becomes an offset of
            // about 486.7.
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            double dpiFactorX = m.M11;
            double dpiFactorY = m.M22;
            cm.VerticalOffset = position.Y / dpiFactorX;
            cm.HorizontalOffset = position.X / dpiFactorY;
            cm.IsOpen = true;
        }

        /// <summary>
        /// Estimates the height of a context menu before it is laid out: it starts at 11 and adds
        /// each visible separator and menu item, using its ActualHeight once measured or 12 and 24
        /// before that; two unmeasured items and one separator give 11 + 24 + 12 + 24 = 71. Other
        /// item types add nothing.
        /// </summary>
        [ComVisible(true)]
        public static float GetHeightForDisplay(System.Windows.Controls.ContextMenu menu)
        {
            float height = 11;
            foreach (object o in menu.Items)
            {
                if (o is Separator)
                {
                    Separator sep = (Separator)o;
                    if (sep.Visibility == Visibility.Visible)
                    {
                        height += sep.ActualHeight > 0 ? (float)sep.ActualHeight : 12;
                    }
                }
                else if (o is System.Windows.Controls.MenuItem)
                {
                    System.Windows.Controls.MenuItem mi = (System.Windows.Controls.MenuItem)o;
                    if (mi.Visibility == Visibility.Visible)
                    {
                        height += mi.ActualHeight > 0 ? (float)mi.ActualHeight : 24;
                    }
                }
            }
            return height;
        }

        /// <summary>
        /// Builds the items into a throwaway CrispMenuItem because AddWPFMenuItemsToParent needs a
        /// MenuItem parent, then moves them into the context menu. For list commands the recorded
        /// parent is repointed to the context menu, because the index lookups in the list handlers
        /// must run against the collection that really holds the items.
        /// </summary>
        private void PopulateContextMenu(ContextMenu axcm, System.Windows.Controls.ContextMenu wpfCMenu)
        {
            CrispMenuItem dummy = new CrispMenuItem();
            foreach (MenuItem axcmitem in axcm.MenuItems)
            {
                AddWPFMenuItemsToParent(dummy, axcmitem);
                if (axcmitem.Command != null && typeof(ListCommandInfo).IsInstanceOfType(axcmitem.Command.Info))
                {
                    _CommandInfoToWPFMenuInfo[axcmitem.Command.Info].ParentMenuItem = wpfCMenu;
                }
            }
            List<FrameworkElement> children = new List<FrameworkElement>();
            children.AddRange(dummy.Items.Cast<FrameworkElement>());
            // The dummy must release its children first, since a WPF element can have only one
            // logical parent and adding it to the context menu while still owned would throw.
            dummy.Items.Clear();
            foreach (FrameworkElement fe in children)
            {
                wpfCMenu.Items.Add(fe);
            }
            //remove last item if it's a separator
            if (typeof(System.Windows.Controls.Separator).IsInstanceOfType(wpfCMenu.Items[wpfCMenu.Items.Count - 1]))
            {
                // Separators are already suppressed at the start and when doubled, so only a
                // trailing one can remain here.
                wpfCMenu.Items.RemoveAt(wpfCMenu.Items.Count - 1);
            }
        }

        [ComVisible(true)]
        public void HideContextMenu(ContextMenu cm)
        {
            // Collapses rather than closes the WPF menu; an unknown model menu is ignored.
            if (_ContextMenus.ContainsKey(cm))
            {
                System.Windows.Controls.ContextMenu wpfcm = _ContextMenus[cm];
                wpfcm.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        [ComVisible(true)]
        public bool IsContextMenuOpen(ContextMenu cm)
        {
            if (_ContextMenus.ContainsKey(cm))
            {
                System.Windows.Controls.ContextMenu wpfcm = _ContextMenus[cm];
                return wpfcm.IsOpen;
            }
            return false;
        }

        private void ContextMenu_Closed(object sender, EventArgs e)
        {
            System.Windows.Controls.ContextMenu wpfcm = (System.Windows.Controls.ContextMenu)sender;
            // Reports the close back to the model menu through its Visible flag; a WPF menu not in
            // the cache leaves no model menu to update.
            ContextMenu axcm = _ContextMenus.GetKeyFromValue(wpfcm);
            if (axcm != null)
            {
                axcm.Visible = false;
            }
            wpfcm.Closed -= new RoutedEventHandler(ContextMenu_Closed);
        }

        [ComVisible(true)]
        public void AddMenu(Menu menu)
        {
            // Menus not flagged for the main menu are ignored; others are built through the dummy
            // parent so the same recursive builder serves menus, submenus and context menus.
            if (menu.ShowInMainMenu)
            {
                CrispMenuItem dummy = new CrispMenuItem();
                AddWPFMenuItemsToParent(dummy, menu);
                System.Windows.Controls.MenuItem wpfmi = (System.Windows.Controls.MenuItem)dummy.Items[0];
                dummy.Items.Clear();
                wpfmi.Padding = new Thickness(6, 3, 6, 3);
                _MenuItemToPreferredLocation[wpfmi] = menu.PlacementOrder;
                if (_WPFMenu.Items.IsEmpty)
                {
                    _WPFMenu.Items.Add(wpfmi);
                    return;
                }
                // Inserts before the first existing menu with a larger placement order; with
                // orders 10 and 30 on the bar a new 20 lands at index 1, and an equal order goes
                // after the existing one because the comparison is strict.
                int i = 0;
                for (; i < _WPFMenu.Items.Count; i++)
                {
                    System.Windows.Controls.MenuItem currWPFMenu = (System.Windows.Controls.MenuItem)_WPFMenu.Items.GetItemAt(i);
                    if (menu.PlacementOrder < _MenuItemToPreferredLocation[currWPFMenu])
                    {
                        _WPFMenu.Items.Insert(i, wpfmi);
                        break;
                    }
                }
                // Reaching the end without a larger order appends the menu at the right.
                if (i == _WPFMenu.Items.Count)
                    _WPFMenu.Items.Add(wpfmi);
            }
        }

        /// <summary>
        /// Turns the model's ampersand access-key marker into WPF's underscore, so "&amp;File"
        /// becomes "_File"; null text becomes an empty header.
        /// </summary>
        private static string ConvertAccelerator(string axmenuText)
        {
            if (axmenuText == null) { return ""; }
            return axmenuText.Replace("&", "_");
        }

        /// <summary>
        /// Recursively builds one model item under a WPF parent. A "-" text becomes a separator,
        /// items with children become submenus that keep listening for added, removed and
        /// visibility changes, and leaf items are built by their command type.
        /// </summary>
        private void AddWPFMenuItemsToParent(System.Windows.Controls.MenuItem parentmi, MenuItem axmenuItem)
        {
            if (axmenuItem.Text == "-")
            {
                // Skips a separator when the last visible item is already one or nothing is
                // visible yet, which prevents doubled and leading separators.
                if (!IsPreviousVisibleSeparator(parentmi)) 
                {
                    parentmi.Items.Add(new System.Windows.Controls.Separator());
                }
                return;
            }
            System.Windows.Controls.MenuItem newMenuItem = GetMenuItemWithDetails(axmenuItem);
            if (axmenuItem.HasSubItems)
            {
                foreach (MenuItem axsmi in axmenuItem.MenuItems)
                {
                    AddWPFMenuItemsToParent(newMenuItem, axsmi);
                }
                axmenuItem.ChildMenuItemAdded += new MenuItemEventHandler(AxMenuItem_ChildMenuItemAdded);
                axmenuItem.ChildMenuItemRemoved += new MenuItemEventHandler(AxMenuItem_ChildMenuItemRemoved);
                axmenuItem.VisibleChanged += new EventHandler(AxMenuItem_VisibleChanged);
                // Registers the submenu so child add/remove events and visibility changes can find
                // the WPF item later.
                _AxMenuItemToWPFMenuItem[axmenuItem] = newMenuItem;
                parentmi.Items.Add(newMenuItem);
            }
            else
            {
                AddMenuItemFromCommandType(axmenuItem, parentmi);
            }
        }

        /// <summary>
        /// Looks backwards past collapsed items to the last visible one and tells whether it is a
        /// separator; an empty or fully collapsed parent counts as true.
        /// </summary>
        private static bool IsPreviousVisibleSeparator(System.Windows.Controls.MenuItem parentMenu)
        {
            int count = parentMenu.Items.Count();
            for (int i = count - 1; i >= 0; i--)
            {
                FrameworkElement fe = (FrameworkElement)parentMenu.Items[i];
                if (fe.Visibility == Visibility.Visible)
                {
                    return typeof(Separator).IsInstanceOfType(fe);
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the visible header for a model item, with visibility taken from the model and,
        /// when it has one, a 16×16 icon whose native object from the icon list is cast to an
        /// ImageSource.
        /// </summary>
        private static System.Windows.Controls.MenuItem GetMenuItemWithDetails(MenuItem axmenuItem)
        {
            CrispMenuItem newMenuItem = new CrispMenuItem()
                {
                    Visibility = axmenuItem.Visible ? Visibility.Visible : Visibility.Collapsed,
                };
            object icon = null;
            if (axmenuItem.HasIcon)
            {
                ImageSource source = (ImageSource)axmenuItem.IconList.Images[axmenuItem.IconIndex].NativeObject;
                icon = new Image() { Source = source, Width = 16, Height = 16 };
            }
            newMenuItem.Header = ConvertAccelerator(axmenuItem.Text);
            newMenuItem.Icon = icon;
            return newMenuItem;
        }

        /// <summary>
        /// Leaf items without a command add nothing. Spin, color-select, static-text,
        /// image-value-list and context-menu commands produce no menu entry, while split buttons
        /// and any other type throw.
        /// </summary>
        private void AddMenuItemFromCommandType(MenuItem axmi, System.Windows.Controls.MenuItem parentMenuItem)
        {
            string name = ConvertAccelerator(axmi.Text);
            if (axmi.Command != null)
            {
                switch (axmi.Command.Info.Type)
                {
                    case CommandType.Button:
                        AddButtonMenuItem(axmi, parentMenuItem);
                        break;
                    case CommandType.Check:
                        AddToggleButtonMenuItem(axmi, parentMenuItem);
                        break;
                    case CommandType.List:
                    case CommandType.ValueList:
                    case CommandType.FontList:
                        AddMenuListItem(axmi, parentMenuItem);
                        break;
                    case CommandType.Spin:
                    case CommandType.ColorSelect:
                    case CommandType.StaticText:
                    case CommandType.ImageValueList:
                    case CommandType.ContextMenu:
                        break;
                    case CommandType.SplitButton:
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        void AxMenuItem_ChildMenuItemRemoved(object sender, MenuItemEventArgs e)
        {
            RemoveMenuItem((MenuItem)sender, e.MenuItem);
        }

        /// <summary>
        /// Finds the WPF child by comparing its header with the converted model text; when several
        /// match, the last one found is removed. It then clears the bookkeeping for the item and
        /// unsubscribes the handlers that were attached when it was built.
        /// </summary>
        private void RemoveMenuItem(MenuItem axparentmenu, MenuItem axmi)
        {
            AxPlatform.PlatformServices.ShowModalDebugWindow("", axmi, axparentmenu, _AxMenuItemToWPFMenuItem);

            System.Windows.Controls.MenuItem wpfmi = _AxMenuItemToWPFMenuItem[axparentmenu];
            if (wpfmi == null) { return; }
            System.Windows.Controls.MenuItem toremove = null;
            foreach (System.Windows.Controls.MenuItem item in wpfmi.Items.OfType<System.Windows.Controls.MenuItem>())
            {
                if (item.Header.Equals(ConvertAccelerator(axmi.Text)))
                {
                    toremove = item;
                }
            }
            if (toremove == null) { return; }
            wpfmi.Items.Remove(toremove);
            _AxMenuItemToWPFMenuItem.Remove(axmi);
            _AxMenuItemToFrameworkElement.Remove(axmi);
            _CommandInfoToWPFMenuInfo.Remove(axmi.Command.Info);
            if (_CommandInfoToFrameworkElementList[axmi.Command.Info] != null)
            {
                List<FrameworkElement> list = _CommandInfoToFrameworkElementList[axmi.Command.Info];
                if (list.Contains(toremove))
                {
                    list.Remove(toremove);
                }
                if (list.Count == 0)
                {
                    _CommandInfoToFrameworkElementList.Remove(axmi.Command.Info);
                }
            }
            // Removing freshly created delegates works because delegates compare equal by target
            // and method, so these detach the ones added at build time.
            axmi.VisibleChanged -= new EventHandler(AxMenuItem_VisibleChanged);
            axmi.Command.EnabledChanged -= new EventHandler(Command_EnabledChanged);
            axmi.Command.VisibleChanged -= new EventHandler(Command_VisibleChanged);
            axmi.Command.Info.ValueChanged -= new EventHandler(CommandInfo_ValueChanged);
            // List commands also carried the enabled and items-changed handlers from
            // AddMenuListItem, which are detached here as well.
            switch (axmi.Command.Info.Type)
            {
                case CommandType.ValueList:
                case CommandType.List:
                case CommandType.FontList:
                    axmi.Command.EnabledChanged -= new EventHandler(ListCommand_EnabledChanged);
                    ((ListCommandInfo)axmi.Command.Info).ItemsChanged -= new EventHandler(ListCommandInfo_ItemsChanged);
                    break;
            }
        }

        /// <summary>
        /// New model children are built and appended at the end of the matching WPF submenu; a
        /// parent that was never registered is ignored.
        /// </summary>
        void AxMenuItem_ChildMenuItemAdded(object sender, MenuItemEventArgs e)
        {
            MenuItem axparentmenu = (MenuItem)sender;
            System.Windows.Controls.MenuItem wpfmi = _AxMenuItemToWPFMenuItem[axparentmenu];
            if (wpfmi == null) { return; }
            AddWPFMenuItemsToParent(wpfmi, e.MenuItem);
        }

        /// <summary>
        /// Submenus and menu buttons are looked up first, toolbar elements second; an item in
        /// neither table is ignored.
        /// </summary>
        private void AxMenuItem_VisibleChanged(object sender, EventArgs e)
        {
            MenuItem menuItem = (MenuItem)sender;
            if (_AxMenuItemToWPFMenuItem[menuItem] != null)
            {
                System.Windows.Controls.MenuItem mi = _AxMenuItemToWPFMenuItem[menuItem];
                mi.Visibility = menuItem.Visible ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (_AxMenuItemToFrameworkElement[menuItem] != null)
            {
                FrameworkElement fe = _AxMenuItemToFrameworkElement[menuItem];
                fe.Visibility = menuItem.Visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Refreshes the tooltip from the model's Hint, which is what toolbar elements show,
        /// whenever the item's text changes.
        /// </summary>
        private void AxMenuItem_TextChanged(object sender, EventArgs e)
        {
            MenuItem axMenuItem = (MenuItem)sender;
            _AxMenuItemToFrameworkElement[axMenuItem].ToolTip = axMenuItem.Hint;
        }

        [ComVisible(true)]
        public void RemoveMenu(Menu menu)
        {
        }

        /// <summary>
        /// The gesture text only displays the shortcut; the key itself works through the command
        /// binding, which sends the press to KeyboardShortcutHandler with this menu item as sender.
        /// </summary>
        private void AddButtonMenuItem(MenuItem item, System.Windows.Controls.MenuItem parentItem)
        {
            System.Windows.Controls.MenuItem buttonMI = GetGeneralMenuButtonItem(item);
            ButtonCommandInfo info = (ButtonCommandInfo)item.Command.Info;
            if ((info.Shortcut != null) && !info.Shortcut.LocalizedKey.Equals(AxKeys.None))
            {
                buttonMI.InputGestureText = GetShortcutString(info);
                _ParentWindow.AddCommandBinding(new IansCommandBinding(buttonMI, info.Shortcut.LocalizedKeyData, KeyboardShortcutHandler));
            }
            parentItem.Items.Add(buttonMI);
        }

        /// <summary>
        /// Like a button item but checkable, with its check state taken from the command value,
        /// which must be a bool, and kept in sync through CommandInfo_ValueChanged.
        /// </summary>
        private void AddToggleButtonMenuItem(MenuItem item, System.Windows.Controls.MenuItem parentItem)
        {
            CheckCommandInfo info = (CheckCommandInfo)item.Command.Info;
            System.Windows.Controls.MenuItem toggleMI = GetGeneralMenuButtonItem(item);
            AddElementToCommandInfoToFrameworkElement(info, toggleMI);
            toggleMI.IsCheckable = true;
            info.ValueChanged += new EventHandler(CommandInfo_ValueChanged);
            toggleMI.IsChecked = (bool)item.Command.Info.Value;
            if ((info.Shortcut != null) && !info.Shortcut.LocalizedKey.Equals(AxKeys.None))
            {
                toggleMI.InputGestureText = GetShortcutString(info);
                _ParentWindow.AddCommandBinding(new IansCommandBinding(toggleMI, info.Shortcut.LocalizedKeyData, KeyboardShortcutHandler));
            }
            parentItem.Items.Add(toggleMI);
        }

        /// <summary>
        /// Shared setup for menu button items: Tag holds the command info that
        /// FrameworkElement_Click reads, disabled items are dimmed to 0.25 opacity, and the model's
        /// enabled and visibility events are wired to keep the item current.
        /// </summary>
        private System.Windows.Controls.MenuItem GetGeneralMenuButtonItem(MenuItem item)
        {
            CommandInfo info = item.Command.Info;
            System.Windows.Controls.MenuItem buttonMI = GetMenuItemWithDetails(item);
            AddElementToCommandInfoToFrameworkElement(info, buttonMI);
            buttonMI.Click += new RoutedEventHandler(FrameworkElement_Click);
            buttonMI.Tag = info;
            buttonMI.IsEnabled = item.Command.Enabled;
            if (!buttonMI.IsEnabled) buttonMI.Opacity = DISABLED_ELEMENT_OPACITY;
            item.Command.EnabledChanged += new EventHandler(Command_EnabledChanged);
            item.Command.VisibleChanged += new EventHandler(Command_VisibleChanged);
            _AxMenuItemToWPFMenuItem[item] = buttonMI;
            item.VisibleChanged += new EventHandler(AxMenuItem_VisibleChanged);
            buttonMI.Visibility = item.Visible ? Visibility.Visible : Visibility.Collapsed;
            return buttonMI;
        }

        /// <summary>
        /// Expands a list command into one sibling menu item per entry directly under the parent
        /// rather than a submenu. The first and last items are recorded so ItemsChanged and
        /// EnabledChanged can later find the run by index; an empty list gets a single disabled
        /// "(none)" item that serves as both ends.
        /// </summary>
        private void AddMenuListItem(MenuItem item, System.Windows.Controls.MenuItem parentItem)
        {
            ListCommandInfo info = (ListCommandInfo)item.Command.Info;
            item.Command.EnabledChanged += new EventHandler(ListCommand_EnabledChanged);
            info.ItemsChanged += new EventHandler(ListCommandInfo_ItemsChanged);
            System.Windows.Controls.MenuItem firstItem = null;
            System.Windows.Controls.MenuItem lastItem = null;
            //NOTE: Need to check if the list is empty, and if so, replace it with a disabled item that shows "none"
            if (info.SortedItems.IsEmpty())
            {
                CrispMenuItem noneItem = new CrispMenuItem()
                {
                    Header = Local.GetString("(none)")
                };
                parentItem.Items.Add(noneItem);
                noneItem.IsEnabled = false;
                firstItem = lastItem = noneItem;
            }
            else
            {
                foreach (string liName in info.SortedItems)
                {
                    CrispMenuItem mi = GetListMenuItem(liName);
                    if (firstItem == null)
                        firstItem = mi;
                    parentItem.Items.Add(mi);
                    mi.Tag = info;
                    lastItem = mi;
                }
            }
            // With items [Open, Sep, a, b, c, Exit] the record holds a and c, so later handlers
            // work on indices 2 to 4.
            _CommandInfoToWPFMenuInfo[info] = new WPFMenuInfo()
                {
                    FirstMenuItem = firstItem,
                    LastMenuItem = lastItem,
                    ParentMenuItem = parentItem
                };
        }

        /// <summary>
        /// Underscores are doubled in the header so WPF shows them literally instead of as access
        /// keys ("my_file" gives "my__file"), while StringValue keeps the raw entry for
        /// FrameworkElement_Click.
        /// </summary>
        private CrispMenuItem GetListMenuItem(string liName)
        {
            CrispMenuItem menuItem = new CrispMenuItem()
                {
                    Header = liName.Replace("_", "__"),
                    StringValue = liName,
                    IsEnabled = true,
                };
            // Entries containing a drive-style path separator are treated as file paths and get a
            // file icon.
            if (liName.Contains(":\\"))
            {
                menuItem.Icon = GetFileIcon(liName);
            }
            menuItem.Click += new RoutedEventHandler(FrameworkElement_Click);
            return menuItem;
        }

        /// <summary>
        /// Sequential layout matching the Win32 LOGFONT structure so Font.ToLogFont can fill it;
        /// only lfCharSet is read afterwards.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private class LOGFONT
        {
            public int lfHeight;
            public int lfWidth;
            public int lfEscapement;
            public int lfOrientation;
            public int lfWeight;
            public byte lfItalic;
            public byte lfUnderline;
            public byte lfStrikeOut;
            public byte lfCharSet;
            public byte lfOutPrecision;
            public byte lfClipPrecision;
            public byte lfQuality;
            public byte lfPitchAndFamily;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string lfFaceName;
        }

        /// <summary>
        /// Existing files get the icon the shell associates with them, converted to a WPF bitmap;
        /// missing files fall back to a bitmap embedded in this assembly. Both come back as a 16×16
        /// image.
        /// </summary>
        private static Image GetFileIcon(string filePath)
        {
            if (File.Exists(filePath))
            {
                using (Icon ico = Icon.ExtractAssociatedIcon(filePath))
                {
                    ImageSource source = Imaging.CreateBitmapSourceFromHIcon(ico.Handle, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    return new Image() { Source = source, Width = 16, Height = 16 };
                }
            }
            else
            {
                Stream iconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaratia.Platform.Win32.nonexistingfile.bmp");
                BmpBitmapDecoder decoder = new BmpBitmapDecoder(iconStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                return new Image() { Source = decoder.Frames[0], Width = 16, Height = 16 };
            }
        }

        /// <summary>
        /// Toolbars not flagged with ShowDX are ignored. Otherwise the WPF toolbar is placed by the
        /// model's dock row and column, filled from the model's items, added to the tray, and given
        /// a checkable entry in the tray's context menu.
        /// </summary>
        [ComVisible(true)]
        public void AddToolBar(Component.Menus.ToolBar toolbar)
        {
            if (!toolbar.ShowDX) { return; }
            System.Windows.Controls.ToolBar wpfToolBar = new System.Windows.Controls.ToolBar() 
            { 
                Band = toolbar.DockRow, 
                BandIndex = toolbar.DockCol, 
                Visibility = Visibility.Visible,
                Background = new SolidColorBrush(Color.FromRgb(231, 231, 231)),
            };
            // Waits for Loaded because template parts such as the overflow button exist only after
            // the template has been applied.
            wpfToolBar.Loaded += wpfToolBar_Loaded;
            toolbar.VisibleChanged += new EventHandler(AxToolBar_VisibleChanged);
            wpfToolBar.IsVisibleChanged += new DependencyPropertyChangedEventHandler(ToolBar_IsVisibleChanged);
            toolbar.ChildMenuItemAdded += new MenuItemEventHandler(AxMenuItem_ChildMenuItemAdded);
            toolbar.ChildMenuItemRemoved += new MenuItemEventHandler(AxMenuItem_ChildMenuItemRemoved);
            PopulateToolbar(wpfToolBar, toolbar);
            _ToolbarTray.ToolBars.Add(wpfToolBar);

            CrispMenuItem toolBarContextMenuItem = new CrispMenuItem() { Header = toolbar.Text, IsCheckable = true, IsChecked = wpfToolBar.Visibility == Visibility.Visible };
            System.Windows.Controls.MenuItem flatToolBarMenuItem = toolBarContextMenuItem;
            flatToolBarMenuItem.Click += new RoutedEventHandler(ToolbarContextMenuItem_Click);
            _ToolBarContextMenuItemToWPFToolBar.Add(flatToolBarMenuItem, wpfToolBar);
            _ToolbarContextMenu.Items.Add(flatToolBarMenuItem);

            // Both tables are filled before visibility is taken from the model, because
            // ToolBar_IsVisibleChanged looks the toolbar up in them.
            _AxToolBarToWPFToolBar[toolbar] = wpfToolBar;
            _WPFToolBarToAxToolBar[wpfToolBar] = toolbar;
            wpfToolBar.Visibility = toolbar.Visible ? Visibility.Visible : Visibility.Collapsed;
            flatToolBarMenuItem.IsChecked = toolbar.Visible;
        }

        void wpfToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.ToolBar wpfToolBar = (System.Windows.Controls.ToolBar)sender;
            SetOverflowButtonColor(wpfToolBar);
        }

        private void SetOverflowButtonColor(System.Windows.Controls.ToolBar wpfToolBar)
        {
            System.Windows.Controls.Primitives.ToggleButton overflowButton = wpfToolBar.Template.FindName("OverflowButton", wpfToolBar) as System.Windows.Controls.Primitives.ToggleButton;
            if (overflowButton != null)
            {
                overflowButton.Background = new SolidColorBrush(Color.FromRgb(241, 241, 241));
            }
        }

        /// <summary>
        /// Adds one control per model item by command type; types with no case are skipped, and
        /// items without a command add a separator only when their text is "-". The last focus
        /// command info found on a toolbar is kept for the combo box handlers.
        /// </summary>
        private void PopulateToolbar(System.Windows.Controls.ToolBar wpfToolBar, Component.Menus.ToolBar axtoolbar)
        {
            foreach (MenuItem axmi in axtoolbar.MenuItems)
            {
                if (axmi.Command != null)
                {
                    switch (axmi.Command.Info.Type)
                    {
                        case CommandType.Button:
                            wpfToolBar.Items.Add(GetButtonItem(axmi));
                            break;
                        case CommandType.Check:
                            wpfToolBar.Items.Add(GetToggleButtonItem(axmi));
                            break;
                        case CommandType.SplitButton:
                            wpfToolBar.Items.Add(GetColorSelectItem(axmi));
                            break;
                        case CommandType.ColorSelect:
                            break;
                        case CommandType.Spin:
                            break;
                        case CommandType.List:
                        case CommandType.ValueList:
                        case CommandType.FontList:
                            wpfToolBar.Items.Add(GetListItem(axmi));
                            break;
                        case CommandType.StaticText:
                            break;
                        case CommandType.ImageValueList:
                            wpfToolBar.Items.Add(GetImageListItem(axmi));
                            break;
                        case CommandType.ContextMenu:
                            break;
                        case CommandType.RectangleF:
                            wpfToolBar.Items.Add(GetLocSizeItem(axmi));
                            break;
                    }
                }
                else
                {
                    if (axmi.Text.Equals("-"))
                    {
                        wpfToolBar.Items.Add(new Separator());
                    }
                }
            }
            if (axtoolbar.StupidFocusHackCommandInfo != null)
            {
                StupidFocusHackCommandInfo = axtoolbar.StupidFocusHackCommandInfo;
            }
        }

        /// <summary>
        /// A checkable MenuItem toggles IsChecked before raising Click, so the new check state
        /// directly decides visibility; the change then reaches the model through
        /// ToolBar_IsVisibleChanged.
        /// </summary>
        private void ToolbarContextMenuItem_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem toolbarMenuItem = sender as System.Windows.Controls.MenuItem;
            if (toolbarMenuItem == null) { return; }
            System.Windows.Controls.ToolBar wpfToolBar = _ToolBarContextMenuItemToWPFToolBar[toolbarMenuItem];
            wpfToolBar.Visibility = toolbarMenuItem.IsChecked ? Visibility.Visible : Visibility.Collapsed;
        }

        private static void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.ToolBar wpfToolBar = (System.Windows.Controls.ToolBar)sender;
            foreach (FrameworkElement item in wpfToolBar.Items)
            {
                System.Windows.Controls.ToolBar.SetOverflowMode(item, OverflowMode.Never);
            }
            FrameworkElement overflowGrid = wpfToolBar.Template.FindName("OverflowGrid", wpfToolBar) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Hidden; /* otherwise the overflow button keeps showing up in toolbars that are too long (e.g. Text Editing Toolbar, sometimes) */
            }
        }

        /// <summary>
        /// Pushes a model visibility change onto the WPF toolbar and its check mark in the tray
        /// context menu.
        /// </summary>
        private void AxToolBar_VisibleChanged(object sender, EventArgs e)
        {
            Component.Menus.ToolBar axToolBar = (Component.Menus.ToolBar)sender;
            System.Windows.Controls.ToolBar wpfToolBar = _AxToolBarToWPFToolBar[axToolBar];
            wpfToolBar.Visibility = axToolBar.Visible ? Visibility.Visible : Visibility.Collapsed;
            System.Windows.Controls.MenuItem flatMenuItem = _ToolBarContextMenuItemToWPFToolBar.GetKeyFromValue(wpfToolBar);
            flatMenuItem.IsChecked = axToolBar.Visible;
        }

        /// <summary>
        /// Acts only where the two sides disagree: if the WPF visibility differs from the model,
        /// the model is updated; if they already agree, as after AxToolBar_VisibleChanged, just the
        /// check mark is synced. This keeps the two handlers from feeding each other in a loop.
        /// </summary>
        private void ToolBar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            System.Windows.Controls.ToolBar wpfToolbar = (System.Windows.Controls.ToolBar)sender;
            Component.Menus.ToolBar axtoolbar = _WPFToolBarToAxToolBar[wpfToolbar];
            if (((wpfToolbar.Visibility == Visibility.Visible) ^ axtoolbar.Visible))
            {
                axtoolbar.Visible = (wpfToolbar.Visibility == Visibility.Visible);
            }
            else
            {
                System.Windows.Controls.MenuItem flatMenuItem = _ToolBarContextMenuItemToWPFToolBar.GetKeyFromValue(wpfToolbar);
                flatMenuItem.IsChecked = axtoolbar.Visible;
            }
        }

        /// <summary>
        /// Appends the shortcut to the tooltip, so a hint of "Save" with Ctrl+S reads "Save
        /// (Ctrl+S)", and binds the key to this button.
        /// </summary>
        private System.Windows.Controls.Button GetButtonItem(MenuItem item)
        {
            System.Windows.Controls.Button buttonItem = (System.Windows.Controls.Button)GetGeneralToolbarButtonItem(item, false);
            ButtonCommandInfo info = (ButtonCommandInfo)item.Command.Info;
            if ((info.Shortcut != null) && !info.Shortcut.LocalizedKey.Equals(AxKeys.None))
            {
                string shortcutString = GetShortcutString(info);
                if (!string.IsNullOrEmpty(shortcutString))
                {
                    buttonItem.ToolTip = buttonItem.ToolTip + " (" + shortcutString + ")";
                }
                _ParentWindow.AddCommandBinding(new IansCommandBinding(buttonItem, info.Shortcut.LocalizedKeyData, KeyboardShortcutHandler));
            }
            return buttonItem;
        }

        /// <summary>
        /// The toolbar counterpart of AddToggleButtonMenuItem; the toggle state follows the
        /// command's bool value in both directions.
        /// </summary>
        private System.Windows.Controls.Primitives.ToggleButton GetToggleButtonItem(MenuItem item)
        {
            CheckCommandInfo info = (CheckCommandInfo)item.Command.Info;
            System.Windows.Controls.Primitives.ToggleButton toolButton = (System.Windows.Controls.Primitives.ToggleButton)GetGeneralToolbarButtonItem(item, true);
            AddElementToCommandInfoToFrameworkElement(info, toolButton);
            info.ValueChanged += new EventHandler(CommandInfo_ValueChanged);
            toolButton.IsChecked = (bool)item.Command.Info.Value;
            if ((info.Shortcut != null) && !info.Shortcut.LocalizedKey.Equals(AxKeys.None))
            {
                string shortcutString = GetShortcutString(info);
                if (!string.IsNullOrEmpty(shortcutString))
                {
                    toolButton.ToolTip = toolButton.ToolTip + " (" + shortcutString + ")";
                }
                _ParentWindow.AddCommandBinding(new IansCommandBinding(toolButton, info.Shortcut.LocalizedKeyData, KeyboardShortcutHandler));
            }
            return toolButton;
        }

        /// <summary>
        /// Shared setup for toolbar buttons: creates a ToggleButton or Button, stores the command
        /// info in Tag, dims it when disabled and wires enabled, visibility and text events. An
        /// icon from the item's icon list is required, since the list is indexed without a check.
        /// </summary>
        private System.Windows.Controls.Primitives.ButtonBase GetGeneralToolbarButtonItem(MenuItem item, bool isToggle)
        {
            CommandInfo info = item.Command.Info;
            System.Windows.Controls.Primitives.ButtonBase button = isToggle ? new System.Windows.Controls.Primitives.ToggleButton() : (System.Windows.Controls.Primitives.ButtonBase)new System.Windows.Controls.Button();
            AddElementToCommandInfoToFrameworkElement(info, button);
            button.Click += new RoutedEventHandler(FrameworkElement_Click);
            button.Tag = info;
            button.ToolTip = item.Hint;
            button.IsEnabled = item.Command.Enabled;
            if (!button.IsEnabled) 
                button.Opacity = DISABLED_ELEMENT_OPACITY;
            item.Command.EnabledChanged += new EventHandler(Command_EnabledChanged);
            item.Command.VisibleChanged += new EventHandler(Command_VisibleChanged);
            _AxMenuItemToFrameworkElement[item] = button;
            item.VisibleChanged += new EventHandler(AxMenuItem_VisibleChanged);
            item.TextChanged += new EventHandler(AxMenuItem_TextChanged);
            button.Visibility = item.Visible ? Visibility.Visible : Visibility.Collapsed;

            ImageSource source = (ImageSource)item.IconList.Images[item.IconIndex].NativeObject;
            Image image = new Image() { Source = source, Width = 16, Height = 16 };
            button.Content = image;
            return button;
        }

        /// <summary>
        /// Only drop-down combo lists can be built; any other style throws. Tag holds the Command
        /// itself rather than its info, which the combo handlers depend on.
        /// </summary>
        private System.Windows.Controls.ComboBox GetListItem(MenuItem item)
        {
            ListCommandInfo info = (ListCommandInfo)item.Command.Info;
            info.ValueChanged += new EventHandler(CommandInfo_ValueChanged);
            if (info.Style == ListCommandInfoStyle.DropDownCombo)
            {
                System.Windows.Controls.ComboBox comboBox = new System.Windows.Controls.ComboBox() { HorizontalContentAlignment = HorizontalAlignment.Left, IsEditable = true };
                foreach (string s in info.SortedItems)
                {
                    System.Windows.Controls.ComboBoxItem cbItem = new System.Windows.Controls.ComboBoxItem() { Content = s };
                    if (item.Command.Info.Type == CommandType.FontList)
                    {
                        // When previews are enabled, each font entry is drawn in its own family
                        // unless the GDI font reports a symbol character set; if building the GDI
                        // font throws ArgumentException the family is still applied.
                        if (Quaratia.Platform.Drawing.AxFont.CanPreviewFontSelectList)
                        {
                            try
                            {
                                Font font = new Font(s, 14);
                                LOGFONT lf = new LOGFONT();
                                font.ToLogFont(lf);
                                if (!lf.lfCharSet.Equals((byte)2)) // can't preview SYMBOL_CHARSET fonts, but at least label them
                                {
                                    cbItem.FontFamily = new FontFamily(s);
                                }
                            }
                            catch (ArgumentException)
                            {
                                cbItem.FontFamily = new FontFamily(s);
                            }
                        }
                        cbItem.Height = 20;
                        cbItem.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                        cbItem.ToolTip = s;
                        cbItem.FontSize = 14;
                    }
                    comboBox.Items.Add(cbItem);
                }
                AddElementToCommandInfoToFrameworkElement(info, comboBox);
                comboBox.IsEnabled = item.Command.Enabled;
                comboBox.MaxDropDownHeight = 380;
                comboBox.Width = info.Width;
                comboBox.Tag = item.Command;
                comboBox.IsTextSearchEnabled = info.AutoComplete;
                comboBox.DropDownClosed += new EventHandler(ComboBox_DropDownClosed);
                comboBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ComboBox_LostKeyboardFocus);
                comboBox.KeyDown += new KeyEventHandler(ComboBox_KeyDown);
                item.Command.EnabledChanged += new EventHandler(Command_EnabledChanged);
                item.Command.VisibleChanged += new EventHandler(Command_VisibleChanged);
                info.ItemsChanged += new EventHandler(ListCommandInfo_ItemsChanged);
                comboBox.ToolTip = item.Hint;
                _ComboBoxEscapePressed = false;
                return comboBox;
            }
            else
            {
                throw new InvalidOperationException("Unrecognized list type.");
            }
        }

        /// <summary>
        /// Commits when focus leaves the combo entirely; moving into its own text box or drop-down
        /// keeps focus within and commits nothing. Plain and font lists take the typed text unless
        /// Escape was pressed, in which case the text reverts to the command value; value lists
        /// take the selected item's content, or an empty string when nothing is selected.
        /// </summary>
        void ComboBox_LostKeyboardFocus(object sender, EventArgs e)
        {
            System.Windows.Controls.ComboBox combo = (System.Windows.Controls.ComboBox)sender;
            if (combo.IsKeyboardFocusWithin) { return; }
            Command command = (Command)combo.Tag;
            if (command == null) { return; }
            string selitem = combo.SelectedItem is System.Windows.Controls.ComboBoxItem ? ((System.Windows.Controls.ComboBoxItem)combo.SelectedItem).Content as string : null;
            if (selitem == null) { selitem = ""; }
            switch (command.Info.Type)
            {
                case CommandType.FontList:
                case CommandType.List:
                    if (!_ComboBoxEscapePressed)
                    {
                        command.Info.Value = combo.Text;
                    }
                    else
                    {
                        combo.Text = (string)command.Info.Value;
                    }
                    break;
                case CommandType.ValueList:
                    ((ListValueCommandInfo)command.Info).SetDisplayValue(selitem);
                    break;
                case CommandType.ColorSelect:
                    break;
            }
            // Clearing the flag here means an Escape affects only the next focus loss.
            _ComboBoxEscapePressed = false;
        }

        /// <summary>
        /// Enter is marked handled so the combo does nothing further with it after the focus
        /// command is fired.
        /// </summary>
        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    // set focus back to application window.
                    if (StupidFocusHackCommandInfo != null) { StupidFocusHackCommandInfo.Value = true; }
                    e.Handled = true;
                    break;
                case Key.Escape:
                    _ComboBoxEscapePressed = true;
                    break;
            }
        }

        /// <summary>
        /// Writes the value only when the text differs from the current command value, which avoids
        /// a redundant ValueChanged and focus change when the user reopens and closes without
        /// picking anything new.
        /// </summary>
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            System.Windows.Controls.ComboBox combo = (System.Windows.Controls.ComboBox)sender;
            Command command = (Command)combo.Tag;
            object selitem = combo.SelectedItem is System.Windows.Controls.ComboBoxItem ? ((System.Windows.Controls.ComboBoxItem)combo.SelectedItem).Content as string : null;
            if (command == null) { return; }
            if (selitem == null) { selitem = ""; }
            switch (command.Info.Type)
            {
                case CommandType.FontList:
                case CommandType.List:
                    if ((string)command.Info.Value != combo.Text)
                    {
                        command.Info.Value = combo.Text;
                        // set focus back to application window.
                        if (StupidFocusHackCommandInfo != null) { StupidFocusHackCommandInfo.Value = true; }
                    }
                    break;
                case CommandType.ValueList:
                    ((ListValueCommandInfo)command.Info).SetDisplayValue((string)selitem);
                    break;
            }
        }

        /// <summary>
        /// The value is captured now but written to the adjuster at Loaded priority, after pending
        /// layout work on the dispatcher.
        /// </summary>
        void RectangleFCommandInfo_ValueChanged(object sender, EventArgs e)
        {
            RectangleFCommandInfo info = (RectangleFCommandInfo)sender;
            AxRectangleF value = (AxRectangleF)info.Value;
            WPFLocSizeAdjuster locSizeAdjuster = (WPFLocSizeAdjuster)_CommandInfoToFrameworkElementList[info][0];
            Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, (Action)delegate
            {
                locSizeAdjuster.Value = value;
            });
        }

        /// <summary>
        /// Passes the per-field editable flags of the command info to the adjuster, which is the
        /// first element recorded for it.
        /// </summary>
        void RectangleFCommandInfo_FieldEnabledChanged(object sender, EventArgs e)
        {
            RectangleFCommandInfo info = (RectangleFCommandInfo)sender;
            WPFLocSizeAdjuster locSizeAdjuster = (WPFLocSizeAdjuster)_CommandInfoToFrameworkElementList[info][0];
            locSizeAdjuster.UpdateFieldsEnabledState(info.XFieldEditable, info.YFieldEditable, info.WFieldEditable, info.HFieldEditable);
        }

        private static void WPFLocSizeAdjuster_TextBoxInputDone(object sender, EventArgs e)
        {
            WPFLocSizeAdjuster locSizeAdjuster = (WPFLocSizeAdjuster)sender;
            RectangleFCommandInfo info = (RectangleFCommandInfo)locSizeAdjuster.Tag;
            // ValueUserEdited is set before Value, so it is already in place when the new value is
            // assigned.
            info.ValueUserEdited = true; //This prevents the value from being reset to an exact coordinate to deal with windows dpi snapping.
            info.Value = locSizeAdjuster.Value;
        }

        /// <summary>
        /// Split-button counterpart of GetGeneralToolbarButtonItem; only the main button part is
        /// wired to FrameworkElement_Click.
        /// </summary>
        private WPFSplitButton GetGeneralSplitButtonItem(MenuItem item)
        {
            CommandInfo info = item.Command.Info;
            WPFSplitButton splitButtonItem = new WPFSplitButton();
            ImageSource source = (ImageSource)item.IconList.Images[item.IconIndex].NativeObject;
            Image image = new Image() { Source = source, Width = 16, Height = 16 };
            splitButtonItem.Icon = image;
            AddElementToCommandInfoToFrameworkElement(info, splitButtonItem);
            splitButtonItem.ButtonClick += new RoutedEventHandler(FrameworkElement_Click);
            splitButtonItem.Tag = info;
            splitButtonItem.ToolTip = item.Hint;
            splitButtonItem.IsEnabled = item.Command.Enabled;
            if (!splitButtonItem.IsEnabled) 
                splitButtonItem.Opacity = DISABLED_ELEMENT_OPACITY;
            item.Command.EnabledChanged += new EventHandler(Command_EnabledChanged);
            item.Command.VisibleChanged += new EventHandler(Command_VisibleChanged);
            _AxMenuItemToFrameworkElement[item] = splitButtonItem;
            item.VisibleChanged += new EventHandler(AxMenuItem_VisibleChanged);
            item.TextChanged += new EventHandler(AxMenuItem_TextChanged);
            splitButtonItem.Visibility = item.Visible ? Visibility.Visible : Visibility.Collapsed;
            return splitButtonItem;
        }

        /// <summary>
        /// Fills a popup list with one entry per value, showing the icon if there is one and the
        /// text otherwise, and keeping the value in Tag. The entry matching DefaultValue is
        /// remembered, so clicking the main button before any pick sends the default.
        /// </summary>
        private WPFSplitButton GetImageListItem(MenuItem item)
        {
            ImageListValueCommandInfo info = (ImageListValueCommandInfo)item.Command.Info;
            info.ValueChanged += new EventHandler(ImageListInfo_ValueChanged);
            WPFSplitButton splitButton = GetGeneralSplitButtonItem(item);
            WPFRolloverList rollist = new WPFRolloverList();
            System.Windows.Controls.ListViewItem defaultItem = null;
            foreach (ImageListValueItem lvitem in info.Items)
            {
                object content = null;
                if (lvitem.Icon == null)
                {
                    content = lvitem.Text;
                }
                else
                {
                    ImageSource source = (ImageSource)lvitem.Icon.NativeObject;
                    Image image = new Image() { Source = source };
                    content = image;
                }
                System.Windows.Controls.ListViewItem listitem = new System.Windows.Controls.ListViewItem()
                {
                    Content = content,
                    Tag = lvitem.Value
                };
                rollist.Items.Add(listitem);
                if (info.DefaultValue.Equals(lvitem.Value))
                    defaultItem = listitem;
            }
            rollist.Tag = splitButton;
            rollist.MouseUp += new MouseButtonEventHandler(WPFRolloverList_MouseUp);
            if (defaultItem != null)
                _ImageListValueInfoToLastListViewItem[info] = defaultItem;
            splitButton.PopupChild = rollist;
            return splitButton;
        }

        /// <summary>
        /// Highlights the popup entry whose Tag equals the new value. The remembered item used by a
        /// later main-button click is not changed here, so that click still sends the last popup
        /// pick or the default.
        /// </summary>
        private void ImageListInfo_ValueChanged(object sender, EventArgs e)
        {
            ImageListValueCommandInfo info = (ImageListValueCommandInfo)sender;
            WPFSplitButton splitButton = (WPFSplitButton)_CommandInfoToFrameworkElementList[info][0];
            WPFRolloverList rollist = (WPFRolloverList)splitButton.PopupChild;
            foreach (System.Windows.Controls.ListViewItem item in rollist.Items)
            {
                if (item.Tag.Equals(info.Value))
                {
                    rollist.SelectedItem = item;
                    break;
                }
            }
        }

        /// <summary>
        /// A pick in the popup sets the value at once, becomes the item the main button sends next,
        /// and closes the popup.
        /// </summary>
        private void WPFRolloverList_MouseUp(object sender, EventArgs e)
        {
            WPFRolloverList rollist = (WPFRolloverList)sender;
            WPFSplitButton splitButton = (WPFSplitButton)rollist.Tag;
            ImageListValueCommandInfo info = (ImageListValueCommandInfo)splitButton.Tag;
            System.Windows.Controls.ListViewItem selectedItem = (System.Windows.Controls.ListViewItem)rollist.SelectedItem;
            info.Value = selectedItem.Tag;
            _ImageListValueInfoToLastListViewItem[info] = selectedItem;
            splitButton.HidePopup();
        }

        /// <summary>
        /// Replaces the split button's icon with the command's current image at 16×16.
        /// </summary>
        private void SplitButtonCommandInfo_ImageChanged(object sender, EventArgs e)
        {
            SplitButtonCommandInfo info = (SplitButtonCommandInfo)sender;
            WPFSplitButton splitButton = (WPFSplitButton)_CommandInfoToFrameworkElementList[info][0];
            ImageSource source = (ImageSource)info.Image.NativeObject;
            Image image = new Image() { Source = source, Width = 16, Height = 16 };
            splitButton.Icon = image;
        }

        /// <summary>
        /// Publishes the button's bottom-left screen corner as the popup location, then sets Value
        /// to false; a click on the main part sets true instead (see FrameworkElement_Click), which
        /// lets the command tell the two apart.
        /// </summary>
        private static void ColorSelectSplitButton_ArrowDownClick(object sender, EventArgs e)
        {
            WPFSplitButton splitButton = (WPFSplitButton)sender;
            SplitButtonCommandInfo info = (SplitButtonCommandInfo)splitButton.Tag;
            Point screenLoc = splitButton.PointToScreen(new Point(0, 0));
            AxPointF popupLocation = new AxPointF((float)screenLoc.X, (float)(screenLoc.Y + splitButton.Height));
            info.PopupLocation = popupLocation;
            info.Value = false;
        }

        [ComVisible(true)]
        public void AddStatusItem(StatusItem si)
        {
        }

        [ComVisible(true)]
        public void BeginUpdate()
        {
        }

        [ComVisible(true)]
        public void EndUpdate()
        {
        }

        /// <summary>
        /// Replaces OEM key names with their characters after the last "+", so "Ctrl+Oem6" becomes
        /// "Ctrl+]", and strips the D prefix from digit keys, so "Ctrl+D1" becomes "Ctrl+1". Null
        /// input returns null.
        /// </summary>
        private static string CleanShortcutText(string shortcutText)
        {
            if (shortcutText == null)
                return null;
            if (shortcutText.Contains("Oem"))
            {
                int lastPlusIndex = shortcutText.LastIndexOf('+') + 1;
                if (shortcutText.Contains("Oem6") || shortcutText.Contains("OemCloseBrackets"))
                {
                    shortcutText = shortcutText.Substring(0, lastPlusIndex) + "]";
                }
                else if (shortcutText.Contains("Oem4") || shortcutText.Contains("OemOpenBrackets"))
                {
                    shortcutText = shortcutText.Substring(0, lastPlusIndex) + "[";
                }
                else if (shortcutText.Contains("OemQuotes") || shortcutText.Contains("Oem7"))
                {
                    shortcutText = shortcutText.Substring(0, lastPlusIndex) + "'";
                }
                else if (shortcutText.Contains("OemPeriod"))
                {
                    shortcutText = shortcutText.Substring(0, lastPlusIndex) + ".";
                }
                else if (shortcutText.Contains("OemSemicolon") || shortcutText.Contains("Oem1"))
                {
                    shortcutText = shortcutText.Substring(0, lastPlusIndex) + ";";
                }
                else if (shortcutText.Contains("OemComma"))
                {
                    shortcutText = shortcutText.Substring(0, lastPlusIndex) + ",";
                }
            }
            // The test looks at the last two characters only, so "Ctrl+Shift+D" is left alone
            // because it ends in "+D".
            if (shortcutText.Length >= 2 && shortcutText.Substring(shortcutText.Length - 2).StartsWith("D"))
            {
                shortcutText = shortcutText.Substring(0, shortcutText.Length - 2) + shortcutText.Substring(shortcutText.Length - 1);
            }
            return shortcutText;
        }

        /// <summary>
        /// Builds the display text with modifiers in the fixed order Ctrl, Shift, Alt; Control and
        /// Shift with key S give "Ctrl+Shift+S".
        /// </summary>
        private static string GetShortcutString(CommandInfo info)
        {
            string keyString = "";
            AxKeys modifiers = info.Shortcut.LocalizedModifiers;
            if (AxKeysFunctions.Control(modifiers)) { keyString += "Ctrl+"; }
            if (AxKeysFunctions.Shift(modifiers)) { keyString += "Shift+"; }
            if (AxKeysFunctions.Alt(modifiers)) { keyString += "Alt+"; }
            keyString += info.Shortcut.LocalizedKey.ToString();

            return CleanShortcutText(keyString);
        }

        /// <summary>
        /// Disabled elements leave the key unhandled. A location/size adjuster takes focus in its X
        /// box, or the W box when X is disabled. Menu items and toggle buttons have their check
        /// state flipped by hand, because raising Click programmatically does not toggle it, and
        /// then receive a Click so FrameworkElement_Click runs as for a mouse click.
        /// </summary>
        private void KeyboardShortcutHandler(object sender, AxKeyEventArgs e)
        {
            FrameworkElement fe = (FrameworkElement)sender;
            if (!fe.IsEnabled) { return; }
            WPFLocSizeAdjuster locSizeAdjuster = sender as WPFLocSizeAdjuster;
            if (locSizeAdjuster != null)
            {
                if (locSizeAdjuster.XBox.IsEnabled)
                {
                    locSizeAdjuster.XBox.Focus();
                    e.Handled = true;
                }
                else if (locSizeAdjuster.WBox.IsEnabled)
                {
                    locSizeAdjuster.WBox.Focus();
                    e.Handled = true;
                }
                return;
            }
            System.Windows.Controls.MenuItem ddmi = sender as System.Windows.Controls.MenuItem;
            if (ddmi != null)
            {
                if (ddmi.IsCheckable) { ddmi.IsChecked = !ddmi.IsChecked; }
                ddmi.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.MenuItem.ClickEvent));
                e.Handled = true;
                return;
            }
            System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
            if (button != null)
            {
                button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                e.Handled = true;
                return;
            }
            System.Windows.Controls.Primitives.ToggleButton toggleButton = sender as System.Windows.Controls.Primitives.ToggleButton;
            if (toggleButton != null)
            {
                toggleButton.IsChecked = !toggleButton.IsChecked;
                // Button.ClickEvent is the shared ButtonBase click event, so it reaches the toggle
                // button's Click handler.
                toggleButton.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Turns a click into a command value: buttons and split buttons set true, check commands
        /// copy the already toggled IsChecked of the clicked source, and image lists send the
        /// remembered item's value, or null if none. Elements without a command info in Tag are
        /// ignored.
        /// </summary>
        private void FrameworkElement_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = (FrameworkElement)sender;
            CommandInfo info = (CommandInfo)fe.Tag;
            if (info == null) { return; }
            object newValue = true;
            switch (info.Type)
            {
                case CommandType.ColorSelect:
                case CommandType.StaticText:
                case CommandType.Spin:
                    break;
                case CommandType.Button:
                    info.Value = newValue;
                    break;
                case CommandType.Check:
                    if (typeof(System.Windows.Controls.Primitives.ToggleButton).IsInstanceOfType(e.Source))
                    {
                        newValue = ((System.Windows.Controls.Primitives.ToggleButton)e.Source).IsChecked;
                    }
                    else if (typeof(System.Windows.Controls.MenuItem).IsInstanceOfType(e.Source))
                    {
                        newValue = ((System.Windows.Controls.MenuItem)e.Source).IsChecked;
                    }
                    info.Value = newValue;
                    break;
                case CommandType.List:
                case CommandType.ValueList:
                case CommandType.FontList:
                    ListCommandInfo lci = (ListCommandInfo)info; // should be all ListCommandInfos, including FontListCommandInfo and SpinListCommandInfo
                    if (lci.Style == ListCommandInfoStyle.RolloverList)
                    {
                        CrispMenuItem cmi = (CrispMenuItem)fe;
                        if (lci is ListValueCommandInfo)
                        {
                            ListValueCommandInfo lvci = (ListValueCommandInfo)lci;
                            WPFMenuInfo wpfmi = _CommandInfoToWPFMenuInfo[lvci];
                            // Value lists map the click to a position within the run; if the first
                            // list item sits at index 3 and the clicked one at 5, GetValueAt(2) is
                            // used.
                            int index = wpfmi.ParentMenuItem.Items.IndexOf(cmi) - wpfmi.ParentMenuItem.Items.IndexOf(wpfmi.FirstMenuItem);
                            lvci.Value = lvci.GetValueAt(index);
                        }
                        else
                        {
                            lci.Value = cmi.StringValue;
                        }
                    }
                    break;
                case CommandType.SplitButton:
                    info.Value = true;
                    break;
                case CommandType.ImageValueList:
                    ImageListValueCommandInfo ivci = (ImageListValueCommandInfo)info;
                    object value = null;
                    if (_ImageListValueInfoToLastListViewItem.ContainsKey(ivci))
                    {
                        value = ((System.Windows.Controls.ListViewItem)_ImageListValueInfoToLastListViewItem[ivci]).Tag;
                    }
                    info.Value = value;
                    break;
            }
        }

        /// <summary>
        /// Applies the enabled state to every element registered for the command and restores full
        /// opacity on enable; commands with no registered elements are ignored.
        /// </summary>
        private void Command_EnabledChanged(object sender, EventArgs e)
        {
            Command command = (Command)sender;
            List<FrameworkElement> wpfmis = _CommandInfoToFrameworkElementList[command.Info];
            if (wpfmis != null)
            {
                foreach (FrameworkElement wpfmi in wpfmis)
                {
                    wpfmi.IsEnabled = command.Enabled;
                    wpfmi.Opacity = command.Enabled ? 1 : DISABLED_ELEMENT_OPACITY;
                }
            }
        }

        private void Command_VisibleChanged(object sender, EventArgs e)
        {
            Command command = (Command)sender;
            List<FrameworkElement> wpfmis = _CommandInfoToFrameworkElementList[command.Info];
            foreach (FrameworkElement wpfmi in wpfmis)
            {
                wpfmi.Visibility = command.Visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Enables or disables the whole run of list menu items between the recorded first and last
        /// indices.
        /// </summary>
        private void ListCommand_EnabledChanged(object sender, EventArgs e)
        {
            Command command = (Command)sender;
            ListCommandInfo info = (ListCommandInfo)command.Info;
            WPFMenuInfo wpfInfo = _CommandInfoToWPFMenuInfo[info];
            if (wpfInfo == null) { return; }
            System.Windows.Controls.ItemsControl parent = wpfInfo.ParentMenuItem;
            System.Windows.Controls.MenuItem firstItem = wpfInfo.FirstMenuItem;
            System.Windows.Controls.MenuItem lastItem = wpfInfo.LastMenuItem;
            int low = parent.Items.IndexOf(firstItem);
            int high = parent.Items.IndexOf(lastItem);
            for (int i = high; i >= low; --i)
            {
                System.Windows.Controls.MenuItem mi = (System.Windows.Controls.MenuItem)parent.Items[i];
                mi.IsEnabled = command.Enabled;
            }
        }

        /// <summary>
        /// Rollover lists replace their run in place: the old items are removed from the highest
        /// index down so lower indices stay valid, and the new ones are inserted from the old first
        /// index. With a run at indices 2 to 4 and two new entries, 4, 3 and 2 are removed and the
        /// new items land at 2 and 3. Drop-down combos are simply cleared and refilled.
        /// </summary>
        private void ListCommandInfo_ItemsChanged(object sender, EventArgs e)
        {
            ListCommandInfo info = (ListCommandInfo)sender;
            if (info.Style == ListCommandInfoStyle.RolloverList)
            {
                WPFMenuInfo wpfInfo = _CommandInfoToWPFMenuInfo[info];
                if (wpfInfo == null) { return; }
                System.Windows.Controls.ItemsControl parent = wpfInfo.ParentMenuItem;
                System.Windows.Controls.MenuItem firstItem = wpfInfo.FirstMenuItem;
                System.Windows.Controls.MenuItem lastItem = wpfInfo.LastMenuItem;
                int low = parent.Items.IndexOf(firstItem);
                int high = parent.Items.IndexOf(lastItem);
                for (int i = high; i >= low; --i)
                {
                    parent.Items.RemoveAt(i);
                }
                if (info.SortedItems.IsEmpty())
                {
                    CrispMenuItem noneItem = new CrispMenuItem()
                    {
                        Header = Local.GetString("(none)")
                    };
                    parent.Items.Insert(low, noneItem);
                    noneItem.IsEnabled = false;
                    firstItem = lastItem = noneItem;
                }
                else
                {
                    int index = low;
                    firstItem = null;
                    foreach (string liName in info.SortedItems)
                    {
                        CrispMenuItem mi = GetListMenuItem(liName);
                        if (firstItem == null)
                            firstItem = mi;
                        parent.Items.Insert(index, mi);
                        mi.Tag = info;
                        lastItem = mi;
                        ++index;
                    }
                }
                // A new record is stored because the old first and last items no longer exist.
                _CommandInfoToWPFMenuInfo[info] = new WPFMenuInfo()
                {
                    FirstMenuItem = firstItem,
                    LastMenuItem = lastItem,
                    ParentMenuItem = parent
                };
            }
            else if (info.Style == ListCommandInfoStyle.DropDownCombo)
            {
                FrameworkElement fe = _CommandInfoToFrameworkElementList[info][0];
                System.Windows.Controls.ComboBox combo = (System.Windows.Controls.ComboBox)fe;
                combo.Items.Clear();
                foreach (string s in info.SortedItems)
                {
                    System.Windows.Controls.ComboBoxItem cbItem = new System.Windows.Controls.ComboBoxItem() { Content = s };
                    // Unlike GetListItem, this refill previews fonts without checking
                    // CanPreviewFontSelectList.
                    if (info.Type == CommandType.FontList)
                    {
                        try
                        {
                            Font font = new Font(s, 14);
                            LOGFONT lf = new LOGFONT();
                            font.ToLogFont(lf);
                            if (!lf.lfCharSet.Equals((byte)2)) // can't preview SYMBOL_CHARSET fonts, but at least label them
                            {
                                cbItem.FontFamily = new FontFamily(s);
                            }
                        }
                        catch (ArgumentException)
                        {
                            cbItem.FontFamily = new FontFamily(s);
                        }
                        cbItem.Height = 20;
                        cbItem.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                        cbItem.ToolTip = s;
                        cbItem.FontSize = 14;
                    }
                    combo.Items.Add(cbItem);

                }
            }
        }

        /// <summary>
        /// Check commands push the bool value to every toggle button and checkable menu item bound
        /// to them. Drop-down lists update each combo only when its text differs, so a value that
        /// came from the combo itself leaves the selection alone.
        /// </summary>
        private void CommandInfo_ValueChanged(object sender, EventArgs e)
        {
            CommandInfo info = (CommandInfo)sender;
            switch (info.Type)
            {
                case CommandType.Check:
                    foreach (FrameworkElement wpfobject in _CommandInfoToFrameworkElementList[info])
                    {
                        System.Windows.Controls.Primitives.ToggleButton tb = wpfobject as System.Windows.Controls.Primitives.ToggleButton;
                        if (tb != null)
                        {
                            tb.IsChecked = (bool)info.Value;
                        }
                        else
                        {
                            System.Windows.Controls.MenuItem mi = wpfobject as System.Windows.Controls.MenuItem;
                            if (mi != null)
                            {
                                mi.IsChecked = (bool)info.Value;
                            }
                        }
                    }
                    break;
                case CommandType.FontList:
                case CommandType.List:
                    ListCommandInfo lci = (ListCommandInfo)info;
                    if (lci.Style == ListCommandInfoStyle.DropDownCombo)
                    {
                        foreach (FrameworkElement wpfobject in _CommandInfoToFrameworkElementList[info])
                        {
                            System.Windows.Controls.ComboBox combo = (System.Windows.Controls.ComboBox)wpfobject;
                            string value = info.Value.ToString();
                            if (!value.Equals(combo.Text))
                            {
                                combo.SelectedIndex = lci.SelectedIndex;
                                combo.Text = value;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Menu item used for all generated entries; Display text formatting and custom padding
        /// give it its look, and StringValue keeps the raw list entry apart from the escaped
        /// Header.
        /// </summary>
        private class CrispMenuItem : System.Windows.Controls.MenuItem
        {
            private string _StringValue;
            public CrispMenuItem()
            {
                TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
                this.Padding = new Thickness(6, 6, 0, 3);
            }
            public string StringValue
            {
                [ComVisible(true)]
                get { return _StringValue; }
                [ComVisible(true)]
                set { _StringValue = value; }
            }
        }

        /// <summary>
        /// Marks the run of sibling items that make up one list command, as used by the list
        /// handlers; the parent is an ItemsControl so it can be a menu item or a context menu.
        /// </summary>
        private class WPFMenuInfo
        {
            public System.Windows.Controls.MenuItem FirstMenuItem;
            public System.Windows.Controls.MenuItem LastMenuItem;
            public System.Windows.Controls.ItemsControl ParentMenuItem;
        }
    }
}
