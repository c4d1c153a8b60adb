namespace Quaratia.Constants
{
	internal static class AxKeysFunctions
	{
		public static AxKeys KeyCode(this AxKeys keys)
		{
			return keys & AxKeys.KeyCode;
		}

		public static AxKeys Modifiers(this AxKeys keys)
		{
			return keys & AxKeys.Modifiers;
		}

		public static bool Shift(this AxKeys keys)
		{
			return (keys & AxKeys.Shift) == AxKeys.Shift;
		}

		public static bool Control(this AxKeys keys)
		{
			return (keys & AxKeys.Control) == AxKeys.Control;
		}

		public static bool Alt(this AxKeys keys)
		{
			return (keys & AxKeys.Alt) == AxKeys.Alt;
		}

		/// <summary>
		/// Returns keys with the modifier bit set or cleared.
		/// </summary>
		public static AxKeys SetModifier(this AxKeys keys, AxKeys modifier, bool value)
		{
			return value ? keys | modifier : keys & ~modifier;
		}

		/// <summary>
		/// True for the four arrow keys, whatever modifiers are held with them.
		/// </summary>
		public static bool IsArrowKey(AxKeys keys)
		{
			switch (KeyCode(keys))
			{
			case AxKeys.Left:
			case AxKeys.Up:
			case AxKeys.Right:
			case AxKeys.Down:
				return true;
			default:
				return false;
			}
		}
	}
}
