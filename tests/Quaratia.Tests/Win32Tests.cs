using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Moq;
using Moq.Protected;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Win32;
using Quaratia.Platform.Win32.Drawing;
using Quaratia.Platform.WindowlessControls;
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
            var keys = new[] { "gridwidth-inches", "gridheight-inches", "snaptogrid", "RecentFile1", "RecentFile2" };
            foreach (var key in keys)
                settings.Remove(key);

            Assert.Equal(new AxSizeF(.125F, .125F), InterfaceSettings.GridSizeInches);
            Assert.True(InterfaceSettings.SnapToGrid);
            Assert.Empty(InterfaceSettings.GetRecentlyUsedFiles(2));

            InterfaceSettings.GridSizeInches = new AxSizeF(.5F, .25F);
            InterfaceSettings.SnapToGrid = false;
            InterfaceSettings.SetRecentlyUsedFiles(new[] { "a.rp", "b.rp" }, 2);
            InterfaceSettings.SetRecentlyUsedFiles(new[] { "c.rp" }, 2);
            Assert.Equal("False", Registry.CurrentUser.OpenSubKey(@"Software\Quaratia RP 4").GetValue("snaptogrid"));

            platform.Setup(p => p.SettingsProvider).Returns(new W32StringSettings());
            Assert.Equal(new AxSizeF(.5F, .25F), InterfaceSettings.GridSizeInches);
            Assert.False(InterfaceSettings.SnapToGrid);
            Assert.Equal(new[] { "c.rp" }, InterfaceSettings.GetRecentlyUsedFiles(2));
            foreach (var key in keys)
                settings.Remove(key);
        }

        /// <summary>
        /// The folder rules of ApplicationFiles; W32ApplicationFiles adds the kernel32 lock and
        /// short path, which Mono doesn't have, so the platform's part is mocked here.
        /// </summary>
        [Fact]
        public void TemporaryFoldersAreMadeSweptAndCleared()
        {
            var temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var files = new Mock<ApplicationFiles> { CallBase = true };
            files.Protected().Setup<string>("GetTempPath").Returns(temp);
            files.Object.Initialize();
            var root = files.Object.AppTemporaryPath;
            var instance = files.Object.RunningInstanceTemporaryPath;
            Assert.Equal(Path.Combine(temp, "Quaratia-6") + Path.DirectorySeparatorChar, root);
            Assert.Equal(root, Path.GetDirectoryName(instance) + Path.DirectorySeparatorChar);
            files.Verify(f => f.LockInstanceTempFolder(), Times.Once());

            var stale = Directory.CreateDirectory(root + "stale").FullName;
            var cache = Directory.CreateDirectory(root + "cache").FullName;
            File.WriteAllText(root + "stale.txt", "");
            foreach (var path in new[] { stale, cache, root + "stale.txt" })
                Directory.SetLastWriteTime(path, DateTime.Now.AddDays(-16));
            files.Object.PerformMaintenance();
            Assert.False(Directory.Exists(stale));
            Assert.False(File.Exists(root + "stale.txt"));
            Assert.True(Directory.Exists(cache));
            Assert.True(Directory.Exists(instance));

            Directory.Delete(cache);
            files.Object.Cleanup();
            files.Verify(f => f.UnlockInstanceTempFolder(), Times.Once());
            Assert.False(Directory.Exists(root));
            Directory.Delete(temp);
        }

        [Fact]
        public void WinFormTimerTicksUntilStopped()
        {
            ITimer timer = new WinFormTimer();
            int ticks = 0;
            timer.Tick += (sender, e) => { if (++ticks == 2) timer.Stop(); };
            timer.Interval = 10;
            timer.Start();
            for (var end = DateTime.Now.AddSeconds(5); timer.Enabled && DateTime.Now < end; Thread.Sleep(5))
                Application.DoEvents();
            Assert.Equal(2, ticks);
            Assert.False(timer.Enabled);
            timer.Dispose();
        }

        [Fact]
        public void MachineSettingsReadTheScreenDpi()
        {
            using (var screen = Graphics.FromHwnd(IntPtr.Zero))
                Assert.Equal(screen.DpiX, W32MachineSettings.ScreenDPI);
        }

        [Fact]
        public void ImageListContainerLoadsItsImageLists()
        {
            Assert.Equal(14, W32ImageListContainer.PageTreeImageList.Images.Count);
            Assert.Equal("Colour Picker.png", W32ImageListContainer.TextEditImageList.Images.Keys[19]);
            Assert.Equal(7, W32ImageListContainer.ServerIconModifiers.Images.IndexOfKey("repoLock.png"));
        }
    }
}
