/*
 * Holds a dialog title; ShowDialog passes this object to the platform services and returns their
 * result.
 */
using System;

using Quaratia.Platform.Controls;

namespace Quaratia.Platform.CommonDialogs
{
	internal class CommonDialogInfo
	{
		public String Title { get; set; }

		public AxDialogResult ShowDialog()
		{
			return AxPlatform.PlatformServices.ShowCommonDialog(this);
		}
	}
}
