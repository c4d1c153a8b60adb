using System;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Interaction
{
    internal class InteractionEventTypeFunctions
    {
        private InteractionEventTypeFunctions() { }

		[System.Runtime.InteropServices.ComVisible(true)]
		public static string GetString(InteractionEventType iet)
		{
			switch (iet) {
				case (InteractionEventType.OnClick) : return "OnClick";
				case (InteractionEventType.OnMouseOver) : return "OnMouseEnter";
				case (InteractionEventType.OnMouseOut) : return "OnMouseOut";
				case (InteractionEventType.OnSelect) : return "OnSelect";
			}
			
			throw new Exception("Should never get here.");
		}
    }
}
