using System;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Generators
{
	internal class PrototypeLinkStyleFunctions
	{
		private PrototypeLinkStyleFunctions() { }
		[System.Runtime.InteropServices.ComVisible(true)]
		public static string GetString(PrototypeLinkStyle p)
		{
			switch(p) {
				case (PrototypeLinkStyle.AlwaysDisplayTargets) : 
					return "AlwaysDisplayTargets";
				case (PrototypeLinkStyle.DisplayMultipleTargetsOnly) : 
					return "DisplayMultipleTargetsOnly";
				case (PrototypeLinkStyle.NeverDisplayTargets) : 
					return "NeverDisplayTargets";
			}
			throw new Exception("Invalid enum value");
		}


		[System.Runtime.InteropServices.ComVisible(true)]
		public static PrototypeLinkStyle GetPrototypeLinkStyle(string s)
		{
			switch(s) {
				case "AlwaysDisplayTargets" :
					return PrototypeLinkStyle.AlwaysDisplayTargets;
				case "DisplayMultipleTargetsOnly" :
					return PrototypeLinkStyle.DisplayMultipleTargetsOnly;
				case "NeverDisplayTargets" :
					return PrototypeLinkStyle.NeverDisplayTargets;
			}
			throw new Exception("Invalid enum value");
		}
	}
}
