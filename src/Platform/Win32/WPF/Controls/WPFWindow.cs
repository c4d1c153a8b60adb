using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Quaratia.Platform.Win32.WPF.Controls
{
    /// <summary>
    /// The application's WPF window. Keyboard shortcuts registered with AddCommandBinding are
    /// matched against every key pressed in it, before its controls see the key.
    /// </summary>
    internal class WPFWindow : Window
    {
        readonly List<IansCommandBinding> _CommandBindings = new List<IansCommandBinding>();

        public void AddCommandBinding(IansCommandBinding binding)
        {
            _CommandBindings.Add(binding);
        }

        /// <summary>
        /// The bindings of the pressed keys run in the order they were added, until one handles
        /// the key.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled)
                return;
            AxKeyEventArgs axEvent = PlatformConverterWPF2AX.ToAxKeyEventArgs(e);
            foreach (IansCommandBinding binding in _CommandBindings.ToArray())
            {
                if (binding.KeyData != axEvent.KeyData)
                    continue;
                binding.Handler(binding.Target, axEvent);
                if (axEvent.Handled)
                {
                    e.Handled = true;
                    break;
                }
            }
        }
    }
}
