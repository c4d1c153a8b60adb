using System;
using Microsoft.Win32;

namespace Quaratia.Legacy.Version3_1.Settings
{
	/// <summary>
	/// The settings the design-guideline links are filled in with (ClassicFunctions.ProcessStencil):
	/// whether guidelines come from the company's own server, that server's location and the
	/// user id. They are read from the same registry key as InterfaceSettings; missing values
	/// read as false and empty.
	/// </summary>
	internal class ClassicSettings
	{
		private ClassicSettings()
		{
		}

		private static string GetValue(string key)
		{
			RegistryKey rpKey = Registry.CurrentUser.OpenSubKey(@"Software\Quaratia RP");
			if (rpKey == null)
				return null;
			string value = rpKey.GetValue(key) as string;
			rpKey.Close();
			return value;
		}

		public static bool CompanySpecific
		{
			get { return bool.TrueString.Equals(GetValue("companyspecific")); }
		}

		public static string Location
		{
			get { return GetValue("location") ?? ""; }
		}

		public static string UserId
		{
			get { return GetValue("userid") ?? ""; }
		}
	}
}
