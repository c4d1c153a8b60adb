/*
 * Builds the toolbar controls for two kinds of menu items and ties them to their commands. The
 * colour item reuses the general split button and adds handlers for its arrow and for image
 * changes. The location-and-size item is built here in full: it hooks its own input event, the
 * command's enabled and visible events and an optional keyboard shortcut. It is also recorded in
 * _AxMenuItemToFrameworkElement.
 */
namespace Quaratia.Platform.Win32.WPF.WindowlessControls
{
    using System;
    using System.Windows;

    using Quaratia.Constants;
    using Quaratia.Platform.Component.Commands;
    using Quaratia.Platform.Drawing;
    using Quaratia.Platform.Win32.WPF.Controls;

    using MenuItem = Quaratia.Platform.Component.Menus.MenuItem;

    internal partial class WPFMenuDecorator
    {
        /// <summary>
        /// A split button whose arrow asks for the colour drop-down (Value false, with its
        /// location), and whose icon follows the command's image.
        /// </summary>
        private WPFSplitButton GetColorSelectItem(MenuItem item)
        {
            // The command's Info must be a SplitButtonCommandInfo, and any other type makes the
            // cast throw.
            SplitButtonCommandInfo info = (SplitButtonCommandInfo)item.Command.Info;
            WPFSplitButton splitButton = GetGeneralSplitButtonItem(item);
            splitButton.ArrowDownClick += new EventHandler(ColorSelectSplitButton_ArrowDownClick);
            info.ImageChanged += new EventHandler(SplitButtonCommandInfo_ImageChanged);
            return splitButton;
        }

        /// <summary>
        /// The location and size boxes of a rectangle command. The element is the first one
        /// registered for the command, which the value and field handlers rely on.
        /// </summary>
        private WPFLocSizeAdjuster GetLocSizeItem(MenuItem item)
        {
            RectangleFCommandInfo info = (RectangleFCommandInfo)item.Command.Info;
            // The info travels as the Tag, and the control starts from the command's current
            // rectangle.
            WPFLocSizeAdjuster locSizeAdjuster = new WPFLocSizeAdjuster
            {
                Tag = info,
                ToolTip = item.Hint,
                Value = (AxRectangleF)info.Value
            };
            locSizeAdjuster.UpdateFieldsEnabledState(info.XFieldEditable, info.YFieldEditable, info.WFieldEditable, info.HFieldEditable);
            AddElementToCommandInfoToFrameworkElement(info, locSizeAdjuster);
            locSizeAdjuster.TextBoxInputDone += new EventHandler(WPFLocSizeAdjuster_TextBoxInputDone);
            info.ValueChanged += new EventHandler(RectangleFCommandInfo_ValueChanged);
            info.FieldEnabledChanged += new EventHandler(RectangleFCommandInfo_FieldEnabledChanged);
            locSizeAdjuster.IsEnabled = item.Command.Enabled;
            // A disabled control is also dimmed to DISABLED_ELEMENT_OPACITY.
            if (!locSizeAdjuster.IsEnabled) locSizeAdjuster.Opacity = DISABLED_ELEMENT_OPACITY;
            item.Command.EnabledChanged += new EventHandler(Command_EnabledChanged);
            item.Command.VisibleChanged += new EventHandler(Command_VisibleChanged);
            _AxMenuItemToFrameworkElement[item] = locSizeAdjuster;
            item.VisibleChanged += new EventHandler(AxMenuItem_VisibleChanged);
            // A hidden item is collapsed, so it takes no room in the bar.
            locSizeAdjuster.Visibility = item.Visible ? Visibility.Visible : Visibility.Collapsed;
            // A binding is added only when a shortcut exists and its key is not AxKeys.None. The
            // parent window then routes that key to KeyboardShortcutHandler, with this control as
            // the binding's element.
            if ((info.Shortcut != null) && !info.Shortcut.LocalizedKey.Equals(AxKeys.None))
            {
                _ParentWindow.AddCommandBinding(new IansCommandBinding(locSizeAdjuster, info.Shortcut.LocalizedKeyData, KeyboardShortcutHandler));
            }
            return locSizeAdjuster;
        }
    }
}
