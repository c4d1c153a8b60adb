using System;
using System.Windows;
using Quaratia.Constants;

namespace Quaratia.Platform.Win32.WPF.Controls
{
    /// <summary>
    /// A keyboard shortcut of a window: the keys, the element they act on and the handler that
    /// gets that element as its sender.
    /// </summary>
    internal class IansCommandBinding
    {
        public IansCommandBinding(FrameworkElement target, AxKeys keyData, EventHandler<AxKeyEventArgs> handler)
        {
            Target = target;
            KeyData = keyData;
            Handler = handler;
        }

        public FrameworkElement Target { get; private set; }
        public AxKeys KeyData { get; private set; }
        public EventHandler<AxKeyEventArgs> Handler { get; private set; }
    }
}
