using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace Quaratia.Platform.Win32
{
	/// <summary>
	/// Implements <see cref="ISettingsProvider"/> by storing the values in the W32 registry.
	/// This is useful for platforms that have a registryin which to store settings.
	/// </summary>
	internal class W32StringSettings : ISettingsProvider
	{
		private Microsoft.Win32.RegistryKey _QuaratiaRpKey;

		public W32StringSettings()
		{
			// Both keys are created if missing and stay open for the lifetime of this object.
			var softwareKey = Registry.CurrentUser.CreateSubKey("Software");
			_QuaratiaRpKey = softwareKey.CreateSubKey("Quaratia RP 4");
		}

        [ComVisible(true)]
		public string this[string key]
		{
			set
			{
				// RegistryKey.SetValue throws on a null value, so clearing a setting must go
				// through Remove.
				_QuaratiaRpKey.SetValue(key, value);
			}
			get
			{
				// A missing value returns null. A non-string value throws InvalidCastException.
				return (string)_QuaratiaRpKey.GetValue(key);
			}
		}

        [ComVisible(true)]
		public void Remove(string key)
		{
			if (_QuaratiaRpKey.GetValue(key) != null)
			{
				_QuaratiaRpKey.DeleteValue(key, false);
			}
		}
	}
}
