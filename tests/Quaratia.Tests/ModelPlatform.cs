using System.IO;
using Moq;
using Quaratia.Platform;
using Quaratia.Platform.Storage;
using Quaratia.Platform.Win32;

namespace Quaratia.Tests
{
    /// <summary>
    /// The platform the model's tests register: the Win32 platform's own application files and
    /// the file storage, with the rest (WPF drawing and rich text) mocked; and the rich-text style
    /// retriever, as the program's start-up (RPDocument) sets it.
    /// </summary>
    internal static class ModelPlatform
    {
        private static W32ApplicationFiles _Files;

        public static Mock<IPlatformServices> Register()
        {
            if (_Files == null)
            {
                _Files = new W32ApplicationFiles();
                _Files.Initialize();
            }
            var platform = new Mock<IPlatformServices> { DefaultValue = DefaultValue.Mock };
            platform.Setup(p => p.ApplicationFiles).Returns(_Files);
            platform.Setup(p => p.CreateStorageProvider(It.IsAny<bool>())).Returns((bool locking) => new AxFileStorage { LockingEnabled = locking });
            platform.Setup(p => p.CreateLargeMemoryStream()).Returns(() => new MemoryStream());
            AxPlatform.RegisterPlatformServiceProvider(platform.Object);
            AxAttributedString.StyleRetriever = new Quaratia.DocumentModel.RichTextStyleRetriever();
            return platform;
        }
    }
}
