/*
 * Tests for the Win32 platform layer: interface settings saved through registry-backed string
 * settings behind a mocked platform services provider, temporary folders that are created, locked,
 * swept and cleared, a WinForms timer driven by pumping messages, screen DPI, and embedded image
 * lists. Tests in the shared "Platform" xUnit collection never run in parallel with each other.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Moq;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Win32;
using Quaratia.Platform.Win32.Drawing;
using Quaratia.Platform.WindowlessControls;
using Quaratia.Win32Wrapper;
using Xunit;

namespace Quaratia.Tests
{
    /// <summary>The Win32 platform's pieces that run under Mono (WinForms, System.Drawing, Mono's registry).</summary>
    [Collection("Platform")]
    public class Win32Tests
    {
        [Fact]
        public void InterfaceSettingsAreKeptInTheRegistry()
        {
            var settings = new W32StringSettings();
            var platform = new Mock<IPlatformServices>();
            platform.Setup(p => p.SettingsProvider).Returns(settings);
            AxPlatform.RegisterPlatformServiceProvider(platform.Object);
            // These keys are removed first so the defaults get checked, and removed again at the
            // end so the registry is left as it was found.
            var keys = new[] { "gridwidth-inches", "gridheight-inches", "snaptogrid", "RecentFile1", "RecentFile2", "leftbarwidth" };
            foreach (var key in keys)
                settings.Remove(key);

            // With the keys gone, the getters fall back to their defaults: an eighth-inch grid,
            // snapping on and no recent files.
            Assert.Equal(new AxSizeF(.125F, .125F), InterfaceSettings.GridSizeInches);
            Assert.True(InterfaceSettings.SnapToGrid);
            Assert.Empty(InterfaceSettings.GetRecentlyUsedFiles(2));

            InterfaceSettings.GridSizeInches = new AxSizeF(.5F, .25F);
            InterfaceSettings.SnapToGrid = false;
            InterfaceSettings.LeftSidebarWidth = 212.5F;
            InterfaceSettings.SetRecentlyUsedFiles(new[] { "a.rp", "b.rp" }, 2);
            // The second call replaces the list instead of adding to it, so only "c.rp" is read
            // back later.
            InterfaceSettings.SetRecentlyUsedFiles(new[] { "c.rp" }, 2);
            // The flag is stored as the string "False" under the current user's key.
            Assert.Equal("False", Registry.CurrentUser.OpenSubKey(@"Software\Quaratia RP 4").GetValue("snaptogrid"));

            // A fresh settings object shows that the values come back from the registry, not from
            // the first instance.
            platform.Setup(p => p.SettingsProvider).Returns(new W32StringSettings());
            Assert.Equal(new AxSizeF(.5F, .25F), InterfaceSettings.GridSizeInches);
            Assert.False(InterfaceSettings.SnapToGrid);
            Assert.Equal(212.5F, InterfaceSettings.LeftSidebarWidth);
            Assert.Equal(new[] { "c.rp" }, InterfaceSettings.GetRecentlyUsedFiles(2));
            foreach (var key in keys)
                settings.Remove(key);
        }

        [Fact]
        public void TemporaryFoldersAreMadeLockedSweptAndCleared()
        {
            var files = new W32ApplicationFiles();
            files.Initialize();
            var root = files.AppTemporaryPath;
            var instance = files.RunningInstanceTemporaryPath;
            Assert.True(Directory.Exists(files.AppIPCPath));
            Assert.Equal(Path.Combine(Path.GetTempPath(), "Quaratia-6") + Path.DirectorySeparatorChar, root);
            Assert.Equal(root, Path.GetDirectoryName(instance) + Path.DirectorySeparatorChar);
            // Opening the instance folder with read-only sharing fails with the invalid handle
            // value, which shows another handle keeps the folder locked.
            Assert.Equal(new IntPtr(-1), Kernel32.CreateFile(instance, EFileAccess.GenericRead, EFileShare.Read,
                IntPtr.Zero, ECreationDisposition.OpenExisting, EFileAttributes.BackupSemantics, IntPtr.Zero));

            // Each entry is backdated 16 days. Maintenance must delete the GUID-named folder and
            // the .tmp file but keep "cache" and the running instance folder.
            var stale = Directory.CreateDirectory(root + Guid.NewGuid().ToString("N")).FullName;
            var cache = Directory.CreateDirectory(root + "cache").FullName;
            var staleFile = root + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllText(staleFile, "");
            foreach (var path in new[] { stale, cache, staleFile })
                Directory.SetLastWriteTime(path, DateTime.Now.AddDays(-16));
            files.PerformMaintenance();
            Assert.False(Directory.Exists(stale));
            Assert.False(File.Exists(staleFile));
            Assert.True(Directory.Exists(cache));
            Assert.True(Directory.Exists(instance));

            // Cleanup is what finally removes the instance folder that maintenance left alone.
            files.Cleanup();
            Assert.False(Directory.Exists(instance));
        }

        [Fact]
        public void WinFormTimerTicksUntilStopped()
        {
            ITimer timer = new WinFormTimer();
            int ticks = 0;
            // The handler stops the timer on its second tick, so the count must end at exactly 2.
            timer.Tick += (sender, e) => { if (++ticks == 2) timer.Stop(); };
            timer.Interval = 10;
            timer.Start();
            // Ticks arrive through the WinForms message loop, so messages are pumped here. The
            // 5-second limit ends the test instead of hanging if the timer never stops.
            for (var end = DateTime.Now.AddSeconds(5); timer.Enabled && DateTime.Now < end; Thread.Sleep(5))
                Application.DoEvents();
            Assert.Equal(2, ticks);
            Assert.False(timer.Enabled);
            timer.Dispose();
        }

        [Fact]
        public void MachineSettingsReadTheScreenDpi()
        {
            // A Graphics object for a zero window handle reads the screen, giving the expected
            // DPI.
            using (var screen = Graphics.FromHwnd(IntPtr.Zero))
                Assert.Equal(screen.DpiX, W32MachineSettings.ScreenDPI);
        }

        [Fact]
        public void ImageListContainerLoadsItsImageLists()
        {
            // The checks depend on the order and names of the images in each list, so adding or
            // reordering images changes these counts, keys and indexes.
            Assert.Equal(14, W32ImageListContainer.PageTreeImageList.Images.Count);
            Assert.Equal("Colour Picker.png", W32ImageListContainer.TextEditImageList.Images.Keys[19]);
            Assert.Equal(7, W32ImageListContainer.ServerIconModifiers.Images.IndexOfKey("repoLock.png"));
        }
    }
}
