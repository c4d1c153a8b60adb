/*
 * Holds a font family name; IsStyleAvailable reports false for every style.
 */
namespace Quaratia.Platform.Drawing
{
	public struct AxFontFamily
	{
		string _Name;
		public string Name {
			get { return _Name; }
		}
		public AxFontFamily(string name) {
			this._Name= name;
		}
		public bool IsStyleAvailable(AxFontStyle style) {
			return false;
		}
	}
}
