namespace Quaratia.Platform.Controls
{
	/// <summary>
	/// One property of a style. Indeterminate marks a value that is mixed over a selection;
	/// Overridden marks a value set on this style rather than inherited.
	/// </summary>
	public interface IStyleProp
	{
		bool Available { get; set; }
		bool Indeterminate { get; set; }
		bool Overridden { get; set; }
		/// <summary>
		/// Null stands for an indeterminate value.
		/// </summary>
		object ValueAsObject { get; set; }
	}

	public interface IStyleProp<T> : IStyleProp
	{
		T Value { get; set; }
		/// <summary>
		/// Sets the value and clears Indeterminate together.
		/// </summary>
		T ValueDetermined { set; }
	}
}
