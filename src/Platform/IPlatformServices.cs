/*
 * Gathers what the program asks of the operating system into one interface. The properties hand
 * out narrower services such as settings, drawing, colours and the clipboard. The methods cover
 * dialogs, document and folder locks, timers, native controls, storage providers, revision
 * tracking, memory pools and screen geometry.
 */
using System;
using System.IO;
using Quaratia.Platform.CommonDialogs;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.RichTextServices;
using Quaratia.Platform.Storage;
using Quaratia.Platform.Storage.RevisionTracking;
using Quaratia.Platform.Theme;
using Quaratia.Platform.WindowlessControls;

namespace Quaratia.Platform
{
    /// <summary>
    /// Everything the application asks of the machine it runs on. One implementation is
    /// registered with AxPlatform at startup.
    /// </summary>
    internal interface IPlatformServices
    {
        ISettingsProvider SettingsProvider { get; }
        IDrawingServices DrawingServices { get; }
        IPlatformColors PlatformColors { get; }
        IPlatformBrushes PlatformBrushes { get; }
        IPlatformInformation PlatformInformation { get; }
        IApplicationFiles ApplicationFiles { get; }
        IRichTextServices RichTextServices { get; }
        IPlatformFeatures PlatformFeatures { get; }
        IClipboard Clipboard { get; }
        PlatformTheme Theme { get; }

        /// <summary>
        /// Tracks whether the space bar is held, since the platform's modifier keys do not.
        /// </summary>
        bool Space { get; set; }

        RichTextGraphics GetRichTextGraphics(AxAttributedString attributedString);
        void ShowModalDebugWindow(string defaultText, params object[] args);
        IStorageProvider CreateStorageProvider(bool lockingEnabled);
        AxDialogResult ShowCommonDialog(CommonDialogInfo info);
        bool LockDocument(string documentName);
        bool LockTeamFolder(string documentName);
        void ReleaseDocument(string documentName);
        ITimer GetTimer();
        /// <summary>
        /// T is limited to classes implementing INativeControlAdapter, so only adapter types can be
        /// asked for.
        /// </summary>
        T GetNativeControl<T>() where T : class, INativeControlAdapter;
        IDataObjectProvider GetDataObjectProvider();
        IAsyncRevisionTrackingProvider GetRevisionTrackingProvider();
        /// <summary>
        /// A pool from CreateAutoreleasePool is handed back through FreeAutoreleasePool once the
        /// work inside it is done.
        /// </summary>
        IntPtr CreateAutoreleasePool();
        void FreeAutoreleasePool(IntPtr pool);
        bool IsFileReadOnly(FileInfo fileInfo);
        Stream CreateLargeMemoryStream();
        AxRectangleF ScreenRectFromPoint(AxPointF point);
    }
}
