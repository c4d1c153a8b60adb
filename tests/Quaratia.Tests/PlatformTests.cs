/*
 * Tests of the platform layer: URI parsing of device paths, shortcut remapping through a
 * registered IPlatformFeatures, batching of style changes in TextEditController, and a save and
 * load round trip of AxFileStorage through a temp directory. The shortcut test registers a global
 * platform provider with AxPlatform, so it shares global state with other tests. The "Platform"
 * collection keeps these tests from running in parallel with the other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Moq;
using Quaratia.Constants;
using Quaratia.Platform;
using Quaratia.Platform.Component.Commands;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Storage;
using Xunit;

namespace Quaratia.Tests
{
    [Collection("Platform")]
    public class PlatformTests
    {
        [Fact]
        public void DevicePathsBypassUriParsing()
        {
            // For a \\.\ device path, LocalPath keeps the backslash form, while AbsoluteUri and
            // Segments use the host "." and split the path, with "/" as the first segment.
            var uri = new AxUri(@"\\.\pipe\files\doc");
            Assert.Equal(@"\\.\pipe\files\doc", uri.LocalPath);
            Assert.Equal("file://./pipe/files/doc", uri.AbsoluteUri);
            Assert.True(uri.IsUnc);
            Assert.Equal(new[] { "/", "pipe", "files", "doc" }, uri.Segments);
            // An ordinary file URI is still parsed the usual way.
            Assert.Equal("/tmp/doc", new AxUri("file:///tmp/doc").LocalPath);
        }

        /// <summary>The platform's remapping, here Control turned into Alt.</summary>
        private class ControlToAltFeatures : IPlatformFeatures
        {
            public bool SupportsChm { get { return false; } }
            public string SystemListSeparator { get { return ","; } }

            /// <summary>
            /// Only an exact Control modifier becomes Alt; combinations such as Control|Shift, and
            /// every key, pass through unchanged.
            /// </summary>
            public void RemapShortcut(AxKeys modifiers, AxKeys key, out AxKeys newModifier, out AxKeys newKey)
            {
                newModifier = modifiers == AxKeys.Control ? AxKeys.Alt : modifiers;
                newKey = key;
            }
        }

        [Fact]
        public void CommandShortcutsAreRemappedByThePlatform()
        {
            var platform = new Mock<IPlatformServices>();
            platform.Setup(p => p.PlatformFeatures).Returns(new ControlToAltFeatures());
            AxPlatform.RegisterPlatformServiceProvider(platform.Object);

            // Control+S is remapped when the shortcut is built, so both Modifiers and
            // LocalizedKeyData, which is modifier OR key, carry Alt.
            var shortcut = new CommandShortcut(AxKeys.Control, AxKeys.S);
            Assert.Equal(AxKeys.Alt, shortcut.Modifiers);
            Assert.Equal(AxKeys.Alt | AxKeys.S, shortcut.LocalizedKeyData);
            // The remap leaves Shift unchanged, so this rejection comes from the shortcut itself.
            Assert.Throws<InvalidOperationException>(() => new CommandShortcut(AxKeys.Shift, AxKeys.S));
        }

        [Fact]
        public void TextEditControllerBatchesTheChangesOfSetStyle()
        {
            var style = new Mock<IWidgetStyle>();
            // Raises PropertyChanged on the mocked style, as a style would when one of its
            // properties changes.
            Action<StyleDefinitions> change = prop => style.Raise(s => s.PropertyChanged += null, new AxStylePropEventArgs(prop));
            // The test expects SetStyle to call this with false; it fires three changes, with BOLD
            // repeated.
            style.Setup(s => s.CopyStylePropertiesFrom(It.IsAny<IStyle>(), false)).Callback(() => {
                change(StyleDefinitions.BOLD);
                change(StyleDefinitions.ITALIC);
                change(StyleDefinitions.BOLD);
            });
            var controller = new TextEditController(style.Object);
            var batches = new List<StyleDefinitions[]>();
            int updates = 0;
            controller.StylePropertyChanged += (sender, e) => batches.Add(e.List.ToArray());
            controller.UpdateRequested += (sender, e) => updates++;

            controller.SetStyle(new Mock<IWidgetStyle>().Object);
            // The three changes made during SetStyle arrive as one StylePropertyChanged event with
            // the repeated BOLD merged, and they cause a single update request.
            Assert.Single(batches);
            // The order within the batch is not fixed, so it is sorted before comparing.
            Assert.Equal(new[] { StyleDefinitions.BOLD, StyleDefinitions.ITALIC }, batches[0].OrderBy(p => p).ToArray());
            Assert.Equal(1, updates);

            // Outside SetStyle, each change is passed on at once as its own batch of one.
            change(StyleDefinitions.FONT_SIZE);
            Assert.Equal(new[] { StyleDefinitions.FONT_SIZE }, batches[1]);
        }
    
        [Fact]
        public void FileStorageKeepsStreamsAcrossSaveAndLoad()
        {
            var id = Guid.NewGuid();
            var store = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var storage = new AxFileStorage();
            storage.Save(id, "Quaratia:Page", new MemoryStream(new byte[] { 1, 2, 3 }));
            storage.SaveStorageTo(new AxUri(store));
            // An empty file whose name carries the version that LoadStorage later reports.
            File.WriteAllText(Path.Combine(store, "2.1.0.15.version"), "");
            // The first storage is cleaned up before a second instance reads the directory.
            storage.CleanUp();

            var loaded = new AxFileStorage();
            string error;
            // The version is read from the marker file name, here 2.1.0.15.
            Assert.Equal(new Version(2, 1, 0, 15), loaded.LoadStorage(new AxUri(store), out error));
            // The type string given to Save comes back as the value of the only storage info
            // entry.
            Assert.Equal("Quaratia:Page", loaded.GetStorageInfo().Single().Value);
            using (var stream = new MemoryStream())
            using (var data = loaded.Get(id))
            {
                data.CopyTo(stream);
                Assert.Equal(new byte[] { 1, 2, 3 }, stream.ToArray());
            }
            // An unknown id gives null instead of throwing.
            Assert.Null(loaded.Get(Guid.NewGuid()));
            loaded.CleanUp();
            Directory.Delete(store, true);
        }
    }
}
