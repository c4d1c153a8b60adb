/*
 * Provides the Win32 locations and folder handling that the base application-files class uses: the
 * startup folder comes from Windows Forms, the temp root from System.IO, and the IPC and
 * trial-info folders from the user's roaming and local application data. Initialize creates the
 * IPC folder, runs the base setup, then shortens the temporary path. Lock and Unlock share one
 * static handle to the running instance's temp folder. While that handle is held, no other opener
 * can get the folder.
 */
using System;
using System.IO;
using Quaratia.Win32Wrapper;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Quaratia.Platform.Win32
{
    /// <summary>
    /// Class defines the properties required by the document.
    /// </summary>
    internal class W32ApplicationFiles : ApplicationFiles
    {
        public W32ApplicationFiles()
            : base()
        {
            this.StartupPath = Application.StartupPath;
        }

        [ComVisible(true)]
        public override void Initialize()
        {
            // The IPC folder is created before base.Initialize runs; CreateDirectory also builds
            // any missing parent folders such as the product folder.
            if (!Directory.Exists(AppIPCPath))
                Directory.CreateDirectory(AppIPCPath);

            // The short-path conversion comes after the base call, so it rewrites whatever
            // AppTemporaryPath holds once base setup has finished.
            base.Initialize();

            // Convert the path to a short path:
            AppTemporaryPath = Kernel32.ToShortPathName(AppTemporaryPath);
        }
        protected override string GetTempPath()
        {
            return System.IO.Path.GetTempPath();
        }

        /// <summary>
        /// Static, so a single lock is shared by every instance in the process; IntPtr.Zero means
        /// the folder is not locked.
        /// </summary>
        static IntPtr _InstanceTempDirHandle;

        [ComVisible(true)]
        public override void UnlockInstanceTempFolder()
        {
            if (_InstanceTempDirHandle != IntPtr.Zero)
            {
                Kernel32.CloseHandle(_InstanceTempDirHandle);
                // Resetting to zero makes repeated unlocks harmless and lets a later
                // LockInstanceTempFolder open the folder again.
                _InstanceTempDirHandle = IntPtr.Zero;
            }
        }

        [ComVisible(true)]
        public override void LockInstanceTempFolder()
        {
            // A second lock while one is held does nothing, so no extra handle is opened.
            if (_InstanceTempDirHandle != IntPtr.Zero)
                return;

            // BackupSemantics is what lets Win32 CreateFile open a directory, EFileShare.None
            // refuses every other open of it while held, and OpenExisting requires that the folder
            // already exists.
            _InstanceTempDirHandle = Kernel32.CreateFile(
                RunningInstanceTemporaryPath, 
                EFileAccess.GenericAll, 
                EFileShare.None, 
                IntPtr.Zero, 
                ECreationDisposition.OpenExisting,
                EFileAttributes.BackupSemantics, 
                IntPtr.Zero);
        }

        [ComVisible(true)]
        public override string TrialInfoFilePath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData); }
        }

        [ComVisible(true)]
        public override string AppIPCPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Quaratia\RP\IPC"; }
        }
    }
}
