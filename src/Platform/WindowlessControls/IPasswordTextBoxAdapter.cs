/*
 * Wrapper around a native password box; the entered Password can be read but not set.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal interface IPasswordTextBoxAdapter : INativeControlAdapter, IDisposable
    {
        string Password { get; }
    }
}
