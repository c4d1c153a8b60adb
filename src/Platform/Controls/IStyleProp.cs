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
		/// <summary>
		/// Writes the value into the run's matching text property; a null value writes this
		/// property's own value.
		/// </summary>
		void ApplyValue(TextRun run, object value);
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
