namespace Quaratia.Platform
{
    /// <summary>
    /// The application's folders and its per-instance temp folder.
    /// </summary>
    internal interface IApplicationFiles
    {
        string StartupPath { get; }
        string RunningInstanceTemporaryPath { get; }
        string AppTemporaryPath { get; }
        string SettingsPath { get; }
        string DefaultSettingsPath { get; }

        void Initialize();
        void PerformMaintenance();
        void LockInstanceTempFolder();
        void UnlockInstanceTempFolder();
    }
}
